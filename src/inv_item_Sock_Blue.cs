/*
 * A blue sock in the dark laundry group, overriding only its name and icon.
 */
using UnityEngine;

public class inv_item_Sock_Blue : inv_item_Laundry_Dark
{
	public inv_item_Sock_Blue(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1165");
	}
	
	public override string GetIcon()
	{
		return "sock_blue.ico";
	}
}
