/*
 * A music box item that reports the rounded distance to a MusicBoxTarget on an active floor and
 * arms that target's timed disable.
 */
using UnityEngine;

public class inv_item_Musicbox : Inventory_Item
{
	public inv_item_Musicbox(){
		/* Constructor */
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1148");
	}
	
	public override string GetIcon()
	{
		return "musicbox.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0755");
	}
	
	public override void Use(GameObject ownerObj)
	{
		// If using the item already triggers something else, the distance message is skipped.
		if(GetUseTriggersOtherThings())
		{
			return;
		}
		string noTargetMessage = LocalizationSys.GetWithKey("ID2408");
		MusicBoxTarget musicBoxTarget = Object.FindObjectOfType<MusicBoxTarget>();
		if(!musicBoxTarget)
		{
			ownerObj.GetComponent<Inventory>().ShowMessage(noTargetMessage);
			return;
		}
		if(!musicBoxTarget.currentFloor.activeInHierarchy)
		{
			ownerObj.GetComponent<Inventory>().ShowMessage(noTargetMessage);
			return;
		}
		// The distance is the straight-line length between the two positions; for 7.4 units, the
		// message shows 7.
		float distance = (ownerObj.transform.position - musicBoxTarget.transform.position).magnitude;
		musicBoxTarget.GetComponent<TimedDisable>().Arm(5.0f);
		ownerObj.GetComponent<Inventory>().ShowMessage(
			LocalizationSys.GetWithKey("ID2409")+Mathf.Round(distance)+LocalizationSys.GetWithKey("ID1205"));
	}

}
