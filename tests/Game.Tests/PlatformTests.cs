using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using PlayFab;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// Issue 10: achievements, analytics and the cloud profile screen over the platform stand-ins.
/// The stand-ins keep what they were sent in static lists that a world reset leaves alone, so
/// each test starts them afresh.
/// </summary>
[Collection("World")]
public class PlatformTests : WorldTest
{
	public PlatformTests()
	{
		PlayGamesPlatform.Achievements.Clear();
		UniversalAnalytics.Hits.Clear();
		// Cleared so that the analytics tests prove GoogleAnalyticsMgr set the app name during the
		// current test, not an earlier one.
		UniversalAnalytics.appName = null;
		Analytics.Hits.Clear();
		LocalTitle.Reset();
		PlayFabManager.errorMsg = null;
		// The chained assignment sets all three ready flags to false in one statement.
		PlayFabManager.dataReady = PlayFabManager.inventoryReady = PlayFabManager.characterReady = false;
	}

	/// <summary>Runs the body with the sign-in stand-ins' local user set, then puts the setting back.</summary>
	static void AsUser(string user, Action body)
	{
		// The previous value, which may be null, is kept so that the finally block restores
		// exactly what was there, even when the body throws an assertion failure.
		string old = Environment.GetEnvironmentVariable("GAME_LOCAL_USER");
		Environment.SetEnvironmentVariable("GAME_LOCAL_USER", user);
		try { body(); }
		finally { Environment.SetEnvironmentVariable("GAME_LOCAL_USER", old); }
	}

	/// <summary>The achievements manager with its dialog (a name under a timed panel) and the Play sign-in.</summary>
	static AchievementsMgr MakeAchievements(out GameObject dialog, out Text label)
	{
		AchievementsMgr mgr = null;
		GameObject d = null;
		Text l = null;
		// The objects are created inside Build so the host starts them together. A lambda cannot
		// assign out parameters, so locals are captured here and copied out after the build.
		EngineHost.Build(() =>
		{
			Make("GooglePlay", Vector3.zero, typeof(GooglePlayInit));
			d = UI("AchievementDialog", null, typeof(Image), typeof(TimedDisable));
			l = UI("Name", d, typeof(Text)).GetComponent<Text>();
			// The dialog starts hidden, so a later activeSelf of true can only come from an
			// achievement being reached.
			d.SetActive(false);
			GameObject go = Make("Achievements", Vector3.zero, typeof(AchievementsMgr), typeof(SavingInstance_Achievements));
			// This id is what the save test later finds in the save file as id="achievements".
			go.GetComponent<SavingInstance_Achievements>().unique_id = "achievements";
			mgr = go.GetComponent<AchievementsMgr>();
			mgr.achTxt = l;
		});
		// One frame lets the built objects start; the tests read GooglePlayInit.initialized right
		// after this returns.
		EngineHost.Frame();
		dialog = d;
		label = l;
		return mgr;
	}

	[Fact]
	public void AnAchievementReachedIsStoredShownForAWhileAndReportedToGooglePlay()
	{
		AchievementsMgr mgr = MakeAchievements(out GameObject dialog, out Text label);
		Assert.True(GooglePlayInit.initialized);

		// A first advance is expected to store 1 under "achievement_" plus the name, show the
		// dialog with that name, and report exactly one completed Play achievement.
		mgr.AdvanceAchievement("First blood");
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_First blood", 0));
		Assert.True(dialog.activeSelf);
		Assert.Equal("First blood", label.text);
		PlayGamesAchievement play = Assert.Single(PlayGamesPlatform.Achievements);
		Assert.Equal("PLAY_ID_KILL_1", play.id);
		Assert.True(play.completed);

		// The dialog is still up at 4.9 s and gone by 5.1 s, so the timed panel's hide must land
		// between these two points.
		EngineHost.Run(4.9f);
		Assert.True(dialog.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(dialog.activeSelf);

		// Only Steam's branch clears achievements, and Steam does not run here: it stays.
		mgr.ClearAchievements();
		Assert.True(mgr.GetByName("First blood").isDone);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_First blood", 0));
	}

	[Fact]
	public void WithoutSignInOrAPlayIdAnAchievementStaysLocalAndEmptyAdvancesChangeNothing()
	{
		AchievementsMgr mgr = null;
		GameObject dialog = null;
		// A local user of a single space leaves the sign-in uninitialised, so the advance below
		// can only be kept on the device.
		AsUser(" ", () => mgr = MakeAchievements(out dialog, out _));
		Assert.False(GooglePlayInit.initialized);

		mgr.AdvanceAchievement("Double murder");
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_Double murder", 0));
		Assert.Empty(PlayGamesPlatform.Achievements);

		// Signed in, an achievement without a Play id is still only kept on the device.
		mgr = MakeAchievements(out dialog, out _);
		Assert.True(GooglePlayInit.initialized);
		mgr.AdvanceAchievement("Mindtwister");
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_Mindtwister", 0));
		Assert.Empty(PlayGamesPlatform.Achievements);

		// The dialog is hidden by hand so the checks below show that neither a zero advance nor
		// the other name brings it back or reaches Play.
		dialog.SetActive(false);
		// Advancing by 0 is expected to leave both the in-memory progress and the stored value at
		// 0.
		mgr.AdvanceAchievement("Jedi", 0);
		mgr.AdvanceAchievement("Devil's assasin.");
		Assert.Equal(0, mgr.GetByName("Jedi").progress);
		Assert.Equal(0, PlayerPrefs.GetInt("achievement_Jedi", 0));
		Assert.False(dialog.activeSelf);
		Assert.Empty(PlayGamesPlatform.Achievements);
	}

	[Fact]
	public void AchievementProgressIsCarriedThroughASaveAndItsLoad()
	{
		AchievementsMgr mgr = MakeAchievements(out _, out _);
		// The saving manager needs the following frame to start before Save and Load are used.
		SavingManager saving = Make("Saving", Vector3.zero, typeof(SavingManager)).GetComponent<SavingManager>();
		EngineHost.Frame();
		mgr.AdvanceAchievement("First blood");
		string file = SaveFileMgr.GetQuicksaveFilename();
		saving.Save(file);
		Assert.Contains("id=\"achievements\"", File.ReadAllText(file));

		// After the save, First blood reaches 2 and Double murder 1; the load must undo both.
		mgr.AdvanceAchievement("Double murder");
		mgr.AdvanceAchievement("First blood");
		Assert.Equal(2, mgr.GetByName("First blood").progress);

		// Load is a coroutine, so it is started on the manager and six steps let it finish.
		// Afterwards First blood is back to 1 and Double murder to 0, its value when saved.
		saving.StartCoroutine(saving.Load(file));
		EngineHost.Step(6);
		Assert.Equal(1, mgr.GetByName("First blood").progress);
		Assert.Equal(0, mgr.GetByName("Double murder").progress);
	}

	/// <summary>The intro's analytics question, answered with the toggle.</summary>
	static void AnswerAnalyticsQuestion(bool allow)
	{
		GameObject intro = new GameObject("Intro");
		// Created inactive, so IntroMgr's Awake does not run when it is added; only
		// ApplyAnalyticsSetting is exercised.
		intro.SetActive(false);
		IntroMgr mgr = intro.AddComponent<IntroMgr>();
		mgr.analyticsPanel = UI("AnalyticsPanel", null);
		// The answer is given through the Allow toggle under the panel, and ApplyAnalyticsSetting
		// is called only once the toggle is set.
		UI("Allow", mgr.analyticsPanel, typeof(Toggle)).GetComponent<Toggle>().isOn = allow;
		mgr.ApplyAnalyticsSetting();
	}

	/// <summary>The main menu as the menu scene holds it: with the input mapping and the languages.</summary>
	static MenuMgr MakeMenu()
	{
		MenuMgr menu = null;
		EngineHost.Build(() =>
		{
			// The localization and the input mapping are set up before MenuMgr is added to the
			// same object.
			NpcScene.Localization();
			GameObject go = new GameObject("MenuMgr");
			NpcScene.Input(go);
			menu = go.AddComponent<MenuMgr>();
			menu.uiRoot = new GameObject("MenuRoot");
		});
		return menu;
	}

	/// <summary>A level's setups, journal, achievement file and credits, as the game scenes hold them.</summary>
	static void MakeLevel(out SetupManager setups, out CreditsMgr credits, out Trigger_SendGameFinishAnalytics finish)
	{
		SetupManager s = null;
		CreditsMgr c = null;
		Trigger_SendGameFinishAnalytics f = null;
		// The menu scene is registered so that the credits' return level can actually be loaded;
		// tests later assert it became the active scene.
		EngineHost.AddScene("0_menu", () => { });
		EngineHost.Build(() =>
		{
			s = Make("Setups", Vector3.zero, typeof(SetupManager)).GetComponent<SetupManager>();
			Make("Setup001", Vector3.zero).transform.SetParent(s.transform);
			Make("Setup002", Vector3.zero).transform.SetParent(s.transform);
			// Only Setup001 starts active, which gives the tick/Setup001 event; Setup002 is turned
			// on later by ActivateSetup.
			s.transform.GetChild(1).gameObject.SetActive(false);
			Make("AchievementStorage", Vector3.zero, typeof(AchievementLocalStorageSys));
			GameObject journal = new GameObject("Journal");
			// The journal is kept inactive while its stats are assigned and the component
			// disabled. Awake then sees the stats on activation, but no per-frame update runs.
			journal.SetActive(false);
			JournalMgr j = journal.AddComponent<JournalMgr>();
			j.stats = new JournalMgr.Statistics();
			j.enabled = false;
			journal.SetActive(true);
			c = Make("Credits", Vector3.zero, typeof(CreditsMgr)).GetComponent<CreditsMgr>();
			c.returnLevel = "0_menu";
			f = Make("GameEnd", Vector3.zero, typeof(Trigger_SendGameFinishAnalytics)).GetComponent<Trigger_SendGameFinishAnalytics>();
		});
		setups = s;
		credits = c;
		finish = f;
	}

	static string[] Events()
	{
		// Keeps only hits of type "event" and joins category and action. A hit with category Game
		// and action Lifetime becomes "Game/Lifetime", the form every Events assertion uses.
		return UniversalAnalytics.Hits.Where(h => h.type == "event").Select(h => h.category + "/" + h.action).ToArray();
	}

	[Fact]
	public void WithThePlayersConsentTheGamesEventsReachAnalyticsUnderTheNormalGroup()
	{
		AnswerAnalyticsQuestion(true);
		// The joystick named Gamepad is what later shows up as the gamepad_is_connected/Gamepad
		// event.
		EngineHost.SetJoystickNames("Gamepad");
		GoogleAnalyticsMgr analytics = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("Analytics");
			analytics = go.AddComponent<GoogleAnalyticsMgr>();
			analytics.gameName = "Lucius";
			Make("AnalyticsData", Vector3.zero, typeof(SetAnalyticsInitialData));
		});
		Assert.Equal("Lucius", UniversalAnalytics.appName);
		Assert.StartsWith("android", UniversalAnalytics.appVersion);
		Assert.Equal(new[] { "Game/Lifetime", "gamepad_is_connected/Gamepad" }, Events());

		MakeMenu();
		MakeLevel(out SetupManager setups, out CreditsMgr credits, out Trigger_SendGameFinishAnalytics finish);
		EngineHost.Frame();
		// Exactly one hit is expected in the engine analytics list, the user gender line.
		Assert.Equal(new[] { "userGender Male" }, Analytics.Hits.ToArray());
		Assert.Contains("settings_sfx_allowed/True", Events());
		Assert.Contains("tick/Setup001", Events());

		setups.ActivateSetup("Setup002");
		Assert.Contains("level_swap/Setup002", Events());
		// The Steam_inited event is only asserted after a further second of run time has passed.
		EngineHost.Run(1f);
		Assert.Contains("Steam_inited/False", Events());

		finish.OnTrigger();
		Assert.Contains("stats/travel_on_foot", Events());
		Assert.Contains("Game/finished", Events());
		Assert.Contains("GameFinishes/finish_0", Events());
		Assert.Equal(1, AchievementLocalStorageSys.GetInstance().GetCountUses("game_ends"));

		credits.Skip();
		// Two steps let the skip's scene change to 0_menu complete.
		EngineHost.Step(2);
		Assert.Contains("credits/credits_skipped", Events());
		Assert.Equal("0_menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WhenThePlayerDeclinesNoEventIsSentAndTheGameGoesOnTheSame()
	{
		AnswerAnalyticsQuestion(false);
		MakeMenu();
		EngineHost.Frame();
		EngineHost.Build(() => new GameObject("Analytics").AddComponent<GoogleAnalyticsMgr>().gameName = "Lucius");
		Assert.Equal("Lucius", UniversalAnalytics.appName);
		MakeLevel(out SetupManager setups, out CreditsMgr credits, out Trigger_SendGameFinishAnalytics finish);
		EngineHost.Frame();

		setups.ActivateSetup("Setup002");
		Assert.True(setups.transform.Find("Setup002").gameObject.activeSelf);
		finish.OnTrigger();
		credits.Skip();
		// One and a half seconds covers the credits' return to the menu.
		EngineHost.Run(1.5f);
		Assert.Equal("0_menu", SceneManager.GetActiveScene().name);
		Assert.Empty(Events());
		// With consent declined, no achievements.txt file is written to the data folder, even
		// though the game end was triggered.
		Assert.False(File.Exists(Path.Combine(dataDir, "achievements.txt")));

		// Saving the options keeps the answer.
		MenuMgr.OptionsDataContainer options = new MenuMgr.OptionsDataContainer();
		options.Retrieve();
		options.Save();
		// The default of 1 means a missing key would fail this check, so the saved 0 must really
		// have been written.
		Assert.Equal(0, PlayerPrefs.GetInt("set_analytics", 1));
	}

	/// <summary>The cloud profile screen (build index 0) and the game after it.</summary>
	static Text LoadJumpScreen()
	{
		Text message = null;
		// The jump scene is added first, so it holds build index 0 and LoadScene(0) opens it;
		// 0_menu is the scene it should move on to.
		EngineHost.AddScene("jump", () =>
		{
			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			message = UI("Message", canvas, typeof(Text)).GetComponent<Text>();
			message.gameObject.SetActive(false);
			new GameObject("Jump").AddComponent<Jump>().errorMsg = message;
		});
		EngineHost.AddScene("0_menu", () => new GameObject("MainMenu"));
		SceneManager.LoadScene(0);
		EngineHost.Frame();
		return message;
	}

	[Fact]
	public void TheProfileScreenSignsInLoadsTheCloudProfileAndOpensTheGame()
	{
		// The cloud profile data is seeded before the screen loads, so the profile load has a
		// progress value to return.
		LocalTitle.SetUserData("player", "progress", "chapter3");
		LoadJumpScreen();
		EngineHost.Run(0.5f);

		Assert.Equal("0_menu", SceneManager.GetActiveScene().name);
		Assert.True(Jump.pfManager);
		Assert.Equal(0, Jump.pfManager.currency);
		Assert.Equal("chapter3", Jump.pfManager.GetDataValueForKey("progress"));
		// A key that is not in the profile is expected to read back as the text None.
		Assert.Equal("None", Jump.pfManager.GetDataValueForKey("unknown"));
		Assert.NotNull(LocalTitle.Find("player"));
	}

	[Fact]
	public void WithCurrencyTheScreenBuysTheTokenAndGrantsTheCharacterFirst()
	{
		// The token costs 1 of the 3 units of currency, leaving 2. The token is then spent on the
		// character grant, so the inventory ends empty with one character.
		LocalTitle.SetCatalogItem(PlayFabManager.CATALOG, "LuciusToken", PlayFabManager.CURRENCY, 1);
		LocalTitle.AddVirtualCurrency("player", PlayFabManager.CURRENCY, 3);
		LoadJumpScreen();
		EngineHost.Run(0.5f);

		Assert.Equal("0_menu", SceneManager.GetActiveScene().name);
		LocalTitle.Account account = LocalTitle.Find("player");
		Assert.Equal(2, account.VirtualCurrency[PlayFabManager.CURRENCY]);
		Assert.Empty(account.Inventory);
		Assert.Equal("Lucius", Assert.Single(account.Characters).CharacterName);
		Assert.Equal(2, Jump.pfManager.currency);
	}

	[Fact]
	public void APlayFabErrorShowsInTheMessageAndAFailedSignInKeepsWaiting()
	{
		// Currency but no token on sale: the purchase fails and the screen stays with the error.
		LocalTitle.AddVirtualCurrency("player", PlayFabManager.CURRENCY, 3);
		Text message = LoadJumpScreen();
		EngineHost.Run(1f);
		Assert.Equal("jump", SceneManager.GetActiveScene().name);
		Assert.True(message.gameObject.activeSelf);
		Assert.Equal("Item LuciusToken not found in catalog main", message.text);

		// A token that the character grant cannot spend: its error shows too, and the screen waits.
		EngineHost.Reset();
		LocalTitle.Reset();
		PlayFabManager.errorMsg = null;
		LocalTitle.SetUserData("player", "progress", "chapter3");
		// The token sits in the inventory under a catalog version other than the one the purchase
		// uses, and the character grant fails with this message.
		LocalTitle.Find("player").Inventory.Add(new PlayFab.ClientModels.ItemInstance { ItemId = "LuciusToken", CatalogVersion = "old" });
		message = LoadJumpScreen();
		EngineHost.Run(1f);
		Assert.Equal("jump", SceneManager.GetActiveScene().name);
		Assert.Equal("Item LuciusToken not owned", message.text);

		// No local user: Jump never signs in, and the screen waits, showing so after 2 s.
		EngineHost.Reset();
		PlayFabManager.errorMsg = null;
		AsUser(" ", () =>
		{
			message = LoadJumpScreen();
			// At 1 s the message is still hidden; by 2.5 s it must show the waiting text, so it
			// appears somewhere in between.
			EngineHost.Run(1f);
			Assert.False(message.gameObject.activeSelf);
			EngineHost.Run(1.5f);
		});
		Assert.Equal("jump", SceneManager.GetActiveScene().name);
		Assert.True(message.gameObject.activeSelf);
		Assert.StartsWith("Waiting for Jump", message.text);
		// No account is created for the blank user, since the screen never signed in.
		Assert.Null(LocalTitle.Find(" "));
	}
}
