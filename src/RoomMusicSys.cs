/*
 * Each time it is enabled, registers its track and GameObject with InGameMusicSys as a room
 * override.
 */
using UnityEngine;

public class RoomMusicSys : MonoBehaviour
{
    public AudioClip musicTrack;

    void OnEnable()
    {
        if(InGameMusicSys.GetInstance())
            InGameMusicSys.GetInstance().RegisterRoomOverride(musicTrack, this.gameObject);
    }
}
