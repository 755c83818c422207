/*
 * Builds a level through PowersTests' Level.Build, with keys bound to the three powers and to
 * movement. It places set-pieces and power switches in that level and drives telekinesis, mind
 * control and combustion through key presses, targeting, touch events or direct calls. It then
 * checks which objects each piece shows, hides or reroutes. The fields hold the current level's
 * parts, so helpers such as Use, Control and Fire act on whatever BuildLevel made last. Says
 * attaches a message trigger and Said searches the system message text, which proves that a
 * trigger reached its object. Each test ends by asserting that no errors were collected, and
 * Dispose restores the plain device before the inherited cleanup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;
using static PowersTests;

/// <summary>
/// The powers' set-pieces and switches: what each Tel_Target_*, MindCon_Trg_* and Combustion_Trg_*
/// piece does once the power reaches it, in a level joined as a scene joins it.
/// </summary>
[Collection("World")]
public class PowerPiecesTests : WorldTest, IDisposable
{
	/// <summary>
	/// Keys bound by BuildLevel to the powers and movement; helpers press them through
	/// EngineHost.SetKey or Press.
	/// </summary>
	const KeyCode TkKey = KeyCode.T, McKey = KeyCode.M, FireKey = KeyCode.F, RightKey = KeyCode.D, LeftKey = KeyCode.A;

	GameObject player, floor, hud;
	PowerMgr mgr;
	Telekinesis tk;
	Combustion comb;
	MessageMgr msg;
	TargetingMgr targeting;
	JournalMgr journal;
	/// <summary>
	/// Errors gathered from the start of BuildLevel; each test hands this list to NpcScene.NoErrors
	/// at its end.
	/// </summary>
	System.Collections.Generic.List<string> errors;

	/// <summary>The level of PowersTests, cut to what these pieces reach; a Fire TV model drives the powers by their buttons.</summary>
	void BuildLevel(bool androidTV = true)
	{
		errors = NpcScene.Errors();
		Level l = Level.Build(androidTV, false, Bind("Telekinesis", TkKey), Bind("Mind control", McKey), Bind("Combustion", FireKey), Bind("Move Right", RightKey), Bind("Move Left", LeftKey));
		player = l.player; floor = l.floor; hud = l.hud; mgr = l.mgr; tk = l.tk; comb = l.comb;
		msg = l.msg; targeting = l.targeting; journal = l.journal;
		// English is loaded so that localized messages such as the ventilation's break text can be
		// compared by key.
		TargetingTests.LoadEnglish();
	}

	static GameObject Hidden(string name)
	{
		GameObject go = Make(name, Vector3.zero);
		// Hidden objects are the ones a piece is expected to switch on, so activeSelf of true
		// after use proves it did.
		go.SetActive(false);
		return go;
	}

	/// <summary>An object whose OnTrigger puts a line in the system messages, to show that a trigger reached it.</summary>
	static GameObject Says(GameObject go, string line)
	{
		Trigger_ShowMessage say = go.AddComponent<Trigger_ShowMessage>();
		say.msg = line;
		// With translation off, the line is shown as written, which lets Said match it exactly.
		say.useTranslation = false;
		return go;
	}

	bool Said(string line)
	{
		// Lines are matched whole, so "saw ran" does not count as said if it only appears inside a
		// longer line.
		return msg.msgHostSystem.text.Split('\n').Contains(line);
	}

	static T Piece<T>(float x, float y = 0.5f) where T : Component
	{
		// The object is named after the component type and placed at y 0.5 unless given otherwise.
		return Make(typeof(T).Name, new Vector3(x, y), typeof(T)).GetComponent<T>();
	}

	/// <summary>Telekinesis on a piece: chosen, the button held the full second the set-piece needs.</summary>
	void Use(Component piece)
	{
		targeting.SetTarget(piece.gameObject);
		// Mana is refilled before every use, so repeated uses, such as the pillar's five, never
		// fail for lack of it.
		mgr.mana = 100f;
		EngineHost.SetKey(TkKey, true);
		// A 1.1 s hold clears the full second the set-piece needs; the frame after release lets
		// the release be handled.
		EngineHost.Run(1.1f);
		EngineHost.SetKey(TkKey, false);
		EngineHost.Frame();
	}

	[Fact]
	public void TelekinesisSetPiecesDoTheirPartOnceHeldASecond()
	{
		BuildLevel();
		GameObject cone = Make("Cone", Vector3.zero), dark = Hidden("Darkness"), lit1 = Hidden("Lit1"), lit2 = Hidden("Lit2");
		Tel_Target_BreakLight light = Piece<Tel_Target_BreakLight>(1f);
		Says(light.gameObject, "light broke");
		light.cone = cone;
		light.darknessTexture = dark;
		light.activateObject = lit1;
		light.secondActivateObject = lit2;
		Tel_Target_Car car = Piece<Tel_Target_Car>(1f, -0.5f);
		car.vehicleStartedOverlayObj = Hidden("EngineRunning");
		car.triggerObj = Says(Make("Garage", Vector3.zero), "engine started");
		Tel_Target_DisableObject door = Piece<Tel_Target_DisableObject>(-1f);
		door.trg = Hidden("OpenDoor");
		door.dst_state = true;
		EngineHost.Run(4f);

		Use(light);
		Assert.False(cone.activeSelf);
		Assert.True(dark.activeSelf && lit1.activeSelf && lit2.activeSelf);
		Assert.False(light.gameObject.activeSelf);
		Assert.True(Said("light broke"));
		Use(car);
		Assert.True(car.vehicleStartedOverlayObj.activeSelf);
		Assert.True(Said("engine started"));
		Use(door);
		Assert.True(door.trg.activeSelf);

		// The shard and the piano kill: the victim goes, the corpse and the level's end come.
		Func<GameObject[]> scene = () => new[] { Make("Victim", Vector3.zero), Hidden("Corpse"), Hidden("LevelEnd"), Make("Other", Vector3.zero) };
		GameObject[] ice = scene(), piano = scene(), saw = scene();
		Tel_Target_IceShard shard = Piece<Tel_Target_IceShard>(1f);
		shard.victim = ice[0];
		shard.corpseObject = ice[1];
		shard.lvlEndTrigger = ice[2];
		shard.disableObject = ice[3];
		Tel_Target_Piano drop = Piece<Tel_Target_Piano>(1f);
		drop.gameObject.AddComponent<WorldInteraction_PianoFix>();
		drop.victim = piano[0];
		drop.corpseObject = piano[1];
		drop.lvlEndTrigger = piano[2];
		drop.disableOnKill = piano[3];
		Tel_Target_Saw cut = Piece<Tel_Target_Saw>(1f);
		Says(cut.gameObject, "saw ran");
		cut.victim = saw[0];
		cut.corpseObject = saw[1];
		cut.lvlEndTrigger = saw[2];
		cut.activateObj = saw[3];
		// The saw's object to activate is hidden first, so its being active afterwards is the
		// saw's doing.
		saw[3].SetActive(false);
		EngineHost.Frame();
		foreach (Tel_Target_Base piece in new Tel_Target_Base[] { shard, drop, cut })
			Use(piece);
		foreach (GameObject[] s in new[] { ice, piano, saw })
		{
			Assert.False(s[0].activeSelf);
			Assert.True(s[1].activeSelf && s[2].activeSelf);
		}
		Assert.False(ice[3].activeSelf || piano[3].activeSelf || shard.gameObject.activeSelf || drop.gameObject.activeSelf || cut.gameObject.activeSelf);
		Assert.True(saw[3].activeSelf);
		Assert.True(Said("saw ran"));

		// A shooting target fires its trigger and gives way to the next one a moment later.
		Tel_Target_ShootingTarget target = Piece<Tel_Target_ShootingTarget>(1f);
		Says(target.gameObject, "target hit");
		target.nextTarget = Hidden("NextTarget");
		target.nextTargetDummy = Make("NextDummy", Vector3.zero);
		EngineHost.Frame();
		Use(target);
		Assert.True(Said("target hit"));
		// The swap to the next target is delayed, so 0.2 s is run before checking that the target,
		// the next one and the dummy changed.
		EngineHost.Run(0.2f);
		Assert.False(target.gameObject.activeSelf);
		Assert.True(target.nextTarget.activeSelf);
		Assert.False(target.nextTargetDummy.activeSelf);

		// The ventilation breaks its switch: the modded state shows and the break message is said.
		Tel_Target_Ventilation vent = Piece<Tel_Target_Ventilation>(1f);
		vent.target = Make("VentSwitch", Vector3.zero, typeof(WorldInteraction_TurnOffVentilation)).GetComponent<WorldInteraction_TurnOffVentilation>();
		vent.target.premoddedState = Make("Running", Vector3.zero);
		vent.target.postmoddedState = Hidden("Broken");
		// This is a localization key; Said is checked against its translated text, not the key
		// itself.
		vent.target.breakMessage = "ID0660";
		EngineHost.Frame();
		Use(vent);
		Assert.True(vent.target.isChecking);
		Assert.False(vent.target.premoddedState.activeSelf);
		Assert.True(vent.target.postmoddedState.activeSelf);
		Assert.True(Said(LocalizationSys.GetWithKey("ID0660")));

		// The pillar gives way on the fifth push while its victim stands in the zone and the player does not.
		Tel_Target_Pillar pillar = Piece<Tel_Target_Pillar>(1f);
		pillar.victim = Make("UnderThePillar", new Vector3(4f, 0f));
		pillar.killingZone = Area(new Vector3(3f, 1f), new Vector3(5f, -1f));
		EngineHost.Frame();
		// Four uses leave durabilityLeft at 1 with the pillar still up, and the fifth removes it.
		// The victim at x 4 lies inside the zone spanning x 3 to 5 and y -1 to 1.
		for (int i = 0; i < 4; i++)
			Use(pillar);
		Assert.Equal(1, pillar.durabilityLeft);
		Assert.True(pillar.gameObject.activeSelf);
		Use(pillar);
		Assert.False(pillar.gameObject.activeSelf);
		NpcScene.NoErrors(errors);
	}

	/// <summary>Mind control on an NPC, then on its destination, by the button.</summary>
	void Control(GameObject npc, GameObject destination)
	{
		// The first press chooses the NPC and the second sends it to the destination. Mana is
		// refilled before each, so neither press fails on cost.
		targeting.SetTarget(npc);
		mgr.mana = 100f;
		Press(McKey);
		targeting.SetTarget(destination);
		mgr.mana = 100f;
		Press(McKey);
	}

	GameObject Npc<T>(float x, float y = 0f) where T : Component
	{
		GameObject go = Make(typeof(T).Name, new Vector3(x, y), typeof(Route), typeof(T));
		// Each NPC's route is given the level's floor.
		go.GetComponent<Route>().currentFloor = floor;
		return go;
	}

	[Fact]
	public void MindControlledSetPiecesTakeTheirNewRoutesOrFireTheirTriggers()
	{
		BuildLevel();
		GameObject spot = Make("Spot", new Vector3(-2f, 0f), typeof(TargetingItem));
		ItemTrigger_PlaceItem placement = Make("Placement", Vector3.zero, typeof(ItemTrigger_PlaceItem)).GetComponent<ItemTrigger_PlaceItem>();
		MindCon_Trg_Charles charles = Npc<MindCon_Trg_Charles>(1f, 0.5f).GetComponent<MindCon_Trg_Charles>();
		charles.requiredDestinationObject = spot;
		// The area spans x 0 to 2 and y -2 to 2, which holds Charles at (1, 0.5).
		charles.requiredArea = Area(new Vector3(0f, 2f), new Vector3(2f, -2f));
		charles.requiredPlacement = placement;
		charles.targetRoute = Waypoints(new Vector3(1f, -3f));
		charles.targetRouteUpper = Waypoints(new Vector3(1f, 3f));
		// Charles stands at y 0.5, equal to this limit, and the test expects the upper route, so a
		// height at the limit counts as upper.
		charles.routeUpperLimit = 0.5f;
		MindCon_Trg_Charles_Final final = Npc<MindCon_Trg_Charles_Final>(-1f).GetComponent<MindCon_Trg_Charles_Final>();
		final.requiredDestinationObject = spot;
		final.wpd = Waypoints(new Vector3(-6f, 0f));
		MindCon_Trg_FireTrigger fire = Npc<MindCon_Trg_FireTrigger>(0f, 1f).GetComponent<MindCon_Trg_FireTrigger>();
		fire.requiredDestinationObject = spot;
		Says(fire.gameObject, "controlled");
		EngineHost.Run(4f);

		// Before the item is placed Charles keeps his route; after, he takes the upper one from the line up.
		Control(charles.gameObject, spot);
		// Without the placement, control leaves his route container null, as no new route is
		// given.
		Assert.Null(charles.GetComponent<Route>().waypointsContainer);
		placement.hasPlaced = true;
		Control(charles.gameObject, spot);
		Assert.Same(charles.targetRouteUpper, charles.GetComponent<Route>().waypointsContainer);
		Control(final.gameObject, spot);
		Assert.Same(final.wpd, final.GetComponent<Route>().waypointsContainer);
		Control(fire.gameObject, spot);
		Assert.True(Said("controlled"));

		// James goes to his end once the gun lies placed and his victim stands in the room; the gun spot goes.
		GameObject gunSpot = Make("GunSpot", new Vector3(-2f, -1f), typeof(TargetingItem));
		MindCon_Trg_JamesSuicide james = Npc<MindCon_Trg_JamesSuicide>(1f, -0.5f).GetComponent<MindCon_Trg_JamesSuicide>();
		james.requiredDestinationObject = gunSpot;
		james.gunPlacement = placement;
		james.victim = Make("Mother", new Vector3(5f, 0f));
		// The mother at (5, 0) is inside the room spanning x 3 to 7, which satisfies the victim
		// condition.
		james.requiredArea = Area(new Vector3(3f, 1f), new Vector3(7f, -1f));
		james.targetRoute = Waypoints(new Vector3(1f, -4f));
		EngineHost.Frame();
		Control(james.gameObject, gunSpot);
		Assert.Same(james.targetRoute, james.GetComponent<Route>().waypointsContainer);
		Assert.False(gunSpot.activeSelf);

		// Michael is weak-minded only with the guard gone, Will out of his area and on the route he needs.
		GameObject guard = Make("Guard", Vector3.zero);
		MindCon_Trg_Michael michael = Npc<MindCon_Trg_Michael>(-1f, -1f).GetComponent<MindCon_Trg_Michael>();
		michael.requiredDestinationObject = spot;
		michael.requireDeactivated = guard;
		// The required route is made the same object as his current route container, so the route
		// condition is met. Will at (8, 8) lies outside the clear area spanning x -1 to 1.
		michael.requiredWpd = michael.GetComponent<Route>().waypointsContainer = Waypoints(new Vector3(-1f, -1f));
		michael.willRef = Make("Will", new Vector3(8f, 8f)).transform;
		michael.willClearArea = Area(new Vector3(-1f, 1f), new Vector3(1f, -1f));
		michael.wpd = Waypoints(new Vector3(-6f, -1f));
		EngineHost.Frame();
		// With the guard still active, one press must leave mana at 100 and no pending
		// destination, so the refusal costs nothing.
		targeting.SetTarget(michael.gameObject);
		mgr.mana = 100f;
		Press(McKey);
		Assert.Equal(100f, mgr.mana);
		Assert.False(player.GetComponent<MindControl>().IsPendingForDest());
		guard.SetActive(false);
		Control(michael.gameObject, spot);
		Assert.Same(michael.wpd, michael.GetComponent<Route>().waypointsContainer);
		NpcScene.NoErrors(errors);
	}

	static Trigger_RotateCross Cross(float x, bool turned)
	{
		GameObject go = Make("Cross", new Vector3(x, 3f));
		// A turned cross is rotated 180 degrees about z; an unturned one starts at 0.
		go.transform.localEulerAngles = new Vector3(0f, 0f, turned ? 180f : 0f);
		return go.AddComponent<Trigger_RotateCross>();
	}

	/// <summary>
	/// Walks right for 0.05 s to face right, presses fire and counts the fireballs right after.
	/// Then 1.5 s is run so the fireball can fly and hit before the next call.
	/// </summary>
	int Fire()
	{
		mgr.mana = 100f;
		EngineHost.SetKey(RightKey, true);
		EngineHost.Run(0.05f);
		EngineHost.SetKey(RightKey, false);
		Press(FireKey);
		int flying = UnityEngine.Object.FindObjectsOfType<FireballSys>().Length;
		EngineHost.Run(1.5f);
		return flying;
	}

	[Fact]
	public void TheSwitchesOfThePowersLetTheFireballOutMakeAMindWeakAndTurnACrossOnceAndWillBurnsOnlyOnceHisGuardIsGone()
	{
		BuildLevel(androidTV: false);
		Cross(-3f, true);
		Cross(3f, true);
		Trigger_SetCombustionAllow forbid = Make("Forbid", Vector3.zero, typeof(Trigger_SetCombustionAllow)).GetComponent<Trigger_SetCombustionAllow>();
		Trigger_SetCombustionAllow allow = Make("Allow", Vector3.zero, typeof(Trigger_SetCombustionAllow)).GetComponent<Trigger_SetCombustionAllow>();
		allow.setState = true;
		GameObject guard = Make("Guard", new Vector3(5f, 5f)), corpse = Hidden("WillCorpse");
		// Will carries a 2D box collider at x 2, in the path of a fireball fired rightward.
		Combustion_Trg_Will will = Make("Will", new Vector3(2f, 0f), typeof(BoxCollider2D), typeof(Combustion_Trg_Will)).GetComponent<Combustion_Trg_Will>();
		will.requireDeactivated = guard;
		will.corpseObj = corpse;
		EngineHost.Run(2.5f);

		// After forbid, firing makes no fireball; after allow it makes one.
		TriggerHandler.FireTrigger(forbid.gameObject, "OnTrigger");
		Assert.Equal(0, Fire());
		TriggerHandler.FireTrigger(allow.gameObject, "OnTrigger");
		Assert.Equal(1, Fire());
		// While the guard is active, Will survives the fireball; once the guard is off, the next
		// fireball kills him and adds one combust kill.
		Assert.True(will.gameObject.activeSelf);
		guard.SetActive(false);
		Assert.Equal(1, Fire());
		Assert.False(will.gameObject.activeSelf);
		Assert.True(corpse.activeSelf);
		Assert.Equal(1, journal.stats.combustKills);

		// The fireball hitting the tutorial mark hides it and turns the cross, once until reset.
		Trigger_FireballHit hit = Make("FireballHit", Vector3.zero, typeof(Trigger_FireballHit)).GetComponent<Trigger_FireballHit>();
		hit.fireballObj = Make("TutorialFireball", Vector3.zero);
		Trigger_RotateCross cross = Cross(0f, false);
		hit.crossTrigger = cross.gameObject;
		EngineHost.Frame();
		// The trigger is fired twice, but the cross ends not upright, the single turn from its
		// 0-degree start. The second firing is ignored until Reset, after which one more firing
		// turns it back.
		TriggerHandler.FireTrigger(hit.gameObject, "OnTrigger");
		TriggerHandler.FireTrigger(hit.gameObject, "OnTrigger");
		Assert.False(hit.fireballObj.activeSelf);
		Assert.False(cross.isUpright);
		hit.Reset();
		TriggerHandler.FireTrigger(hit.gameObject, "OnTrigger");
		Assert.True(cross.isUpright);

		// Jovita cannot be taken until her trigger makes her mind weak.
		GameObject jovita = Make("Jovita", new Vector3(-1f, 0f), typeof(Route), typeof(MindCon_Trg_JovitaSuicide));
		jovita.GetComponent<Route>().currentFloor = floor;
		Trigger_SetWeakMind weak = Make("Weaken", Vector3.zero, typeof(Trigger_SetWeakMind)).GetComponent<Trigger_SetWeakMind>();
		weak.target = jovita.GetComponent<MindCon_Trg_JovitaSuicide>();
		MindControl mc = player.GetComponent<MindControl>();
		// Drives MindControl directly rather than by key: begin on Jovita, hold 1.2 s, then a held
		// position and the end.
		Action touchHer = () =>
		{
			targeting.SetTarget(jovita);
			mc.Begin(jovita);
			EngineHost.Run(1.2f);
			mc.Held(Vector3.zero);
			mc.End();
		};
		mgr.mana = 100f;
		mgr.ToggleMC();
		touchHer();
		Assert.False(mc.IsPendingForDest());
		// The refusal is expected to say the same localized message as the ventilation break.
		Assert.True(Said(LocalizationSys.GetWithKey("ID0660")));
		TriggerHandler.FireTrigger(weak.gameObject, "OnTrigger");
		touchHer();
		Assert.True(mc.IsPendingForDest());
		NpcScene.NoErrors(errors);
	}

	PriestAI Priest(float x, int sustains, params Type[] pieces)
	{
		// Each priest gets a body, pathfinding, animation and PriestAI, plus the extra piece types
		// passed in.
		GameObject go = Make("Lagel", new Vector3(x, 0f), new[] { typeof(Rigidbody2D), typeof(Pathfinding), typeof(AnimationSystem), typeof(NpcAnimationMgr), typeof(PriestAI) }.Concat(pieces).ToArray());
		go.GetComponent<Pathfinding>().navPointContainer = Make("Nav", Vector3.zero, typeof(NavigationData)).GetComponent<NavigationData>();
		// The navigation data has a single point at the priest's own position.
		go.GetComponent<Pathfinding>().navPointContainer.points = new[] { new Vector3(x, 0f) };
		go.GetComponent<NpcAnimationMgr>().asys = go.GetComponent<AnimationSystem>();
		if (go.GetComponent<Route>()) go.GetComponent<Route>().currentFloor = floor;
		PriestAI ai = go.GetComponent<PriestAI>();
		// With speed 0 he only moves when pushed. staggerSustainsLeft sets how many hits he
		// withstands, and 1 here means one chair hit leaves him at 0.
		ai.speed = 0f;
		ai.staggerSustainsLeft = sustains;
		ai.droppableCross = Hidden("DroppedCross");
		return ai;
	}

	[Fact]
	public void AChairThrownAtThePriestStaggersHimThenTelekinesisPushesHimAndMindControlSendsHimToHisCross()
	{
		BuildLevel();
		PriestAI lagel = Priest(4f, 1, typeof(Tel_Target_Lagel));
		GameObject chair = Make("Chair", new Vector3(2.5f, 0f), typeof(AnimationSystem), typeof(Tel_Target_Levitate), typeof(Priest_ThrowableColCheck));
		EngineHost.Run(1f);

		// Still standing firm, he is not pushed.
		Use(lagel);
		EngineHost.Run(0.5f);
		// The first push leaves him at x 4 to three decimals, since he has a sustain left.
		Assert.Equal(4f, lagel.transform.position.x, 3);

		// The chair carried into him breaks on him: he staggers and drops his cross.
		targeting.SetTarget(chair);
		mgr.mana = 100f;
		// Holding the key for one frame picks up the chair. Moving right for 0.6 s then carries it
		// from x 2.5 into the priest at x 4.
		EngineHost.SetKey(TkKey, true);
		EngineHost.Frame();
		Assert.True(tk.isLevitating);
		EngineHost.SetKey(RightKey, true);
		EngineHost.Run(0.6f);
		EngineHost.SetKey(RightKey, false);
		EngineHost.SetKey(TkKey, false);
		EngineHost.Frame();
		Assert.Equal(0, lagel.staggerSustainsLeft);
		Assert.True(lagel.droppableCross.activeSelf);
		Assert.False(tk.isLevitating);
		EngineHost.Run(0.6f);
		Assert.False(chair.activeSelf);

		EngineHost.Run(1f);
		Use(lagel);
		EngineHost.Run(0.5f);
		// Once staggered, the same telekinesis use pushes him from x 4 to between 4.8 and 5.05.
		Assert.InRange(lagel.transform.position.x, 4.8f, 5.05f);

		// A priest with no sustain left, mind controlled onto his cross, takes his last jab.
		GameObject cross = Make("Cross", new Vector3(-3f, 0f), typeof(TargetingItem)), corpse = Hidden("LagelCorpse");
		MindCon_Trg_LagelSuicide suicide = Priest(-3f, 0, typeof(Route), typeof(MindCon_Trg_LagelSuicide)).GetComponent<MindCon_Trg_LagelSuicide>();
		Says(suicide.gameObject, "amen");
		suicide.crossObj = cross.transform;
		suicide.requiredDestinationObject = cross;
		suicide.corpseObject = corpse;
		// One jab required; after control it must reach 0, the priest goes, and the corpse appears
		// at his position (-3, 0).
		suicide.jabsRequiredLeft = 1;
		EngineHost.Run(0.5f);
		Control(suicide.gameObject, cross);
		EngineHost.Run(0.2f);
		Assert.Equal(0, suicide.jabsRequiredLeft);
		Assert.False(suicide.gameObject.activeSelf);
		Assert.True(corpse.activeSelf);
		Assert.Equal(new Vector3(-3f, 0f), corpse.transform.position);
		Assert.False(cross.activeSelf);
		Assert.True(Said("amen"));
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void OnAPhoneATouchOnAWideSetPiecesAreaFarFromItsMiddlePicksItForTelekinesis()
	{
		BuildLevel(androidTV: false);
		GameObject touchGo = Make("TouchArea", Vector3.zero, typeof(TouchArea));
		// A new virtual joystick is assigned to the TouchArea.
		touchGo.GetComponent<TouchArea>().vjoy = new TouchArea.VirtualJoystick();
		Tel_Target_DisableObject shutter = Piece<Tel_Target_DisableObject>(2f, 1f);
		shutter.trg = Make("Shutter", Vector3.zero);
		TelekinesisTouchTargetArea area = shutter.gameObject.AddComponent<TelekinesisTouchTargetArea>();
		area.target = shutter;
		// The rect covers x 1 to 4 and y 0 to 2. The touch at (3.8, 1.8) is inside it but about 2
		// units from the piece at (2, 1), well off its middle.
		area.areas = new[] { new Rect(1f, 0f, 3f, 2f) };
		EngineHost.Run(4f);
		mgr.ToggleTk();
		Assert.True(tk.powerActive);

		PointerEventData touch = new PointerEventData(null);
		// The world point is turned into screen space by the main camera and given as the press
		// raycast position.
		touch.pointerPressRaycast = new RaycastResult { screenPosition = Camera.main.WorldToScreenPoint(new Vector3(3.8f, 1.8f)) };
		ExecuteEvents.Execute(touchGo, touch, ExecuteEvents.pointerDownHandler);
		Assert.Same(shutter.gameObject, targeting.GetCurrentTarget());
		// The press is held 1.2 s before release, past the second telekinesis needs; after release
		// the shutter object must be off.
		EngineHost.Run(1.2f);
		ExecuteEvents.Execute(touchGo, touch, ExecuteEvents.pointerUpHandler);
		Assert.False(shutter.trg.activeSelf);
		NpcScene.NoErrors(errors);
	}

	void IDisposable.Dispose()
	{
		// Restores the plain device, then calls the inherited Dispose, since this explicit
		// implementation cannot be reached by that simple name.
		PlainDevice();
		Dispose();
	}
}
