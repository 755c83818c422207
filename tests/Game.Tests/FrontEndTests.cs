/*
 * Drives the front end through whole scenes. BuildTouchLevel builds a phone level where simulated
 * fingers tap, drag, pinch and press HUD buttons to walk the player, target and use things, and
 * work the powers. The credits and gallery scenes are registered with EngineHost.AddScene and
 * loaded by name. The layout components rewrite transforms and properties as they are built, and
 * the cheat word unlocks the debug keys. The fields hold the latest build's objects, and every
 * fact ends with NoErrors, which fails on any error or exception logged since the instance was
 * made.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// The front end: the credits and gallery scenes, the touch controls of a level, the Android layout
/// helpers and the debug overlay, each joined as its scene joins it.
/// </summary>
[Collection("World")]
public class FrontEndTests : WorldTest
{
	/// <summary>
	/// Set by BuildTouchLevel, and partly by the debug build, so facts and helpers can reach the
	/// player, HUD, floor and managers of the level last built.
	/// </summary>
	GameObject player, hud, floor;
	Movement move;
	TouchMgr touchMgr;
	TargetingMgr targeting;
	PowerMgr powers;
	Telekinesis tk;
	MessageMgr msg;
	Camera cam;
	/// <summary>
	/// Every error and exception logged is collected here with its stack. xUnit makes a new
	/// instance for each fact, so the list starts empty each time.
	/// </summary>
	readonly List<string> errors = new List<string>();

	public FrontEndTests()
	{
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text + "\n" + stack); };
	}

	void NoErrors()
	{
		// On failure, the message joins every collected entry, showing what was logged.
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	/// <summary>
	/// Builds a rect-based UI object. Its position is the world position, set after parenting so
	/// the parent does not shift it, and its size is sizeDelta. Any extra components are added
	/// after the RectTransform.
	/// </summary>
	static GameObject UI(string name, Transform parent, Vector2 screenPos, Vector2 size, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		RectTransform rt = go.AddComponent<RectTransform>();
		rt.SetParent(parent);
		rt.position = screenPos;
		rt.sizeDelta = size;
		foreach (System.Type t in components)
			go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// A level as the phone plays it: the player with its powers and pathfinder, one room, the
	/// managers, the camera, and the HUD canvas whose full-screen touch area takes the fingers.
	/// </summary>
	void BuildTouchLevel(System.Action more = null)
	{
		// The caller's extra objects are made first, inside the same build, so they exist before
		// the managers and player start.
		EngineHost.Build(() =>
		{
			more?.Invoke();
			// The menu manager is disabled but still reachable through MenuMgr.GetInstance, which
			// the options fact uses.
			new GameObject("MenuMgr").AddComponent<MenuMgr>().enabled = false;
			GameObject m = new GameObject("Managers");
			InputManager im = m.AddComponent<InputManager>();
			// The input manager gets empty button lists rather than none.
			im.buttonList = new List<CustomButton>();
			im.androidButtonList = new List<CustomButton>();
			m.AddComponent<MenuStacking>();
			m.AddComponent<GameOverMgr>();
			m.AddComponent<SavingManager>();
			targeting = m.AddComponent<TargetingMgr>();
			m.AddComponent<hudIconSpawner>();
			msg = m.AddComponent<MessageMgr>();
			GameObject fullscreen = new GameObject("FullscreenMessage");
			fullscreen.SetActive(false);
			msg.msgHostFullscreen = fullscreen.transform;
			msg.msgHostSystem = new GameObject("SystemMessages").AddComponent<Text>();
			HealthBarSys bar = m.AddComponent<HealthBarSys>();
			bar.barRoot = new GameObject("HealthBar");
			bar.fill = bar.barRoot.AddComponent<Image>();
			touchMgr = m.AddComponent<TouchMgr>();
			// One default stick preset, and empty arrays for the on-screen pad and edge areas. A
			// fact that wants a pad sets visualJoypad itself.
			touchMgr.presets = new[] { new TouchMgr.VJoyPresets() };
			touchMgr.visualJoypad = touchMgr.edgeArea = new GameObject[0];

			player = new GameObject("Lucius");
			player.tag = "Player";
			player.AddComponent<Rigidbody2D>();
			new GameObject("chr_cloudface").transform.SetParent(player.transform);
			player.transform.Find("chr_cloudface").gameObject.SetActive(false);
			tk = player.AddComponent<Telekinesis>();
			MindControl mc = player.AddComponent<MindControl>();
			player.AddComponent<Confusion>();
			player.AddComponent<Combustion>();
			move = player.AddComponent<Movement>();
			// The tap marker template sits under an inactive object, so it stays out of the level.
			// The walk fact looks for the clone named "TapMarker(Clone)".
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			move.pathfindingTargetPF = new GameObject("TapMarker").transform;
			move.pathfindingTargetPF.SetParent(prefabs.transform);
			player.AddComponent<PlayerPathfinder>();
			powers = player.AddComponent<PowerMgr>();
			touchMgr.player = move;

			new GameObject("Analytics").AddComponent<GoogleAnalyticsMgr>();
			GameObject setups = new GameObject("Setups");
			setups.AddComponent<SetupManager>();
			new GameObject("Setup002").transform.SetParent(setups.transform);
			DaynightMgr daynight = new GameObject("Daynight").AddComponent<DaynightMgr>();
			daynight.nightLightmappingMgr = daynight.gameObject.AddComponent<RTT_NightMgr>();
			GameObject rooms = new GameObject("Rooms");
			StaticRoomBinding binding = rooms.AddComponent<StaticRoomBinding>();
			// The room binding follows the player. Floor1 holds a single room, Hall, whose box
			// spans x -6..6 and y -4..4 about the origin; every walk in these facts stays inside
			// it.
			binding.activateByObject = player.transform;
			binding.dynamicEnvContainer = new GameObject("DynamicEnvironment").transform;
			new GameObject("Environment").transform.SetParent(binding.dynamicEnvContainer);
			floor = new GameObject("Floor1");
			floor.transform.SetParent(rooms.transform);
			GameObject hall = new GameObject("Hall");
			hall.transform.SetParent(floor.transform);
			hall.AddComponent<ActivationTrigger>().triggers = new[] { new ActivationTrigger.ActTrigger { min = new Vector3(-6f, 4f), max = new Vector3(6f, -4f) } };

			GameObject camGo = new GameObject("Main Camera");
			camGo.tag = "MainCamera";
			cam = camGo.AddComponent<Camera>();
			// The camera is orthographic and follows the player; its size starts at 5, as the
			// pinch fact checks.
			cam.orthographic = true;
			camGo.AddComponent<CameraFollowing>().target = player.transform;

			Make("EventSystem", Vector3.zero, typeof(EventSystem), typeof(StandaloneInputModule));
			hud = Make("ui_mainhud", Vector3.zero, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			// The touch area is a full-screen 1920x1080 image centred at (960,540), so the HUD's
			// raycaster finds it under any finger not on a button.
			GameObject touchGo = UI("TouchArea", hud.transform, new Vector2(960f, 540f), new Vector2(1920f, 1080f), typeof(Image));
			TouchArea area = touchGo.AddComponent<TouchArea>();
			area.cameraFollower = camGo.GetComponent<CameraFollowing>();
			area.vjoy = new TouchArea.VirtualJoystick();
			touchMgr.touchArea = new[] { touchGo };
			mc.ui_hook_targetIcon = UI("MindControlTarget", hud.transform, Vector2.zero, new Vector2(40f, 40f)).GetComponent<RectTransform>();
		});
		// The room binding shows the player's floor, and the pathfinder lays its grid over its rooms.
		StaticRoomBinding.GetInstance().ChangeFloor("Floor1", false);
		// Half a second of frames lets the floor change and the pathfinder's grid settle before
		// any finger lands.
		EngineHost.Run(0.5f);
	}

	/// <summary>
	/// Only fingerId, position and phase are set; SetTouches takes any number of these for the
	/// frames that follow.
	/// </summary>
	static Touch Finger(int id, Vector2 at, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = at, phase = phase };
	}

	Vector2 OnScreen(Vector3 world)
	{
		// Maps a world point to the screen through the level camera, so a finger lands where that
		// point is drawn.
		return cam.WorldToScreenPoint(world);
	}

	/// <summary>
	/// A tap is two frames, Began then Ended on the same spot. The touches are then cleared so
	/// later frames see no finger.
	/// </summary>
	static void Tap(Vector2 at)
	{
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Began));
		EngineHost.Frame();
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Ended));
		EngineHost.Frame();
		EngineHost.SetTouches();
	}

	[Fact]
	public void ATapOnTheFloorWalksThePlayerThere()
	{
		BuildTouchLevel();
		Vector3 spot = new Vector3(3f, 1.5f);
		// (3,1.5) lies inside the Hall. The tap switches the movement to Touch pathfinding and
		// drops a marker clone; three seconds later the player is within 0.6 units, the mode is
		// back to None and the marker is gone.
		Tap(OnScreen(spot));
		Assert.Equal(Movement.PathfindMode.Touch, move.pathfindMode);
		Assert.NotNull(GameObject.Find("TapMarker(Clone)"));

		EngineHost.Run(3f);
		Assert.Equal(Movement.PathfindMode.None, move.pathfindMode);
		Assert.InRange(((Vector2)(player.transform.position - spot)).magnitude, 0f, 0.6f);
		Assert.Null(GameObject.Find("TapMarker(Clone)"));
		NoErrors();
	}

	[Fact]
	public void ATapOnAThingSelectsItAndThePlayerWalksUpAndUsesIt()
	{
		BuildTouchLevel();
		GameObject box = Make("Box", new Vector3(3.2f, 1.6f), typeof(TargetingItem), typeof(TargetableItemObject));
		// An empty UsableWithThisItem asks for no item, so walking up to the box is enough to use
		// it.
		box.GetComponent<TargetableItemObject>().UsableWithThisItem = string.Empty;
		EngineHost.Step(2);
		// Two steps with no finger leave nothing targeted: the box at (3.2,1.6) is out of
		// auto-targeting's reach from the origin.
		Assert.Null(targeting.GetCurrentTarget());

		// A finger a few pixels off the thing still picks it.
		Tap(OnScreen(box.transform.position) + new Vector2(12f, -10f));
		Assert.Same(box, targeting.GetCurrentTarget());
		Assert.True(targeting.targetingIsManual);
		Assert.Equal(Movement.PathfindMode.Touch, move.pathfindMode);
		// it stays chosen while the player walks there, out of auto-targeting's reach
		EngineHost.Run(0.3f);
		Assert.Same(box, targeting.GetCurrentTarget());

		// Three seconds after the tap, the player is within a unit of the box, the box is used,
		// and the system message shows that key's localized text.
		EngineHost.Run(2.7f);
		Assert.InRange(((Vector2)(player.transform.position - box.transform.position)).magnitude, 0f, 1f);
		Assert.True(box.GetComponent<TargetableItemObject>().used);
		Assert.Equal(LocalizationSys.GetWithKey("ID0668"), msg.msgHostSystem.text);
		NoErrors();
	}

	[Fact]
	public void ADragWorksTheStickAndWalksThePlayerUntilTheFingerLifts()
	{
		BuildTouchLevel();
		// From (900,500), five moves of -4 px take the finger 20 px left. Held still for a second,
		// the stick walks the player left to x -3.4..-2.8 while y stays at 0.
		Vector2 at = new Vector2(900f, 500f);
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Began));
		EngineHost.Frame();
		for (int i = 0; i < 5; i++)
		{
			at += new Vector2(-4f, 0f);
			EngineHost.SetTouches(Finger(0, at, TouchPhase.Moved));
			EngineHost.Frame();
		}
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Stationary));
		EngineHost.Run(1f);
		Assert.InRange(player.transform.position.x, -3.4f, -2.8f);
		Assert.Equal(0f, player.transform.position.y, 2);

		// Lifting the finger stops the player where it is, and walks it nowhere.
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Ended));
		EngineHost.Frame();
		EngineHost.SetTouches();
		float x = player.transform.position.x;
		EngineHost.Run(0.5f);
		// After the finger lifts, the player may slide at most 0.1 further left, and no path is
		// set.
		Assert.InRange(player.transform.position.x, x - 0.1f, x);
		Assert.Equal(Movement.PathfindMode.None, move.pathfindMode);

		// A finger held still, past the half second that turns the stick on, walks the player nowhere.
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Began));
		EngineHost.Frame();
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Stationary));
		EngineHost.Run(1f);
		// Only y is checked here; a still finger must not move the player.
		Assert.Equal(0f, player.transform.position.y, 2);
		NoErrors();
	}

	[Fact]
	public void APinchZoomsTheCameraWithinItsLimitsAndIsNoTap()
	{
		BuildTouchLevel();
		// Two steps with no finger leave the camera at its starting size of 5.
		EngineHost.Step(2);
		Assert.Equal(5f, cam.orthographicSize);
		// Two fingers centred on (960,540), apart by the given pixels, for one frame.
		System.Action<float, TouchPhase> pinch = (apart, phase) =>
		{
			EngineHost.SetTouches(Finger(0, new Vector2(960f - apart / 2f, 540f), phase), Finger(1, new Vector2(960f + apart / 2f, 540f), phase));
			EngineHost.Frame();
		};

		// Fingers spread to twice as far apart halve the view.
		pinch(200f, TouchPhase.Began);
		pinch(300f, TouchPhase.Moved);
		pinch(400f, TouchPhase.Moved);
		EngineHost.Step(2);
		// Zoom follows the ratio of the current spread to the spread at Began: 400/200 = 2, so 5/2
		// = 2.5.
		Assert.Equal(2.5f, cam.orthographicSize, 3);
		// No closer than 2, however far they spread.
		pinch(2000f, TouchPhase.Moved);
		pinch(2000f, TouchPhase.Ended);
		EngineHost.SetTouches();
		EngineHost.Step(2);
		Assert.Equal(2f, cam.orthographicSize, 3);
		// A two-finger pinch does not count as a tap, so no path was started.
		Assert.Equal(Movement.PathfindMode.None, move.pathfindMode);

		// A new pinch starts from the view as it is: pinched to a sixth, it stops at 6.
		pinch(600f, TouchPhase.Began);
		pinch(100f, TouchPhase.Moved);
		pinch(100f, TouchPhase.Ended);
		EngineHost.SetTouches();
		EngineHost.Step(2);
		Assert.Equal(6f, cam.orthographicSize, 3);
		NoErrors();
	}

	[Fact]
	public void WithAPowerChosenOnTheHudATouchUsesItOnTheThingTouched()
	{
		BuildTouchLevel();
		GameObject crate = Make("Crate", new Vector3(2f, 0f), typeof(Tel_Target_Levitate));
		Button tkButton = UI("TelekinesisButton", hud.transform, new Vector2(1800f, 120f), new Vector2(100f, 100f), typeof(Image), typeof(Button)).GetComponent<Button>();
		tkButton.onClick.AddListener(powers.ToggleTk);
		// The crate has a levitation target, and the HUD button is wired to ToggleTk. Two and a
		// half seconds run before the first finger.
		EngineHost.Run(2.5f);

		// The button takes this tap, not the touch area, so the power turns on and the player does
		// not walk.
		Tap(new Vector2(1800f, 120f));
		Assert.True(tk.powerActive);
		Assert.Equal(Movement.PathfindMode.None, move.pathfindMode);

		// The finger on the crate lifts it, and the crate follows the finger up.
		Vector2 at = OnScreen(crate.transform.position);
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Began));
		EngineHost.Frame();
		Assert.True(tk.isLevitating);
		Assert.Same(crate, targeting.GetCurrentTarget());
		// Moved to the screen point of (2,2) and held for 1.5 s, the finger carries the crate up
		// to y of about 2.
		at = OnScreen(new Vector3(2f, 2f));
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Moved));
		EngineHost.Run(1.5f);
		Assert.InRange(crate.transform.position.y, 1.8f, 2.2f);

		// Let go, the power ends and the crate is dropped where it is; the player never walked.
		EngineHost.SetTouches(Finger(0, at, TouchPhase.Ended));
		EngineHost.Frame();
		EngineHost.SetTouches();
		EngineHost.Step(2);
		Assert.False(tk.isLevitating);
		Assert.False(tk.powerActive);
		Assert.InRange(crate.transform.position.y, 1.8f, 2.2f);
		// The player never left the origin.
		Assert.Equal(Vector3.zero, player.transform.position);
		NoErrors();
	}

	[Fact]
	public void TheMenusTouchOptionsTurnTapWalkingAndTheStickOffAndShowTheOnScreenPad()
	{
		BuildTouchLevel();
		GameObject pad = UI("VisualJoypad", hud.transform, new Vector2(200f, 200f), new Vector2(400f, 400f));
		// Each control is a 100x100 image with a TouchControl set to the given move command.
		System.Func<Transform, Vector2, TouchControl.MoveCommand, TouchControl> button = (parent, at, command) =>
		{
			TouchControl control = UI(command + "Button", parent, at, new Vector2(100f, 100f), typeof(Image), typeof(TouchControl)).GetComponent<TouchControl>();
			control.moveCommand = command;
			return control;
		};
		button(pad.transform, new Vector2(100f, 200f), TouchControl.MoveCommand.Left);
		button(pad.transform, new Vector2(200f, 300f), TouchControl.MoveCommand.Up);
		TouchControl use = button(hud.transform, new Vector2(1800f, 300f), TouchControl.MoveCommand.Use);
		// The use button's overlay shows while nothing is targeted, as the checks before and after
		// the box appears expect.
		use.disabledOverlay = UI("UseDisabled", use.transform, new Vector2(1800f, 300f), new Vector2(100f, 100f));
		button(hud.transform, new Vector2(1800f, 500f), TouchControl.MoveCommand.Target);
		touchMgr.visualJoypad = new[] { pad };
		EngineHost.Step(2);
		// With the default options, the pad stays hidden.
		Assert.False(pad.activeSelf);
		Assert.True(use.disabledOverlay.activeSelf);
		// The target button with nothing targeted is a plain use, and throws nothing, mind control on or off.
		Tap(new Vector2(1800f, 500f));
		EngineHost.Run(4f);
		powers.ToggleMC();
		Assert.True(player.GetComponent<MindControl>().powerActive);
		Tap(new Vector2(1800f, 500f));
		powers.ToggleMC();
		NoErrors();

		// The options as the menu saves them, read again as its options page opens.
		PlayerPrefs.SetInt("tap_movement", 0);
		PlayerPrefs.SetInt("drag_movement", 0);
		PlayerPrefs.SetInt("visual_joypad", 1);
		// The three options are read from PlayerPrefs only when ReloadOptionsData runs; after it,
		// the pad shows.
		MenuMgr.GetInstance().ReloadOptionsData();
		EngineHost.Step(2);
		Assert.True(pad.activeSelf);

		// A floor tap and a 40 px drag held for a second: with both options off, neither moves the
		// player.
		Tap(OnScreen(new Vector3(3f, 1.5f)));
		EngineHost.SetTouches(Finger(0, new Vector2(900f, 500f), TouchPhase.Began));
		EngineHost.Frame();
		EngineHost.SetTouches(Finger(0, new Vector2(860f, 500f), TouchPhase.Moved));
		EngineHost.Run(1f);
		EngineHost.SetTouches(Finger(0, new Vector2(860f, 500f), TouchPhase.Ended));
		EngineHost.Frame();
		EngineHost.SetTouches();
		EngineHost.Run(0.5f);
		Assert.Equal(Movement.PathfindMode.None, move.pathfindMode);
		Assert.Equal(Vector3.zero, player.transform.position);

		// Two thumbs on the pad's left and up buttons walk the player up and to the left.
		EngineHost.SetTouches(Finger(0, new Vector2(100f, 200f), TouchPhase.Began), Finger(1, new Vector2(200f, 300f), TouchPhase.Began));
		EngineHost.Frame();
		EngineHost.SetTouches(Finger(0, new Vector2(100f, 200f), TouchPhase.Stationary), Finger(1, new Vector2(200f, 300f), TouchPhase.Stationary));
		EngineHost.Run(0.5f);
		EngineHost.SetTouches(Finger(0, new Vector2(100f, 200f), TouchPhase.Ended), Finger(1, new Vector2(200f, 300f), TouchPhase.Ended));
		EngineHost.Frame();
		EngineHost.SetTouches();
		EngineHost.Step(3);
		// Half a second on Left and Up gives about -1.5 on x and 1.5 on y, each within 0.2. Pad
		// presses leave the camera size at 5.
		Assert.InRange(player.transform.position.x, -1.7f, -1.3f);
		Assert.InRange(player.transform.position.y, 1.3f, 1.7f);
		Assert.Equal(5f, cam.orthographicSize);

		// With a thing targeted, the use button lights up and uses it.
		// left at its default, it asks for no item
		GameObject box = Make("Box", player.transform.position + new Vector3(0.5f, 0f), typeof(TargetingItem), typeof(TargetableItemObject));
		EngineHost.Step(2);
		Assert.Same(box, targeting.GetCurrentTarget());
		Assert.False(use.disabledOverlay.activeSelf);
		Tap(new Vector2(1800f, 300f));
		EngineHost.Frame();
		Assert.True(box.GetComponent<TargetableItemObject>().used);
		NoErrors();
	}

	[Fact]
	public void MindControlByTouchHoldsTheNpcASecondThenATouchOnItsDestinationsAreaSendsItThere()
	{
		BuildTouchLevel();
		GameObject will = Make("Will", new Vector3(1.5f, 0.5f), typeof(Route), typeof(MindCon_Trg_Will));
		Route route = will.GetComponent<Route>();
		// The route runs on the level's floor.
		route.currentFloor = floor;
		MindCon_Trg_Will trg = will.GetComponent<MindCon_Trg_Will>();
		// The target's Yard spans x 0..3 and y -1..2 and holds his spot at (1.5,0.5). His new
		// waypoint is at (4,-2).
		trg.area = Make("Yard", Vector3.zero, typeof(ItemUseArea)).GetComponent<ItemUseArea>();
		trg.area.areas = new[] { new Area_Base.SingularArea { min = new Vector3(0f, 2f), max = new Vector3(3f, -1f) } };
		trg.wpd = Make("ToThePool", Vector3.zero, typeof(WaypointData)).GetComponent<WaypointData>();
		trg.wpd.waypoints = new[] { new WaypointData.Waypoint { position = new Vector3(4f, -2f) } };
		// The pool is wide; a touch anywhere on it counts.
		GameObject pool = Make("Pool", new Vector3(4f, -2f), typeof(TargetingItem), typeof(MindControlTouchTargetArea));
		pool.GetComponent<MindControlTouchTargetArea>().target = pool;
		// Rect(2.5,-3,3,2) spans x 2.5..5.5 and y -3..-1 around the pool at (4,-2).
		// requiredDestinationObject makes the pool his accepted destination.
		pool.GetComponent<MindControlTouchTargetArea>().areas = new[] { new Rect(2.5f, -3f, 3f, 2f) };
		trg.requiredDestinationObject = pool;
		Button mcButton = UI("MindControlButton", hud.transform, new Vector2(1800f, 240f), new Vector2(100f, 100f), typeof(Image), typeof(Button)).GetComponent<Button>();
		mcButton.onClick.AddListener(powers.ToggleMC);
		EngineHost.Run(4f);
		Tap(new Vector2(1800f, 240f));
		Assert.True(player.GetComponent<MindControl>().powerActive);

		// Held a second, he is taken over and stays put.
		Vector2 onWill = OnScreen(will.transform.position) + new Vector2(0f, 20f);
		EngineHost.SetTouches(Finger(0, onWill, TouchPhase.Began));
		EngineHost.Frame();
		EngineHost.SetTouches(Finger(0, onWill, TouchPhase.Stationary));
		EngineHost.Run(1.1f);
		EngineHost.SetTouches(Finger(0, onWill, TouchPhase.Ended));
		EngineHost.Frame();
		EngineHost.SetTouches();
		Assert.True(player.GetComponent<MindControl>().IsPendingForDest());

		// A touch on the pool's edge, far from its middle, picks it: he goes off on his new route.
		Tap(OnScreen(new Vector3(5.2f, -1.3f)));
		Assert.Same(trg.wpd, route.waypointsContainer);
		Assert.False(player.GetComponent<MindControl>().powerActive);
		// Held, he stood stunned; a second after, he walks.
		EngineHost.Run(2f);
		// y below 0 means he has started down toward the pool's waypoint.
		Assert.True(will.transform.position.y < 0f);
		Assert.Equal(Vector3.zero, player.transform.position);
		NoErrors();
	}

	[Fact]
	public void ATapWithTheFireballChosenThrowsItAtTheSpotAndTheAlertIconOverATargetErasesItsMemory()
	{
		// Two crosses of the level turned over let the fireball out.
		BuildTouchLevel(() =>
		{
			// Two crosses at (-5,3) and (5,3), each turned 180 degrees about z.
			foreach (float x in new[] { -5f, 5f })
				Make("Cross", new Vector3(x, 3f), typeof(Trigger_RotateCross)).transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		});
		// The fireball template is under an inactive parent, so FindObjectOfType, which skips
		// inactive objects, finds only the thrown copy.
		GameObject prefabs = new GameObject("HudPrefabs");
		prefabs.SetActive(false);
		GameObject fireball = Make("Fireball", Vector3.zero, typeof(SpriteRenderer), typeof(AnimationSystem), typeof(FireballSys));
		fireball.transform.SetParent(prefabs.transform);
		player.GetComponent<Combustion>().fireballPrefab = fireball.transform;
		// The alert icon is a button on the HUD that follows its target.
		hudIconSpawner icons = hudIconSpawner.GetInstance();
		icons.hudRoot = hud.transform;
		// One prefab slot per SpawnType value. Only the alert indicator's slot is filled: a button
		// that tracks its target and carries the confusion power.
		icons.prefabs = new GameObject[System.Enum.GetValues(typeof(hudIconSpawner.SpawnType)).Length];
		GameObject alert = UI("AlertIcon", prefabs.transform, Vector2.zero, new Vector2(0.4f, 0.4f), typeof(Image), typeof(Button), typeof(HUDtrackingSys), typeof(ConfusionButton));
		icons.prefabs[(int)hudIconSpawner.SpawnType.AndroidAlertIndicator] = alert;
		Button fireButton = UI("CombustionButton", hud.transform, new Vector2(1800f, 360f), new Vector2(100f, 100f), typeof(Image), typeof(Button)).GetComponent<Button>();
		fireButton.onClick.AddListener(powers.ToggleCombustion);
		EngineHost.Run(4.5f);

		Tap(new Vector2(1800f, 360f));
		Assert.True(player.GetComponent<Combustion>().powerActive);
		// With the power on, a tap at (-3,0.225) throws at that spot. Six steps later the fireball
		// is left of x -0.3 at about y 0.2 and the player has not moved; 2.5 s later the power is
		// off.
		Tap(OnScreen(new Vector3(-3f, 0.225f)));
		FireballSys thrown = Object.FindObjectOfType<FireballSys>();
		Assert.NotNull(thrown);
		EngineHost.Step(6);
		Assert.True(thrown.transform.position.x < -0.3f);
		Assert.InRange(thrown.transform.position.y, 0.1f, 0.3f);
		Assert.Equal(Vector3.zero, player.transform.position);
		EngineHost.Run(2.5f);
		Assert.False(player.GetComponent<Combustion>().powerActive);

		// The tutorial dummy shows its alert icon; a tap on it erases the dummy's memory.
		GameObject done = Make("AfterTutorial", Vector3.zero, typeof(Trigger_ShowMessage));
		done.GetComponent<Trigger_ShowMessage>().msg = "Tutorial done";
		done.GetComponent<Trigger_ShowMessage>().useTranslation = false;
		GameObject dummy = Make("Dummy", new Vector3(2f, 1f), typeof(Confu_Trg_Tutorial));
		// Interacting with the dummy fires the message trigger, whose untranslated text the system
		// message is checked for.
		dummy.GetComponent<Confu_Trg_Tutorial>().fireTriggerOnInteract = done;
		EngineHost.Frame();
		ConfusionButton icon = Object.FindObjectOfType<ConfusionButton>();
		// The prefab's button calls its own TriggerPower.
		icon.GetComponent<Button>().onClick.AddListener(icon.TriggerPower);
		EngineHost.Run(2f);
		// Mana is read before the click so the cost can be measured.
		float mana = powers.mana;
		// Where the icon sits on screen depends on the HUD's canvas; the finger is sent to it straight.
		ExecuteEvents.Execute(icon.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		EngineHost.Frame();
		Assert.Contains("Tutorial done", msg.msgHostSystem.text);
		// Assert.False on a Unity object passes once the object is destroyed, so the icon is gone.
		// The power cost more than 45 mana and left the dummy targeted.
		Assert.False(icon);
		Assert.True(powers.mana < mana - 45f);
		Assert.Same(dummy, targeting.GetCurrentTarget());
		// gone with its scene, the dummy no longer hears the loads
		Object.Destroy(dummy);
		EngineHost.Frame();
		// After the destroy, no registered load handler belongs to a Confu_Trg_Tutorial.
		Assert.DoesNotContain(LoadHandlers(), d => d.Target is Confu_Trg_Tutorial);
		NoErrors();
	}

	// ---- credits ----

	CreditsMgr credits;
	/// <summary>
	/// Set by the credits scene's build each time it loads, so these point at the latest scene's
	/// objects.
	/// </summary>
	CreditsBgMgr creditsBg;
	Sprite[] concepts;

	/// <summary>
	/// The build list: the main menu, and the credits scene whose text runs up past the marker at
	/// the top of the screen, with the concept art behind it, the port's line and the skip button.
	/// </summary>
	void AddMenuAndCreditsScenes(string portText)
	{
		// Two concept art sprites, in the order the background is expected to show them.
		concepts = new[] { Resources.Load<Sprite>("Credits/concept1"), Resources.Load<Sprite>("Credits/concept2") };
		// Scenes are registered by name and built on load. The main menu is a single object the
		// facts look for to confirm the return.
		EngineHost.AddScene("0_mainmenu", () => new GameObject("MainMenu"));
		EngineHost.AddScene("credits", () =>
		{
			Make("EventSystem", Vector3.zero, typeof(EventSystem), typeof(StandaloneInputModule));
			GameObject canvas = Make("CreditsCanvas", Vector3.zero, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
			credits = Make("CreditsMgr", Vector3.zero, typeof(CreditsMgr)).GetComponent<CreditsMgr>();
			credits.masterCanvas = canvas.GetComponent<RectTransform>();
			credits.contentPanel = UI("Content", canvas.transform, new Vector2(960f, 540f), new Vector2(1200f, 1200f)).GetComponent<RectTransform>();
			// The end line sits at y -60 inside the content, below the screen. The compare marker
			// sits at the top edge, y 1080, and the credits end when the line passes it.
			credits.exitElement = UI("TheEnd", credits.contentPanel, new Vector2(960f, -60f), new Vector2(400f, 60f), typeof(Text)).GetComponent<RectTransform>();
			credits.exitCompare = UI("ExitCompare", canvas.transform, new Vector2(960f, 1080f), Vector2.zero).GetComponent<RectTransform>();
			credits.returnLevel = "0_mainmenu";
			GameObject port = UI("PortedBy", credits.contentPanel, new Vector2(960f, 300f), new Vector2(400f, 60f), typeof(Text), typeof(CreditsPortText));
			// The port line takes androidText, and the objects list holds its title, which shows
			// or hides with it.
			port.GetComponent<CreditsPortText>().androidText = portText;
			port.GetComponent<CreditsPortText>().objects = new List<GameObject> { UI("PortedByTitle", credits.contentPanel, new Vector2(960f, 360f), new Vector2(400f, 60f), typeof(Text)) };

			creditsBg = Make("Background", Vector3.zero, typeof(CreditsBgMgr)).GetComponent<CreditsBgMgr>();
			// Two full-screen layers, each a CanvasGroup with an image, start inactive. Their
			// images take no raycasts, so touches reach the skip button.
			foreach (bool first in new[] { true, false })
			{
				GameObject group = UI(first ? "Back" : "Front", canvas.transform, new Vector2(960f, 540f), new Vector2(1920f, 1080f), typeof(CanvasGroup));
				group.SetActive(false);
				Image img = UI("Art", group.transform, new Vector2(960f, 540f), new Vector2(1920f, 1080f), typeof(Image)).GetComponent<Image>();
				img.raycastTarget = false;
				if (first) { creditsBg.img1g = group.GetComponent<CanvasGroup>(); creditsBg.img1d = img; }
				else { creditsBg.img2g = group.GetComponent<CanvasGroup>(); creditsBg.img2d = img; }
			}
			creditsBg.sprList = concepts;
			creditsBg.crossFadeSpeed = 2f;

			Button skip = UI("Skip", canvas.transform, new Vector2(1800f, 80f), new Vector2(160f, 80f), typeof(Image), typeof(Button)).GetComponent<Button>();
			skip.onClick.AddListener(credits.Skip);
		});
		Make("Analytics", Vector3.zero, typeof(GoogleAnalyticsMgr));
		// Hits are cleared after the analytics object is made, so the credit event counts start
		// from zero.
		UniversalAnalytics.Hits.Clear();
	}

	static void LoadScene(string name)
	{
		// One frame after the load lets the new scene's objects exist and start.
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		EngineHost.Frame();
	}

	static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	static int CreditsEvents(string action)
	{
		// Counts analytics hits in the "credits" category with the given action.
		return UniversalAnalytics.Hits.Count(h => h.category == "credits" && h.action == action);
	}

	[Fact]
	public void AfterTheGameEndsTheCreditsScrollOverTheConceptArtAndAtTheEndGoBackToTheMenu()
	{
		AddMenuAndCreditsScenes("Ported by the port team");
		// The last chapter leaves its marker behind, which the credits take as the end of the game.
		Make("EndTrigger", Vector3.zero, typeof(Trigger_GameEndCreditsDetectObject)).GetComponent<Trigger_GameEndCreditsDetectObject>().OnTrigger();
		LoadScene("credits");
		Assert.Equal("credits", ActiveScene);
		Assert.Equal("Ported by the port team", GameObject.Find("PortedBy").GetComponent<Text>().text);
		Assert.True(GameObject.Find("PortedByTitle").activeSelf);

		// Fifty units a tick, a tick every tenth of a second (at the first frame past it).
		EngineHost.Run(1f);
		// After a second, seven to nine ticks of fifty have run, so the content has risen 350 to
		// 450 above 540.
		Assert.InRange(credits.contentPanel.position.y, 540f + 350f, 540f + 450f);
		Assert.Null(GameObject.Find("GameEndDetectObject"));
		// The first picture has faded in from nothing a tenth of the way in.
		Assert.Same(concepts[0], creditsBg.img2d.sprite);
		Assert.Equal(1f, creditsBg.img2g.alpha);
		Assert.Equal(0f, creditsBg.img1g.alpha);

		// Four tenths in, the next one fades in over it.
		EngineHost.Run(0.5f);
		// Half a second on, the first picture has moved to the back layer at full alpha. The
		// second fades in front at crossFadeSpeed 2 and reaches full alpha after another half
		// second.
		Assert.Same(concepts[0], creditsBg.img1d.sprite);
		Assert.Equal(1f, creditsBg.img1g.alpha);
		Assert.Same(concepts[1], creditsBg.img2d.sprite);
		Assert.InRange(creditsBg.img2g.alpha, 0.1f, 0.9f);
		EngineHost.Run(0.5f);
		Assert.Equal(1f, creditsBg.img2g.alpha);
		Assert.Equal(0, CreditsEvents("credits_ended"));

		// The last line passes the marker: the end is counted once and the menu comes back.
		EngineHost.Run(1f);
		// The end is counted once as credits_ended, never as skipped, and the menu scene has
		// replaced the credits.
		Assert.Equal("0_mainmenu", ActiveScene);
		Assert.NotNull(GameObject.Find("MainMenu"));
		Assert.Null(GameObject.Find("CreditsMgr"));
		Assert.Equal(1, CreditsEvents("credits_ended"));
		Assert.Equal(0, CreditsEvents("credits_skipped"));
		NoErrors();
	}

	[Fact]
	public void TheSkipKeyOrATouchOnSkipLeavesTheCreditsWhichWithoutTheGamesEndShowNoArt()
	{
		AddMenuAndCreditsScenes(string.Empty);
		LoadScene("credits");
		// An empty port text hides both the line and its title.
		Assert.False(GameObject.Find("CreditsCanvas").transform.Find("Content/PortedBy").gameObject.activeSelf);
		Assert.False(GameObject.Find("CreditsCanvas").transform.Find("Content/PortedByTitle").gameObject.activeSelf);
		EngineHost.Run(1.2f);
		// Without the end marker, allow stays false: no sprite is set and both layers stay at
		// alpha 0.
		Assert.False(creditsBg.allow);
		Assert.Null(creditsBg.img2d.sprite);
		Assert.Equal(0f, creditsBg.img1g.alpha);
		Assert.Equal(0f, creditsBg.img2g.alpha);

		// Escape is held for one frame and released for another; the credits close and count one
		// skip.
		EngineHost.SetKey(KeyCode.Escape, true);
		EngineHost.Frame();
		EngineHost.SetKey(KeyCode.Escape, false);
		EngineHost.Frame();
		Assert.Equal("0_mainmenu", ActiveScene);
		Assert.Equal(1, CreditsEvents("credits_skipped"));

		LoadScene("credits");
		EngineHost.Run(0.5f);
		// A tap at (1800,80), where the skip button sits, skips a second time.
		Tap(new Vector2(1800f, 80f));
		EngineHost.Frame();
		Assert.Equal("0_mainmenu", ActiveScene);
		Assert.Equal(2, CreditsEvents("credits_skipped"));
		Assert.Equal(0, CreditsEvents("credits_ended"));
		NoErrors();
	}

	// ---- gallery ----

	[Fact]
	public void TheGalleryShowsThePicturesUnlockedSoFarPagesThemAndClosesBackToTheMenu()
	{
		// The second kill was the last one made.
		PlayerPrefs.SetInt("achievement_Double murder", 1);
		ScrollRect scroll = null;
		EngineHost.AddScene("0_mainmenu", () => new GameObject("MainMenu"));
		EngineHost.AddScene("gallery", () =>
		{
			GameObject canvas = Make("GalleryCanvas", Vector3.zero, typeof(RectTransform), typeof(Canvas));
			GalleryMgr gallery = Make("GalleryMgr", Vector3.zero, typeof(GalleryMgr)).GetComponent<GalleryMgr>();
			gallery.returnLevel = "0_mainmenu";
			scroll = UI("Scroll", canvas.transform, new Vector2(960f, 540f), new Vector2(1920f, 800f), typeof(ScrollRect), typeof(ScrollSnap)).GetComponent<ScrollRect>();
			GameObject content = UI("Content", scroll.transform, new Vector2(960f, 540f), new Vector2(3600f, 800f));
			scroll.content = content.GetComponent<RectTransform>();
			scroll.GetComponent<ScrollSnap>().content = content;
			// Three panels of three pictures, 300 px apart, each tied to an achievement name. Only
			// the second is set, yet the first six pictures show: every panel up to the last
			// unlocked one is shown.
			gallery.panels = new[] { "First blood", "Double murder", "High five" }.Select((kill, p) => new GalleryMgr.Panels
			{
				achname = kill,
				items = Enumerable.Range(0, 3).Select(i => UI("Picture" + p + i, content.transform, new Vector2(300f * (3 * p + i), 540f), new Vector2(280f, 700f), typeof(Image))).ToArray()
			}).ToArray();
		});
		LoadScene("gallery");
		Assert.Equal(new[] { true, true, true, true, true, true, false, false, false },
			Enumerable.Range(0, 9).Select(i => GameObject.Find("GalleryCanvas").transform.Find("Scroll/Content").GetChild(i).gameObject.activeSelf).ToArray());
		Assert.Equal(0f, scroll.horizontalNormalizedPosition);

		// Six pictures shown, three at a time: each page is a third of the way.
		System.Action<KeyCode> press = key =>
		{
			EngineHost.SetKey(key, true);
			EngineHost.Frame();
			EngineHost.SetKey(key, false);
			EngineHost.Run(1f);
		};
		press(KeyCode.RightArrow);
		Assert.InRange(scroll.horizontalNormalizedPosition, 1f / 3f - 0.01f, 1f / 3f + 0.01f);
		press(KeyCode.RightArrow);
		Assert.InRange(scroll.horizontalNormalizedPosition, 2f / 3f - 0.01f, 2f / 3f + 0.01f);
		press(KeyCode.LeftArrow);
		Assert.InRange(scroll.horizontalNormalizedPosition, 1f / 3f - 0.01f, 1f / 3f + 0.01f);
		// Presses past the first page are dropped: one press right turns the page again.
		press(KeyCode.LeftArrow);
		press(KeyCode.LeftArrow);
		press(KeyCode.RightArrow);
		Assert.InRange(scroll.horizontalNormalizedPosition, 1f / 3f - 0.01f, 1f / 3f + 0.01f);

		press(KeyCode.Escape);
		Assert.Equal("0_mainmenu", ActiveScene);
		Assert.NotNull(GameObject.Find("MainMenu"));
		NoErrors();
	}

	// ---- Android layout ----

	[Fact]
	public void TheAndroidLayoutHelpersRewriteTheirObjectsAtAwakeAndTheDpiScalerScalesByTheScreen()
	{
		// A five-inch phone.
		Screen.dpi = 440f;
		RectTransform button = null, list = null, item = null, hidden = null, sized = null, dpiIcon = null, camIcon = null;
		Text hint = null, untouched = null, pcOnly = null;
		CameraFollowing follow = null;
		EngineHost.Build(() =>
		{
			GameObject canvas = Make("Canvas", Vector3.zero, typeof(RectTransform), typeof(Canvas));
			button = UI("MenuButton", canvas.transform, new Vector2(100f, 100f), new Vector2(200f, 50f)).GetComponent<RectTransform>();
			AndroidTransformOverride over = button.gameObject.AddComponent<AndroidTransformOverride>();
			// In these strings '#' keeps the current value. "(1,#)" keeps anchorMin's y of 0.5,
			// and "(#,120)" keeps the width of 200 while setting the height to 120. Square
			// brackets read like parentheses, and an empty string leaves its property alone.
			over.anchorMin = "(1,#)";
			over.anchorMax = "(1, 1)";
			over.pivot = "[1,1]";
			over.anchoredPosition = "(-20,-20)";
			over.offsetMin = over.offsetMax = over.localPosition = string.Empty;
			over.localScale = "(1.5,1.5)";
			over.sizeDelta = "(#,120)";

			list = UI("List", canvas.transform, new Vector2(960f, 540f), new Vector2(300f, 400f)).GetComponent<RectTransform>();
			item = UI("Item", list, new Vector2(960f, 700f), new Vector2(300f, 60f)).GetComponent<RectTransform>();
			hidden = UI("HiddenItem", list, new Vector2(960f, 640f), new Vector2(300f, 60f)).GetComponent<RectTransform>();
			hidden.gameObject.SetActive(false);
			AndroidTransformResizer resizer = list.gameObject.AddComponent<AndroidTransformResizer>();
			// Multiplier mode scales the list and each child, the hidden one included. Heights go
			// up 1.5 times (400 to 600, 60 to 90), and an xValue of 0 leaves the widths at 300.
			resizer.mode = AndroidTransformResizer.Mode.Multiplier;
			resizer.xValue = 0f;
			resizer.yValue = 1.5f;

			hint = UI("Hint", canvas.transform, new Vector2(960f, 100f), new Vector2(400f, 40f), typeof(Text)).GetComponent<Text>();
			hint.fontSize = 20;
			hint.text = "Press E to use";
			sized = hint.GetComponent<RectTransform>();
			AndroidPropReflector texts = hint.gameObject.AddComponent<AndroidPropReflector>();
			texts.target = hint;
			// Each PropertySet names a member of its target by string. fontSize becomes 20*1.5 =
			// 30, text is replaced, and the second reflector sets the RectTransform's sizeDelta
			// from "(500, 80)".
			texts.propertySet = new[] {
				new AndroidPropReflector.PropertySet { property = "fontSize", value = "1.5", mode = AndroidPropReflector.PropertySet.Mode.Multiplier },
				new AndroidPropReflector.PropertySet { property = "text", value = "Tap to use", mode = AndroidPropReflector.PropertySet.Mode.Absolute } };
			AndroidPropReflector size = hint.gameObject.AddComponent<AndroidPropReflector>();
			size.target = sized;
			size.propertySet = new[] { new AndroidPropReflector.PropertySet { property = "sizeDelta", value = "(500, 80)", mode = AndroidPropReflector.PropertySet.Mode.Absolute } };

			// One switched off in the scene, one meant for the PC build: neither touches its text.
			untouched = UI("Untouched", canvas.transform, new Vector2(960f, 200f), new Vector2(400f, 40f), typeof(Text)).GetComponent<Text>();
			untouched.fontSize = 20;
			AndroidPropReflector off = untouched.gameObject.AddComponent<AndroidPropReflector>();
			off.target = untouched;
			off.propertySet = new[] { new AndroidPropReflector.PropertySet { property = "fontSize", value = "10", mode = AndroidPropReflector.PropertySet.Mode.Addition } };
			off.enabled = false;
			pcOnly = UI("PcOnly", canvas.transform, new Vector2(960f, 300f), new Vector2(400f, 40f), typeof(Text)).GetComponent<Text>();
			pcOnly.fontSize = 20;
			AndroidPropReflector pc = pcOnly.gameObject.AddComponent<AndroidPropReflector>();
			pc.target = pcOnly;
			pc.pc = true;
			// Same settings as the disabled reflector, but flagged for the PC build.
			pc.propertySet = off.propertySet;

			GameObject camGo = Make("Main Camera", Vector3.zero, typeof(Camera));
			camGo.tag = "MainCamera";
			camGo.GetComponent<Camera>().orthographic = true;
			follow = camGo.AddComponent<CameraFollowing>();
			dpiIcon = UI("JoypadIcon", canvas.transform, new Vector2(200f, 200f), new Vector2(64f, 64f)).GetComponent<RectTransform>();
			// scaleWithDPI 1 scales the icon fully by the screen's physical size; scaleWithCamera
			// 0.5 counts half of the camera's zoom.
			dpiIcon.gameObject.AddComponent<DPIScaler>().scaleWithDPI = 1f;
			camIcon = UI("TargetIcon", canvas.transform, new Vector2(400f, 200f), new Vector2(64f, 64f)).GetComponent<RectTransform>();
			camIcon.gameObject.AddComponent<DPIScaler>().scaleWithCamera = 0.5f;
		});

		// The rewrites have already taken effect when Build returns.
		Assert.Equal(new Vector2(1f, 0.5f), button.anchorMin);
		Assert.Equal(new Vector2(1f, 1f), button.anchorMax);
		Assert.Equal(new Vector2(1f, 1f), button.pivot);
		Assert.Equal(new Vector2(-20f, -20f), button.anchoredPosition);
		Assert.Equal(new Vector3(1.5f, 1.5f, 1f), button.localScale);
		Assert.Equal(new Vector2(200f, 120f), button.sizeDelta);

		Assert.Equal(new Vector2(300f, 600f), list.sizeDelta);
		Assert.Equal(new Vector2(300f, 90f), item.sizeDelta);
		Assert.Equal(new Vector2(300f, 90f), hidden.sizeDelta);

		Assert.Equal(30, hint.fontSize);
		Assert.Equal("Tap to use", hint.text);
		Assert.Equal(new Vector2(500f, 80f), sized.sizeDelta);
		Assert.Equal(20, untouched.fontSize);
		Assert.Equal(20, pcOnly.fontSize);

		// 1920x1080 at 440 dpi is five inches across, half the nominal ten: twice the size.
		EngineHost.Step(2);
		// The 1920x1080 diagonal is about 2203 px, 5.007 inches at 440 dpi, and 10/5.007 gives
		// 1.997. The z scale stays 1.
		Assert.Equal(1.997f, dpiIcon.localScale.x, 2);
		Assert.Equal(1f, dpiIcon.localScale.z);
		// The camera's zoom on so small a screen (5/2.25) counts half.
		Assert.Equal(1f + (5f / 2.25f - 1f) * 0.5f, camIcon.localScale.x, 3);
		// With viewSize 5 the ratio is 5/5 = 1, so the camera-scaled icon goes back to 1 while the
		// DPI-scaled one is unchanged.
		follow.viewSize = 5f;
		EngineHost.Step(2);
		Assert.Equal(1f, camIcon.localScale.x, 3);
		Assert.Equal(1.997f, dpiIcon.localScale.x, 2);

		// Where the phone's language writes a decimal comma, the values still read with a dot.
		System.Globalization.CultureInfo comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// Under this culture a culture-dependent parse would misread "0.5" and "1.5". The expected
		// 0.5, 2.5 and 30 show the values are read with a dot.
		System.Globalization.CultureInfo.CurrentCulture = comma;
		EngineHost.Build(() =>
		{
			AndroidTransformOverride over = UI("Badge", button.parent, Vector2.zero, Vector2.one).AddComponent<AndroidTransformOverride>();
			over.anchorMin = over.anchorMax = over.pivot = over.anchoredPosition = over.offsetMin = over.offsetMax = over.localPosition = over.sizeDelta = string.Empty;
			over.localScale = "(0.5,2.5)";
			dpiIcon = over.GetComponent<RectTransform>();
			hint.fontSize = 20;
			AndroidPropReflector texts = hint.gameObject.AddComponent<AndroidPropReflector>();
			texts.target = hint;
			texts.propertySet = new[] { new AndroidPropReflector.PropertySet { property = "fontSize", value = "1.5", mode = AndroidPropReflector.PropertySet.Mode.Multiplier } };
		});
		// Reset as soon as the build returns, since the rewrites happen inside it.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Assert.Equal(new Vector3(0.5f, 2.5f, 1f), dpiIcon.localScale);
		Assert.Equal(30, hint.fontSize);
		NoErrors();
	}

	// ---- debug overlay ----

	static void SetDebugUnlocked(bool on)
	{
		// Sets the private static _debugAllowed through reflection. Being static, it outlives
		// scenes and would carry into other facts.
		typeof(DebugMgr).GetField("_debugAllowed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, on);
	}

	static void Type(string text)
	{
		// Each character is the input string for one frame, so the cheat word arrives letter by
		// letter.
		foreach (char c in text)
		{
			EngineHost.SetInputString(c.ToString());
			EngineHost.Frame();
		}
	}

	[Fact]
	public void TypingCheatUnlocksTheDebugKeysWhichSwitchSetupsAddItemsAndSkipCutscenes()
	{
		// Unlocking lasts until the application quits; this run starts locked.
		SetDebugUnlocked(false);
		try
		{
			DebugTest();
		}
		finally
		{
			// Runs even if a check fails, so the lock is restored for other facts.
			SetDebugUnlocked(false);
		}
	}

	void DebugTest()
	{
		// Three resolutions, with 1920x1080 current; K is expected to move to the next one,
		// 2560x1440.
		Screen.resolutions = new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 }, new Resolution { width = 2560, height = 1440 } };
		SetupManager setups = null;
		DebugMgr debug = null;
		Inventory inv = null;
		AnimationSequencerSys cutscene = null;
		EngineHost.Build(() =>
		{
			Make("Analytics", Vector3.zero, typeof(GoogleAnalyticsMgr));
			GameObject m = new GameObject("Managers");
			m.AddComponent<InputManager>().buttonList = new List<CustomButton>();
			m.AddComponent<MenuStacking>();
			m.AddComponent<SavingManager>();
			m.AddComponent<TargetingMgr>();
			m.AddComponent<FullMotionVideo>();
			msg = m.AddComponent<MessageMgr>();
			GameObject fullscreen = new GameObject("FullscreenMessage");
			fullscreen.SetActive(false);
			msg.msgHostFullscreen = fullscreen.transform;
			msg.msgHostSystem = new GameObject("SystemMessages").AddComponent<Text>();
			// The journal only keeps its statistics here; its pages are not part of this scene.
			JournalMgr journal = m.AddComponent<JournalMgr>();
			journal.enabled = false;
			journal.stats = new JournalMgr.Statistics();
			journal.killPages = new JournalMgr.KillPage[0];
			journal.chores = new JournalMgr.Chore[0];

			player = new GameObject("Lucius");
			player.AddComponent<Rigidbody2D>();
			new GameObject("chr_cloudface").transform.SetParent(player.transform);
			player.transform.Find("chr_cloudface").gameObject.SetActive(false);
			player.AddComponent<Telekinesis>();
			player.AddComponent<Movement>();
			// The inventory keeps its items; its menu is not part of this scene.
			inv = player.AddComponent<Inventory>();
			inv.enabled = false;
			GameObject camGo = Make("Main Camera", Vector3.zero, typeof(Camera));
			camGo.tag = "MainCamera";
			camGo.GetComponent<Camera>().orthographic = true;
			camGo.AddComponent<CameraFollowing>().target = player.transform;

			GameObject setupsGo = new GameObject("Setups");
			setups = setupsGo.AddComponent<SetupManager>();
			foreach (string name in new[] { "Setup002", "Setup003", "Setup004" })
			{
				GameObject setup = new GameObject(name);
				setup.transform.SetParent(setupsGo.transform);
				// Only Setup002 starts active. activeSetup below names the single active child and
				// throws if there is none or more than one.
				setup.SetActive(name == "Setup002");
			}
			DaynightMgr daynight = new GameObject("Daynight").AddComponent<DaynightMgr>();
			daynight.nightLightmappingMgr = daynight.gameObject.AddComponent<RTT_NightMgr>();

			cutscene = Make("Cutscene", Vector3.zero, typeof(AnimationSequencerSys)).GetComponent<AnimationSequencerSys>();
			// One wait of 100000 frames keeps the cutscene playing until it is skipped.
			cutscene.sequence = new[] { new AnimationSequencerSys.SeqItem { itemType = AnimationSequencerSys.SeqItem.ItmType.WaitFrames, duration = 100000f } };

			debug = Make("Debug", Vector3.zero, typeof(DebugMgr), typeof(DebugMgr_internalGui)).GetComponent<DebugMgr>();
			debug.setupMgr = setups;
		});
		EngineHost.Step(2);
		DebugMgr_internalGui gui = debug.GetComponent<DebugMgr_internalGui>();
		System.Func<string> activeSetup = () => setups.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf).name;

		// Locked, the keys do nothing.
		foreach (KeyCode key in new[] { KeyCode.P, KeyCode.K, KeyCode.J, KeyCode.L })
			Press(key);
		Assert.False(DebugMgr.DebugAllowed);
		Assert.Equal("Setup002", activeSetup());
		Assert.Equal(1920, Screen.width);
		Assert.False(debug.ForceCursorVisible);
		Assert.False(debug.DebugInterfaceOpen);
		Assert.False(gui.enabled);

		// A wrong letter starts the word over.
		Type("chex");
		Assert.False(DebugMgr.DebugAllowed);
		Type("cheat");
		Assert.True(DebugMgr.DebugAllowed);
		Assert.Contains("Debug functionality activated.", msg.msgHostSystem.text);

		// P moves from Setup002 to Setup003 and records it in currentSetup. P then O goes to
		// Setup004 and back, ending on Setup003.
		Press(KeyCode.P);
		Assert.Equal("Setup003", activeSetup());
		Assert.Equal("Setup003", setups.currentSetup);
		Press(KeyCode.P);
		Press(KeyCode.O);
		Assert.Equal("Setup003", activeSetup());
		Press(KeyCode.K);
		Assert.Equal(2560, Screen.width);
		Assert.Equal(1440, Screen.height);
		Assert.Contains("Set resolution: 2560 x 1440", msg.msgHostSystem.text);
		// J forces the cursor visible.
		Press(KeyCode.J);
		Assert.True(debug.ForceCursorVisible);

		// L opens the panel, whose buttons then work.
		Press(KeyCode.L);
		Assert.True(debug.DebugInterfaceOpen);
		Assert.True(gui.enabled);
		// The text typed into the panel's field names the item for "Add item". "Skip CS segment"
		// ends the single segment, so the cutscene stops.
		EngineHost.TypeGUI("inv_item_Rock");
		EngineHost.ClickGUI("Add item");
		EngineHost.Step(2);
		Assert.True(inv.HasItem("inv_item_Rock"));
		Assert.True(cutscene.IsPlaying);
		EngineHost.ClickGUI("Skip CS segment");
		EngineHost.Step(2);
		Assert.False(cutscene.IsPlaying);
		Press(KeyCode.L);
		Assert.False(gui.enabled);
		NoErrors();
	}
}
