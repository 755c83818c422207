/*
 * Destroys its game object as soon as the saving manager starts loading, and unsubscribes whenever
 * the object is destroyed.
 */
using UnityEngine;

public class DestroyOnPreLoad : MonoBehaviour
{
	void Start()
	{
        SavingManager.GetInstance().OnStartedLoading += Kill;
	}

    public void Kill()
    {
        if (gameObject)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (SavingManager.GetInstance())
        {
            SavingManager.GetInstance().OnStartedLoading -= Kill;
        }
    }

}
