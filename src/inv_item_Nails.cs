/*
 * Nails for the nailgun; using them does nothing, and combining them with a Nailgun gives a
 * LoadedNailgun.
 */
using UnityEngine;

/* - nails 
 * Nails for the nailgun.
 */
public class inv_item_Nails : Inventory_Item
{
	public inv_item_Nails(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1150");
	}
	
	public override string GetIcon()
	{
		return "nails.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0733");
	}

	public override void Use(GameObject ownerObj) { /* Do nothing */ }

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		// This mirrors the check in Nailgun, so the result is the same whichever of the two items
		// is combined first.
		if(otherItem.GetType() == typeof(inv_item_Nailgun))
		{
			return new inv_item_LoadedNailgun();
		}
		return null;
	}
}
