/*
 * Sets whether a route plays during world freeze, using this object's own Route when no target is
 * assigned.
 */
using UnityEngine;

public class Trigger_SetFreezePlay : MonoBehaviour
{
    public Route target;
    public bool setTo;
    public void OnTrigger()
    {
        var route = target;
        if(!route)
            route = this.GetComponent<Route>();
        if(route)
        {
            route.playWithWorldFreeze = setTo;
        }
    }



}
