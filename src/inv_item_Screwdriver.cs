/*
 * A screwdriver item with a localized name and description and a fixed icon; using it calls
 * GenericUse.
 */
using UnityEngine;

public class inv_item_Screwdriver : Inventory_Item
{
	public inv_item_Screwdriver(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1163");
	}
	
	public override string GetIcon()
	{
		return "screwdriver.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0747");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
