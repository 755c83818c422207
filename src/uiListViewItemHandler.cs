/*
 * Logs this object's name, labeled as an index, whenever HandleSelect runs.
 */
using UnityEngine;

public class uiListViewItemHandler : MonoBehaviour {

    public void HandleSelect()
    {
        Debug.Log("Index: " + gameObject.name);
    }
}
