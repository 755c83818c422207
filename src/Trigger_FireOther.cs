/*
 * Forwards its trigger to a target object, calling the configured trigger method name.
 */
using UnityEngine;

public class Trigger_FireOther : MonoBehaviour {
	
public	GameObject	target;
public	string	triggerName	= "OnTrigger";

	public void OnTrigger () {
		if (target) TriggerHandler.FireTrigger(target, triggerName, true, true);
	}
}
