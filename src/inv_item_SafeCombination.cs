/*
 * A safe combination note whose use does nothing; its description adds the stored code after a
 * blank line.
 */
using UnityEngine;

public class inv_item_SafeCombination : Inventory_Item
{
	private readonly string code = "06-06-19-66";

	public inv_item_SafeCombination(){
		/* Constructor */
	}

	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1162");
	}

	public override string GetIcon()
	{
		return "safe_combination.ico";
	}

	public override string GetDescription()
	{
		// The localized text comes first, then two newlines, then the code string.
		return LocalizationSys.GetWithKey("ID2426")+"\n\n"+code;
	}

	public override void Use(GameObject ownerObj) { /* Do nothing */ }
}
