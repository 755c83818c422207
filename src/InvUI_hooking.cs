/*
 * In Awake, hands this object's UI references and its own ScrollRect to the Inventory singleton,
 * doing nothing when no Inventory instance exists yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvUI_hooking : MonoBehaviour {
	public RectTransform inventoryPanel;
	public Text invMsg;
	public Image invIconImg;
	public Image invIconBg;
	public Image invIconOverlay;

	void Awake()
	{
		Inventory myInventory = Inventory.GetInstance();
		if (myInventory != null) {
			myInventory.inventoryPanel = this.inventoryPanel;
			myInventory.inventoryScrollRect = GetComponent<ScrollRect> ();
			myInventory.invMsg = this.invMsg;
			myInventory.invIconImg = this.invIconImg;
			myInventory.invIconBg = this.invIconBg;
			myInventory.invIconOverlay = this.invIconOverlay;
		}
	}
}
