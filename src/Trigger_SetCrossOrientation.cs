/*
 * Sets the linked cross's orientation flag directly, leaving its turn timing untouched.
 */
using UnityEngine;

public class Trigger_SetCrossOrientation : MonoBehaviour {
    public Trigger_RotateCross target;
    public bool isUpright = true;

    public void OnTrigger()
    {
        if(target)
        {
            target.isUpright = isUpright;
        }
    }
}
