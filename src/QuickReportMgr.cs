using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine.EventSystems;

/// <summary>
/// Bug-report dialog. It captures a screenshot and a save, collects a description, priority,
/// category and e-mail, and posts them as a web form. Drawing happens through
/// QuickReportMgr_internalGUI, whose OnGUI calls DrawGraphics.
/// </summary>
public class QuickReportMgr : MonoBehaviour
{
    /// <summary>
    /// Optional companion on the same GameObject that supplies game-specific data. Without one, a
    /// report carries a zero position, the game state "NULL" and no save.
    /// </summary>
    public abstract class QRMcompanionBase : MonoBehaviour
    {
        public abstract Vector3 PlayerPosition();
        public abstract string GameState();
        public abstract bool DoSavefile(string path);
        public abstract Dictionary<string, string> GetAdditionalProperties();

        public abstract void DisableEventSending();
        public abstract void EnableEventSending();
    }

    /// <summary>
    /// Indexed by dlg_priority and dlg_category, and index 0 is preselected on every new report.
    /// categoryHints needs at least as many entries as categoriesNames because it is looked up by
    /// category index.
    /// </summary>
    public string[] priorityNames = new string[] { "Not set", "Low", "Intermediate", "High", "Game breaking" };
    public string[] categoriesNames = new string[] { "Other", "Rendering", "Saving", "Logic problem", "Triggers", "Collisions" };
    public string[] categoryHints = new string[]
    {
        "A bug not fitting in other categories.",
        "Rendering glitches, wrong sprites, etc.",
        "A bug manifested by saving or loading the game state.",
        "Weird behaviour. Game not working in expected fashion.",
        "Tiggers not activating correctly or activating in wrong places.\nTrigger behaviour breaking.",
        "Going through walls, invisible walls."
    };

    public GUISkin skin;
    public string uploadUrl = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";
    public KeyCode quickReportKey = KeyCode.F12;


    /// <summary>
    /// Filled by GetInstance and cleared in OnDestroy only while it still points at this object.
    /// </summary>
    private static QuickReportMgr instance;

    /// <summary>
    /// Every log message received while enabled is appended here, and nothing in this class removes
    /// entries.
    /// </summary>
    List<LogData> logData = new List<LogData>();

    /// <summary>
    /// File names are fixed, so each report overwrites the files from the previous one.
    /// </summary>
    private string ScreenshotName { get { return Application.persistentDataPath + "/bugreport_screenshot.png"; } }
    private string SaveFileName { get { return Application.persistentDataPath + "/bugreport_save.sav"; } }

    State reportingState;
    int winID = 100;
    float distanceFromBorder;
    /// <summary>
    /// The internal GUI stays disabled until Time.time reaches this value.
    /// </summary>
    float allowToShowTime;

    // dialog stuff
    string dlg_description;
    string meta_user_id;
    /// <summary>
    /// Kept in PlayerPrefs so the address carries over between reports and sessions.
    /// </summary>
    string meta_user_email { get { return PlayerPrefs.GetString("bugreporter_email", string.Empty); } set { PlayerPrefs.SetString("bugreporter_email", value); } }
    int dlg_priority, dlg_category;
    string resultString;
    Vector3 position;
    string gamestate;
    bool hasSavegameForReport;
    Texture2D previewScreenshot;
    Dictionary<string, string> additionalProperties = new Dictionary<string, string>();
    private EventSystem _evSys;
    /// <summary>
    /// Searched lazily, and searched again if the cached object was destroyed.
    /// </summary>
    private EventSystem CurEventSys
    {
        get
        {
            if (!this._evSys)
            {
                this._evSys = GameObject.FindObjectOfType<EventSystem>();
            }
            return this._evSys;
        }
    }

    bool screenshotFullscreen;
    string ellipsis = String.Empty;
    int waitFrames;

    /// <summary>
    /// Falls back to a scene search when the cache is empty or destroyed; returns null if the scene
    /// has no manager.
    /// </summary>
    public static QuickReportMgr GetInstance()
    {
        if (!instance)
            instance = GameObject.FindObjectOfType<QuickReportMgr>();

        return instance;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void Update()
    {
        // The key toggles the dialog, because BeginReporting cancels a report that is already
        // open.
        if (Input.GetKeyDown(quickReportKey) || TouchMgr.bug)
        {
            GetInstance().BeginReporting();
        }

        // InternalGUI adds the drawing component if it is missing. It is enabled only while a
        // report is open and the show delay has passed.
        if(InternalGUI)
            InternalGUI.enabled = reportingState != State.Closed && Time.time >= allowToShowTime;
    }

    void HandleLog(string msg, string stack, LogType tp)
    {
        logData.Add(new LogData(msg, stack, tp));
    }

    /// <summary>
    /// Each entry is followed by a blank line; returns an empty string when nothing was logged.
    /// </summary>
    public string CombineLogData()
    {
        string resL = string.Empty;

        for (int i = 0; i < logData.Count; i++)
            resL = resL + logData[i].ToString() + "\n\n";

        return resL;
    }

    private struct LogData
    {
        public string message, stack;
        public LogType type;

        public LogData(string m, string s, LogType t)
        {
            message = m;
            stack = s;
            type = t;
        }

        /// <summary>
        /// Example: "Error &gt;&gt; Missing key\n&lt;stack&gt;".
        /// </summary>
        public override string ToString()
        {
            return type.ToString() + " >> " + message + "\n" + stack;
        }
    }

    /// <summary>
    /// Paired with OnDisable so a disabled manager records nothing and the handler is not left on
    /// the static event.
    /// </summary>
    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// Relies on Closed being the lowest State value.
    /// </summary>
    public bool IsReportingActive { get { return reportingState > State.Closed; } }

    enum State
    {
        Closed,
        Prompt,
        Sending,
        Result
    }

    /// <summary>
    /// Stops UI navigation events so input does not drive menus behind the dialog; the companion is
    /// told as well.
    /// </summary>
    void DisableEventSending()
    {
        if (this.CurEventSys)
            this.CurEventSys.sendNavigationEvents = false;
        QRMcompanionBase comp = this.GetComponent<QRMcompanionBase>();
        if (comp != null)
            comp.DisableEventSending();
    }

    void EnableEventSending()
    {
        if (this.CurEventSys)
            this.CurEventSys.sendNavigationEvents = true;
        QRMcompanionBase comp = this.GetComponent<QRMcompanionBase>();
        if (comp != null)
            comp.EnableEventSending();
    }

    /// <summary>
    /// The screenshot file appears some time after the capture call, so this polls once per frame
    /// until it loads or the dialog leaves Prompt. LoadImage resizes the 1x1 texture.
    /// </summary>
    IEnumerator LoadScreenPreview()
    {
        while (previewScreenshot == null && reportingState == State.Prompt)
        {
            if (File.Exists(ScreenshotName))
            {
                byte[] bytes = File.ReadAllBytes(ScreenshotName);
                previewScreenshot = new Texture2D(1, 1);
                previewScreenshot.LoadImage(bytes);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Works as a toggle: calling it while a report is open cancels that report.
    /// </summary>
    public void BeginReporting()
    {
        if (reportingState != State.Closed)
        {
            CancelReporting();
            return;
        }

        reportingState = State.Prompt;
        // BeginReporting runs from Update before the GUI enable check, so the dialog stays hidden
        // for this frame.
        allowToShowTime = Time.time + 0.01f;
        DisableEventSending();

        // main screenshot
        if (File.Exists(ScreenshotName))
            File.Delete(ScreenshotName);

        // On Android a bare file name is saved under persistentDataPath, where the preview and
        // upload read it; elsewhere it would land in the working folder, so the full path is passed.
#if UNITY_ANDROID
        Application.CaptureScreenshot(Path.GetFileName(ScreenshotName));
#else
        Application.CaptureScreenshot(ScreenshotName);
#endif
        previewScreenshot = null;
        StartCoroutine(LoadScreenPreview());

        QRMcompanionBase comp = this.GetComponent<QRMcompanionBase>();
        if (comp != null)
        {
            // The save is written now, so it matches the game at the moment reporting began.
            hasSavegameForReport = comp.DoSavefile(SaveFileName);
            position = comp.PlayerPosition();
            gamestate = comp.GameState();

            additionalProperties = comp.GetAdditionalProperties();
        }
        else
        {
            hasSavegameForReport = false;
            position = Vector3.zero;
            gamestate = "NULL";

            // A null value is skipped in UploadProc.
            additionalProperties = null;
        }

        dlg_description = string.Empty;
        dlg_priority = 0;
        dlg_category = 0;

        // When Steam is running, the Steam persona name replaces this device-based identifier.
        meta_user_id = "Android_" + SystemInfo.deviceModel + "/" + SystemInfo.deviceUniqueIdentifier;

        if (SteamManager.Initialized)
            meta_user_id = SteamFriends.GetPersonaName();
    }

    /// <summary>
    /// Restores the time scale that DrawGraphics set to 0 and turns navigation back on.
    /// </summary>
    public void CancelReporting()
    {
        reportingState = State.Closed;
        Time.timeScale = 1;
        Destroy(previewScreenshot);
        previewScreenshot = null;
        EnableEventSending();
    }

    void StartSending()
    {
        reportingState = State.Sending;
        StartCoroutine(UploadProc());
    }

    IEnumerator UploadProc()
    {
        byte[] screenBytes = File.ReadAllBytes(ScreenshotName);
        byte[] saveBytes = new byte[] { };
        if (hasSavegameForReport)
            saveBytes = File.ReadAllBytes(SaveFileName);

        WWWForm form = new WWWForm();
        form.AddField("description", dlg_description);
        form.AddField("priority", priorityNames[dlg_priority]);
        form.AddField("category", categoriesNames[dlg_category]);
        // Vector3.ToString gives "(1.0, 2.0, 0.0)"; with the parentheses stripped it becomes "1.0,
        // 2.0, 0.0".
        form.AddField("position", position.ToString().Replace("(", string.Empty).Replace(")", string.Empty));
        form.AddField("gamestate", gamestate.ToString());

        form.AddField("identifier", meta_user_id);
        form.AddField("email", meta_user_email);
        form.AddField("log", CombineLogData());

        // add additional properties onto the ticket
        if (additionalProperties != null && additionalProperties.Count > 0)
        {
            // Added under their own keys, after the fixed fields.
            foreach (KeyValuePair<string, string> kv in additionalProperties)
            {
                form.AddField(kv.Key, kv.Value);
            }
        }

        form.AddBinaryData("UploadScreenshot", screenBytes, "screen.png", "image/png");
        // A save is attached only when the companion reported that writing it succeeded.
        if (hasSavegameForReport)
            form.AddBinaryData("UploadSavegame", saveBytes, "save.sav", "application/octet-stream");

        WWW w = new WWW(uploadUrl, form);

        yield return w;

        // A report closed or begun anew meanwhile keeps its own state.
        if (reportingState != State.Sending)
            yield break;

        // Error text is shown to the player unchanged; on success the server's response body is
        // appended.
        if (!string.IsNullOrEmpty(w.error))
        {
            resultString = w.error;
        }
        else
        {
            resultString = "Report delivered\n" + w.text;
        }

        reportingState = State.Result;
    }



    /// <summary>
    /// Runs on every OnGUI pass. The Send/Cancel row appears both above and below the form.
    /// </summary>
    void win_Prompt(int id)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Send", GUILayout.Height(48), GUILayout.Width(160)))
        {
            StartSending();
        }
        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Cancel", GUILayout.Height(48), GUILayout.Width(160)))
        {
            CancelReporting();
        }
        GUILayout.EndHorizontal();

        // Full-size preview mode: any key event or a click on the picture returns to the form.
        if (screenshotFullscreen)
        {
            if (Event.current.isKey)
                screenshotFullscreen = false;

            if (GUILayout.Button(previewScreenshot))
                screenshotFullscreen = false;

            GUILayout.Label("This screenshot will be sent along with the report.\nPress the picture again to minimze.");
        }
        else
        {
            GUILayout.Label("Note that a screenshot and savegame of the current game view will be sent along with the bug ticket.");
            GUILayout.Label("Describe the problem:");
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Width follows the window rect computed in the last DrawGraphics call.
            dlg_description = GUILayout.TextArea(dlg_description, GUILayout.Height(200), GUILayout.Width(wrect.width * 0.6f));
            if (previewScreenshot != null)
            {
                if (GUILayout.Button(previewScreenshot, GUILayout.MaxHeight(200)))
                    screenshotFullscreen = true;
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Label("Bug priority:");
            GUILayout.BeginHorizontal();
            dlg_priority = GUILayout.SelectionGrid(dlg_priority, priorityNames, 5, GUILayout.Height(32));
            GUILayout.EndHorizontal();

            GUILayout.Space(2);
            GUILayout.Label("Bug category:");
            dlg_category = GUILayout.SelectionGrid(dlg_category, categoriesNames, 6, GUILayout.Height(32));
            GUILayout.Label(categoryHints[dlg_category]);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Optional email for replies: ", GUILayout.Height(32), GUILayout.Width(300));
            // The property setter writes PlayerPrefs on every change.
            meta_user_email = GUILayout.TextField(meta_user_email);
            GUILayout.EndHorizontal();

            GUILayout.Label("Identifier: " + meta_user_id);

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Send", GUILayout.Height(48), GUILayout.Width(160)))
            {
                StartSending();
            }
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("Cancel", GUILayout.Height(48), GUILayout.Width(160)))
            {
                CancelReporting();
            }
            GUILayout.EndHorizontal();
        }
    }

    /// <summary>
    /// Counted in OnGUI calls, not in time. Every 11 calls a dot is added, cycling through "", ".",
    /// "..", "...".
    /// </summary>
    void win_Sending(int id)
    {
        if (waitFrames > 10)
        {
            waitFrames = 0;
            ellipsis += ".";
            if (ellipsis.Length > 3)
                ellipsis = string.Empty;
        }
        waitFrames++;

        GUILayout.Label("Submitting the ticket" + ellipsis);
    }

    /// <summary>
    /// Close does the same as CancelReporting.
    /// </summary>
    void win_Result(int id)
    {
        GUILayout.Label(resultString);

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Close", GUILayout.Height(48), GUILayout.Width(160)))
        {
            reportingState = State.Closed;
            Time.timeScale = 1;
            Destroy(previewScreenshot);
            previewScreenshot = null;
            EnableEventSending();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    public Rect wrect;

    QuickReportMgr_internalGUI _gui;
    QuickReportMgr_internalGUI InternalGUI
    {
        get
        {
            if (!_gui)
            {
                _gui = GetComponent<QuickReportMgr_internalGUI>();
            }
            if (!_gui)
            {
                _gui = gameObject.AddComponent<QuickReportMgr_internalGUI>();
            }
            return _gui;
        }
    }

    /// <summary>
    /// Pauses the game while any window is shown. Only Cancel or Close set the time scale back to
    /// 1.
    /// </summary>
    public void DrawGraphics()
    {
        GUI.skin = skin;

        GUI.WindowFunction win = null;
        switch (reportingState)
        {
            case State.Prompt:
                win = win_Prompt;
                break;

            case State.Sending:
                win = win_Sending;
                break;
            
            case State.Result:
                win = win_Result;
                break;
        }
        if (win != null)
        {
            // The window covers 75% of the screen, centred. At 1920x1080 that is 1440x810 placed
            // at (240,135).
            float width = Screen.width * 0.75f;
            float height = Screen.height * 0.75f;
            wrect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);
            GUI.Window(winID, wrect, win, "Quick Reporting");
            // A full-screen box sits behind the window; IMGUI windows draw above ordinary controls
            // whatever the call order.
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);

            Time.timeScale = 0;
        }
    }
}
