/*
 * Fires the inside-room triggers when the watched route is visible and the outside-room triggers
 * otherwise, logging which case ran.
 */
using UnityEngine;

public class Trigger_SusanConditionalWMbreak : MonoBehaviour
{
    public Route needsVisible;
    public GameObject outsideRoomTriggers;
    public GameObject insideRoomTriggers;


    public void OnTrigger()
    {
        if (needsVisible.GetVisible())
        {
            Debug.Log("Susan inside the room");
            TriggerHandler.FireTrigger(insideRoomTriggers);
        }
        else
        {
            Debug.Log("Susan outside the room");
            TriggerHandler.FireTrigger(outsideRoomTriggers);
        }
    }

}
