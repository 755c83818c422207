/*
 * When triggered, shows an inspection text fullscreen, built from the targeting item's name, an
 * optional prefix line and its description. Triggering is skipped while a menu, a dialog, an
 * inventory lock or the cooldown from Eat is active, or when the current setup is not in
 * allowedSetups. ChangeDescriptionToUsed swaps in the used description and lifts the selected-item
 * checks.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SavingInstance_UsedTargetState))]
public class Trigger_Inspect : MonoBehaviour {
	
	/// <summary>
	/// Time before which OnTrigger is ignored; the start value of -1 lets it fire at once.
	/// </summary>
	float	_canTrigger	= -1;
	
public	bool	used;
public	bool	itemused;
	
public	GameObject[]	allowedSetups;
	
public	TargetingItem	externalTargetingItem;

/// <summary>
/// Resolves the item on each access: the explicit reference first, then a child component, then a
/// parent component.
/// </summary>
public	TargetingItem	TargItem {
		get {
			if (externalTargetingItem) return externalTargetingItem;
			TargetingItem	targItem	= GetComponentInChildren<TargetingItem>();
			if (!targItem) targItem	= GetComponentInParent<TargetingItem>();
			return targItem;
		}
	}
	
	[LocalizationField]
public	string	prefixLine	= string.Empty;

	/// <summary>
	/// Makes the object's trigger manager, if present, delay calls by 0.05 seconds.
	/// </summary>
	private void Start () {
		TriggerMgr	mgr	= GetComponent<TriggerMgr>();
		if (mgr) {
			mgr.useDelayedTriggering	= true;
			mgr.delayedCallingDuration	= 0.05f;
		}
	}
	
	/// <summary>
	/// Blocks inspection for one second from now.
	/// </summary>
	public void Eat () {
		_canTrigger	= Time.time + 1;
	}

	
	/// <summary>
	/// An empty list, or no configurator in the scene, allows every setup. Otherwise the
	/// configurator's own object must be one of the listed ones.
	/// </summary>
	bool CheckIfAllowedInCurrentSetup () {
		if (allowedSetups.Length == 0) return true;
		SetupActivation_Configurator	cfg	= FindObjectOfType<SetupActivation_Configurator>();
		if (!cfg) return true;
		for (int i = 0; i < allowedSetups.Length; i++) if (allowedSetups[i] == cfg.gameObject) return true;
		return false;
	}

	public void OnTrigger () {

		if (Time.time < _canTrigger) return;
		if (MenuStacking.GetInstance().IsMenuOpen(null)) return;
		if (DialogMgr.GetInstance().IsActiveOrJustSkipped) return;
		if (!CheckIfAllowedInCurrentSetup()) return;
		if (Inventory.GetInstance() && Inventory.GetInstance().InventoryLocked > Time.time) return;
		if (!itemused) {
			if (Inventory.GetInstance().IsMenuOpen()) return;
	 		// Ignores the trigger when the selected item's type name equals the target's
	 		// NoUseItem.
	 		if (Inventory.GetInstance().GetSelectedItem() != null && Inventory.GetInstance().GetSelectedItem().GetType().ToString() == TargItem.NoUseItem) return;
		}
		// Name, a blank line, then prefix and description; an empty prefix or description key adds
		// nothing rather than a lookup.
		string	textBox	= LocalizationSys.GetWithKey(TargItem.targetName, null) + "\n\n" + (prefixLine.Length > 0 ? LocalizationSys.GetWithKey(prefixLine, null) : string.Empty) + (TargItem.targetDescription.Length > 0 ? LocalizationSys.GetWithKey(TargItem.targetDescription, null) : string.Empty);
		MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(textBox, MessageMgr.MessageType.Fullscreen, Color.white, 5f, false, false, false));
		
		// Enables the fullscreen host's background image after queuing the message.
		Image	im	= MessageMgr.GetInstance().msgHostFullscreen.GetComponent<Image>();
		im.enabled	= true;
		
	}
	
	public void ChangeDescriptionToUsed () {
		itemused	= true;
		TargItem.targetDescription		= TargItem.usedDescription;
	}
}
