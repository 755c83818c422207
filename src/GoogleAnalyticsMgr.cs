/*
 * Keeps one persistent component that starts the UniversalAnalytics tracker with a
 * platform-prefixed version label. It then reports game start, connected gamepads, Steam
 * initialization, switches between keyboard and controller, and session length. Every report first
 * calls AllowSendingAnalytics, which reads the consent flag from MenuMgr when one exists and
 * otherwise reuses the last value it read. Awake runs the setup once. Later copies of the object
 * destroy themselves, and in the editor the tracker setup is skipped unless logInEditor is set.
 */
using UnityEngine;

/// <summary>
/// A class for initialization of Google Analytics framework.
/// Place it in a scene.
/// </summary>
public class GoogleAnalyticsMgr : MonoBehaviour {

    public string gameName;
    public bool gatherSystemInfo = true;
    public bool logExceptions = true;

    public bool logInEditor = false;

    const string GOOGLE_ID = "YOUR_GOOGLE_ANALYTICS_TRACKING_ID";

    const string WIN = "win-";
    const string MAC = "osx-";
    const string LINUX = "lin-";
    const string WEB = "web-";
    const string EDITOR = "editor-";
    const string UNKNOWN = "unknown-";
    const string WEBGL = "webgl-";
    const string ANDROID = "android-";
    const string ANDROID_TV = "android_tv-";

    string version
    {
        get
        {
            return uiVersionString.GetVersion();
        }
    }

    private static GoogleAnalyticsMgr instance;

    /// <summary>
    /// Starts true, so analytics count as allowed until a MenuMgr has been seen; after that it
    /// holds the last value read from it.
    /// </summary>
    bool _analyticsAllowedCache = true;

    public bool AllowSendingAnalytics()
    {
        if (MenuMgr.GetInstance())
        {
            _analyticsAllowedCache = MenuMgr.GetInstance().AnalyticsAllowed;
        }

        return _analyticsAllowedCache;
    }

    public static GoogleAnalyticsMgr GetInstance() { return instance; }

    void Awake () {
        // A second manager, such as one in a reloaded scene, destroys its own GameObject and
        // returns before touching instance, so the first one keeps running across scene loads.
        if (GetInstance() != null) {
			Destroy (gameObject);
			return;
		}

		instance = this;

		DontDestroyOnLoad (gameObject);

        #region dev_env
        if (Application.isEditor && !logInEditor)
        {
            return;
        }
        #endregion

        // The label is a platform prefix plus the version text, e.g. "android-v. 1.2" when
        // uiVersionString holds "1.2"; only the editor, Android TV and Android prefixes are chosen
        // here.
        string finalVers = UNKNOWN;

        if (Application.isEditor)
        {
            finalVers = EDITOR;
        }
        else if (MenuMgr.AndroidTV)
        {
            finalVers = ANDROID_TV;
        }
        else
        {
            finalVers = ANDROID;
        }

        finalVers += version;

        UniversalAnalytics.Initialize
            (GOOGLE_ID, gameName, finalVers);
        UniversalAnalytics.autoHandleExceptionLogging = logExceptions;
        UniversalAnalytics.gatherSystemInformation = gatherSystemInfo;

        if (AllowSendingAnalytics())
        {
            UniversalAnalytics.LogEvent("Game", "Lifetime", "Start");

            string[] gpNames = Input.GetJoystickNames();
            for (int i = 0; i < gpNames.Length; i++)
            {
                UniversalAnalytics.LogEvent("gamepad_is_connected", gpNames[i]);
            }
        }

        // The Steam status is reported one second after setup, through CheckLegit.
        Invoke("CheckLegit", 1);
    }

    void CheckLegit()
    {
        if (AllowSendingAnalytics())
        {
            UniversalAnalytics.LogEvent("Steam_inited", SteamManager.Initialized.ToString());
        }
    }

    /// <summary>
    /// -1 matches no input column, so the first Update that has an InputManager and permission
    /// always logs one swap event.
    /// </summary>
    int _oldInputColumn = -1;
    void Update()
    {
        if (AllowSendingAnalytics() && InputManager.GetInstance() && InputManager.GetInstance().ActiveInputColumn != _oldInputColumn)
        {
            _oldInputColumn = InputManager.GetInstance().ActiveInputColumn;

            // Column 0 is reported as keyboard and any other column as controller; the setup name
            // is "NULL" when no SetupManager exists.
            UniversalAnalytics.LogEvent(
                "controller_type_swap",
                (_oldInputColumn == 0) ? "Keyboard" : "Controller",
                (SetupManager.GetInstance()) ? SetupManager.GetInstance().currentSetup : "NULL");
        }
    }

    void OnApplicationQuit()
    {
        if (AllowSendingAnalytics())
        {
            // realtimeSinceStartup is in seconds, so times 1000 gives milliseconds, e.g. 125.4 s
            // becomes 125400.
            UniversalAnalytics.LogTiming("Game", "Lifetime", "End", (int)(Time.realtimeSinceStartup * 1000));
        }
    }

}
