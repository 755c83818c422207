/*
 * An inventory item with localized name and description and a fixed icon file; Use passes straight
 * to GenericUse.
 */
using UnityEngine;

public class inv_item_Label3 : Inventory_Item
{
	public inv_item_Label3(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1140");
	}
	
	public override string GetIcon()
	{
		return "label_3.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID2423");
	}
	public override void Use (GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
