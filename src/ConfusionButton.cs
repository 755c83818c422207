using Rewired; // for handling input
using UnityEngine; // for all the Unity specific functions we need

/// <summary>
/// Represents the confusion button. This handles confusing the holder of the HUDtrackingSys script
/// </summary>
public class ConfusionButton : MonoBehaviour {

	public HUDtrackingSys hud; // the HUD tracking script

	// Use this for initialization
	void Start () {
		// grab the HUD tracking component
		hud = GetComponent<HUDtrackingSys>();
	}
	
	// Handle confusing the holder of the HUDtrack component
	public void TriggerPower() {
		Confusion confuse = Movement.GetInstance().GetComponent<Confusion>(); // find the confusion power
		// The confusion power acts on the targeting manager's current target, so the holder of the
		// HUD tracker is made the target before the wipe.
		TargetingMgr.GetInstance().SetTarget(hud.parent.gameObject); // set our target
		confuse.MemoryErase(); // erase their memory
	}
}
