using UnityEngine;

/// <summary>
/// A camera without film. It mirrors the film's combine, so either order gives the charged camera.
/// </summary>
public class inv_item_Camera : Inventory_Item
{
	public inv_item_Camera(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1120");
	}
	
	public override string GetIcon()
	{
		return "camera.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0700");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		if(otherItem.GetType() == typeof(inv_item_Photofilm))
		{
			return new inv_item_ChargedCamera();
		}
		return null;
	}
}
