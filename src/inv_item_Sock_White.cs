/*
 * A white sock in the white laundry group, overriding only its name and icon.
 */
using UnityEngine;

public class inv_item_Sock_White : inv_item_Laundry_White
{
	public inv_item_Sock_White(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1167");
	}
	
	public override string GetIcon()
	{
		return "sock_white.ico";
	}
}
