/*
 * Plays menu sounds. A selection-change clip plays when the EventSystem's selection changes.
 * Button clicks play an activation clip, or the change clip for buttons marked with
 * uiOverrideSubmitAsChange. Sounds are skipped while sound is disabled in PlayerPrefs or a
 * FullMotionVideo menu is open, and the volume is read from PlayerPrefs on each play. The static
 * instance is set in Awake, looked up if missing and cleared when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiSoundSys : MonoBehaviour {

    private static uiSoundSys instance;
    public static uiSoundSys GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<uiSoundSys>();
        }

        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }


    EventSystem evSys;
    bool SoundEnabled
    {
        get
        {
            return (PlayerPrefs.GetInt("set_enable_sound", 1) > 0) ? true : false;
        }
    }

    float SoundVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("set_sound_volume", 0.5f);
        }
    }

    GameObject oldSel;

    public AudioClip selectionChangeSound;
    public AudioClip itemActivationSound;

    AudioSource asource;

    float _isAllowedAfter;

    bool CheckCancels()
    {
        // Unity's equality treats a destroyed component as null, so listeners still attached to
        // buttons do nothing after this one is gone.
        if (!this)
        { return true; }

        if (!gameObject)
        { return true; }

        if (FullMotionVideo.GetInstance() && FullMotionVideo.GetInstance().IsMenuOpen())
        { return true; }

        if (!SoundEnabled)
        { return true; }

        return false;
    }

    public void PlaySelectionChange(GameObject selObj)
    {
        if (CheckCancels())
        { return; }

        if (!asource)
        {
            // Created on first use and shared by both kinds of sound.
            asource = gameObject.AddComponent<AudioSource>();
        }

        // A selection sound never cuts off one already playing, while an activation sound below
        // does.
        if (asource.isPlaying)
        { return; }

        AudioClip clip = selectionChangeSound;
        if (selObj)
        {
            uiOverrideSelectionSnd ov = selObj.GetComponent<uiOverrideSelectionSnd>();
            if (ov)
            {
                clip = ov.overrideClip;
            }
        }

        // Passed as stored, on the options' 0..1 scale; the default is the options' 0.5.
        asource.volume = SoundVolume;
        asource.clip = clip;
        asource.Play();
    }

    public void PlaySelectionChange()
    {
        PlaySelectionChange(null);
    }

    public void PlayItemActivation()
    {
        if (CheckCancels())
        { return; }

        if (!asource)
        {
            asource = gameObject.AddComponent<AudioSource>();
        }

        asource.volume = SoundVolume;
        asource.clip = itemActivationSound;
        asource.Play();
    }

    public void AssignToButtons()
    {
        // FindObjectsOfTypeAll also returns inactive buttons; each call adds another listener to
        // every button.
        Button[] btns = Resources.FindObjectsOfTypeAll<Button>();

        for (int i = 0; i < btns.Length; i++)
        {
            AssignToSingleButton(btns[i]);
        }
    }

    public void AssignToSingleButton(Button btn)
    {
        if (btn.GetComponent<uiOverrideSubmitAsChange>())
        {
            btn.onClick.AddListener(new UnityEngine.Events.UnityAction(PlaySelectionChange));
        }
        else
        {
            btn.onClick.AddListener(new UnityEngine.Events.UnityAction(PlayItemActivation));
        }
    }

    void Start()
    {
        evSys = FindObjectOfType<EventSystem>();
        AssignToButtons();
    }

    /// <summary>
    /// E.g. a call at time 10 with the default mutes selection-change sounds until 11; clicks are
    /// not affected.
    /// </summary>
    public void CancelUIsoundsFor(float time = 1)
    {
        _isAllowedAfter = Time.time + time;
    }

    void Update()
    {
        // oldSel isn't updated during the pause, so a selection made then is voiced after it ends
        // if it is still selected.
        if (Time.time < _isAllowedAfter)
        { return;  }

        if (evSys.currentSelectedGameObject)
        {
            if (evSys.currentSelectedGameObject != oldSel)
            {
                oldSel = evSys.currentSelectedGameObject;

                if (evSys.currentSelectedGameObject.activeInHierarchy)
                {
                    PlaySelectionChange(evSys.currentSelectedGameObject);
                }
            }
        }
    }

}
