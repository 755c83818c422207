/*
 * Shows one line of dialog at a time in a speech bubble. AddToQueue replaces the current
 * DialogData, sets up the avatar, sound and bubble sprite, starts a countdown from the message's
 * reading time and attaches a tracking bubble to the speaker. Each Update types the localized text
 * out a few characters per frame with a per-character sound and reads skip input. When
 * MenuStacking is present, Update also hides the box once the countdown ends or a menu opens.
 * Indefinite dialogs never time out and close only through input: one press finishes the text, the
 * next ends it. A single static instance serves callers through GetInstance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogMgr : MonoBehaviour
{
    static DialogMgr instance;

    public GameObject messageHost;
    public Text messageTextHook;
    public Text messageProceedHook;
    public Image messageAvatarHook;
    public Image ui_speechBubbleBg;
    public Sprite sb_talkingBg;
    public Sprite sb_thinkingBg;

    public AvatarType[] avatarTypes;

    public DialogData curData;
    /// <summary>
    /// Seconds left before the next batch of characters appears.
    /// </summary>
    float timeToNextChar;
    /// <summary>
    /// Number of characters currently visible.
    /// </summary>
    int charShownIndex;

    /// <summary>
    /// Seconds per character while typing, about 100 characters a second.
    /// </summary>
    float charWriteSpeed = 0.01f;
    /// <summary>
    /// Seconds left before the dialog closes on its own; it is infinite for indefinite dialogs, and
    /// while it is at or below 0 the box is hidden each frame.
    /// </summary>
    float timeToChange = -1;
    float currentStarted;
    public Color skippableColor = new Color(255, 255, 255, 255);
    public Color unskippableColor = new Color(201, 214, 132, 255);

    /// <summary>
    /// Time of the last manual skip, read by IsActiveOrJustSkipped.
    /// </summary>
    float _skipTime;

    /// <summary>
    /// Distance from the player's Movement object at or beyond which movement keys also skip a
    /// dialog that has a speaker.
    /// </summary>
    static public float dialogFreezeCancelDistanceThreshold = 2;

    public enum CharacterName
    {
        Alastair,
        Antonio,
        Charles,
        Dicosimo,
        Fabius,
        Gene,
        Ivor,
        James,
        Jovita,
        Lagel,
        Lucifer,
        Mary,
        McGuffin,
        Michael,
        Nancy,
        Susan,
        Terrence,
        Tom,
        Wayne,
        Will,
        Jed,
        Agnes,
        Telephone,
        NoPicture
    }

    public class DialogData
    {
        public string msg_prefix;
        public string msg_id;
        public string msg_suffix;
        public CharacterName avatarIcon;
        public GameObject speakerObj;
        public bool allowMenus;
        public bool disableSkipping;
        public bool isIndefinite;

        float spawnTime;

        public DialogData(CharacterName icon, string prefix, string id, string suffix, GameObject speaker, bool allowDuringMenus = false)
        {
            msg_prefix = prefix;
            msg_id = id;
            msg_suffix = suffix;
            avatarIcon = icon;
            speakerObj = speaker;
            allowMenus = allowDuringMenus;
            spawnTime = Time.time;
        }
        public bool JustSpawned
        {
            get
            {
                // True for the first 0.1 s after this data was constructed.
                return Time.time < spawnTime + 0.1f;
            }
        }

        string msgCache = null;
        public string GetMessageText(bool useCache = true)
        {
            // The cache is rebuilt when it is empty or when the caller asks; the localized part is
            // left out when the id is empty.
            if (msgCache == null || msgCache.Length == 0 || !useCache)
            {
                msgCache = msg_prefix + (msg_id != string.Empty ? LocalizationSys.GetWithKey(msg_id) : string.Empty) + msg_suffix;
            }
            return msgCache;
        }
        float durCache = -1;
        public float GetDuration(bool useCache = true)
        {
            if (isIndefinite)
            {
                return Mathf.Infinity;
            }

            if (durCache < 0 || !useCache)
            {
                // While the FMV menu is open, the duration is measured on the English text,
                // otherwise on the current language, so the reading time can differ from the
                // length of the text shown.
                var locData = MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV) ? LocalizationSys.GetEnglishLocalizationData() : LocalizationSys.GetCurrentLocalizationData();
                string msg = msg_prefix + (msg_id != string.Empty ? LocalizationSys.GetWithKey(msg_id, locData) : string.Empty) + msg_suffix;
                durCache = GetDialogDuration(msg);
            }
            return durCache;
        }
    }
    [System.Serializable]
    public class AvatarType
    {
        public CharacterName name;
        public Sprite image;
        public string overrideSfx;
        public float pitch = 1;
    }

    string curSfx;
    float curSfxPitch;

    public static float GetDialogDuration(string message, int additionalCharacters = 0)
    {
        // Example: a 40-character message lasts 40 * 0.05 + 1 = 3 s.
        float timePerCharacter = 0.05f;
        float buffer = 1f;
        return (message.Length + additionalCharacters) * timePerCharacter + buffer;
    }
    public static float GetDialogDurationFromID(string id, int additionalCharacters = 0, SortedList<string, LocalizationSys.LocElement> dataCnt = null)
    {
        if (dataCnt == null)
        {
            // Without a table, the current language is used.
            dataCnt = LocalizationSys.GetCurrentLocalizationData();
        }
        return GetDialogDuration(LocalizationSys.GetWithKey(id, dataCnt), additionalCharacters);
    }

    public GameObject ifThisIsACtiveThenDisable;
    #region Speech Bubble
    HUDtrackingSys speechBubbleObj;
    public Transform speechBubblePerf;
    /// <summary>
    /// One bubble is spawned on first use and then reused, reactivated and moved to each new
    /// speaker; without a spawner, no bubble is shown.
    /// </summary>
    void AssignTracker(Transform target)
    {
        if (!hudIconSpawner.GetInstance())
        {
            return;
        }
        if (!speechBubbleObj)
        {
            GameObject bub = hudIconSpawner.GetInstance().Spawn(target, hudIconSpawner.SpawnType.SpeechBubble);
            speechBubbleObj = bub.GetComponent<HUDtrackingSys>();
        }
        speechBubbleObj.gameObject.SetActive(true);

        speechBubbleObj.SetParent(target, null);
    }
    void CancelTracker()
    {
        if (speechBubbleObj && speechBubbleObj.gameObject.activeInHierarchy)
        {
            speechBubbleObj.gameObject.SetActive(false);
        }
    }
    public bool GetIsDialogOpen(GameObject trg = null)
    {
        var hasTracker = speechBubbleObj && speechBubbleObj.gameObject.activeSelf;
        // A null target matches whichever dialog is open, while a non-null one must be the current
        // speaker; openness is judged by the tracking bubble being active, not by the message box.
        var currentTrg = curData != null && (trg == curData.speakerObj) || (trg == null);
        return hasTracker && currentTrg;
    }
    #endregion

    public string defaultSpeechSfx;

    static public DialogMgr GetInstance()
    {
        if (!instance)
        {
            // Falls back to a scene search when Awake has not run yet or the instance was
            // destroyed.
            instance = FindObjectOfType<DialogMgr>();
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

    void Start()
    {
        if (SavingManager.GetInstance())
        {
            // A finished load closes any dialog box left open.
            SavingManager.GetInstance().OnLoaded += delegate
            {
                if (messageHost)
                {
                    messageHost.SetActive(false);
                }
            };
        }
    }

    public void AddToQueue(DialogData data, bool useThought = false)
    {
        // The new dialog replaces the current one at once; nothing is queued.
        curData = data;
        SetupUI(useThought);
        // Infinite for indefinite dialogs, so the countdown in Update never reaches zero.
        timeToChange = curData.GetDuration(true);
        if (data.speakerObj)
        {
            AssignTracker(curData.speakerObj.transform);
        }
        charShownIndex = 0;
        // The first characters appear after one charWriteSpeed interval.
        timeToNextChar = charWriteSpeed;
        currentStarted = Time.time;
        HasManuallySkipped = false;

        if (messageProceedHook)
        {
            messageProceedHook.gameObject.SetActive(false);
        }
    }

    public bool HasManuallySkipped { get; private set; }
    public bool IsActiveOrJustSkipped
    {
        get
        {
            // Stays true for 0.1 s after a manual skip, even though the box is already hidden.
            if (Time.time < _skipTime + 0.1f)
            {
                return true;
            }
            if (messageHost && messageHost.activeSelf)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsCurrentInterruptive
    {
        get
        {
            if (curData != null)
            {
                // Without any dialog data, this reports true.
                return curData.isIndefinite;
            }
            return true;
        }
    }
    public bool IsActive
    {
        get
        {
            if (messageHost && messageHost.activeSelf)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsInterruptiveActiveOrJustSkipped
    {
        get
        {
            return IsActiveOrJustSkipped && IsCurrentInterruptive;
        }
    }
    public void EndDialog()
    {
        if (messageHost)
        {
            messageHost.SetActive(false);
        }
        CancelTracker();
        if (messageProceedHook)
        {
            messageProceedHook.gameObject.SetActive(false);
        }
    }
    public void EnableSkipNotification()
    {
        // Shows the proceed prompt with the name of the button bound to Use on Android TV, or a
        // localized label elsewhere.
        messageProceedHook.gameObject.SetActive(true);
        if (MenuMgr.AndroidTV)
        {
            messageProceedHook.text = "[" + InputManager.GetButtonNameFromObject(InputManager.GetInstance().GetButtonObject("Use"), InputManager.GetInstance().ActiveInputColumn) + "]";
        }
        else
        {
            messageProceedHook.text = "[" + LocalizationSys.GetWithKey("ID3000") + "]";
        }

    }

    void Update()
    {
        // A bubble that has lost its parent target is hidden.
        if (speechBubbleObj && !speechBubbleObj.parent)
        {
            CancelTracker();
        }

        if (timeToChange > 0)
        {
            timeToChange -= Time.deltaTime;
        }
        if (ifThisIsACtiveThenDisable && ifThisIsACtiveThenDisable.activeInHierarchy)
        {
            if (messageHost)
            {
                messageHost.SetActive(false);
            }
            CancelTracker();
        }

        if (MenuStacking.GetInstance())
        {
            // Dialogs that allow menus stay up while a menu is open.
            bool menuOpen = MenuStacking.GetInstance().IsMenuOpen();
            if (curData != null && curData.allowMenus)
            {
                menuOpen = false;
            }
            // Also true before the first dialog, since the countdown starts at -1.
            if (timeToChange <= 0 || menuOpen)
            {
                if (messageHost)
                {
                    messageHost.SetActive(false);
                }
                CancelTracker();
            }
        }

        if (curData != null)
        {
            if (curData.disableSkipping)
            {
                ui_speechBubbleBg.color = unskippableColor;
            }
            else
            {
                ui_speechBubbleBg.color = skippableColor;
            }
        }

        if (messageTextHook && curData != null && messageHost && messageHost.activeSelf)
        {
            bool skip = false;
            bool inFMV = FullMotionVideo.GetInstance() && FullMotionVideo.GetInstance().IsMenuOpen();
            // Ordinary skipping needs skipping enabled, no FMV playing, at least 0.25 s since the
            // dialog started, and a timed dialog.
            if (InputManager.GetInstance() && !curData.disableSkipping && !inFMV && Time.time >= (currentStarted + 0.25f) && !curData.isIndefinite)
            {
                skip = InputManager.GetInstance().GetSkipKeyDown();
                float speakerDistance = Mathf.Infinity;
                if (Movement.GetInstance() && curData.speakerObj)
                {
                    speakerDistance = (Movement.GetInstance().transform.position - curData.speakerObj.transform.position).magnitude;
                }
                // When the speaker is far enough from the player, movement input also skips: only
                // fresh presses count while the camera follows a temporary target, otherwise any
                // held direction does.
                if (speakerDistance >= dialogFreezeCancelDistanceThreshold && curData.speakerObj)
                {
                    if (CameraFollowing.GetInstance().HasTemporaryTarget)
                    {
                        if (InputManager.GetInstance().GetButtonDown("Move Right"))
                        {
                            skip = true;
                        }
                        if (InputManager.GetInstance().GetButtonDown("Move Left"))
                        {
                            skip = true;
                        }
                        if (InputManager.GetInstance().GetButtonDown("Move Up"))
                        {
                            skip = true;
                        }
                        if (InputManager.GetInstance().GetButtonDown("Move Down"))
                        {
                            skip = true;
                        }
                    }
                    else
                    {
                        if (InputManager.GetInstance().GetButton("Move Right"))
                        {
                            skip = true;
                        }
                        if (InputManager.GetInstance().GetButton("Move Left"))
                        {
                            skip = true;
                        }
                        if (InputManager.GetInstance().GetButton("Move Up"))
                        {
                            skip = true;
                        }
                        if (InputManager.GetInstance().GetButton("Move Down"))
                        {
                            skip = true;
                        }
                    }


                }
            }
            if (curData.isIndefinite)
            {
                if (InputManager.GetInstance().GetSkipKeyDown() || InputManager.GetInstance().GetButtonDown("Use"))
                {
                    // Input is ignored until more than one character is showing; the first
                    // accepted press reveals the rest and shows the prompt, and a later press ends
                    // the dialog.
                    if (charShownIndex > 1)
                    {
                        if (charShownIndex < curData.GetMessageText().Length)
                        {
                            charShownIndex = curData.GetMessageText().Length;
                            messageTextHook.text = curData.GetMessageText();
                            EnableSkipNotification();
                        }
                        else
                        {
                            skip = true;
                        }
                    }                    
                }
            }

            if (skip)
            {
                HasManuallySkipped = true;

                _skipTime = Time.time;

                EndDialog();
            }

            if (charShownIndex < curData.GetMessageText().Length)
            {
                timeToNextChar -= Time.deltaTime;
                if (timeToNextChar < 0)
                {
                    // Adds the characters owed for the whole overrun, plus one. Example: with
                    // timeToNextChar at 0.005 and a 0.033 s frame it becomes -0.028, so 2 + 1 = 3
                    // characters appear.
                    charShownIndex += (int)(Mathf.Abs(timeToNextChar) / charWriteSpeed) + 1;
                    if (charShownIndex > curData.GetMessageText().Length)
                    {
                        charShownIndex = curData.GetMessageText().Length;
                    }

                    timeToNextChar = charWriteSpeed;

                    // The hidden rest stays in the string with a fully transparent color, so the
                    // text keeps the layout of the full message while it is revealed.
                    messageTextHook.text = curData.GetMessageText().Substring(0, charShownIndex) + "<color=#ffffff00>" + curData.GetMessageText().Substring(charShownIndex) + "</color>";
                    // An indefinite dialog shows its proceed prompt once it is fully typed.
                    if (curData.isIndefinite && charShownIndex >= curData.GetMessageText().Length)
                    {
                        EnableSkipNotification();
                    }

                    if (AudioMgr.GetInstance())
                    {
                        // One sound per batch of characters, using the avatar's sound and pitch.
                        AudioMgr.GetInstance().PlaySound(curSfx, true, curSfxPitch);
                    }
                }
            }

        }
    }

    public bool IsPlaying()
    {
        return messageHost && messageHost.activeSelf;
    }

    void SetupUI(bool useThought)
    {
        Sprite avatar = null;
        // The first matching avatar wins; if none matches, the portrait is hidden and the previous
        // sound and pitch stay in effect.
        for (int a = 0; a < avatarTypes.Length; a++)
        {
            if (avatarTypes[a].name == curData.avatarIcon)
            {
                avatar = avatarTypes[a].image;
                // An empty override falls back to the default speech sound.
                curSfx = avatarTypes[a].overrideSfx != string.Empty ? avatarTypes[a].overrideSfx : defaultSpeechSfx;
                curSfxPitch = avatarTypes[a].pitch;
                break;
            }
        }

        if (ui_speechBubbleBg)
        {
            ui_speechBubbleBg.sprite = useThought ? sb_thinkingBg : sb_talkingBg;
        }
        if (messageTextHook)
        {
            messageTextHook.text = string.Empty;
        }
        if (messageAvatarHook)
        {
            messageAvatarHook.sprite = avatar;
            messageAvatarHook.gameObject.SetActive(avatar != null);
        }
        if (messageHost)
        {
            // Showing the host here is what lets Update start typing.
            messageHost.SetActive(true);
        }
    }

}
