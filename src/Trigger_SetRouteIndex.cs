/*
 * Moves a route to a waypoint index. When new waypoint data is given, it is swapped in first so
 * the index refers to it, and the route's floor can optionally be set.
 */
using UnityEngine;

public class Trigger_SetRouteIndex : MonoBehaviour
{
    public Route target;
    public WaypointData wpd;
    public int index;
    public GameObject setFloor;

    public void OnTrigger()
    {
        if(target)
        {
            if(wpd != null)
                target.waypointsContainer = wpd;
            target.currentWaypoint = index;

            if(setFloor)
                target.currentFloor = setFloor;
        }
    }

}
