/*
 * An empty water bottle; Use calls GenericUse with an empty string and a localized text as the
 * extra arguments.
 */
using UnityEngine;

public class inv_item_Waterbottle : Inventory_Item
{
	public inv_item_Waterbottle(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1175");
	}
	
	public override string GetIcon()
	{
		return "drinkingbottle.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0751");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj, string.Empty, LocalizationSys.GetWithKey("ID2412"));
	}
}
