/*
 * Points the StandaloneInputModule on the same object at the AndroidMenuHorizontal and
 * AndroidMenuVertical axes at start, then disables this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class vJoy_Workaround : MonoBehaviour {
    string blacklistedPadName = "vjoy";

    string horiAlt = "Horizontal_2";
    string vertAlt = "Vertical_2";

    bool CheckIsFailsafeRequired() {
        Debug.Log("Setting Android DPad navigation.");
        StandaloneInputModule inputModule = GetComponent<StandaloneInputModule>();
        if (inputModule) {
            inputModule.horizontalAxis = "AndroidMenuHorizontal";
            inputModule.verticalAxis = "AndroidMenuVertical";
        }
        // Returns true in every case, so Start always disables the component after the axes are
        // set.
        return true;
    }

    // Use this for initialization
    void Start() {
        if (CheckIsFailsafeRequired()) {
            this.enabled = false;
        }
    }
}
