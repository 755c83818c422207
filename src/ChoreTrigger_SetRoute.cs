/*
 * When chores complete, sets the Route on this object or its parents to wpd, and logs instead when
 * no Route exists.
 */
using UnityEngine;

public class ChoreTrigger_SetRoute : MonoBehaviour {

    public WaypointData wpd;
    public WaypointData requireThisFrom;

   public void OnChoresComplete()
    {
        Route target = GetComponentInParent<Route>();
        if (target)
        {
            // When requireThisFrom is set, the route changes only while that waypoint data is
            // active.
            if(requireThisFrom && target.waypointsContainer != requireThisFrom)
            {
                Debug.Log("Aborted chore completion routechange since wrong route is currently active.");
                return;
            }
            target.SetRoute(wpd);
        }
        else
        {
            Debug.Log("Couldn't assign route in "+this+", since no Route object couldn't be found.");
        }
    }
}
