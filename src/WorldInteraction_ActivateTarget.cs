/*
 * Interacting activates this component's own game object.
 */
using UnityEngine;

public class WorldInteraction_ActivateTarget : WorldInteraction_Base
{
	public override void Interact(GameObject user)
	{
		base.gameObject.SetActive(true);
	}
}
