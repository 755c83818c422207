/*
 * A white-laundry variant with its own name and icon; using it follows the white laundry base and
 * removes the item on success.
 */
using UnityEngine;

public class inv_item_Panty_White : inv_item_Laundry_White
{
	public inv_item_Panty_White(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1155");
	}
	
	public override string GetIcon()
	{
		return "panties_white.ico";
	}
}
