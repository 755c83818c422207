/*
 * An item with localized text and the meatbox icon; using it simply calls GenericUse.
 */
using UnityEngine;

public class inv_item_Meatbox : Inventory_Item
{
	public inv_item_Meatbox(){
		/* Constructor */
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1147");
	}
	
	public override string GetIcon()
	{
		return "meatbox.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID2424");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
