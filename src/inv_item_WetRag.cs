/*
 * A wet rag item, made from paint thinner and a dry rag; using it calls GenericUse.
 */
using UnityEngine;

public class inv_item_WetRag : Inventory_Item
{
	public inv_item_WetRag(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1177");
	}
	
	public override string GetIcon()
	{
		return "rag.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0723");
	}
	
	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
