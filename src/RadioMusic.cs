/*
 * When enabled during the day, registers its track and GameObject as a room music override with
 * InGameMusicSys. At night nothing is registered, and without a DaynightMgr it counts as day.
 */
using UnityEngine;

public class RadioMusic : MonoBehaviour
{
    public AudioClip musicTrack;
    private bool IsNight
    {
        get { return DaynightMgr.GetInstance() && DaynightMgr.GetInstance().currentState == DaynightMgr.DayState.Night; }
    }

    void OnEnable()
    {
        if (IsNight)
            return;

        if(InGameMusicSys.GetInstance())
            InGameMusicSys.GetInstance().RegisterRoomOverride(musicTrack, this.gameObject);
    }
}
