/*
 * Integration tests that build scenes from the NpcScene helpers and WorldTest's Make, then drive
 * time through EngineHost and assert on positions, flags and shown text. Each test registers the
 * error collector before building anything, so errors or exceptions logged during setup also fail
 * it at the closing NoErrors. The tests reach managers through their GetInstance singletons.
 * Waypoints builds the routes that Route, the triggers and the sibling tests use, and SampleShown
 * records a sprite's visibility frame by frame.
 */
using UnityEngine;
using Xunit;
using static ScenePieces;

/// <summary>
/// xUnit does not run test classes of the same collection in parallel, so these tests share the
/// singletons and the log hook one at a time.
/// </summary>
[Collection("World")]
public class NpcTests : WorldTest
{
	/// <summary>
	/// Builds a WaypointData on a new "Route" object at the origin, with one waypoint per point in
	/// the given order and only its position set; no points give an empty array.
	/// </summary>
	internal static WaypointData Waypoints(bool loop, params Vector3[] points)
	{
		WaypointData wpd = Make("Route", Vector3.zero, typeof(WaypointData)).GetComponent<WaypointData>();
		wpd.loop = loop;
		// Other waypoint fields keep their defaults; a test that needs an interaction or a floor
		// sets it on the returned array afterwards.
		wpd.waypoints = System.Array.ConvertAll(points, p => new WaypointData.Waypoint { position = p });
		return wpd;
	}

	[Fact]
	public void MovementKeysMoveThePlayerAndATapWalksItAroundAWall()
	{
		var errors = NpcScene.Errors();
		NpcScene.Hud();
		NpcScene.Input();
		Movement player = NpcScene.Player(Vector3.zero);
		// Holding D for 0.5 s must land x between 1.4 and 1.6, about 3 units a second, with y
		// unchanged to three decimals; the two steps after release run before the check.
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Run(0.5f);
		EngineHost.SetKey(KeyCode.D, false);
		EngineHost.Step(2);
		Assert.InRange(player.transform.position.x, 1.4f, 1.6f);
		Assert.Equal(0f, player.transform.position.y, 3);

		// One room from (-1,-1) to (5,3) (given top left first), a wall across it at x 2.5 up to y 1.5.
		ActivationTrigger room = Make("Room", Vector3.zero, typeof(ActivationTrigger)).GetComponent<ActivationTrigger>();
		room.triggers = new[] { new ActivationTrigger.ActTrigger { min = new Vector3(-1, 3, 0), max = new Vector3(5, -1, 0) } };
		room.gameObject.SetActive(true);
		// Centred at (2.5, 0.25) with size 0.4 by 2.5, the wall spans x 2.3 to 2.7 and y -1 to
		// 1.5, the same box the walk below must never enter.
		GameObject wall = Make("Wall", new Vector3(2.5f, 0.25f, 0), typeof(BoxCollider2D));
		wall.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 2.5f);
		PlayerPathfinder ppf = Make("Pathfinder", Vector3.zero, typeof(PlayerPathfinder)).GetComponent<PlayerPathfinder>();
		// One frame runs before GenerateNodes, so the nodes are built after the room and the wall
		// have been through a frame.
		EngineHost.Step(1);
		ppf.GenerateNodes();
		// Filtered, the route over the wall keeps its start, the one corner above the wall and its end;
		// filtered the v1 way, none of its links crosses the wall.
		Assert.Equal(3, ppf.EasyGenPath(Vector3.zero, new Vector3(4, 0, 0)).Count);
		ppf.routeFiltering = PlayerPathfinder.FilteringMode.v1;
		// Under v1, each link between consecutive points is linecast; a hit on the wall collider
		// fails the test.
		var route = ppf.EasyGenPath(Vector3.zero, new Vector3(3, 1, 0));
		for (int k = 1; k < route.Count; k++)
			Assert.False(Physics2D.Linecast(route[k - 1], route[k]), "crosses the wall after " + route[k - 1]);
		// The walk below runs under v2.
		ppf.routeFiltering = PlayerPathfinder.FilteringMode.v2;

		// The tapped point snaps to its node, as TouchArea hands it on.
		Vector3 tapped = ppf.TryGetClosestNode(new Vector2(4f, 0f)).realPosition;
		// The destination is the node's real position, so the final distance check compares
		// against that node and not against (4, 0).
		player.SetPathfindDestination(tapped, Movement.PathfindMode.Normal);
		float highest = 0;
		// At most 600 frames; the loop ends once the walk sets pathfindMode back to None. Each
		// frame records the highest y and fails if the player stands inside the wall's box.
		for (int i = 0; i < 600 && player.pathfindMode != Movement.PathfindMode.None; i++)
		{
			EngineHost.Frame();
			highest = Mathf.Max(highest, player.transform.position.y);
			Vector3 p = player.transform.position;
			Assert.False(p.x > 2.3f && p.x < 2.7f && p.y < 1.5f, "walked through the wall at " + p);
		}
		Assert.Equal(Movement.PathfindMode.None, player.pathfindMode);
		Assert.True(highest > 1.5f);
		// The cast to Vector2 drops z, so only the distance in the plane must be within 0.15.
		Assert.InRange(((Vector2)(player.transform.position - tapped)).magnitude, 0f, 0.15f);

		// A room change ends the walk under way, so a lesser request is taken after it.
		player.SetPathfindDestination(Vector3.zero, Movement.PathfindMode.ItemUse);
		EngineHost.Step(2);
		player.RoomTransition();
		// Speech is accepted because RoomTransition ended the ItemUse walk started before it.
		player.SetPathfindDestination(Vector3.zero, Movement.PathfindMode.Speech);
		Assert.Equal(Movement.PathfindMode.Speech, player.pathfindMode);
		// So does a load.
		new GameObject("MenuMgr").AddComponent<MenuMgr>().enabled = false;
		// The save goes into the test's own data directory.
		string save = System.IO.Path.Combine(dataDir, "walk.sav");
		SavingManager.GetInstance().Save(save);
		EngineHost.Step(5);
		player.SetPathfindDestination(new Vector3(-0.5f, 0, 0), Movement.PathfindMode.ItemUse);
		// Load is a coroutine, so the ten steps give it frames to finish before the Speech request
		// is checked.
		SavingManager.GetInstance().StartCoroutine(SavingManager.GetInstance().Load(save));
		EngineHost.Step(10);
		player.SetPathfindDestination(Vector3.zero, Movement.PathfindMode.Speech);
		Assert.Equal(Movement.PathfindMode.Speech, player.pathfindMode);
		// Fails with every collected message and stack joined, one after another.
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void RouteWalksItsWaypointsHoldsForAStunSwitchesAndPerformsTheSetPieceItReaches()
	{
		var errors = NpcScene.Errors();
		NpcScene.Hud();
		GameObject floor = Make("Kitchen", Vector3.zero);
		Route npc = Make("Gene", Vector3.zero, typeof(Route)).GetComponent<Route>();
		npc.speed = 1f;
		npc.currentFloor = floor;
		npc.waypointsContainer = Waypoints(false, new Vector3(1, 0, 0), new Vector3(1, 1, 0));

		// At speed 1 toward (1, 0), half a second puts x near 0.5.
		EngineHost.Run(0.5f);
		Assert.InRange(npc.transform.position.x, 0.45f, 0.55f);
		npc.AddStun(1f);
		Vector3 held = npc.transform.position;
		EngineHost.Run(0.9f);
		// After 0.9 s of the 1 s stun, the position must be exactly the held one.
		Assert.Equal(held, npc.transform.position);
		// The stun ended 1.3 s before: 0.5 s to the first waypoint, then 0.8 s up.
		EngineHost.Run(1.4f);
		Assert.Equal(1f, npc.transform.position.x, 3);
		Assert.InRange(npc.transform.position.y, 0.75f, 0.85f);
		// Index 1 is the second waypoint, (1, 1), which he is still walking toward.
		Assert.Equal(1, npc.currentWaypoint);

		// A new route starts from its first waypoint; the rigged stove there kills its user.
		GameObject corpse = Make("Corpse", Vector3.zero);
		// The corpse and the level end start hidden, so their activation can only come from the
		// stove.
		corpse.SetActive(false);
		GameObject levelEnd = Make("LevelEnd", Vector3.zero);
		levelEnd.SetActive(false);
		WorldInteraction_GeneStove stove = Make("Stove", new Vector3(1, 2, 0), typeof(WorldInteraction_GeneStove)).GetComponent<WorldInteraction_GeneStove>();
		stove.stoveRigged = true;
		stove.corpseObject = corpse;
		stove.lvlEndTrigger = levelEnd;
		WaypointData toStove = Waypoints(false, new Vector3(1, 2, 0));
		toStove.waypoints[0].interaction = stove;
		// SetRoute starts over at waypoint 0 even though the old route was at index 1.
		npc.SetRoute(toStove);
		Assert.Equal(0, npc.currentWaypoint);
		// From about (1, 0.8) to the stove at (1, 2) is 1.2 units, so 1.5 s at speed 1 is enough
		// to arrive and use it.
		EngineHost.Run(1.5f);
		Assert.False(npc.gameObject.activeSelf);
		Assert.True(corpse.activeSelf);
		Assert.True(levelEnd.activeSelf);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void AGuardThatSeesThePlayerRaisesTheAlertAndUnlessClearedTheCountdownEndsTheGame()
	{
		var errors = NpcScene.Errors();
		NpcScene.Hud();
		NpcScene.Input();
		Movement player = NpcScene.Player(new Vector3(2, 0, 0));
		player.gameObject.AddComponent<Confusion>();
		NpcScene.Camera(player.transform);
		Make("HUD", Vector3.zero, typeof(hudIconSpawner));
		GameObject wall = Make("Wall", new Vector3(1, 0, 0), typeof(BoxCollider2D));
		// The wall is on layer 8, the only layer in the 1 << 8 mask given as sightBlockers, so it
		// hides the player 2 units away, well within the view distance of 3.
		wall.layer = 8;
		GameObject guard = Make("Guard", Vector3.zero, typeof(Route), typeof(Confu_Trg_DelayedAlert), typeof(SpotOnSight));
		guard.GetComponent<Route>().currentFloor = Make("Hall", Vector3.zero);
		SpotOnSight eyes = guard.GetComponent<SpotOnSight>();
		eyes.viewDistance = 3f;
		eyes.sightBlockers = 1 << 8;
		eyes.DetectGap = 4f;
		Confu_Trg_DelayedAlert alert = guard.GetComponent<Confu_Trg_DelayedAlert>();

		EngineHost.Step(10);
		Assert.False(alert.alert);
		wall.SetActive(false);
		EngineHost.Step(1);
		Assert.True(alert.alert);
		// Raising the alert also mutes the in-game music.
		Assert.True(InGameMusicSys.GetInstance().isMuted);

		// Cleared, the countdown stops, and the guard looks away for the detect gap.
		EngineHost.Run(1f);
		alert.ClearAlert();
		EngineHost.Run(2f);
		// Counted from the first spot, these checks fall 3 s and 4.5 s after it, on either side of
		// the 4 s DetectGap.
		Assert.False(alert.alert);
		Assert.False(GameOverMgr.GetInstance().gameOverTriggered);
		EngineHost.Run(1.5f);
		Assert.True(alert.alert);
		// The two checks fall half a second before and half a second after the bust time, counted
		// from the renewed alert.
		EngineHost.Run(CameraFollowing.DefaultAlertBustTime - 0.5f);
		Assert.False(GameOverMgr.GetInstance().gameOverTriggered);
		EngineHost.Run(1f);
		Assert.True(GameOverMgr.GetInstance().gameOverTriggered);
		Assert.True(GameOverMgr.GetInstance().gameOverUI.activeSelf);
		// After game over the alert is down and the game over screen is shown.
		Assert.False(alert.alert);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void SpeechAndChores()
	{
		var errors = NpcScene.Errors();
		// Localization comes first, so the line IDs resolve and the assertions can compare English
		// text.
		NpcScene.Localization();
		NpcScene.Hud();
		NpcScene.Input();
		Movement player = NpcScene.Player(Vector3.zero);
		NpcScene.Camera(player.transform);
		Make("Targeting", Vector3.zero, typeof(TargetingMgr));
		// The same chore object goes into the journal, so its started flag can be read after Susan
		// gives it.
		var brushing = new JournalMgr.Chore { choreName = "Brush teeth", choreGive = "ID0668", thanksLine = string.Empty };
		DialogMgr dm = NpcScene.Dialog(brushing);
		BumpSpeak susan = NpcScene.Npc("Susan", new Vector3(1, 0, 0), "ID0007");
		EngineHost.Step(2);

		// Bumped into by the player, she says her topic's line in the speech box.
		EngineHost.Collide(player.gameObject.AddComponent<CircleCollider2D>(), susan.gameObject.AddComponent<BoxCollider2D>());
		EngineHost.Run(1.5f);
		Assert.True(dm.messageHost.activeSelf);
		Assert.StartsWith("Susan: It's too warm in here to do anything about it.", dm.messageTextHook.text);
		// Speaking the topic's line marks it as read.
		Assert.True(susan.GetTopic("normal").hasReadTopic);

		// Susan becomes the target before the E presses below.
		TargetingMgr.GetInstance().SetTarget(susan.gameObject);

		// A scripted speech and a conversation play their lines; her own chatter waits for the latter.
		Trigger_Speech speech = Make("Speech", Vector3.zero, typeof(Trigger_Speech)).GetComponent<Trigger_Speech>();
		speech.target = susan.GetComponent<DialogOverTime>();
		speech.lines = new[] { "ID0660" };
		speech.dialogInterrupts = false;
		speech.OnTrigger();
		EngineHost.Run(1.5f);
		Assert.StartsWith("Susan: This person can't be controlled.", dm.messageTextHook.text);
		Trigger_MultiDialog talk = Make("Talk", Vector3.zero, typeof(Trigger_MultiDialog)).GetComponent<Trigger_MultiDialog>();
		talk.dialogs = new[] {
			new Trigger_MultiDialog.DialogLine { charName = "Susan", speakerHandle = susan.gameObject, line = "ID1194" },
			new Trigger_MultiDialog.DialogLine { charName = "Lucius", speakerHandle = player.gameObject, line = "ID1195" } };
		EngineHost.Step(1);
		talk.OnTrigger();
		EngineHost.Run(1.5f);
		Assert.StartsWith("Susan: Game saved.", dm.messageTextHook.text);
		// Her wait time lies in the future while the conversation plays, which holds back her own
		// lines.
		Assert.True(susan.ExternalWaitTime > Time.time);
		Press(KeyCode.E);
		// The E press leaves the shown line unchanged.
		Assert.StartsWith("Susan: Game saved.", dm.messageTextHook.text);
		for (int i = 0; i < 3000 && talk.IsPlaying(); i++)
			EngineHost.Frame();
		Assert.False(talk.IsPlaying());
		// The journal log keeps Lucius's line after the conversation has ended.
		Assert.Contains("Lucius: Game loaded.", JournalMgr.GetInstance().hook.oldLines.text);

		// A chore giver puts the chore topic first; talking about it starts the chore.
		ChoreGiving giver = susan.gameObject.AddComponent<ChoreGiving>();
		giver.chores = new[] { "Brush teeth" };
		giver.overrideLines = new string[0];
		EngineHost.Step(2);
		// After two frames with a ChoreGiving, the chore topic is first in her list.
		Assert.Equal("chore", susan.topics[0].name);
		Assert.False(brushing.started);
		Press(KeyCode.E);
		EngineHost.Run(1.5f);
		Assert.StartsWith("Susan: That worked.", dm.messageTextHook.text);
		Assert.True(brushing.started);

		// Armed before its first update, a speaker says the armed line straight away.
		BumpSpeak gene = NpcScene.Npc("Gene", new Vector3(2, 0, 0));
		// Armed before any frame has run for him, so he speaks on his first update.
		gene.GetComponent<DialogOverTime>().Arm("ID0660");
		EngineHost.Step(2);
		Assert.True(dm.GetIsDialogOpen(gene.gameObject));
		// Played by interrupting, the conversation ends once its last box is closed.
		dm.messageProceedHook = new GameObject("Proceed").AddComponent<UnityEngine.UI.Text>();
		talk.useInterrupt = true;
		talk.OnTrigger();
		// At most 40 rounds, each of half a second plus a Space press, to close box after box.
		for (int i = 0; i < 40 && talk.IsPlaying(); i++) { EngineHost.Run(0.5f); Press(KeyCode.Space); }
		Assert.False(talk.IsPlaying());
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void BossesPriestChasesAndHoldsAfterAShotWayneIsStunnedByAFireballTerrenceShootsWhenAllowed()
	{
		var errors = NpcScene.Errors();
		NpcScene.Hud();
		NpcScene.Input();
		Movement player = NpcScene.Player(Vector3.zero);
		NpcScene.Camera(player.transform);
		Make("HUD", Vector3.zero, typeof(hudIconSpawner));
		Make("Targeting", Vector3.zero, typeof(TargetingMgr));
		// The note sits far off at (50, 50) and serves as the template the priest and Terrence
		// fire copies of.
		GameObject note = Make("Note", new Vector3(50, 50, 0), typeof(NoteProjectileMovement));

		// The priest walks at the player until within 3.5, fires a note at him, then holds for 4 s.
		PriestAI priest = Make("Lagel", new Vector3(6, 0, 0), typeof(Rigidbody2D), typeof(Pathfinding), typeof(PriestAI)).GetComponent<PriestAI>();
		priest.Note = note;
		EngineHost.Run(0.5f);
		// From x 6, half a second leaves him near 5, about 2 units a second.
		Assert.InRange(priest.transform.position.x, 4.9f, 5.1f);
		EngineHost.Run(1f);
		// Two notes: the template plus the one the priest fired.
		Assert.Equal(2, Object.FindObjectsOfType<NoteProjectileMovement>().Length);
		float held = priest.transform.position.x;
		// He stopped just inside the 3.5 range.
		Assert.InRange(held, 3.4f, 3.55f);
		EngineHost.Run(3f);
		// Three seconds into the 4 s hold he has not moved at all.
		Assert.Equal(held, priest.transform.position.x);
		priest.gameObject.SetActive(false);

		// Wayne walks at the player; a fireball that reaches him stuns him, blinks him and takes 33 off his health bar.
		HealthBarSys bar = Make("HealthBar", Vector3.zero, typeof(HealthBarSys)).GetComponent<HealthBarSys>();
		bar.barRoot = Make("Bar", Vector3.zero);
		GameObject wayne = Make("Wayne", new Vector3(0, 5, 0), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(WayneAI), typeof(Combustion_Trg_Wayne));
		wayne.GetComponent<Combustion_Trg_Wayne>().hpBar = bar;
		WayneAI ai = wayne.GetComponent<WayneAI>();
		ai.stopDistance = 1f;
		Make("Rooms", Vector3.zero, typeof(StaticRoomBinding));
		GameObject fireball = Make("Fireball", new Vector3(50, 50, 0), typeof(SpriteRenderer), typeof(AnimationSystem), typeof(FireballSys));
		// The long life keeps the fireball alive until it reaches Wayne.
		fireball.GetComponent<FireballSys>().life = 1000f;
		player.gameObject.AddComponent<PowerMgr>();
		Combustion fire = player.gameObject.AddComponent<Combustion>();
		fire.fireballPrefab = fireball.transform;
		EngineHost.Step(2);
		Assert.Equal(100f, bar.Health);
		// Mana is filled so DoFireball can be cast.
		PowerMgr.GetInstance().mana = 100f;
		fire.DoFireball(wayne.transform.position);
		for (int i = 0; i < 60 && bar.Health == 100f; i++)
			EngineHost.Frame();
		// 100 - 33 = 67.
		Assert.Equal(67f, bar.Health);
		Vector3 stunned = wayne.transform.position;
		// At least one sampled frame has the sprite hidden while he blinks, and he has not moved.
		Assert.Contains(false, SampleShown(wayne, 0.2f));
		Assert.Equal(stunned, wayne.transform.position);
		EngineHost.Run(2f);
		Assert.True(wayne.GetComponent<SpriteRenderer>().enabled);
		// Two seconds later he is visible again and has walked more than 0.2 down toward the
		// player at y 0.
		Assert.True(wayne.transform.position.y < stunned.y - 0.2f);

		// Terrence holds fire until the trigger allows it; a hit sent to him lowers the enemy bar.
		GameObject terrence = Make("Terrence", new Vector3(3, 0, 0), typeof(SpawnBullets));
		SpawnBullets gun = terrence.GetComponent<SpawnBullets>();
		gun.bullet = note;
		Trigger_TerrenceAllowShooting allow = Make("AllowShooting", Vector3.zero, typeof(Trigger_TerrenceAllowShooting)).GetComponent<Trigger_TerrenceAllowShooting>();
		allow.target = gun;
		int before = Object.FindObjectsOfType<NoteProjectileMovement>().Length;
		EngineHost.Run(2f);
		// Without the trigger no new note appears in 2 s.
		Assert.Equal(before, Object.FindObjectsOfType<NoteProjectileMovement>().Length);
		TriggerHandler.FireTrigger(allow.gameObject);
		EngineHost.Run(2f);
		// After the trigger, two new notes appear in the next 2 s.
		Assert.Equal(before + 2, Object.FindObjectsOfType<NoteProjectileMovement>().Length);
		Trigger_RemoveEnemyHealth hit = Make("Hit", Vector3.zero, typeof(Trigger_RemoveEnemyHealth)).GetComponent<Trigger_RemoveEnemyHealth>();
		hit.bulletscript = terrence;
		hit.amount = 10f;
		hit.OnTrigger();
		// The hit goes to the same bar: 67 - 10 = 57.
		Assert.Equal(57f, bar.Health);

		// A priest in a scene with no saving manager starts all the same.
		Object.Destroy(SavingManager.GetInstance().gameObject);
		// Destroy takes effect at the end of the frame, so one step runs before the new priest
		// starts.
		EngineHost.Step(1);
		Make("Lagel", new Vector3(6, 0, 0), typeof(Rigidbody2D), typeof(Pathfinding), typeof(PriestAI));
		EngineHost.Step(2);
		NpcScene.NoErrors(errors);
	}

	/// <summary>
	/// Steps frames until Time.time passes the end time and records whether the sprite was shown
	/// after each; the count depends on the frame length, and a non-positive duration gives an
	/// empty list.
	/// </summary>
	static System.Collections.Generic.List<bool> SampleShown(GameObject go, float seconds)
	{
		var shown = new System.Collections.Generic.List<bool>();
		for (float end = Time.time + seconds; Time.time < end; )
		{
			EngineHost.Frame();
			shown.Add(go.GetComponent<SpriteRenderer>().enabled);
		}
		return shown;
	}
}
