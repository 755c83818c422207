/*
 * An item with a fixed icon; Use calls GenericUse with an empty string and a localized text as its
 * extra arguments.
 */
using UnityEngine;

public class inv_item_Lightbulb : Inventory_Item
{
	public inv_item_Lightbulb(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1143");
	}
	
	public override string GetIcon()
	{
		return "bulb.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0693");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj, string.Empty, LocalizationSys.GetWithKey("ID2410"));
	}
}
