/*
 * Telekinesis target that breaks a light. It hides the cone, shows the darkness texture and up to
 * two extra objects, fires OnTrigger on itself and then deactivates, so it works once.
 */
using UnityEngine;

public class Tel_Target_BreakLight : Tel_Target_Base
{
	public GameObject cone;
	public GameObject darknessTexture;
	public GameObject activateObject;
	public GameObject secondActivateObject;

	public override void Interact( Telekinesis master )
	{
		cone.SetActive( false );
		if( darknessTexture )
		{
			darknessTexture.SetActive( true );
		}

		if( activateObject )
		{
			activateObject.SetActive( true );
		}
		if( secondActivateObject )
		{
			secondActivateObject.SetActive( true );
		}

		// OnTrigger is fired while the object is still active, before it is switched off.
		TriggerHandler.FireTrigger( this.gameObject, "OnTrigger", true, true );
		this.gameObject.SetActive( false );
	}

	public override void Cancel()
	{
	}
}
