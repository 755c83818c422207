/*
 * A photo item with a localized name and description and the photo icon; Use defers to GenericUse.
 */
using UnityEngine;

public class inv_item_SexPhoto : Inventory_Item
{
	public inv_item_SexPhoto(){
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1164");
	}
	
	public override string GetIcon()
	{
		return "photo.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0742");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
