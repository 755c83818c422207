/*
 * Ends the level when triggered, but only while the player holds the rat poison item and no
 * delayed alert is raised. It hides an object, starts a blindfold fade and activates the next
 * setup one second later.
 */
using UnityEngine;

public class Trigger_EndLevel005_night : MonoBehaviour {
	
public	GameObject	disableObject;
	
private	bool	inProgress;
	
public	string	nextLevel	= "Setup005_day";
	
	
	private void Start () {
		// A load during the one-second delay cancels the pending setup switch.
		SavingManager.GetInstance().OnLoaded	+= delegate () {
			if (inProgress) {
				inProgress	= false;
				CancelInvoke("internal_Proceed");
			}
		};
	}
	
	private void internal_Proceed () {
		inProgress	= false;
		SetupManager.GetInstance().ActivateSetup(nextLevel);
	}
	
	public void OnTrigger () {
		if (inProgress) return;
		if (Inventory.GetInstance().HasItem(typeof(inv_item_Ratpoison))) {
			Confu_Trg_DelayedAlert[]	alertSys	= FindObjectsOfType<Confu_Trg_DelayedAlert>();
			for (int i = 0; i < alertSys.Length; i++) if (alertSys[i].alert) return;
			if (disableObject) disableObject.SetActive(false);
			inProgress	= true;
			Invoke("internal_Proceed", 1f);
			BlindfoldFadeSys.GetInstance().StartFade(true);	
		}
	}
}
