/*
 * Implements an in-game debug overlay and hotkeys, inactive in release builds until the player
 * types an unlock word. Update checks the unlock sequence, smooths frame time for the FPS readout,
 * handles setup-cycling, resolution, cursor and pathfind keys, and toggles the overlay. The
 * overlay is drawn in immediate mode by InterfaceWindowFunc, where each GUILayout control both
 * draws and writes its value back every frame. The show* flags, DrawFrametimes and frametime
 * settings are only stored here and exposed as properties; a DebugMgr_internalGui component on the
 * same GameObject is enabled only while the overlay is open. Log messages are captured through
 * Application.logMessageReceived and listed by ConsoleWindowFunc.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Rewired;
using System.Reflection;

/// <summary>
/// Singleton-style component; the inspector must assign setupMgr, whose children are the setups
/// that are listed and cycled.
/// </summary>
public class DebugMgr : MonoBehaviour {
	public SetupManager setupMgr; 
	
	/// <summary>
	/// Set in Awake, found lazily by GetInstance, and cleared in OnDestroy only by the instance it
	/// points to.
	/// </summary>
	private static DebugMgr instance = null;

	public KeyCode previousSetup = KeyCode.O;
	public KeyCode nextSetup = KeyCode.P;
	public KeyCode resoCycle = KeyCode.K;
	public KeyCode displayInterface = KeyCode.L;
	public KeyCode cursorToggleKey = KeyCode.J;
	/// <summary>
	/// Typed character by character to unlock debug features in non-debug builds; matching in
	/// Update is exact and case-sensitive.
	/// </summary>
	public string allowDebugConsole = "cheat";

    

    /// <summary>
    /// Sample count for the frametime graph; changing it through the overlay resets the graph
    /// first.
    /// </summary>
    float _ftSamples = 600.0f;
	private bool runStartupScripts = true;
	private bool interfaceOpen = false;
	private bool displayListOfSetups = false;
	private bool displayListOfItems = false;
	private bool showOpenMenusList = false;
	private string itemAddStr = string.Empty;
	private string objCounterStr = string.Empty;
	private bool showObjCounter = false;
	
	private Vector2 scrollPos = Vector2.zero;
	private Vector2 saveScrollPos = Vector2.zero;
	private DebugMgr_internalGui internGui;
	
	/// <summary>
	/// One captured log entry: message text, stack trace and severity, which selects its colour in
	/// the console window.
	/// </summary>
	private struct LogMsg
	{
		public string msg;
		public string stack;
		public LogType type;
		public LogMsg(string m, string s, LogType t){ msg = m; stack = s; type = t; }
	}
	private List<LogMsg> logHistory = new List<LogMsg>();
	private Vector2 logScroll = Vector2.zero;
	private bool showStack = true;
	
	/// <summary>
	/// Static, so an unlock lasts across scene loads and new instances for the rest of the session.
	/// </summary>
	private static bool _debugAllowed = false;
	/// <summary>
	/// Characters typed so far that still match the start of allowDebugConsole.
	/// </summary>
	private string unlockSeq = string.Empty;
	
	
	public bool DrawFrametimes { get; set; }
	public bool FrametimeFullscreen { get; set; }
	public float FrametimeSamplesCount { 
		get{ return _ftSamples; }
		set{ _ftSamples = value; } 
	}
	
	public bool DebugInterfaceOpen{ get{ return interfaceOpen; } }
	
	/// <summary>
	/// Flipped by cursorToggleKey; only stored here.
	/// </summary>
	public bool ForceCursorVisible { get; private set; }
	
	/// <summary>
	/// Returns the cached instance or searches the scene for one, so callers may get null when no
	/// DebugMgr exists.
	/// </summary>
	public static DebugMgr GetInstance()
	{
		if(instance == null)
			instance = GameObject.FindObjectOfType<DebugMgr>();
		return instance;
	}
	protected virtual void OnDestroy(){ 
		if(instance == this)
			instance = null;
	}
	void Awake(){ instance = this; }
	
	/// <summary>
	/// True in any development build, or once the unlock word has been typed; only Update can set
	/// it.
	/// </summary>
	public static bool DebugAllowed
	{
		get
		{
			return Debug.isDebugBuild || _debugAllowed;
		}
		private set
		{
			_debugAllowed = value;
		}
	}
	
	/// <summary>
	/// Formats seconds as hours, minutes and rounded seconds, dropping zero hour and minute parts.
	/// Example: 3725.4 takes one hour (125.4 left), then two minutes (5.4 left), giving "1h 2m 5s";
	/// 59.6 gives "60s" because rounding happens after the minute loop.
	/// </summary>
	string ParseTime(float t)
	{
		int h = 0;
		int m = 0;
		while(t >= 3600.0f){ t -= 3600.0f; h++; }
		while(t >= 60.0f){ t -= 60.0f; m++; }
		
		string ret = string.Empty;
		if(h > 0) ret += h + "h ";
		if(m > 0) ret += m + "m ";
		ret += Mathf.Round(t) + "s";
		return ret;
	}
	
	private bool _showSaveHistoryDebug;
	/// <summary>
	/// Set only by the overlay toggle; the GUI.WindowFunction-shaped SaveHistoryWindowFunc shows
	/// the saving manager's history text.
	/// </summary>
	public bool showSaveHistoryDebug
	{ 
		get{ return _showSaveHistoryDebug; }
		private set{ _showSaveHistoryDebug = value; }
	}
	
	public void SaveHistoryWindowFunc(int winID)
	{
		saveScrollPos = GUILayout.BeginScrollView(saveScrollPos);
		GUILayout.Label( SavingManager.GetInstance().GetSaveHistory() );
		GUILayout.EndScrollView();
	}
	
	
	private bool _showAudioDebug;
	public bool showAudioDebug
	{ 
		get{ return _showAudioDebug; }
		private set{ _showAudioDebug = value; }
	}

	/// <summary>
	/// Lists each non-null pooled audio source with a read-only toggle showing whether it plays,
	/// then the music source's clip, position, volume and crossfade or mute state. Each singleton
	/// is checked before use except Movement, needed for the footstep line.
	/// </summary>
	public void AudioDebugWindowFunc(int winID)
	{
		if(AudioMgr.GetInstance())
		{
			AudioSource[] sources = AudioMgr.GetInstance().AudioSourcesArray;
			if(sources != null)
			{
				for(int i=0; i<sources.Length; i++){
					if(sources[i])
						GUILayout.Toggle(sources[i].isPlaying, "#" + (i+1) + ": " + ((sources[i].clip) ? sources[i].clip.name : "No clip"));
				}
			}
		}
		
		if(InGameMusicSys.GetInstance())
		{
			AudioSource musicSource = InGameMusicSys.GetInstance().MusicAudioSource;
			if(musicSource)
			{
				GUILayout.Toggle(musicSource.isPlaying, "Music:" + ((musicSource.clip) ? musicSource.clip.name : "No music"));
				if(musicSource.clip)
				{
					GUILayout.Label("Pos: " + Mathf.Round(musicSource.time) + "/" + Mathf.Round(musicSource.clip.length));
					GUILayout.Label("Vol: " + musicSource.volume + ((InGameMusicSys.GetInstance().IsCrossFading) ? " [CROSSFADING]" : string.Empty) + ((InGameMusicSys.GetInstance().isMuted) ? " [MUTE]" : string.Empty));
				}
			}
		}
		GUILayout.Label("Player footstep material: " + FootstepMaterialSys.GetCurrentMaterialAtPosition(Movement.GetInstance().transform.position));
	}
	
	private bool _showJoystickDebug;
	public bool showJoystickDebug
	{ 
		get{ return _showJoystickDebug; }
		private set{ _showJoystickDebug = value; }
	}

	/// <summary>
	/// Names come from Unity's joystick list; an empty array shows the placeholder line instead.
	/// </summary>
	public void JoystickDebugWindowFunc(int winID)
	{
		GUILayout.Label("Joystick list:");
		string[] joys = Input.GetJoystickNames();
		for(int i=0; i<joys.Length; i++)
			GUILayout.Label(joys[i]);
		
		if(joys.Length == 0)
			GUILayout.Label("<No gamepads connected>");
	}
	
	
	
	
	/// <summary>
	/// Subscription is paired with OnEnable/OnDisable so a disabled or destroyed manager stops
	/// receiving logs.
	/// </summary>
	void OnEnable(){ Application.logMessageReceived += HandleLog; }
	void OnDisable(){ Application.logMessageReceived -= HandleLog; }
 
	/// <summary>
	/// Records a message only when debug is allowed, so logs from before unlocking are not kept.
	/// </summary>
	void HandleLog(string logString, string stackTrace, LogType type)
	{
		if(DebugAllowed)
		{
			logHistory.Add(new LogMsg(logString, stackTrace, type));
			// An infinite vertical offset makes the scroll view clamp to its bottom, keeping the
			// newest entry visible.
			logScroll = new Vector2(0, Mathf.Infinity);
		}
	}

	private bool _showConsoleDebug;
	public bool showConsoleDebug
	{ 
		get{ return _showConsoleDebug; }
		private set{ _showConsoleDebug = value; }
	}

	public void ConsoleWindowFunc(int winID)
	{
		showStack = GUILayout.Toggle(showStack, "Show stack");
		// Colour is changed per entry and must be restored afterwards so later GUI drawing is not
		// tinted.
		Color origColor = GUI.color;
		logScroll = GUILayout.BeginScrollView(logScroll, false, true);
		for(int i=0; i<logHistory.Count; i++)
		{
			// The five LogType values map to red (Error, Exception), yellow (Warning, Assert) and
			// white (Log).
			switch(logHistory[i].type)
			{
				case LogType.Error:
				case LogType.Exception:
					GUI.color = Color.red;
					break;
				case LogType.Warning:
				case LogType.Assert:
					GUI.color = Color.yellow;
					break;
				case LogType.Log:
					GUI.color = Color.white;
					break;
			}
			GUILayout.Label("TYPE: " + logHistory[i].type.ToString());
			GUILayout.Label("MSG: " + logHistory[i].msg);
			if(showStack) GUILayout.Label("STACK: " + logHistory[i].stack);
			GUILayout.Label("--------------------------");
		}
		GUILayout.EndScrollView();
		GUI.color = origColor;
	}

	/// <summary>
	/// Draws the main overlay inside a fixed 130-pixel-wide scroll view nearly as tall as the
	/// screen; buttons act immediately on the frame they are clicked.
	/// </summary>
	public void InterfaceWindowFunc(int winID)
	{
		scrollPos = GUILayout.BeginScrollView(scrollPos, false, true, GUILayout.Width(130), GUILayout.Height(Screen.height - 30));
		GUILayout.Label("Runtime: " + Application.unityVersion);
		GUILayout.Label("Version: " + uiVersionString.GetVersion());
		// Uses the smoothed deltaTime from Update, e.g. 0.0167 s shows 59 after flooring.
		GUILayout.Label("FPS: " + Mathf.Floor(1.0f/deltaTime));
		
		// Writes vSyncCount only when the toggle changes, so a count above 1 set elsewhere is not
		// reset to 1 every frame.
		bool vsync = (QualitySettings.vSyncCount > 0);
		bool vsyncToggle = GUILayout.Toggle(vsync, "V-Sync");
		if(vsyncToggle != vsync) 
		{
			QualitySettings.vSyncCount = (vsyncToggle) ? 1 : 0;
		}
		
        DrawFrametimes = GUILayout.Toggle(DrawFrametimes, "Draw frametimes");
		if(DrawFrametimes)
		{
			GUILayout.BeginHorizontal();
				GUILayout.Label("Samples:", GUILayout.Width(60));
				{
					int buf;
					// The field is re-parsed each frame; non-numeric text is ignored and the shown
					// value falls back to the current count next frame.
					if(int.TryParse(GUILayout.TextField(FrametimeSamplesCount.ToString()), out buf))
					{
						// The graph is reset before the new count is stored, so old samples are
						// not combined with the new size.
						if(buf != FrametimeSamplesCount)
						{
							internGui.ResetFrametimeGraph();
							FrametimeSamplesCount = buf;
						}
					}
				}
			GUILayout.EndHorizontal();
			
            FrametimeFullscreen = GUILayout.Toggle(FrametimeFullscreen, "Enlarge");
            
			GUILayout.BeginHorizontal();
				GUILayout.Label("TrgFPS:", GUILayout.Width(60));
				{
					int buf;
					// Every parsed value, including 0 or negative, is written straight to
					// Application.targetFrameRate.
					if(int.TryParse(GUILayout.TextField(Application.targetFrameRate.ToString()), out buf))
						Application.targetFrameRate = buf;
				}
			GUILayout.EndHorizontal();
		}
		
		
		GUILayout.Label("Cycle setups");
		GUILayout.BeginHorizontal();
		{
			if(GUILayout.Button("Prev.")) ActivatePrevSetup();
			if(GUILayout.Button("Next")) ActivateNextSetup();
		}
		GUILayout.EndHorizontal();
		displayListOfSetups = GUILayout.Toggle(displayListOfSetups, "List setups");
		if(displayListOfSetups)
		{
			// Each child of the setup manager is a button that activates that setup by name,
			// honouring the startup-scripts toggle.
			for(int i=0; i < setupMgr.transform.childCount; i++)
			{
				if(GUILayout.Button( setupMgr.transform.GetChild(i).name ))
					setupMgr.ActivateSetup( setupMgr.transform.GetChild(i).name, runStartupScripts );
			}
		}
		runStartupScripts = GUILayout.Toggle(runStartupScripts, "Run startup scripts");
		
		GUILayout.BeginHorizontal();
			itemAddStr = GUILayout.TextField(itemAddStr, GUILayout.Width(70));
			if(GUILayout.Button("Add item", GUILayout.Width(60)))
			{ 
				if(Inventory.GetInstance())
					Inventory.GetInstance().AddItem(itemAddStr, true);
				itemAddStr = string.Empty;
			}
		GUILayout.EndHorizontal();
		
		displayListOfItems = GUILayout.Toggle(displayListOfItems, "List items");
		if(displayListOfItems)
		{
			//special case: bring back flashlight
			if(GUILayout.Button("Flashlight", GUILayout.Width(120)))
				if(Inventory.GetInstance()) Inventory.GetInstance().AddItem("inv_item_ChargedFlashlight", true);
		}
		
		if(GUILayout.Button("Clear all PlayerPrefs"))
			PlayerPrefs.DeleteAll();
		if(GUILayout.Button("Remove achievements"))
			AchievementsMgr.GetInstance().ClearAchievements();
		if(GUILayout.Button("Give Mary achievement"))
			if(AchievementsMgr.GetInstance())
				AchievementsMgr.GetInstance().AdvanceAchievement("First blood", 1);
		if(GUILayout.Button("Turbo speed"))
			if(Movement.GetInstance())
			{
				Movement.GetInstance().speed = 6.0f;
				Movement.GetInstance().tricycleSpeed = 12.0f;
			}
		if(GUILayout.Button("Remove all objects"))
			Destroy( StaticRoomBinding.GetInstance().transform.parent.gameObject );
		if(GUILayout.Button("Reset"))
		{
			// Destroys every MenuMgr component, last found first, before reloading the intro
			// scene.
			MenuMgr[] menus = FindObjectsOfType<MenuMgr>();
			for(int i = menus.Length -1; i >= 0; i--){
			  DestroyImmediate(menus[i]);
			}
			SceneManager.LoadScene("0_intro");
		}
		if(GUILayout.Button("Debug sceneswap"))
			SceneManager.LoadScene("4_emptyTest");
		if(GUILayout.Button("Pathfind route"))
		{
			isPendingPathfind = true;
		}
		if(GUILayout.Button("Fill inventory"))
		{
			// Uses reflection to find every concrete subclass of Inventory_Item in its assembly
			// and adds one of each.
			foreach (var myType in Assembly.GetAssembly(typeof(Inventory_Item))
				.GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(Inventory_Item))))
			{			
				Inventory.GetInstance().AddItem(myType, false);
			}
		}
		
		showObjCounter = GUILayout.Toggle(showObjCounter, "Show object counter");
		if(showObjCounter)
		{
			//check for objects
			GUILayout.BeginHorizontal();
				objCounterStr = GUILayout.TextField(objCounterStr, GUILayout.Width(70));
				// Type.GetType needs a namespace-qualified name, and an assembly-qualified one for
				// types outside the calling assembly or core library; unresolved names show
				// "NULL".
				System.Type type = System.Type.GetType(objCounterStr);
				string count = "NULL";
				if(type != null)
					count = Resources.FindObjectsOfTypeAll(type).Length.ToString();
				
				GUILayout.Label(count, GUILayout.Width(60));
			GUILayout.EndHorizontal();
		}
		
		showAudioDebug = GUILayout.Toggle(showAudioDebug, "Show audio debug");
		showJoystickDebug = GUILayout.Toggle(showJoystickDebug, "Show gamepad debug");
		showSaveHistoryDebug = GUILayout.Toggle(showSaveHistoryDebug, "Show save history");
		showConsoleDebug = GUILayout.Toggle(showConsoleDebug, "Show console");
		
		//skip all cutscenes
		FullMotionVideo.GetInstance().ForceSkipAll = GUILayout.Toggle(FullMotionVideo.GetInstance().ForceSkipAll, "Skip all cutscenes");
		if(GUILayout.Button("Skip CS segment"))
		{
			AnimationSequencerSys[] arr = GameObject.FindObjectsOfType<AnimationSequencerSys>();
			for(int i=0; i<arr.Length; i++)
			{
				if(arr[i].IsPlaying){
					Debug.Log(i + ") " + arr[i]);
					arr[i].CancelSequencePlayback();
				}
			}
		}
		
		GUILayout.Label("Time: " + ParseTime(Time.time));
		GUILayout.Label("Target: " + TargetingMgr.GetInstance().GetCurrentTargetName());
		GUILayout.Label("TK is active:" + Movement.GetInstance().GetComponent<Telekinesis>().isLevitating);
		showOpenMenusList = GUILayout.Toggle(showOpenMenusList, "List open menus");
		if(showOpenMenusList)
		{
			 List<string> list = MenuStacking.GetInstance().OpenMenusList;
			 for(int i=0; i<list.Count; i++)
				GUILayout.Label( (i+1) + ") " + list[i] );
		}
		
		GUILayout.Label("Chore %:");
		GUILayout.BeginHorizontal();
			{
				int buf;
				// Parsed text is written back each frame, so the field edits the journal's chore
				// progress directly.
				if(int.TryParse(GUILayout.TextField(JournalMgr.GetInstance().choreProgress.ToString()), out buf))
					JournalMgr.GetInstance().choreProgress = buf;
			}
			GUILayout.Label(JournalMgr.GetInstance().choreUnlockCount + "/3");
		GUILayout.EndHorizontal();
		
		if(GUILayout.Button("Finish chores"))
		{
			if(JournalMgr.GetInstance())
			{
				for(int i=0; i<JournalMgr.GetInstance().chores.Length; i++)
				{
					JournalMgr.GetInstance().chores[i].SetStarted(true);
					JournalMgr.GetInstance().chores[i].SetFinished(true);
				}
				// The chores are marked started and finished, then progress is set to 300
				// directly.
				JournalMgr.GetInstance().choreProgress = 300;
			}
		}
		
		if(GUILayout.Button("Zero enemy visual HP"))
			if(HealthBarSys.GetInstance())
				HealthBarSys.GetInstance().Health = 0.0f;
		
		if(MainCanvas)
			GUILayout.Label("UI mode: " + MainCanvas.renderMode.ToString());
		
		//lag test
		if(GUILayout.Button("Add speech history"))
			if(JournalMgr.GetInstance())
				for(int i=0; i<100; i++)
					JournalMgr.GetInstance().RegisterLine("[DEBUG] ", "ID0001", " [/DEBUG]");
		if(GUILayout.Button("Clear speech history"))
			if(JournalMgr.GetInstance())
				JournalMgr.GetInstance().ClearHistory();
		
		if(GUILayout.Button("Remove ui_mainhud"))
		{
			GameObject mainHud = GameObject.Find("ui_mainhud");
			if(mainHud) 
				Destroy(mainHud);
		}
		
		if(GUILayout.Button("Remove UI journal"))
			if(JournalMgr.GetInstance())
			{
				GameObject jForm = JournalMgr.GetInstance().hook.journalUI;
				if(jForm) 
					Destroy(jForm);
			}
		
		GUILayout.EndScrollView();
	}
	
	Canvas _mCanv = null;
	/// <summary>
	/// Cached lookup of the ui_mainhud Canvas; Unity's destroyed-object check makes it search again
	/// after the HUD is removed.
	/// </summary>
	Canvas MainCanvas
	{
		get
		{
			if(!_mCanv)
			{
				GameObject obj = GameObject.Find("ui_mainhud");
				if(obj)
					_mCanv = obj.GetComponent<Canvas>();
			}
			return _mCanv;
		}
	}
	
	/// <summary>
	/// Activates the child before the active one; index 0 has no predecessor, so the first setup
	/// does not wrap.
	/// </summary>
	void ActivatePrevSetup()
	{
		for(int i=1; i < setupMgr.transform.childCount; i++)
		{
			if(setupMgr.transform.GetChild(i).gameObject.activeSelf)
				setupMgr.ActivateSetup( setupMgr.transform.GetChild(i-1).gameObject.name, runStartupScripts );
		}
	}
	
	/// <summary>
	/// Activates the child after the first active one; the flag stops a second switch after
	/// ActivateSetup changes which child is active, and the last setup does not wrap.
	/// </summary>
	void ActivateNextSetup()
	{
		bool switchSet = false;
		for(int i=0; i < setupMgr.transform.childCount -1; i++)
		{
			if(setupMgr.transform.GetChild(i).gameObject.activeSelf && !switchSet)
			{
				setupMgr.ActivateSetup( setupMgr.transform.GetChild(i+1).gameObject.name, runStartupScripts );
				switchSet = true;
			}
		}
	}
	
	/// <summary>
	/// Steps to the next entry in Screen.resolutions after the current size. Example: with 800x600,
	/// 1280x720 and 1920x1080 listed, 1280x720 moves to 1920x1080, while 1920x1080 or an unlisted
	/// size falls through to 800x600.
	/// </summary>
	void CycleResolution()
	{
		for(int i=0; i<Screen.resolutions.Length -1; i++)
			if(Screen.width == Screen.resolutions[i].width && 
				Screen.height == Screen.resolutions[i].height)
			{ 
				Screen.SetResolution(Screen.resolutions[i+1].width, Screen.resolutions[i+1].height, Screen.fullScreen);
				MessageMgr.GetInstance().AddMessage(new MessageMgr.Message("Set resolution: " + Screen.resolutions[i+1].ToString(), MessageMgr.MessageType.System));
				return;
			}
		Screen.SetResolution(Screen.resolutions[0].width, Screen.resolutions[0].height, Screen.fullScreen);
		MessageMgr.GetInstance().AddMessage(new MessageMgr.Message("Set resolution: " + Screen.resolutions[0].ToString(), MessageMgr.MessageType.System));
	}
	
	bool isPendingPathfind = false;
	/// <summary>
	/// Update dereferences internGui, so a DebugMgr_internalGui must be on the same GameObject.
	/// </summary>
	void Start(){ internGui = GetComponent<DebugMgr_internalGui>(); }
	void Update()
	{
		// Runs before the unlock check, so the overlay component stays off until interfaceOpen is
		// set.
		internGui.enabled = interfaceOpen;
	
		if(!DebugAllowed)
		{
			// inputString may hold several characters typed in one frame.
			unlockSeq += Input.inputString;
			// Compares the buffer with the equally long start of the unlock word; any mismatch
			// clears the whole buffer, including the character that broke it. Example: "ch" is
			// kept, "cx" is cleared.
			if(allowDebugConsole.Substring(0, Mathf.Min(unlockSeq.Length, allowDebugConsole.Length)) != unlockSeq)
				unlockSeq = string.Empty;
			
			if(allowDebugConsole == unlockSeq)
			{
				DebugAllowed = true;
				if(MessageMgr.GetInstance())
					MessageMgr.GetInstance().AddMessage(new MessageMgr.Message("Debug functionality activated.", MessageMgr.MessageType.System));
			}
				
			// Until unlocked, no hotkeys are handled and the FPS average is not updated.
			return;
		}
		
		// Exponential moving average with weight 0.1: at 0.016 s and a 0.026 s frame it becomes
		// 0.017 s.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		
		if(Input.GetKey(KeyCode.N))
		{
			isPendingPathfind = true;
		}
		// Holding N or pressing the overlay button arms pathfinding; the next left click consumes
		// it.
		if(isPendingPathfind && Input.GetKeyDown(KeyCode.Mouse0))
		{
			isPendingPathfind = false;
			if(Movement.GetInstance())
			{
				// The mouse position is converted through the main camera and sent as a normal
				// pathfind destination.
				Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Movement.GetInstance().SetPathfindDestination(mPos, Movement.PathfindMode.Normal, null, -1f);
			}
		}
		
		if(Input.GetKeyDown( previousSetup )) ActivatePrevSetup();
		if(Input.GetKeyDown( nextSetup )) ActivateNextSetup();
		if(Input.GetKeyDown( resoCycle )) CycleResolution();
		if(Input.GetKeyDown( cursorToggleKey )) ForceCursorVisible = !ForceCursorVisible;
		
		// Flips overlay visibility; Update applies it to the internal GUI component on the next
		// frame.
		if(Input.GetKeyDown (displayInterface)){
			interfaceOpen = !interfaceOpen;
		}
	}
	
	//fps counter
	float deltaTime = 0.0f;
}
