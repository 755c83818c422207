/*
 * An extremely bulky photo film box that shows a message when used and charges a camera when
 * combined with it.
 */
using UnityEngine;

/* - photofilm 
 * An extremely bulky photo film rombox.
 */
public class inv_item_Photofilm : Inventory_Item
{
	public inv_item_Photofilm(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1157");
	}
	
	public override string GetIcon()
	{
		return "photopaperbox.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0701");
	}

	public override void Use(GameObject ownerObj)
	{
		// Use skips GenericUse and only shows a localized message through the owner's Inventory.
		ownerObj.GetComponent<Inventory>().ShowMessage(LocalizationSys.GetWithKey("ID1027"));
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		// Only an exact Camera matches and gives a ChargedCamera; any other item returns null.
		if(otherItem.GetType() == typeof(inv_item_Camera))
		{
			return new inv_item_ChargedCamera();
		}
		return null;
	}
}
