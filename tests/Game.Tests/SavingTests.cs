/*
 * Runs the save system end to end on a built level. BuildLevel creates the save, menu and message
 * managers, a HUD Text for system messages, the player and one object per saver kind, each tagged
 * with a fixed id through Savable. Each test then saves, changes the level and loads again,
 * checking the XML in the file, the restored fields, the file names and the message text. A log
 * hook set up in BuildLevel collects errors, warnings and all log text, so most tests end by
 * asserting that no error was logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 6: saving and loading the level's savable objects through SavingManager, the files that
/// SaveFileMgr names, and the error paths that the save code checks.
/// </summary>
[Collection("World")]
public class SavingTests : WorldTest
{
	/// <summary>
	/// The Text that MessageMgr uses as its system host; tests read it to see which message a save,
	/// a load or a failed load showed.
	/// </summary>
	Text systemText;
	/// <summary>
	/// Handles to the savable objects, so a test can change their state after a save and check it
	/// after the load; loadScreen is the menu's loading screen, which is checked to be hidden again
	/// afterwards.
	/// </summary>
	GameObject door, jovita, wayne, gun, guard, box, letter, loadScreen;
	/// <summary>
	/// The setup whose name, save file name and chapter index feed the level-start save; with index
	/// 2 and name ID0007 the test expects the stamp "3 - ID0007".
	/// </summary>
	SetupActivation_Configurator setup;
	/// <summary>
	/// Filled by the log hook: errors and exceptions with their stack trace, warning text, and the
	/// text of every message of any type, so a warning shows in both warnings and logs.
	/// </summary>
	List<string> errors = new List<string>();
	List<string> warnings = new List<string>();
	List<string> logs = new List<string>();

	/// <summary>
	/// Gets the saver of the given type, or adds one if it is missing, then sets the id that keys
	/// the object's element in the save file; reusing an existing saver keeps the object from
	/// holding two savers of one type.
	/// </summary>
	static SavingInstance_Base Savable(GameObject go, Type saver, string id)
	{
		// the savers that a component requires are already there
		var s = (SavingInstance_Base)go.GetComponent(saver);
		if (!s) s = (SavingInstance_Base)go.AddComponent(saver);
		s.unique_id = id;
		return s;
	}

	/// <summary>
	/// A level with the save managers, the HUD, the player, and one object of each savable kind.
	/// </summary>
	void BuildLevel()
	{
		// Hooked before EngineHost.Build so that messages logged while the level wakes are
		// collected too.
		Application.logMessageReceived += (text, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) errors.Add(text + "\n" + stack);
			if (type == LogType.Warning) warnings.Add(text);
			logs.Add(text);
		};
		// Everything is created in one Build callback; Step(5) then runs a few frames so the
		// managers finish starting before a test acts.
		EngineHost.Build(() =>
		{
			NpcScene.Localization();
			Make("Menus", Vector3.zero, typeof(MenuStacking));
			Make("Saving", Vector3.zero, typeof(SavingManager));
			// the main menu carries the input bindings, as the menu scene has it
			GameObject menuHost = new GameObject("MenuMgr");
			InputManager input = NpcScene.Input(menuHost);
			// F9 is added to both button lists; the quick-load tests press it and expect the
			// newest save to load.
			var quickLoad = new CustomButton { name = "Quick load", bcode = new[] { KeyCode.F9, KeyCode.None } };
			input.buttonList.Add(quickLoad);
			input.androidButtonList.Add(quickLoad);
			MenuMgr menu = menuHost.AddComponent<MenuMgr>();
			menu.uiRoot = new GameObject("MenuUI");
			menu.loadingScreen_uiHook = loadScreen = new GameObject("LoadingScreen");
			// The loading screen starts inactive; tests check it is inactive again after a load,
			// whether the load worked or failed.
			loadScreen.SetActive(false);
			MessageMgr msgs = Make("Messages", Vector3.zero, typeof(MessageMgr)).GetComponent<MessageMgr>();
			GameObject full = new GameObject("Fullscreen", typeof(Image), typeof(DisableByMsgTerminate));
			new GameObject("Text", typeof(Text)).transform.SetParent(full.transform);
			full.SetActive(false);
			msgs.msgHostFullscreen = full.transform;
			msgs.msgHostSystem = systemText = new GameObject("System", typeof(Text)).GetComponent<Text>();
			HealthBarSys bar = Make("HealthBar", Vector3.zero, typeof(HealthBarSys)).GetComponent<HealthBarSys>();
			bar.barRoot = new GameObject("Bar");
			Movement player = NpcScene.Player(Vector3.zero);
			player.gameObject.AddComponent<Confusion>();
			NpcScene.Camera(player.transform);
			GameOverMgr gameOver = Make("GameOver", Vector3.zero, typeof(GameOverMgr)).GetComponent<GameOverMgr>();
			gameOver.gameOverUI = new GameObject("GameOverScreen");
			gameOver.gameOverUI.SetActive(false);
			setup = Make("Setup003", Vector3.zero, typeof(SetupActivation_Configurator)).GetComponent<SetupActivation_Configurator>();
			setup.setupGraphicalName = "ID0007";
			setup.saveFileName = "Basement Day";
			setup.setupChapterIndex = 2;

			// Each savable gets a distinct id; the first test expects exactly these eight ids in
			// the file, which in ordinal order are achievements, box, door, guard, gun, jovita,
			// letter, wayne.
			door = Make("Door", Vector3.zero);
			Savable(door, typeof(SavingInstance_Activation), "door");
			jovita = Make("Jovita", Vector3.zero, typeof(MindCon_Trg_JovitaSuicide));
			Savable(jovita, typeof(SavingInstance_WeakMindState), "jovita");
			wayne = Make("Wayne", Vector3.zero, typeof(Combustion_Trg_Wayne));
			wayne.GetComponent<Combustion_Trg_Wayne>().hpBar = bar;
			Savable(wayne, typeof(SavingInstance_WayneHP), "wayne");
			gun = Make("Gun", Vector3.zero, typeof(SpawnBullets));
			gun.GetComponent<SpawnBullets>().bullet = new GameObject("Bullet", typeof(NoteProjectileMovement));
			gun.GetComponent<SpawnBullets>().bullet.SetActive(false);
			Savable(gun, typeof(SavingInstance_AllowShootingState), "gun");
			GameObject achievements = Make("Achievements", Vector3.zero, typeof(AchievementsMgr));
			GameObject popup = new GameObject("AchievementPopup", typeof(TimedDisable));
			achievements.GetComponent<AchievementsMgr>().achTxt = new GameObject("Text", typeof(Text)).GetComponent<Text>();
			achievements.GetComponent<AchievementsMgr>().achTxt.transform.SetParent(popup.transform);
			popup.SetActive(false);
			Savable(achievements, typeof(SavingInstance_Achievements), "achievements");
			guard = Make("Guard", Vector3.zero, typeof(Confu_Trg_DelayedAlert));
			Savable(guard, typeof(SavingInstance_DelayedAlertState), "guard");
			// The box starts at (1, 2, 0); the first test moves it to (3, 4, 0) and expects the
			// load to put it back.
			box = Make("Box", new Vector3(1f, 2f, 0f), typeof(Tel_Target_Levitate), typeof(TelekinesisGravity));
			Savable(box, typeof(SavingInstance_TelGravity), "box");
			letter = Make("Letter", Vector3.zero, typeof(Trigger_Inspect), typeof(TargetingItem));
			letter.GetComponent<Trigger_Inspect>().allowedSetups = new GameObject[0];
			letter.GetComponent<TargetingItem>().targetDescription = "ID0007";
			letter.GetComponent<TargetingItem>().usedDescription = "ID0668";
			Savable(letter, typeof(SavingInstance_UsedTargetState), "letter");
		});
		EngineHost.Step(5);
	}

	/// <summary>
	/// Load is a coroutine, so it is started on the manager and ten frames are run for it to
	/// finish; callers assert right after this returns.
	/// </summary>
	void LoadAndWait(string path)
	{
		SavingManager.GetInstance().StartCoroutine(SavingManager.GetInstance().Load(path));
		EngineHost.Step(10);
	}

	[Fact]
	public void SaveWritesEveryObjectAndLoadRestoresThem()
	{
		BuildLevel();
		string path = Path.Combine(dataDir, "test.sav");
		SavingManager.GetInstance().Save(path, "1 - Test");

		XmlDocument doc = new XmlDocument();
		doc.Load(path);
		XmlElement meta = (XmlElement)doc.SelectSingleNode("root/meta");
		Assert.Equal("1 - Test", meta.GetAttribute("data"));
		Assert.Equal(uiVersionString.GetVersion(), meta.GetAttribute("version"));
		// Only the date part of the history is compared, so the check does not depend on the time
		// of day.
		Assert.StartsWith("[" + DateTime.Now.ToString("yyyy-MM-dd"), meta.GetAttribute("history"));
		// An ordinal sorted set gives a fixed order for comparing with the expected array.
		var ids = new SortedSet<string>(StringComparer.Ordinal);
		foreach (XmlElement o in doc.SelectNodes("root/object")) ids.Add(o.GetAttribute("id"));
		Assert.Equal(new[] { "achievements", "box", "door", "guard", "gun", "jovita", "letter", "wayne" }, ids);
		// The message is looked up by the same key, so the check holds whatever text the loaded
		// table gives it.
		Assert.Contains(LocalizationSys.GetWithKey("ID1194"), systemText.text);

		// the level goes on and changes
		door.SetActive(false);
		jovita.GetComponent<MindCon_Trg_JovitaSuicide>().weakMind = true;
		wayne.GetComponent<Combustion_Trg_Wayne>().health = 34f;
		gun.GetComponent<SpawnBullets>().allowShooting = true;
		AchievementsMgr.GetInstance().AdvanceAchievement("High five");
		guard.GetComponent<Confu_Trg_DelayedAlert>().allowMemoryErase = false;
		box.GetComponent<TelekinesisGravity>().gravityActivated = true;
		box.transform.position = new Vector3(3f, 4f, 0f);
		letter.GetComponent<Trigger_Inspect>().ChangeDescriptionToUsed();
		// an object that the save does not know, switched off since
		GameObject lamp = Make("Lamp", Vector3.zero);
		Savable(lamp, typeof(SavingInstance_Activation), "lamp");
		// Two frames let the lamp wake while active before it is switched off; the load is
		// expected to turn it back on even though its id is not in the file.
		EngineHost.Step(2);
		lamp.SetActive(false);

		bool loaded = false;
		// Subscribed before the load starts, so the flag records that the event fired.
		SavingManager.GetInstance().OnLoaded += () => loaded = true;
		LoadAndWait(path);

		Assert.True(loaded);
		Assert.True(door.activeSelf);
		Assert.False(jovita.GetComponent<MindCon_Trg_JovitaSuicide>().weakMind);
		// 100 is the health the object had when it was saved; the test only changed it to 34
		// afterwards.
		Assert.Equal(100f, wayne.GetComponent<Combustion_Trg_Wayne>().health);
		Assert.False(gun.GetComponent<SpawnBullets>().allowShooting);
		Assert.Equal(0, AchievementsMgr.GetInstance().GetByName("High five").progress);
		Assert.True(guard.GetComponent<Confu_Trg_DelayedAlert>().allowMemoryErase);
		Assert.False(box.GetComponent<TelekinesisGravity>().gravityActivated);
		Assert.Equal(new Vector3(1f, 2f, 0f), box.transform.position);
		Assert.False(letter.GetComponent<Trigger_Inspect>().itemused);
		Assert.Equal("ID0007", letter.GetComponent<TargetingItem>().targetDescription);
		Assert.True(lamp.activeSelf);
		Assert.Contains(LocalizationSys.GetWithKey("ID1195"), systemText.text);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Holds the key down for one frame, releases it and runs ten frames so the save or load that
	/// the key starts can complete.
	/// </summary>
	static void Press(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Frame();
		EngineHost.SetKey(key, false);
		EngineHost.Step(10);
		// file times are coarse; the newest save must be told apart
		System.Threading.Thread.Sleep(30);
	}

	/// <summary>
	/// Returns the data attribute of root/meta, the save's description, e.g. "3 - ID0007" for the
	/// level-start save.
	/// </summary>
	static string Stamp(string path)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(path);
		return ((XmlElement)doc.SelectSingleNode("root/meta")).GetAttribute("data");
	}

	[Fact]
	public void QuickSaveAndLoadAutosaveAndStateSaveUseTheirFiles()
	{
		BuildLevel();
		// Profile saves sit under saves/profile_0 in the test's data directory; the state save
		// sits one level up, in saves.
		string folder = Path.Combine(dataDir, "saves", "profile_0");

		// the setup's activation saves the level start
		SavingManager.GetInstance().SaveGame(true, setup, false);
		// The file name drops the space from the setup's save file name "Basement Day".
		Assert.Equal("3 - ID0007", Stamp(Path.Combine(folder, "level_BasementDay.sav")));
		// Waits so that the quick save's file time is later than that of the level-start save.
		System.Threading.Thread.Sleep(30);

		Press(KeyCode.F5);
		// A quick save extends the setup's stamp with the current date; the first one is numbered
		// 1.
		Assert.StartsWith("3 - ID0007 " + DateTime.Now.ToString("yyyy-MM-dd"), Stamp(Path.Combine(folder, "quicksave_1.sav")));
		door.SetActive(false);
		Press(KeyCode.F5);
		// A second quick save takes the next number and leaves the first file in place.
		Assert.True(File.Exists(Path.Combine(folder, "quicksave_2.sav")));

		// the quick load takes the newest save
		door.SetActive(true);
		Press(KeyCode.F9);
		// F9 loaded quicksave_2, which holds the door inactive, so the door is off again;
		// GetSavesList puts that newest file first.
		Assert.False(door.activeSelf);
		Assert.Equal(Path.Combine(folder, "quicksave_2.sav"), SaveFileMgr.GetSavesList()[0]);

		// leaving to the main menu keeps a state save, which Resume loads and then removes
		wayne.GetComponent<Combustion_Trg_Wayne>().health = 67f;
		// The call used when leaving to the main menu; it writes statesave.sav outside the profile
		// folder.
		SavingManager.GetInstance().SaveGame(false, null, true);
		string state = Path.Combine(dataDir, "saves", "statesave.sav");
		Assert.True(File.Exists(state));
		wayne.GetComponent<Combustion_Trg_Wayne>().health = 1f;
		// Resume is expected to load the state save, giving back health 67, and then delete the
		// file; ten frames let the load coroutine end.
		MenuMgr.GetInstance().cb_Resume();
		EngineHost.Step(10);
		Assert.Equal(67f, wayne.GetComponent<Combustion_Trg_Wayne>().health);
		Assert.False(File.Exists(state));
		Assert.False(loadScreen.activeSelf);
		// Three saves stay listed: the level start and the two quick saves.
		Assert.Equal(3, SaveFileMgr.GetSavesList().Length);
		Assert.Empty(errors);
	}

	[Fact]
	public void AGameOverGoesBackToTheNewestSave()
	{
		BuildLevel();
		Press(KeyCode.F5);
		wayne.GetComponent<Combustion_Trg_Wayne>().health = 1f;
		GameOverMgr.GetInstance().gameOverTriggered = true;
		// Health is dropped after the quick save and a game over is flagged; two frames show the
		// game-over UI.
		EngineHost.Step(2);
		Assert.True(GameOverMgr.GetInstance().gameOverUI.activeSelf);
		// no quick save meanwhile
		Press(KeyCode.F5);
		// Still one save: the F5 press during the game over wrote nothing.
		Assert.Single(SaveFileMgr.GetSavesList());

		// Runs half a second past the reload delay; the newest save is loaded, giving back health
		// 100, and the game-over flag, its UI and any open menu are cleared.
		EngineHost.Run(GameOverMgr.GetInstance().reloadDelay + 0.5f);
		Assert.Equal(100f, wayne.GetComponent<Combustion_Trg_Wayne>().health);
		Assert.False(GameOverMgr.GetInstance().gameOverTriggered);
		Assert.False(GameOverMgr.GetInstance().gameOverUI.activeSelf);
		Assert.False(MenuStacking.GetInstance().IsMenuOpen());
		Assert.Empty(errors);
	}

	[Fact]
	public void MissingFilesDuplicatedIdsAndOldSavesAreRecognised()
	{
		BuildLevel();
		// loaded as the pause menu's list does; the loading screen closes again
		MenuMgr.GetInstance().StartLoadingGame(Path.Combine(dataDir, "nothing.sav"));
		EngineHost.Step(10);
		// The failure text is compared as written, not through a localization key.
		Assert.Contains("Loading failed. File doesn't exist.", systemText.text);
		Assert.False(loadScreen.activeSelf);

		// a second door with the first one's id
		GameObject twin = Make("Twin door", Vector3.zero);
		Savable(twin, typeof(SavingInstance_Activation), "door");
		SavingManager.GetInstance().ReportIDconflicts();
		// Only the start and end of the warning are checked, so the text between them may vary.
		Assert.Contains(warnings, w => w.StartsWith("Duplicated id: ") && w.EndsWith(" door"));

		// a file with the door twice, whose first save is long past; its history goes on with the
		// next save
		string path = Path.Combine(dataDir, "old.sav");
		// A hand-written file: meta data with its own version and history, then two elements both
		// with the id door, the first saying inactive and the second active; each data value reads
		// name:type:value.
		File.WriteAllText(path, "<root><meta data=\"1 - ID0007\" version=\"v. 1\" history=\"[2020-01-02 1330]\" />"
			+ "<object id=\"door\" data=\"isActivated:System.Boolean:False\" /><object id=\"door\" data=\"isActivated:System.Boolean:True\" /></root>");
		LoadAndWait(path);
		// Both objects with the id door end inactive, so the first element read sets every object
		// with that id, and the duplicate is reported with a log line.
		Assert.False(door.activeSelf);
		Assert.False(twin.activeSelf);
		Assert.Contains("Savefile contains duplicated id:door", logs);
		Assert.Equal("[2020-01-02 1330]", SavingManager.GetInstance().GetSaveHistory());
		// CheckIfOldSave is private, so it is reached by reflection; it reports true for this
		// file's meta data.
		MethodInfo isOld = typeof(SavingManager).GetMethod("CheckIfOldSave", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True((bool)isOld.Invoke(SavingManager.GetInstance(), null));
		SavingManager.GetInstance().Save(path);
		// Saving again adds a new bracketed entry after the loaded history, separated by a comma
		// and a space.
		Assert.StartsWith("[2020-01-02 1330], [", SavingManager.GetInstance().GetSaveHistory());
		// The save still counts as old after it was written again, since its history keeps the
		// first entry.
		Assert.True((bool)isOld.Invoke(SavingManager.GetInstance(), null));
		Assert.Empty(errors);
	}
}
