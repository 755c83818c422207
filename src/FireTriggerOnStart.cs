/*
 * Fires the object's OnTrigger methods each time it is enabled, at once or after delay seconds.
 */
using UnityEngine;

public class FireTriggerOnStart : MonoBehaviour {

    public float delay = 0;

    void OnEnable()
    {
        if (delay <= 0)
        {
            gameObject.FireTrigger();
        }
        else
        {
           Invoke("Act", delay);
        }
    }

    void Act()
    {
        // Skips the call if the object became inactive during the delay.
        if (gameObject.activeInHierarchy)
        {
            gameObject.FireTrigger();
        }
    }
}
