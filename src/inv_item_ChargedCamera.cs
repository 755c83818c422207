using UnityEngine;

/// <summary>
/// The camera with film in, the result of combining film with a camera.
/// </summary>
public class inv_item_ChargedCamera : Inventory_Item
{
	public inv_item_ChargedCamera(){
		/* Constructor */	
	}
	
	public override string GetName()
	{
		return LocalizationSys.GetWithKey("ID1121");
	}
	
	public override string GetIcon()
	{
		return "camera_loaded.ico";
	}
	
	public override string GetDescription()
	{
		return LocalizationSys.GetWithKey("ID0702");
	}
	
	public override void Use(GameObject ownerObj)
	{
		// One picture a use: the Use that ends the walk to a use area is the same picture.
		if (JournalMgr.GetInstance() && !(Movement.GetInstance() && Movement.GetInstance().pathfindMode == Movement.PathfindMode.ItemUse))
			JournalMgr.GetInstance().stats.TakePicture();
		GenericUse(ownerObj);
	}
}
