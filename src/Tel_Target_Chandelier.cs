/*
 * Telekinesis target for the chandelier. Interact runs only while target is active: it deactivates
 * itself, enables torchReadyObj and fires OnTrigger on the optional triggerObj. CutsceneEnd also
 * hides target.
 */
using UnityEngine;

public class Tel_Target_Chandelier : Tel_Target_Base
{
	public ItemUseArea killingZone;
	public GameObject target;
	public string chandelierDropVid;
	public GameObject torchReadyObj;
	public GameObject chandelierToDisable;
	public GameObject triggerObj;
	public void CutsceneEnd()
	{
		target.SetActive( false );
		torchReadyObj.SetActive( true );
		this.gameObject.SetActive( false );
	}

	public override void Interact( Telekinesis m )
	{
		// Once target is hidden, for example by CutsceneEnd, interactions do nothing.
		if( !target.activeSelf )
		{
			return;
		}

		this.gameObject.SetActive( false );
		torchReadyObj.SetActive( true );

		if( triggerObj )
		{
			TriggerHandler.FireTrigger( triggerObj, "OnTrigger", true, true );
		}
	}
}
