/*
 * The werewolf/human straps as an item with localized text and a fixed icon; using them calls
 * GenericUse.
 */
using UnityEngine;

/* - straps
 * The werewolf/human straps.
 */
public class inv_item_Straps : Inventory_Item
{
	public inv_item_Straps(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1170");
	}
	
	public override string GetIcon()
	{
		return "sacri_strap.ico";
	}

	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0713");
	}

	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
