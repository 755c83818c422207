using UnityEngine;

/// <summary>
/// The bowl glued together, the result of combining glue with the broken bowl.
/// </summary>
public class inv_item_Bloodbowl_red : Inventory_Item
{
	public inv_item_Bloodbowl_red(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1119");
	}
	
	public override string GetIcon()
	{
		return "bloodbowl_red.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0741");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
