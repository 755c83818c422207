/*
 * A superglue item that uses GenericUse and repairs a broken blood bowl into a red one when
 * combined with it.
 */
using UnityEngine;

/* - superglue 
 * A towelmans instant glue based on fish intenstines.
 */
public class inv_item_Superglue : Inventory_Item
{
	public inv_item_Superglue(){
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1171");
	}
	
	public override string GetIcon()
	{
		return "glue.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0712");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		// Only an exact Bloodbowl_broken matches; for every other item the result is null, meaning
		// no combination.
		if(otherItem.GetType() == typeof(inv_item_Bloodbowl_broken))
		{
			return new inv_item_Bloodbowl_red();
		}
		return null;
	}
}
