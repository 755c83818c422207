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
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) list.Add(text); };
		return list;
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

	/// <summary>The menu stack, the message host with its hidden fullscreen panel, and the game over screen.</summary>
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
