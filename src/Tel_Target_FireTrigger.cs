/*
 * Telekinesis target that fires OnTrigger on itself, but only while it is active in the hierarchy.
 */
using UnityEngine;

public class Tel_Target_FireTrigger : Tel_Target_Base
{
	public override void Interact( Telekinesis m )
	{
		if( !this.gameObject.activeInHierarchy )
		{
			return;
		}

		TriggerHandler.FireTrigger( this.gameObject, "OnTrigger", true, true );
	}
}
