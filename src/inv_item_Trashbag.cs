/*
 * A trash bag item with a localized name and description and a fixed icon; using it calls
 * GenericUse.
 */
using UnityEngine;

public class inv_item_Trashbag : Inventory_Item
{
	public inv_item_Trashbag(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1174");
	}
	
	public override string GetIcon()
	{
		return "trashbag.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID2427");
	}
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
