/*
 * A whisky item that shows its localized name as a message when used and combines with
 * StrangePoison into PoisonedWhisky.
 */
using UnityEngine;

public class inv_item_Whisky : Inventory_Item
{
	public inv_item_Whisky(){
		/* Constructor */
	}

	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1178");
	}

	public override string GetIcon()
	{
		return "tomsbottle.ico";
	}

	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0703");
	}

	public override void Use(GameObject ownerObj)
	{
		ownerObj.GetComponent<Inventory>().ShowMessage(LocalizationSys.GetWithKey("ID1178"));
	}

	public override Inventory_Item CombineWith(Inventory_Item otherItem) 
	{ 
		// This mirrors the check in StrangePoison, so the combination gives the same item
		// whichever of the two is combined first.
		if(otherItem.GetType() == typeof(inv_item_StrangePoison))
		{
			return new inv_item_PoisonedWhisky();
		}
		return null;
	}
}
