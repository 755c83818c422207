/*
 * Removes every inventory item whose runtime type name matches the configured string.
 */
using UnityEngine;

public class Trigger_RemoveAllItemsOfType : MonoBehaviour
{
    [ItemTypeField]
    public string itemType;

    public void OnTrigger()
    {
        if (!Inventory.GetInstance())
            return;
        // Walks backwards so that removing index i leaves the lower indices not yet checked where
        // they are.
        for (int i = Inventory.GetInstance().inventory.Count - 1; i >= 0; i--)
        {
            if (Inventory.GetInstance().inventory[i].GetType().ToString().Equals(itemType))
                Inventory.GetInstance().RemoveItemNow(i);
        }
    }

}
