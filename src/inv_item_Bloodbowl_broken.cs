using UnityEngine;

/// <summary>
/// The broken bowl. It mirrors the glue's combine, so either order gives the glued bowl.
/// </summary>
public class inv_item_Bloodbowl_broken : Inventory_Item
{
	public inv_item_Bloodbowl_broken(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1118");
	}
	
	public override string GetIcon()
	{
		return "bloodbowl_broken.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0740");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		if(otherItem.GetType() == typeof(inv_item_Superglue))
		{
			return new inv_item_Bloodbowl_red();
		}
		return null;
	}
}
