/*
 * Forwards a telekinesis interaction to the assigned ventilation switch, passing null, and does
 * nothing when none is assigned.
 */
using UnityEngine;

public class Tel_Target_Ventilation : Tel_Target_Base
{
	public WorldInteraction_TurnOffVentilation target;

	public override void Interact(Telekinesis master)
	{
		if(target)
		{
			target.Interact(null);
		}
	}
}
