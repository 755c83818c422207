using UnityEngine; // for all the Unity functions we need

/// <summary>
/// Represents the Charles target used in the last puzzle. It switches between the two routes that Charles has
/// after Nancy is killed so he can continue chasing, and activates the next setup when the cutscene ends.
/// </summary>
public class MindCon_Trg_Charles : MindCon_Trg_Base {
	
	public ItemUseArea requiredArea; // the area in which the object must be placed
	public ItemTrigger_PlaceItem requiredPlacement; // the required item placement script
	public string nancyKillVid; // the nancy kill video
	public GameObject victim;
	public GameObject corpseObject; // the corpse object that Charles stands over
	public WaypointData targetRoute; // the route Charles takes after nancy is killed when he is below the red line
	public WaypointData targetRouteUpper; // the route Charles takes after nancy is killed when he is on or above the red line
	public float routeUpperLimit; // the boundary at which Charles will decide where to go when mind controlled (upper or lower route)

    public string nextLevel = "Setup017";

	// just in the editor, draw a line so we can tell where the limit is
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.green;
		// Long horizontal line at the boundary height, shown only when selected in the editor.
		Gizmos.DrawLine(new Vector3(-1000, routeUpperLimit, 0), new Vector3(1000, routeUpperLimit, 0));
	}

    public void CutsceneEnd() {
        SetupManager.GetInstance().ActivateSetup(nextLevel);
    }
	
	// when interacted with by MindControl
	public override void Interact(MindControl m) {
		// Both the placement area and the placed item must be satisfied, or the interaction does
		// nothing.
		if (requiredArea.CheckInside(this.transform.position) && requiredPlacement.hasPlaced) {
			Route route = GetComponent<Route>();
			// Below the limit takes the lower route; on or above it, the upper route.
			if (route) route.SetRoute(transform.position.y < routeUpperLimit ? targetRoute : targetRouteUpper);
		}
	}
}
