/*
 * A poisoned whisky item, the result of combining Whisky with StrangePoison; Use calls GenericUse.
 */
using UnityEngine;

public class inv_item_PoisonedWhisky : Inventory_Item
{
	public inv_item_PoisonedWhisky(){
		/* Constructor */
	}

	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1158");
	}

	public override string GetIcon()
	{
		return "tomsbottle_poisoned.ico";
	}

	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0705");
	}

	public override void Use(GameObject ownerObj)
	{
		GenericUse(ownerObj);
	}
}
