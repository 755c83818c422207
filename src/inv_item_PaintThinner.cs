/*
 * A paint thinner item that uses GenericUse and turns into a WetRag when combined with a DryRag.
 */
using UnityEngine;

public class inv_item_PaintThinner : Inventory_Item
{
	public inv_item_PaintThinner(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1152");
	}
	
	public override string GetIcon()
	{
		return "thinner.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0722");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		// Only an exact DryRag matches; any other item returns null, meaning the two do not
		// combine.
		if(otherItem.GetType() == typeof(inv_item_DryRag))
		{
			return new inv_item_WetRag();
		}
		return null;
	}
}
