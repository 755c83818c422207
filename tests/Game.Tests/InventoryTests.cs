/*
 * Builds a small game level in code and drives it frame by frame to check the inventory from start
 * to finish: picking items up, the menu grid and its descriptions, holstering, recipes that
 * combine two items, dragging one item onto another, using a holstered item on a use area, walking
 * to an area before using an item there, inspect spots and the flashlight. Each fact first calls
 * BuildLevel, which fills the shared fields below. It then places world objects, steps frames or
 * presses keys through EngineHost, and reads back the inventory, the grid cells and the message
 * texts.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

/// <summary>
/// Issue 8: picking items up, browsing and holstering them, combining, using them in the world,
/// and the flashlight. The level holds the managers, the player with its inventory, the inventory
/// menu and the HUD icon, as the game's scene joins them.
/// </summary>
[Collection("World")]
public class InventoryTests : WorldTest
{
	/// <summary>
	/// Set by BuildLevel and read by every fact; they hold the pieces the assertions inspect, such
	/// as the grid whose children are the menu cells and the text the system messages land in.
	/// </summary>
	GameObject player, panel, grid;
	Inventory inv;
	Text systemText, fullscreenText, nameText, descText;
	Image hudIcon;
	EventSystem events;
	TargetingMgr targeting;

	/// <summary>
	/// Builds the whole level inside one EngineHost.Build call, then steps past the start-up frames
	/// so the first key press counts as input.
	/// </summary>
	void BuildLevel()
	{
		EngineHost.Build(() =>
		{
			// Binds only the four buttons the facts press; Move Left on A is used solely to walk
			// the player by keys.
			Make("Input", Vector3.zero, typeof(InputManager)).GetComponent<InputManager>().buttonList.AddRange(new[] {
				Bind("Use", KeyCode.E), Bind("Toggle Inventory", KeyCode.I), Bind("Use Flashlight", KeyCode.F), Bind("Move Left", KeyCode.A) });
			Make("Menus", Vector3.zero, typeof(MenuStacking));
			Make("Dialog", Vector3.zero, typeof(DialogMgr));
			targeting = Make("Targeting", Vector3.zero, typeof(TargetingMgr)).GetComponent<TargetingMgr>();
			events = Make("EventSystem", Vector3.zero, typeof(EventSystem)).GetComponent<EventSystem>();
			Make("Main Camera", new Vector3(0f, 0f, -10f), typeof(Camera)).tag = "MainCamera";

			// the player carries the inventory, whose menu lives on the canvas
			player = TargetingTests.MakePlayer(Vector3.zero);
			// The inventory sits on the player object, so the flashlight and pickups find it on
			// the same object the targeting follows.
			inv = player.AddComponent<Inventory>();

			GameObject canvas = UI("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster));
			panel = UI("InventoryPanel", canvas);
			panel.SetActive(false);
			grid = UI("Grid", panel, typeof(GridLayoutGroup));
			((RectTransform)grid.transform).sizeDelta = new Vector2(500f, 100f);
			nameText = UI("Name", panel, typeof(Text)).GetComponent<Text>();
			descText = UI("Description", panel, typeof(Text)).GetComponent<Text>();
			// The cell and drag-icon templates hang under an inactive parent, so they stay
			// inactive in the hierarchy and only their copies in the grid are live.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject cell = UI("Cell", prefabs, typeof(Image), typeof(Selectable), typeof(GridItemData));
			GameObject dragIcon = UI("DragIcon", prefabs, typeof(Image));
			// The drag icon follows the pointer, so it must not catch raycasts meant for the cell
			// beneath it.
			dragIcon.GetComponent<Image>().raycastTarget = false;
			cell.GetComponent<GridItemData>().dragIcon_Prototype = dragIcon;
			// Wires the menu, grid, texts and cell template into the inventory that RefreshUI
			// fills.
			inv.inventoryObject = panel;
			inv.inventoryContainer = grid;
			inv.inventoryName = nameText;
			inv.inventoryDescription = descText;
			inv.inventory_gridItemPref = cell.transform;

			// The fullscreen message host starts hidden; the inspect fact checks that a use shows
			// it.
			GameObject full = UI("Fullscreen", canvas, typeof(Image));
			fullscreenText = UI("Text", full, typeof(Text)).GetComponent<Text>();
			full.SetActive(false);
			systemText = UI("System", canvas, typeof(Text)).GetComponent<Text>();
			MessageMgr msgs = Make("Messages", Vector3.zero, typeof(MessageMgr)).GetComponent<MessageMgr>();
			msgs.msgHostFullscreen = full.transform;
			msgs.msgHostSystem = systemText;

			// the HUD's holstered icon, handed to the inventory by InvUI_hooking
			InvUI_hooking hook = UI("HUD", canvas, typeof(InvUI_hooking)).GetComponent<InvUI_hooking>();
			// The background, icon and overlay images are children of the HUD object; the icon is
			// kept in hudIcon to read the holstered item's sprite.
			hook.invIconBg = UI("IconBg", hook.gameObject, typeof(Image)).GetComponent<Image>();
			hook.invIconImg = hudIcon = UI("Icon", hook.gameObject, typeof(Image)).GetComponent<Image>();
			hook.invIconOverlay = UI("Overlay", hook.gameObject, typeof(Image), typeof(uiInvOverlayEffect)).GetComponent<Image>();
		});
		// past the first tenth of a second, which counts as a dialog just skipped
		EngineHost.Step(10);
	}

	/// <summary>
	/// Places a pickup whose itemToAdd is the item's class name as a string, matching the typeof
	/// names used in the assertions.
	/// </summary>
	GameObject WorldItem(string name, Vector3 position, string item)
	{
		GameObject go = Make(name, position, typeof(World_Item), typeof(IndependentActivator), typeof(TargetingItem));
		go.GetComponent<World_Item>().itemToAdd = item;
		return go;
	}

	/// <summary>
	/// Grid children follow inventory order, so cell i shows item i.
	/// </summary>
	GameObject Cell(int i)
	{
		return grid.transform.GetChild(i).gameObject;
	}

	/// <summary>
	/// Reads an item's display name from a fresh instance, so assertions compare against the item's
	/// own text instead of a literal.
	/// </summary>
	static string Name<T>() where T : Inventory_Item, new()
	{
		return new T().GetName();
	}

	/// <summary>
	/// The thinner at x 0.5 becomes the target after two frames; E picks it up, deactivates and
	/// marks the world object, and posts a pickup message that ends with the item name.
	/// </summary>
	[Fact]
	public void PickedUpItemsShowInTheMenuAndTheHolsteredOneOnTheHud()
	{
		BuildLevel();
		GameObject thinner = WorldItem("Thinner", new Vector3(0.5f, 0f, 0f), "inv_item_PaintThinner");
		EngineHost.Step(2);
		Assert.Same(thinner, targeting.GetCurrentTarget());

		Press(KeyCode.E);
		Assert.True(inv.HasItem(typeof(inv_item_PaintThinner)));
		Assert.False(thinner.activeSelf);
		Assert.True(thinner.GetComponent<IndependentActivator>().isCollected);
		Assert.Contains(LocalizationSys.GetWithKey("ID1116") + Name<inv_item_PaintThinner>(), systemText.text);

		GameObject rag = WorldItem("Rag", new Vector3(-0.5f, 0f, 0f), "inv_item_DryRag");
		EngineHost.Step(2);
		Press(KeyCode.E);
		Assert.Equal(2, inv.inventory.Count);

		// the menu opens with a cell per item, icons from Resources, the first one described
		Press(KeyCode.I);
		Assert.True(panel.activeSelf);
		Assert.Equal(2, grid.transform.childCount);
		Assert.Equal("thinner.ico", Cell(0).GetComponent<Image>().sprite.name);
		Assert.Equal("rag_dry.ico", Cell(1).GetComponent<Image>().sprite.name);
		Assert.Equal(Name<inv_item_PaintThinner>(), nameText.text);
		Assert.Equal(new inv_item_PaintThinner().GetDescription(), descText.text);

		// the selected rag is described; Use on it holsters it; closed, its icon shows on the HUD
		events.SetSelectedGameObject(Cell(1));
		Assert.Equal(Name<inv_item_DryRag>(), nameText.text);
		Assert.Equal(new inv_item_DryRag().GetDescription(), descText.text);
		// With the menu open, Use on the selected rag holsters it, so the holstered index becomes
		// 1, the rag's slot.
		Press(KeyCode.E);
		Assert.Equal(1, inv.HolsteredItem);
		Press(KeyCode.I);
		// One more frame passes before the panel is checked, and the HUD icon then shows the rag's
		// sprite.
		EngineHost.Step(1);
		Assert.False(panel.activeSelf);
		Assert.Equal("rag_dry.ico", hudIcon.sprite.name);

		// opened again, the holstered rag is the one described
		Press(KeyCode.I);
		Assert.Equal(Name<inv_item_DryRag>(), nameText.text);
	}

	/// <summary>
	/// English is loaded so the failure message can be compared as a literal.
	/// </summary>
	[Fact]
	public void TwoPickedItemsWithARecipeBecomeItsProductAndOthersFail()
	{
		BuildLevel();
		TargetingTests.LoadEnglish();
		inv.AddItem(typeof(inv_item_PaintThinner));
		inv.AddItem(typeof(inv_item_DryRag));
		inv.AddItem(typeof(inv_item_Camera));
		Press(KeyCode.I);

		// thinner then camera: no recipe
		Press(KeyCode.E);
		events.SetSelectedGameObject(Cell(2));
		Press(KeyCode.E);
		Assert.Contains("These two things don't go together.", systemText.text);
		Assert.Equal(3, inv.inventory.Count);

		// thinner then dry rag: a wet rag, holstered, in place of both
		events.SetSelectedGameObject(Cell(0));
		Press(KeyCode.E);
		events.SetSelectedGameObject(Cell(1));
		Press(KeyCode.E);
		Assert.Equal(2, inv.inventory.Count);
		Assert.IsType<inv_item_Camera>(inv.inventory[0]);
		Assert.IsType<inv_item_WetRag>(inv.GetHolsteredItemObject());
		Assert.Equal(2, grid.transform.childCount);
		Assert.Equal("rag.ico", Cell(1).GetComponent<Image>().sprite.name);
	}

	/// <summary>
	/// Cells sit at x 100, 210 and 320. The drag starts at screen x 100 over the film in cell 0 and
	/// ends at x 320 over the camera in cell 2.
	/// </summary>
	[Fact]
	public void FilmDroppedOnTheCameraChargesIt()
	{
		BuildLevel();
		inv.AddItem(typeof(inv_item_Photofilm));
		inv.AddItem(typeof(inv_item_Superglue));
		inv.AddItem(typeof(inv_item_Camera));
		Press(KeyCode.I);
		// laid out as the grid lays its cells
		for (int i = 0; i < 3; i++)
			Cell(i).transform.position = new Vector3(100f + 110f * i, 100f, 0f);

		var drag = new PointerEventData(events) { position = new Vector2(320f, 100f), pointerCurrentRaycast = new RaycastResult { screenPosition = new Vector2(100f, 100f) } };
		ExecuteEvents.Execute(Cell(0), drag, ExecuteEvents.beginDragHandler);
		ExecuteEvents.Execute(Cell(0), drag, ExecuteEvents.dragHandler);
		ExecuteEvents.Execute(Cell(0), drag, ExecuteEvents.endDragHandler);
		// After the drop, the superglue is first, the charged camera is holstered in cell 1, and
		// two combine effects exist until a second of running removes them.
		EngineHost.Step(1);

		Assert.Equal(2, inv.inventory.Count);
		Assert.IsType<inv_item_Superglue>(inv.inventory[0]);
		Assert.IsType<inv_item_ChargedCamera>(inv.GetHolsteredItemObject());
		Assert.Equal("camera_loaded.ico", Cell(1).GetComponent<Image>().sprite.name);
		// the two ingredients fly to the result, then are gone
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<uiCombineEffect>().Length);
		EngineHost.Run(1f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<uiCombineEffect>());
	}

	/// <summary>
	/// With zero width no cell fits in a row, so each cell goes below the last, and cell 0
	/// navigates down to cell 1.
	/// </summary>
	[Fact]
	public void AGridNarrowerThanACellLaysItsCellsInOneColumn()
	{
		BuildLevel();
		// stretched anchors leave a sizeDelta of zero
		((RectTransform)grid.transform).sizeDelta = Vector2.zero;
		inv.AddItem(typeof(inv_item_PaintThinner));
		inv.AddItem(typeof(inv_item_DryRag));
		// RefreshUI runs on a worker task with a five-second limit, so a layout that never returns
		// fails the fact instead of hanging the run.
		Assert.True(System.Threading.Tasks.Task.Run(() => inv.RefreshUI()).Wait(5000));
		Assert.Same(Cell(1).GetComponent<Selectable>(), Cell(0).GetComponent<Selectable>().navigation.selectOnDown);
	}

	/// <summary>
	/// An altar that accepts only the dagger, with one use area from -0.6 to 0.6 on both axes and a
	/// place-item trigger that records hasPlaced.
	/// </summary>
	GameObject Altar(Vector3 position)
	{
		GameObject altar = Make("Altar", position, typeof(ItemUseArea), typeof(TargetingItem), typeof(ItemTrigger_PlaceItem));
		ItemUseArea area = altar.GetComponent<ItemUseArea>();
		area.allowedItem = "inv_item_Dagger";
		area.areas = new[] { new Area_Base.SingularArea { min = new Vector3(-0.6f, 0.6f, 0f), max = new Vector3(0.6f, -0.6f, 0f) } };
		return altar;
	}

	/// <summary>
	/// With the camera holstered, Use on the altar places nothing and posts no placing message;
	/// with the dagger holstered, one more frame places it, removes it and posts both messages.
	/// </summary>
	[Fact]
	public void TheRightItemFiresItsUseAreaAndAWrongOneNothing()
	{
		BuildLevel();
		GameObject altar = Altar(new Vector3(0.3f, 0f, 0f));
		inv.AddItem(typeof(inv_item_Camera));
		inv.AddItem(typeof(inv_item_Dagger));
		inv.Holster(inv.inventory[0]);
		EngineHost.Step(2);
		Assert.Same(altar, targeting.GetCurrentTarget());

		Press(KeyCode.E);
		Assert.False(altar.GetComponent<ItemTrigger_PlaceItem>().hasPlaced);
		Assert.DoesNotContain(LocalizationSys.GetWithKey("ID2406"), systemText.text);

		inv.Holster(inv.inventory[1]);
		Press(KeyCode.E);
		EngineHost.Step(1);
		Assert.True(altar.GetComponent<ItemTrigger_PlaceItem>().hasPlaced);
		Assert.False(inv.HasItem(typeof(inv_item_Dagger)));
		Assert.Contains(LocalizationSys.GetWithKey("ID2406"), systemText.text);
		Assert.Contains(LocalizationSys.GetWithKey("ID1187") + Name<inv_item_Dagger>(), systemText.text);
	}

	/// <summary>
	/// The room's trigger box spans x -1 to 4, covering the player at 0 and the altar at 3, and the
	/// pathfinder builds its nodes only once the room is active.
	/// </summary>
	[Fact]
	public void AnAreaOutOfReachIsWalkedToBeforeTheItemIsUsed()
	{
		BuildLevel();
		PlayerPathfinder pathfinder = Make("Pathfinder", Vector3.zero, typeof(PlayerPathfinder)).GetComponent<PlayerPathfinder>();
		GameObject room = Make("Room", Vector3.zero, typeof(ActivationTrigger));
		room.GetComponent<ActivationTrigger>().triggers = new[] { new ActivationTrigger.ActTrigger { min = new Vector3(-1f, 1f, 0f), max = new Vector3(4f, -1f, 0f) } };
		room.SetActive(true);
		pathfinder.GenerateNodes();

		GameObject altar = Altar(new Vector3(3f, 0f, 0f));
		inv.AddItem(typeof(inv_item_Dagger), true);
		EngineHost.Step(2);
		// The altar is set as the target directly, and the first Use leaves it unplaced; two
		// seconds of running bring the player within 0.6 of it, and then the dagger is placed and
		// gone.
		targeting.SetTarget(altar);
		EngineHost.Step(1);

		Press(KeyCode.E);
		Assert.False(altar.GetComponent<ItemTrigger_PlaceItem>().hasPlaced);
		EngineHost.Run(2f);
		Assert.True((player.transform.position - altar.transform.position).magnitude < 0.6f);
		Assert.True(altar.GetComponent<ItemTrigger_PlaceItem>().hasPlaced);
		Assert.False(inv.HasItem(typeof(inv_item_Dagger)));

		// walking on by keys, the nearest thing is targeted again and can be used
		GameObject thinner = WorldItem("Thinner", new Vector3(1.5f, 0f, 0f), "inv_item_PaintThinner");
		EngineHost.SetKey(KeyCode.A, true);
		EngineHost.Run(0.3f);
		EngineHost.SetKey(KeyCode.A, false);
		EngineHost.Step(2);
		Assert.Same(thinner, targeting.GetCurrentTarget());
		Press(KeyCode.E);
		Assert.True(inv.HasItem(typeof(inv_item_PaintThinner)));
	}

	/// <summary>
	/// The player at the origin lies in the poster's area, so after two frames the trigger's trg is
	/// the player's transform; Use then shows the fullscreen host with the name, a blank line and
	/// the description.
	/// </summary>
	[Fact]
	public void AnInspectSpotShowsItsTextOnUseThroughItsTriggerMgr()
	{
		BuildLevel();
		GameObject poster = Make("Poster", new Vector3(0.5f, 0f, 0f), typeof(TargetingItem), typeof(TriggerMgr), typeof(Trigger_Inspect));
		TargetingItem label = poster.GetComponent<TargetingItem>();
		label.targetName = "ID0668";
		label.targetDescription = "ID0660";
		// An empty allowedSetups array is given so the inspect trigger has no setups to check.
		poster.GetComponent<Trigger_Inspect>().allowedSetups = new GameObject[0];
		TriggerMgr trigger = poster.GetComponent<TriggerMgr>();
		trigger.requireUseButtonToActivate = true;
		trigger.areas = new[] { new Area_Base.SingularArea { min = new Vector3(-1f, 1f, 0f), max = new Vector3(1f, -1f, 0f) } };
		EngineHost.Step(2);
		Assert.Same(player.transform, trigger.trg);
		Assert.False(fullscreenText.transform.parent.gameObject.activeSelf);

		Press(KeyCode.E);
		EngineHost.Run(0.1f);
		Assert.True(fullscreenText.transform.parent.gameObject.activeSelf);
		Assert.Equal(LocalizationSys.GetWithKey("ID0668") + "\n\n" + LocalizationSys.GetWithKey("ID0660"), fullscreenText.text);
	}

	/// <summary>
	/// Night mode is switched on through the camera's night manager; F without the flashlight item
	/// lights nothing.
	/// </summary>
	[Fact]
	public void TheFlashlightLightsAtNightOnlyWhileItIsHeld()
	{
		BuildLevel();
		Flashlight_Controller flashlight = player.AddComponent<Flashlight_Controller>();
		flashlight.flashlightObj = new GameObject("Night light");
		flashlight.flashlightDayObj = new GameObject("Day light");
		flashlight.flashlightObj.SetActive(false);
		flashlight.flashlightDayObj.SetActive(false);
		UnityEngine.Object.FindObjectOfType<Camera>().gameObject.AddComponent<RTT_NightMgr>().Activate();

		Press(KeyCode.F);
		Assert.False(flashlight.flashlightObj.activeSelf);

		// Holding the charged flashlight, F lights the night light and leaves the day light off;
		// removing the item puts it out within one frame.
		inv.AddItem(typeof(inv_item_ChargedFlashlight));
		Press(KeyCode.F);
		Assert.True(flashlight.flashlightObj.activeSelf);
		Assert.False(flashlight.flashlightDayObj.activeSelf);

		// without it in the inventory the light goes out
		inv.RemoveItemNow("inv_item_ChargedFlashlight");
		EngineHost.Step(1);
		Assert.False(flashlight.flashlightObj.activeSelf);

		// by day the day light goes out the same way
		RTT_NightMgr.GetInstance().Disable();
		inv.AddItem(typeof(inv_item_ChargedFlashlight));
		Press(KeyCode.F);
		Assert.True(flashlight.flashlightDayObj.activeSelf);
		inv.RemoveItemNow("inv_item_ChargedFlashlight");
		EngineHost.Step(1);
		Assert.False(flashlight.flashlightDayObj.activeSelf);
	}
}
