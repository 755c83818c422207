using UnityEngine; // for all the Unity specific functions we need

/// <summary>
/// Fires a trigger when mind controlled. Useful for FireTrigger in general, so it is kept in "NewPowerManagement" since thats how
/// most of the other mind control targets are
/// </summary>
public class MindCon_Trg_FireTrigger : MindCon_Trg_Base {

	// called when interacted with
	public override void Interact(MindControl m) {
		// Fires the trigger on this object itself, with both flags set as in the tutorial target.
		TriggerHandler.FireTrigger(this.gameObject, "OnTrigger", true, true);
	}
}
