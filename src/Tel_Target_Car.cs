/*
 * Telekinesis target that shows the vehicle-started overlay and fires OnTrigger on triggerObj.
 * When triggerObj is unset it falls back to this object and stores that choice.
 */
using UnityEngine;

public class Tel_Target_Car : Tel_Target_Base
{
	public GameObject vehicleStartedOverlayObj;
	public GameObject triggerObj;
	public override void Interact( Telekinesis m )
	{
		vehicleStartedOverlayObj.SetActive( true );
		if( !triggerObj )
		{
			triggerObj = this.gameObject;
		}
		TriggerHandler.FireTrigger( triggerObj, "OnTrigger", true, true );
	}
}
