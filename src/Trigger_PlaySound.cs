/*
 * Plays a named sound through the audio manager, but stays silent while a linked NPC route is set
 * and not visible.
 */
using UnityEngine;

public class Trigger_PlaySound : MonoBehaviour
{
    public string soundName;
    public Route linkToNPC;
    public void OnTrigger()
    {
        if (linkToNPC && !linkToNPC.GetVisible())
            return;

        if (AudioMgr.GetInstance())
            AudioMgr.GetInstance().PlaySound(soundName);
    }

}
