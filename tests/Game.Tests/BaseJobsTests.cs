/*
 * Checks the first build's standalone jobs, each fact building its own objects with the
 * ScenePieces helpers and moving time with EngineHost frames, steps and runs. The jobs are trigger
 * relays between scripts, the achievement text file in dataDir with its delayed batch writes, save
 * file names per profile, and point-in-box checks for rooms, areas and doorways. It also covers
 * the F12 bug report, posted to a local HTTP listener, and the typing, paged and scrolling menu
 * widgets. The "World" collection keeps these facts from running in parallel with each other,
 * which matters because they share the engine, PlayerPrefs and files on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// Issue 2: the jobs that the first build's files do on their own: trigger relays, the local
/// achievement file, save file names, areas, the bug reporter and the menu widgets.
/// </summary>
[Collection("World")]
public class BaseJobsTests : WorldTest
{
	/// <summary>
	/// Holds the key for a single frame, so each call is one press. The release is set, but no
	/// frame runs after it, so anything reacting to the key coming up waits for the caller's next
	/// frame.
	/// </summary>
	static void Press(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Frame();
		EngineHost.SetKey(key, false);
	}

	/// <summary>
	/// The achievement file that the storage reads and writes. The facts read it directly to check
	/// its exact lines: one unique use per line, and counts as name=value.
	/// </summary>
	string Achievements { get { return Path.Combine(dataDir, "achievements.txt"); } }

	[Fact]
	public void ASwitchStartingUpRelaysItsTriggersToTheLampAndToEveryScriptOfTheCrate()
	{
		// The switch carries two relays. The first names "SetFrame", so only the lamp's frame
		// script answers it. The second keeps its default trigger name and reaches both scripts on
		// the crate: one moves it to (4,2,0), the other puts it on the built-in Water layer,
		// number 4.
		GameObject lamp = null, crate = null;
		Sprite lit = Resources.Load<Sprite>("lamp_lit");
		EngineHost.Build(() =>
		{
			lamp = Make("Lamp", Vector3.zero, typeof(SpriteRenderer), typeof(Trigger_SetRendererFrame));
			lamp.GetComponent<Trigger_SetRendererFrame>().frame = lit;
			crate = Make("Crate", Vector3.zero, typeof(Trigger_RelocateObject), typeof(Trigger_SetLayer));
			crate.GetComponent<Trigger_RelocateObject>().target = crate;
			crate.GetComponent<Trigger_RelocateObject>().dest = new Vector3(4, 2, 0);
			crate.GetComponent<Trigger_SetLayer>().layerName = "Water";

			GameObject sw = Make("Switch", Vector3.zero, typeof(Trigger_TriggerOnActivation), typeof(Trigger_FireOther), typeof(Trigger_FireOther));
			Trigger_FireOther[] relays = sw.GetComponents<Trigger_FireOther>();
			relays[0].target = lamp;
			relays[0].triggerName = "SetFrame";
			relays[1].target = crate;
		});
		// Nothing has run since the build, so the lamp has no sprite yet; the single frame that
		// follows is what lets the switch's activation fire the relays.
		Assert.Null(lamp.GetComponent<SpriteRenderer>().sprite);

		EngineHost.Frame();

		Assert.Same(lit, lamp.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(new Vector3(4, 2, 0), crate.transform.position);
		Assert.Equal(4, crate.layer);
	}

	[Fact]
	public void ATriggerReachesOnlyPublicMethodsAndAMissingNameIsReportedOnce()
	{
		var warnings = new List<string>();
		// Only warnings starting with "No applicable" are kept, so the exact number of
		// missing-method reports can be checked.
		Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("No applicable")) warnings.Add(text); };
		GameObject go = null;
		EngineHost.Build(() =>
		{
			go = Make("Spot", Vector3.zero, typeof(FireTriggerOnStart), typeof(Trigger_SetLayer));
			go.GetComponent<FireTriggerOnStart>().delay = 1;
			go.GetComponent<Trigger_SetLayer>().layerName = "UI";
		});

		// FireTriggerOnStart's "Act" is private: no script answers, and the warning comes once.
		go.FireTrigger("Act");
		// Two identical calls produce one warning: the report for a name on an object is expected
		// the first time only. The layer staying 0 (Default) shows the private method was not
		// called.
		go.FireTrigger("Act");
		Assert.Equal(new[] { "No applicable methods to call of name: Act on game object Spot" }, warnings.ToArray());
		Assert.Equal(0, go.layer);

		// The engine's Invoke reaches it, and it fires the object's public OnTrigger.
		EngineHost.Run(1.1f);
		// With delay 1, the start trigger fires after a second, so 1.1 seconds is just past it.
		// The layer then becomes 5, the built-in UI layer named in layerName.
		Assert.Equal(5, go.layer);
	}

	[Fact]
	public void UsesAndCountsAreWrittenToTheAchievementFileAndReadBackAfterANewStart()
	{
		var store = Make("AchievementStorage", Vector3.zero, typeof(AchievementLocalStorageSys)).GetComponent<AchievementLocalStorageSys>();
		store.AddUniqueItemUse("sink_kitchen");
		store.AddUniqueItemUse("sink_kitchen");
		store.AddUniqueItemUse("sink_bath");
		store.AddCountUse("game_ends");
		store.AddCountUse("game_ends");
		store.SetCountUse("distanceFoot", 12.9f);
		// The second "sink_kitchen" is not written again. The two count calls give 2. SetCountUse
		// turns 12.9 into 12, dropping the fraction rather than rounding up.
		Assert.Equal(new[] { "sink_kitchen", "sink_bath", "game_ends=2", "distanceFoot=12" }, File.ReadAllLines(Achievements));

		// Reset clears the engine's objects, so the new storage object can only know these uses by
		// reading the file back; GetInstance returns that new object.
		EngineHost.Reset();
		Make("AchievementStorage", Vector3.zero, typeof(AchievementLocalStorageSys));
		store = AchievementLocalStorageSys.GetInstance();
		Assert.True(store.CheckUniqueItemUse("sink_bath"));
		Assert.False(store.CheckUniqueItemUse("sink_attic"));
		Assert.Equal(2, store.GetCountUses("game_ends"));
		Assert.Equal(12, store.GetCountUses("distanceFoot"));
		// The search keeps the matches in the order they appear in the file.
		Assert.Equal(new[] { "sink_kitchen", "sink_bath" }, store.GetUniquesArrayWithSearch("sink_"));

		store.WipeTheFile();
		// After the wipe, a count that was never set reads as 0 rather than failing.
		Assert.Equal(0, store.GetCountUses("game_ends"));
	}

	[Fact]
	public void ABatchSaveOverFramesReplacesCountsAndAddsEachUseOnce()
	{
		// The file starts with a use, a count, and a count whose value is not a number. The
		// expected result below keeps that last line untouched.
		File.WriteAllLines(Achievements, new[] { "sink_kitchen", "game_ends=2", "crossTurns=x" });
		var store = Make("AchievementStorage", Vector3.zero, typeof(AchievementLocalStorageSys)).GetComponent<AchievementLocalStorageSys>();

		store.InitBatchSave();
		store.BatchUniqueItemUse("sink_kitchen");
		store.BatchUniqueItemUse("toilet");
		store.BatchCountUse("game_ends", 5);
		store.BatchCountUse("distanceFoot", 30);
		store.FinalizeBatchSave();
		// FinalizeBatchSave does not write straight away: the file still has its three starting
		// lines until frames pass. After 0.2 seconds the old lines keep their places with
		// game_ends replaced by 5, sink_kitchen is not doubled, and the new use and count are
		// appended in batch order.
		Assert.Equal(3, File.ReadAllLines(Achievements).Length);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "sink_kitchen", "game_ends=5", "crossTurns=x", "toilet", "distanceFoot=30" }, File.ReadAllLines(Achievements));

		// The batch is emptied once written, so the same items can be batched again.
		store.BatchCountUse("game_ends", 6);
		store.FinalizeBatchSave();
		EngineHost.Run(0.2f);
		Assert.Equal(6, store.GetCountUses("game_ends"));

		// An unreadable count starts again from nothing.
		store.AddCountUse("crossTurns");
		// "crossTurns=x" reads as no count, so one AddCountUse gives 1.
		Assert.Equal(1, store.GetCountUses("crossTurns"));

		// A count batched twice keeps its last value; a use added while the save waits, and a batch
		// begun a frame later, are written too.
		store.InitBatchSave();
		store.BatchCountUse("spottings", 1);
		store.BatchCountUse("spottings", 2);
		store.FinalizeBatchSave();
		// This use is added between FinalizeBatchSave and the delayed write, and a second batch is
		// begun one frame later. After 0.2 seconds all three must be in the file: spottings at 2
		// because the later batched value wins, the bath use, and failures at 3.
		store.AddUniqueItemUse("bath");
		EngineHost.Frame();
		store.InitBatchSave();
		store.BatchCountUse("failures", 3);
		store.FinalizeBatchSave();
		EngineHost.Run(0.2f);
		Assert.Equal(2, store.GetCountUses("spottings"));
		Assert.True(store.CheckUniqueItemUse("bath"));
		Assert.Equal(3, store.GetCountUses("failures"));
	}

	[Fact]
	public void SavesAreNamedPerProfileWithTheNextQuicksaveNumberAndListedNewestFirst()
	{
		// Profile 0's saves live in saves/profile_0 under dataDir. With no files, the list is
		// empty and numbering starts at 1.
		string profile0 = dataDir + "/saves/profile_0";
		Assert.Empty(SaveFileMgr.GetSavesList());
		Assert.Equal(profile0 + "/quicksave_1.sav", SaveFileMgr.GetQuicksaveFilename());

		foreach (string n in new[] { "quicksave_1", "quicksave_3", "level_Setup005" })
			File.WriteAllText(profile0 + "/" + n + ".sav", "<root/>");
		// The next quicksave number is one past the highest existing one, not the file count:
		// quicksaves 1 and 3 give 4, and the level autosave plays no part in it. Autosaves are
		// named "level_" plus the setup name, and the state save sits outside every profile
		// folder.
		Assert.Equal(profile0 + "/quicksave_4.sav", SaveFileMgr.GetQuicksaveFilename());
		Assert.Equal(profile0 + "/level_Setup005.sav", SaveFileMgr.GetAutosaveFilename("Setup005"));
		Assert.Equal(dataDir + "/saves/statesave.sav", SaveFileMgr.GetStateSaveFilename());

		// Write times of two hours ago, now and one hour ago give the newest-first order
		// quicksave_3, level_Setup005, quicksave_1.
		File.SetLastWriteTime(profile0 + "/quicksave_1.sav", DateTime.Now.AddHours(-2));
		File.SetLastWriteTime(profile0 + "/quicksave_3.sav", DateTime.Now);
		File.SetLastWriteTime(profile0 + "/level_Setup005.sav", DateTime.Now.AddHours(-1));
		Assert.Equal(new[] { "quicksave_3.sav", "level_Setup005.sav", "quicksave_1.sav" },
			Array.ConvertAll(SaveFileMgr.GetSavesList(), Path.GetFileName));

		// Another profile has a folder and numbering of its own.
		PlayerPrefs.SetInt("currentProfile", 2);
		// With currentProfile set to 2, the folder becomes profile_2. It has no saves, so its
		// quicksave numbering starts at 1 again.
		Assert.Empty(SaveFileMgr.GetSavesList());
		Assert.Equal(dataDir + "/saves/profile_2/quicksave_1.sav", SaveFileMgr.GetQuicksaveFilename());
		Assert.Equal(dataDir + "/saves/profile_2/level_Setup001.sav", SaveFileMgr.GetAutosaveFilename("Setup001"));
	}

	[Fact]
	public void ARoomAndAnAreaTellWhetherAPointIsInsideAndAnInvertedAreaTheOpposite()
	{
		// Make leaves the room inactive, yet CheckInside still answers. The box corners are
		// relative to the object at (10,5), so the box spans x 9..11 and y 4..6.
		var room = Make("Room", new Vector3(10, 5, 0), typeof(ActivationTrigger)).GetComponent<ActivationTrigger>();
		Assert.False(room.gameObject.activeSelf);
		room.triggers = new[] { new ActivationTrigger.ActTrigger { min = new Vector3(-1, 1), max = new Vector3(1, -1) } };

		GameObject areaObj = new GameObject("Area");
		areaObj.transform.position = new Vector3(10, 5, 0);
		Area_Base area = areaObj.AddComponent<Area_Base>();
		area.areas = new[] { new Area_Base.SingularArea { min = new Vector3(-1, 1), max = new Vector3(1, -1) } };
		Area_Base outside = new GameObject("Outside").AddComponent<Area_Base>();
		outside.transform.position = new Vector3(10, 5, 0);
		outside.areas = area.areas;
		outside.invertedArea = true;

		// (11,6) is a corner, so points on the edge count as inside. The z of 3 in the last point
		// is ignored. The inverted area shares the same box array and gives the opposite answer
		// for every point.
		foreach (var p in new[] { new Vector3(10, 5), new Vector3(11, 6), new Vector3(9.5f, 4.2f, 3) })
		{
			Assert.True(room.CheckInside(p));
			Assert.True(area.CheckInside(p));
			Assert.False(outside.CheckInside(p));
		}
		// (12,5) is past x 11, (10,3.9) is just below y 4, and (0,0) is far outside.
		foreach (var p in new[] { new Vector3(12, 5), new Vector3(10, 3.9f), new Vector3(0, 0) })
		{
			Assert.False(room.CheckInside(p));
			Assert.False(area.CheckInside(p));
			Assert.True(outside.CheckInside(p));
		}

		// The bounds of a room or a doorway enclose all its boxes, each given top left first.
		var corners = new[] { new Vector3(-1, 1), new Vector3(1, -1), new Vector3(-3, 2), new Vector3(0, 0), new Vector3(0, 0), new Vector3(3, -2) };
		room.triggers = new ActivationTrigger.ActTrigger[3];
		DoorwayPath door = areaObj.AddComponent<DoorwayPath>();
		door.areas = new DoorwayPath.PathArea[3];
		for (int i = 0; i < 3; i++)
		{
			room.triggers[i] = new ActivationTrigger.ActTrigger { min = corners[2 * i], max = corners[2 * i + 1] };
			door.areas[i] = new DoorwayPath.PathArea { min = corners[2 * i], max = corners[2 * i + 1] };
		}
		Bounds rb = room.GetBoundings(), db = door.GetBoundings();
		Assert.Equal("(7.0, 7.0, 0.0) (13.0, 3.0, 0.0)", rb.min + " " + rb.max);
		Assert.Equal("(7.0, 3.0, 0.0) (13.0, 7.0, 0.0)", db.min + " " + db.max);
	}

	[Fact]
	public void CornersGivenInAnyOrderOrMirroredStillBoundTheAreaAndEmptyAreasHoldNothing()
	{
		var room = Make("Room", new Vector3(0, 0, 0), typeof(ActivationTrigger)).GetComponent<ActivationTrigger>();
		// An x scale of -1 mirrors the boxes. (0,0)-(2,-1) becomes x -2..0, so (-1,-0.5) is inside
		// and (1,-0.5) is not. The second box, given bottom left first, becomes x 5..6 and holds
		// (5.5,0).
		room.transform.localScale = new Vector3(-1, 1, 1);
		room.triggers = new[] {
			new ActivationTrigger.ActTrigger { min = new Vector3(0, 0), max = new Vector3(2, -1) },
			new ActivationTrigger.ActTrigger { min = new Vector3(-6, -1), max = new Vector3(-5, 1) },
		};
		Assert.True(room.CheckInside(new Vector3(-1, -0.5f)));
		Assert.False(room.CheckInside(new Vector3(1, -0.5f)));
		Assert.True(room.CheckInside(new Vector3(5.5f, 0)));

		var area = new GameObject("Area").AddComponent<Area_Base>();
		// Corners swapped on both axes still give x 1..3 and y -2..2.
		area.areas = new[] { new Area_Base.SingularArea { min = new Vector3(3, -2), max = new Vector3(1, 2) } };
		Assert.True(area.CheckInside(new Vector3(2, 0)));
		Assert.False(area.CheckInside(new Vector3(4, 0)));

		var empty = new GameObject("Empty").AddComponent<Area_Base>();
		// With no boxes, a plain area holds nothing and an inverted one holds every point. A room
		// with no triggers also holds nothing.
		Assert.False(empty.CheckInside(Vector3.zero));
		empty.invertedArea = true;
		Assert.True(empty.CheckInside(Vector3.zero));
		Assert.False(new GameObject("NoRoom").AddComponent<ActivationTrigger>().CheckInside(Vector3.zero));
	}

	/// <summary>
	/// Takes one field's value from a multipart/form-data body. It finds name="..." in that part's
	/// headers, jumps past the blank line that ends them (the +4 steps over "\r\n\r\n"), and reads
	/// up to the next "\r\n--" boundary. It returns null when no part has that name.
	/// </summary>
	static string FormField(string body, string name)
	{
		int at = body.IndexOf("name=\"" + name + "\"", StringComparison.Ordinal);
		if (at < 0) return null;
		int start = body.IndexOf("\r\n\r\n", at, StringComparison.Ordinal) + 4;
		return body.Substring(start, body.IndexOf("\r\n--", start, StringComparison.Ordinal) - start);
	}

	[Fact]
	public void F12OpensTheBugReportAndSendPostsItsFormWithTheLogToTheUploadUrl()
	{
		// Binding to port 0 lets the system pick a free loopback port. The listener is stopped at
		// once so HttpListener can claim the same port under the /report/ prefix.
		var port = new TcpListener(IPAddress.Loopback, 0);
		port.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/report/";
		port.Stop();
		using var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		// On a pool thread, the listener answers exactly one request and returns its method,
		// content type and body as one string. The game's frames keep running on this thread in
		// the meantime.
		Task<string> received = Task.Run(() =>
		{
			HttpListenerContext ctx = listener.GetContext();
			string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			byte[] answer = Encoding.UTF8.GetBytes("ticket 42");
			ctx.Response.OutputStream.Write(answer, 0, answer.Length);
			ctx.Response.Close();
			return ctx.Request.HttpMethod + " " + ctx.Request.ContentType + "\n" + body;
		});

		EventSystem events = Make("EventSystem", Vector3.zero, typeof(EventSystem)).GetComponent<EventSystem>();
		QuickReportMgr qrm = Make("QuickReport", Vector3.zero, typeof(QuickReportMgr)).GetComponent<QuickReportMgr>();
		qrm.uploadUrl = url;
		GameObject door = Make("Door", Vector3.zero);
		// One frame runs before the door's "Open" trigger. The missing-handler warning it logs is
		// later expected inside the report's log field, prefixed "Warning >> ".
		EngineHost.Frame();
		door.FireTrigger("Open");

		// F12 opens the report at once: navigation events are turned off and a screenshot is
		// written to dataDir.
		Press(KeyCode.F12);
		Assert.True(qrm.IsReportingActive);
		Assert.False(events.sendNavigationEvents);
		Assert.True(File.Exists(Path.Combine(dataDir, "bugreport_screenshot.png")));

		// The player types the description and picks a priority and a category.
		EngineHost.TypeGUI("The door won't open");
		EngineHost.ClickGUI("High");
		EngineHost.ClickGUI("Triggers");
		EngineHost.Step(3);
		// While the form is open, the game is paused at a timeScale of 0.
		Assert.Equal(0f, Time.timeScale);
		EngineHost.ClickGUI("Send");
		EngineHost.Frame();

		// Waits up to ten seconds for the listener thread. gamestate is expected to read "NULL",
		// since this scene has no game state, and the screenshot is attached with the file name
		// screen.png.
		Assert.True(received.Wait(10000));
		string request = received.Result;
		Assert.StartsWith("POST multipart/form-data", request);
		Assert.Equal("The door won't open", FormField(request, "description"));
		Assert.Equal("High", FormField(request, "priority"));
		Assert.Equal("Triggers", FormField(request, "category"));
		Assert.Equal("NULL", FormField(request, "gamestate"));
		Assert.Contains("Warning >> No applicable methods to call of name: Open on game object Door", FormField(request, "log"));
		Assert.Contains("filename=\"screen.png\"", request);

		// The result shows until the player closes it; then the game runs on.
		EngineHost.ClickGUI("Close");
		// The close takes effect over frames, so the loop runs up to 500 frames with 10 ms sleeps,
		// roughly five seconds, until IsReportingActive turns false. After that, time and
		// navigation must be back on.
		for (int i = 0; i < 500 && qrm.IsReportingActive; i++)
		{
			EngineHost.Frame();
			Thread.Sleep(10);
		}
		Assert.False(qrm.IsReportingActive);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(events.sendNavigationEvents);
	}

	[Fact]
	public void ATypedLineAppearsLetterByLetterAfterItsDelay()
	{
		// The typer takes the text already in the Text component, clears it, and shows it again
		// letter by letter.
		GameObject go = UI("Narration", null, typeof(Text));
		go.GetComponent<Text>().text = "Hello";
		go.AddComponent<uiTextTyper>();
		Text text = go.GetComponent<Text>();

		EngineHost.Frame();
		Assert.Equal(string.Empty, text.text);
		// The text is empty at 1.9 s, reads "H" at 2.1 s, has three letters at 2.5 s and all five
		// by 3.5 s. That fits a two-second delay followed by a letter every 0.2 s.
		EngineHost.Run(1.9f);
		Assert.Equal(string.Empty, text.text);
		EngineHost.Run(0.2f);
		Assert.Equal("H", text.text);
		EngineHost.Run(0.4f);
		Assert.Equal("Hel", text.text);
		EngineHost.Run(1f);
		Assert.Equal("Hello", text.text);
	}

	[Fact]
	public void TheArrowKeysPageThroughAListShowingItsPageNumberAndSelectingThePageTop()
	{
		EventSystem events = Make("EventSystem", Vector3.zero, typeof(EventSystem)).GetComponent<EventSystem>();
		Button back = UI("Back", null, typeof(Button)).GetComponent<Button>();
		Text count = UI("PageCount", null, typeof(Text)).GetComponent<Text>();
		GameObject list = UI("Saves", null);
		var rows = new GameObject[12];
		for (int i = 0; i < rows.Length; i++) rows[i] = UI("Save" + i, list, typeof(Button));
		var pages = list.AddComponent<uiPagedListController>();
		pages.pageCount = count;
		pages.moveUppableBottomRow = new Selectable[] { back };

		// Twelve rows at five per page give 12/5 rounded up = 3 pages. Rows 0-4 show, the top row
		// is selected, and Back's up-navigation points at the page's bottom row, rows[4].
		pages.Initialize();
		EngineHost.Run(0.05f);
		Assert.Equal("1/3", count.text);
		Assert.Same(rows[0], events.currentSelectedGameObject);
		Assert.Equal(new[] { true, true, true, true, true, false }, Array.ConvertAll(rows[..6], r => r.activeSelf));
		Assert.Same(rows[4].GetComponent<Button>(), back.navigation.selectOnUp);

		// Right turns the page and selects its top row, rows[5], hiding the previous page.
		Press(KeyCode.RightArrow);
		Assert.Equal("2/3", count.text);
		Assert.Same(rows[5], events.currentSelectedGameObject);
		Assert.False(rows[4].activeSelf);
		Assert.True(rows[9].activeSelf);

		// The second press from page 3 is clamped and stays on "3/3". The last page holds only
		// rows 10 and 11, so Back's up-navigation leads to rows[11].
		Press(KeyCode.RightArrow);
		Press(KeyCode.RightArrow);
		Assert.Equal("3/3", count.text);
		Assert.Same(rows[10], events.currentSelectedGameObject);
		Assert.True(rows[11].activeSelf);
		Assert.Same(rows[11].GetComponent<Button>(), back.navigation.selectOnUp);

		Press(KeyCode.LeftArrow);
		Assert.Equal("2/3", count.text);

		// With no rows, as with no saved games, one empty page shows and Back leads up nowhere.
		var none = UI("NoSaves", null).AddComponent<uiPagedListController>();
		none.pageCount = count;
		none.moveUppableBottomRow = new Selectable[] { back };
		none.Initialize();
		EngineHost.Run(0.05f);
		Assert.Equal("1/1", count.text);
		Assert.Null(back.navigation.selectOnUp);
	}

	[Fact]
	public void AListViewScrollsItsWindowWithTheSelectionAndLeavesAtItsTop()
	{
		EventSystem events = Make("EventSystem", Vector3.zero, typeof(EventSystem)).GetComponent<EventSystem>();
		GameObject profiles = UI("ProfilesButton", null, typeof(Button));
		GameObject row = UI("Row", null, typeof(Button));
		row.SetActive(false);
		// The row template is hidden, and Add clones it. InitializeList shows a window of listSize
		// 3 rows and sets explicit navigation on each, with left leading to the profiles button.
		var view = UI("List", null).AddComponent<uiListView>();
		view.elementPref = row.transform;
		view.listSize = 3;
		view.upSelectionOut = profiles;
		var rows = new GameObject[5];
		for (int i = 0; i < rows.Length; i++) rows[i] = view.Add();
		view.InitializeList();
		Assert.Equal(new[] { true, true, true, false, false }, Array.ConvertAll(rows, r => r.activeSelf));
		Assert.Equal(Navigation.Mode.Explicit, rows[0].GetComponent<Button>().navigation.mode);
		Assert.Same(profiles.GetComponent<Button>(), rows[0].GetComponent<Button>().navigation.selectOnLeft);

		view.SelectFirst();
		EngineHost.Run(0.05f);
		Assert.Same(rows[0], events.currentSelectedGameObject);
		// Three moves down from row 0 reach row 3, which is past the window, so the window slides
		// by one to rows 1-3.
		for (int i = 0; i < 3; i++) { view.SelectNext(); EngineHost.Run(0.05f); }
		Assert.Same(rows[3], events.currentSelectedGameObject);
		Assert.Equal(new[] { false, true, true, true, false }, Array.ConvertAll(rows, r => r.activeSelf));

		// Past the end there is nowhere below, so the last row stays; above the top, focus leaves.
		view.SelectLast();
		view.SelectNext();
		EngineHost.Run(0.05f);
		Assert.Same(rows[4], events.currentSelectedGameObject);
		Assert.Equal(new[] { false, false, true, true, true }, Array.ConvertAll(rows, r => r.activeSelf));
		view.SelectFirst();
		view.SelectPrev();
		EngineHost.Run(0.05f);
		Assert.Same(profiles, events.currentSelectedGameObject);
	}
}
