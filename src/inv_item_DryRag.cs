using UnityEngine;

/// <summary>
/// A dry rag. It mirrors the thinner's combine, so either order gives the wet rag.
/// </summary>
public class inv_item_DryRag : Inventory_Item
{
	public inv_item_DryRag(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1125");
	}
	
	public override string GetIcon()
	{
		return "rag_dry.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0721");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		if(otherItem.GetType() == typeof(inv_item_PaintThinner))
		{
			return new inv_item_WetRag();
		}
		return null;
	}
}
