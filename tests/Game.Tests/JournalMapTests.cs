/*
 * Builds journal, map, statistics and teddy-option scenes out of bare GameObjects, runs them
 * through EngineHost frame steps, key presses and trigger firing, and asserts on the active
 * states, texts and stored values the game code leaves behind. Small builders create each
 * component and fill in the fields that the journal, map and menu code read. Each test that opens
 * a UI calls MakeManagers first, so the Journal key binding, the menu stacking and the message
 * host its assertions depend on already exist.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit runs the tests of one named collection one after another; these create scene objects and
/// read PlayerPrefs and files through static hosts such as EngineHost.
/// </summary>
[Collection("World")]
public class JournalMapTests : WorldTest
{
	/// <summary>
	/// Adds a fresh T on a new named object under parent; with a null parent the object stays at
	/// the scene root.
	/// </summary>
	static T UI<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A localized line of two elements, a variable then the fixed suffix, so a variable of 50 with
	/// suffix "%" reads "50%" as the first test expects; the Text sits on the same object because
	/// the tests read it with GetComponent.
	/// </summary>
	static uiLocLine LocLine(string name, Transform parent, string suffix)
	{
		uiLocLine line = UI<uiLocLine>(name, parent);
		line.gameObject.AddComponent<Text>();
		line.allowDisable = false;
		line.elements = new uiLocLine.Element[] {
			new uiLocLine.Element() { type = uiLocLine.Element.ElmType.Var },
			new uiLocLine.Element() { type = uiLocLine.Element.ElmType.Direct, value = suffix } };
		return line;
	}

	/// <summary>The managers the journal's scene holds, with the Journal key on J.</summary>
	static void MakeManagers()
	{
		Make("EventSystem", Vector3.zero, typeof(EventSystem));
		Make("MenuStacking", Vector3.zero, typeof(MenuStacking));
		InputManager input = Make("InputManager", Vector3.zero, typeof(InputManager)).GetComponent<InputManager>();
		// bcode holds one code per input column; the second column is None, so only the J key
		// fires Journal.
		input.buttonList.Add(new CustomButton() { name = "Journal", bcode = new KeyCode[] { KeyCode.J, KeyCode.None } });
		input.buttonList.Add(new CustomButton() { name = "Move Right", bcode = new KeyCode[] { KeyCode.RightArrow, KeyCode.None } });
		MessageMgr msg = Make("MessageMgr", Vector3.zero, typeof(MessageMgr)).GetComponent<MessageMgr>();
		// The fullscreen message host is an empty, inactive object.
		msg.msgHostFullscreen = new GameObject("FullscreenMessage").transform;
		msg.msgHostFullscreen.gameObject.SetActive(false);
		Make("FMV", Vector3.zero, typeof(FullMotionVideo));
	}

	/// <summary>A journal in chapter 1 (three hints, one shown) with the given chores.</summary>
	static JournalMgr MakeJournal(params JournalMgr.Chore[] chores)
	{
		JournalMgr j = Make("Journal", Vector3.zero, typeof(JournalMgr)).GetComponent<JournalMgr>();
		JournalMgr.uiHook h = j.hook;
		h.journalUI = new GameObject("JournalUI");
		// The journal UI starts hidden, and the first test checks that it stays hidden until J is
		// pressed.
		h.journalUI.SetActive(false);
		Transform ui = h.journalUI.transform;
		h.mainPage = new GameObject("MainPage");
		h.mainPage.transform.SetParent(ui);
		h.killPage = new GameObject("KillPage");
		h.killPage.transform.SetParent(ui);
		Transform main = h.mainPage.transform, kill = h.killPage.transform;
		h.oldLines = UI<Text>("OldLines", main);
		h.chapterIndex = LocLine("ChapterIndex", ui, string.Empty);
		h.behaviorPercent = LocLine("BehaviorPercent", ui, "%");
		h.date = UI<Text>("Date", ui);
		h.chapterName = UI<Text>("ChapterName", ui);
		// Three hint slots, one per hint of the second kill page, which is the page the journal
		// shows in chapter 1.
		h.killHints = new Text[] { UI<Text>("Hint0", kill), UI<Text>("Hint1", kill), UI<Text>("Hint2", kill) };
		h.killPageLinks = new Button[10];
		for (int i = 0; i < h.killPageLinks.Length; i++)
			h.killPageLinks[i] = UI<Button>("Tab" + i, main);
		// Chore texts and tick icons share indices with the chores array.
		h.choreTexts = new Text[chores.Length];
		h.choreCompleteIcons = new Image[chores.Length];
		for (int i = 0; i < chores.Length; i++)
		{
			h.choreTexts[i] = UI<Text>("Chore" + i, main);
			// Seeded as "Chore " plus the name; the first test expects this text to be emptied
			// while the chore is unfinished and to come back once the chore is done.
			h.choreTexts[i].text = "Chore " + chores[i].choreName;
			h.choreCompleteIcons[i] = UI<Image>("ChoreTick" + i, main);
		}
		h.riddleText = UI<Text>("Riddle", main);
		h.behStatus = UI<Text>("BehStatus", main);
		h.behPcent = UI<Text>("BehPcent", main);
		// With no parent, the notification icon and the open buttons sit outside journalUI, so
		// they stay active while the journal is hidden.
		h.notificationIcon = UI<Image>("Notification", null);
		h.killPageCloseBtn = UI<Button>("KillPageClose", kill);
		h.speechLogObject = UI<Button>("SpeechLog", main);
		h.journalOpenButton = UI<Button>("JournalButton", null);
		h.mapOpenButton = UI<Button>("MapButton", null);
		// currentChapter 1 selects the second page (zero-based), which the UI shows as chapter
		// "2"; each page starts with one visible hint.
		j.killPages = new JournalMgr.KillPage[] {
			new JournalMgr.KillPage() { hints = new string[] { "HINT_A0" }, hintsVisible = 1 },
			new JournalMgr.KillPage() { hints = new string[] { "HINT_B0", "HINT_B1", "HINT_B2" }, hintsVisible = 1, riddle = "RIDDLE_B" } };
		j.currentChapter = 1;
		j.currentMission = "MISSION_2";
		j.currentDate = string.Empty;
		j.chores = chores;
		j.stats = new JournalMgr.Statistics();
		return j;
	}

	/// <summary>
	/// Holds the key for exactly one frame and releases it for one, so a single button-down is
	/// seen.
	/// </summary>
	static void PressKey(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Step(1);
		EngineHost.SetKey(key, false);
		EngineHost.Step(1);
	}

	[Fact]
	public void JournalShowsNewHintsChoresAndSpokenLines()
	{
		MakeManagers();
		JournalMgr j = MakeJournal(new JournalMgr.Chore() { choreName = "Brush teeth", progressGain = 50, thanksLine = string.Empty });
		Trigger_ToothbrushChore brushing = Make("Sink", Vector3.zero, typeof(Trigger_ToothbrushChore)).GetComponent<Trigger_ToothbrushChore>();
		// Two frames let Awake and Start run before the first assertion.
		EngineHost.Step(2);
		Assert.False(j.hook.journalUI.activeSelf);

		// Talking about the chore starts it; a clue advances the chapter's hints.
		j.StartChore(0);
		// Advancing the current chapter is expected to reveal the second hint of page B.
		j.AdvanceJournal(j.currentChapter);
		j.RegisterLine("Wayne: ", "LINE_1", string.Empty);
		j.RegisterLine("Susan: ", "LINE_2", string.Empty);
		// A new hint and new lines raise the notification icon, and opening the journal clears it.
		Assert.True(j.hook.notificationIcon.gameObject.activeSelf);

		PressKey(KeyCode.J);
		EngineHost.Step(5);
		Assert.True(j.hook.journalUI.activeSelf);
		Assert.True(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.Journal));
		Assert.False(j.hook.notificationIcon.gameObject.activeSelf);
		// With a new hint, the journal opens on the kill page.
		Assert.True(j.hook.killPage.activeSelf);
		Assert.Equal("2", j.hook.chapterIndex.GetComponent<Text>().text);
		Assert.Equal(LocalizationSys.GetWithKey("HINT_B0"), j.hook.killHints[0].text);
		Assert.NotNull(j.hook.killHints[1].GetComponent<JournalEntryHighlighter>());
		Assert.Equal(string.Empty, j.hook.choreTexts[0].text);
		// Spoken lines are listed newest first, separated by a blank line.
		Assert.Equal("Susan: " + LocalizationSys.GetWithKey("LINE_2") + "\n\nWayne: " + LocalizationSys.GetWithKey("LINE_1"), j.hook.oldLines.text);

		// The new lines are typed back in, then their highlighters go.
		EngineHost.Step(2);
		// After two more frames the new hint is only partly typed; three more seconds finish it
		// and remove its highlighter.
		string typing = j.hook.killHints[1].text;
		Assert.True(typing.Length > 0 && typing.Length < LocalizationSys.GetWithKey("HINT_B1").Length);
		EngineHost.Run(3f);
		Assert.Equal(LocalizationSys.GetWithKey("HINT_B1"), j.hook.killHints[1].text);
		Assert.Null(j.hook.killHints[1].GetComponent<JournalEntryHighlighter>());
		Assert.Equal(string.Empty, j.hook.killHints[2].text);

		PressKey(KeyCode.Escape);
		Assert.False(j.hook.journalUI.activeSelf);
		Assert.False(MenuStacking.GetInstance().IsMenuOpen());

		// The chore done: on the main page its line is typed in and its tick blinks a while; the
		// percentage moves.
		TriggerHandler.FireTrigger(brushing.gameObject, "OnTrigger");
		Assert.True(j.chores[0].finished);
		PressKey(KeyCode.J);
		EngineHost.Step(5);
		Image tick = j.hook.choreCompleteIcons[0];
		Assert.True(j.hook.mainPage.activeSelf);
		Assert.True(j.hook.choreTexts[0].gameObject.activeSelf);
		Assert.True(tick.gameObject.activeSelf);
		Assert.NotNull(tick.GetComponent<ChoreTickmarkHighlighter>());
		Assert.Equal("50%", j.hook.behaviorPercent.GetComponent<Text>().text);
		// At 0.3 s the tick is in the hidden phase of its blink; two seconds later it is shown for
		// good and its highlighter is gone.
		EngineHost.Run(0.3f);
		Assert.False(tick.enabled);
		EngineHost.Run(2f);
		Assert.True(tick.enabled);
		Assert.Null(tick.GetComponent<ChoreTickmarkHighlighter>());
		Assert.Equal("Chore Brush teeth", j.hook.choreTexts[0].text);
		PressKey(KeyCode.J);
		Assert.False(j.hook.journalUI.activeSelf);
	}

	[Fact]
	public void StatisticsCountedInPlayShowAndChoresGrantTheirAchievement()
	{
		// English is loaded so the statistics labels below match.
		TargetingTests.LoadEnglish();
		MakeManagers();
		Make("AchievementStorage", Vector3.zero, typeof(AchievementLocalStorageSys));
		AchievementsMgr achievements = Make("Achievements", Vector3.zero, typeof(AchievementsMgr)).GetComponent<AchievementsMgr>();
		GameObject popup = Make("AchievementPopup", Vector3.zero, typeof(TimedDisable));
		popup.SetActive(false);
		achievements.achTxt = UI<Text>("AchievementName", popup.transform);
		// Three chores worth 100 each, so finishing all three reaches the 300 that the achievement
		// assertion checks.
		JournalMgr.Chore[] chores = new JournalMgr.Chore[3];
		for (int i = 0; i < chores.Length; i++)
			chores[i] = new JournalMgr.Chore() { choreName = "Chore" + i, progressGain = 100, thanksLine = string.Empty };
		JournalMgr j = MakeJournal(chores);
		GameObject player = TargetingTests.MakePlayer(Vector3.zero);
		EngineHost.Step(2);

		// Holding right for two seconds is expected to log more than 5 m in the journal's on-foot
		// distance.
		EngineHost.SetKey(KeyCode.RightArrow, true);
		EngineHost.Run(2f);
		EngineHost.SetKey(KeyCode.RightArrow, false);
		Assert.True(player.transform.position.x > 1f);
		float walked = j.stats.distanceTravelledOnFoot;
		Assert.True(walked > 5f);
		new inv_item_ChargedCamera().Use(player);

		// The statistics page of the menu.
		GameObject menuObj = new GameObject("Menu");
		menuObj.SetActive(false);
		MenuMgr menu = menuObj.AddComponent<MenuMgr>();
		// Reflection gives every public Transform field named uiSubmenu*, and uiMainButtonGroup,
		// an object of its own, so none of them is null when cb_Stats runs.
		foreach (System.Reflection.FieldInfo f in typeof(MenuMgr).GetFields())
			if (f.FieldType == typeof(Transform) && (f.Name.StartsWith("uiSubmenu") || f.Name == "uiMainButtonGroup"))
				f.SetValue(menu, new GameObject(f.Name).transform);
		menu.mm_top_luciusTitleImg = new GameObject("Title");
		menu.statsUIcntHook = UI<Text>("StatsText", menu.uiSubmenuStats);
		menu.statsUIcloseBtnHook = UI<Button>("StatsClose", null);
		menu.cb_Stats();
		Assert.True(menu.uiSubmenuStats.gameObject.activeSelf);
		// The page shows the distance rounded to whole metres.
		Assert.StartsWith("Distance walked: " + Mathf.Round(walked) + "m", menu.statsUIcntHook.text);
		Assert.Contains("\nPhotos taken: 1\n", menu.statsUIcntHook.text);

		// Each chore done is worth 100; at 300 the helper achievement is granted, shown and stored.
		Assert.Equal(0, PlayerPrefs.GetInt("achievement_Mommy's little helper", 0));
		for (int i = 0; i < chores.Length; i++)
		{
			Trigger_ToothbrushChore t = Make("ChoreSpot" + i, Vector3.zero, typeof(Trigger_ToothbrushChore)).GetComponent<Trigger_ToothbrushChore>();
			t.choreNam = "Chore" + i;
			// The chores were never started, so each spot is allowed to complete its chore anyway;
			// choreNam matches it to the chore of that name.
			t.allowCompletionWithoutChoreStart = true;
			TriggerHandler.FireTrigger(t.gameObject, "OnTrigger");
		}
		Assert.Equal(300, j.choreProgress);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_Mommy's little helper", 0));
		Assert.True(popup.activeSelf);
		Assert.Equal("Mommy's little helper", achievements.achTxt.text);

		// The statistics are written to the achievements file as the journal goes.
		EngineHost.Run(10.5f);
		string stored = File.ReadAllText(Path.Combine(dataDir, "achievements.txt"));
		Assert.Contains("distanceFoot=" + (int)walked, stored);
	}

	[Fact]
	public void OpenMapShowsThePlayersAndTheVictimsRoomsOnTheFloorShown()
	{
		MakeManagers();
		Make("Main Camera", new Vector3(0f, 0f, -10f), typeof(Camera)).tag = "MainCamera";
		// The player at (1, 1) stands in the kitchen, which spans x 0 to 4.
		GameObject player = TargetingTests.MakePlayer(new Vector3(1f, 1f, 0f));

		// Floor1 has three rooms side by side, each 4 wide; Floor2 one.
		StaticRoomBinding rooms = Make("Rooms", Vector3.zero, typeof(StaticRoomBinding)).GetComponent<StaticRoomBinding>();
		GameObject floor1 = new GameObject("Floor1"), floor2 = new GameObject("Floor2");
		floor1.transform.SetParent(rooms.transform);
		floor2.transform.SetParent(rooms.transform);
		GameObject kitchen = Room("Kitchen", floor1, 0f), hall = Room("Hall", floor1, 4f), study = Room("Study", floor1, 8f);
		Room("Bedroom", floor2, 0f);
		// The room binding decides which rooms are active from the player's position.
		rooms.activateByObject = player.transform;
		rooms.ChangeFloor("Floor1", false);

		// The victim at x = 9 stands in the study (x 8 to 12) and inside the desk section (x 8 to
		// 10).
		GameObject victim = Make("Victim", new Vector3(9f, 1f, 0f), typeof(Route));
		victim.GetComponent<Route>().currentFloor = floor1;
		Make("Setup", Vector3.zero, typeof(SetupActivation_Configurator)).GetComponent<SetupActivation_Configurator>().victimObject = victim.transform;

		MapMgr map = Make("Map", Vector3.zero, typeof(MapMgr)).GetComponent<MapMgr>();
		map.mapUI = new GameObject("MapUI");
		map.mapUI.SetActive(false);
		GameObject plan1 = new GameObject("Plan1"), plan2 = new GameObject("Plan2");
		plan1.transform.SetParent(map.mapUI.transform);
		plan2.transform.SetParent(map.mapUI.transform);
		map.floorPlans = new MapMgr.FloorPlan[] {
			new MapMgr.FloorPlan() { floorName = "Floor1", plan = plan1 },
			new MapMgr.FloorPlan() { floorName = "Floor2", plan = plan2 } };
		uiMapHighlightObject kitchenMark = Marker(kitchen, plan1), hallMark = Marker(hall, plan1), studyMark = Marker(study, plan1);
		// Sections are children of the study's marker; only the one holding the victim is expected
		// to show.
		MapSectionContainer desk = Section(studyMark, 8f), closet = Section(studyMark, 10f);
		Trigger_OpenMap open = Make("MapButton", Vector3.zero, typeof(Trigger_OpenMap)).GetComponent<Trigger_OpenMap>();
		EngineHost.Step(2);
		Assert.True(kitchen.activeSelf);

		// Opening the map shows the plan for the visible floor, colours the player's room and the
		// victim's room, and hides the marker of the room nobody is in.
		TriggerHandler.FireTrigger(open.gameObject, "OnTrigger");
		Assert.True(map.mapUI.activeSelf);
		Assert.Equal("Floor1", map.VisibleFloor);
		Assert.True(plan1.activeSelf);
		Assert.False(plan2.activeSelf);
		Assert.True(kitchenMark.gameObject.activeSelf);
		Assert.Equal(map.playerColor, kitchenMark.GetComponent<Image>().color);
		Assert.False(hallMark.gameObject.activeSelf);
		Assert.True(studyMark.gameObject.activeSelf);
		Assert.Equal(map.targetColor, studyMark.GetComponent<Image>().color);
		Assert.True(desk.gameObject.activeSelf);
		Assert.False(closet.gameObject.activeSelf);
		// The menu stack is expected to report the map as open only after one more frame.
		EngineHost.Step(1);
		Assert.True(MenuStacking.GetInstance().IsMenuOpen());

		PressKey(KeyCode.Escape);
		Assert.False(map.mapUI.activeSelf);
		Assert.False(MenuStacking.GetInstance().IsMenuOpen());
	}

	/// <summary>
	/// A room is one activation box 4 wide starting at x, spanning y 0 to 4.
	/// </summary>
	static GameObject Room(string name, GameObject floor, float x)
	{
		ActivationTrigger room = UI<ActivationTrigger>(name, floor.transform);
		room.triggers = new ActivationTrigger.ActTrigger[] { new ActivationTrigger.ActTrigger() { min = new Vector3(x, 4f, 0f), max = new Vector3(x + 4f, 0f, 0f) } };
		return room.gameObject;
	}

	/// <summary>
	/// The Image on the marker carries the player or target colour that the map test asserts.
	/// </summary>
	static uiMapHighlightObject Marker(GameObject room, GameObject plan)
	{
		uiMapHighlightObject mark = UI<uiMapHighlightObject>(room.name + "Mark", plan.transform);
		mark.gameObject.AddComponent<Image>();
		mark.targetRoom = room;
		return mark;
	}

	/// <summary>
	/// A section 2 wide starting at x, placed under its room's marker.
	/// </summary>
	static MapSectionContainer Section(uiMapHighlightObject mark, float x)
	{
		MapSectionContainer section = UI<MapSectionContainer>("Section" + x, mark.transform);
		section.area = section.gameObject.AddComponent<Area_Base>();
		section.area.areas = new Area_Base.SingularArea[] { new Area_Base.SingularArea() { min = new Vector3(x, 4f, 0f), max = new Vector3(x + 2f, 0f, 0f) } };
		return section;
	}

	[Fact]
	public void TeddyBearOptionShowsAndHidesTheirGlowAndLevelSwitch()
	{
		TeddyFlag bear = Bear("Teddy");
		TeddyFlag hidden = Bear("TeddyInAnotherRoom");
		// The second bear is inactive, yet the assertions below expect its glow and level switch
		// to follow the option too.
		hidden.gameObject.SetActive(false);
		Make("Rooms", Vector3.zero, typeof(StaticRoomBinding));
		EngineHost.Step(1);
		Assert.True(bear.glow.activeSelf && bear.levelSwitch.activeSelf);
		Assert.True(hidden.glow.activeSelf && hidden.levelSwitch.activeSelf);

		// An options container with set_teddys false, applied, hides the glow and the level switch
		// of both bears.
		new MenuMgr.OptionsDataContainer() { set_teddys = false }.Apply(false);
		Assert.False(bear.glow.activeSelf || bear.levelSwitch.activeSelf);
		Assert.False(hidden.glow.activeSelf || hidden.levelSwitch.activeSelf);

		MenuMgr.OptionsDataContainer options = new MenuMgr.OptionsDataContainer();
		// Retrieve reads the stored options, under which the bears are expected to be shown again.
		options.Retrieve();
		options.Apply(false);
		Assert.True(bear.glow.activeSelf && bear.levelSwitch.activeSelf);
		Assert.True(hidden.glow.activeSelf);
	}

	/// <summary>
	/// Glow and level switch start inactive, so the first assertion shows that something turned
	/// them on.
	/// </summary>
	static TeddyFlag Bear(string name)
	{
		TeddyFlag bear = Make(name, Vector3.zero, typeof(TeddyFlag)).GetComponent<TeddyFlag>();
		bear.glow = new GameObject("Glow");
		bear.glow.transform.SetParent(bear.transform);
		bear.glow.SetActive(false);
		bear.levelSwitch = new GameObject("LevelSwitch");
		bear.levelSwitch.transform.SetParent(bear.transform);
		bear.levelSwitch.SetActive(false);
		return bear;
	}
}
