using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parts of a level or menu scene that the NPC and menu tests share, built as a scene holds
/// them: the HUD managers, the player's bindings, the dialog box and the localization tables.
/// </summary>
internal static class NpcScene
{
	static GameObject Obj(string name, params System.Type[] components)
	{
		var go = new GameObject(name);
		foreach (var t in components)
			go.AddComponent(t);
		return go;
	}

	/// <summary>Errors and exceptions logged from now on, as the console would show them.</summary>
	public static List<string> Errors()
	{
		var list = new List<string>();
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) list.Add(text + "\n" + stack); };
		return list;
	}

	public static void NoErrors(List<string> errors)
	{
		Xunit.Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	/// <summary>The player as a level holds it: a body, the cloud face child, a power and Movement.</summary>
	public static Movement Player(Vector3 position)
	{
		GameObject player = Obj("Lucius", typeof(Rigidbody2D));
		player.tag = "Player";
		player.transform.position = position;
		GameObject cloud = new GameObject("chr_cloudface");
		cloud.transform.SetParent(player.transform);
		cloud.SetActive(false);
		player.AddComponent<Telekinesis>();
		return player.AddComponent<Movement>();
	}

	/// <summary>The main camera, following the given target.</summary>
	public static CameraFollowing Camera(Transform target)
	{
		GameObject cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		CameraFollowing cf = cam.AddComponent<CameraFollowing>();
		cf.target = target;
		return cf;
	}

	static T UI<T>(string name, Transform parent) where T : Component
	{
		GameObject go = Obj(name, typeof(RectTransform));
		if (parent) go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}

	/// <summary>The speech box with its speech bubble icon, and the journal that logs the lines, holding the given chores.</summary>
	public static DialogMgr Dialog(params JournalMgr.Chore[] chores)
	{
		hudIconSpawner icons = Obj("HUD", typeof(hudIconSpawner)).GetComponent<hudIconSpawner>();
		GameObject bubble = Obj("SpeechBubble", typeof(HUDtrackingSys));
		bubble.SetActive(false);
		icons.prefabs = new[] { bubble };

		DialogMgr dm = Obj("DialogMgr", typeof(DialogMgr)).GetComponent<DialogMgr>();
		dm.messageHost = Obj("SpeechBox");
		dm.messageHost.SetActive(false);
		dm.messageTextHook = UI<Text>("Line", dm.messageHost.transform);
		dm.ui_speechBubbleBg = UI<Image>("Bg", dm.messageHost.transform);
		dm.avatarTypes = new DialogMgr.AvatarType[0];

		JournalMgr j = Obj("Journal", typeof(JournalMgr)).GetComponent<JournalMgr>();
		j.hook.journalUI = Obj("JournalUI");
		j.hook.journalUI.SetActive(false);
		j.hook.oldLines = UI<Text>("OldLines", j.hook.journalUI.transform);
		j.hook.notificationIcon = UI<Image>("Notification", null);
		j.hook.journalOpenButton = UI<Button>("JournalButton", null);
		j.hook.mapOpenButton = UI<Button>("MapButton", null);
		j.killPages = new JournalMgr.KillPage[0];
		j.chores = chores;
		j.stats = new JournalMgr.Statistics();
		return dm;
	}

	/// <summary>An NPC standing on a floor shown, who speaks through a DialogOverTime, with a BumpSpeak holding one "normal" topic.</summary>
	public static BumpSpeak Npc(string name, Vector3 position, params string[] normalLines)
	{
		GameObject go = Obj(name);
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<Route>().currentFloor = Obj(name + "'s floor");
		DialogOverTime dot = go.AddComponent<DialogOverTime>();
		dot.charName = name;
		dot.localizedCharName = string.Empty;
		dot.lines = new string[0];
		dot.initialDialog = new string[0];
		BumpSpeak bs = go.AddComponent<BumpSpeak>();
		bs.topics.Add(new BumpSpeak.Topic("normal", normalLines));
		go.SetActive(true);
		return bs;
	}

	/// <summary>The menu stack, the message host with its hidden fullscreen panel, the game over screen, music, video and saving.</summary>
	public static void Hud()
	{
		Obj("MenuStacking", typeof(MenuStacking));
		MessageMgr msg = Obj("MessageMgr", typeof(MessageMgr)).GetComponent<MessageMgr>();
		GameObject full = Obj("Fullscreen", typeof(Text));
		full.transform.SetParent(msg.transform);
		full.SetActive(false);
		msg.msgHostFullscreen = full.transform;
		GameOverMgr gom = Obj("GameOverMgr", typeof(GameOverMgr)).GetComponent<GameOverMgr>();
		gom.gameOverUI = Obj("GameOverScreen");
		gom.gameOverUI.SetActive(false);
		gom.reloadDelay = 1000f;
		Obj("Music", typeof(AudioSource), typeof(InGameMusicSys));
		Obj("Video", typeof(FullMotionVideo));
		Obj("SavingManager", typeof(SavingManager));
	}

	static CustomButton Bind(string name, KeyCode key, KeyCode pad = KeyCode.None, string axis = "", bool positive = true)
	{
		return new CustomButton { name = name, bcode = new[] { key, pad }, axis = new[] { string.Empty, axis }, axisSidePositive = new[] { true, positive } };
	}

	/// <summary>The game's button mapping, as the menu scene's InputManager holds it (the same on Android).</summary>
	public static InputManager Input(GameObject host = null)
	{
		var list = new List<CustomButton> {
			Bind("Use", KeyCode.E, KeyCode.JoystickButton2),
			Bind("Move Left", KeyCode.A, KeyCode.None, "L Horizontal", false),
			Bind("Move Right", KeyCode.D, KeyCode.None, "L Horizontal", true),
			Bind("Move Up", KeyCode.W, KeyCode.None, "L Vertical", false),
			Bind("Move Down", KeyCode.S, KeyCode.None, "L Vertical", true),
			Bind("Journal", KeyCode.J, KeyCode.JoystickButton6),
			Bind("Quick save", KeyCode.F5),
		};
		host = host ?? new GameObject("InputManager");
		bool wasActive = host.activeSelf;
		host.SetActive(false);
		InputManager im = host.AddComponent<InputManager>();
		im.buttonList = list;
		im.androidButtonList = new List<CustomButton>();
		foreach (var b in list) { var c = new CustomButton(); c.CopyFrom(b); im.androidButtonList.Add(c); }
		host.SetActive(wasActive);
		return im;
	}

	/// <summary>The language list with an English and a Czech table, read from the shipped files.</summary>
	public static SavedLocalization Localization()
	{
		GameObject go = new GameObject("Localization");
		go.SetActive(false);
		SavedLocalization sl = go.AddComponent<SavedLocalization>();
		sl.languages = new[] { Language("English", "en"), Language("Čeština", "cs") };
		go.SetActive(true);
		return sl;
	}

	static SavedLocalization.LanguageContainer Language(string name, string code)
	{
		return new SavedLocalization.LanguageContainer {
			name = name, code = code, file = "subtitles_" + code + ".xml",
			elements = new List<LocalizationSys.LocElement>(), android = new List<LocalizationSys.LocElement>(),
			androidTV = new List<LocalizationSys.LocElement>(), webgl = new List<LocalizationSys.LocElement>()
		};
	}
}

/// <summary>The small pieces most test scenes are built of: a UI object and a key binding.</summary>
internal static class ScenePieces
{
	/// <summary>A UI object with the given components, under a parent when one is given.</summary>
	public static GameObject UI(string name, GameObject parent, params System.Type[] components)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent) go.transform.SetParent(parent.transform, false);
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>A button of the InputManager bound to one key.</summary>
	public static CustomButton Bind(string name, KeyCode key)
	{
		return new CustomButton { name = name, bcode = new[] { key, KeyCode.None } };
	}

	/// <summary>A key pressed for one frame and let go the next.</summary>
	public static void Press(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Frame();
		EngineHost.SetKey(key, false);
		EngineHost.Frame();
	}
}
