using UnityEngine; // for all the Unity functions we need

/// <summary>
/// Represents a confusion target used in the First Task tutorial
/// </summary>
public class Confu_Trg_Tutorial : Confusion_Trg_Base {
	private bool _running; // whether its running or not

	public Texture2D alertIndicator; // the alert indicator's texture
	public GameObject fireTriggerOnInteract; // the post game placeholder colleciton of triggers (AFTER TASK1 AND AFTER TUTORIAL are here)

	private GameObject _alertInd; // the currently active alert indicator

	// called when the game starts
	void Start(){
		// The indicator starts on at once; OnTrigger is also rerun after each save load.
		_running = true;
		OnTrigger();
		if (SavingManager.GetInstance()) SavingManager.GetInstance().OnLoaded += OnTrigger;
	}

	// a destroyed target no longer hears the loads
	void OnDestroy(){
		if (SavingManager.GetInstance()) SavingManager.GetInstance().OnLoaded -= OnTrigger;
	}

	public void OnTrigger() {
		// A load while the object is inactive leaves the running state unchanged.
		if (!base.gameObject.activeInHierarchy) return;
		_running = true;
	}

	// Update is called once per frame
	void Update () {
		if (_running && !_alertInd) {
			// The spawn types are crossed on purpose by platform: Android TV gets the plain
			// indicator, other platforms the Android one.
			if (MenuMgr.AndroidTV) _alertInd = hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.AlertIndicator); // android tv path
			else _alertInd = hudIconSpawner.GetInstance().Spawn(transform, hudIconSpawner.SpawnType.AndroidAlertIndicator); // works on android phone and should work on iOS ("else")
		}
	}

	// when the regular confusion power triggers this script
	public override void Interact(Confusion master) {
		// Only the first interaction fires the trigger; later ones are ignored.
		if (!_running) return;
		_running = false;
		if (fireTriggerOnInteract)
			TriggerHandler.FireTrigger(fireTriggerOnInteract, "OnTrigger", true, true);
		if (_alertInd)
			Destroy(_alertInd);
	}
}
