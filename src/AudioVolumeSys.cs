/*
 * Once a second, keeps the AudioSource on this object in step with the stored enable flag,
 * restarting it when it is enabled and idle. Its volume is scaled from the value it had at Start
 * by a fixed factor for its type.
 */
using UnityEngine;

// @cond EXCLUDE

public class AudioVolumeSys : MonoBehaviour
{
    public enum VolumeType { Music, Sfx }

    public VolumeType type;

    float original;
    AudioSource source;

    string musicEnabled = "set_enable_music";
    string sfxEnabled = "set_enable_sound";
    string musicVolume = "set_music_volume";
    string sfxVolume = "set_sound_volume";

    bool SoundEnabled
    {
        get
        {
            return PlayerPrefs.GetInt(type == VolumeType.Music ? musicEnabled : sfxEnabled, 1) > 0 ? true : false; ;
        }
    }

    float SoundVolume
    {
        get
        {
            if (type == VolumeType.Music)
            {
                return 1f;
            }
            return .8f;
        }
    }

    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();
        if (source)
        {
            original = source.volume;
            InvokeRepeating("Fetch", 0f, 1f);
        }
    }

    void Fetch()
    {
        if (source)
        {
            source.enabled = SoundEnabled;
            if (!source.isPlaying && source.enabled)
            {
                source.Play();
            }
            // Example: an original volume of 0.5 gives 0.5 for Music and 0.4 for Sfx; the stored
            // volume settings are not read here.
            float vol = SoundVolume * original;
            if (vol != source.volume)
            {
                source.volume = SoundVolume * original;
            }
        }
    }
}
// @endcond
