/*
 * Puts the linked cross into the chosen orientation at once, without animating the turn.
 */
using UnityEngine;

public class Trigger_ResetCross : MonoBehaviour {

    public Trigger_RotateCross cross;
    public bool upright = true;
    public void OnTrigger()
    {
        cross.SetUpright(upright);
    }
}
