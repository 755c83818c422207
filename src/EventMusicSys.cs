/*
 * Forces its track as the music event override while enabled. It registers on enable, clears on
 * disable, and re-registers on any frame in which another track has taken over.
 */
using UnityEngine;

public class EventMusicSys : MonoBehaviour {
    public AudioClip track;
    public bool loop = true;

    public bool maintainMusicForced = true;
    public void OnEnable() {
        if (InGameMusicSys.GetInstance()) {
            InGameMusicSys.GetInstance().RegisterEvent(track, loop);
        }
    }
    public void OnDisable() {
        if (InGameMusicSys.GetInstance()) {
            InGameMusicSys.GetInstance().ClearEvent();
        }
    }

    void Update() {
        if (InGameMusicSys.GetInstance() && maintainMusicForced && InGameMusicSys.GetInstance().eventOverride != track) {
            // After game over, the override is left alone.
            if (GameOverMgr.GetInstance() && GameOverMgr.GetInstance().gameOverTriggered) {
                return;
            }

            InGameMusicSys.GetInstance().RegisterEvent(track, loop);
        }
    }
}
