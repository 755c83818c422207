/*
 * A filled water bottle; Use calls GenericUse with an empty string and a localized text different
 * from the empty bottle's.
 */
using UnityEngine;

public class inv_item_Waterbottle_Filled : Inventory_Item
{
	public inv_item_Waterbottle_Filled(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1176");
	}
	
	public override string GetIcon()
	{
		return "drinkingbottle_filled.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0752");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj, string.Empty, LocalizationSys.GetWithKey("ID2413"));
	}
}
