using UnityEngine;

public class Trigger_RemoveEnemyHealth : MonoBehaviour
{
    public float amount = 25f;
    public GameObject bulletscript;

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnTrigger()
    {
        Debug.Log("Removing Health");
        // Sends RemoveHealth by message with the amount, so the receiver needs a method of that name taking a float.
        bulletscript.SendMessage("RemoveHealth", amount);
    }
}
