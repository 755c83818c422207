/*
 * A blue dark-laundry variant that overrides only its name and icon, so it keeps the parent's
 * consuming Use.
 */
using UnityEngine;

public class inv_item_Panty_Blue : inv_item_Laundry_Dark
{
	public inv_item_Panty_Blue(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1153");
	}
	
	public override string GetIcon()
	{
		return "panties_blue.ico";
	}
}
