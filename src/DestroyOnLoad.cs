/*
 * Destroys its game object once the saving manager reports a finished load, then stops listening
 * for loads.
 */
using UnityEngine;

public class DestroyOnLoad : MonoBehaviour
{
    void Start()
    {
        SavingManager.GetInstance().OnLoaded += Del;
    }

    void Del()
    {
        if (this && gameObject)
        {
            Destroy(gameObject);
        }
        SavingManager.GetInstance().OnLoaded -= Del;
    }
}
