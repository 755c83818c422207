/*
 * Sets an override animation name on an NPC animation manager and can stop current playback first;
 * it falls back to this object's own manager when no target is set.
 */
using UnityEngine;

public class Trigger_SetAnimationOverride : MonoBehaviour
{
    public string overrideAnim;
    public NpcAnimationMgr targetAniMgr;
    public bool clearPrevious = false;
    public void OnTrigger()
    {
        var ani = targetAniMgr;
        if(!ani)
            ani = gameObject.GetComponent<NpcAnimationMgr>();
        if (ani)
        {
            if (clearPrevious)
                ani.StopPlayback();
            ani.overrideAnimation = overrideAnim;
        }
    }
}
