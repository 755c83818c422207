using UnityEngine;

/// <summary>
/// The flashlight with batteries in. While it is held, Flashlight_Controller lights it on "Use Flashlight".
/// </summary>
public class inv_item_ChargedFlashlight : Inventory_Item
{
	public inv_item_ChargedFlashlight(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1122");
	}
	
	public override string GetIcon()
	{
		return "flashlight.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0690");
	}
	
	public override void Use(GameObject ownerObj)
	{
		// Only on Android TV does it stay holstered; there Use switches it as "Use Flashlight" does.
		GameObject.FindObjectOfType<Flashlight_Controller>().ToggleLight();
	}
}
