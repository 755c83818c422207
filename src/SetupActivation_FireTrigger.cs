/*
 * When its setup is activated, fires "OnTrigger" on target if one is set.
 */
using UnityEngine;

public class SetupActivation_FireTrigger : MonoBehaviour
{
    public GameObject target;


    public void OnSetupActivated()
    {
        if(target)
            TriggerHandler.FireTrigger(target, "OnTrigger");
    }
}
