/*
 * A key item with a localized name and description and the storage cell key icon; using it calls
 * GenericUse.
 */
using UnityEngine;

public class inv_item_StorageCageKey : Inventory_Item
{
	public inv_item_StorageCageKey(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1168");
	}
	
	public override string GetIcon()
	{
		return "storagecellkeystring.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0725");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
