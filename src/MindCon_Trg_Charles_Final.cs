using UnityEngine; // for all the Unity functions we need

/// <summary>
/// Represents the Charles who is confused after Nancy is killed but who can still be confused. This part handles
/// getting Charles to navigated (again) to the farhest fence in the final area.
/// </summary>
public class MindCon_Trg_Charles_Final : MindCon_Trg_Base {

    public WaypointData wpd; // the waypoint to navigate Charles to

    // when interacted with by MindControl script
    public override void Interact(MindControl m) {
        // Requires a Route component on the same object.
        GetComponent<Route>().SetRoute(wpd);
        Debug.Log("charl mc");
    }
}
