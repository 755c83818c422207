/*
 * Base for white laundry items: its name and description are localized, it has no icon, and using
 * it can consume the item.
 */
using UnityEngine;

public class inv_item_Laundry_White : Inventory_Item
{
	public inv_item_Laundry_White(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1142");
	}
	
	public override string GetIcon()
	{
		return string.Empty;
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID2430");
	}

	public override void Use(GameObject ownerObj)
	{
		// The owner's Inventory loses this item, and the sound plays, only if GenericUse reports
		// success.
		if(GenericUse(ownerObj))
		{
			ownerObj.GetComponent<Inventory>().RemoveItem(this);
			AudioMgr.GetInstance().PlaySound("item_use_correct",false);
		}
	}
}
