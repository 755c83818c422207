/*
 * Fires this object's own triggers once, from Start.
 */
using UnityEngine;

public class Trigger_TriggerOnActivation : MonoBehaviour
{
    void Start()
    {
        TriggerHandler.FireTrigger(gameObject);
    }
}
