/*
 * Builds the menu scene's MenuMgr with its pages, prefabs and prompt, plus the input manager and
 * localization, entirely in code, and tests key bindings, localized lines, profiles and their save
 * folders, stored options, widget navigation, and the trip between the main menu, the game scene
 * and the pause menu. Menu is internal, so other tests can build the same menu.
 * EngineHost.AddScene registers Menu and GameScene as scene builders, so SceneManager.LoadScene
 * rebuilds them on each load. The assertions read PlayerPrefs and files under dataDir, which is
 * why the class joins the "World" collection.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;

[Collection("World")]
public class MenuOptionsInputTests : WorldTest
{
	/// <summary>
	/// Every object gets a RectTransform; GetComponent comes before AddComponent so that asking for
	/// RectTransform returns the one already made instead of trying to add a second transform.
	/// </summary>
	static T UI<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		// The Unity bool check leaves a null parent at the root; false keeps local position and
		// scale.
		if (parent) go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// The child Text is the caption that Items and the assertions read through
	/// GetComponentInChildren.
	/// </summary>
	static Button LabelledButton(string name, Transform parent)
	{
		Button b = UI<Button>(name, parent);
		UI<Text>("Label", b.transform);
		return b;
	}

	static Slider MakeSlider(string name, Transform parent, float min, float max)
	{
		Slider s = UI<Slider>(name, parent);
		s.minValue = min;
		s.maxValue = max;
		return s;
	}

	/// <summary>The menu scene's menu object: its InputManager, the menu with its pages, prefabs and prompt, and an EventSystem.</summary>
	internal static MenuMgr Menu(bool openOnStartup)
	{
		NpcScene.Localization();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject host = new GameObject("MenuMgr");
		// The host stays inactive until every field is set, so MenuMgr's Awake and OnEnable run
		// only at the SetActive(true) at the end.
		host.SetActive(false);
		NpcScene.Input(host);
		MenuMgr m = host.AddComponent<MenuMgr>();
		m.openOnStartup = openOnStartup;
		Transform root = UI<RectTransform>("MenuCanvas", host.transform);
		m.uiRoot = root.gameObject;
		m.uiMainButtonGroup = UI<RectTransform>("MainButtons", root);
		m.uiDedicatedMainMenuElementsRoot = UI<RectTransform>("MainMenuOnly", root);
		m.uiDedicatedGameOnlyElementsRoot = UI<RectTransform>("GameOnly", root);
		m.mm_top_luciusTitleImg = UI<Image>("Title", root).gameObject;
		uiLocLine profile = UI<uiLocLine>("Profile", root);
		// One variable element, filled with the current profile's name, shown as "The Profile" or
		// "No profile" in the tests.
		profile.elements = new[] { new uiLocLine.Element { type = uiLocLine.Element.ElmType.Var } };
		UI<Text>("ProfileText", profile.transform);
		m.uiProfileText = profile.transform;
		m.loadingScreen_uiHook = UI<Text>("Loading", root).gameObject;
		// The loading screen is hidden until New game shows it with "Loading...".
		m.loadingScreen_uiHook.SetActive(false);

		Transform sub = m.uiSubmenuRoot = UI<RectTransform>("Submenus", root);
		m.uiSubmenuOptions = UI<RectTransform>("Options", sub);
		m.uiSubmenuDeleteOptions = UI<RectTransform>("DeleteOptions", sub);
		m.uiSubmenuControls = UI<RectTransform>("Controls", sub);
		m.uiSubmenuDelete = UI<RectTransform>("DeleteProfile", sub);
		m.uiSubmenuLoadScreen = UI<RectTransform>("LoadScreen", sub);
		m.uiSubmenuStats = UI<RectTransform>("Stats", sub);
		m.uiSubmenuProfiles = UI<RectTransform>("Profiles", sub);
		m.uiSubmenuProfileName = UI<RectTransform>("ProfileName", sub);
		m.uiSubmenuQuit = UI<RectTransform>("Quit", sub);
		m.uiSubmenuAndroidOptions = UI<RectTransform>("AndroidOptions", sub);
		m.uiSubmenuAndroidLoadScreen = UI<RectTransform>("AndroidLoad", sub);
		m.ui_AndroidLoadList = UI<RectTransform>("SaveList", m.uiSubmenuAndroidLoadScreen);
		// No Android panels, so that array is empty rather than null.
		m.uiAndroidPanels = new Transform[0];

		m.uiProfilesContainer = UI<RectTransform>("ProfileList", m.uiSubmenuProfiles);
		m.uiProfilesCancel = LabelledButton("Cancel", m.uiSubmenuProfiles).transform;
		m.uiProfilesDelete = LabelledButton("Delete", m.uiSubmenuProfiles).transform;
		m.uiProfileCreationFeedbackText = UI<Text>("Feedback", m.uiSubmenuProfileName);
		m.profileName_uiHook = UI<InputField>("Name", m.uiSubmenuProfileName);
		m.profileName_applyBtn_uiHook = LabelledButton("Apply", m.uiSubmenuProfileName).gameObject;
		m.quit_uiHook_firstSelection = LabelledButton("QuitNo", m.uiSubmenuQuit).gameObject;

		Transform opt = m.uiSubmenuAndroidOptions;
		MenuMgr.OptionsUIhook h = m.preferencesUIhook;
		h.applyBtnAndroid = LabelledButton("Apply", opt);
		h.closeBtnAndroid = LabelledButton("Close", opt);
		h.deleteAllSettings = LabelledButton("DeleteAll", opt).gameObject;
		m.uiAndroidLanguageGroup = UI<ToggleGroup>("Languages", opt).transform;
		m.uiAndroidTransGroup = UI<ToggleGroup>("RoomTransitions", opt).transform;
		m.uiAndroidCRTGroup = UI<ToggleGroup>("CRT", opt).transform;
		m.uiAndroidNightGroup = UI<ToggleGroup>("Night", opt).transform;
		m.uiAndroidCameraGroup = UI<ToggleGroup>("Camera", opt).transform;
		// Brightness slider bounds; the options test sets 1.25 and expects 0.5 to be stored and
		// reported.
		h.brightnessSliderAndroid = MakeSlider("Brightness", opt, -1f, 3f);
		h.brightnessScript = UI<BrightnessPostProcess>("Brightness preview", opt);
		h.dragSensitivitySliderAndroid = MakeSlider("DragSensitivity", opt, 1f, 5f);
		h.joypadSizeSliderAndroid = MakeSlider("JoypadSize", opt, 0.5f, 2f);
		h.tapMovement = UI<Toggle>("TapMovement", opt);
		h.dragMovement = UI<Toggle>("DragMovement", opt);
		h.visualJoypad = UI<Toggle>("VisualJoypad", opt);
		h.edgeMovement = UI<Toggle>("EdgeMovement", opt);
		h.BT_Joypad = UI<Toggle>("Joypad", opt);

		// The prompt box over the menu.
		uiTriggerMainMenuMessage msg = UI<uiTriggerMainMenuMessage>("Prompt", root);
		msg.gameObject.AddComponent<TimedDisable>();
		msg.title_full = UI<Text>("Title", msg.transform);
		msg.title_crop = UI<Text>("Question", msg.transform);
		// Yes and No are Text objects with a Button added, so a button's caption is read with
		// GetComponent<Text> on the button itself.
		msg.btn1 = UI<Text>("Yes", msg.transform).gameObject.AddComponent<Button>();
		msg.btn2 = UI<Text>("No", msg.transform).gameObject.AddComponent<Button>();
		msg.gameObject.SetActive(false);
		m.messageSystem = msg;

		// The prefabs (assets in the editor), kept under a hidden holder that goes along with the menu.
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.SetParent(host.transform);
		// Prefabs sit under an inactive holder so they neither show nor run; copies made from them
		// are what the lists hold.
		prefabs.gameObject.SetActive(false);
		m.pref_MainMenuButton = LabelledButton("MainMenuButton", prefabs).transform;
		Toggle option = UI<Toggle>("OptionButton", prefabs);
		UI<Text>("Label", option.transform);
		m.pref_AndroidOptionButton = option.transform;
		Toggle flag = UI<Toggle>("FlagButton", prefabs);
		UI<Image>("Flag", flag.transform);
		UI<Text>("Label", flag.transform);
		m.pref_AndroidFlagButton = flag.transform;
		uiProfileItem item = LabelledButton("ProfileItem", prefabs).gameObject.AddComponent<uiProfileItem>();
		// true includes inactive children, which these are while the holder is inactive.
		item.label = item.GetComponentInChildren<Text>(true);
		item.toggle = UI<Toggle>("Current", item.transform);
		m.pref_ProfileItem = item.transform;
		m.pref_SavegameItem = LabelledButton("SaveItem", prefabs).gameObject.AddComponent<uiSaveItem>().transform;

		host.SetActive(true);
		return m;
	}

	/// <summary>
	/// Captions of the main menu buttons in sibling order, as shown.
	/// </summary>
	static List<string> Items(MenuMgr m)
	{
		var items = new List<string>();
		foreach (Transform t in m.uiMainButtonGroup)
			items.Add(t.GetComponentInChildren<Text>().text);
		return items;
	}

	/// <summary>
	/// Sends a pointer click straight to the object with no raycast; EventSystem.current must exist
	/// for the event data.
	/// </summary>
	static void Click(GameObject go)
	{
		ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
	}

	[Fact]
	public void KeyBindingsReportKeysAndAxesAndARowRebindsAtOnceStoredOnApply()
	{
		var errors = NpcScene.Errors();
		MenuMgr menu = Menu(false);
		InputManager im = InputManager.GetInstance();
		EngineHost.Step(2);

		// A held key is down only on its first frame, held on every frame, and up on the frame it
		// is released.
		EngineHost.SetKey(KeyCode.E, true);
		EngineHost.Step(1);
		Assert.True(im.GetButtonDown("Use"));
		Assert.True(im.GetButton("Use"));
		EngineHost.Step(1);
		Assert.False(im.GetButtonDown("Use"));
		Assert.True(im.GetButton("Use"));
		EngineHost.SetKey(KeyCode.E, false);
		EngineHost.Step(1);
		Assert.True(im.GetButtonUp("Use"));
		Assert.False(im.GetButton("Use"));

		// A stick pushed right presses Move Right in the pad column, for one frame as just down.
		EngineHost.SetAxis("L Horizontal", 1f);
		EngineHost.Step(1);
		Assert.True(im.GetButtonDown("Move Right"));
		Assert.Equal(1, im.ActiveInputColumn);
		EngineHost.Step(1);
		Assert.False(im.GetButtonDown("Move Right"));
		Assert.True(im.GetButton("Move Right"));
		Assert.False(im.GetButton("Move Left"));
		EngineHost.SetAxis("L Horizontal", 0f);
		EngineHost.Step(1);
		Assert.True(im.GetButtonUp("Move Right"));

		// The controls page: a row per action; its first button takes the next key pressed.
		menu.OpenMenu();
		// The row is built under the controls page while it is marked open.
		menu.isSubmenuOpen = MenuMgr.SubmenuIndex.Controls;
		InputElementContainer row = UI<InputElementContainer>("UseRow", menu.uiSubmenuControls);
		row.actionName = UI<Text>("Action", row.transform);
		Button keyButton = LabelledButton("Key", row.transform), padButton = LabelledButton("Pad", row.transform);
		// Binding the row to Use fills the action name, the key column "E" and the pad column's
		// label "X".
		row.SetData(im.GetButtonObject("Use"));
		EngineHost.Step(1);
		Assert.Equal("Use", row.actionName.text);
		Assert.Equal("E", keyButton.GetComponentInChildren<Text>().text);
		Assert.Equal("X", padButton.GetComponentInChildren<Text>().text);
		Assert.True(im.IsUsingDefaultKeys());

		// The clicked key button is expected to stay disabled while it waits; after 0.3 s,
		// pressing F rebinds column 0 at once, before anything is applied.
		Click(keyButton.gameObject);
		Assert.False(keyButton.interactable);
		EngineHost.Run(0.3f);
		Press(KeyCode.F);
		Assert.True(keyButton.interactable);
		Assert.Equal("F", keyButton.GetComponentInChildren<Text>().text);
		Assert.Equal(KeyCode.F, im.GetButtonObject("Use").bcode[0]);
		Assert.False(im.IsUsingDefaultKeys());
		EngineHost.SetKey(KeyCode.F, true);
		EngineHost.Step(1);
		Assert.True(im.GetButtonDown("Use"));
		EngineHost.SetKey(KeyCode.F, false);
		EngineHost.Step(1);

		// Applying stores each column as input_<column>_<action> with the KeyCode as an int; the
		// pad column keeps JoystickButton2.
		menu.ApplyInputSettings();
		Assert.Equal((int)KeyCode.F, PlayerPrefs.GetInt("input_0_Use"));
		Assert.Equal((int)KeyCode.JoystickButton2, PlayerPrefs.GetInt("input_1_Use"));

		// Resetting to defaults puts E back and makes IsUsingDefaultKeys true again.
		im.SetKeysToDefault();
		Assert.True(im.IsUsingDefaultKeys());
		Assert.Equal(KeyCode.E, im.GetButtonObject("Use").bcode[0]);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void LocalizedLinesBuildFromTheirElementsShowBoundKeysAndFollowTheLanguage()
	{
		var errors = NpcScene.Errors();
		// A script that reads the languages before their own Awake runs does not lose them.
		SavedLocalization loc = null;
		EngineHost.Build(() => { loc = NpcScene.Localization(); Assert.Same(loc, SavedLocalization.Get); });
		NpcScene.Input();
		uiLocLine line = UI<uiLocLine>("Line", null);
		// Elements render in order: a localized key, fixed text, a variable, a newline, and a
		// second variable.
		line.elements = new[] {
			new uiLocLine.Element { type = uiLocLine.Element.ElmType.Localized, value = "ID0763" },
			new uiLocLine.Element { type = uiLocLine.Element.ElmType.Direct, value = ": " },
			new uiLocLine.Element { type = uiLocLine.Element.ElmType.Var },
			new uiLocLine.Element { type = uiLocLine.Element.ElmType.Newline },
			new uiLocLine.Element { type = uiLocLine.Element.ElmType.Var } };
		Text text = UI<Text>("Text", line.transform);
		EngineHost.Step(2);
		Assert.True(loc);
		// A variable with no value shows "$(OOB)"; assigning one value fills only the first.
		Assert.Equal("New game: $(OOB)\n$(OOB)", text.text);
		line.AssignVariables(new[] { "Lucius" });
		Assert.Equal("New game: Lucius\n$(OOB)", text.text);

		Assert.Equal("Press [E] to use things and talk to people.", LocalizationSys.GetWithKey("ID2399"));
		// A missing key returns "No localization for: " followed by the key.
		Assert.Equal("No localization for: ID9999", LocalizationSys.GetWithKey("ID9999"));

		// Language 1 is Czech; after Reload the line is re-enabled and given six frames to render
		// again.
		PlayerPrefs.SetInt("android_language", 1);
		LocalizationSys.Reload();
		line.enabled = true;
		EngineHost.Step(6);
		Assert.Equal("Nová hra: Lucius\n$(OOB)", text.text);
		Assert.Equal("Stiskni [E] a použiješ věc nebo promluvíš s lidmi.", LocalizationSys.GetWithKey("ID2399"));
		// Passing the English data explicitly returns English whatever language is loaded.
		Assert.Equal("It's too warm in here to do anything about it.", LocalizationSys.GetWithKey("ID0007", LocalizationSys.GetEnglishLocalizationData()));
		// The language goes back to 0 so later tests see English.
		PlayerPrefs.SetInt("android_language", 0);
		LocalizationSys.Reload();
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void ProfilesAreCreatedRenamedAndDeletedAndTheSaveFolderFollowsTheCurrentOne()
	{
		var errors = NpcScene.Errors();
		// openOnStartup makes the menu open on its own.
		MenuMgr menu = Menu(true);
		EngineHost.Step(2);
		Text profileText = menu.uiProfileText.GetComponentInChildren<Text>();
		Assert.True(menu.isMenuOpen);
		Assert.Equal("The Profile", profileText.text);
		// Profile 0 has no saves, so Load game is not offered.
		Assert.DoesNotContain("Load game", Items(menu));

		// An empty slot asks for a name; a taken name is refused, a new one creates the profile.
		menu.cb_Profiles();
		EngineHost.Step(1);
		// Five profile slots; the current profile's item has its toggle on.
		Assert.Equal(5, menu.uiProfilesContainer.childCount);
		Assert.True(menu.uiProfilesContainer.GetChild(0).GetComponent<uiProfileItem>().toggle.isOn);
		// Clicking an empty slot makes it current and opens the name prompt.
		Click(menu.uiProfilesContainer.GetChild(1).gameObject);
		Assert.Equal(1, PlayerPrefs.GetInt("currentProfile"));
		Assert.True(menu.uiSubmenuProfileName.gameObject.activeSelf);
		menu.profileName_uiHook.text = "The Profile";
		menu.SubmitProfile();
		Assert.Equal("A profile by that name already exists.", menu.uiProfileCreationFeedbackText.text);
		Assert.True(menu.uiProfileCreationFeedbackText.gameObject.activeSelf);
		// The name is trimmed before it is stored.
		menu.profileName_uiHook.text = "  Second ";
		menu.SubmitProfile();
		Assert.Equal("Second", PlayerPrefs.GetString("prof_name_1"));
		Assert.Equal(MenuMgr.SubmenuIndex.None, menu.isSubmenuOpen);
		EngineHost.Step(1);
		Assert.Equal("Second", profileText.text);

		// Saves go to the current profile's folder, and only its saves offer loading.
		string save = SaveFileMgr.GetQuicksaveFilename();
		Assert.Equal(Path.Combine(dataDir, "saves", "profile_1"), Path.GetFullPath(Path.GetDirectoryName(save)));
		// A minimal save file in that folder is enough for the menu to offer Load game.
		File.WriteAllText(save, "<save><meta data=\"1 - ID0763\"/></save>");
		menu.OpenMenu();
		EngineHost.Step(1);
		Assert.Contains("Load game", Items(menu));

		// Renamed through the name prompt.
		menu.cb_ProfileNamePrompt();
		menu.profileName_uiHook.text = "Renamed";
		menu.SubmitProfile();
		EngineHost.Step(1);
		Assert.Equal("Renamed", PlayerPrefs.GetString("prof_name_1"));
		Assert.Equal("Renamed", profileText.text);

		// Back on the first profile there is nothing to load.
		menu.cb_Profiles();
		EngineHost.Step(1);
		Click(menu.uiProfilesContainer.GetChild(0).gameObject);
		Assert.Equal(0, PlayerPrefs.GetInt("currentProfile"));
		menu.OpenMenu();
		EngineHost.Step(1);
		Assert.DoesNotContain("Load game", Items(menu));
		Assert.Equal("The Profile", profileText.text);

		// Deleting the second profile removes its name and its saves, and goes back to the list.
		PlayerPrefs.SetInt("currentProfile", 1);
		menu.DeleteGame();
		EngineHost.Step(1);
		Assert.False(PlayerPrefs.HasKey("prof_name_1"));
		Assert.False(Directory.Exists(Path.Combine(dataDir, "saves", "profile_1")));
		Assert.Equal("No profile", profileText.text);
		Assert.Equal(MenuMgr.SubmenuIndex.Profiles, menu.isSubmenuOpen);
		Assert.Equal("Unnamed", menu.uiProfilesContainer.GetChild(1).GetComponent<uiProfileItem>().label.text);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void OptionsAreStoredOnApplyAppliedAtTheNextStartAndUnappliedChangesPromptOnLeaving()
	{
		var errors = NpcScene.Errors();
		MenuMgr menu = Menu(true);
		EngineHost.Step(2);
		MenuMgr.OptionsUIhook h = menu.preferencesUIhook;

		// The preferences page builds toggles from the prefabs; CRT option 1, "Light", starts
		// selected.
		menu.cb_Preferences();
		EngineHost.Step(2);
		Assert.True(menu.uiSubmenuAndroidOptions.gameObject.activeSelf);
		Assert.Equal(new[] { "English", "Čeština" }, System.Array.ConvertAll(menu.uiAndroidLanguageGroup.GetComponentsInChildren<Text>(), t => t.text));
		Assert.Equal("Light", menu.uiAndroidCRTGroup.GetChild(1).GetComponentInChildren<Text>().text);
		Assert.True(menu.uiAndroidCRTGroup.GetChild(1).GetComponent<Toggle>().isOn);

		// Czech, heavy CRT, brighter, no tap walking; applied and stored.
		menu.uiAndroidLanguageGroup.GetChild(1).GetComponent<Toggle>().isOn = true;
		menu.uiAndroidCRTGroup.GetChild(2).GetComponent<Toggle>().isOn = true;
		h.brightnessSliderAndroid.value = 1.25f;
		h.tapMovement.isOn = false;
		// Apply stores the edited values and also writes the volumes, analytics and set_lang,
		// which were not touched; the language itself is stored under android_language and
		// relabels the menu in Czech at once.
		Click(h.applyBtnAndroid.gameObject);
		EngineHost.Step(1);
		Assert.Equal(1, PlayerPrefs.GetInt("android_language"));
		Assert.Equal(2, PlayerPrefs.GetInt("set_retro_crt"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("set_brightness"), 4);
		Assert.Equal(0, PlayerPrefs.GetInt("tap_movement"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("set_sound_volume"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("set_music_volume"));
		Assert.Equal(1, PlayerPrefs.GetInt("set_analytics"));
		Assert.Equal("en", PlayerPrefs.GetString("set_lang"));
		Assert.Equal(new[] { "Nová hra", "Nastavení", "Tvůrci", "Konec" }, Items(menu).ToArray());
		Assert.Equal(0.5f, menu.Brightness, 4);

		// The next start reads them back.
		Object.Destroy(menu.gameObject);
		EngineHost.Step(1);
		menu = Menu(true);
		EngineHost.Step(2);
		Assert.Equal(2, menu.RetroCRT);
		Assert.Equal(0.5f, menu.Brightness, 4);
		Assert.False(menu.tapMovement);
		Assert.Equal("Nová hra", Items(menu)[0]);

		// A change not applied asks before leaving; discarding keeps the stored value.
		menu.cb_Preferences();
		EngineHost.Step(2);
		// Edits take effect live, so RetroCRT is already 0 before leaving.
		menu.uiAndroidCRTGroup.GetChild(0).GetComponent<Toggle>().isOn = true;
		h = menu.preferencesUIhook;
		h.tapMovement.isOn = true;
		h.brightnessSliderAndroid.value = 0f;
		Assert.Equal(0, menu.RetroCRT);
		// Escape with unapplied edits opens the prompt; its No button discards them and restores
		// the stored CRT value of 2.
		Press(KeyCode.Escape);
		Assert.True(menu.messageSystem.gameObject.activeSelf);
		Assert.Equal("Ponechat změněné nastavení?", menu.messageSystem.title_crop.text);
		Assert.Equal("Zahodit", menu.messageSystem.btn2.GetComponent<Text>().text);
		Click(menu.messageSystem.btn2.gameObject);
		EngineHost.Step(1);
		Assert.False(menu.messageSystem.gameObject.activeSelf);
		Assert.Equal(MenuMgr.SubmenuIndex.None, menu.isSubmenuOpen);
		Assert.Equal(2, menu.RetroCRT);
		Assert.Equal(2, PlayerPrefs.GetInt("set_retro_crt"));
		// Reopened after the discarded edits, it leaves without asking.
		menu.cb_Preferences();
		EngineHost.Step(2);
		Press(KeyCode.Escape);
		Assert.False(menu.messageSystem.gameObject.activeSelf);
		Assert.Equal(MenuMgr.SubmenuIndex.None, menu.isSubmenuOpen);
		// Back to English for the tests that follow.
		PlayerPrefs.SetInt("android_language", 0);
		LocalizationSys.Reload();
		NpcScene.NoErrors(errors);
	}

	static Navigation Nav(Navigation.Mode mode, Selectable up = null, Selectable down = null)
	{
		return new Navigation { mode = mode, selectOnUp = up, selectOnDown = down };
	}

	[Fact]
	public void MenuWidgetsFollowTheKeysAndThePad()
	{
		var errors = NpcScene.Errors();
		NpcScene.Localization();
		NpcScene.Input();
		// The standalone module and the movement-key navigation let the WASD keys and the stick
		// drive selection and widgets.
		GameObject es = new GameObject("EventSystem");
		EventSystem ev = es.AddComponent<EventSystem>();
		es.AddComponent<StandaloneInputModule>();
		es.AddComponent<EvSysMovementKeyNavigation>();
		Transform page = UI<RectTransform>("Page", null);

		uiListSelector quality = UI<uiListSelector>("Quality", page);
		quality.left = LabelledButton("Left", quality.transform);
		quality.right = LabelledButton("Right", quality.transform);
		quality.label = UI<Text>("Value", quality.transform).gameObject.AddComponent<Selectable>();
		quality.selectionLabels = new[] { "Low", "Medium", "High" };
		int changes = 0;
		// onSelect fires once per change, and the count checks that a held key is a single step.
		quality.onSelect += () => changes++;

		InputField amount = UI<InputField>("Amount", page);
		amount.text = "1";
		uiNumberField stepper = amount.gameObject.AddComponent<uiNumberField>();
		stepper.changeAmount = 0.5f;

		uiNumberSliderField volume = UI<uiNumberSliderField>("Volume", page);
		volume.valueRepresentationField = UI<Text>("VolumeText", volume.transform);
		volume.min = 0;
		volume.max = 1;
		volume.step = 0.25f;

		// Explicit navigation runs from the picker's label to the number field and on to the
		// slider; the slider has none, so keys on it only change its value.
		quality.label.navigation = Nav(Navigation.Mode.Explicit, null, amount);
		amount.navigation = Nav(Navigation.Mode.Explicit, quality.label, volume);
		volume.navigation = Nav(Navigation.Mode.None);
		EngineHost.Step(2);
		Assert.Equal("Low", quality.label.GetComponent<Text>().text);

		// Movement keys step the picker once per press, wrapping round.
		ev.SetSelectedGameObject(quality.label.gameObject);
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Step(10);
		EngineHost.SetKey(KeyCode.D, false);
		EngineHost.Step(1);
		Assert.Equal("Medium", quality.label.GetComponent<Text>().text);
		Press(KeyCode.A);
		Press(KeyCode.A);
		Assert.Equal("High", quality.label.GetComponent<Text>().text);
		Assert.Equal(3, changes);
		Assert.Same(quality.label.gameObject, ev.currentSelectedGameObject);

		// The movement keys move the selection down the page.
		EngineHost.Run(0.3f);
		Press(KeyCode.S);
		Assert.Same(amount.gameObject, ev.currentSelectedGameObject);

		// The pad's stick steps the number field every 0.1 s while held.
		EngineHost.SetAxis("Horizontal", 1f);
		EngineHost.Run(0.25f);
		EngineHost.SetAxis("Horizontal", 0f);
		EngineHost.Step(1);
		Assert.Equal("2.5", amount.text);

		// The slider field steps with the keys, kept between its bounds.
		ev.SetSelectedGameObject(volume.gameObject);
		// A second of D is enough to push the value past 1, and it is clamped there; one press of
		// A then gives 0.75.
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Run(1f);
		EngineHost.SetKey(KeyCode.D, false);
		EngineHost.Step(1);
		Assert.Equal(1f, volume.value);
		Assert.Equal("1", volume.valueRepresentationField.text);
		EngineHost.Run(0.2f);
		Press(KeyCode.A);
		Assert.Equal("0.75", volume.valueRepresentationField.text);
		// Set and the keys round to the allowed decimals.
		volume.Set(0.123f);
		Assert.Equal("0.12", volume.valueRepresentationField.text);
		// With no decimals allowed, the expected "0" fits 0.12 plus 0.25, about 0.37, rounded to a
		// whole number.
		volume.allowedDecimals = 0;
		EngineHost.Run(0.2f);
		Press(KeyCode.D);
		Assert.Equal("0", volume.valueRepresentationField.text);
		NpcScene.NoErrors(errors);
	}

	/// <summary>The game scene: the level's managers, the player and camera, a floor and the first setup.</summary>
	static void GameScene()
	{
		NpcScene.Hud();
		new GameObject("Analytics").AddComponent<GoogleAnalyticsMgr>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		Movement player = NpcScene.Player(Vector3.zero);
		NpcScene.Camera(player.transform);
		GameObject night = new GameObject("Daynight");
		// DaynightMgr gets its night manager while the object is inactive, so the field is already
		// set when the object is activated.
		night.SetActive(false);
		night.AddComponent<DaynightMgr>().nightLightmappingMgr = night.AddComponent<RTT_NightMgr>();
		night.SetActive(true);
		StaticRoomBinding rooms = new GameObject("Rooms").AddComponent<StaticRoomBinding>();
		new GameObject("Floor1").transform.SetParent(rooms.transform);
		SetupManager setups = new GameObject("Setups").AddComponent<SetupManager>();
		// No current setup, so starting a new game is expected to activate Setup001.
		setups.currentSetup = string.Empty;
		GameObject first = new GameObject("Setup001");
		first.transform.SetParent(setups.transform);
		first.SetActive(false);
		SetupActivation_Configurator conf = first.AddComponent<SetupActivation_Configurator>();
		// The graphical name gives the chapter-start save its file name, level_ID1087.sav, which
		// is checked later.
		conf.setupGraphicalName = "ID1087";
		conf.displayTitleSplash = false;
		// The door's active state is saved under its unique id, and the pause-menu steps check it
		// after restart and load.
		new GameObject("Door").AddComponent<SavingInstance_Activation>().unique_id = "door";
	}

	static GameObject Door()
	{
		// FindObjectsOfTypeAll also finds the door while it is inactive, which the tests rely on
		// after deactivating it; the scene holds only one.
		return Resources.FindObjectsOfTypeAll<SavingInstance_Activation>()[0].gameObject;
	}

	static void ClickItem(MenuMgr m, string label)
	{
		foreach (Transform t in m.uiMainButtonGroup)
			if (t.GetComponentInChildren<Text>().text == label)
			{
				Click(t.gameObject);
				return;
			}
		// Fails with every caption listed when no main-menu button has the label.
		Assert.Fail(label + " not in " + string.Join(" | ", Items(m)));
	}

	[Fact]
	public void MainAndPauseMenuGoWhereTheCodeSendsThem()
	{
		var errors = NpcScene.Errors();
		// Scenes are built by these delegates; LoadScene(0) runs the menu builder.
		EngineHost.AddScene("0_menu", () => Menu(true));
		EngineHost.AddScene("1_game", GameScene);
		SceneManager.LoadScene(0);
		EngineHost.Step(2);
		MenuMgr menu = MenuMgr.GetInstance();
		Assert.True(menu.isMenuOpen);
		Assert.Equal(new[] { "New game", "Options", "Credits", "Quit" }, Items(menu).ToArray());

		// New game loads the next scene and starts its first setup, which saves the chapter start.
		ClickItem(menu, "New game");
		Assert.Equal("Loading...", menu.loadingScreen_uiHook.GetComponent<Text>().text);
		EngineHost.Step(3);
		Assert.Equal("1_game", SceneManager.GetActiveScene().name);
		Assert.Equal("Setup001", SetupManager.GetInstance().currentSetup);
		Assert.False(menu.isMenuOpen);
		Assert.False(menu.loadingScreen_uiHook.activeSelf);
		string profile = Path.Combine(dataDir, "saves", "profile_0");
		Assert.True(File.Exists(Path.Combine(profile, "level_ID1087.sav")));

		// The menu key opens the pause menu; its items close it, save, or restart from the chapter start.
		Assert.True(Door().activeSelf);
		Press(KeyCode.Escape);
		Assert.True(menu.isMenuOpen);
		Assert.True(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.MainMenu));
		Assert.Equal(new[] { "CONTINUE", "SAVE GAME", "LOAD GAME", "RESTART LEVEL", "STATISTICS", "OPTIONS", "MAIN MENU", "QUIT" }, Items(menu).ToArray());
		ClickItem(menu, "CONTINUE");
		Assert.False(menu.isMenuOpen);
		Door().SetActive(false);
		Press(KeyCode.Escape);
		ClickItem(menu, "SAVE GAME");
		Assert.False(menu.isMenuOpen);
		Assert.True(File.Exists(Path.Combine(profile, "quicksave_1.sav")));
		Press(KeyCode.Escape);
		ClickItem(menu, "RESTART LEVEL");
		EngineHost.Step(6);
		Assert.True(Door().activeSelf);
		Assert.False(menu.isMenuOpen);

		// Escape in the pause menu keeps the session in the state save and goes back to the main menu.
		Press(KeyCode.Escape);
		Press(KeyCode.Escape);
		EngineHost.Step(2);
		Assert.Equal("0_menu", SceneManager.GetActiveScene().name);
		Assert.True(File.Exists(SaveFileMgr.GetStateSaveFilename()));
		menu = MenuMgr.GetInstance();
		Assert.Equal(new[] { "CONTINUE", "Load game", "New game", "Options", "Credits", "Quit" }, Items(menu).ToArray());

		// Load game lists the profile's saves, newest first; picking one loads it in the game scene.
		ClickItem(menu, "Load game");
		EngineHost.Run(1f);
		Assert.Equal(MenuMgr.SubmenuIndex.AndroidLoadScreen, menu.isSubmenuOpen);
		// Two saves are listed: the chapter start and the quicksave, which is found by the start
		// of its label because the rest of that label varies.
		Assert.Equal(2, menu.ui_AndroidLoadList.childCount);
		var labels = new List<string>();
		foreach (Transform item in menu.ui_AndroidLoadList)
			labels.Add(item.GetComponentInChildren<Text>().text);
		Assert.Contains("Save 1 - Healthy Eating (chapter start)", labels);
		Transform quick = menu.ui_AndroidLoadList.GetChild(labels.FindIndex(l => l.StartsWith("Save 1 - Healthy Eating 20")));
		quick.GetComponent<uiSaveItem>().Activate();
		// Loading the quicksave restores the door as it was saved, inactive.
		EngineHost.Step(8);
		Assert.Equal("1_game", SceneManager.GetActiveScene().name);
		Assert.False(Door().activeSelf);
		Assert.False(menu.isMenuOpen);

		// Quit asks first; the answer quits the application.
		Press(KeyCode.Escape);
		ClickItem(menu, "QUIT");
		// QUIT opens the confirmation page without quitting; only QuitGame sets QuitRequested.
		Assert.Equal(MenuMgr.SubmenuIndex.QuitMenu, menu.isSubmenuOpen);
		Assert.False(EngineHost.QuitRequested);
		menu.QuitGame();
		Assert.True(EngineHost.QuitRequested);
		NpcScene.NoErrors(errors);
	}
}
