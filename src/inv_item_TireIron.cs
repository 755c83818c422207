/*
 * A tire iron item with a localized name and description and a fixed icon; using it calls
 * GenericUse.
 */
using UnityEngine;

public class inv_item_TireIron : Inventory_Item
{
	public inv_item_TireIron(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1172");
	}
	
	public override string GetIcon()
	{
		return "tireiron.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0724");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
