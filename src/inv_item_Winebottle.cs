/*
 * A bottle of wine with a localized name and description and a fixed icon; using it calls
 * GenericUse.
 */
using UnityEngine;

/* - winebottle 
 * A bottle of wine.
 */
public class inv_item_Winebottle : Inventory_Item
{
	public inv_item_Winebottle(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1179");
	}
	
	public override string GetIcon()
	{
		return "winebottle.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0735");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
