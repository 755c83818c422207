/*
 * Fires OnTrigger, in order, on this object, the interacting user and onOther, each switched by
 * its own field.
 */
using UnityEngine;

public class WorldInteraction_ActivateTriggers : WorldInteraction_Base
{
	public bool onUser;

	public GameObject onOther;

	public bool onThis = true;

	public override void Interact(GameObject user)
	{
		if (onThis)
		{
			TriggerHandler.FireTrigger(base.gameObject, "OnTrigger");
		}
		if (onUser)
		{
			TriggerHandler.FireTrigger(user, "OnTrigger");
		}
		if (onOther)
		{
			TriggerHandler.FireTrigger(onOther, "OnTrigger");
		}
	}
}
