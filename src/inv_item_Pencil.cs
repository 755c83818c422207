/*
 * A pencil item whose name and description come from localization keys; using it calls GenericUse.
 */
using UnityEngine;

public class inv_item_Pencil : Inventory_Item
{
	public inv_item_Pencil(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1156");
	}
	
	public override string GetIcon()
	{
		return "pen.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID2428");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
