using UnityEngine;
using Xunit;
using static NpcTests;

/// <summary>
/// The triggers and helpers around the NPCs: route and speech triggers, chore triggers, the guards'
/// triggers and the path-finding zones, each joined to an NPC as a level joins them.
/// </summary>
[Collection("World")]
public class NpcTriggersTests : WorldTest
{
	static T Add<T>(string name, Vector3 position) where T : Component
	{
		return Make(name, position, typeof(T)).GetComponent<T>();
	}

	static Area_Base.SingularArea[] Square(float half)
	{
		return new[] { new Area_Base.SingularArea { min = new Vector3(-half, half, 0), max = new Vector3(half, -half, 0) } };
	}

	static void At(Vector3 expected, Transform actual)
	{
		Assert.True((expected - actual.position).magnitude < 1e-3f, "expected " + expected + ", at " + actual.position);
	}

	/// <summary>A level's talking parts: the HUD, the player who bumps, the camera, targeting and the speech box.</summary>
	static DialogMgr TalkingScene(out Movement player, params JournalMgr.Chore[] chores)
	{
		NpcScene.Localization();
		NpcScene.Hud();
		NpcScene.Input();
		player = NpcScene.Player(Vector3.zero);
		player.gameObject.AddComponent<CircleCollider2D>();
		NpcScene.Camera(player.transform);
		Make("Targeting", Vector3.zero, typeof(TargetingMgr));
		return NpcScene.Dialog(chores);
	}

	/// <summary>The player bumps into the NPC; returns the line shown, once she has finished speaking.</summary>
	static string Bump(BumpSpeak npc, DialogMgr dm)
	{
		EngineHost.Collide(Movement.GetInstance().GetComponent<Collider2D>(), npc.GetComponent<Collider2D>() ?? npc.gameObject.AddComponent<BoxCollider2D>());
		EngineHost.Run(1.5f);
		string said = dm.messageTextHook.text;
		for (int i = 0; i < 3000 && npc.GetComponent<DialogOverTime>().IsSpeaking(); i++)
			EngineHost.Frame();
		EngineHost.Run(0.5f);
		return said;
	}

	[Fact]
	public void RouteTriggersPlayThroughAFreezeJumpToAWaypointAndSwapTheRouteOnceOnTheFloorAsked()
	{
		var errors = NpcScene.Errors();
		NpcScene.Hud();
		GameObject hall = Make("Hall", Vector3.zero), cellar = Make("Cellar", Vector3.zero);
		Route npc = Add<Route>("Gene", Vector3.zero);
		npc.speed = 1f;
		npc.currentFloor = hall;
		npc.waypointsContainer = Waypoints(false, new Vector3(3, 0, 0));
		GameObject marker = Make("WaypointMarker", Vector3.zero, typeof(WaypointLocatorHelper));

		// A fullscreen message holds the world and him with it, until a trigger lets him play through it.
		GameObject fullscreen = MessageMgr.GetInstance().msgHostFullscreen.gameObject;
		fullscreen.SetActive(true);
		EngineHost.Run(0.5f);
		Assert.Equal(Vector3.zero, npc.transform.position);
		Assert.True(marker == null);
		npc.gameObject.AddComponent<Trigger_SetFreezePlay>().setTo = true;
		TriggerHandler.FireTrigger(npc.gameObject);
		EngineHost.Run(1f);
		Assert.InRange(npc.transform.position.x, 0.95f, 1.05f);
		fullscreen.SetActive(false);

		// Set to the last waypoint of a tour in the cellar, he walks there; without a tour given, back to its first.
		WaypointData tour = Waypoints(false, new Vector3(0, 1, 0), new Vector3(0, 2, 0), new Vector3(1, 2, 0));
		tour.waypoints[1].floor = hall;
		Trigger_SetRouteIndex jump = Add<Trigger_SetRouteIndex>("Jump", Vector3.zero);
		jump.target = npc;
		jump.wpd = tour;
		jump.index = 2;
		jump.setFloor = cellar;
		jump.OnTrigger();
		Assert.Same(cellar, npc.currentFloor);
		EngineHost.Run(2.5f);
		At(new Vector3(1, 2, 0), npc.transform);
		jump.wpd = null;
		jump.index = 0;
		jump.setFloor = null;
		jump.OnTrigger();

		// A pending swap waits until he is back in the hall (the tour's second waypoint), then sends him home.
		ItemUseArea yard = Add<ItemUseArea>("Yard", new Vector3(5, 0, 0));
		yard.areas = Square(1f);
		Trigger_SetPendingRouteSwap swap = Add<Trigger_SetPendingRouteSwap>("Swap", new Vector3(5, 0, 0));
		swap.target = npc;
		swap.wpd = Waypoints(false, new Vector3(3, 1, 0));
		swap.reqFloor = hall;
		swap.iua = yard;
		swap.OnTrigger();
		EngineHost.Run(1.6f);
		Assert.Same(cellar, npc.currentFloor);
		Assert.Same(tour, npc.waypointsContainer);
		EngineHost.Run(5f);
		Assert.Same(swap.wpd, npc.waypointsContainer);
		Assert.False(swap.pending);
		At(new Vector3(3, 1, 0), npc.transform);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void AMovingPriestNoteLetsAFireballFlyingItsWayPassButStopsOneFlyingAgainstIt()
	{
		var errors = NpcScene.Errors();
		NpcScene.Hud();
		Make("Rooms", Vector3.zero, typeof(StaticRoomBinding));
		ObjectWaypointMovementSys note = Make("PriestNote2", Vector3.zero, typeof(BoxCollider2D), typeof(ObjectWaypointMovementSys)).GetComponent<ObjectWaypointMovementSys>();
		note.waypoints = new[] { new Vector3(4, 0, 0), Vector3.zero };
		EngineHost.Run(1f);
		Assert.InRange(note.transform.position.x, 0.95f, 1.05f);

		FireballSys with = Make("Fireball", new Vector3(-1, 0.2f, 0), typeof(SpriteRenderer), typeof(AnimationSystem), typeof(FireballSys)).GetComponent<FireballSys>();
		with.movementVector = Vector3.right;
		FireballSys against = Make("Fireball", new Vector3(5, 0.2f, 0), typeof(SpriteRenderer), typeof(AnimationSystem), typeof(FireballSys)).GetComponent<FireballSys>();
		against.movementVector = Vector3.left;
		EngineHost.Run(0.6f);
		Assert.True(with.transform.position.x > note.transform.position.x + 1f);
		float stopped = against.transform.position.x;
		Assert.InRange(stopped - note.transform.position.x, 0f, 1f);
		EngineHost.Run(0.3f);
		Assert.Equal(stopped, against.transform.position.x);
		EngineHost.Run(1f);
		Assert.True(against == null);
		Assert.True(with != null);

		// At the far end the note turns back to where it started.
		EngineHost.Run(4f);
		Assert.InRange(note.transform.position.x, 0.9f, 1.4f);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void SpeechTriggersSwitchHerLinesAtTheEndOfALineRewindHerTopicsMarkThemReadAndFollowHerRoute()
	{
		var errors = NpcScene.Errors();
		DialogMgr dm = TalkingScene(out Movement player);
		BumpSpeak susan = NpcScene.Npc("Susan", new Vector3(1, 0, 0), "ID0007");
		susan.topics[0].type = BumpSpeak.Topic.TopicType.Important;
		susan.topics.Add(new BumpSpeak.Topic("weather", "ID1194"));
		EngineHost.Step(2);
		Assert.StartsWith("Susan: It's too warm in here", Bump(susan, dm));

		// Rewound, she says her first topic again; the end of that line switches it for news.
		Trigger_SwitchLines news = Add<Trigger_SwitchLines>("News", Vector3.zero);
		news.target = susan;
		news.newDialog = new[] { "ID0660" };
		news.type = BumpSpeak.Topic.TopicType.Important;
		news.newTopic = "news";
		Trigger_SetSpeechEndTriggerTarget atEnd = Add<Trigger_SetSpeechEndTriggerTarget>("AtEnd", Vector3.zero);
		atEnd.dotObj = susan.GetComponent<DialogOverTime>();
		atEnd.triggerTarget = news.gameObject;
		TriggerHandler.FireTrigger(atEnd.gameObject);
		Trigger_ZeroBumpSpeakIndex rewind = Add<Trigger_ZeroBumpSpeakIndex>("Rewind", Vector3.zero);
		rewind.target = susan;
		rewind.OnTrigger();
		Assert.StartsWith("Susan: It's too warm in here", Bump(susan, dm));
		Assert.False(susan.HasTopic("normal"));
		Assert.Equal(BumpSpeak.Topic.TopicType.Important, susan.GetTopic("news").type);

		// Rewound again with everything marked read, the unheard weather is skipped for the news.
		rewind.OnTrigger();
		Trigger_SetDialogAsRead read = Add<Trigger_SetDialogAsRead>("Read", Vector3.zero);
		read.target = susan;
		read.OnTrigger();
		Assert.StartsWith("Susan: This person can't be controlled.", Bump(susan, dm));

		// Once she is on the route asked for, her normal lines are replaced, once.
		SwitchSpeechLinesIfRoute onRoute = Add<SwitchSpeechLinesIfRoute>("OnRoute", Vector3.zero);
		onRoute.target = susan.GetComponent<Route>();
		onRoute.requiredRoute = Waypoints(false, new Vector3(1, 0, 0));
		onRoute.resultSpeech = new[] { "ID1195" };
		EngineHost.Step(2);
		Assert.True(onRoute.gameObject.activeSelf);
		susan.GetComponent<Route>().SetRoute(onRoute.requiredRoute);
		EngineHost.Step(2);
		Assert.False(onRoute.gameObject.activeSelf);
		Assert.Equal(new[] { "ID1195" }, susan.GetTopic("normal").lines);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void ChoreTriggersSendHerOnWhenHerChoresAreDoneOrTheThingsAreInPlaceAndPutHerNewLineFirst()
	{
		var errors = NpcScene.Errors();
		var brushing = new JournalMgr.Chore { choreName = "Brush teeth", choreGive = "ID0668", thanksLine = string.Empty };
		DialogMgr dm = TalkingScene(out Movement player, brushing);
		BumpSpeak susan = NpcScene.Npc("Susan", new Vector3(1, 0, 0), "ID0007");
		susan.topics.Add(new BumpSpeak.Topic("weather", "ID1194"));
		Route route = susan.GetComponent<Route>();
		route.speed = 1f;
		WaypointData home = Waypoints(false, new Vector3(1, 0, 0)), garden = Waypoints(false, new Vector3(3, 0, 0));
		WaypointData kitchen = Waypoints(false, new Vector3(3, 2, 0));
		route.waypointsContainer = home;
		ChoreGiving giver = susan.gameObject.AddComponent<ChoreGiving>();
		giver.chores = new[] { "Brush teeth" };
		giver.overrideLines = new string[0];
		ChoreTrigger_SetRoute toGarden = susan.gameObject.AddComponent<ChoreTrigger_SetRoute>();
		toGarden.wpd = garden;
		toGarden.requireThisFrom = home;
		ChoreTrigger_SetRoute fromKitchen = susan.gameObject.AddComponent<ChoreTrigger_SetRoute>();
		fromKitchen.wpd = Waypoints(false, new Vector3(-3, 0, 0));
		fromKitchen.requireThisFrom = kitchen;
		EngineHost.Step(2);
		Assert.Equal("chore", susan.topics[0].name);

		// Her chore done, the chore topic goes and she leaves for the garden; the switch asking for another route is ignored.
		brushing.SetFinished(true);
		EngineHost.Run(2.5f);
		Assert.False(susan.HasTopic("chore"));
		Assert.Same(garden, route.waypointsContainer);
		At(new Vector3(3, 0, 0), susan.transform);
		Assert.StartsWith("Susan: It's too warm in here", Bump(susan, dm));

		// Once the cake is down, the lamp lit and the door shut, she goes to the kitchen and her changed line comes first.
		GameObject lamp = Make("Lamp", Vector3.zero), door = Make("Door", Vector3.zero);
		lamp.SetActive(false);
		ItemTrigger_PlaceItem table = Add<ItemTrigger_PlaceItem>("Table", Vector3.zero);
		GameObject watch = Make("CakeWatch", Vector3.zero, typeof(AssignRouteWhenItemsAreDown), typeof(ChoreTrigger_ChangeLines));
		AssignRouteWhenItemsAreDown assign = watch.GetComponent<AssignRouteWhenItemsAreDown>();
		assign.itemPlacements = new[] { table };
		assign.requireActivated = new[] { lamp };
		assign.requireDisabled = new[] { door };
		assign.trg = route;
		assign.wpd = kitchen;
		assign.armTrigger = true;
		ChoreTrigger_ChangeLines change = watch.GetComponent<ChoreTrigger_ChangeLines>();
		change.otherTarget = susan;
		change.newLines = new[] { "ID0660" };
		change.setAsUnread = true;
		change.setAsImportant = true;
		EngineHost.Step(2);
		table.hasPlaced = true;
		lamp.SetActive(true);
		EngineHost.Step(2);
		Assert.Same(garden, route.waypointsContainer);
		door.SetActive(false);
		EngineHost.Step(1);
		Assert.Same(kitchen, route.waypointsContainer);
		Assert.False(assign.enabled);
		Assert.Equal(BumpSpeak.Topic.TopicType.Important, susan.GetTopic("normal").type);
		EngineHost.Run(2.5f);
		At(new Vector3(3, 2, 0), susan.transform);
		Assert.StartsWith("Susan: This person can't be controlled.", Bump(susan, dm));
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void GuardTriggersSpotClearAndArmAndTheHazardZoneAlertsTheGuardInItInsteadOfLettingTheBreadBePoisoned()
	{
		var errors = NpcScene.Errors();
		DialogMgr dm = TalkingScene(out Movement player);
		player.gameObject.AddComponent<Confusion>();
		BumpSpeak guard = NpcScene.Npc("Guard", new Vector3(-5, 0, 0));
		Confu_Trg_DelayedAlert alert = guard.gameObject.AddComponent<Confu_Trg_DelayedAlert>();
		EngineHost.Step(2);

		// A scripted spot turns the camera on the guard, raises his alert and has him say the detection line a second later.
		Trigger_Spot spot = Add<Trigger_Spot>("Spot", Vector3.zero);
		spot.alertCom = alert;
		spot.detectionLine = "ID0660";
		spot.OnTrigger();
		EngineHost.Step(1);
		Assert.True(alert.alert);
		Assert.Same(guard.transform, CameraFollowing.GetInstance().target);
		EngineHost.Run(2.5f);
		Assert.StartsWith("Guard: This person can't be controlled.", dm.messageTextHook.text);

		// The clearing system clears it within a frame; spotted again at once, the spot is still cooling down.
		AlertClearingSys clearing = Add<AlertClearingSys>("Clearing", Vector3.zero);
		clearing.alertSys = alert;
		EngineHost.Step(1);
		Assert.False(alert.alert);
		clearing.enabled = false;
		spot.OnTrigger();
		EngineHost.Step(1);
		Assert.False(alert.alert);

		// The hazard zone alerts the guard only while he is in it on the floor named.
		GameObject pantry = guard.GetComponent<Route>().currentFloor;
		GameObject bread = Make("Bread", new Vector3(5, 0, 0), typeof(ItemUseArea), typeof(ItemTrigger_HazardOnTouch), typeof(ItemTrigger_BreadPoisoning));
		ItemTrigger_HazardOnTouch hazard = bread.GetComponent<ItemTrigger_HazardOnTouch>();
		hazard.enemies = new[] { guard.transform };
		hazard.requiredFloorForEnemies = pantry;
		hazard.hazardArea = Add<ItemUseArea>("Kitchen", new Vector3(5, 0, 0));
		hazard.hazardArea.areas = Square(1f);
		hazard.OnTrigger();
		guard.transform.position = new Vector3(5.5f, 0, 0);
		guard.GetComponent<Route>().currentFloor = Make("Cellar", Vector3.zero);
		hazard.OnTrigger();
		EngineHost.Step(1);
		Assert.False(alert.alert);
		guard.GetComponent<Route>().currentFloor = pantry;
		hazard.OnTrigger();
		Assert.True(alert.alert);
		alert.ClearAlert();

		// Left to the bread's own check, the poison used while he stands there alerts him and leaves the bread as it was.
		hazard.requireManualUse = true;
		Inventory inv = player.gameObject.AddComponent<Inventory>();
		inv.enabled = false;
		inv.AddItem(typeof(inv_item_Ratpoison));
		bread.GetComponent<ItemUseArea>().TriggerItemUse();
		Assert.True(alert.alert);
		Assert.False(bread.GetComponent<ItemTrigger_BreadPoisoning>().isPoisoned);
		alert.ClearAlert();
		guard.transform.position = new Vector3(-5, 0, 0);
		bread.GetComponent<ItemUseArea>().TriggerItemUse();
		Assert.True(bread.GetComponent<ItemTrigger_BreadPoisoning>().isPoisoned);
		Assert.False(alert.alert);

		// A watcher who lets the player be spots a power used in his sight once suspicious time is armed.
		GameObject watcher = Make("Watcher", new Vector3(3, 0, 0), typeof(Confu_Trg_DelayedAlert), typeof(SpotOnSight));
		watcher.GetComponent<SpotOnSight>().spotPlayerOnSight = false;
		watcher.GetComponent<SpotOnSight>().sightBlockers = 1 << 8;
		Make("Rooms", Vector3.zero, typeof(StaticRoomBinding));
		GameObject fireball = Make("Fireball", new Vector3(50, 50, 0), typeof(SpriteRenderer), typeof(AnimationSystem), typeof(FireballSys));
		fireball.GetComponent<FireballSys>().life = 1000f;
		player.gameObject.AddComponent<PowerMgr>();
		Combustion fire = player.gameObject.AddComponent<Combustion>();
		fire.fireballPrefab = fireball.transform;
		EngineHost.Step(2);
		PowerMgr.GetInstance().mana = 100f;
		fire.DoFireball(new Vector3(0, 5, 0));
		EngineHost.Step(2);
		Assert.False(watcher.GetComponent<Confu_Trg_DelayedAlert>().alert);
		EngineHost.Run(1f);
		TriggerHandler.FireTrigger(Make("SuspiciousTime", Vector3.zero, typeof(Trigger_SetSuspiciousTime)));
		EngineHost.Step(2);
		Assert.False(watcher.GetComponent<Confu_Trg_DelayedAlert>().alert);
		PowerMgr.GetInstance().mana = 100f;
		fire.DoFireball(new Vector3(0, 5, 0));
		EngineHost.Step(2);
		Assert.True(watcher.GetComponent<Confu_Trg_DelayedAlert>().alert);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void ADoorwayJoinsTwoRoomsForThePathfinderAnNpcSwitchedToPathfindingWalksThroughAndTheOverriderRefinesTheGrid()
	{
		var errors = NpcScene.Errors();
		NpcScene.Hud();
		// Two rooms switched on, given top left first, with a wall between them down to y -0.5.
		foreach (float x in new[] { -1f, 3f })
		{
			ActivationTrigger room = Add<ActivationTrigger>("Room", Vector3.zero);
			room.triggers = new[] { new ActivationTrigger.ActTrigger { min = new Vector3(x, 1.5f, 0), max = new Vector3(x + 2, -1, 0) } };
			room.gameObject.SetActive(true);
		}
		Make("Wall", new Vector3(2, 0.55f, 0), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 2.1f);
		PlayerPathfinder ppf = Add<PlayerPathfinder>("Pathfinder", Vector3.zero);
		EngineHost.Step(1);
		ppf.GenerateNodes();
		Assert.Empty(ppf.EasyGenPath(new Vector3(0, 1.1f, 0), new Vector3(4, 1.1f, 0)));

		// A doorway below the wall, reaching below the rooms.
		DoorwayPath door = Add<DoorwayPath>("Doorway", new Vector3(2, -1, 0));
		door.areas = new[] { new DoorwayPath.PathArea { min = new Vector3(-1.5f, 0.4f, 0), max = new Vector3(1.5f, -0.4f, 0) } };
		ppf.GenerateNodes();
		Assert.NotEmpty(ppf.EasyGenPath(new Vector3(0, 1.1f, 0), new Vector3(4, 1.1f, 0)));

		Route npc = Add<Route>("Gene", new Vector3(0, 1.1f, 0));
		npc.speed = 2f;
		npc.waypointsContainer = Waypoints(false, new Vector3(4, 1.1f, 0));
		Trigger_SetRoutePathfindingMode mode = Add<Trigger_SetRoutePathfindingMode>("Mode", Vector3.zero);
		mode.target = npc;
		mode.setTo = true;
		mode.OnTrigger();
		float lowest = 0;
		for (int i = 0; i < 600 && npc.currentWaypoint == 0; i++)
		{
			EngineHost.Frame();
			lowest = Mathf.Min(lowest, npc.transform.position.y);
			Vector3 p = npc.transform.position;
			Assert.False(p.x > 1.2f && p.x < 2.8f && p.y > -0.5f, "walked through the wall at " + p);
		}
		At(new Vector3(4, 1.1f, 0), npc.transform);
		Assert.True(lowest < -0.5f);

		// While the overrider is on, the grid is a tenth apart with diagonal links; off, as it was.
		GameObject over = new GameObject("Overrider");
		over.SetActive(false);
		over.AddComponent<PathfindingOverrider>().pf = ppf;
		over.SetActive(true);
		ppf.GenerateNodes();
		Vector2 spot = new Vector2(0.33f, 0.27f);
		Assert.InRange((ppf.TryGetClosestNode(spot).realPosition - spot).magnitude, 0f, 0.08f);
		Assert.Equal(8, ppf.TryGetClosestNode(spot).neighbors.Length);
		over.SetActive(false);
		ppf.GenerateNodes();
		Assert.InRange((ppf.TryGetClosestNode(spot).realPosition - spot).magnitude, 0.1f, 0.5f);
		Assert.Equal(4, ppf.TryGetClosestNode(spot).neighbors.Length);
		// A crate standing in the doorway blocks the node under it.
		Make("Crate", new Vector3(2, -0.9f, 0), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		ppf.GenerateNodes();
		Assert.False(ppf.TryGetClosestNode(new Vector2(2, -0.9f)).accessible);
		NpcScene.NoErrors(errors);
	}
}
