/*
 * A toothbrush item with a localized name and description and a fixed icon; Use defers to
 * GenericUse.
 */
using UnityEngine;

public class inv_item_Toothbrush : Inventory_Item
{
	public inv_item_Toothbrush(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1173");
	}
	
	public override string GetIcon()
	{
		return "toothbrush.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0756");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
