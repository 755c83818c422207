/*
 * Plays named sounds through a fixed pool of AudioSource components that it adds to its own
 * GameObject on first use. Each AudioSet pairs two clips under one name, and a setting read in
 * Start decides whether the modern or the old clip is used. PlaySound checks the enable flag and
 * the main menu, resolves the clip, and optionally refuses a clip that is already playing. It then
 * claims the first idle, non-looping source and applies the stored volume. A static instance set
 * in Awake and cleared in OnDestroy gives other code access.
 */
using UnityEngine;

// @cond EXCLUDE

public class AudioMgr : MonoBehaviour
{
    [System.Serializable]
    public class AudioSet
    {
        public string setName;
        public AudioClip modern;
        public AudioClip old;
    }

    public enum VolumeType { Music, Sfx }

    public AudioSet[] audioSets;
    /// <summary>
    /// Size of the pool; it is read only when the pool is first built, so later changes have no
    /// effect.
    /// </summary>
    public int maxSimulAudio = 10;
    AudioSource[] auSources;
    public AudioSource[] AudioSourcesArray
    {
        get { return auSources; }
    }

    bool _playBetter;
    public VolumeType type;

    static AudioMgr instance;

    /// <summary>
    /// Builds the pool lazily on first access, then returns the first source that is neither
    /// playing nor looping, with its clip cleared, or null when all are busy. PlaySound sets loop
    /// to false, so sources it started become free again once they finish.
    /// </summary>
    AudioSource FreeAudioSource
    {
        get
        {
            if (auSources == null)
            {
                auSources = new AudioSource[maxSimulAudio];
              
                for (int c = 0; c < maxSimulAudio; c++)
                {
                    auSources[c] = gameObject.AddComponent<AudioSource>();
                    auSources[c].loop = false;
                    auSources[c].playOnAwake = false;
                }
            }

            for (int c = 0; c < auSources.Length; c++)
            {
                if (auSources[c].isPlaying) { continue; }
                if (auSources[c].loop) { continue; }
                auSources[c].clip = null;
                      
                return auSources[c];
            }
            return null;
        }
    }
    // Use this for initialization
    void Start()
    {
        // A stored value of 0, which is also the default when the key is unset, selects the modern
        // clips; any other value selects the old ones.
        _playBetter = PlayerPrefs.GetInt("set_authLvlSounds", 0) == 0 ? true : false;
    }

    public bool GetPlayBetter()
    {
        return _playBetter;
    }
    string musicEnabled = "set_enable_music";
    string sfxEnabled = "set_enable_sound";
    string musicVolume = "set_music_volume";
    string sfxVolume = "set_sound_volume";

    bool SoundEnabled
    {
        get
        {
           
            // Reads the enable flag for this component's type, defaulting to enabled; any positive
            // stored value counts as on.
            return PlayerPrefs.GetInt(type == VolumeType.Music ? musicEnabled : sfxEnabled, 1) > 0 ? true : false;;
        }
    }

    float SoundVolume
    {
        get
        {
            // The stored value goes straight into AudioSource.volume, so it is saved on a 0..1
            // scale; the fallback is the options' default of 0.5.
            return PlayerPrefs.GetFloat(type == VolumeType.Music ? musicVolume : sfxVolume, 0.5f);
        }
    }

    bool GetIsClipPlaying(AudioClip clp)
    {
        if (!clp) { return false; }
        if (auSources == null) { return false; }
        if (auSources.Length == 0) { return false; }
        for (int c = 0; c < auSources.Length; c++)
        {
            if (!auSources[c]) { continue; }
            if (auSources[c].isPlaying && auSources[c].clip == clp)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stops every pooled source playing the clip that the set name resolves to under the current
    /// modern/old choice; a clip from the other choice is not matched.
    /// </summary>
    public void HaltSound(string snd)
    {
        AudioClip ac = GetAudioClip(snd);
        if (!ac) { return; }
        if (auSources == null) { return; }
        if (auSources.Length == 0) { return; }
        for (int c = 0; c < auSources.Length; c++)
        {
            if (!auSources[c]) { continue; }
            if (auSources[c].isPlaying && auSources[c].clip == ac)
            {
                auSources[c].Stop();
            }
        }
    }

    public void HaltSoundAll()
    {
        if (auSources == null) { return; }
        if (auSources.Length == 0) { return; }
        for (int c = 0; c < auSources.Length; c++)
        {
            if (!auSources[c]) { continue; }
            if (auSources[c].isPlaying)
            {
                auSources[c].Stop();
            }
        }
    }

    /// <summary>
    /// Returns the source that started playing, or null when sound is off, the main menu is open,
    /// the name is unknown or has no clip, an atomic request finds the clip already playing, or the
    /// pool is full. Example: with maxSimulAudio at 10 and all ten sources busy, an eleventh call
    /// logs a warning and returns null.
    /// </summary>
    public AudioSource PlaySound(string setName, bool atomic = false, float pitch = 1f)
    {
        if (SoundEnabled == false) { return null; }
        if (MenuStacking.GetInstance())
        {
            if (MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.MainMenu)) { return null; }
        }
        AudioClip aud = GetAudioClip(setName);
        if (aud)
        {
            if (atomic)
            {
                if (GetIsClipPlaying(aud)) { return null; }
            }

            AudioSource src = FreeAudioSource;
            if (src != null)
            {
                src.volume = SoundVolume;
                src.clip = aud;
                src.pitch = pitch;
                src.loop = false;
                src.Play();
                return src;
            }
            else
            {
                Debug.LogWarning("Maximum amount of audio sources already in use.");
            }
        }
        else
        {
            Debug.LogWarning("Couldn't play audio clip fetched with query: " + setName);
        }
        return null;
    }

    public AudioSet GetAudioSet(string setName)
    {
        for (int c = 0; c < audioSets.Length; c++)
        {
            if (audioSets[c].setName == setName)
            {
                return audioSets[c];
            }
        }
        return null;
    }

    public AudioClip GetAudioClip(string setName)
    {
        AudioSet set = GetAudioSet(setName);
        if (set != null)
        {
            return GetPlayBetter() ? set.modern : set.old;
        }
        return null;
    }

    public AudioClip GetAudioClip(AudioSet audioSet)
    {
        if (audioSet != null)
        {
            return GetPlayBetter() ? audioSet.modern : audioSet.old;
        }
        return null;
    }
   
    void Awake()
    {
        instance = this;
    }

    public static AudioMgr GetInstance()
    {
        return instance;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
// @endcond
