/*
 * A poison item that shows its own localized name as a message when used and poisons whisky when
 * combined with it.
 */
using UnityEngine;

public class inv_item_StrangePoison : Inventory_Item
{
	public inv_item_StrangePoison(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1169");
	}
	
	public override string GetIcon()
	{
		return "pillbottle.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0704");
	}
	
	public override void Use(GameObject ownerObj)
	{
		// The message uses the same key as GetName, so the shown text equals the item name.
		ownerObj.GetComponent<Inventory>().ShowMessage(LocalizationSys.GetWithKey("ID1169"));
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		// Only an exact Whisky matches and gives PoisonedWhisky, the same result as combining from
		// the Whisky side.
		if(otherItem.GetType() == typeof(inv_item_Whisky))
		{
			return new inv_item_PoisonedWhisky();
		}
		return null;
	}
}
