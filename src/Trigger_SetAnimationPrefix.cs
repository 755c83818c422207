/*
 * Changes the animation prefix of an NPC animation manager, falling back to this object's own, and
 * can stop current playback first.
 */
using UnityEngine;

public class Trigger_SetAnimationPrefix : MonoBehaviour
{
    public string newPrefix;
    public NpcAnimationMgr targetAniMgr;
    public bool clearPrevious = false;
    public void OnTrigger()
    {
        var ani = targetAniMgr;
        if (!ani)
            ani = gameObject.GetComponent<NpcAnimationMgr>();
        if (ani)
        {
            if(clearPrevious)
                ani.StopPlayback();
            ani.Prefix = newPrefix;
        }
    }

}
