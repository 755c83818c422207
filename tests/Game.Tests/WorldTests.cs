/*
 * Builds a small level in the engine host and checks what the game's scripts do with it. The level
 * has a camera carrying the night manager, the global managers, input bindings, a player, and two
 * floors of two rooms each, mirrored by name in an environment tree. Helper methods assemble the
 * scene pieces inside EngineHost.Build callbacks. Each test then drives the level by stepping
 * frames, holding keys and firing triggers, and asserts active flags, positions, playing clips,
 * save files and journal counts. Level must run first, because Item, Setup and Bag() read the
 * fields it fills. Every test ends by requiring that the scripts logged no error or exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// Issue 12: floors and rooms, chapter setups, day and night, the safe and the crosses, sound and
/// animation, in a level built as the game's scene joins them.
/// </summary>
[Collection("World")]
public class WorldTests : WorldTest
{
	/// <summary>
	/// Filled by Level and null before it runs. rooms holds the StaticRoomBinding with one child
	/// per floor and a grandchild per room. env mirrors those names under House. items holds
	/// persistent items grouped by floor and room. setups holds the chapter setups under the
	/// SetupManager.
	/// </summary>
	GameObject rooms, env, items, setups;
	Movement player;
	RTT_NightMgr night;
	Text fullscreenText;
	/// <summary>
	/// Collects logged errors and exceptions. Each test asserts this list is empty as its last
	/// step, so any error a script logs fails that test.
	/// </summary>
	readonly List<string> errors = new List<string>();

	/// <summary>Errors and exceptions logged by the scripts, as the console would show them.</summary>
	public WorldTests()
	{
		// Only Error and Exception entries are kept, and only their message text, not the stack.
		// Warnings and plain logs are ignored.
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
	}

	/// <summary>
	/// Builds the object through Make, then reparents it when a parent is given. SetParent keeps
	/// the world position by default, so position stays in world space under any parent. With a
	/// null parent the object stays at the scene root.
	/// </summary>
	internal static GameObject Child(string name, GameObject parent, Vector3 position, params Type[] components)
	{
		GameObject go = Make(name, position, components);
		if (parent) go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>A room of a floor: the strip from x0 to x1, ten units high.</summary>
	static GameObject Room(GameObject floor, string name, float x0, float x1)
	{
		// One activation box per room, spanning x0..x1 and y -5..5 with z fixed at 0. For example,
		// Kitchen (-5..0) contains the start at x = -2, and Hall (0..5) contains x = 3, which is
		// where the first test walks the player.
		GameObject room = Child(name, floor, Vector3.zero, typeof(ActivationTrigger));
		room.GetComponent<ActivationTrigger>().triggers = new[] { new ActivationTrigger.ActTrigger { min = new Vector3(x0, -5f, 0f), max = new Vector3(x1, 5f, 0f) } };
		return room;
	}

	/// <summary>
	/// What every level holds: the camera, the managers, the input bindings and the player.
	/// Floor1 has a kitchen and a hall, Floor2 a stairwell and an attic, each mirrored by name in
	/// the dynamic environment.
	/// </summary>
	void Level(Vector3 playerAt)
	{
		// The MainCamera tag lets Camera.main find this camera. The night manager lives on it, and
		// its mask canvas is what the night test checks for being on or off.
		GameObject cam = Make("Main Camera", new Vector3(0f, 0f, -10f), typeof(Camera));
		cam.tag = "MainCamera";
		night = cam.AddComponent<RTT_NightMgr>();
		night.uiNightmaskCanvas = Make("NightMask", Vector3.zero, typeof(Canvas)).GetComponent<Canvas>();
		Make("Daynight", Vector3.zero, typeof(DaynightMgr)).GetComponent<DaynightMgr>().nightLightmappingMgr = night;
		Make("Analytics", Vector3.zero, typeof(GoogleAnalyticsMgr));
		Make("Menus", Vector3.zero, typeof(MenuStacking));
		MessageMgr msg = Make("Messages", Vector3.zero, typeof(MessageMgr)).GetComponent<MessageMgr>();
		// The fullscreen message host starts inactive. The chapter test expects it to be active
		// and showing the chapter title and date once the next setup starts with its title splash
		// on.
		GameObject full = Child("Fullscreen", msg.gameObject, Vector3.zero, typeof(Image), typeof(DisableByMsgTerminate));
		fullscreenText = Child("Text", full, Vector3.zero, typeof(Text)).GetComponent<Text>();
		full.SetActive(false);
		msg.msgHostFullscreen = full.transform;
		Make("Music", Vector3.zero, typeof(AudioSource), typeof(InGameMusicSys));
		GameOverMgr gameOver = Make("GameOver", Vector3.zero, typeof(GameOverMgr)).GetComponent<GameOverMgr>();
		gameOver.gameOverUI = Child("GameOverScreen", gameOver.gameObject, Vector3.zero);
		gameOver.gameOverUI.SetActive(false);
		// A large reload delay. The cross test only checks the game-over flag and screen one frame
		// after the check fires.
		gameOver.reloadDelay = 1000f;
		// Use is E and movement is WASD. Hold, Dial and the walk test press exactly these keys.
		Make("Input", Vector3.zero, typeof(InputManager)).GetComponent<InputManager>().buttonList.AddRange(new[] {
			Bind("Use", KeyCode.E), Bind("Move Left", KeyCode.A), Bind("Move Right", KeyCode.D),
			Bind("Move Up", KeyCode.W), Bind("Move Down", KeyCode.S) });

		// The player body carries the Player tag, an inactive child under that name, Telekinesis
		// and Movement. The Movement component is kept in the player field.
		GameObject body = Make("Lucius", playerAt, typeof(Rigidbody2D));
		body.tag = "Player";
		Child("chr_cloudface", body, playerAt).SetActive(false);
		body.AddComponent<Telekinesis>();
		player = body.AddComponent<Movement>();

		// Floor1 holds Kitchen then Hall, and Floor2 holds Stairwell then Attic. Floor2 is
		// switched off, so only Floor1 is live at the start.
		rooms = Make("Rooms", Vector3.zero, typeof(StaticRoomBinding));
		GameObject floor1 = Child("Floor1", rooms, Vector3.zero);
		Room(floor1, "Kitchen", -5f, 0f);
		Room(floor1, "Hall", 0f, 5f);
		GameObject floor2 = Child("Floor2", rooms, Vector3.zero);
		Room(floor2, "Stairwell", -5f, 0f);
		Room(floor2, "Attic", 0f, 5f);
		floor2.SetActive(false);

		// The loop walks the direct children of rooms and their children, creating the same names
		// under House. A path such as "Floor1/Hall" therefore resolves in both trees, which RoomOn
		// and Shown rely on. Each mirrored room gets a SpriteRenderer.
		env = Make("Environment", Vector3.zero);
		GameObject house = Child("House", env, Vector3.zero);
		foreach (Transform floor in rooms.transform)
		{
			GameObject envFloor = Child(floor.name, house, Vector3.zero);
			foreach (Transform room in floor)
				Child(room.name, envFloor, Vector3.zero, typeof(SpriteRenderer));
		}

		// The binding follows the player's transform, switches the mirrored environment, and
		// drives the persistent items through the IndependentActivatorMgr on Items.
		items = Make("Items", Vector3.zero, typeof(IndependentActivatorMgr));
		StaticRoomBinding binding = rooms.GetComponent<StaticRoomBinding>();
		binding.activateByObject = body.transform;
		binding.dynamicEnvContainer = env.transform;
		binding.persistentItemsContainer = items.GetComponent<IndependentActivatorMgr>();
		// The SetupManager reaches rooms through this binding. Setups are later added as children
		// of this object.
		setups = Make("Setups", Vector3.zero, typeof(SetupManager));
		setups.GetComponent<SetupManager>().staticRoomBinding = binding;
	}

	Inventory Bag()
	{
		// Always includes the dialog manager.
		return Bag(player, true);
	}

	/// <summary>The player's inventory with its menu panel, grid cell and HUD icon, and the speech box when asked.</summary>
	internal static Inventory Bag(Movement player, bool dialog)
	{
		// UI objects need an EventSystem. The player is passed in rather than read from the field,
		// so this static overload needs no WorldTests instance.
		Make("EventSystem", Vector3.zero, typeof(EventSystem));
		if (dialog) Make("Dialog", Vector3.zero, typeof(DialogMgr));
		Inventory inv = player.gameObject.AddComponent<Inventory>();
		// The panel starts hidden, like the prefab holder below. The cell template lives under
		// that inactive holder, so the template itself never shows.
		GameObject panel = UI("InventoryPanel", null);
		panel.SetActive(false);
		inv.inventoryObject = panel;
		inv.inventoryContainer = UI("Grid", panel, typeof(GridLayoutGroup));
		inv.inventoryName = UI("Name", panel, typeof(Text)).GetComponent<Text>();
		inv.inventoryDescription = UI("Description", panel, typeof(Text)).GetComponent<Text>();
		GameObject prefabs = UI("Prefabs", null);
		prefabs.SetActive(false);
		// The template for grid cells: an image, a selectable, and its item data.
		inv.inventory_gridItemPref = UI("Cell", prefabs, typeof(Image), typeof(Selectable), typeof(GridItemData)).transform;
		inv.invIconBg = UI("IconBg", null, typeof(Image)).GetComponent<Image>();
		inv.invIconImg = UI("Icon", null, typeof(Image)).GetComponent<Image>();
		// Three HUD images at the UI root: background, icon, and an overlay carrying its effect
		// component.
		inv.invIconOverlay = UI("Overlay", null, typeof(Image), typeof(uiInvOverlayEffect)).GetComponent<Image>();
		return inv;
	}

	/// <summary>The journal with its notification icon and a page per chapter; its menu is not opened here.</summary>
	JournalMgr Journal(int chapter)
	{
		// The journal object is inactive while JournalMgr is added and its fields are set. Unity
		// delays Awake and OnEnable on an inactive object, so the manager wakes only after every
		// field below is filled.
		Make("Video", Vector3.zero, typeof(FullMotionVideo));
		GameObject go = Make("Journal", Vector3.zero);
		go.SetActive(false);
		JournalMgr journal = go.AddComponent<JournalMgr>();
		journal.stats = new JournalMgr.Statistics();
		// Twelve kill pages, each a fresh instance rather than null. The safe test reads index 11,
		// the last one.
		journal.killPages = new JournalMgr.KillPage[12];
		for (int i = 0; i < journal.killPages.Length; i++)
			journal.killPages[i] = new JournalMgr.KillPage();
		// An empty array rather than null.
		journal.chores = new JournalMgr.Chore[0];
		journal.currentChapter = chapter;
		journal.hook.journalUI = UI("JournalUI", null);
		journal.hook.journalUI.SetActive(false);
		journal.hook.oldLines = UI("OldLines", null, typeof(Text)).GetComponent<Text>();
		journal.hook.notificationIcon = UI("Notification", null, typeof(Image)).GetComponent<Image>();
		journal.hook.journalOpenButton = UI("OpenJournal", null, typeof(Image), typeof(Button)).GetComponent<Button>();
		journal.hook.mapOpenButton = UI("OpenMap", null, typeof(Image), typeof(Button)).GetComponent<Button>();
		// Activation here runs the journal's Awake and OnEnable with all hooks in place.
		go.SetActive(true);
		return journal;
	}

	/// <summary>A persistent item lying in a room of a floor, shown in every setup.</summary>
	GameObject Item(string floor, string room, string name, Vector3 position, Type activator = null)
	{
		// Transform.Find returns null when the child is absent, so the floor and room groupings
		// are created on first use and reused afterwards.
		Transform f = items.transform.Find(floor) ?? Child(floor, items, Vector3.zero).transform;
		Transform r = f.Find(room) ?? Child(room, f.gameObject, Vector3.zero).transform;
		// Any activator type passed here must be an IndependentActivator or derive from it.
		// Otherwise the next line's GetComponent finds nothing.
		GameObject item = Child(name, r.gameObject, position, activator ?? typeof(IndependentActivator));
		// Items default to every setup. The chapter test turns this off for its notes and lists
		// their setups instead.
		item.GetComponent<IndependentActivator>().includeInAllSetups = true;
		return item;
	}

	bool Shown(string path)
	{
		// Reads activeSelf, not activeInHierarchy, so a room can count as shown while its floor is
		// off. The stairs check tests the floor separately. A wrong path makes Find return null
		// and throws instead of returning false.
		return env.transform.Find("House/" + path).gameObject.activeSelf;
	}

	bool RoomOn(string path)
	{
		// The same lookup in the room tree, with the same activeSelf rule and the same throw on a
		// wrong path.
		return rooms.transform.Find(path).gameObject.activeSelf;
	}

	/// <summary>
	/// The player starts at x = -2 in Kitchen. Floor1 is selected directly. A walk to x = 3 should
	/// switch to Hall and its items. The stairs then carry both the player and the maid to Floor2.
	/// </summary>
	[Fact]
	public void SteppingIntoAnotherRoomShowsItAndItsItemsAndTheStairsSwitchTheFloor()
	{
		GameObject cup = null, lamp = null, trunk = null, stairs = null;
		Route maid = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(-2f, 0f, 0f));
			// An empty object under Setups with a setup's name. This test has no configurator.
			Child("Setup003", setups, Vector3.zero);
			cup = Item("Floor1", "Kitchen", "Cup", new Vector3(-3f, 1f, 0f));
			lamp = Item("Floor1", "Hall", "Lamp", new Vector3(3f, 1f, 0f));
			// the trunk is bound to the upper floor, wherever it is kept
			trunk = Item("Floor1", "Hall", "Trunk", new Vector3(2f, -1f, 0f), typeof(FloorIndependentActivator));
			// The trunk sits under Floor1/Hall, but its floor is Floor2. It is expected hidden on
			// Floor1 and shown only after the stairs.
			trunk.GetComponent<FloorIndependentActivator>().currentFloor = rooms.transform.Find("Floor2").gameObject;
			// Both triggers sit on one object, so a single FireTrigger moves the player's floor
			// and the maid's together.
			stairs = Make("Stairs", new Vector3(4f, 0f, 0f), typeof(Trigger_SetFloor), typeof(Trigger_NpcSetFloor));
			stairs.GetComponent<Trigger_SetFloor>().targetFloor = "Floor2";
			maid = Make("Maid", new Vector3(3f, 0f, 0f), typeof(Route)).GetComponent<Route>();
			maid.currentFloor = rooms.transform.Find("Floor1").gameObject;
			stairs.GetComponent<Trigger_NpcSetFloor>().target = maid;
			stairs.GetComponent<Trigger_NpcSetFloor>().floor = rooms.transform.Find("Floor2").gameObject;
		});
		// The floor is chosen after Build. The two frames that follow let the binding react to the
		// player's position.
		rooms.GetComponent<StaticRoomBinding>().ChangeFloor("Floor1");
		EngineHost.Step(2);

		Assert.True(RoomOn("Floor1/Kitchen"));
		Assert.False(RoomOn("Floor1/Hall"));
		Assert.True(Shown("Floor1/Kitchen"));
		Assert.False(Shown("Floor1/Hall"));
		Assert.False(Shown("Floor2"));
		Assert.True(cup.activeSelf);
		Assert.False(lamp.activeSelf);
		Assert.False(trunk.activeSelf);
		// The maid stands at x = 3 in Hall. She is expected invisible while the player is in
		// Kitchen and visible once he is in Hall.
		Assert.False(maid.GetVisible());

		// x = 3 lies in Hall's strip (0..5), so Kitchen and its cup are expected to go off and
		// Hall and its lamp to come on.
		player.transform.position = new Vector3(3f, 0f, 0f);
		EngineHost.Step(2);
		Assert.False(Shown("Floor1/Kitchen"));
		Assert.True(Shown("Floor1/Hall"));
		Assert.False(cup.activeSelf);
		Assert.True(lamp.activeSelf);
		Assert.True(maid.GetVisible());

		// up the stairs: the attic comes second on its floor as the hall does on its own, and what
		// belongs upstairs follows
		TriggerHandler.FireTrigger(stairs);
		EngineHost.Step(2);
		Assert.Equal("Floor2", rooms.GetComponent<StaticRoomBinding>().CurrentFloor);
		Assert.False(rooms.transform.Find("Floor1").gameObject.activeSelf);
		Assert.True(RoomOn("Floor2/Attic"));
		Assert.False(Shown("Floor1"));
		Assert.True(Shown("Floor2"));
		Assert.True(Shown("Floor2/Attic"));
		Assert.False(Shown("Floor2/Stairwell"));
		// The lamp belongs to Floor1, so it is expected off. The trunk, bound to Floor2, is
		// expected on.
		Assert.False(lamp.activeSelf);
		Assert.True(trunk.activeSelf);
		Assert.True(maid.GetVisible());
		Assert.Empty(errors);
	}

	/// <summary>A chapter setup under the SetupManager, with its configurator and the saved activation.</summary>
	SetupActivation_Configurator Setup(string name, bool active, string floor, Vector3 spawn)
	{
		// unique_id equals the setup name. The autosave checks look for id="SetupNNN" using
		// exactly that name.
		GameObject setup = Child(name, setups, Vector3.zero, typeof(SetupActivation_Configurator), typeof(SavingInstance_Activation));
		setup.GetComponent<SavingInstance_Activation>().unique_id = name;
		setup.SetActive(active);
		SetupActivation_Configurator conf = setup.GetComponent<SetupActivation_Configurator>();
		conf.initialFloor = floor;
		conf.playerObject = player.transform;
		conf.playerSpawn = spawn;
		// 44100 × 60 mono samples at 44100 Hz make a 60-second clip. The chapter test compares
		// clips by reference, so each setup needs its own instance.
		conf.defaultMusicClip = AudioClip.Create(name + " theme", 44100 * 60, 1, 44100, false);
		conf.displayTitleSplash = false;
		return conf;
	}

	/// <summary>
	/// The first chapter sets itself up. The player picks up the knife with Use. The kill trigger
	/// plays a 2-second video, and when it ends the next setup is expected to take over: new floor
	/// and spawn, movement locked, items returned, notes swapped, title splash shown, and an
	/// autosave written.
	/// </summary>
	[Fact]
	public void ALevelEndActivatesTheNextSetupByNameAndItsConfiguratorSetsTheChapterUp()
	{
		SetupActivation_Configurator first = null, next = null;
		GameObject killSpot = null, oldNote = null, newNote = null, knife = null;
		FullMotionVideo fmv = null;
		Inventory inv = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(-2f, 0f, 0f));
			Make("Saving", Vector3.zero, typeof(SavingManager));
			Make("Targeting", Vector3.zero, typeof(TargetingMgr));
			inv = Bag();
			// The knife lies at (-3.5, 0.5), near the spawn at (-3, 0) in Kitchen. One press of E
			// is expected to put the dagger in the bag.
			knife = Item("Floor1", "Kitchen", "Knife", new Vector3(-3.5f, 0.5f, 0f));
			knife.AddComponent<World_Item>().itemToAdd = "inv_item_Dagger";
			knife.AddComponent<TargetingItem>();
			knife.AddComponent<ObjectRespawn>();
			fmv = Make("Video", Vector3.zero, typeof(FullMotionVideo)).GetComponent<FullMotionVideo>();
			fmv.videos = new[] { new FullMotionVideo.Video { name = "kill17", length = 2f } };
			first = Setup("Setup017", true, "Floor1", new Vector3(-3f, 0f, 0f));
			first.saveFileName = "Chapter 17";
			next = Setup("Setup018", false, "Floor2", new Vector3(3f, 0f, 0f));
			next.setupGraphicalName = "ID1181";
			next.setupDateString = "ID0007";
			next.setupChapterIndex = 17;
			next.saveFileName = "Chapter 18";
			// With allowMovement false, the player's allowed flag is expected to be false once
			// this chapter starts.
			next.allowMovement = false;
			next.displayTitleSplash = true;
			// each chapter has its own notes lying about
			oldNote = Item("Floor1", "Kitchen", "OldNote", new Vector3(-4f, 1f, 0f));
			newNote = Item("Floor2", "Attic", "NewNote", new Vector3(4f, 0f, 0f));
			oldNote.GetComponent<IndependentActivator>().includeInAllSetups = false;
			oldNote.GetComponent<IndependentActivator>().setupsThatThisBelongsTo = new[] { first.gameObject };
			newNote.GetComponent<IndependentActivator>().includeInAllSetups = false;
			newNote.GetComponent<IndependentActivator>().setupsThatThisBelongsTo = new[] { next.gameObject };
			killSpot = Make("KillSpot", Vector3.zero, typeof(Trigger_EndLevel017));
			// The name must match the Video entry above. Its length of 2 seconds is why Run(2f)
			// later ends the video.
			killSpot.GetComponent<Trigger_EndLevel017>().killVid = "kill17";
		});
		EngineHost.Step(2);
		// the first chapter set itself up at the start
		Assert.Equal("Setup017", setups.GetComponent<SetupManager>().currentSetup);
		Assert.Equal(new Vector3(-3f, 0f, 0f), player.transform.position);
		Assert.True(oldNote.activeSelf);
		// Assert.Same checks that the music system holds the very clip instance this configurator
		// made.
		Assert.Same(first.defaultMusicClip, InGameMusicSys.GetInstance().CurrentAudioClip);
		EngineHost.Step(10);
		Hold(KeyCode.E, 1);
		Assert.True(inv.HasItem(typeof(inv_item_Dagger)));
		Assert.False(knife.activeSelf);

		TriggerHandler.FireTrigger(killSpot);
		EngineHost.Step(2);
		// While the video plays, the current setup is expected to remain Setup017.
		Assert.True(fmv.IsMenuOpen());
		Assert.Equal("Setup017", setups.GetComponent<SetupManager>().currentSetup);
		EngineHost.Run(2f);

		Assert.False(fmv.IsMenuOpen());
		Assert.Equal("Setup018", setups.GetComponent<SetupManager>().currentSetup);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(next.gameObject.activeSelf);
		Assert.Equal("Floor2", rooms.GetComponent<StaticRoomBinding>().CurrentFloor);
		Assert.Equal(new Vector3(3f, 0f, 0f), player.transform.position);
		Assert.False(player.allowed);
		// what was picked up is taken back, to be found again
		Assert.False(inv.HasItem(typeof(inv_item_Dagger)));
		Assert.False(knife.GetComponent<IndependentActivator>().isCollected);
		EngineHost.Step(2);
		Assert.Same(next.defaultMusicClip, InGameMusicSys.GetInstance().CurrentAudioClip);
		Assert.False(oldNote.activeSelf);
		Assert.True(newNote.activeSelf);
		// The parent of the text is the fullscreen host built in Level. It is expected active and
		// showing the two localized keys joined by a blank line.
		Assert.True(fullscreenText.transform.parent.gameObject.activeSelf);
		Assert.Equal(LocalizationSys.GetWithKey("ID1181") + "\n\n" + LocalizationSys.GetWithKey("ID0007"), fullscreenText.text);

		// the chapter's start is kept in its autosave, with this chapter on and the last one off
		string save = File.ReadAllText(SaveFileMgr.GetAutosaveFilename("Chapter18"));
		Assert.Contains("data=\"18 - ID1181\"", save);
		// The pattern [^"]* stays within the quoted data value, so it requires True, or below
		// False, to appear inside that setup's own data.
		Assert.Matches("id=\"Setup018\" data=\"[^\"]*True", save);
		Assert.Matches("id=\"Setup017\" data=\"[^\"]*False", save);

		// back to the earlier chapter (as the debug key does): its autosave holds it alone
		setups.GetComponent<SetupManager>().ActivateSetup("Setup017");
		save = File.ReadAllText(SaveFileMgr.GetAutosaveFilename("Chapter17"));
		Assert.Matches("id=\"Setup017\" data=\"[^\"]*True", save);
		Assert.Matches("id=\"Setup018\" data=\"[^\"]*False", save);
		Assert.Empty(errors);
	}

	/// <summary>
	/// The night setup is active at the start. The gate ends it only once rat poison is held,
	/// fading into a winter day setup. In that day setup, the hall and a power-cut trigger still
	/// bring the night back.
	/// </summary>
	[Fact]
	public void TheNightSetupLightsTheNightUntilTheDaySetupWhoseSeasonSwapsTheGardenAndItsGround()
	{
		Inventory inv = null;
		SetupActivation_Configurator dawn = null;
		GameObject lawn = null, snow = null, leave = null, cut = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(-2f, 0f, 0f));
			Make("Saving", Vector3.zero, typeof(SavingManager));
			Make("Blindfold", Vector3.zero, typeof(BlindfoldFadeSys));
			inv = Bag();
			Setup("Setup005_night", true, "Floor1", new Vector3(-2f, 0f, 0f));
			dawn = Setup("Setup005_day", false, "Floor1", new Vector3(-2f, 0f, 0f));
			dawn.setupSeason = EnvironmentSeasonSys.Season.Winter;
			// the kitchen garden: its look for each season, and its ground
			GameObject kitchen = env.transform.Find("House/Floor1/Kitchen").gameObject;
			// Lawn keeps the component's default season. Snow is marked Winter, so only one of the
			// two is expected shown for each setup's season.
			lawn = Child("Lawn", kitchen, Vector3.zero, typeof(EnvironmentSeasonSys));
			snow = Child("Snow", kitchen, Vector3.zero, typeof(EnvironmentSeasonSys));
			snow.GetComponent<EnvironmentSeasonSys>().objectSeason = EnvironmentSeasonSys.Season.Winter;
			// The per-season sets are expected to win over the "carpet" default: grass under the
			// night setup, and snow under Winter.
			Ground(rooms.transform.Find("Floor1/Kitchen").gameObject, "carpet").materialSets = new[] {
				new FootstepMaterialSys.MaterialSet { season = EnvironmentSeasonSys.Season.Normal, materialName = "grass" },
				new FootstepMaterialSys.MaterialSet { season = EnvironmentSeasonSys.Season.Winter, materialName = "snow" } };
			// by day the hall stays dark
			env.transform.Find("House/Floor1/Hall").gameObject.AddComponent<RoomNightForceSys>();
			leave = Make("Gate", Vector3.zero, typeof(Trigger_EndLevel005_night));
			cut = Make("PowerCut", Vector3.zero, typeof(Trigger_SetDayColor));
			cut.GetComponent<Trigger_SetDayColor>().dayState = DaynightMgr.DayState.Night;
		});
		EngineHost.Step(2);
		Assert.True(night.IsEnabled);
		Assert.True(night.uiNightmaskCanvas.gameObject.activeSelf);
		Assert.True(lawn.activeSelf);
		Assert.False(snow.activeSelf);
		Assert.Equal("grass", FootstepMaterialSys.GetCurrentMaterialAtPosition(player.transform.position));

		// without the rat poison the night does not end
		TriggerHandler.FireTrigger(leave);
		EngineHost.Run(1.5f);
		Assert.Equal("Setup005_night", setups.GetComponent<SetupManager>().currentSetup);

		inv.AddItem(typeof(inv_item_Ratpoison));
		TriggerHandler.FireTrigger(leave);
		// The fade is expected to start on the same call, before any frame steps.
		Assert.True(BlindfoldFadeSys.GetInstance().IsInProgress);
		EngineHost.Run(1.1f);
		Assert.Equal("Setup005_day", setups.GetComponent<SetupManager>().currentSetup);
		Assert.Equal(DaynightMgr.DayState.Day, DaynightMgr.GetInstance().currentState);
		Assert.False(night.IsEnabled);
		Assert.False(night.uiNightmaskCanvas.gameObject.activeSelf);
		Assert.False(lawn.activeSelf);
		Assert.True(snow.activeSelf);
		Assert.Equal("snow", FootstepMaterialSys.GetCurrentMaterialAtPosition(player.transform.position));

		// x = 2 is in Hall, which carries the RoomNightForceSys, so night is expected on there by
		// day. It is expected off again back in Kitchen at x = -2.
		player.transform.position = new Vector3(2f, 0f, 0f);
		EngineHost.Step(2);
		Assert.True(night.IsEnabled);
		player.transform.position = new Vector3(-2f, 0f, 0f);
		EngineHost.Step(2);
		Assert.False(night.IsEnabled);
		// The power-cut trigger's dayState is Night, so night and its mask are expected back on
		// after it fires.
		TriggerHandler.FireTrigger(cut);
		EngineHost.Step(2);
		Assert.True(night.IsEnabled);
		Assert.True(night.uiNightmaskCanvas.gameObject.activeSelf);
		Assert.Empty(errors);
	}

	static void Hold(KeyCode key, int frames)
	{
		// The key is released and one more frame runs, so the script sees the release before the
		// next Hold. Hold(E, 1), for example, takes two frames: one with E down, one with it up.
		EngineHost.SetKey(key, true);
		EngineHost.Step(frames);
		EngineHost.SetKey(key, false);
		EngineHost.Frame();
	}

	/// <summary>Turns the dial by the movement keys, 2/3 of a degree a frame, and pulls the handle with Use.</summary>
	static void Dial(KeyCode key, int frames)
	{
		// Turning and pulling are separate Holds, so E is never down during the turn.
		Hold(key, frames);
		Hold(KeyCode.E, 1);
	}

	/// <summary>
	/// The code is "12-5". Dialing 12 and then 7 colours the first progress image one way and then
	/// another, and gives nothing. Dialing 12 and then 5 gives the gun, opens the door, marks the
	/// safe collected, closes the screen after 0.7 s, and sets the journal hints.
	/// </summary>
	[Fact]
	public void TheRightCombinationOpensTheSafeAndGivesItsItemAndAWrongOneStartsOver()
	{
		Inventory inv = null;
		JournalMgr journal = null;
		Trigger_OperateSafe safe = null;
		Text shown = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(1f, 0f, 0f));
			Child("Setup011", setups, Vector3.zero);
			Make("Saving", Vector3.zero, typeof(SavingManager));
			inv = Bag();
			journal = Journal(11);
			safe = Make("Safe", new Vector3(1f, 1f, 0f), typeof(Trigger_OperateSafe), typeof(IndependentActivator)).GetComponent<Trigger_OperateSafe>();
			safe.correctCode = "12-5";
			safe.containedItem = "inv_item_LoadedGun";
			safe.safeMusic = AudioClip.Create("safe theme", 44100 * 60, 1, 44100, false);
			safe.ui_root = UI("SafeUI", null);
			safe.ui_root.SetActive(false);
			// One progress image for each number of the two-number code.
			safe.progressImgs = new[] { UI("Progress1", safe.ui_root, typeof(Image)).GetComponent<Image>(), UI("Progress2", safe.ui_root, typeof(Image)).GetComponent<Image>() };
			safe.androidHandle = UI("Handle", safe.ui_root, typeof(Image)).GetComponent<Image>();
			safe.openedHandle = Child("OpenDoor", safe.gameObject, Vector3.zero, typeof(SpriteRenderer));
			SafeWheel wheel = safe.androidSafeWheel = UI("Wheel", safe.ui_root, typeof(SafeWheel)).GetComponent<SafeWheel>();
			wheel.window = UI("Window", wheel.gameObject, typeof(ScrollRect)).GetComponent<ScrollRect>();
			// Each number holder has a child "Digits" Text. shown is the first holder's, the one
			// read after each dial.
			wheel.numberText1 = UI("Number", wheel.window.gameObject);
			shown = UI("Digits", wheel.numberText1, typeof(Text)).GetComponent<Text>();
			wheel.numberText2 = UI("Next", wheel.window.gameObject);
			UI("Digits", wheel.numberText2, typeof(Text));
			wheel.wheel = UI("Ring", wheel.gameObject, typeof(Image)).GetComponent<Image>();
			wheel.wheelCap = UI("Cap", wheel.gameObject, typeof(Image)).GetComponent<Image>();
			wheel.wheelRingTex = new[] { Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) };
			// Ring and cap share a single one-sprite array.
			wheel.WheelCapTex = wheel.wheelRingTex;
		});
		EngineHost.Step(2);

		TriggerHandler.FireTrigger(safe.gameObject);
		EngineHost.Step(1);
		Assert.True(safe.ui_root.activeSelf);
		Assert.True(Trigger_OperateSafe.IsSafeScreenOpen());
		// While the safe screen is open, the player's Movement is expected disabled and the safe's
		// music set as the event override.
		Assert.False(player.enabled);
		Assert.Same(safe.safeMusic, InGameMusicSys.GetInstance().eventOverride);

		// 12, then 7: the second number is wrong and the code starts over
		Dial(KeyCode.D, 65);
		Assert.Equal("12", shown.text);
		Assert.Equal(new Color(64f / 255, 224f / 255, 64f / 255), safe.progressImgs[0].color);
		// From 12, 27 frames of A are expected to show 7, which breaks the code. Then 28 frames of
		// D bring it back to 12.
		Dial(KeyCode.A, 27);
		Assert.Equal("7", shown.text);
		Assert.Equal(new Color(225f / 255, 225f / 255, 64f / 255), safe.progressImgs[0].color);
		Assert.Empty(inv.inventory);

		// 12, then 5, opens it
		Dial(KeyCode.D, 28);
		Assert.Equal("12", shown.text);
		Dial(KeyCode.A, 40);
		Assert.Equal("5", shown.text);
		Assert.True(inv.HasItem(typeof(inv_item_LoadedGun)));
		Assert.True(safe.openedHandle.activeSelf);
		Assert.True(safe.GetComponent<IndependentActivator>().isCollected);
		EngineHost.Run(0.7f);
		Assert.False(safe.gameObject.activeSelf);
		Assert.False(safe.ui_root.activeSelf);
		Assert.True(player.enabled);
		Assert.Null(InGameMusicSys.GetInstance().eventOverride);
		// The journal is at chapter 11. Its twelfth page, index 11, is expected to show 3 hints
		// after the safe opens.
		Assert.Equal(3, journal.killPages[11].hintsVisible);
		// destroyed, it no longer hears the loads
		UnityEngine.Object.Destroy(safe.gameObject);
		EngineHost.Frame();
		// LoadHandlers comes from ScenePieces. After a frame lets Destroy complete, no load
		// handler may still target a Trigger_OperateSafe.
		Assert.DoesNotContain(LoadHandlers(), d => d.Target is Trigger_OperateSafe);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Firing the cross turns it over to 180° within 0.3 s and counts one turn in the journal. The
	/// priest check then passes. Resetting the cross to upright makes the same check trigger game
	/// over.
	/// </summary>
	[Fact]
	public void ACrossLeftUprightEndsInGameOverAndATurnedOnePasses()
	{
		JournalMgr journal = null;
		Trigger_RotateCross cross = null;
		GameObject check = null, reset = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(1f, 0f, 0f));
			Child("Setup011", setups, Vector3.zero);
			journal = Journal(3);
			cross = Make("Cross", new Vector3(2f, 1f, 0f), typeof(Trigger_RotateCross)).GetComponent<Trigger_RotateCross>();
			Child("Sprite", cross.gameObject, cross.transform.position, typeof(SpriteRenderer));
			check = Make("PriestArrives", Vector3.zero, typeof(Trigger_GameOverIfCrossNotDisabled));
			check.GetComponent<Trigger_GameOverIfCrossNotDisabled>().cross = cross;
			reset = Make("NewDay", Vector3.zero, typeof(Trigger_ResetCross));
			reset.GetComponent<Trigger_ResetCross>().cross = cross;
		});
		EngineHost.Step(2);
		Assert.True(cross.isUpright);

		// turned upside down, the cross lets the priest in
		TriggerHandler.FireTrigger(cross.gameObject);
		EngineHost.Run(0.3f);
		Assert.False(cross.isUpright);
		// The angle is compared to 3 decimal places, so float rounding in the Euler angles does
		// not fail the assert.
		Assert.Equal(180f, cross.transform.localEulerAngles.z, 3);
		Assert.Equal(1, journal.stats.crossTurns);
		TriggerHandler.FireTrigger(check);
		EngineHost.Step(1);
		Assert.False(GameOverMgr.GetInstance().gameOverTriggered);

		// put upright again, it bars the way: game over
		TriggerHandler.FireTrigger(reset);
		EngineHost.Step(1);
		Assert.True(cross.isUpright);
		Assert.Equal(0f, cross.transform.localEulerAngles.z, 3);
		TriggerHandler.FireTrigger(check);
		EngineHost.Step(1);
		Assert.True(GameOverMgr.GetInstance().gameOverTriggered);
		Assert.True(GameOverMgr.GetInstance().gameOverUI.activeSelf);
		Assert.Empty(errors);
	}

	static AudioClip Clip(string name, float seconds)
	{
		// The sample count is truncated to an int. 5 seconds, for example, gives 220500 mono
		// samples at 44100 Hz.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	/// <summary>The sound effects manager, each set with its modern clip and its old one.</summary>
	static AudioMgr Sounds(params string[] names)
	{
		// Sound effects allow up to four simultaneous sources. The walk test's two overlapping
		// steps fit within that.
		AudioMgr audio = Make("Audio", Vector3.zero, typeof(AudioMgr)).GetComponent<AudioMgr>();
		audio.type = AudioMgr.VolumeType.Sfx;
		audio.maxSimulAudio = 4;
		// Each set's modern clip carries the plain name and its old clip gets " old" appended. The
		// assertions expect the plain names, so the modern clips are the ones played.
		audio.audioSets = Array.ConvertAll(names, n => new AudioMgr.AudioSet { setName = n, modern = Clip(n, 5f), old = Clip(n + " old", 5f) });
		return audio;
	}

	static string[] Playing(AudioMgr audio)
	{
		// Returns the clip names of sources that are playing now, in AudioSourcesArray order.
		return Array.ConvertAll(Array.FindAll(audio.AudioSourcesArray, a => a.isPlaying), a => a.clip.name);
	}

	static FootstepMaterialSys Ground(GameObject host, string material)
	{
		FootstepMaterialSys ground = host.AddComponent<FootstepMaterialSys>();
		ground.defaultMaterial = material;
		// An empty set list, so only the default material applies unless the caller replaces it.
		ground.materialSets = new FootstepMaterialSys.MaterialSet[0];
		return ground;
	}

	/// <summary>
	/// Volume is read from the stored option, falling back when the option is absent. Footstep
	/// names join the ground under the player with the foot, alternating left and right. Turning
	/// sound off stops new sounds and the looping hum.
	/// </summary>
	[Fact]
	public void AudioMgrPlaysANamedSoundAsTheOptionsSayAndFootstepsSoundTheGroundUnderThePlayer()
	{
		AudioMgr audio = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(-2f, 0f, 0f));
			Child("Setup003", setups, Vector3.zero);
			// The names cover the door, the looping hum, and foot sounds named material_left and
			// material_right.
			audio = Sounds("door", "carpet_left", "carpet_right", "tiles_left", "tiles_right", "rug_left", "hum");
			player.gameObject.AddComponent<FootstepSys>();
			// the kitchen is carpeted; the hall has tiles, and a rug with its own shape
			Ground(rooms.transform.Find("Floor1/Kitchen").gameObject, "carpet");
			Ground(rooms.transform.Find("Floor1/Hall").gameObject, "tiles");
			FootstepMaterialSys rug = Ground(Child("Rug", env.transform.Find("House/Floor1/Hall").gameObject, Vector3.zero), "rug");
			// The rug's area spans x 3..5 and y -1..1. Its min holds the larger y.
			rug.areas = new[] { new Area_Base.SingularArea { min = new Vector3(3f, 1f, 0f), max = new Vector3(5f, -1f, 0f) } };
			// The fridge stands in Kitchen at x = -4, so after two frames its hum is expected to
			// be the only sound playing.
			Make("Fridge", new Vector3(-4f, 0f, 0f), typeof(ContinuousSound)).GetComponent<ContinuousSound>().sound = "hum";
		});
		PlayerPrefs.SetFloat("set_sound_volume", 0.4f);
		rooms.GetComponent<StaticRoomBinding>().ChangeFloor("Floor1");
		EngineHost.Step(2);
		Assert.Equal(new[] { "hum" }, Playing(audio));

		AudioSource door = audio.PlaySound("door");
		Assert.Equal("door", door.clip.name);
		Assert.Equal(0.4f, door.volume);
		audio.HaltSound("door");
		Assert.False(door.isPlaying);
		// with no volume stored the fridge hums at the options' default of 0.5
		PlayerPrefs.DeleteKey("set_sound_volume");
		EngineHost.Step(1);
		// The hum's source is found by clip name among the playing sources.
		Assert.Equal(0.5f, Array.Find(audio.AudioSourcesArray, a => a.isPlaying && a.clip.name == "hum").volume);
		Assert.Equal(0.5f, audio.PlaySound("door").volume);
		audio.HaltSound("door");

		// the walk clip's trigger: left foot on the carpet, right foot on the tiles, then the rug
		TriggerHandler.FireTrigger(player.gameObject, "Audio_Footstep");
		Assert.Contains("carpet_left", Playing(audio));
		player.transform.position = new Vector3(1f, 0f, 0f);
		EngineHost.Step(2);
		TriggerHandler.FireTrigger(player.gameObject, "Audio_Footstep");
		Assert.Contains("tiles_right", Playing(audio));
		// x = 4 stays in Hall but falls inside the rug's area. No frame is stepped before the
		// trigger, since the room does not change.
		player.transform.position = new Vector3(4f, 0f, 0f);
		TriggerHandler.FireTrigger(player.gameObject, "Audio_Footstep");
		Assert.Contains("rug_left", Playing(audio));

		// sound switched off in the options: nothing new plays, and the fridge falls silent
		PlayerPrefs.SetInt("set_enable_sound", 0);
		// With set_enable_sound at 0, PlaySound is expected to return null. The looping hum stops
		// only after a frame.
		Assert.Null(audio.PlaySound("door"));
		EngineHost.Step(1);
		Assert.DoesNotContain("hum", Playing(audio));
		Assert.Empty(errors);
	}

	static AnimationDatabase Walks()
	{
		AnimationDatabase db = ScriptableObject.CreateInstance<AnimationDatabase>();
		foreach (string dir in new[] { "left", "up", "right", "down" })
		{
			// Each direction gets a three-frame clip whose sprites are named direction plus index,
			// for example right0, right1, right2. Each clip fires Audio_Footstep.
			AnimationDBclip clip = ScriptableObject.CreateInstance<AnimationDBclip>();
			clip.spriteList = new List<Sprite>();
			for (int i = 0; i < 3; i++)
			{
				Sprite frame = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
				frame.name = dir + i;
				clip.spriteList.Add(frame);
			}
			// This value pairs with the walk test's 1/32 s frames, where the sprite is expected to
			// change every fourth frame (0.125 s).
			clip.frameTime = 10f;
			clip.trigger = new[] { "Audio_Footstep" };
			db.animationClips.Add(new AnimationDatabase.AnimationKeyPair { key = dir, clip = clip });
		}
		return db;
	}

	[Fact]
	public void ThePlayersWalkFollowsTheKeysFrameByFrameWithAStepEachCycle()
	{
		AudioMgr audio = null;
		SpriteRenderer look = null;
		AnimationSystem walk = null;
		EngineHost.Build(() =>
		{
			Level(new Vector3(-4f, 0f, 0f));
			Child("Setup003", setups, Vector3.zero);
			audio = Sounds("step");
			// An empty override leaves the walk animation to follow movement.
			player.gameObject.AddComponent<avatarAnimationMgr>().overrideAnimation = string.Empty;
			FootstepSys feet = player.gameObject.AddComponent<FootstepSys>();
			// Mono footsteps with the custom name "step" use the single "step" set for every foot.
			feet.monoFootstep = true;
			feet.customName = "step";
			walk = Child("Look", player.gameObject, player.transform.position, typeof(SpriteRenderer), typeof(AnimationSystem)).GetComponent<AnimationSystem>();
			walk.animationDB = Walks();
			walk.triggerHost = player.gameObject;
			look = walk.GetComponent<SpriteRenderer>();
		});
		EngineHost.Step(2);
		Assert.Null(look.sprite);

		// a new frame each tenth of a second (every fourth frame of 1/32 s), a step as each cycle starts
		EngineHost.DeltaTime = 1f / 32f;
		EngineHost.SetKey(KeyCode.D, true);
		// After 2 frames of D the right clip starts at right0 with one step playing. Each further
		// 4 frames move to the next sprite. After 14 frames the cycle is back at right0 with a
		// second step. That is 0.44 s, well within the first step's 5-second clip, so two sounds
		// play.
		EngineHost.Step(2);
		Assert.Equal("right", walk.GetCurrentAnimationName());
		Assert.Equal("right0", look.sprite.name);
		Assert.Single(Playing(audio));
		EngineHost.Step(4);
		Assert.Equal("right1", look.sprite.name);
		EngineHost.Step(4);
		Assert.Equal("right2", look.sprite.name);
		EngineHost.Step(4);
		Assert.Equal("right0", look.sprite.name);
		Assert.Equal(2, Playing(audio).Length);
		Assert.True(player.transform.position.x > -4f);

		EngineHost.SetKey(KeyCode.D, false);
		EngineHost.SetKey(KeyCode.W, true);
		// Switching to W for 3 frames is expected to start the up clip at its first sprite.
		EngineHost.Step(3);
		Assert.Equal("up", walk.GetCurrentAnimationName());
		Assert.Equal("up0", look.sprite.name);

		// standing still, the walk stops on the frame it showed
		EngineHost.SetKey(KeyCode.W, false);
		// After release, the animation name is expected to be empty and playback stopped, with up0
		// left on the renderer.
		EngineHost.Step(3);
		Assert.Equal(string.Empty, walk.GetCurrentAnimationName());
		Assert.False(walk.isPlaying);
		Assert.Equal("up0", look.sprite.name);
		Assert.Empty(errors);
	}
}
