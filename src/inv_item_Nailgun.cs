/*
 * A nailgun item that does nothing when used and is loaded by combining it with nails.
 */
using UnityEngine;

public class inv_item_Nailgun : Inventory_Item
{
	public inv_item_Nailgun(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1149");
	}
	
	public override string GetIcon()
	{
		return "nailgun.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0732");
	}

	public override void Use(GameObject ownerObj) { /* Do nothing */ }

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		// The exact-type check means subclasses of Nails do not match; for any other item the
		// result is null, which means no combination.
		if(otherItem.GetType() == typeof(inv_item_Nails))
		{
			return new inv_item_LoadedNailgun();
		}
		return null;
	}
}
