/*
 * Matches as a standard item, with a localized name and description and a fixed icon; Use defers
 * to GenericUse.
 */
using UnityEngine;

/* - matches 
 * simple matches as a standard item.
 */
public class inv_item_Matches : Inventory_Item
{
	public inv_item_Matches(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1146");
	}
	
	public override string GetIcon()
	{
		return "matches.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0706");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
