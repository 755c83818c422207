/*
 * Triggering only arms a swap. Update applies the new waypoints once the route is on the required
 * floor and this position lies inside an active item use area, then disarms.
 */
using UnityEngine;

public class Trigger_SetPendingRouteSwap : MonoBehaviour
{
    public Route target;
    public WaypointData wpd;
    public GameObject reqFloor;
    public ItemUseArea iua;

    public bool pending;

    public void OnTrigger()
    {
        pending = true;
    }

    void Update()
    {
        if (pending
            && reqFloor == target.currentFloor
			&& iua.gameObject.activeInHierarchy
			&& iua.CheckInside(transform.position)
			)
        {
            target.SetRoute(wpd);
            pending = false;
        }
    }

}
