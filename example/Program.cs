// The start: plays the engine's part from the first scene (the intro, build index 0) to the main menu (build index 1).
// Each scene holds only the objects that its scripts read, their public fields set as the scene sets them; art is
// blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	/// <summary>
	/// Runs the intro with simulated time, answers the analytics question, presses Space through
	/// the narration and then reads the main menu; the exit code is 0 only when the menu is open
	/// and no error or exception was logged.
	/// </summary>
	static int Main()
	{
		string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
		// With no persistent data path in the environment, a temporary folder is made here and
		// deleted again before returning.
		bool ownFolder = string.IsNullOrEmpty(persistent);
		if (ownFolder)
			persistent = Directory.CreateTempSubdirectory("game-start-").FullName;
		EngineHost.SetDataPaths(persistent, Path.Combine(AppContext.BaseDirectory, "data"));

		int faults = 0;
		// The engine's own console output is turned off, and this handler prints each message with
		// the game time instead; errors and exceptions are counted in faults, and their stack is
		// printed.
		EngineHost.LogToConsole = false;
		Application.logMessageReceived += (text, stack, type) =>
		{
			Console.WriteLine("[" + Time.time.ToString("00.00") + "] " + (type == LogType.Log ? "" : type + ": ") + text);
			if (type == LogType.Exception || type == LogType.Error) { faults++; Console.WriteLine(stack); }
		};

		// Added in the order of the build indices named on the builders, 0 then 1; LoadScene(0)
		// then starts the intro.
		EngineHost.AddScene("0_intro", Intro);
		EngineHost.AddScene("1_mainmenu", MainMenu);
		SceneManager.LoadScene(0);

		// The disclaimer shows for 5 s, then the analytics question waits for its answer.
		EngineHost.Run(5.5f);
		// GameObject.Find only returns active objects, so no click is sent unless the analytics
		// panel is showing.
		GameObject ok = GameObject.Find("AnalyticsOK");
		if (ok)
		{
			Console.WriteLine("> [" + Time.time.ToString("00.00") + "] analytics question shown; clicking OK");
			// A click runs both listeners added in Intro, in the order they were added: the
			// setting is applied first, then the panel hides.
			ExecuteEvents.Execute(ok, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
		}

		// Loaders and logo until 17 s, then the story frames type their narration.
		EngineHost.Run(16f);
		Console.WriteLine("> [" + Time.time.ToString("00.00") + "] story frame narration: \"" + GameObject.Find("Narration").GetComponent<Text>().text + "\"; pressing Space");
		// Space is held for exactly one Frame and then released; Step(10) lets the following
		// frames run before the menu is read.
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Frame();
		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Step(10);

		MenuMgr menu = MenuMgr.GetInstance();
		var items = new List<string>();
		// Without a MenuMgr the item list stays empty and the exit code is 1.
		if (menu)
			foreach (Text t in menu.uiMainButtonGroup.GetComponentsInChildren<Text>())
				items.Add(t.text);
		Console.WriteLine("> main menu items: " + string.Join(" | ", items) + "; exceptions and errors in the log: " + faults);
		Console.WriteLine("> main menu open: " + (menu && menu.isMenuOpen) + ", active scene: " + SceneManager.GetActiveScene().name);
		if (ownFolder)
			Directory.Delete(persistent, true);
		return menu && menu.isMenuOpen && faults == 0 ? 0 : 1;
	}

	// build index 0
	static void Intro()
	{
		// Each scene builder starts with the language list that the scene scripts read.
		Localization();
		new GameObject("StartupSettings").AddComponent<startupSettingMgr>();
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		IntroMgr intro = new GameObject("IntroMgr").AddComponent<IntroMgr>();
		intro.splashFrame = UI<Image>("SplashFrame", canvas);
		intro.crossfadeImage = UI<Image>("CrossfadeImage", canvas);
		intro.narrationTxt = UI<Text>("Narration", canvas);
		intro.stripeAnimationObj = UI<Image>("Stripes", canvas).gameObject;
		intro.frameAnimationObj = UI<Image>("FrameFlashing", canvas).gameObject;
		intro.disclaimer = UI<Text>("Disclaimer", canvas).gameObject;
		// Hidden returns its argument, so each of these objects is assigned and made inactive in
		// one line.
		intro.loaderObject = Hidden(UI<Image>("Loader", canvas).gameObject);
		intro.secondLoadingObject = Hidden(UI<Image>("SecondLoader", canvas).gameObject);
		intro.logoSplash = Hidden(UI<Image>("LogoSplash", canvas).gameObject);
		intro.stillframeObject = UI<Image>("StillFrame", canvas).gameObject;
		intro.errorMsg = UI<Text>("ErrorMsg", canvas);
		// errorMsg holds a Text, so its game object is hidden separately.
		Hidden(intro.errorMsg.gameObject);

		intro.analyticsPanel = UI<Image>("AnalyticsPanel", canvas).gameObject;
		UI<Toggle>("AllowAnalytics", intro.analyticsPanel).isOn = true;
		Button ok = UI<Button>("AnalyticsOK", intro.analyticsPanel);
		ok.onClick.AddListener(intro.ApplyAnalyticsSetting);
		ok.onClick.AddListener(() => intro.analyticsPanel.SetActive(false));

		intro.loadingScreen = UI<Image>("LoadingScreen", canvas).gameObject;
		// The loading screen's line has a single element whose value is ID1113, and a LoadingText
		// child is made under it.
		uiLocLine loading = intro.loadingScreen.AddComponent<uiLocLine>();
		loading.elements = new[] { new uiLocLine.Element { value = "ID1113" } };
		UI<Text>("LoadingText", intro.loadingScreen);

		// The music object starts inactive and carries the intro clip on its AudioSource.
		intro.musicManager = Hidden(new GameObject("MusicManager"));
		intro.musicManager.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Music/intro");
		intro.audioPlayer = new GameObject("FramePlayer").AddComponent<AudioSource>();
		// Only the first frame has a sound, and the third has an empty narration.
		intro.sequence = new[] {
			Frame("Intro/frame1", "ID0007", "Sounds/frame1"),
			Frame("Intro/frame2", "ID0660", null),
			Frame("Intro/frame3", "", null),
		};
	}

	/// <summary>
	/// Resources.Load returns null for a missing asset; a null audio name skips the load and leaves
	/// startAudio null.
	/// </summary>
	static IntroMgr.Frame Frame(string image, string narration, string audio)
	{
		return new IntroMgr.Frame {
			image = Resources.Load<Sprite>(image), narration = narration,
			startAudio = audio == null ? null : Resources.Load<AudioClip>(audio)
		};
	}

	// build index 1
	static void MainMenu()
	{
		Localization();
		GameObject menuObj = new GameObject("MenuMgr");
		InputManager input = menuObj.AddComponent<InputManager>();
		// Slot 0 of each binding is the keyboard key and slot 1 the pad button; the Android list
		// differs only in the pad button for Use.
		input.buttonList = new List<CustomButton> { Bind("Use", KeyCode.E, KeyCode.JoystickButton2), Bind("Toggle Inventory", KeyCode.I, KeyCode.JoystickButton3) };
		input.androidButtonList = new List<CustomButton> { Bind("Use", KeyCode.E, KeyCode.JoystickButton0), Bind("Toggle Inventory", KeyCode.I, KeyCode.JoystickButton3) };

		MenuMgr menu = menuObj.AddComponent<MenuMgr>();
		menu.openOnStartup = true;
		// The menu canvas is a child of the MenuMgr object, and every other menu element is made
		// under it.
		GameObject root = menu.uiRoot = UI<Canvas>("MenuCanvas", menuObj).gameObject;
		menu.uiMainButtonGroup = UI<VerticalLayoutGroup>("MainButtons", root).transform;
		menu.uiDedicatedMainMenuElementsRoot = UI<RectTransform>("MainMenuOnly", root);
		menu.uiDedicatedGameOnlyElementsRoot = UI<RectTransform>("GameOnly", root);
		menu.uiSubmenuRoot = UI<RectTransform>("Submenus", root);
		menu.mm_top_luciusTitleImg = UI<Image>("Title", root).gameObject;
		uiLocLine profile = UI<uiLocLine>("Profile", root);
		// The profile line has one element of type Var, with a ProfileText child made under it.
		profile.elements = new[] { new uiLocLine.Element { type = uiLocLine.Element.ElmType.Var } };
		UI<Text>("ProfileText", profile.gameObject);
		menu.uiProfileText = profile.transform;

		// the button prefab (an asset in the editor)
		Button prefab = UI<Button>("MainMenuButton", null);
		UI<Text>("Label", prefab.gameObject);
		menu.pref_MainMenuButton = prefab.transform;
	}

	static CustomButton Bind(string name, KeyCode key, KeyCode pad)
	{
		// Only the key codes are set; axis and axisSidePositive keep CustomButton's defaults.
		return new CustomButton { name = name, bcode = new[] { key, pad } };
	}

	// The language list that the localization object holds; it keeps itself across scenes, and a later copy removes itself.
	static void Localization()
	{
		SavedLocalization loc = new GameObject("Localization").AddComponent<SavedLocalization>();
		loc.languages = new[] { Language("English", "en"), Language("Čeština", "cs") };
	}

	static SavedLocalization.LanguageContainer Language(string name, string code)
	{
		// The file name comes from the code, so "cs" gives subtitles_cs.xml; all four element
		// lists start empty.
		return new SavedLocalization.LanguageContainer {
			name = name, code = code, file = "subtitles_" + code + ".xml", elements = new List<LocalizationSys.LocElement>(),
			android = new List<LocalizationSys.LocElement>(), androidTV = new List<LocalizationSys.LocElement>(),
			webgl = new List<LocalizationSys.LocElement>()
		};
	}

	static T UI<T>(string name, GameObject parent) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent) go.transform.SetParent(parent.transform, false);
		// The component is looked up before it is added, so asking for RectTransform returns the
		// one created with the object.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// Deactivates go and returns it, so the call can sit inside an assignment.
	/// </summary>
	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}
}
