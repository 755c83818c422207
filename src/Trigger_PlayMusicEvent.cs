/*
 * Hands the music system a clip to play as an event, looping or not, or clears that event when no
 * clip is set.
 */
using UnityEngine;

public class Trigger_PlayMusicEvent : MonoBehaviour
{
    public AudioClip musicClip;
    public bool loop = true;
    public void OnTrigger()
    {
        if (InGameMusicSys.GetInstance())
        {
            if (musicClip != null)
                InGameMusicSys.GetInstance().RegisterEvent(musicClip, loop);
            else
                InGameMusicSys.GetInstance().ClearEvent();
        }
    }

}
