/*
 * Each test builds a small scene inside EngineHost.Build with the ScenePieces helpers, Make for
 * plain objects at a position and UI for objects under a parent, then steps the engine and drives
 * it through triggers or manager calls. The managers are then found again through their static
 * GetInstance accessors, so each test relies on Build having created exactly the manager it
 * queries. Errors are collected from the start of each test and must still be empty at its end, so
 * any error logged by the scene fails the test.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// Issue 3: on-screen messages, the menu stack, the game over, the health bar and the HUD icons,
/// with the managers as a level's HUD canvas holds them.
/// </summary>
[Collection("World")]
public class MenusTests : WorldTest
{
	[Fact]
	public void TriggersShowASystemLineAndATimedFullscreenText()
	{
		var errors = NpcScene.Errors();
		Text systemText = null, fullText = null;
		GameObject full = null, notice = null, letter = null;
		EngineHost.Build(() =>
		{
			NpcScene.Localization();
			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			full = UI("Fullscreen", canvas, typeof(Image), typeof(DisableByMsgTerminate));
			// The fullscreen image starts disabled and its object inactive, so the later asserts
			// prove the message turned both on.
			full.GetComponent<Image>().enabled = false;
			fullText = UI("Text", full, typeof(Text)).GetComponent<Text>();
			full.SetActive(false);
			systemText = UI("System", canvas, typeof(Text)).GetComponent<Text>();
			MessageMgr msgs = Make("Messages", Vector3.zero, typeof(MessageMgr)).GetComponent<MessageMgr>();
			msgs.msgHostFullscreen = full.transform;
			msgs.msgHostSystem = systemText;

			notice = Make("Notice", Vector3.zero, typeof(Trigger_ShowMessage));
			notice.GetComponent<Trigger_ShowMessage>().msg = "ID0007";
			letter = Make("Letter", Vector3.zero, typeof(Trigger_ShowFullscreenMessage));
			letter.GetComponent<Trigger_ShowFullscreenMessage>().message = "ID0668";
		});
		// One frame first lets the new components finish their start-up before any trigger fires.
		EngineHost.Frame();

		notice.FireTrigger();
		EngineHost.Frame();
		Assert.Equal(LocalizationSys.GetWithKey("ID0007"), systemText.text);
		// The key must resolve to a real localized line, not a fallback text containing "No
		// localization".
		Assert.DoesNotContain("No localization", systemText.text);

		letter.FireTrigger();
		EngineHost.Frame();
		Assert.True(full.activeSelf);
		Assert.True(full.GetComponent<Image>().enabled);
		Assert.Equal(LocalizationSys.GetWithKey("ID0668"), fullText.text);
		Assert.True(MessageMgr.GetInstance().IsFullscreenActive());

		// the notice goes after its few seconds, the text after its five
		EngineHost.Run(4.5f);
		// At 4.5 seconds the system line is already cleared while the fullscreen text stays; after
		// one more second, 5.5 in all, past its five, it is gone too.
		Assert.Equal(string.Empty, systemText.text);
		Assert.True(full.activeSelf);
		EngineHost.Run(1f);
		Assert.False(full.activeSelf);
		Assert.False(MessageMgr.GetInstance().IsFullscreenActive());
		Assert.Empty(errors);
	}

	[Fact]
	public void OpenMenusAreStackedFreezeTheWorldAndCloseTogether()
	{
		var errors = NpcScene.Errors();
		FullMotionVideo fmv = null;
		MapMgr map = null;
		PowerMgr power = null;
		EngineHost.Build(() =>
		{
			Make("Menus", Vector3.zero, typeof(MenuStacking));
			power = Make("Player", Vector3.zero, typeof(PowerMgr)).GetComponent<PowerMgr>();
			fmv = Make("FMV", Vector3.zero, typeof(FullMotionVideo)).GetComponent<FullMotionVideo>();
			fmv.videos = new[] { new FullMotionVideo.Video { name = "intro", length = 30f } };
			fmv.videoUI = UI("Video", null);
			map = Make("Map", Vector3.zero, typeof(MapMgr)).GetComponent<MapMgr>();
			map.mapUI = UI("MapUI", null);
			map.mapUI.SetActive(false);
		});
		EngineHost.Step(10);
		MenuStacking stack = MenuStacking.GetInstance();
		Assert.False(stack.IsMenuOpen());
		// Ten steps give mana a positive baseline, so an unchanged value later shows regeneration
		// has stopped.
		Assert.True(power.mana > 0f);

		fmv.PlaySequence("intro", null);
		EngineHost.Frame();
		float mana = power.mana;
		EngineHost.Step(30);
		// Mana is exactly equal after 30 steps with the video open, which is how the test sees the
		// world as frozen.
		Assert.Equal(mana, power.mana);
		Assert.True(stack.IsMenuOpen());
		Assert.True(stack.IsMenuOpen(MenuStacking.MenuMask.FMV));
		Assert.False(stack.IsMenuOpen(MenuStacking.MenuMask.Journal | MenuStacking.MenuMask.Inventory));
		// As the asserts read it, IsMenuOpen with a menu object is true only once another menu is
		// stacked over that one: false here, true for the video after the map opens, false for the
		// map on top.
		Assert.False(stack.IsMenuOpen(fmv));

		// the map opens over the video
		map.OpenMap();
		Assert.True(stack.IsMenuOpen(fmv));
		Assert.False(stack.IsMenuOpen(map));
		Assert.Equal(2, stack.OpenMenusList.Count);
		// The list holds the oldest menu first, so the video's entry comes before the map's.
		Assert.StartsWith("FMV", stack.OpenMenusList[0]);

		stack.CloseAllMenus();
		EngineHost.Step(10);
		Assert.False(stack.IsMenuOpen());
		Assert.False(fmv.videoUI.activeSelf);
		Assert.False(map.mapUI.activeSelf);
		// Mana rising again after CloseAllMenus shows the freeze was lifted along with the menus.
		Assert.True(power.mana > mana);
		Assert.Empty(errors);
	}

	[Fact]
	public void AGameOverTriggerEndsTheGameOnceAndCountsAFailure()
	{
		var errors = NpcScene.Errors();
		GameObject screen = null, killer = null;
		JournalMgr journal = null;
		EngineHost.Build(() =>
		{
			Make("Menus", Vector3.zero, typeof(MenuStacking));
			Make("FMV", Vector3.zero, typeof(FullMotionVideo));
			GameOverMgr gom = Make("GameOver", Vector3.zero, typeof(GameOverMgr)).GetComponent<GameOverMgr>();
			screen = gom.gameOverUI = UI("GameOverScreen", null);
			screen.SetActive(false);
			// A delay of 1000 seconds keeps the reload from happening within the test's few steps.
			gom.reloadDelay = 1000f;
			journal = Make("Journal", Vector3.zero, typeof(JournalMgr)).GetComponent<JournalMgr>();
			journal.stats = new JournalMgr.Statistics();
			journal.killPages = new JournalMgr.KillPage[0];
			journal.chores = new JournalMgr.Chore[0];
			journal.hook.oldLines = UI("Lines", null, typeof(Text)).GetComponent<Text>();
			killer = Make("Pit", Vector3.zero, typeof(Trigger_GameOver));
		});
		EngineHost.Step(5);
		Assert.False(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.GameOver));

		killer.FireTrigger();
		EngineHost.Step(5);
		// The second firing must not count again: failures stays at 1.
		killer.FireTrigger();
		EngineHost.Step(5);
		Assert.True(screen.activeSelf);
		Assert.True(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.GameOver));
		Assert.Equal(1, journal.stats.failures);
		Assert.Empty(errors);
	}

	[Fact]
	public void SetHealthMovesTheBarAndASpawnedIconFollowsItsObject()
	{
		var errors = NpcScene.Errors();
		Image fill = null;
		GameObject refill = null, guard = null, hud = null;
		EngineHost.Build(() =>
		{
			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			HealthBarSys bar = UI("HealthBar", canvas, typeof(HealthBarSys)).GetComponent<HealthBarSys>();
			bar.barRoot = UI("Bar", bar.gameObject);
			fill = UI("Fill", bar.barRoot, typeof(Image)).GetComponent<Image>();
			bar.fill = fill;
			refill = Make("Refill", Vector3.zero, typeof(SetHealth));
			refill.GetComponent<SetHealth>().health = 150f;

			hud = UI("HUD", canvas, typeof(hudIconSpawner));
			GameObject prefabs = new GameObject("Prefabs");
			// The prefab parent is inactive so the template icon never runs or shows itself.
			prefabs.SetActive(false);
			GameObject alert = UI("Alert", prefabs, typeof(Image), typeof(HUDtrackingSys));
			alert.GetComponent<HUDtrackingSys>().offset = new Vector3(0f, 0.5f, 0f);
			// The array is sized to the AlertIndicator index plus one so that slot exists; the
			// lower slots stay null.
			hud.GetComponent<hudIconSpawner>().prefabs = new GameObject[(int)hudIconSpawner.SpawnType.AlertIndicator + 1];
			hud.GetComponent<hudIconSpawner>().prefabs[(int)hudIconSpawner.SpawnType.AlertIndicator] = alert;
			guard = Make("Guard", new Vector3(2f, 1f, 0f));
		});
		EngineHost.Frame();

		HealthBarSys.GetInstance().Health = 50f;
		EngineHost.Frame();
		// The fill is health over maxHealth: 50 / 100 gives 0.5, implying a starting maximum of
		// 100; after the refill 150 / 150 gives 1.
		Assert.Equal(0.5f, fill.fillAmount, 3);
		refill.FireTrigger();
		EngineHost.Frame();
		Assert.Equal(150f, HealthBarSys.GetInstance().maxHealth);
		Assert.Equal(1f, fill.fillAmount, 3);
		HealthBarSys.GetInstance().SetVisible(false);
		// Hiding takes effect at once, with no frame stepped.
		Assert.False(fill.gameObject.activeInHierarchy);

		GameObject icon = hudIconSpawner.GetInstance().Spawn(guard.transform, hudIconSpawner.SpawnType.AlertIndicator);
		Assert.True(icon.activeInHierarchy);
		Assert.Same(hud.transform, icon.transform.parent);
		// The prefab's offset is added to the followed position: (2, 1, 0) plus (0, 0.5, 0) is (2,
		// 1.5, 0), and after the move (-3, 0, 0) gives (-3, 0.5, 0).
		Assert.Equal(new Vector3(2f, 1.5f, 0f), icon.transform.position);
		guard.transform.position = new Vector3(-3f, 0f, 0f);
		EngineHost.Frame();
		Assert.Equal(new Vector3(-3f, 0.5f, 0f), icon.transform.position);

		// the icon goes with its object
		UnityEngine.Object.Destroy(guard);
		EngineHost.Step(2);
		// Unity's equality reports a destroyed object as null; two steps let the destroy of the
		// guard complete and the icon follow it.
		Assert.True(icon == null);
		Assert.Empty(errors);
	}
}
