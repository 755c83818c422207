using UnityEngine; // for all the Unity specific functions we need
using Rewired; // for handling input

/// <summary>
/// Represents the Confusion power done by the player
/// </summary>
public class Confusion : Power_Base {

	// turns the power off after a while
	public override void TogglePower() {
		base.TogglePower();
		Invoke("PowerOff", 0.5f);
	}

	/// <summary>
	/// Usable only with a current target that has a confusion component; a delayed-alert target
	/// also has to be in alert, so a guard that has not spotted the player can't be wiped.
	/// </summary>
	public override bool IsPowerUsableToTarget() {
		if (!TargetingMgr.GetInstance()) return false;
		GameObject target = TargetingMgr.GetInstance().GetCurrentTarget();
		if (!target) return false;
		Confusion_Trg_Base cfs = target.GetComponent<Confusion_Trg_Base>();
		if (!cfs) return false;
		Confu_Trg_DelayedAlert cfdelay = cfs as Confu_Trg_DelayedAlert;
		if (cfdelay) return cfdelay.alert;
		return true;
	}

	/// <summary>
	/// Confuses the current target.
	/// </summary>
	public void MemoryErase() {
		// Usability is checked before mana is spent, so an invalid target costs nothing.
		if (!IsPowerUsableToTarget()) return;
		if (!DoManaCost()) return;
		powerActive = true;
		// The active flag drops after half a second, the same window TogglePower uses.
		Invoke("PowerOff", 0.5f);
		Confusion_Trg_Base tg = GetFromTargeting<Confusion_Trg_Base>();
		if (tg) {
			tg.Interact(this);
			if (JournalMgr.GetInstance()) JournalMgr.GetInstance().stats.AddConfusion();
			hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.PowerMindWipe);
			DispatchPowerUseEvent();
			if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("memoryerase", false, 1f);
		}
	}

	// Update is called once per frame
	void Update () {
		if (!GetIsAllowed()) return;
		if (InputManager.GetInstance() && InputManager.GetInstance().GetButtonDown("Memory erase")) MemoryErase();
	}
}
