/*
 * A green sock in the dark laundry group, overriding only its name and icon.
 */
using UnityEngine;

public class inv_item_Sock_Green : inv_item_Laundry_Dark
{
	public inv_item_Sock_Green(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1166");
	}
	
	public override string GetIcon()
	{
		return "sock_green.ico";
	}
}
