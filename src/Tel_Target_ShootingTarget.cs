/*
 * Fires this object's OnTrigger at once and, 0.1 s later, hides itself, shows nextTarget and hides
 * the optional nextTargetDummy.
 */
using UnityEngine;

public class Tel_Target_ShootingTarget : Tel_Target_Base
{
	public GameObject nextTarget;
	public GameObject nextTargetDummy;

	private void ActivateNext()
	{
		gameObject.SetActive(false);
		// nextTarget has no null check, so it must be assigned.
		nextTarget.SetActive(true);
		if(nextTargetDummy)
		{
			nextTargetDummy.SetActive(false);
		}
	}

	public override void Interact(Telekinesis master)
	{
		Invoke("ActivateNext", 0.1f);
		TriggerHandler.FireTrigger(gameObject,"OnTrigger",true, true);
	}
}
