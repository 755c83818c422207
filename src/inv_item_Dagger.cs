using UnityEngine;

/// <summary>
/// The dagger. Trigger_EndLevel010 takes it back when the level ends.
/// </summary>
public class inv_item_Dagger : Inventory_Item
{
	public inv_item_Dagger(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1124");
	}
	
	public override string GetIcon()
	{
		return "dagger.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0744");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
