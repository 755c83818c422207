/*
 * A ready-to-use nailgun that shares its icon and description key with LoadedNailgun but has its
 * own name.
 */
using UnityEngine;

public class inv_item_ReadyToUseNailgun : Inventory_Item
{
	public inv_item_ReadyToUseNailgun(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1160");
	}
	
	public override string GetIcon()
	{
		return "nailgun_loaded.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0734");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
