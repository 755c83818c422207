/*
 * Drives many small game components through a scene host. Each fact builds what it needs, steps
 * engine time and asserts on the state it can see. Most facts start with Level, which assembles
 * the managers, a HUD canvas, an orthographic camera and a player with powers and inventory, then
 * steps past its first tenth of a second. The two intro facts and the UI-effect fact build their
 * own objects instead. Hidden, Npc, Spot, Walk, Stack and Shown make inactive objects, configured
 * NPCs, item-use spots and counting trigger stacks. Errors the engine logs go into a shared list,
 * and each fact ends with NoErrors so that any logged error fails it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// Issue 14: the jobs that no other issue's tests reach: the intro, hazards, the set-pieces that
/// NPCs perform, trigger relays, the poster, item, stat and music triggers, the chore rewards,
/// items with a use of their own, camera, save and sprite helpers, and UI effects. A level is built
/// as a scene joins it: the managers, the HUD, the player with its powers and inventory.
/// </summary>
[Collection("World")]
public class MiscJobsTests : WorldTest
{
	/// <summary>
	/// The objects Level creates that later facts reach into. xUnit makes a new class instance for
	/// each fact, so every fact that calls Level gets a fresh set.
	/// </summary>
	GameObject player, fullscreen;
	Movement move;
	PowerMgr powers;
	Inventory inv;
	Text systemText, achText, speech;
	HealthBarSys bar;
	GameOverMgr gameOver;
	JournalMgr journal;
	TargetingMgr targeting;
	InGameMusicSys music;
	/// <summary>
	/// Error and Exception log messages, each prefixed with the engine time it was logged at and
	/// followed by its stack trace.
	/// </summary>
	readonly List<string> errors = new List<string>();

	public MiscJobsTests()
	{
		// Subscribes before any fact code runs, so errors logged while Level builds the scene are
		// caught as well as those logged later. Warnings and plain logs are ignored.
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(Time.time + " " + text + "\n" + stack); };
	}

	void NoErrors()
	{
		// Uses the joined messages as the failure text, so a failing fact shows every logged error
		// with its time and stack.
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	/// <summary>
	/// Wires each manager's UI fields to objects under one canvas inside EngineHost.Build, before
	/// the components get to run. The fields kept on this instance (gameOver, music, targeting,
	/// bar, journal, inv, move, powers) are what later facts read and drive.
	/// </summary>
	void Level()
	{
		EngineHost.Build(() =>
		{
			NpcScene.Localization();
			// Kept inactive, so the objects parented under it (the speech bubble and the inventory
			// cell) act as templates whose own components never run in the scene.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			new GameObject("MenuMgr").AddComponent<MenuMgr>().enabled = false;
			GameObject m = new GameObject("Managers");
			m.AddComponent<MenuStacking>();
			m.AddComponent<EventSystem>();
			m.AddComponent<SavingManager>();
			gameOver = m.AddComponent<GameOverMgr>();
			// A reload delay far beyond the longest span any fact runs, so a fact that ends the
			// game can keep inspecting the open game-over menu and close it again.
			gameOver.reloadDelay = 1000f;
			music = m.AddComponent<InGameMusicSys>();
			m.AddComponent<AudioMgr>().audioSets = new AudioMgr.AudioSet[0];
			targeting = m.AddComponent<TargetingMgr>();
			m.AddComponent<AchievementLocalStorageSys>();
			// Binds the eight named buttons the facts press: E to use, R to mount and dismount,
			// WASD to move, F5 and F9 for quick save and load.
			m.AddComponent<InputManager>().buttonList = new[] {
				Bind("Use", KeyCode.E), Bind("Mount", KeyCode.R), Bind("Move Right", KeyCode.D), Bind("Move Left", KeyCode.A),
				Bind("Move Up", KeyCode.W), Bind("Move Down", KeyCode.S), Bind("Quick save", KeyCode.F5), Bind("Quick load", KeyCode.F9) }.ToList();
			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			MessageMgr msg = m.AddComponent<MessageMgr>();
			// The full-screen message host starts hidden. The chore-rewards fact later expects it
			// shown, with its child Text carrying the chapter riddle.
			fullscreen = UI("Fullscreen", canvas, typeof(Image), typeof(DisableByMsgTerminate));
			UI("Text", fullscreen, typeof(Text));
			fullscreen.SetActive(false);
			msg.msgHostFullscreen = fullscreen.transform;
			// systemText is the system message line. Many facts search it with Assert.Contains for
			// localized lines.
			msg.msgHostSystem = systemText = UI("System", canvas, typeof(Text)).GetComponent<Text>();
			bar = m.AddComponent<HealthBarSys>();
			bar.barRoot = UI("HealthBar", canvas);
			bar.fill = bar.barRoot.AddComponent<Image>();
			// The health bar starts hidden. The boss fact shows it through SetVisible and then
			// expects HideEnemyHealthOnActivate to hide it again.
			bar.barRoot.SetActive(false);
			AchievementsMgr ach = m.AddComponent<AchievementsMgr>();
			GameObject achDialog = UI("AchievementDialog", canvas, typeof(TimedDisable));
			achText = ach.achTxt = UI("Name", achDialog, typeof(Text)).GetComponent<Text>();
			achDialog.SetActive(false);
			journal = m.AddComponent<JournalMgr>();
			// The journal component is disabled while its data stays live. Its two kill pages are
			// indexed by currentChapter in the mower and chore-rewards facts, and the empty chore
			// list is replaced by the chore fact.
			journal.enabled = false;
			journal.stats = new JournalMgr.Statistics();
			journal.killPages = new[] { new JournalMgr.KillPage(), new JournalMgr.KillPage() };
			journal.hook.notificationIcon = UI("JournalNotification", canvas, typeof(Image)).GetComponent<Image>();
			journal.chores = new JournalMgr.Chore[0];

			// the speech box with its bubble icon, and the camera that a distant speaker takes
			hudIconSpawner icons = m.AddComponent<hudIconSpawner>();
			GameObject bubble = new GameObject("SpeechBubble", typeof(HUDtrackingSys));
			bubble.transform.SetParent(prefabs.transform);
			icons.prefabs = new[] { bubble };
			DialogMgr dialog = m.AddComponent<DialogMgr>();
			dialog.messageHost = UI("SpeechBox", canvas);
			speech = dialog.messageTextHook = UI("Line", dialog.messageHost, typeof(Text)).GetComponent<Text>();
			dialog.ui_speechBubbleBg = UI("Bg", dialog.messageHost, typeof(Image)).GetComponent<Image>();
			dialog.avatarTypes = new DialogMgr.AvatarType[0];
			dialog.messageHost.SetActive(false);
			FullMotionVideo fmv = new GameObject("FullMotionVideo").AddComponent<FullMotionVideo>();
			// No videos are registered here. The music fact fills FullMotionVideo.videos itself
			// before playing one.
			fmv.videos = new FullMotionVideo.Video[0];
			fmv.videoUI = UI("VideoUI", canvas);
			fmv.videoUI.SetActive(false);
			fmv.stillFrameDisplay = UI("StillFrame", canvas, typeof(RawImage)).GetComponent<RawImage>();
			fmv.stillFrameDisplay.gameObject.SetActive(false);
			fmv.underlyingStillFrameDisplay = UI("UnderStillFrame", canvas, typeof(RawImage)).GetComponent<RawImage>();
			fmv.underlyingStillFrameDisplay.gameObject.SetActive(false);
			// An orthographic camera tagged MainCamera, ten units back, whose follower targets the
			// player. The camera fact reads its y position and orthographic size.
			GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(CameraFollowing));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			cam.GetComponent<Camera>().orthographic = true;

			// the player, with its powers and the inventory whose menu lives on the canvas
			player = new GameObject("Lucius");
			player.tag = "Player";
			player.AddComponent<Rigidbody2D>();
			player.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
			// The cloud-face child starts hidden. The cloud fact reads it through
			// Movement.CloudFace, expecting it shown while the player is inside a cloud and hidden
			// after leaving.
			GameObject cloud = new GameObject("chr_cloudface");
			cloud.transform.SetParent(player.transform);
			cloud.SetActive(false);
			player.AddComponent<SpriteRenderer>();
			player.AddComponent<AnimationSystem>();
			player.AddComponent<avatarAnimationMgr>();
			player.AddComponent<Telekinesis>();
			cam.GetComponent<CameraFollowing>().target = player.transform;
			move = player.AddComponent<Movement>();
			powers = player.AddComponent<PowerMgr>();
			inv = player.AddComponent<Inventory>();
			inv.inventoryObject = UI("InventoryPanel", canvas);
			inv.inventoryObject.SetActive(false);
			inv.inventoryContainer = UI("Grid", inv.inventoryObject, typeof(GridLayoutGroup));
			inv.inventoryName = UI("ItemName", inv.inventoryObject, typeof(Text)).GetComponent<Text>();
			inv.inventoryDescription = UI("ItemDescription", inv.inventoryObject, typeof(Text)).GetComponent<Text>();
			inv.inventory_gridItemPref = UI("Cell", prefabs, typeof(Image), typeof(Selectable), typeof(GridItemData)).transform;
			// The HUD hooks sit on a root object of their own, made without a parent. They hold
			// the held-item icon, its background and the overlay effect.
			InvUI_hooking hook = UI("HUD", null, typeof(InvUI_hooking)).GetComponent<InvUI_hooking>();
			hook.invIconBg = UI("IconBg", hook.gameObject, typeof(Image)).GetComponent<Image>();
			hook.invIconImg = UI("Icon", hook.gameObject, typeof(Image)).GetComponent<Image>();
			hook.invIconOverlay = UI("Overlay", hook.gameObject, typeof(Image), typeof(uiInvOverlayEffect)).GetComponent<Image>();
		});
		// past the first tenth of a second, which counts as a dialog just skipped
		EngineHost.Step(10);
	}

	/// <summary>
	/// Returns an inactive object, so components added to it have their fields set before Unity
	/// calls their Awake and OnEnable on SetActive(true).
	/// </summary>
	static GameObject Hidden(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Reads the PlayerPrefs key made of "achievement_" plus the name. Only the value 1 counts as
	/// earned; a missing key reads as 0.
	/// </summary>
	bool Achieved(string name)
	{
		return PlayerPrefs.GetInt("achievement_" + name, 0) == 1;
	}

	[Fact]
	public void ACloudDrainsTheManaOfThePlayerInsideItUntilTriggeredAwayAndLeavingItLetsTheManaComeBack()
	{
		// The cloud sits one unit right of the origin and has a target three units right. After a
		// second with nobody inside, the mana has climbed above 20 and the cloud has grown past
		// unit scale.
		Level();
		GameObject cloud = Make("Fumes", new Vector3(1f, 0f, 0f), typeof(SpriteRenderer), typeof(CloudArea));
		cloud.GetComponent<CloudArea>().targetPos = new Vector3(3f, 0f, 0f);
		EngineHost.Run(1f);
		Assert.True(powers.mana > 20f);
		Assert.True(cloud.transform.localScale.x > 1f);

		// Sends the trigger message directly with the player's collider instead of going through
		// physics. Two steps later the mana is drained to exactly 0 and the cloud face is shown.
		cloud.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
		EngineHost.Step(2);
		Assert.Equal(0f, powers.mana);
		Assert.True(move.CloudFace.activeSelf);

		// Leaving lets regeneration resume: 1.5 seconds later the mana is above 20 again and the
		// face is hidden.
		cloud.SendMessage("OnTriggerExit2D", player.GetComponent<Collider2D>());
		EngineHost.Run(1.5f);
		Assert.True(powers.mana > 20f);
		Assert.False(move.CloudFace.activeSelf);

		// a cloud blown away lives two seconds more
		Make("Window", Vector3.zero, typeof(Trigger_RemoveClouds)).FireTrigger();
		// Checked on both sides of two seconds: present at 1.9 and destroyed by 2.1. Assert.True
		// on a UnityEngine.Object uses its bool conversion, which turns false once the object is
		// destroyed.
		EngineHost.Run(1.9f);
		Assert.True(cloud);
		EngineHost.Run(0.2f);
		Assert.False(cloud);
		NoErrors();
	}

	[Fact]
	public void AKillerTouchingThePlayerOrASplashBesideHimEndsTheGame()
	{
		Level();
		GameObject killer = Make("Spikes", new Vector3(0.3f, 0f, 0f), typeof(BoxCollider2D), typeof(LuciusKiller));
		// The killer's own collider is not the player's, so entering with it raises no game over.
		killer.SendMessage("OnTriggerEnter2D", killer.GetComponent<Collider2D>());
		EngineHost.Frame();
		Assert.False(gameOver.gameOverTriggered);

		// the spikes are a trigger area, entered as the physics would
		killer.GetComponent<BoxCollider2D>().isTrigger = true;
		EngineHost.Collide(player.GetComponent<Collider2D>(), killer.GetComponent<Collider2D>());
		EngineHost.Step(2);
		// Within two steps the game-over menu is open, the player's override animation is death
		// and the killer object has been destroyed.
		Assert.True(gameOver.IsMenuOpen());
		Assert.Equal("death", player.GetComponent<avatarAnimationMgr>().overrideAnimation);
		Assert.False(killer);

		// after a load the flag is down; a splash left within half a unit of the player raises it again
		gameOver.CloseMenu();
		// Worked distances from the origin: the far splash at (0.8, 0) is 0.8 away and leaves the
		// flag down for half a second. The near one at (0, 0.4) is 0.4 away and raises the flag in
		// one frame. Both splashes are gone a second later.
		GameObject far = Make("Splash", new Vector3(0.8f, 0f, 0f), typeof(Charles_SplashSys));
		EngineHost.Run(0.5f);
		Assert.False(gameOver.gameOverTriggered);
		GameObject near = Make("Splash", new Vector3(0f, 0.4f, 0f), typeof(Charles_SplashSys));
		EngineHost.Frame();
		Assert.True(gameOver.gameOverTriggered);
		EngineHost.Run(1f);
		Assert.False(far || near);
		NoErrors();
	}

	[Fact]
	public void WhenTheBossHealthFallsLowEnoughItsNextStageStartsAndTheBarCanBeKeptHidden()
	{
		Level();
		// Both start hidden so their components are configured before they run.
		GameObject stage = Hidden("SecondStage");
		GameObject hider = Hidden("HideBar");
		hider.AddComponent<HideEnemyHealthOnActivate>();
		DetectHealthAndActivateObject detect = null;
		// Built inside EngineHost.Build so the detector's fields are set before it starts. The
		// target stage is switched on here only so the next Frame can show that the detector turns
		// it off.
		EngineHost.Build(() =>
		{
			detect = Make("Detect", Vector3.zero, typeof(Animator), typeof(DetectHealthAndActivateObject)).GetComponent<DetectHealthAndActivateObject>();
			detect.health = 40f;
			detect.targetObject = stage;
			detect.requireAtLeastOneDisabled = new[] { hider };
			stage.SetActive(true);
		});
		EngineHost.Frame();
		Assert.False(stage.activeSelf);

		// low health in the first second after start does not count
		bar.Health = 30f;
		EngineHost.Run(0.5f);
		Assert.False(stage.activeSelf);
		EngineHost.Run(0.6f);
		Assert.True(stage.activeSelf);
		Assert.True(detect.GetComponent<Animator>().GetBool("StartAni"));

		// Activating the hider right after SetVisible(true) hides the bar root within one frame.
		bar.SetVisible(true);
		hider.SetActive(true);
		EngineHost.Frame();
		Assert.False(bar.barRoot.activeSelf);
		NoErrors();
	}

	/// <summary>An NPC as a level holds it: walking a route, speaking through a DialogOverTime, with talk topics.</summary>
	static GameObject Npc(string name)
	{
		// Made hidden so Route, DialogOverTime and BumpSpeak hold their fields before Awake. All
		// NPCs share one Floor1 found by name, created by the first call. DialogOverTime starts
		// with no lines, and the normal topic holds ID0007, which several facts later compare
		// against.
		GameObject go = Hidden(name);
		go.AddComponent<Route>().currentFloor = GameObject.Find("Floor1") ?? new GameObject("Floor1");
		DialogOverTime dot = go.AddComponent<DialogOverTime>();
		dot.charName = name;
		dot.localizedCharName = string.Empty;
		dot.lines = new string[0];
		dot.initialDialog = new string[0];
		go.AddComponent<BumpSpeak>().topics.Add(new BumpSpeak.Topic("normal", new[] { "ID0007" }));
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<AnimationSystem>();
		go.AddComponent<NpcAnimationMgr>();
		go.SetActive(true);
		return go;
	}

	static T Spot<T>(string name, string allowedItem, params Type[] more) where T : Component
	{
		// Components go on in this order: ItemUseArea first, then the extras, then T last.
		// allowedItem is set once the object exists. The returned component is T, from which facts
		// reach the use area they trigger.
		GameObject go = Make(name, Vector3.zero, new[] { typeof(ItemUseArea) }.Concat(more).Concat(new[] { typeof(T) }).ToArray());
		go.GetComponent<ItemUseArea>().allowedItem = allowedItem;
		return go.GetComponent<T>();
	}

	[Fact]
	public void PlacedWhiskyAndPoisonedBreadKillTheNpcWhoComesToThemButNotBefore()
	{
		Level();
		GameObject npc = Npc("Gene");
		GameObject victim = Make("Victim", Vector3.zero), corpse = Hidden("Corpse"), levelEnd = Hidden("LevelEnd");
		var whisky = Spot<WorldInteraction_DrinkWhisky>("Bar", "inv_item_PoisonedWhisky", typeof(ItemTrigger_PlaceItem));
		whisky.victim = victim;
		whisky.corpse = corpse;
		whisky.lvlEndTrg = levelEnd;
		// Interacting before the poisoned whisky is placed leaves the victim untouched.
		whisky.Interact(npc);
		Assert.True(victim.activeSelf);

		inv.AddItem(typeof(inv_item_PoisonedWhisky));
		// TriggerItemUse with the item held consumes it, which the next frame shows. The same
		// Interact then kills: the victim is hidden, the corpse and level-end trigger are shown,
		// the bar spot is disabled and the achievement is stored.
		whisky.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Frame();
		Assert.False(inv.HasItem(typeof(inv_item_PoisonedWhisky)));
		whisky.Interact(npc);
		Assert.False(victim.activeSelf);
		Assert.True(corpse.activeSelf && levelEnd.activeSelf);
		Assert.False(whisky.gameObject.activeSelf);
		Assert.True(Achieved("Killed eight people and loving it"));

		// the bread is rigged by the poison, which works once
		GameObject eater = Make("Eater", Vector3.zero), crumbs = Hidden("EaterCorpse");
		var kill = Make("Table", Vector3.zero, typeof(WorldInteraction_KillByBread)).GetComponent<WorldInteraction_KillByBread>();
		kill.victim = eater;
		kill.corpseObject = crumbs;
		// The rig spot's counterpart is the kill spot. Before any poison, both interactions leave
		// the eater alone.
		var rig = Spot<WorldInteraction_RigBread>("Bread", "inv_item_Ratpoison", typeof(ItemTrigger_BreadPoisoning));
		rig.counterpart = kill;
		rig.Interact(npc);
		kill.Interact(npc);
		Assert.True(eater.activeSelf);

		inv.AddItem(typeof(inv_item_Ratpoison));
		// The first poison use posts ID0624 and a repeated use posts ID2368. After that, the rig
		// and kill interactions hide the eater, show the crumbs and put the earned achievement's
		// name into the achievement dialog.
		rig.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Frame();
		Assert.Contains(LocalizationSys.GetWithKey("ID0624"), systemText.text);
		rig.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Frame();
		Assert.Contains(LocalizationSys.GetWithKey("ID2368"), systemText.text);
		rig.Interact(npc);
		kill.Interact(npc);
		Assert.False(eater.activeSelf);
		Assert.True(crumbs.activeSelf);
		Assert.True(Achieved("High five"));
		Assert.Equal("High five", achText.text);
		NoErrors();
	}

	[Fact]
	public void ThePadlockShutsTheFreezerOnlyWithTheVictimInsideWhereTheColdKillsHim()
	{
		Level();
		GameObject npc = Npc("Michael");
		GameObject closed = Hidden("FreezerClosed"), open = Make("FreezerOpen", Vector3.zero), death = Hidden("DeathSequence");
		var cold = Make("Thermostat", Vector3.zero, typeof(Trigger_FreezerTemperature)).GetComponent<Trigger_FreezerTemperature>();
		cold.assignRoute = Make("Route", Vector3.zero, typeof(WaypointData)).GetComponent<WaypointData>();
		cold.victim = npc.transform;
		cold.doorObject = closed;
		cold.deathSequence = death;
		var freezer = Make("Freezer", new Vector3(5f, 0f, 0f), typeof(ItemUseArea)).GetComponent<ItemUseArea>();
		// Read relative to the freezer at (5, 0), these corners give x from 4 to 6 and y from -1
		// to 1. The NPC at the origin is outside and refuses the padlock; at (5.5, 0.5) it is
		// inside and the padlock is used.
		freezer.areas = new[] { new Area_Base.SingularArea { min = new Vector3(-1f, 1f, 0f), max = new Vector3(1f, -1f, 0f) } };
		var padlock = Spot<ItemTrigger_FreezerPadlock>("FreezerDoor", "inv_item_Padlock");
		padlock.victim = npc.transform;
		padlock.freezerArea = freezer;
		padlock.doorObject = closed;
		padlock.openDoorObject = open;
		padlock.onSuccessTriggers = cold.gameObject;
		padlock.line = "ID2406";
		inv.AddItem(typeof(inv_item_Padlock));

		// with the door open the victim only complains
		cold.OnTrigger();
		// The complaint is the NPC's normal-topic line, placed into its DialogOverTime.
		Assert.Equal(new[] { "ID0007" }, npc.GetComponent<DialogOverTime>().lines);
		padlock.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Frame();
		Assert.True(open.activeSelf && npc.activeSelf);
		// Outside the area the padlock is kept and the open door and NPC stay shown.
		Assert.True(inv.HasItem(typeof(inv_item_Padlock)));

		npc.transform.position = new Vector3(5.5f, 0.5f, 0f);
		padlock.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Frame();
		Assert.False(inv.HasItem(typeof(inv_item_Padlock)));
		Assert.Contains(LocalizationSys.GetWithKey("ID2406"), systemText.text);
		// Inside the area the padlock is consumed and its line posted. The closed door and death
		// sequence show, while the open door, the NPC and the thermostat (the onSuccessTriggers
		// object) are hidden.
		Assert.True(closed.activeSelf && death.activeSelf);
		Assert.False(open.activeSelf || npc.activeSelf || cold.gameObject.activeSelf);
		Assert.True(Achieved("First blood"));
		NoErrors();
	}

	[Fact]
	public void WithTheVentilationOffTheRunningCarKillsTheFaintedDriverButEndsTheGameWhileHeStands()
	{
		Level();
		GameObject michael = Npc("Michael");
		GameObject fainted = Hidden("MichaelFainted"), keys = Hidden("CarKeys"), car = Make("CarRunning", Vector3.zero);
		GameObject vents = Make("Vents", Vector3.zero), ventsBroken = Hidden("VentsBroken");
		var faint = Make("FaintSpot", Vector3.zero, typeof(WorldInteraction_MichaelFaint)).GetComponent<WorldInteraction_MichaelFaint>();
		faint.faintedBody = fainted;
		faint.droppedItem = keys;
		faint.disableObj = michael;
		var vent = Make("Ventilation", Vector3.zero, typeof(WorldInteraction_TurnOffVentilation)).GetComponent<WorldInteraction_TurnOffVentilation>();
		vent.faintedMichael = fainted;
		vent.runningVehicle = car;
		vent.premoddedState = vents;
		vent.postmoddedState = ventsBroken;
		vent.breakMessage = "ID0668";

		// With no NPC passed and no fainted body shown, turning the ventilation off breaks the
		// vents, posts breakMessage and ends the game on the next frame.
		vent.Interact(null);
		Assert.True(ventsBroken.activeSelf);
		Assert.False(vents.activeSelf);
		Assert.Contains(LocalizationSys.GetWithKey("ID0668"), systemText.text);
		EngineHost.Frame();
		Assert.True(gameOver.gameOverTriggered);

		gameOver.CloseMenu();
		// After the menu closes, fainting shows the body and keys and hides both the standing NPC
		// and the faint spot. With the vents already broken, no game over follows in the next two
		// steps and the achievement is stored.
		faint.Interact(michael);
		Assert.True(fainted.activeSelf && keys.activeSelf);
		Assert.False(michael.activeSelf || faint.gameObject.activeSelf);
		EngineHost.Step(2);
		Assert.False(gameOver.gameOverTriggered);
		Assert.True(Achieved("Finally no more driving"));
		NoErrors();
	}

	/// <summary>Sends the NPC walking toward a far point.</summary>
	static void Walk(GameObject npc)
	{
		// A single waypoint 50 units along x, far enough that the NPC is still under way whenever
		// a fact checks it.
		WaypointData wpd = Make(npc.name + "'s route", Vector3.zero, typeof(WaypointData)).GetComponent<WaypointData>();
		wpd.waypoints = new[] { new WaypointData.Waypoint { position = new Vector3(50f, 0f, 0f) } };
		npc.GetComponent<Route>().SetRoute(wpd);
	}

	static bool Stands(GameObject npc)
	{
		// Advances time by 0.2 seconds as a side effect, so consecutive calls look at consecutive
		// spans. Unity's Vector3 equality is approximate, so tiny drift still counts as standing.
		Vector3 was = npc.transform.position;
		EngineHost.Run(0.2f);
		return npc.transform.position == was;
	}

	[Fact]
	public void OnTheIceTheMowerAndThePianoTheNpcStopsAndActsItsPartAsTheSetPieceSays()
	{
		Level();
		// ice: the NPC slips, lies where the scene says and has one thing left to say
		GameObject susan = Npc("Susan");
		Walk(susan);
		GameObject shard = Hidden("IceShard"), puddle = Make("Puddle", Vector3.zero), lying = Make("LyingSpot", new Vector3(2f, -1f, 0f));
		var ice = Make("Ice", Vector3.zero, typeof(WorldInteraction_IceSlip), typeof(Trigger_SetLayer)).GetComponent<WorldInteraction_IceSlip>();
		ice.GetComponent<Trigger_SetLayer>().layerName = "Water";
		ice.activateIceShard = shard;
		ice.disableObject = puddle;
		ice.setVictimPosition = lying.transform;
		ice.overrideAnimation = "slip";
		ice.line = "ID0660";
		// Interact puts the walking NPC at the lying spot (2, -1), stops its route, sets the slip
		// override, shows the shard, hides the puddle and puts the ice on layer 4, Unity's
		// built-in Water layer.
		ice.Interact(susan);
		Assert.Equal(lying.transform.position, susan.transform.position);
		Assert.True(Stands(susan));
		Assert.Equal("slip", susan.GetComponent<NpcAnimationMgr>().overrideAnimation);
		Assert.True(shard.activeSelf);
		Assert.False(puddle.activeSelf);
		Assert.Equal(4, ice.gameObject.layer);
		// The line lands 0.4 seconds later, in both the BumpSpeak normal topic and DialogOverTime.
		EngineHost.Run(0.4f);
		Assert.Equal(new[] { "ID0660" }, susan.GetComponent<BumpSpeak>().GetTopic("normal").lines);
		Assert.Equal(new[] { "ID0660" }, susan.GetComponent<DialogOverTime>().lines);

		// the mower breaks only once the broken part is placed in it
		GameObject antonio = Npc("Antonio");
		Walk(antonio);
		GameObject tele = Hidden("MowerTarget");
		var mower = Spot<WorldInteraction_LawnmowerBreak>("Mower", "inv_item_TireIron", typeof(ItemTrigger_PlaceItem));
		mower.teleTrg = tele;
		mower.dot = antonio.GetComponent<DialogOverTime>();
		mower.lines = new[] { "ID0007", "ID0668" };
		mower.animan = antonio.GetComponent<NpcAnimationMgr>();
		mower.newOverride = "kneel";
		// Before the tire iron is placed, Interact does not stop the NPC.
		mower.Interact(antonio);
		Assert.False(Stands(antonio));
		inv.AddItem(typeof(inv_item_TireIron));
		mower.GetComponent<ItemUseArea>().TriggerItemUse();
		// Records the current chapter's visible hint count before the break so the increment can
		// be checked.
		int hints = journal.killPages[journal.currentChapter].hintsVisible;
		mower.Interact(antonio);
		Vector3 at = antonio.transform.position;
		// Worked trace: the first Stands call spans the move, after which the NPC sits 0.05 right
		// of and 0.125 below where it was. The second call finds it still.
		Assert.True(Stands(antonio) == false && antonio.transform.position == at + new Vector3(0.05f, -0.125f, 0f));
		Assert.True(Stands(antonio));
		Assert.True(tele.activeSelf);
		Assert.Equal("kneel", antonio.GetComponent<NpcAnimationMgr>().overrideAnimation);
		Assert.Equal(new[] { "ID0007", "ID0668" }, antonio.GetComponent<DialogOverTime>().lines);
		Assert.Equal(hints + 1, journal.killPages[journal.currentChapter].hintsVisible);

		// the broken piano is swapped for the one being fixed with the NPC under it; a mended one is only remarked on
		GameObject gene = Npc("Gene"), commenter = Npc("Nancy");
		Walk(gene);
		GameObject oldPiano = Make("Piano", Vector3.zero), fixing = Hidden("PianoFixing");
		var piano = Make("PianoSpot", Vector3.zero, typeof(WorldInteraction_PianoFix)).GetComponent<WorldInteraction_PianoFix>();
		piano.oldPiano = oldPiano;
		piano.newPiano = fixing;
		piano.successUseSpeaker = commenter;
		piano.lineBroken = "ID0624";
		piano.lineIntact = "ID2368";
		piano.activateWhenFixed = Hidden("PianoFixed");
		// Interacting as the walking NPC starts the repair: the NPC and the old piano are hidden
		// and the piano being repaired is shown. 0.2 seconds later the commenter has lineBroken.
		piano.Interact(gene);
		Assert.True(piano.isFixing);
		Assert.False(gene.activeSelf || oldPiano.activeSelf);
		Assert.True(fixing.activeSelf);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "ID0624" }, commenter.GetComponent<DialogOverTime>().lines);
		// the fix ends by itself a while later
		EngineHost.Run(10f);
		Assert.False(piano.isFixing || piano.gameObject.activeSelf);
		Assert.True(piano.activateWhenFixed.activeSelf);
		// Once the repair is done, a later interaction only has the commenter speak lineIntact.
		piano.Interact(commenter);
		Assert.Equal(new[] { "ID2368" }, commenter.GetComponent<DialogOverTime>().lines);
		NoErrors();
	}

	/// <summary>A stack of hidden things, the next of which each trigger reveals.</summary>
	static Trigger_ItemStack Stack(string name, int count)
	{
		var stack = Make(name, Vector3.zero, typeof(Trigger_ItemStack)).GetComponent<Trigger_ItemStack>();
		// Each element is a hidden child named after the stack plus its index, so Shown counts how
		// many the trigger has revealed.
		stack.stack = Enumerable.Range(0, count).Select(i => { GameObject go = Hidden(name + i); go.transform.SetParent(stack.transform); return go; }).ToArray();
		return stack;
	}

	static int Shown(Trigger_ItemStack stack)
	{
		return stack.stack.Count(go => go.activeSelf);
	}

	[Fact]
	public void RelaysPassTheirTriggerOnWhenACutsceneEndsAnItemIsHeldAThingCollidesOrByWhereTheNpcIs()
	{
		Level();
		// a cutscene launched by a trigger; what waits for its end fires once it is over
		AnimationSequencerSys seq = Hidden("Cutscene").AddComponent<AnimationSequencerSys>();
		seq.startOnStart = false;
		// A single WaitFrames item of 20 frames: still playing after ten steps and finished within
		// a further second.
		seq.sequence = new[] { new AnimationSequencerSys.SeqItem { itemType = AnimationSequencerSys.SeqItem.ItmType.WaitFrames, duration = 20f } };
		seq.gameObject.SetActive(true);
		Make("Launcher", Vector3.zero, typeof(Trigger_LaunchAniSeq)).GetComponent<Trigger_LaunchAniSeq>().aniSeq = seq;
		GameObject.Find("Launcher").FireTrigger();
		Trigger_ItemStack afterCutscene = Stack("AfterCutscene", 3);
		afterCutscene.gameObject.SetActive(false);
		// The relay is added while the stack is inactive, so aniSeqsys is set before it is
		// enabled.
		afterCutscene.gameObject.AddComponent<Trigger_WhenAniSeqSysEnds>().aniSeqsys = seq;
		afterCutscene.gameObject.SetActive(true);
		EngineHost.Step(10);
		Assert.True(seq.IsPlaying);
		Assert.Equal(0, Shown(afterCutscene));
		EngineHost.Run(1f);
		Assert.False(seq.IsPlaying);
		Assert.NotEqual(0, Shown(afterCutscene));

		// holding the item fires once, then the relay is done
		Trigger_ItemStack onItem = Stack("OnDagger", 2);
		// Two steps without the dagger reveal nothing. After the dagger is added, one element
		// shows and the relay's object is deactivated, so it cannot fire again.
		onItem.gameObject.AddComponent<TriggerByPosessingItem>().itemName = "inv_item_Dagger";
		EngineHost.Step(2);
		Assert.Equal(0, Shown(onItem));
		inv.AddItem(typeof(inv_item_Dagger));
		EngineHost.Step(2);
		Assert.Equal(1, Shown(onItem));
		Assert.False(onItem.gameObject.activeSelf);

		// inside or outside the room, by whether the NPC is seen there
		GameObject susan = Npc("Susan");
		// The NPC's floor starts active, so the first fire goes inside. With the floor hidden the
		// next two fire outside, giving one inside and two outside.
		susan.GetComponent<Route>().currentFloor = Make("Floor2", Vector3.zero);
		Trigger_ItemStack inside = Stack("Inside", 2), outside = Stack("Outside", 2);
		var which = Make("SusanCheck", Vector3.zero, typeof(Trigger_SusanConditionalWMbreak)).GetComponent<Trigger_SusanConditionalWMbreak>();
		which.needsVisible = susan.GetComponent<Route>();
		which.insideRoomTriggers = inside.gameObject;
		which.outsideRoomTriggers = outside.gameObject;
		which.gameObject.FireTrigger();
		susan.GetComponent<Route>().currentFloor.SetActive(false);
		which.gameObject.FireTrigger();
		which.gameObject.FireTrigger();
		Assert.Equal(1, Shown(inside));
		Assert.Equal(2, Shown(outside));

		// a thrown thing hitting a vase plays its breaking and puts it away, and so goes itself
		GameObject vase = Make("Vase", Vector3.zero, typeof(BoxCollider2D), typeof(Trigger_AnimationAndDisable));
		vase.GetComponent<Trigger_AnimationAndDisable>().animationName = "break";
		GameObject stone = Make("Stone", Vector3.zero, typeof(BoxCollider2D), typeof(Trigger_OnCollisionAnimation));
		stone.GetComponent<Trigger_OnCollisionAnimation>().DisableMeToo = true;
		// The stone touching the player's collider keeps its object. Touching the vase plays the
		// break, disables the vase, and because DisableMeToo is set, disables the stone too.
		stone.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
		Assert.True(stone.activeSelf);
		stone.SendMessage("OnTriggerEnter2D", vase.GetComponent<Collider2D>());
		Assert.False(vase.activeSelf || stone.activeSelf);

		// a special object entering fires once when so set
		Trigger_ItemStack plate = Stack("PressurePlate", 3);
		plate.gameObject.AddComponent<OnCollisionTrigger>().once = true;
		GameObject crate = Make("Crate", Vector3.zero, typeof(BoxCollider2D));
		// Worked trace: on its default layer the crate is ignored, on the SpecialObject layer it
		// fires, and the repeat is ignored because once is set. One element shows.
		plate.gameObject.SendMessage("OnTriggerEnter2D", crate.GetComponent<Collider2D>());
		crate.layer = LayerMask.NameToLayer("SpecialObject");
		plate.gameObject.SendMessage("OnTriggerEnter2D", crate.GetComponent<Collider2D>());
		plate.gameObject.SendMessage("OnTriggerEnter2D", crate.GetComponent<Collider2D>());
		Assert.Equal(1, Shown(plate));
		NoErrors();
	}

	[Fact]
	public void TheSmallerThingsAnNpcDoesAtAWaypointFireTriggersShowThingsStopRoutesChangeItsLinesOrEndTheGame()
	{
		Level();
		GameObject npc = Npc("Charles");
		Trigger_ItemStack onThis = Stack("Doorbell", 3), onOther = Stack("Lamp", 3);
		var ring = onThis.gameObject.AddComponent<WorldInteraction_ActivateTriggers>();
		ring.onOther = onOther.gameObject;
		// One Interact reveals the next element of both its own stack and the onOther stack.
		ring.Interact(npc);
		Assert.Equal(1, Shown(onThis));
		Assert.Equal(1, Shown(onOther));

		// only heard on the floor shown and within reach of the player
		GameObject floor = Hidden("Floor2");
		Trigger_ItemStack near = Stack("Knock", 3);
		var knock = near.gameObject.AddComponent<WorldInteraction_ActivateIfCloseEnough>();
		knock.requiredFloor = floor;
		knock.maxDistance = 3f;
		near.transform.position = new Vector3(2f, 0f, 0f);
		// Worked trace with the knock at (2, 0) and a reach of 3: the first call, floor hidden,
		// does nothing. The second, floor shown and player where Level left it, fires. Moved to
		// (-2, 0), the player is 4 units off and the third call does nothing.
		knock.Interact(npc);
		floor.SetActive(true);
		knock.Interact(npc);
		player.transform.position = new Vector3(-2f, 0f, 0f);
		knock.Interact(npc);
		Assert.Equal(1, Shown(near));

		GameObject sign = Hidden("Sign");
		// Interact shows the hidden object that holds the component.
		sign.AddComponent<WorldInteraction_ActivateTarget>().Interact(npc);
		Assert.True(sign.activeSelf);

		// another NPC stops once a thing is there, and the NPC takes up its pose
		GameObject will = Npc("Will");
		Walk(will);
		var stop = Make("Gate", Vector3.zero, typeof(WorldInteraction_StopRouteIfObjectActive)).GetComponent<WorldInteraction_StopRouteIfObjectActive>();
		stop.checkObject = Hidden("GateClosed");
		stop.targetRoute = will.GetComponent<Route>();
		// While the check object is hidden the other NPC keeps walking. Once it is shown, the same
		// Interact stops that NPC's route.
		stop.Interact(npc);
		Assert.False(Stands(will));
		stop.checkObject.SetActive(true);
		stop.Interact(npc);
		Assert.True(Stands(will));
		var pose = Make("Bench", Vector3.zero, typeof(WorldInteraction_SetAnimOverride)).GetComponent<WorldInteraction_SetAnimOverride>();
		pose.overrideAnim = "sit";
		pose.targetAniMgr = npc.GetComponent<NpcAnimationMgr>();
		pose.Interact(npc);
		Assert.Equal("sit", npc.GetComponent<NpcAnimationMgr>().overrideAnimation);

		// the NPC's lines alternate on each visit, the second set from the start
		npc.SetActive(false);
		var toggle = npc.AddComponent<WorldInteraction_ToggleSpeakLines>();
		toggle.lines1 = new[] { "ID0007" };
		toggle.lines2 = new[] { "ID0660" };
		npc.SetActive(true);
		EngineHost.Frame();
		Assert.Equal(new[] { "ID0660" }, npc.GetComponent<BumpSpeak>().GetTopic("normal").lines);
		toggle.Interact(npc);
		Assert.Equal(new[] { "ID0007" }, npc.GetComponent<BumpSpeak>().GetTopic("normal").lines);

		Make("Cliff", Vector3.zero, typeof(WorldInteraction_GameOver)).GetComponent<WorldInteraction_GameOver>().Interact(npc);
		EngineHost.Frame();
		Assert.True(gameOver.IsMenuOpen());
		NoErrors();
	}

	[Fact]
	public void APosterHoldsTheCameraAndHidesThePlayerUntilHeWalksOffUsesOrTheGameSaves()
	{
		Level();
		StaticRoomBinding rooms = Make("Rooms", Vector3.zero, typeof(StaticRoomBinding)).GetComponent<StaticRoomBinding>();
		rooms.activateByObject = player.transform;
		GameObject cancel = Hidden("CancelAreas"), touch = Make("TouchArea", Vector3.zero);
		var poster = Make("Poster", new Vector3(1f, 1f, 0f), typeof(Trigger_Poster)).GetComponent<Trigger_Poster>();
		// The camera target is the poster itself at (1, 1). Firing rebinds the room binding from
		// the player to it, hides the player sprite and touch area and shows the cancel areas.
		poster.temp_cameraTarget = poster.transform;
		poster.UICancelAreas = cancel;
		poster.TouchArea = touch;
		EngineHost.Frame();
		SpriteRenderer sprite = player.GetComponent<SpriteRenderer>();

		poster.gameObject.FireTrigger();
		Assert.Same(poster.transform, rooms.activateByObject);
		Assert.False(sprite.enabled || touch.activeSelf);
		Assert.True(cancel.activeSelf);
		// the press that opened it does not close it
		Press(KeyCode.E);
		Assert.False(sprite.enabled);
		EngineHost.Run(0.5f);
		// After half a second a second E press leaves the poster: the sprite and touch area return
		// and the rooms follow the player again.
		Press(KeyCode.E);
		Assert.True(sprite.enabled && touch.activeSelf);
		Assert.Same(player.transform, rooms.activateByObject);

		poster.gameObject.FireTrigger();
		// Second way out: after 0.6 seconds, three steps holding D walk the player off.
		EngineHost.Run(0.6f);
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Step(3);
		EngineHost.SetKey(KeyCode.D, false);
		Assert.True(sprite.enabled);
		Assert.Same(player.transform, rooms.activateByObject);

		poster.gameObject.FireTrigger();
		// Third way out: a quicksave restores the sprite and hides the cancel areas.
		SavingManager.GetInstance().Save(SaveFileMgr.GetQuicksaveFilename());
		Assert.True(sprite.enabled);
		Assert.False(cancel.activeSelf);
		NoErrors();
	}

	[Fact]
	public void ItemUsesGiveTakeAndRigThingsAndAThingFoundFinishesItsChoreWithThanks()
	{
		Level();
		var shelf = Make("Shelf", Vector3.zero, typeof(ItemTrigger_RetrieveItem)).GetComponent<ItemTrigger_RetrieveItem>();
		shelf.itemToGive = "inv_item_Screwdriver";
		shelf.gameObject.FireTrigger();
		Assert.True(inv.HasItem(typeof(inv_item_Screwdriver)));
		// With deactivate set, the shelf still gives a second screwdriver, making two items, and
		// then disables itself.
		shelf.deactivate = true;
		shelf.gameObject.FireTrigger();
		Assert.Equal(2, inv.inventory.Count);
		Assert.False(shelf.gameObject.activeSelf);

		var stove = Spot<ItemTrigger_StoveScrewdriver>("Stove", "inv_item_Screwdriver", typeof(WorldInteraction_GeneStove));
		// The screwdriver used on the stove sets stoveRigged on its WorldInteraction_GeneStove and
		// posts ID2407.
		stove.GetComponent<ItemUseArea>().TriggerItemUse();
		Assert.True(stove.GetComponent<WorldInteraction_GeneStove>().stoveRigged);
		Assert.Contains(LocalizationSys.GetWithKey("ID2407"), systemText.text);

		var drop = Make("Drain", Vector3.zero, typeof(ItemTrigger_LoseItem)).GetComponent<ItemTrigger_LoseItem>();
		drop.itemToLose = "inv_item_Screwdriver";
		// The drain takes a screwdriver and disables itself, leaving a single item.
		drop.gameObject.FireTrigger();
		EngineHost.Frame();
		Assert.Single(inv.inventory);
		Assert.False(drop.gameObject.activeSelf);

		// the washing machine takes every white sock and nothing else
		inv.AddItem(typeof(inv_item_Sock_White));
		inv.AddItem(typeof(inv_item_Sock_Blue));
		inv.AddItem(typeof(inv_item_Sock_White));
		var wash = Make("Washer", Vector3.zero, typeof(Trigger_RemoveAllItemsOfType)).GetComponent<Trigger_RemoveAllItemsOfType>();
		wash.itemType = "inv_item_Sock_White";
		// Worked trace: screwdriver, white, blue, white becomes screwdriver, blue. The remaining
		// items keep their order.
		wash.gameObject.FireTrigger();
		Assert.Equal(new[] { typeof(inv_item_Screwdriver), typeof(inv_item_Sock_Blue) }, inv.inventory.Select(i => i.GetType()));

		// the thing found counts only once its chore is started, and then once
		var chore = new JournalMgr.Chore { choreName = "Find the pencil", progressGain = 50, thanksLine = "ID0660" };
		journal.chores = new[] { chore };
		GameObject mother = Npc("Mother");
		mother.SetActive(false);
		mother.AddComponent<ItemUseArea>().allowedItem = "inv_item_Pencil";
		// Added while the NPC is hidden so choreNam is set before the component is enabled.
		mother.AddComponent<ItemTrigger_EarringsChore>().choreNam = "Find the pencil";
		mother.SetActive(true);
		inv.AddItem(typeof(inv_item_Pencil));
		// Used before the chore starts, the pencil gives no progress. After started is set, two
		// uses add progressGain 50 once, mark the chore finished, take the pencil and give the NPC
		// the thanksLine.
		mother.GetComponent<ItemUseArea>().TriggerItemUse();
		Assert.Equal(0, journal.choreProgress);
		chore.started = true;
		mother.GetComponent<ItemUseArea>().TriggerItemUse();
		mother.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Step(2);
		Assert.Equal(50, journal.choreProgress);
		Assert.True(chore.finished);
		Assert.False(inv.HasItem(typeof(inv_item_Pencil)));
		Assert.Equal(new[] { "ID0660" }, mother.GetComponent<DialogOverTime>().lines);
		NoErrors();
	}

	[Fact]
	public void EachSuicideSeenIsKeptInTheAchievementFileAndTheThirdGrantsItsAchievement()
	{
		Level();
		// Each pass checks the achievement is not yet earned, then fires a stat for one name; only
		// after the third is it earned. The stats are also written, one per line in firing order,
		// to achievements.txt under dataDir.
		foreach (string who in new[] { "James", "Antonio", "Jovita" })
		{
			Assert.False(Achieved("Dr. Kevorkian"));
			var stat = Make("Seen" + who, Vector3.zero, typeof(Trigger_SetStat)).GetComponent<Trigger_SetStat>();
			stat.statName = "suicide_" + who;
			stat.gameObject.FireTrigger();
		}
		Assert.True(Achieved("Dr. Kevorkian"));
		Assert.Equal(new[] { "suicide_James", "suicide_Antonio", "suicide_Jovita" }, File.ReadAllLines(Path.Combine(dataDir, "achievements.txt")));
		NoErrors();
	}

	[Fact]
	public void TheIntroShowsTheDisclaimerLoadersLogoAndTypedStoryFramesThenOpensTheMenuOrAtOnceOnSkip()
	{
		IntroMgr intro = null;
		Text narration = null;
		EngineHost.AddScene("0_intro", () =>
		{
			NpcScene.Localization();
			new GameObject("StartupSettings").AddComponent<startupSettingMgr>();
			// The music system and an object marked DontDestroyOnLoad sit in the intro scene. The
			// music is expected muted during the intro and the marked object gone once the menu
			// scene is active.
			new GameObject("Music", typeof(AudioSource), typeof(InGameMusicSys));
			new GameObject("KeepMuted", typeof(DontDestroyOnLoad));
			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			UI("PadHint", canvas, typeof(IntroDetectJoypad));
			intro = new GameObject("IntroMgr").AddComponent<IntroMgr>();
			intro.splashFrame = UI("SplashFrame", canvas, typeof(Image)).GetComponent<Image>();
			intro.crossfadeImage = UI("Crossfade", canvas, typeof(Image)).GetComponent<Image>();
			narration = intro.narrationTxt = UI("Narration", canvas, typeof(Text)).GetComponent<Text>();
			intro.stripeAnimationObj = UI("Stripes", canvas);
			intro.frameAnimationObj = UI("Flashing", canvas);
			intro.disclaimer = UI("Disclaimer", canvas);
			intro.loaderObject = UI("Loader", canvas);
			intro.secondLoadingObject = UI("SecondLoader", canvas);
			intro.logoSplash = UI("Logo", canvas, typeof(Image));
			intro.stillframeObject = UI("StillFrame", canvas);
			intro.loaderObject.SetActive(false);
			intro.secondLoadingObject.SetActive(false);
			intro.logoSplash.SetActive(false);
			intro.analyticsPanel = UI("AnalyticsPanel", canvas);
			UI("Allow", intro.analyticsPanel, typeof(Toggle));
			intro.loadingScreen = UI("LoadingScreen", canvas);
			UI("LoadingText", intro.loadingScreen, typeof(Text));
			intro.errorMsg = UI("Error", canvas, typeof(Text)).GetComponent<Text>();
			intro.musicManager = new GameObject("IntroMusic", typeof(AudioSource));
			intro.audioPlayer = new GameObject("FrameAudio").AddComponent<AudioSource>();
			// The settings 1, 2, 3 and 4 seconds line up with samples at 0.5, 1.5, 2.5, 3.5 and
			// 4.5 seconds, each landing in a different part: disclaimer, loader, second loader,
			// logo, then the first story frame.
			intro.disclaimerduration = 1f;
			intro.loaderDuration = 2f;
			intro.secloadDuration = 3f;
			intro.logoDuration = 4f;
			// The first frame has a line to type and a long duration; the second has empty
			// narration and lasts one second.
			intro.sequence = new[] {
				new IntroMgr.Frame { image = Resources.Load<Sprite>("Intro/frame1"), narration = "ID0007", duration = 30f },
				new IntroMgr.Frame { image = Resources.Load<Sprite>("Intro/frame2"), narration = "", duration = 1f },
			};
		});
		EngineHost.AddScene("1_menu", () => { });
		// the analytics question was answered at an earlier start
		PlayerPrefs.SetInt("set_analytics", 1);
		SceneManager.LoadScene(0);
		EngineHost.Run(0.5f);
		Assert.True(InGameMusicSys.GetInstance().isMuted);
		Assert.True(intro.disclaimer.activeSelf);
		Assert.NotNull(GameObject.Find("PadHint"));
		EngineHost.Run(1f);
		Assert.False(intro.disclaimer.activeSelf || intro.analyticsPanel.activeSelf);
		Assert.True(intro.loaderObject.activeSelf);
		EngineHost.Run(1f);
		Assert.True(intro.secondLoadingObject.activeSelf);
		EngineHost.Run(1f);
		Assert.True(intro.logoSplash.activeSelf);
		EngineHost.Run(1f);
		Assert.True(intro.stillframeObject.activeSelf);
		Assert.Equal("frame1", intro.crossfadeImage.sprite.name);
		string line = LocalizationSys.GetWithKey("ID0007");
		// At 4.5 seconds the shown text is a proper prefix of the localized line. A further 0.2
		// seconds per character is enough to finish typing it.
		Assert.InRange(narration.text.Length, 1, line.Length - 1);
		Assert.StartsWith(narration.text, line);
		EngineHost.Run(0.2f * line.Length);
		Assert.Equal(line, narration.text);
		Assert.Equal("0_intro", SceneManager.GetActiveScene().name);
		// the typed frame ends two seconds later, then the last one, then the fade out
		EngineHost.Run(4f);
		Assert.Equal("1_menu", SceneManager.GetActiveScene().name);
		Assert.Null(GameObject.Find("KeepMuted"));

		// with a pad connected its hint is not shown; skipping after the disclaimer goes straight on
		EngineHost.SetJoystickNames("Gamepad");
		SceneManager.LoadScene(0);
		EngineHost.Run(1.5f);
		Assert.Null(GameObject.Find("PadHint"));
		Press(KeyCode.Space);
		EngineHost.Step(2);
		Assert.Equal("1_menu", SceneManager.GetActiveScene().name);

		// a touch skip while the analytics question shows does not skip once it is answered
		PlayerPrefs.DeleteKey("set_analytics");
		SceneManager.LoadScene(0);
		EngineHost.Run(1.5f);
		Assert.True(intro.analyticsPanel.activeSelf);
		// Skip is called while the question shows. Once the panel is hidden the intro stays in its
		// scene and the loading screen is not shown.
		intro.Skip();
		EngineHost.Step(2);
		intro.analyticsPanel.SetActive(false);
		EngineHost.Run(0.5f);
		Assert.Equal("0_intro", SceneManager.GetActiveScene().name);
		Assert.False(intro.loadingScreen.activeSelf);
		NoErrors();
	}

	[Fact]
	public void CameraTriggersAndAreasMoveTheCameraAndItsBackgroundColourIsCopiedToTheBackdrops()
	{
		Level();
		StaticRoomBinding rooms = Make("Rooms", Vector3.zero, typeof(StaticRoomBinding)).GetComponent<StaticRoomBinding>();
		rooms.activateByObject = player.transform;
		CameraFollowing cam = CameraFollowing.GetInstance();
		GameObject window = Make("Window", new Vector3(6f, 2f, 0f));
		var look = Make("LookOut", Vector3.zero, typeof(Trigger_SetCameraTarget)).GetComponent<Trigger_SetCameraTarget>();
		look.camTargetObj = window.transform;
		// Firing with a target moves both the camera target and the room binding to the window.
		// With camTargetObj null, the same trigger returns both to the player.
		look.gameObject.FireTrigger();
		Assert.Same(window.transform, cam.TargetAccessor);
		Assert.Same(window.transform, rooms.activateByObject);
		look.camTargetObj = null;
		look.gameObject.FireTrigger();
		Assert.Same(player.transform, cam.TargetAccessor);
		Assert.Same(player.transform, rooms.activateByObject);

		// in the hall the camera holds its height and widens its view while the player is there
		var hall = Make("HallCamera", Vector3.zero, typeof(CameraOverrider)).GetComponent<CameraOverrider>();
		hall.cameraFollower = cam;
		hall.overrideTarget = player.transform;
		// Rect(-1, -1, 2, 2) spans x and y from -1 to 1. Half a second in, the camera is at y 4
		// with orthographic size 6. With the player moved to x 3, a second later the view size is
		// back to its stored value and y is near 0.
		hall.areas = new[] { new Rect(-1f, -1f, 2f, 2f) };
		hall.yCoord = 4f;
		hall.minViewSize = 6f;
		float size = cam.viewSize;
		EngineHost.Run(0.5f);
		Assert.Equal(4f, cam.transform.position.y, 3);
		Assert.Equal(6f, cam.GetComponent<Camera>().orthographicSize, 3);
		player.transform.position = new Vector3(3f, 0f, 0f);
		EngineHost.Run(1f);
		Assert.Equal(size, cam.viewSize);
		Assert.InRange(cam.transform.position.y, -0.1f, 0.1f);

		// The camera colour has alpha 0 while both copies are expected with alpha 1, so only the
		// RGB part is carried over.
		cam.GetComponent<Camera>().backgroundColor = new Color(0.2f, 0.3f, 0.4f, 0f);
		var colours = Make("Backdrops", Vector3.zero, typeof(CameraBackgroundColorMgr)).GetComponent<CameraBackgroundColorMgr>();
		colours.backgroundImages = new[] { UI("Letterbox", null, typeof(Image)).GetComponent<Image>() };
		colours.inWorldImages = new[] { Make("Sky", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
		EngineHost.Frame();
		Assert.Equal(new Color(0.2f, 0.3f, 0.4f, 1f), colours.backgroundImages[0].color);
		Assert.Equal(new Color(0.2f, 0.3f, 0.4f, 1f), colours.inWorldImages[0].color);
		NoErrors();
	}

	[Fact]
	public void UiEffectsBlinkAnimateAndMirrorTheirObjectsOverFrames()
	{
		GameObject canvas = UI("Canvas", null, typeof(Canvas));
		Image pulse = UI("Pulse", canvas, typeof(Image), typeof(uiImageBlinker)).GetComponent<Image>();
		Text press = UI("PressStart", canvas, typeof(Text), typeof(uiTextBlinker)).GetComponent<Text>();
		Sprite[] frames = { Resources.Load<Sprite>("fx/a"), Resources.Load<Sprite>("fx/b"), Resources.Load<Sprite>("fx/c") };
		GameObject puff = UI("Puff", canvas, typeof(Image));
		puff.SetActive(false);
		puff.AddComponent<uiSpriteAnimator>().frames = frames;
		puff.GetComponent<uiSpriteAnimator>().destroyAfterEnd = true;
		puff.SetActive(true);
		GameObject stripes = UI("Stripes", canvas, typeof(Image));
		stripes.SetActive(false);
		stripes.AddComponent<uiLoadingStripes>().stripes = frames;
		stripes.SetActive(true);

		var alphas = new HashSet<float>();
		var shown = new HashSet<bool>();
		var puffs = new List<Sprite>();
		var stripeSprites = new HashSet<Sprite>();
		// Thirty frames of sampling: every pulse alpha seen, every text-enabled state seen, each
		// change of the puff sprite while the puff exists, and the stripe sprites used.
		for (int i = 0; i < 30; i++)
		{
			EngineHost.Frame();
			alphas.Add(pulse.color.a);
			shown.Add(press.enabled);
			if (puff && (puffs.Count == 0 || puffs[puffs.Count - 1] != puff.GetComponent<Image>().sprite)) puffs.Add(puff.GetComponent<Image>().sprite);
			stripeSprites.Add(stripes.GetComponent<Image>().sprite);
		}
		// Superset, then Subset: the pulse alpha reached at least 0.5, 0.75 and 1, and never left
		// the quarter steps from 0 to 1.
		Assert.Superset(new HashSet<float> { 0.5f, 0.75f, 1f }, alphas);
		Assert.Subset(new HashSet<float> { 0f, 0.25f, 0.5f, 0.75f, 1f }, alphas);
		// Two distinct values mean the text blinker was both enabled and disabled.
		Assert.Equal(2, shown.Count);
		// The puff showed a, b and c once each in order, then destroyed itself because
		// destroyAfterEnd is set.
		Assert.Equal(frames, puffs);
		Assert.False(puff);
		// null is dropped for frames before the stripes had a sprite; all three sprites were used.
		stripeSprites.Remove(null);
		Assert.Equal(3, stripeSprites.Count);

		// the overlay grows and fades over half a second, then hides
		GameObject overlay = UI("Overlay", canvas, typeof(Image), typeof(uiInvOverlayEffect));
		overlay.SetActive(false);
		// Prime is called on the inactive overlay. At 0.25 seconds its scale is between 1.2 and
		// 1.3 and its alpha between 0.4 and 0.6; by 0.55 it is hidden.
		overlay.GetComponent<uiInvOverlayEffect>().Prime(frames[0]);
		EngineHost.Run(0.25f);
		Assert.InRange(overlay.transform.localScale.x, 1.2f, 1.3f);
		Assert.InRange(overlay.GetComponent<Image>().color.a, 0.4f, 0.6f);
		EngineHost.Run(0.3f);
		Assert.False(overlay.activeSelf);

		// a proxy on another canvas follows its source and shows its sprite while the source is shown
		GameObject top = UI("TopCanvas", null, typeof(Canvas));
		GameObject icon = UI("Icon", canvas, typeof(Image));
		icon.SetActive(false);
		icon.GetComponent<Image>().sprite = frames[1];
		// The duplicate is set up while the icon is hidden. After the icon moves to (30, 40), the
		// proxy (the top canvas's first child) sits there with the icon's sprite. It is disabled
		// while the icon is inactive and removed once the icon is destroyed.
		icon.AddComponent<uiMakeDuplicate>().targetCanvas = top.GetComponent<Canvas>();
		icon.SetActive(true);
		EngineHost.Frame();
		icon.transform.position = new Vector3(30f, 40f, 0f);
		EngineHost.Frame();
		Image proxy = top.transform.GetChild(0).GetComponent<Image>();
		Assert.Equal(new Vector3(30f, 40f, 0f), proxy.transform.position);
		Assert.Same(frames[1], proxy.sprite);
		icon.SetActive(false);
		EngineHost.Frame();
		Assert.False(proxy.enabled);
		UnityEngine.Object.Destroy(icon);
		EngineHost.Step(2);
		Assert.Equal(0, top.transform.childCount);
		NoErrors();
	}

	static GameObject Reward(string name, Vector3 position, Type type)
	{
		// Every reward gets a SpriteRenderer, whose enabled flag the chore-rewards fact reads to
		// see whether the reward is shown.
		return Make(name, position, typeof(SpriteRenderer), type);
	}

	[Fact]
	public void TheChoreRewardsShowOnceUnlockedTheOuijaSpellsTheRiddleTheMusicBoxFindsItsSpotAndTheTricycleIsRidden()
	{
		Level();
		journal.killPages[journal.currentChapter].riddle = "ID0660";
		GameObject ouija = Reward("Ouija", new Vector3(1f, 0f, 0f), typeof(Ouija_Item));
		GameObject box = Reward("Musicbox", new Vector3(-1f, 0f, 0f), typeof(Musicbox_Item));
		GameObject trike = Reward("Tricycle", new Vector3(0f, 1f, 0f), typeof(Tricycle_Item));
		GameObject spot = Make("MusicSpot", new Vector3(0f, -12f, 0f), typeof(MusicBoxTarget), typeof(TimedDisable));
		spot.GetComponent<MusicBoxTarget>().currentFloor = Make("Basement", Vector3.zero);
		EngineHost.Frame();
		Assert.False(ouija.GetComponent<SpriteRenderer>().enabled || box.GetComponent<SpriteRenderer>().enabled || trike.GetComponent<SpriteRenderer>().enabled);
		// At chore progress 0 none of the three sprites shows; at 300 all three show on the next
		// frame.
		journal.choreProgress = 300;
		EngineHost.Frame();
		Assert.True(ouija.GetComponent<SpriteRenderer>().enabled && box.GetComponent<SpriteRenderer>().enabled && trike.GetComponent<SpriteRenderer>().enabled);

		// Targeting the ouija and pressing E opens the full-screen message with the current
		// chapter's riddle.
		targeting.SetTarget(ouija);
		Press(KeyCode.E);
		Assert.True(fullscreen.activeSelf);
		Assert.Equal(LocalizationSys.GetWithKey("ID0660"), fullscreen.GetComponentInChildren<Text>().text);
		EngineHost.Run(5.1f);

		// the music box, picked up, tells how far its spot is from where it is played
		targeting.SetTarget(box);
		Press(KeyCode.E);
		Assert.False(box.activeSelf);
		Assert.True(inv.HasItem(typeof(inv_item_Musicbox)));
		// Worked distance: the spot at y -12 and the player at y -5 are 7 apart, and the posted
		// line carries 7 between ID2409 and ID1205. The spot is active afterwards.
		inv.Holster(inv.inventory[0]);
		player.transform.position = new Vector3(0f, -5f, 0f);
		targeting.SetTarget(null);
		EngineHost.Run(0.2f);
		Press(KeyCode.E);
		Assert.Contains(LocalizationSys.GetWithKey("ID2409") + "7" + LocalizationSys.GetWithKey("ID1205"), systemText.text);
		Assert.True(spot.activeSelf);

		// on the tricycle the player rides twice as fast until he gets off where he is
		player.transform.position = Vector3.zero;
		targeting.SetTarget(trike);
		Press(KeyCode.E);
		Assert.True(move.isUsingTricycle);
		Assert.False(trike.activeSelf);
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Run(0.5f);
		EngineHost.SetKey(KeyCode.D, false);
		// Worked speed: D held for 0.5 seconds from the origin ends between 2.5 and 3.1 on x, that
		// is 5 to 6.2 units per second.
		Assert.InRange(player.transform.position.x, 2.5f, 3.1f);
		// R dismounts, and the tricycle reappears at the player's position.
		Press(KeyCode.R);
		EngineHost.Frame();
		Assert.False(move.isUsingTricycle);
		Assert.True(trike.activeSelf);
		Assert.Equal(player.transform.position, trike.transform.position);
		NoErrors();
	}

	[Fact]
	public void TheLoadedGunFiredAtAnNpcInSightKillsHimAndEndsTheGame()
	{
		Level();
		GameObject npc = Npc("Terrence");
		npc.transform.position = new Vector3(1.5f, 0f, 0f);
		npc.AddComponent<BoxCollider2D>();
		inv.AddItem(typeof(inv_item_LoadedGun), true);
		targeting.SetTarget(npc);
		EngineHost.Run(0.2f);
		// The NPC 1.5 units to the right has a collider and is targeted. After 0.2 seconds E
		// stores the achievement and opens the game-over menu, while the player's collider stays
		// enabled.
		Press(KeyCode.E);
		Assert.True(Achieved("Oops!"));
		Assert.True(gameOver.IsMenuOpen());
		Assert.True(player.GetComponent<Collider2D>().enabled);
		NoErrors();
	}

	[Fact]
	public void AHoldOnMenuOpsRefusesQuickSavesAndALoadClearsWhatBelongsOnlyToThisRun()
	{
		Level();
		Make("Setup003", Vector3.zero, typeof(SetupActivation_Configurator)).GetComponent<SetupActivation_Configurator>().setupGraphicalName = "ID0007";
		GameObject hold = Make("CutsceneHold", Vector3.zero, typeof(DisableMenuOps));
		// While a DisableMenuOps object is active, F5 posts ID1193 and writes no quicksave. With
		// it hidden, F5 writes one within three steps.
		Press(KeyCode.F5);
		Assert.Contains(LocalizationSys.GetWithKey("ID1193"), systemText.text);
		Assert.Empty(SaveFileMgr.GetSavesList(true));
		hold.SetActive(false);
		Press(KeyCode.F5);
		EngineHost.Step(3);
		Assert.Single(SaveFileMgr.GetSavesList(true));

		GameObject splash = Make("Splash", Vector3.zero, typeof(DestroyOnPreLoad));
		GameObject drop = Make("DroppedNote", Vector3.zero, typeof(DestroyOnLoad));
		EngineHost.Frame();
		// Worked order: F9 removes the DestroyOnPreLoad object at once, while the DestroyOnLoad
		// one is only seen gone a second later, after the load.
		Press(KeyCode.F9);
		Assert.False(splash);
		EngineHost.Run(1f);
		Assert.False(drop);
		NoErrors();
	}

	[Fact]
	public void HelpersHideAfterATimeMirrorAnotherObjectHoldACrossAndKeepARectNarrow()
	{
		Level();
		GameObject flash = Hidden("Flash");
		// A 0.5-second timer keeps the flash shown at 0.45 and has it hidden by 0.55. Enabling it
		// again starts a fresh count, so it is shown at 0.45 again.
		flash.AddComponent<DisableOverTime>().timer = 0.5f;
		flash.SetActive(true);
		EngineHost.Run(0.45f);
		Assert.True(flash.activeSelf);
		EngineHost.Run(0.1f);
		Assert.False(flash.activeSelf);
		flash.SetActive(true);
		EngineHost.Run(0.45f);
		Assert.True(flash.activeSelf);

		GameObject lit = Hidden("Lit"), dark = Make("Dark", Vector3.zero);
		GameObject lamp = Hidden("Lamp");
		// Two MatchEnabledState on one lamp: the plain one copies the lamp's active state to lit,
		// the inverted one copies the opposite to dark, on both enable and disable.
		lamp.AddComponent<MatchEnabledState>().linkedComponent = lit;
		var inverted = lamp.AddComponent<MatchEnabledState>();
		inverted.linkedComponent = dark;
		inverted.invert = true;
		lamp.SetActive(true);
		Assert.True(lit.activeSelf);
		Assert.False(dark.activeSelf);
		lamp.SetActive(false);
		Assert.False(lit.activeSelf);
		Assert.True(dark.activeSelf);

		var cross = Make("Cross", Vector3.zero, typeof(Trigger_RotateCross)).GetComponent<Trigger_RotateCross>();
		Make("HoldCross", Vector3.zero, typeof(ForceCrossOrientation)).GetComponent<ForceCrossOrientation>().crossObject = cross;
		// Tipping the cross over is undone within one frame by ForceCrossOrientation.
		cross.isUpright = false;
		EngineHost.Frame();
		Assert.True(cross.isUpright);

		RectTransform bubble = (RectTransform)UI("Bubble", UI("Canvas", null, typeof(Canvas)), typeof(MaxRectSize)).transform;
		bubble.GetComponent<MaxRectSize>().maxWidth = 300f;
		// Worked size: a width of 305 against a maxWidth of 300 ends at 299 after one frame, with
		// the anchored position at zero.
		bubble.sizeDelta = new Vector2(305f, 50f);
		EngineHost.Frame();
		Assert.Equal(299f, bubble.rect.width);
		Assert.Equal(Vector2.zero, bubble.anchoredPosition);
		NoErrors();
	}

	[Fact]
	public void SpritesBlinkFadeInStepByStepGoBackToTheirRestingFrameAndSortAroundThePlayer()
	{
		Level();
		SpriteRenderer blink = Make("Beacon", Vector3.zero, typeof(SpriteRenderer), typeof(SpriteBlinker)).GetComponent<SpriteRenderer>();
		// Worked timeline: shown at 0.45 seconds, hidden at 0.55 and still hidden at 1.15, shown
		// again at 1.35.
		EngineHost.Run(0.45f);
		Assert.True(blink.enabled);
		EngineHost.Run(0.1f);
		Assert.False(blink.enabled);
		EngineHost.Run(0.6f);
		Assert.False(blink.enabled);
		EngineHost.Run(0.2f);
		Assert.True(blink.enabled);

		var ghost = Make("Ghost", Vector3.zero, typeof(SpriteRenderer), typeof(Trigger_FadeSpriteIn)).GetComponent<Trigger_FadeSpriteIn>();
		ghost.duration = 1f;
		// Records each change of alpha over 70 frames. A one-second fade is expected to go 0,
		// 0.25, 0.5, 0.75, 1 in quarter steps, with no value in between.
		ghost.gameObject.FireTrigger();
		var alphas = new List<float>();
		for (int i = 0; i < 70; i++)
		{
			EngineHost.Frame();
			float a = ghost.GetComponent<SpriteRenderer>().color.a;
			if (alphas.Count == 0 || alphas[alphas.Count - 1] != a) alphas.Add(a);
		}
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 1f }, alphas);

		Sprite rest = Resources.Load<Sprite>("door_closed");
		GameObject door = Hidden("Door");
		door.AddComponent<SpriteRenderer>().sprite = rest;
		door.AddComponent<AnimationSystem>();
		door.AddComponent<SpriteReset>();
		door.SetActive(true);
		// One frame after enabling, the sprite is swapped to the open door. The next frame
		// SpriteReset has put back the sprite set before the door was enabled.
		EngineHost.Frame();
		door.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("door_open");
		EngineHost.Frame();
		Assert.Same(rest, door.GetComponent<SpriteRenderer>().sprite);

		SpriteRenderer chair = Make("Chair", new Vector3(0f, 2f, 0f), typeof(SpriteRenderer), typeof(SetPlayerRelativeDrawDepth)).GetComponent<SpriteRenderer>();
		// Worked depth: the chair at y 2 sorts at -1 with the player where Level left it, and at 1
		// with the player at y 1.8.
		EngineHost.Frame();
		Assert.Equal(-1, chair.sortingOrder);
		player.transform.position = new Vector3(0f, 1.8f, 0f);
		EngineHost.Frame();
		Assert.Equal(1, chair.sortingOrder);
		NoErrors();
	}

	[Fact]
	public void TheOldSlideshowIntroShowsEachPictureForItsTimeSpaceSkipsOneAndTheNextSceneFollows()
	{
		IntroMgr_depr show = null;
		EngineHost.AddScene("0_intro", () =>
		{
			show = new GameObject("Slideshow", typeof(AudioSource)).AddComponent<IntroMgr_depr>();
			show.splashImages = new Texture[] { Resources.Load<Texture2D>("Intro/a"), Resources.Load<Texture2D>("Intro/b"), Resources.Load<Texture2D>("Intro/c") };
			show.timePerTex = new[] { 1f, 1f, 1f };
			// Three textures of one second each, with a one-second clip made in code: 44100
			// samples at 44100 Hz, one channel.
			show.introAudio = AudioClip.Create("intro", 44100, 1, 44100, false);
		});
		EngineHost.AddScene("1_menu", () => { });
		SceneManager.LoadScene(0);
		EngineHost.Run(0.5f);
		Assert.True(show.GetComponent<AudioSource>().isPlaying);
		// Worked timeline: Space pressed near 0.5 seconds cuts the first picture short and the
		// other two take two seconds. The menu should therefore load about 2.5 seconds in, between
		// the checks after 1.9 seconds and 0.2 more.
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Frame();
		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Frame();
		EngineHost.Run(1.9f);
		Assert.Equal("0_intro", SceneManager.GetActiveScene().name);
		EngineHost.Run(0.2f);
		Assert.Equal("1_menu", SceneManager.GetActiveScene().name);
		NoErrors();
	}

	[Fact]
	public void AMusicEventTriggerPlaysItsTrackUntilClearedAndAMovieRemovesWhatMayNotOutliveIt()
	{
		Level();
		AudioClip house = AudioClip.Create("house", 44100, 1, 44100, false), alarm = AudioClip.Create("alarm", 44100, 1, 44100, false);
		// The house clip is the default. Firing with the alarm makes it the current clip within
		// 1.5 seconds, and firing with musicClip null brings back the default.
		music.SetDefaultMusic(house, false);
		var ev = Make("Alarm", Vector3.zero, typeof(Trigger_PlayMusicEvent)).GetComponent<Trigger_PlayMusicEvent>();
		ev.musicClip = alarm;
		ev.gameObject.FireTrigger();
		EngineHost.Run(1.5f);
		Assert.Same(alarm, music.CurrentAudioClip);
		ev.musicClip = null;
		ev.gameObject.FireTrigger();
		EngineHost.Run(1.5f);
		Assert.Same(house, music.CurrentAudioClip);

		GameObject hint = Make("UseHint", Vector3.zero, typeof(DestroyWhenMovieIsPlaying));
		// A one-second video named kill is registered. The hint survives a frame with no movie and
		// is destroyed within two steps of PlaySequence.
		FullMotionVideo.GetInstance().videos = new[] { new FullMotionVideo.Video { name = "kill", length = 1f } };
		EngineHost.Frame();
		Assert.True(hint);
		FullMotionVideo.GetInstance().PlaySequence("kill", null);
		EngineHost.Step(2);
		Assert.False(hint);
		NoErrors();
	}

	[Fact]
	public void LaundryPutInTheBasketForItsColourIsGoneAndOtherLaundryStays()
	{
		Level();
		Trigger_ItemStack basket = Stack("WhiteBasket", 3);
		basket.transform.position = new Vector3(0.5f, 0f, 0f);
		// The use area spans one unit each way around the basket at (0.5, 0). With TargetingItem
		// added, the targeting manager picks the basket within 0.2 seconds.
		ItemUseArea area = basket.gameObject.AddComponent<ItemUseArea>();
		area.allowedItem = "inv_item_Laundry_White";
		area.areas = new[] { new Area_Base.SingularArea { min = new Vector3(-1f, 1f, 0f), max = new Vector3(1f, -1f, 0f) } };
		basket.gameObject.AddComponent<TargetingItem>();
		inv.AddItem(typeof(inv_item_Sock_Blue), true);
		EngineHost.Run(0.2f);
		Assert.Same(basket.gameObject, targeting.GetCurrentTarget());
		// The blue sock does not match allowedItem, so E leaves the basket empty and the sock
		// held.
		Press(KeyCode.E);
		Assert.Equal(0, Shown(basket));
		Assert.True(inv.HasItem(typeof(inv_item_Sock_Blue)));

		inv.AddItem(typeof(inv_item_Panty_White), true);
		EngineHost.Run(0.2f);
		// The white panties are accepted: one element shows, the panties leave the inventory, and
		// the system line names them after ID1187 and reports the use.
		Press(KeyCode.E);
		EngineHost.Step(2);
		Assert.Equal(1, Shown(basket));
		Assert.False(inv.HasItem(typeof(inv_item_Panty_White)));
		Assert.True(inv.HasItem(typeof(inv_item_Sock_Blue)));
		Assert.Contains(LocalizationSys.GetWithKey("ID1187") + new inv_item_Panty_White().GetName(), systemText.text);
		Assert.Contains("Used: White panties", systemText.text);
		NoErrors();
	}
}
