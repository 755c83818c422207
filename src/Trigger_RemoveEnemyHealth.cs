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
        // Sends RemoveHealth by message, so the receiver only needs a method of that name.
        bulletscript.SendMessage("RemoveHealth");
    }
}
