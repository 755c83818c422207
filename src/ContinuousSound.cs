/*
 * Keeps one named sound looping through AudioMgr while the object may be heard, and checks this
 * every frame. Each Update first tests the stop conditions in order: a menu is open (unless
 * allowDuringCutscenes is set), sound is disabled in prefs, or the Route reports the object
 * hidden. Any of these stops the current source and forgets it. Otherwise the volume is reapplied
 * from prefs, and if nothing is playing, a fresh source is requested and set to loop.
 */
using UnityEngine;

public class ContinuousSound : MonoBehaviour
{
    public string sound;
    public bool allowDuringCutscenes = false;

    private AudioSource src = null;
    private Route rt = null;

	// Use this for initialization
	void Start ()
    {
        // May stay null; then the visibility test in Update is skipped and the sound plays
        // regardless of visibility.
        rt = gameObject.GetComponent<Route>();
	}

    void OnDisable()
    {
        if(src)
        {
            src.loop = false;
            src.Stop();
        }
    }

    private bool SoundEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("set_enable_sound", 1) > 0 ? true : false;
        }
    }

    private float SoundVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("set_sound_volume", 0.5f);
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (!allowDuringCutscenes && FullMotionVideo.GetInstance() && FullMotionVideo.GetInstance().IsMenuOpen())
        {
            if (src)
            {
                src.loop = false;
                src.Stop();
                src = null;
            }
            return;
        }

	    if(!SoundEnabled)
        {
            if (src)
            {
                src.loop = false;
                src.Stop();
                src = null;
            }
            return;
        }

        if(rt && !rt.GetVisible())
        {
            if(src)
            {
                src.loop = false;
                src.Stop();
                src = null;
            }
            return;
        }

        if(src)
        {
            src.volume = SoundVolume;
            if (src.isPlaying)
                return;
        }

        if(AudioMgr.GetInstance())
        {
            src = AudioMgr.GetInstance().PlaySound(sound, false, 1.0f);
            if (src)
                src.loop = true;
        }
	}
}
