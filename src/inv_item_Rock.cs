/*
 * A rock item; Use calls GenericUse with an empty string and a localized text as the extra
 * arguments.
 */
using UnityEngine;

public class inv_item_Rock : Inventory_Item
{
	public inv_item_Rock(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1161");
	}
	
	public override string GetIcon()
	{
		return "largestone03.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0754");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj, string.Empty, LocalizationSys.GetWithKey("ID2411"));
	}
}
