/*
 * Once the named item is in the inventory, fires the object's OnTrigger methods and deactivates.
 */
using UnityEngine;

public class TriggerByPosessingItem : MonoBehaviour {
    public string itemName;
	void Start () {
        // Without an inventory, the object deactivates at once.
        if (!Inventory.GetInstance())
        {
            this.gameObject.SetActive(false);
            Debug.LogWarning(this.name + " couldn't find Inventory");
        }
	}
	


	void Update () {
	    if (Inventory.GetInstance().HasItem(itemName))
        {
						gameObject.FireTrigger();
         
            this.gameObject.SetActive(false);
        }
	}
}
