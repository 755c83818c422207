/*
 * When another 2D collider enters, fires the trigger of that object if it carries a play-animation
 * or animation-and-disable component. If either fired, it then optionally disables or destroys
 * itself.
 */
using UnityEngine;

public class Trigger_OnCollisionAnimation : MonoBehaviour {
	
public	bool	DisableMeToo;
public	bool	DestroyMe;
	
private void OnTriggerEnter2D (Collider2D other) {

	bool	success	= false;
	
	if (other.GetComponent<Trigger_PlayAnimation>()) {
		TriggerHandler.FireTrigger(other.gameObject, "OnTrigger", true, true);
		success	= true;
	}

	// Both checks run, so an object with both components is triggered twice.
	if (other.GetComponent<Trigger_AnimationAndDisable>()) {
		TriggerHandler.FireTrigger(other.gameObject, "OnTrigger", true, true);
		success	= true;
	}
	
	if (success) {
		if (DisableMeToo) gameObject.SetActive(false);
		if (DestroyMe) Destroy(gameObject);
	}
	
}
	
}
