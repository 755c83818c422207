/*
 * A rat poison item with a localized name and description and a fixed icon; using it calls
 * GenericUse.
 */
using UnityEngine;

public class inv_item_Ratpoison : Inventory_Item
{
	public inv_item_Ratpoison(){
		/* Constructor */
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1159");
	}
	
	public override string GetIcon()
	{
		return "ratpoison.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0695");
	}

	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
