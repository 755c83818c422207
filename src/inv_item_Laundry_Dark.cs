/*
 * Base for dark laundry items: its name and description are localized, it has no icon, and using
 * it can consume the item.
 */
using UnityEngine;

public class inv_item_Laundry_Dark : Inventory_Item
{
	public inv_item_Laundry_Dark(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1141");
	}
	
	public override string GetIcon()
	{
		return string.Empty;
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID2429");
	}

	public override void Use(GameObject ownerObj)
	{
		// Only when GenericUse returns true is the item removed from the owner's Inventory and a
		// sound played.
		if(GenericUse(ownerObj))
		{
			ownerObj.GetComponent<Inventory>().RemoveItem(this);
			AudioMgr.GetInstance().PlaySound("item_use_correct",false);
		}
	}
}
