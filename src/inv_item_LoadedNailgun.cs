/*
 * A loaded nailgun item that Nailgun and Nails produce when combined; Use defers to GenericUse.
 */
using UnityEngine;

public class inv_item_LoadedNailgun : Inventory_Item
{
	public inv_item_LoadedNailgun(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1145");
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
