/*
 * Turns a route's use of pathfinding, where available, on or off.
 */
using UnityEngine;

public class Trigger_SetRoutePathfindingMode : MonoBehaviour
{
    public bool setTo;
    public Route target;
    public void OnTrigger()
    {
        if(target)
        {
            target.usePathfindingIfAvailable = setTo;
        }
    }

}
