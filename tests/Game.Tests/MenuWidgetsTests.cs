using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("World")]
public class MenuWidgetsTests : WorldTest
{
	static T UI<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent) go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static void Click(GameObject go)
	{
		ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
	}

	static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}

	[Fact]
	public void MenuSoundsFollowTheSelectionAndTheClicks()
	{
		var errors = NpcScene.Errors();
		PlayerPrefs.SetFloat("set_sound_volume", 0.5f);
		EventSystem ev = new GameObject("EventSystem").AddComponent<EventSystem>();
		AudioClip select = Clip("select"), activate = Clip("activate"), flagSound = Clip("flag");
		uiSoundSys sys = null;
		Button play = null, back = null;
		Selectable flag = null;
		EngineHost.Build(() => {
			sys = new GameObject("UISounds").AddComponent<uiSoundSys>();
			sys.selectionChangeSound = select;
			sys.itemActivationSound = activate;
			play = UI<Button>("Play", null);
			back = UI<Button>("Back", null);
			back.gameObject.AddComponent<uiOverrideSubmitAsChange>();
			flag = UI<Selectable>("Flag", null);
			flag.gameObject.AddComponent<uiOverrideSelectionSnd>().overrideClip = flagSound;
		});
		EngineHost.Step(1);

		// A new selection plays the selection sound, or the object's own.
		ev.SetSelectedGameObject(play.gameObject);
		EngineHost.Step(1);
		AudioSource src = sys.GetComponent<AudioSource>();
		Assert.Same(select, src.clip);
		Assert.True(src.isPlaying);
		Assert.Equal(0.5f, src.volume);
		EngineHost.Run(0.2f);
		ev.SetSelectedGameObject(flag.gameObject);
		EngineHost.Step(1);
		Assert.Same(flagSound, src.clip);

		// A click plays the activation sound at once; a button marked as a change plays the selection sound.
		Click(play.gameObject);
		Assert.Same(activate, src.clip);
		Assert.True(src.isPlaying);
		EngineHost.Run(0.2f);
		Click(back.gameObject);
		Assert.Same(select, src.clip);
		EngineHost.Run(0.2f);
		// With no volume stored, the options' default of 0.5.
		PlayerPrefs.DeleteKey("set_sound_volume");
		Click(play.gameObject);
		Assert.Equal(0.5f, src.volume);
		EngineHost.Run(0.2f);

		// Muted for a second, a new selection stays silent while clicks still sound; it sounds when the time is up.
		sys.CancelUIsoundsFor(1f);
		ev.SetSelectedGameObject(play.gameObject);
		EngineHost.Step(2);
		Assert.False(src.isPlaying);
		Click(back.gameObject);
		Assert.True(src.isPlaying);
		EngineHost.Run(1f);
		Assert.Same(select, src.clip);
		Assert.True(src.isPlaying);
		EngineHost.Run(0.2f);

		// With sound off in the options nothing plays.
		PlayerPrefs.SetInt("set_enable_sound", 0);
		Click(play.gameObject);
		ev.SetSelectedGameObject(flag.gameObject);
		EngineHost.Step(1);
		Assert.False(src.isPlaying);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void KeyLabelsShowTheBoundKeysAndFollowRebindingAndThePad()
	{
		var errors = NpcScene.Errors();
		MenuMgr menu = MenuOptionsInputTests.Menu(false);
		InputManager im = InputManager.GetInstance();
		Text useKey = null, hint = null;
		GameObject sign = null;
		Transform hud = UI<RectTransform>("HUD", null);
		EngineHost.Build(() => {
			useKey = UI<Text>("UseKey", null);
			useKey.gameObject.AddComponent<uiShowKeybind>().keybind = "Use";

			// A hint line with three key variables.
			uiLocLine line = UI<uiLocLine>("Hint", null);
			line.elements = new[] {
				new uiLocLine.Element { type = uiLocLine.Element.ElmType.Var },
				new uiLocLine.Element { type = uiLocLine.Element.ElmType.Direct, value = " / " },
				new uiLocLine.Element { type = uiLocLine.Element.ElmType.Var },
				new uiLocLine.Element { type = uiLocLine.Element.ElmType.Direct, value = " / " },
				new uiLocLine.Element { type = uiLocLine.Element.ElmType.Var } };
			hint = UI<Text>("Text", line.transform);
			line.gameObject.AddComponent<uiLocLineVariablesFromKeybinds>().keyNameList = new[] { "Use", "menu_select", "Dance" };

			// A sign in the world with a floating label made from its prefab.
			Transform prefabs = new GameObject("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
			GameObject pref = UI<Text>("HoverText", prefabs).gameObject;
			pref.AddComponent<HUDtrackingSys>().offset = new Vector3(0f, 1f, 0f);
			sign = new GameObject("Sign");
			sign.transform.position = new Vector3(4f, 2f, 0f);
			uiHoveringWorldText hover = sign.AddComponent<uiHoveringWorldText>();
			hover.uiHoverTextPref = pref;
			hover.uiParent = hud.gameObject;
			hover.text = "ID2399";
		});
		EngineHost.Step(2);
		Text label = hud.GetChild(0).GetComponent<Text>();
		Assert.Equal("E", useKey.text);
		Assert.Equal("E / Space / Undefined", hint.text);
		Assert.Equal("Press [E] to use things and talk to people.", label.text);
		Assert.Equal(new Vector3(4f, 3f, 0f), label.transform.position);

		// Rebound and applied: the floating label at once, the others within a second.
		im.GetButtonObject("Use").bcode[0] = KeyCode.F;
		menu.ApplyInputSettings();
		Assert.Equal("Press [F] to use things and talk to people.", label.text);
		EngineHost.Run(1.1f);
		Assert.Equal("F", useKey.text);
		Assert.Equal("F / Space / Undefined", hint.text);

		// Once the game reads a button from the pad, the pad's names.
		EngineHost.SetKey(KeyCode.JoystickButton2, true);
		EngineHost.Step(1);
		Assert.True(im.GetButtonDown("Use"));
		EngineHost.SetKey(KeyCode.JoystickButton2, false);
		EngineHost.Run(1.1f);
		Assert.Equal("X", useKey.text);
		Assert.Equal("X / A / Undefined", hint.text);

		// The label goes with its sign.
		sign.SetActive(false);
		EngineHost.Step(1);
		Assert.Equal(0, hud.childCount);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void WithAPadTheSelectionIsPlacedKeptPassedOnAndScrolledIntoView()
	{
		var errors = NpcScene.Errors();
		PlayerPrefs.SetInt("bluetooth_joypad", 1);
		EngineHost.SetJoystickNames("Pad");
		MenuOptionsInputTests.Menu(false);
		EngineHost.Step(1);
		Assert.True(MenuMgr.joypadEnabled);
		EventSystem ev = EventSystem.current;

		// A language page selects the language that is on when it opens, and the button that opened it when it closes.
		Button optionsButton = UI<Button>("OptionsButton", null);
		GameObject page = new GameObject("LanguagePage");
		page.SetActive(false);
		Transform languages = UI<ToggleGroup>("Languages", page.transform).transform;
		UI<Toggle>("English", languages);
		Toggle czech = UI<Toggle>("Czech", languages);
		czech.isOn = true;
		SetSelection ss = page.AddComponent<SetSelection>();
		ss.OnEnabeTarget = languages.gameObject;
		ss.OnDisableTarget = optionsButton.gameObject;
		ev.SetSelectedGameObject(optionsButton.gameObject);
		page.SetActive(true);
		Assert.Null(ev.currentSelectedGameObject);
		EngineHost.Step(1);
		Assert.Same(czech.gameObject, ev.currentSelectedGameObject);
		page.SetActive(false);
		Assert.Same(optionsButton.gameObject, ev.currentSelectedGameObject);

		// A lost selection comes back.
		new GameObject("Retain").AddComponent<uiRetainSelection>();
		EngineHost.Step(1);
		ev.SetSelectedGameObject(null);
		EngineHost.Step(1);
		Assert.Same(optionsButton.gameObject, ev.currentSelectedGameObject);

		// A gap passes the selection to Continue when it is there, else to the other of its two neighbours.
		Button cont = UI<Button>("Continue", null), newGame = UI<Button>("NewGame", null), options = UI<Button>("Options", null);
		cont.gameObject.SetActive(false);
		Selectable gap = UI<Selectable>("Gap", null);
		uiSelectionOverhopper hop = gap.gameObject.AddComponent<uiSelectionOverhopper>();
		hop.mainObj = cont;
		hop.altOne = newGame;
		hop.altTwo = options;
		ev.SetSelectedGameObject(gap.gameObject);
		EngineHost.Step(1);
		Assert.Same(options.gameObject, ev.currentSelectedGameObject);
		EngineHost.Step(1);
		ev.SetSelectedGameObject(gap.gameObject);
		EngineHost.Step(1);
		Assert.Same(newGame.gameObject, ev.currentSelectedGameObject);
		cont.gameObject.SetActive(true);
		ev.SetSelectedGameObject(gap.gameObject);
		EngineHost.Step(1);
		Assert.Same(cont.gameObject, ev.currentSelectedGameObject);

		// A list of four rows in a viewport two rows high scrolls to the selected row; its arrows show only where more is.
		ScrollRect scroll = UI<ScrollRect>("SaveList", null);
		RectTransform viewport = UI<RectTransform>("Viewport", scroll.transform);
		viewport.sizeDelta = new Vector2(100f, 200f);
		RectTransform content = UI<RectTransform>("Content", viewport);
		content.sizeDelta = new Vector2(100f, 400f);
		var rows = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			rows[i] = UI<Button>("Row" + i, content);
			rows[i].transform.localPosition = new Vector3(0f, -100f * i, 0f);
		}
		ScrollrectSelectionScroller scroller = scroll.gameObject.AddComponent<ScrollrectSelectionScroller>();
		scroller.scrollrect = scroll;
		scroller.viewport = viewport;
		scroller.container = content;
		uiHideScrollArrowsWhenNecessary arrows = scroll.gameObject.AddComponent<uiHideScrollArrowsWhenNecessary>();
		arrows.scrollableContent = scroll;
		arrows.upArrow = UI<Image>("Up", scroll.transform);
		arrows.downArrow = UI<Image>("Down", scroll.transform);
		ev.SetSelectedGameObject(arrows.upArrow.gameObject);
		EngineHost.Step(1);
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
		Assert.False(arrows.upArrow.enabled);
		Assert.True(arrows.downArrow.enabled);
		Assert.Same(arrows.downArrow.gameObject, ev.currentSelectedGameObject);

		ev.SetSelectedGameObject(rows[3].gameObject);
		EngineHost.Step(10);
		Assert.Equal(0f, scroll.verticalNormalizedPosition);
		Assert.True(arrows.upArrow.enabled);
		Assert.False(arrows.downArrow.enabled);
		ev.SetSelectedGameObject(rows[0].gameObject);
		EngineHost.Step(10);
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void OpenMenuButtonBrightnessPadAxesAndOverflowingText()
	{
		var errors = NpcScene.Errors();
		PlayerPrefs.SetFloat("set_brightness", 0.5f);
		PlayerPrefs.SetFloat("set_contrast", 1.5f);
		MenuMgr menu = MenuOptionsInputTests.Menu(false);

		// The HUD's menu button opens the menu.
		Button menuButton = UI<Button>("MenuButton", null);
		menuButton.onClick.AddListener(menuButton.gameObject.AddComponent<Button_OpenMenu>().OpenMenu);

		// The camera's post effect takes the applied brightness and contrast, unless told to keep its own.
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		BrightnessPostProcess bright = cam.gameObject.AddComponent<BrightnessPostProcess>();
		BrightnessPostProcess own = new GameObject("Preview").AddComponent<BrightnessPostProcess>();
		own.readSettingsFromMenuMgr = false;
		own.brightness = 0.25f;

		// On Android the menus move with the D-pad axes.
		EventSystem ev = EventSystem.current;
		StandaloneInputModule module = ev.gameObject.AddComponent<StandaloneInputModule>();
		vJoy_Workaround vjoy = ev.gameObject.AddComponent<vJoy_Workaround>();
		Button first = UI<Button>("First", null), second = UI<Button>("Second", null);
		first.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = second };

		// A title too tall for its box shrinks until it fits, and gets its size back for a new text.
		Text title = UI<Text>("Title", null);
		title.rectTransform.sizeDelta = new Vector2(100f, 40f);
		title.fontSize = 20;
		title.text = "A chapter name thirty letters.";
		title.gameObject.AddComponent<TextOverflow>();

		EngineHost.Step(1);
		Assert.False(menu.isMenuOpen);
		Click(menuButton.gameObject);
		Assert.True(menu.isMenuOpen);

		Assert.Equal(0.5f, bright.brightness, 4);
		Assert.Equal(1.5f, bright.contrast, 4);
		Assert.Equal(0.25f, own.brightness);
		Assert.Equal(1f, own.contrast);

		Assert.False(vjoy.enabled);
		Assert.Equal("AndroidMenuHorizontal", module.horizontalAxis);
		ev.SetSelectedGameObject(first.gameObject);
		EngineHost.SetAxis("Vertical", -1f);
		EngineHost.Step(1);
		Assert.Same(first.gameObject, ev.currentSelectedGameObject);
		EngineHost.SetAxis("Vertical", 0f);
		EngineHost.SetAxis("AndroidMenuVertical", -1f);
		EngineHost.Step(1);
		Assert.Same(second.gameObject, ev.currentSelectedGameObject);
		EngineHost.SetAxis("AndroidMenuVertical", 0f);

		EngineHost.Step(10);
		Assert.Equal(13, title.fontSize);
		title.text = "Epilogue";
		EngineHost.Step(2);
		Assert.Equal(20, title.fontSize);
		// A box lower than any line stops the shrinking at size 1.
		title.rectTransform.sizeDelta = new Vector2(100f, 0f);
		EngineHost.Step(25);
		Assert.Equal(1, title.fontSize);
		NpcScene.NoErrors(errors);
	}
}
