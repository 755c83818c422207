/*
 * Handles a fireball hit once: hides the fireball, fires the cross object's trigger and plays a
 * hit sound.
 */
using UnityEngine;

public class Trigger_FireballHit : MonoBehaviour {
	
	bool	triggered;
	
public	GameObject	fireballObj;
public	GameObject	crossTrigger;

	public void OnTrigger () {
		if (!triggered) {
			triggered	= true;
			fireballObj.SetActive(false);
			TriggerHandler.FireTrigger(crossTrigger, "OnTrigger", true, true);
			if (AudioMgr.GetInstance()) AudioMgr.GetInstance().PlaySound("fireballhit", false, 1);
		}
	}
	
	/// <summary>
	/// Clears the one-shot flag so that the next trigger runs again.
	/// </summary>
	public void Reset () {
		triggered	= false;
	}
}
