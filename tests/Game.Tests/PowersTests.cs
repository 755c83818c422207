/*
 * Builds a small game level in code and drives it frame by frame through EngineHost to check how
 * the player's powers spend and regain a shared mana pool. Level.Build puts the power components
 * on the player, adds the managers, HUD, camera and one room, and then switches to the level's
 * floor. Each test calls BuildLevel first, places its own targets with the static helpers, and
 * presses keys, HUD buttons or touch controls. It then asserts on mana, power flags, HUD icons,
 * the health bar and the journal's statistics. Disposal puts back a plain device reading before
 * running the test's other cleanup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// The player's four powers and the mana they share, in a level joined as a scene joins it: the
/// player with the powers, the managers, one lit room, the camera and the HUD.
/// </summary>
[Collection("World")]
public class PowersTests : WorldTest, IDisposable
{
	// The keys the level's InputManager binds to the game's buttons.
	const KeyCode TkKey = KeyCode.T, McKey = KeyCode.M, FireKey = KeyCode.F, EraseKey = KeyCode.E;
	/// <summary>
	/// The move keys also set which way the player faces, so a short Hold on one turns the player
	/// before a fireball is fired.
	/// </summary>
	const KeyCode RightKey = KeyCode.D, LeftKey = KeyCode.A, UpKey = KeyCode.W, DownKey = KeyCode.S;

	/// <summary>
	/// BuildLevel copies these from Level so the tests can use short names; xUnit makes a fresh
	/// instance for each test, so nothing carries over between tests.
	/// </summary>
	GameObject player, floor;
	PowerMgr mgr;
	Telekinesis tk;
	MindControl mc;
	Combustion comb;
	HealthBarSys bar;
	MessageMgr msg;
	TargetingMgr targeting;
	JournalMgr journal;
	CameraFollowing cam;
	FullMotionVideo fmv;

	/// <summary>
	/// A Fire TV model name makes MenuMgr take the device for an Android TV as it wakes, where the
	/// telekinesis and mind control buttons drive the powers.
	/// </summary>
	void BuildLevel(bool androidTV = false)
	{
		// Bind comes from ScenePieces; full is true here, so the music system and the alert icon's
		// button parts are added.
		Level l = Level.Build(androidTV, true, Bind("Telekinesis", TkKey), Bind("Mind control", McKey), Bind("Combustion", FireKey), Bind("Memory erase", EraseKey),
			Bind("Move Right", RightKey), Bind("Move Left", LeftKey), Bind("Move Up", UpKey), Bind("Move Down", DownKey));
		player = l.player; floor = l.floor; mgr = l.mgr; tk = l.tk; mc = l.mc; comb = l.comb; bar = l.bar;
		msg = l.msg; targeting = l.targeting; journal = l.journal; cam = l.cam; fmv = l.fmv;
	}

	/// <summary>The level's objects the tests reach; PowerPiecesTests builds it too.</summary>
	internal sealed class Level
	{
		/// <summary>
		/// hud is kept only on Level; BuildLevel does not copy it into the test's fields.
		/// </summary>
		public GameObject player, floor, hud;
		public PowerMgr mgr;
		public Telekinesis tk;
		public MindControl mc;
		public Combustion comb;
		public HealthBarSys bar;
		public MessageMgr msg;
		public TargetingMgr targeting;
		public JournalMgr journal;
		public CameraFollowing cam;
		public FullMotionVideo fmv;

		/// <summary>The player with the powers, the managers, one lit room, the camera and the HUD; full adds
		/// the music and the alert icon's confusion button.</summary>
		internal static Level Build(bool androidTV, bool full, params CustomButton[] buttons)
		{
			// The build callback fills l as it creates each object, so every field is set by the
			// time Build returns.
			Level l = new Level();
			// The model is set before EngineHost.Build, so MenuMgr reads it when it wakes inside
			// the callback.
			SystemInfo.deviceModel = androidTV ? "AFTMM" : "Standalone PC";
			EngineHost.Build(() =>
			{
				GameObject prefabs = new GameObject("Prefabs");
				// Templates parented under this inactive object stay inactive in the hierarchy, so
				// their components do not run; only the clones spawned from them act in the scene.
				prefabs.SetActive(false);
				// Disabling the component stops its per-frame updates, but Awake still runs when
				// it is added, and that is where the device reading is taken.
				new GameObject("MenuMgr").AddComponent<MenuMgr>().enabled = false;

				GameObject player = l.player = new GameObject("Lucius");
				player.tag = "Player";
				player.AddComponent<Rigidbody2D>();
				GameObject cloud = new GameObject("chr_cloudface");
				cloud.transform.SetParent(player.transform);
				cloud.SetActive(false);
				l.tk = player.AddComponent<Telekinesis>();
				MindControl mc = l.mc = player.AddComponent<MindControl>();
				player.AddComponent<Confusion>();
				Combustion comb = l.comb = player.AddComponent<Combustion>();
				player.AddComponent<Movement>();
				l.mgr = player.AddComponent<PowerMgr>();

				GameObject fireball = new GameObject("Fireball");
				fireball.transform.SetParent(prefabs.transform);
				fireball.AddComponent<SpriteRenderer>();
				fireball.AddComponent<AnimationSystem>();
				fireball.AddComponent<FireballSys>();
				// The fireball template sits under the inactive Prefabs object, and
				// FindObjectsOfType skips inactive objects, so Fireballs counts only fireballs
				// that were actually fired.
				comb.fireballPrefab = fireball.transform;

				GameObject hud = l.hud = new GameObject("ui_mainhud");
				hud.AddComponent<RectTransform>();
				hud.AddComponent<Canvas>();
				mc.ui_hook_targetIcon = new GameObject("TargetIcon").AddComponent<RectTransform>();
				mc.ui_hook_targetIcon.SetParent(hud.transform);

				GameObject camGo = new GameObject("Main Camera");
				camGo.tag = "MainCamera";
				camGo.AddComponent<Camera>().orthographic = true;
				l.cam = camGo.AddComponent<CameraFollowing>();
				l.cam.target = player.transform;

				GameObject m = new GameObject("Managers");
				m.AddComponent<MenuStacking>();
				m.AddComponent<SavingManager>();
				m.AddComponent<GameOverMgr>();
				l.fmv = new GameObject("FullMotionVideo").AddComponent<FullMotionVideo>();
				if (full) m.AddComponent<InGameMusicSys>();
				// An empty array gives the audio manager no sound sets to look up.
				m.AddComponent<AudioMgr>().audioSets = new AudioMgr.AudioSet[0];
				l.targeting = m.AddComponent<TargetingMgr>();
				MessageMgr msg = l.msg = m.AddComponent<MessageMgr>();
				GameObject fullscreen = new GameObject("FullscreenMessage");
				fullscreen.SetActive(false);
				msg.msgHostFullscreen = fullscreen.transform;
				// Tests read this Text to see which system message is showing.
				msg.msgHostSystem = new GameObject("SystemMessages").AddComponent<Text>();
				HealthBarSys bar = l.bar = m.AddComponent<HealthBarSys>();
				bar.barRoot = new GameObject("HealthBar");
				bar.fill = bar.barRoot.AddComponent<Image>();
				// The bar starts hidden; the tests use barRoot.activeSelf to tell whether it is
				// currently shown.
				bar.barRoot.SetActive(false);
				hudIconSpawner icons = m.AddComponent<hudIconSpawner>();
				icons.hudRoot = hud.transform;
				// One template is made per SpawnType name; Unity appends "(Clone)" to each spawned
				// copy, and that suffixed name is what IconsOver matches.
				icons.prefabs = Enum.GetNames(typeof(hudIconSpawner.SpawnType)).Select(n =>
				{
					GameObject icon = new GameObject(n);
					icon.transform.SetParent(prefabs.transform);
					icon.AddComponent<HUDtrackingSys>();
					// Only the alert icon in a full level gets an Image, a Button and a
					// ConfusionButton; the phone test taps that button.
					if (full && n == "AndroidAlertIndicator")
					{
						icon.AddComponent<Image>();
						icon.AddComponent<Button>();
						icon.AddComponent<ConfusionButton>();
					}
					return icon;
				}).ToArray();
				TouchMgr touch = m.AddComponent<TouchMgr>();
				touch.presets = new[] { new TouchMgr.VJoyPresets() };
				// One shared empty array is assigned to all three touch areas, so no touch zones
				// are set up.
				touch.touchArea = touch.visualJoypad = touch.edgeArea = new GameObject[0];
				touch.player = player.GetComponent<Movement>();
				// The button list is copied in the order Bind was called.
				m.AddComponent<InputManager>().buttonList = buttons.ToList();

				// The journal only keeps its statistics here; its pages are not part of these scenes.
				JournalMgr journal = l.journal = m.AddComponent<JournalMgr>();
				journal.enabled = false;
				journal.stats = new JournalMgr.Statistics();
				// Two empty kill pages are supplied alongside the empty chore list.
				journal.killPages = new[] { new JournalMgr.KillPage(), new JournalMgr.KillPage() };
				journal.hook.notificationIcon = new GameObject("JournalNotification").AddComponent<Image>();
				journal.chores = new JournalMgr.Chore[0];

				GameObject rooms = new GameObject("Rooms");
				rooms.AddComponent<StaticRoomBinding>().activateByObject = player.transform;
				GameObject floor = l.floor = new GameObject("Floor1");
				floor.transform.SetParent(rooms.transform);
				GameObject room = new GameObject("Hall");
				room.transform.SetParent(floor.transform);
				// The room's trigger box spans -10 to 10 on both axes, with min holding the top y
				// and max the bottom y, and it is centred on the player's start at the origin.
				room.AddComponent<ActivationTrigger>().triggers = new[] { new ActivationTrigger.ActTrigger { min = new Vector3(-10f, 10f), max = new Vector3(10f, -10f) } };
			});
			// Switching to Floor1 after the build lets the room binding activate the Hall around
			// the player before any test runs.
			StaticRoomBinding.GetInstance().ChangeFloor("Floor1", false);
			return l;
		}
	}

	/// <summary>A cross of the level, upright or turned over as it stands in the scene.</summary>
	static Trigger_RotateCross Cross(Vector3 position, bool turned)
	{
		GameObject go = Make("Cross", position);
		// A turned cross is rotated 180 degrees about z; upright means 0.
		go.transform.localEulerAngles = new Vector3(0f, 0f, turned ? 180f : 0f);
		return go.AddComponent<Trigger_RotateCross>();
	}

	/// <summary>An NPC walking its route on the level's floor.</summary>
	GameObject Npc(string name, Vector3 position, params Type[] components)
	{
		// Route is always added first, ahead of any extra components, and it is pointed at the
		// level's floor so the NPC walks in that room.
		GameObject go = Make(name, position, new[] { typeof(Route) }.Concat(components).ToArray());
		go.GetComponent<Route>().currentFloor = floor;
		return go;
	}

	/// <summary>
	/// Creates a WaypointData at the origin whose waypoints are the given positions, kept in the
	/// order passed.
	/// </summary>
	internal static WaypointData Waypoints(params Vector3[] points)
	{
		WaypointData wpd = Make("Waypoints", Vector3.zero, typeof(WaypointData)).GetComponent<WaypointData>();
		wpd.waypoints = points.Select(p => new WaypointData.Waypoint { position = p }).ToArray();
		return wpd;
	}

	/// <summary>
	/// Creates an ItemUseArea made of a single rectangle from min to max.
	/// </summary>
	internal static ItemUseArea Area(Vector3 min, Vector3 max)
	{
		ItemUseArea area = Make("Area", Vector3.zero, typeof(ItemUseArea)).GetComponent<ItemUseArea>();
		area.areas = new[] { new Area_Base.SingularArea { min = min, max = max } };
		return area;
	}

	/// <summary>
	/// After the release, one more frame runs so the key-up is seen before the caller asserts
	/// anything.
	/// </summary>
	static void Hold(KeyCode key, float seconds)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Run(seconds);
		EngineHost.SetKey(key, false);
		EngineHost.Frame();
	}

	/// <summary>The HUD icons spawned over an object that are still shown.</summary>
	static int IconsOver(GameObject over, hudIconSpawner.SpawnType type)
	{
		// Counts active HUDtrackingSys clones of the given type whose parent field is the object's
		// transform; destroyed or hidden icons drop out of the count.
		return UnityEngine.Object.FindObjectsOfType<HUDtrackingSys>().Count(h => h.name == type + "(Clone)" && h.parent == over.transform);
	}

	static int Fireballs()
	{
		return UnityEngine.Object.FindObjectsOfType<FireballSys>().Length;
	}

	/// <summary>
	/// Paired assertions show the mana icon fills at mana divided by 100: 25 gives 0.25, and 30
	/// gives 0.3.
	/// </summary>
	[Fact]
	public void ManaPaysForAPowerAndComesBackUnlessTheWorldIsFrozenWhileTurnedCrossesRaiseItsCapAndUnlockTheFireball()
	{
		BuildLevel();
		Trigger_RotateCross[] crosses = { Cross(new Vector3(-3f, 2f), false), Cross(new Vector3(3f, 2f), false), Cross(new Vector3(-3f, -2f), false), Cross(new Vector3(3f, -2f), false) };
		Image manaIcon = Make("ManaIcon", Vector3.zero, typeof(Image), typeof(ManaIndicatorIcon)).GetComponent<Image>();
		fmv.videos = new[] { new FullMotionVideo.Video { name = "cutscene", length = 2f } };

		// Four crosses upright: no mana comes back at all, and the fireball stays locked.
		EngineHost.Run(2f);
		// With every cross upright, two seconds of play still leave mana at exactly 0.
		Assert.Equal(0f, mgr.mana);
		TriggerHandler.FireTrigger(crosses[0].gameObject, "OnTrigger");
		EngineHost.Run(2f);
		// After one cross is turned, mana reaches 25 within two seconds, yet the fire press is
		// still refused and no fireball appears.
		Assert.Equal(25f, mgr.mana, 3);
		Assert.Equal(0.25f, manaIcon.fillAmount, 3);
		Press(FireKey);
		Assert.False(comb.CombustionAvailable);
		Assert.Equal(0, Fireballs());

		// The second turned cross unlocks it; a fireball costs 50 and the next press is refused.
		TriggerHandler.FireTrigger(crosses[1].gameObject, "OnTrigger");
		EngineHost.Run(1.5f);
		// A second turned cross lets mana climb from 25 to 50 in 1.5 seconds, which is enough for
		// one fireball.
		Assert.Equal(50f, mgr.mana, 3);
		Assert.True(comb.CombustionAvailable);
		Press(FireKey);
		Assert.Equal(1, Fireballs());
		// The shot takes about 50, leaving less than 1, so the immediate second press below is
		// refused and still only one fireball exists.
		Assert.True(mgr.mana < 1f);
		Press(FireKey);
		Assert.Equal(1, Fireballs());
		Assert.Equal(2, journal.stats.crossTurns);

		// A cutscene freezes the world and the mana with it.
		float before = mgr.mana;
		// The clip is 2 seconds long, so the first 1.5-second run falls wholly inside it and mana
		// does not move.
		fmv.PlaySequence("cutscene", null);
		EngineHost.Run(1.5f);
		Assert.Equal(before, mgr.mana);
		EngineHost.Run(1.5f);
		// The second run passes the end of the clip at 2 seconds, and within the remaining second
		// or so mana rises by more than 10.
		Assert.True(mgr.mana > before + 10f);

		// Where a limiter stands, the mana stops at its cap.
		Make("Limiter", Vector3.zero, typeof(PowerLimiter)).GetComponent<PowerLimiter>().maxPower = 30f;
		EngineHost.Run(2f);
		Assert.InRange(mgr.mana, 30f, 30.5f);
		Assert.InRange(manaIcon.fillAmount, 0.3f, 0.305f);
	}

	[Fact]
	public void TheHudPowerButtonsKeepOnePowerOnAtATimeAndTurningOneOnCostsMana()
	{
		BuildLevel();
		EventSystem es = Make("EventSystem", Vector3.zero, typeof(EventSystem), typeof(StandaloneInputModule)).GetComponent<EventSystem>();
		Sprite normal = Resources.Load<Sprite>("hud/power_normal"), disabled = Resources.Load<Sprite>("hud/power_disabled");
		// Each button shows normal or disabled sprites for the power named in powerComponent, and
		// its click calls the given toggle on the manager.
		Func<string, Action, Button> powerButton = (power, toggle) =>
		{
			GameObject go = Make(power + "Button", Vector3.zero, typeof(Image), typeof(Button), typeof(PowerIndicatorIcon));
			PowerIndicatorIcon icon = go.GetComponent<PowerIndicatorIcon>();
			icon.powerComponent = power;
			icon.power_normal = normal;
			icon.power_disabled = disabled;
			go.GetComponent<Button>().onClick.AddListener(() => toggle());
			return go.GetComponent<Button>();
		};
		Button tkButton = powerButton("Telekinesis", mgr.ToggleTk), mcButton = powerButton("MindControl", mgr.ToggleMC);
		// Selecting the button and pressing Submit for one frame makes the StandaloneInputModule
		// click it; the release and extra frame leave Submit clear for the next click.
		Action<Button> click = b =>
		{
			es.SetSelectedGameObject(b.gameObject);
			EngineHost.SetButton("Submit", true);
			EngineHost.Frame();
			EngineHost.SetButton("Submit", false);
			EngineHost.Frame();
		};
		// 4.2 seconds of play fills mana to exactly 100.
		EngineHost.Run(4.2f);
		Assert.Equal(100f, mgr.mana);

		click(tkButton);
		Assert.True(tk.powerActive);
		Assert.Same(normal, tkButton.GetComponent<Image>().sprite);
		Assert.Same(disabled, mcButton.GetComponent<Image>().sprite);
		// Turning the first power on costs about 50, so mana ends below 51.
		Assert.True(mgr.mana < 51f);

		click(mcButton);
		Assert.True(mc.powerActive);
		Assert.False(tk.powerActive);
		Assert.Same(disabled, tkButton.GetComponent<Image>().sprite);
		Assert.Same(normal, mcButton.GetComponent<Image>().sprite);
		// The second power turns the first one off and takes another 50 or so, leaving less than
		// 2.
		Assert.True(mgr.mana < 2f);

		// Without 50 mana telekinesis stays off, and mind control goes off all the same.
		click(tkButton);
		Assert.False(tk.powerActive);
		Assert.False(mc.powerActive);
		Assert.Same(disabled, tkButton.GetComponent<Image>().sprite);
	}

	[Fact]
	public void TelekinesisLiftsMovesAndDropsAThingThatThenFallsBackToItsFloorLine()
	{
		// On the TV device reading, the telekinesis key drives the power directly, as the
		// hold-based tests below depend on.
		BuildLevel(androidTV: true);
		GameObject crate = Make("Crate", new Vector3(1f, 0f), typeof(Tel_Target_Levitate), typeof(TelekinesisGravity));
		crate.GetComponent<TelekinesisGravity>().landLine = 0f;
		// After four seconds the crate at x 1 is the current target.
		EngineHost.Run(4f);
		Assert.Same(crate, targeting.GetCurrentTarget());

		EngineHost.SetKey(TkKey, true);
		EngineHost.Frame();
		Assert.True(tk.isLevitating);
		Assert.InRange(mgr.mana, 49f, 51f);
		// A single frame with the key down starts the lift: mana drops to about 50 and the crate
		// rises to about 0.1.
		Assert.InRange(crate.transform.position.y, 0.05f, 0.15f);

		// The move keys carry the crate and not the player while the button is held.
		EngineHost.SetKey(UpKey, true);
		EngineHost.Run(0.5f);
		EngineHost.SetKey(UpKey, false);
		EngineHost.Frame();
		// Half a second of Up carries the crate from about 0.1 to about 1.6, while the player
		// stays at the origin and mana keeps draining below 45.
		Assert.InRange(crate.transform.position.y, 1.5f, 1.7f);
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.True(mgr.mana < 45f);

		EngineHost.SetKey(TkKey, false);
		EngineHost.Step(2);
		Assert.False(tk.isLevitating);
		// Just after release the crate has sagged only slightly, to between 1.4 and 1.55.
		Assert.InRange(crate.transform.position.y, 1.4f, 1.55f);

		// Let go, it falls at its gravity speed and rests on its floor line.
		EngineHost.Run(0.5f);
		Assert.InRange(crate.transform.position.y, 0.7f, 1f);
		EngineHost.Run(1.5f);
		// It falls to between 0.7 and 1 within half a second, and after 1.5 more seconds it rests
		// just at or below its land line of 0.
		Assert.InRange(crate.transform.position.y, -0.05f, 0f);
		Assert.True(crate.GetComponent<TelekinesisGravity>().gravityActivated);
	}

	[Fact]
	public void ASetPieceTargetActsOnlyOnceTheButtonIsHeldAFullSecond()
	{
		BuildLevel(androidTV: true);
		GameObject victim = Make("Victim", new Vector3(1f, -1f));
		GameObject torch = Make("TorchReady", Vector3.zero);
		torch.SetActive(false);
		Trigger_ResetCross trigger = Make("Trigger", Vector3.zero, typeof(Trigger_ResetCross)).GetComponent<Trigger_ResetCross>();
		// The reset trigger holds a cross that is inactive and upright; after the chandelier acts,
		// the cross must read as not upright.
		trigger.upright = false;
		trigger.cross = Cross(new Vector3(-5f, 5f), false);
		trigger.cross.gameObject.SetActive(false);
		Tel_Target_Chandelier chandelier = Make("Chandelier", new Vector3(1f, 0.5f), typeof(Tel_Target_Chandelier)).GetComponent<Tel_Target_Chandelier>();
		chandelier.target = victim;
		chandelier.torchReadyObj = torch;
		chandelier.triggerObj = trigger.gameObject;
		EngineHost.Run(4f);

		// Let go too soon, the hold is aborted: the mana is spent and the chandelier hangs on.
		Hold(TkKey, 0.5f);
		Assert.True(chandelier.gameObject.activeSelf);
		Assert.False(bar.barRoot.activeSelf);
		Assert.InRange(mgr.mana, 35f, 45f);

		EngineHost.Run(2f);
		EngineHost.SetKey(TkKey, true);
		EngineHost.Run(0.5f);
		Assert.True(bar.barRoot.activeSelf);
		// Halfway through the one-second hold the bar is shown about half full, so the fill tracks
		// hold time over that second.
		Assert.InRange(bar.fill.fillAmount, 0.4f, 0.6f);
		EngineHost.Run(0.6f);
		// Once it has acted, holding on drains no more mana.
		float mana = mgr.mana;
		EngineHost.Run(0.3f);
		Assert.True(mgr.mana > mana);
		EngineHost.SetKey(TkKey, false);
		EngineHost.Frame();
		Assert.False(chandelier.gameObject.activeSelf);
		Assert.True(torch.activeSelf);
		Assert.False(trigger.cross.isUpright);
		Assert.False(bar.barRoot.activeSelf);
		// Both the aborted hold and the completed one are counted, giving 2.
		Assert.Equal(2, journal.stats.telekinesisCount);
	}

	[Fact]
	public void MindControlHoldsAnNpcWhileThePlayerWalksToItsDestinationThenSendsItOnItsNewRoute()
	{
		BuildLevel(androidTV: true);
		GameObject will = Npc("Will", new Vector3(1f, 0.5f), typeof(MindCon_Trg_Will));
		Route route = will.GetComponent<Route>();
		// Will patrols between two points one unit apart at speed 1 until control replaces the
		// route with trg.wpd.
		route.speed = 1f;
		route.waypointsContainer = Waypoints(new Vector3(1f, 0.5f), new Vector3(1f, -0.5f));
		GameObject pool = Make("Pool", new Vector3(4f, 0f), typeof(TargetingItem));
		MindCon_Trg_Will trg = will.GetComponent<MindCon_Trg_Will>();
		trg.area = Area(new Vector3(0f, 2f), new Vector3(2f, -2f));
		trg.wpd = Waypoints(new Vector3(6f, -3f));
		// Control completes only when the player reaches the pool at x 4, which sits outside the
		// area from x 0 to 2 around Will.
		trg.requiredDestinationObject = pool;
		EngineHost.Run(4f);
		Assert.Same(will, targeting.GetCurrentTarget());

		Press(McKey);
		// Taking control puts one controlled icon over Will and shows the HUD target icon.
		Assert.Equal(1, IconsOver(will, hudIconSpawner.SpawnType.MindControlledIndicator));
		Assert.True(mc.ui_hook_targetIcon.gameObject.activeSelf);
		Vector3 held = will.transform.position;
		Hold(RightKey, 1f);
		// Walking right for one second takes the player to about x 3, while Will stays frozen
		// where he was and the pool becomes the target.
		Assert.InRange(player.transform.position.x, 2.6f, 3.2f);
		Assert.Equal(held, will.transform.position);
		Assert.Same(pool, targeting.GetCurrentTarget());

		Press(McKey);
		// The second press at the destination hands Will the new waypoints, clears weakminded and
		// counts one mind control.
		Assert.Same(trg.wpd, route.waypointsContainer);
		Assert.False(trg.weakminded);
		Assert.Equal(1, journal.stats.mindcontrols);
		EngineHost.Run(2f);
		// Heading toward (6, -3), Will moves more than 0.5 to the right within two seconds, and
		// both HUD indicators are gone.
		Assert.True(will.transform.position.x > held.x + 0.5f);
		Assert.False(mc.ui_hook_targetIcon.gameObject.activeSelf);
		Assert.Equal(0, IconsOver(will, hudIconSpawner.SpawnType.MindControlledIndicator));
	}

	[Fact]
	public void TheMowerStartedByTelekinesisBreaksJovitasWillAndMindControlThenRunsHerSuicide()
	{
		BuildLevel(androidTV: true);
		GameObject mower = Make("RunningMower", new Vector3(2.5f, 0f), typeof(TargetingItem));
		mower.SetActive(false);
		GameObject corpse = Make("JovitaCorpse", new Vector3(-1.2f, 0f)), levelEnd = Make("LevelEnd", Vector3.zero);
		corpse.SetActive(false);
		levelEnd.SetActive(false);
		GameObject jovita = Npc("Jovita", new Vector3(-1.2f, 0f), typeof(MindCon_Trg_JovitaSuicide));
		MindCon_Trg_JovitaSuicide suicide = jovita.GetComponent<MindCon_Trg_JovitaSuicide>();
		suicide.victim = jovita;
		suicide.corpse = corpse;
		suicide.lvlEndTrg = levelEnd;
		suicide.requiredDestinationObject = mower;
		Tel_Target_Lawnmower_Start start = Make("Lawnmower", new Vector3(1f, 0f), typeof(Tel_Target_Lawnmower_Start)).GetComponent<Tel_Target_Lawnmower_Start>();
		start.activateObject = mower;
		start.animan = Make("Antonio", new Vector3(1f, -2f), typeof(NpcAnimationMgr)).GetComponent<NpcAnimationMgr>();
		start.mindControlForWeakState = suicide;
		// 4.2 seconds of play fills mana to 100, so any cost would show as a drop from exactly
		// 100.
		EngineHost.Run(4.2f);

		// Not weak-minded yet, she cannot be taken: the button does nothing and costs nothing.
		Hold(LeftKey, 0.1f);
		Assert.Same(jovita, targeting.GetCurrentTarget());
		Press(McKey);
		Assert.Equal(100f, mgr.mana);
		// The refused press neither starts a pending destination nor spends mana.
		Assert.False(mc.IsPendingForDest());

		Hold(RightKey, 0.2f);
		Assert.Same(start.gameObject, targeting.GetCurrentTarget());
		// 1.2 seconds is longer than the one-second hold, so the lawnmower start acts: the mower
		// appears, the starter disappears, Jovita becomes weak-minded and the journal notification
		// lights.
		Hold(TkKey, 1.2f);
		Assert.True(mower.activeSelf);
		Assert.False(start.gameObject.activeSelf);
		Assert.True(suicide.weakMind);
		Assert.True(journal.hook.notificationIcon.gameObject.activeSelf);

		// The wait refills mana before the next control attempt.
		EngineHost.Run(1.5f);
		Hold(LeftKey, 0.2f);
		Press(McKey);
		Assert.True(mc.IsPendingForDest());
		Hold(RightKey, 0.6f);
		Assert.Same(mower, targeting.GetCurrentTarget());
		EngineHost.Run(1f);
		// The press at the mower ends the sequence: Jovita is hidden, and her corpse and the level
		// end appear.
		Press(McKey);
		Assert.False(jovita.activeSelf);
		Assert.True(corpse.activeSelf);
		Assert.True(levelEnd.activeSelf);
	}

	[Fact]
	public void AnNpcThatCannotBeControlledSaysSoWhenTouchedWithThePowerOn()
	{
		BuildLevel();
		GameObject guard = Npc("Guard", new Vector3(1f, 0f));
		GameObject will = Npc("Will", new Vector3(-1f, 0f), typeof(MindCon_Trg_Will));
		will.GetComponent<MindCon_Trg_Will>().weakminded = false;
		TouchControl targetButton = Make("TargetButton", Vector3.zero, typeof(TouchControl)).GetComponent<TouchControl>();
		targetButton.moveCommand = TouchControl.MoveCommand.Target;
		PointerEventData touch = new PointerEventData(null);
		GameObject lagel = Npc("Lagel", new Vector3(0f, 1f), typeof(MindCon_Trg_Will));
		EngineHost.Run(4f);
		// The power is turned on once through the manager; after that the touch button only
		// chooses when to act on the target.
		mgr.ToggleMC(); // the HUD's mind control button

		// A weak mind let go before the charge is full leaves no charge for the next touch.
		targeting.SetTarget(lagel);
		ExecuteEvents.Execute(targetButton.gameObject, touch, ExecuteEvents.pointerDownHandler);
		EngineHost.Run(0.3f);
		ExecuteEvents.Execute(targetButton.gameObject, touch, ExecuteEvents.pointerUpHandler);
		// The guard has no will component, and Will's weakminded flag is cleared; a 1.2-second
		// touch on either one shows the same system message, adds no controlled icon, leaves
		// nothing pending and keeps the power on.
		foreach (GameObject npc in new[] { guard, will })
		{
			targeting.SetTarget(npc);
			ExecuteEvents.Execute(targetButton.gameObject, touch, ExecuteEvents.pointerDownHandler);
			EngineHost.Run(1.2f);
			ExecuteEvents.Execute(targetButton.gameObject, touch, ExecuteEvents.pointerUpHandler);
			Assert.Equal(LocalizationSys.GetWithKey("ID0660"), msg.msgHostSystem.text);
			Assert.Equal(0, IconsOver(npc, hudIconSpawner.SpawnType.MindControlledIndicator));
			Assert.False(mc.IsPendingForDest());
			Assert.True(mc.powerActive);
			// The pause lets mana and the message settle before the next NPC is touched.
			EngineHost.Run(3.5f);
		}
	}

	[Fact]
	public void AFireballFliesAtWhatThePlayerFacesAndStunsAndHurtsWayne()
	{
		BuildLevel();
		// Two turned crosses unlock the fireball, as the first test shows, and 2.5 seconds builds
		// enough mana to fire one.
		Cross(new Vector3(-3f, 3f), true);
		Cross(new Vector3(3f, 3f), true);
		GameObject wayne = Make("Wayne", new Vector3(4f, 0f), typeof(BoxCollider2D), typeof(WayneAI), typeof(Combustion_Trg_Wayne));
		wayne.GetComponent<WayneAI>().speed = 0.5f;
		Combustion_Trg_Wayne trg = wayne.GetComponent<Combustion_Trg_Wayne>();
		trg.hpBar = bar;
		EngineHost.Run(2.5f);
		Hold(RightKey, 0.05f);

		Press(FireKey);
		FireballSys fireball = UnityEngine.Object.FindObjectOfType<FireballSys>();
		float x = fireball.transform.position.x;
		EngineHost.Step(3);
		// Within three steps the fireball has moved more than 0.2 to the right, the way the player
		// faces.
		Assert.True(fireball.transform.position.x > x + 0.2f);
		// The loop waits up to 60 frames for the hit to land, stopping at the first frame where
		// health leaves 100.
		for (int i = 0; i < 60 && trg.health == 100f; i++)
			EngineHost.Frame();
		// One hit takes 33, so health is 67 and the bar is shown 0.67 full.
		Assert.Equal(67f, trg.health);
		Assert.Equal(0.67f, bar.fill.fillAmount, 3);
		Assert.True(bar.barRoot.activeSelf);

		// Stunned a quarter second, then he comes on again; the spent fireball goes a second later.
		float stunnedAt = wayne.transform.position.x;
		EngineHost.Step(6);
		// Six steps later Wayne has not moved, and the spent fireball still exists.
		Assert.Equal(stunnedAt, wayne.transform.position.x);
		Assert.True(fireball);
		EngineHost.Run(1f);
		Assert.True(wayne.transform.position.x < stunnedAt - 0.2f);
		// Unity's bool check on a destroyed object is false, so this confirms the fireball was
		// removed within that second while Wayne walked more than 0.2 toward the player.
		Assert.False(fireball);
		Assert.Equal(1, journal.stats.combusts);
	}

	[Fact]
	public void ATutorialTargetBurnsAndFiresItsTriggerWhichLetsThePriestBurnHitByHit()
	{
		BuildLevel();
		Cross(new Vector3(-3f, 3f), true);
		Cross(new Vector3(3f, 3f), true);
		GameObject priestCorpse = Make("PriestCorpse", Vector3.zero), dummyCorpse = Make("DummyCorpse", Vector3.zero);
		priestCorpse.SetActive(false);
		dummyCorpse.SetActive(false);
		Combustion_Trg_Priest priest = Make("Priest", new Vector3(-2f, 0f), typeof(BoxCollider2D), typeof(Combustion_Trg_Priest)).GetComponent<Combustion_Trg_Priest>();
		// The priest starts unable to burn, with 200 health, so the first shot at him must change
		// nothing.
		priest.canCombust = false;
		priest.health = 200f;
		priest.corpseObject = priestCorpse;
		Combustion_Trg_Tutorial dummy = Make("Dummy", new Vector3(2f, 0f), typeof(BoxCollider2D), typeof(Combustion_Trg_Tutorial)).GetComponent<Combustion_Trg_Tutorial>();
		dummy.corpseObj = dummyCorpse;
		dummy.triggerTrg = Make("AfterTutorial", Vector3.zero, typeof(Trigger_SetPriestCombustable));
		dummy.triggerTrg.GetComponent<Trigger_SetPriestCombustable>().target = priest;
		// Each shot waits 2.2 seconds for mana, faces the given side, fires, then waits 1.5
		// seconds for the hit to resolve.
		Action<KeyCode> shoot = face =>
		{
			EngineHost.Run(2.2f);
			Hold(face, 0.05f);
			Press(FireKey);
			EngineHost.Run(1.5f);
		};

		shoot(LeftKey);
		Assert.Equal(200f, priest.health);
		shoot(RightKey);
		Assert.False(dummy.gameObject.activeSelf);
		Assert.True(dummyCorpse.activeSelf);
		// Burning the dummy shows its corpse and fires its trigger, which makes the priest able to
		// burn.
		Assert.True(priest.canCombust);
		shoot(LeftKey);
		// Each hit then takes 100 from the priest: 200 goes to 100, and the second hit kills him
		// and shows his corpse.
		Assert.Equal(100f, priest.health);
		shoot(LeftKey);
		Assert.False(priest.gameObject.activeSelf);
		Assert.True(priestCorpse.activeSelf);
		// Both the dummy and the priest count as combustion kills, giving 2.
		Assert.Equal(2, journal.stats.combustKills);
	}

	[Fact]
	public void CharlesBurntLeavesHisCorpseStartsHisCutsceneAndFadesTheCamera()
	{
		BuildLevel();
		Cross(new Vector3(-3f, 3f), true);
		Cross(new Vector3(3f, 3f), true);
		CameraFadeSys fade = Make("Fade", Vector3.zero, typeof(CameraFadeSys)).GetComponent<CameraFadeSys>();
		GameObject corpse = Make("CharlesCorpse", Vector3.zero);
		corpse.SetActive(false);
		Combustion_Trg_Charles charles = Make("Charles", new Vector3(2f, 0f), typeof(BoxCollider2D), typeof(Combustion_Trg_Charles)).GetComponent<Combustion_Trg_Charles>();
		charles.corpseObject = corpse;
		charles.aniSys = Make("KillSequence", Vector3.zero, typeof(AnimationSequencerSys)).GetComponent<AnimationSequencerSys>();
		// An empty sequence that does not start by itself, so the kill only has to start it.
		charles.aniSys.sequence = new AnimationSequencerSys.SeqItem[0];
		charles.aniSys.startOnStart = false;
		EngineHost.Run(2.2f);
		// The fade component stays disabled until the kill turns it on.
		Assert.False(fade.enabled);
		Hold(RightKey, 0.05f);

		Press(FireKey);
		EngineHost.Run(0.5f);
		Assert.False(charles.gameObject.activeSelf);
		Assert.True(corpse.activeSelf);
		Assert.True(fade.enabled);
	}

	[Fact]
	public void MemoryEraseClearsAnAlertedGuardAndStopsTheCountdownButIsRefusedWithNoAlert()
	{
		BuildLevel();
		// A view distance of 1 keeps the guard at x 1.4 from spotting the player at the start.
		GameObject guard = Npc("Guard", new Vector3(1.4f, 0f), typeof(SpotOnSight));
		guard.GetComponent<SpotOnSight>().viewDistance = 1f;
		Confu_Trg_DelayedAlert alert = guard.GetComponent<Confu_Trg_DelayedAlert>();
		EngineHost.Run(2.5f);
		Assert.Same(guard, targeting.GetCurrentTarget());

		// Not seen yet, the guard has nothing to forget: no mana goes.
		float mana = mgr.mana;
		Press(EraseKey);
		Assert.False(alert.alert);
		// Mana may have regenerated during the press but has not dropped, and no wiped icon
		// appears.
		Assert.True(mgr.mana >= mana);
		Assert.Equal(0, IconsOver(guard, hudIconSpawner.SpawnType.MindWipedIndicator));

		// A step closer, he spots the player and the countdown to the bust runs.
		Hold(RightKey, 0.2f);
		Assert.True(alert.alert);
		EngineHost.Run(2f);
		// While the alert runs, the camera follows the guard and the alert icon is shown over him.
		Assert.Same(guard.transform, cam.target);
		Assert.Equal(1, IconsOver(guard, hudIconSpawner.SpawnType.AndroidAlertIndicator));

		mana = mgr.mana;
		Press(EraseKey);
		Assert.False(alert.alert);
		// The erase costs more than 45, swaps the alert icon for a wiped icon, puts the camera
		// back on the player and hides the bar.
		Assert.True(mgr.mana < mana - 45f);
		Assert.Equal(1, IconsOver(guard, hudIconSpawner.SpawnType.MindWipedIndicator));
		Assert.Equal(0, IconsOver(guard, hudIconSpawner.SpawnType.AndroidAlertIndicator));
		Assert.Same(player.transform, cam.target);
		Assert.False(bar.barRoot.activeSelf);
		// Six seconds pass without a game over, so the countdown was stopped and not just paused.
		EngineHost.Run(6f);
		Assert.False(GameOverMgr.GetInstance().gameOverTriggered);
		Assert.Equal(1, journal.stats.confuses);
	}

	[Fact]
	public void OnAPhoneTappingTheAlertOverAGuardErasesHisMemory()
	{
		BuildLevel();
		// At x 0.8, with the default view distance, the guard spots the player within 0.2 seconds.
		GameObject guard = Npc("Guard", new Vector3(0.8f, 0f), typeof(SpotOnSight));
		Confu_Trg_DelayedAlert alert = guard.GetComponent<Confu_Trg_DelayedAlert>();
		EngineHost.Run(0.2f);
		Assert.True(alert.alert);
		// Single fails unless exactly one tracking icon hangs over the guard, and the name check
		// shows it is the alert clone.
		GameObject indicator = UnityEngine.Object.FindObjectsOfType<HUDtrackingSys>().Single(h => h.parent == guard.transform).gameObject;
		Assert.Equal("AndroidAlertIndicator(Clone)", indicator.name);
		// The indicator's button calls its ConfusionButton, as the prefab wires it.
		indicator.GetComponent<Button>().onClick.AddListener(indicator.GetComponent<ConfusionButton>().TriggerPower);
		// The wait builds mana for the erase.
		EngineHost.Run(2f);

		ExecuteEvents.Execute(indicator, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
		EngineHost.Frame();
		Assert.False(alert.alert);
		// After the tap the indicator has been destroyed, the wiped icon is shown instead, and the
		// erase has left mana under 10.
		Assert.False(indicator);
		Assert.Equal(1, IconsOver(guard, hudIconSpawner.SpawnType.MindWipedIndicator));
		Assert.True(mgr.mana < 10f);
	}

	// A Fire TV run leaves MenuMgr's device reading behind; the next level reads a plain device again.
	internal static void PlainDevice()
	{
		SystemInfo.deviceModel = "Standalone PC";
		GameObject menu = new GameObject("MenuMgr");
		menu.SetActive(false);
		menu.AddComponent<MenuMgr>().enabled = false;
		menu.SetActive(true);
	}

	/// <summary>
	/// The plain device reading is put back before the class's other Dispose runs.
	/// </summary>
	void IDisposable.Dispose()
	{
		PlainDevice();
		Dispose();
	}
}
