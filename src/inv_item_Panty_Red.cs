/*
 * A red dark-laundry variant with its own name and icon; use behavior comes from the dark laundry
 * base.
 */
using UnityEngine;

public class inv_item_Panty_Red : inv_item_Laundry_Dark
{
	public inv_item_Panty_Red(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1154");
	}
	
	public override string GetIcon()
	{
		return "panties_red.ico";
	}
}
