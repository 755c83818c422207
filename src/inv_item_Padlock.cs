/*
 * A padlock item with a localized name and description and the lock icon; using it calls
 * GenericUse.
 */
using UnityEngine;

public class inv_item_Padlock : Inventory_Item
{
	public inv_item_Padlock(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1151");
	}
	
	public override string GetIcon()
	{
		return "lock.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0687");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
