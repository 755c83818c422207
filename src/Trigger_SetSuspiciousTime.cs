/*
 * Calls SpotOnSight to arm all suspicious actions.
 */
using UnityEngine;

public class Trigger_SetSuspiciousTime : MonoBehaviour
{
    public void OnTrigger()
    {
        SpotOnSight.ArmAllSuspiciousActions();
    }

}
