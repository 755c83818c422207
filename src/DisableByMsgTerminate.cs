/*
 * Deactivates its game object on the first frame after the assigned message reports that it has
 * terminated.
 */
using UnityEngine;

public class DisableByMsgTerminate : MonoBehaviour{
    public MessageMgr.Message msgObject;
    public bool allowOverride;
    private void Update() {
        if (msgObject != null && msgObject.Terminated) {
            gameObject.SetActive(false);
        }
    }
}
