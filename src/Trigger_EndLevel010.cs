/*
 * On trigger, shows the corpse object and launches the animation sequence. It then removes the
 * dagger from the inventory, if held, and shows a localized message.
 */
using UnityEngine;

public class Trigger_EndLevel010 : MonoBehaviour {
	
public	GameObject	corpseObject;
public	AnimationSequencerSys	aniSeq;

	public void OnTrigger () {
		if (corpseObject) corpseObject.SetActive(true);
		if (aniSeq) aniSeq.Launch();
		Inventory	inv	= Inventory.GetInstance();
		if (inv.HasItem(typeof(inv_item_Dagger))) {
			inv.RemoveItem(typeof(inv_item_Dagger));
			inv.ShowMessage(LocalizationSys.GetWithKey("ID2405", null));
		}
	}
	
}
