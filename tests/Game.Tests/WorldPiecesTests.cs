/*
 * Builds small scenes in EngineHost.Build and drives the game's world components through triggers,
 * options and frames, asserting what shows: sprite alphas, active objects, chosen sprites, playing
 * clips and rotations. World sets up what all tests share: localization, HUD, input, a disabled
 * menu manager, a camera carrying the night lighting, the day-night manager, a system message
 * Text, an sfx audio manager with named sound sets, and the player. Trigger adds a component to an
 * inactive object and sets its fields before activation, so its wake-up code sees the final
 * values. Each test ends with NpcScene.NoErrors over the collected errors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ScenePieces;
using static WorldTests;

/// <summary>
/// Issue 12, the smaller pieces of the world: what follows the night, the day and season triggers,
/// items and crosses held to their state, the level ends, the sound pieces and the animation
/// triggers, in a level joined as the game's scene joins them.
/// </summary>
[Collection("World")]
public class WorldPiecesTests : WorldTest
{
	Movement player;
	RTT_NightMgr night;
	/// <summary>
	/// The sfx audio manager whose sources Playing reads.
	/// </summary>
	AudioMgr audio;
	Text systemText;
	/// <summary>
	/// Errors gathered through NpcScene.Errors and checked by NoErrors at the end of each test.
	/// </summary>
	readonly List<string> errors = NpcScene.Errors();

	/// <summary>
	/// A mono clip at 44100 samples per second; 0.5 s gives 22050 samples. It is a real AudioClip,
	/// so isPlaying and clip names can be checked on it.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

	/// <summary>
	/// A 4 by 4 sprite whose name lets tests tell which frame a renderer shows.
	/// </summary>
	static Sprite Frame(string name)
	{
		Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		s.name = name;
		return s;
	}

	/// <summary>The camera with the night lighting, the managers, the sound sets, the options and the player.</summary>
	void World(Vector3 playerAt, params string[] sounds)
	{
		NpcScene.Localization();
		NpcScene.Hud();
		NpcScene.Input();
		Make("Analytics", Vector3.zero, typeof(GoogleAnalyticsMgr));
		// MenuMgr is present but disabled, so it does not update on its own, while SetOption can
		// still call ReloadOptionsData on it.
		Make("MenuMgr", Vector3.zero, typeof(MenuMgr)).GetComponent<MenuMgr>().enabled = false;
		GameObject cam = Make("Main Camera", new Vector3(0f, 0f, -10f), typeof(Camera));
		// Tagged MainCamera so that lookups of the main camera find it.
		cam.tag = "MainCamera";
		night = cam.AddComponent<RTT_NightMgr>();
		Make("Daynight", Vector3.zero, typeof(DaynightMgr)).GetComponent<DaynightMgr>().nightLightmappingMgr = night;
		systemText = Make("System", Vector3.zero, typeof(Text)).GetComponent<Text>();
		UnityEngine.Object.FindObjectOfType<MessageMgr>().msgHostSystem = systemText;
		audio = Make("Audio", Vector3.zero, typeof(AudioMgr)).GetComponent<AudioMgr>();
		audio.type = AudioMgr.VolumeType.Sfx;
		audio.maxSimulAudio = 4;
		// Each named sound gets a set with a 0.5 s modern clip and a 0.5 s old clip, both carrying
		// that name, which Playing reports.
		audio.audioSets = Array.ConvertAll(sounds, n => new AudioMgr.AudioSet { setName = n, modern = Clip(n, 0.5f), old = Clip(n, 0.5f) });
		player = NpcScene.Player(playerAt);
	}

	/// <summary>An object holding one piece, its fields set before it wakes.</summary>
	static GameObject Trigger<T>(string name, Action<T> set, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		// Made inactive first so that Awake and OnEnable wait until set has filled the fields;
		// with active false the object stays asleep until the test switches it on.
		go.SetActive(false);
		set(go.AddComponent<T>());
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Writes the option to PlayerPrefs and has the menu manager reload its options, so components
	/// that read them see the change.
	/// </summary>
	static void SetOption(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		MenuMgr.GetInstance().ReloadOptionsData();
	}

	[Fact]
	public void TheNightDimsTheFlashlightLightsTheLampsSwapsTheWindowsAndTheRetroOptionsTakeTheirShare()
	{
		Flashlight_Controller torch = null;
		NightFaderSys fader = null;
		SpriteRenderer fog = null, window = null, lamp = null, sunbeam = null, moon = null;
		RetroPostProcess crt = null;
		GameObject dusk = null, dawn = null, thicken = null, settle = null, spell = null;
		Sprite dayPane = Frame("pane_day"), nightPane = Frame("pane_night");
		EngineHost.Build(() =>
		{
			World(Vector3.zero);
			WorldTests.Bag(player, false);
			torch = player.gameObject.AddComponent<Flashlight_Controller>();
			torch.flashlightObj = Child("Beam", player.gameObject, Vector3.zero, typeof(SpriteRenderer));
			torch.flashlightDayObj = Child("DayBeam", player.gameObject, Vector3.zero, typeof(SpriteRenderer));
			torch.flashlightDayObj.SetActive(false);
			// the night's veil: its density dims the beam, and the fog shows the rest of it
			fog = Make("Fog", Vector3.zero, typeof(SpriteRenderer), typeof(NightFaderSys), typeof(SprAlphaFromNightlevelSys)).GetComponent<SpriteRenderer>();
			fog.GetComponent<SprAlphaFromNightlevelSys>().flip = true;
			fader = fog.GetComponent<NightFaderSys>();
			// Density 0.25 at night: the test expects the beam's alpha to equal the density and
			// the flipped fog to show 1 − 0.25 = 0.75.
			fader.currentNightDensity = 0.25f;
			// Adds 0.25 each time it fires: fired twice, the density goes from 0.25 to 0.75, which
			// puts the beam at 0.75 and the fog at 0.25.
			thicken = Trigger<Trigger_FadeNightDensity>("Thicken", t => { t.amount = 0.25f; t.fadeSys = fader; });
			// With relative false, the density is set to 0.4 outright rather than changed by it.
			settle = Trigger<Trigger_FadeNightDensity>("Settle", t => { t.relative = false; t.amount = 0.4f; t.fadeSys = fader; });
			window = Make("Window", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			window.sprite = dayPane;
			window.gameObject.AddComponent<SetSpriteBasedOnNight>().nightSpr = nightPane;
			lamp = Make("Lamp", Vector3.zero, typeof(SpriteRenderer), typeof(RendererDisableDayNight)).GetComponent<SpriteRenderer>();
			// Allowed by day only; the lamp, left at its defaults, is expected on at night and off
			// by day, and the sunbeam the other way round.
			sunbeam = Trigger<RendererDisableDayNight>("Sunbeam", r => { r.allowNight = false; r.allowDay = true; }).AddComponent<SpriteRenderer>();
			moon = Make("MoonGlow", Vector3.zero, typeof(SpriteRenderer), typeof(DisableSprRenIfRetroNight)).GetComponent<SpriteRenderer>();
			crt = night.gameObject.AddComponent<RetroPostProcess>();
			crt.set_scanlinesScale = crt.set_scanlinesAlpha = crt.set_noiseScale = crt.set_noiseStrength = new[] { 0.5f };
			crt.set_colorOffsets = crt.set_colorSpeeds = new[] { Vector3.one };
			dusk = Trigger<Trigger_SetDayColor>("Dusk", t => t.dayState = DaynightMgr.DayState.Night);
			dawn = Trigger<Trigger_SetDayColor>("Dawn", t => t.dayState = DaynightMgr.DayState.Day);
			spell = Trigger<ForceDayState>("NightSpell", f => f.state = DaynightMgr.DayState.Night, false);
		});
		Inventory.GetInstance().AddItem(typeof(inv_item_ChargedFlashlight));
		// Both retro options start off, so the first checks see the plain night.
		SetOption("set_retro_night", 0);
		SetOption("set_retro_crt", 0);
		TriggerHandler.FireTrigger(dusk);
		EngineHost.Step(2);

		// by night the beam is as dim as the night is thick, and the fog shows the rest
		Assert.True(torch.flashlightObj.activeSelf);
		Assert.Equal(0.25f, torch.flashlightObj.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(0.75f, fog.color.a);
		TriggerHandler.FireTrigger(thicken);
		TriggerHandler.FireTrigger(thicken);
		// One frame lets the fader apply the new density.
		EngineHost.Frame();
		Assert.Equal(0.75f, torch.flashlightObj.GetComponent<SpriteRenderer>().color.a);
		// Compared to four decimals, since 1 − 0.75 comes from float arithmetic.
		Assert.Equal(0.25f, fog.color.a, 4);
		TriggerHandler.FireTrigger(settle);
		EngineHost.Frame();
		Assert.Equal(0.4f, torch.flashlightObj.GetComponent<SpriteRenderer>().color.a);
		Assert.Same(nightPane, window.sprite);
		Assert.True(lamp.enabled);
		Assert.False(sunbeam.enabled);
		Assert.True(moon.enabled);
		// The CRT effect stays off while its option is 0.
		Assert.False(crt.isEnabled);

		// the opaque retro night hides the glow; a CRT setting turns the effect on
		SetOption("set_retro_night", 1);
		SetOption("set_retro_crt", 1);
		EngineHost.Frame();
		// With both options at 1, the glow's renderer is turned off and the CRT effect on, after a
		// single frame.
		Assert.False(moon.enabled);
		Assert.True(crt.isEnabled);

		// the veil lifted, the beam is whole again
		fader.enabled = false;
		// Disabling the fader puts the beam back at full alpha at once, with no frame run.
		Assert.Equal(1f, torch.flashlightObj.GetComponent<SpriteRenderer>().color.a);

		// by day the day beam takes over and the rest goes back
		TriggerHandler.FireTrigger(dawn);
		EngineHost.Step(2);
		// By day the night lighting is off, and the day beam shows in place of the night beam.
		Assert.False(night.IsEnabled);
		Assert.True(torch.flashlightDayObj.activeSelf);
		Assert.Same(dayPane, window.sprite);
		Assert.False(lamp.enabled);
		Assert.True(sunbeam.enabled);

		// a spell of forced night holds against the dawn
		spell.SetActive(true);
		EngineHost.Step(2);
		TriggerHandler.FireTrigger(dawn);
		EngineHost.Step(2);
		Assert.True(night.IsEnabled);
		Assert.True(lamp.enabled);
		Assert.Same(nightPane, window.sprite);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void TheDayTriggerSwapsTheFirstDaysPlacesAlsoThoseNotShownAndTheSeasonTriggerRemembersTheOldSeason()
	{
		GameObject firstDay = null, laterDay = null, porchFirst = null, porchLater = null, nextDay = null, winter = null, back = null;
		GameObject hell = null, lawn = null, snow = null;
		EngineHost.Build(() =>
		{
			World(Vector3.zero);
			GameObject garden = Make("Garden", Vector3.zero, typeof(ch5_ObjectSwap));
			firstDay = Child("Flowers", garden, Vector3.zero);
			laterDay = Child("Grave", garden, Vector3.zero);
			garden.GetComponent<ch5_ObjectSwap>().firstDayObjects = new[] { firstDay };
			garden.GetComponent<ch5_ObjectSwap>().laterDayObjects = new[] { laterDay };
			// the porch is in a room not shown now
			porchFirst = Make("Chair", Vector3.zero);
			porchLater = Make("Ladder", Vector3.zero);
			// The porch swap is created inactive and its two objects are made its children, so
			// they are not shown when the day changes.
			GameObject porch = Trigger<ch5_ObjectSwap>("Porch", o => { o.firstDayObjects = new[] { porchFirst }; o.laterDayObjects = new[] { porchLater }; }, false);
			porchFirst.transform.SetParent(porch.transform);
			porchLater.transform.SetParent(porch.transform);
			nextDay = Trigger<Trigger_SetDayBool>("NextDay", t => t.isFirstDay = false);
			lawn = Make("Lawn", Vector3.zero, typeof(EnvironmentSeasonSys));
			snow = Make("Snow", Vector3.zero, typeof(EnvironmentSeasonSys));
			snow.GetComponent<EnvironmentSeasonSys>().objectSeason = EnvironmentSeasonSys.Season.Winter;
			snow.SetActive(false);
			back = Trigger<Trigger_SetSeason>("Thaw", t => t.setSeason = EnvironmentSeasonSys.Season.Normal);
			winter = Trigger<Trigger_SetSeason>("Frost", t => t.setSeason = EnvironmentSeasonSys.Season.Winter);
			hell = Trigger<Trigger_SetSeason>("Hellfire", t => { t.setSeason = EnvironmentSeasonSys.Season.Hell; t.returnCache = back.GetComponent<Trigger_SetSeason>(); });
		});
		EngineHost.Step(2);
		// On the first day the first-day object shows and the later one is hidden.
		Assert.True(firstDay.activeSelf);
		Assert.False(laterDay.activeSelf);

		TriggerHandler.FireTrigger(nextDay);
		EngineHost.Frame();
		Assert.False(firstDay.activeSelf);
		Assert.True(laterDay.activeSelf);
		// The porch, switched on only after the day changed, already shows its later-day object,
		// so the swap also applies to a container that was inactive when the trigger fired.
		porchFirst.transform.parent.gameObject.SetActive(true);
		Assert.False(porchFirst.activeSelf);
		Assert.True(porchLater.activeSelf);

		// the frost covers the lawn, the hellfire both, and the thaw brings back the season shown
		// before the hellfire
		TriggerHandler.FireTrigger(winter);
		// Frost: the lawn, left at the default season, goes off and the winter snow comes on, with
		// no frame run.
		Assert.False(lawn.activeSelf);
		Assert.True(snow.activeSelf);
		// The hellfire hides the snow as well, since neither object belongs to that season.
		TriggerHandler.FireTrigger(hell);
		Assert.False(snow.activeSelf);
		// The thaw is the hellfire's returnCache: although its own season is Normal, firing it
		// after the hellfire brings back Winter, the season shown before, so the lawn stays off
		// and the snow on.
		TriggerHandler.FireTrigger(back);
		Assert.False(lawn.activeSelf);
		Assert.True(snow.activeSelf);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void AnItemCheckedEveryFrameHidesOnceCarriedOutOfTheRoomShownAndACrossIsSetToItsOrientation()
	{
		GameObject rooms = null, items = null, vase = null, plate = null, turn = null, right = null;
		Trigger_RotateCross cross = null;
		EngineHost.Build(() =>
		{
			// The player starts at x = −2, inside the kitchen's range.
			World(new Vector3(-2f, 0f, 0f));
			rooms = Make("Rooms", Vector3.zero, typeof(StaticRoomBinding));
			GameObject floor = Child("Floor1", rooms, Vector3.zero);
			// Two rooms on Floor1 split along x: the kitchen covers −5 to 0 and the hall 0 to 5,
			// both from −5 to 5 in y.
			foreach (var (name, x0, x1) in new[] { ("Kitchen", -5f, 0f), ("Hall", 0f, 5f) })
				Child(name, floor, Vector3.zero, typeof(ActivationTrigger)).GetComponent<ActivationTrigger>().triggers =
					new[] { new ActivationTrigger.ActTrigger { min = new Vector3(x0, -5f, 0f), max = new Vector3(x1, 5f, 0f) } };
			items = Make("Items", Vector3.zero, typeof(IndependentActivatorMgr));
			GameObject kitchen = Child("Kitchen", Child("Floor1", items, Vector3.zero), Vector3.zero);
			// Only the vase has ForceIndActivatorCheck; the plate is the control that lacks it.
			vase = Child("Vase", kitchen, new Vector3(-3f, 0f, 0f), typeof(IndependentActivator), typeof(ForceIndActivatorCheck));
			plate = Child("Plate", kitchen, new Vector3(-3f, 1f, 0f), typeof(IndependentActivator));
			vase.GetComponent<IndependentActivator>().includeInAllSetups = true;
			plate.GetComponent<IndependentActivator>().includeInAllSetups = true;
			StaticRoomBinding binding = rooms.GetComponent<StaticRoomBinding>();
			binding.activateByObject = player.transform;
			GameObject env = Make("Environment", Vector3.zero);
			Child("Floor1", Child("House", env, Vector3.zero), Vector3.zero);
			binding.dynamicEnvContainer = env.transform;
			Child("Setup011", Make("Setups", Vector3.zero, typeof(SetupManager)), Vector3.zero);
			binding.persistentItemsContainer = items.GetComponent<IndependentActivatorMgr>();
			Make("Journal", Vector3.zero, typeof(JournalMgr)).GetComponent<JournalMgr>().stats = new JournalMgr.Statistics();
			cross = Make("Cross", new Vector3(2f, 1f, 0f), typeof(Trigger_RotateCross)).GetComponent<Trigger_RotateCross>();
			turn = Trigger<Trigger_SetCrossOrientation>("Wind", t => { t.target = cross; t.isUpright = false; });
			right = Trigger<Trigger_SetCrossOrientation>("Priest", t => t.target = cross);
		});
		// After ChangeFloor and two frames both items, placed in the kitchen where the player
		// stands, are shown.
		rooms.GetComponent<StaticRoomBinding>().ChangeFloor("Floor1");
		EngineHost.Step(2);
		Assert.True(vase.activeSelf);
		Assert.True(plate.activeSelf);

		// both carried into the hall: the vase is hidden at once, the plate only at the next room change
		vase.transform.position = plate.transform.position = new Vector3(3f, 0f, 0f);
		EngineHost.Step(2);
		Assert.False(vase.activeSelf);
		Assert.True(plate.activeSelf);

		// the wind turns the cross over in a quarter second, the priest sets it upright again
		TriggerHandler.FireTrigger(turn);
		// Runs for 0.3 s, a little past the turn, so the angle has settled at 180 degrees;
		// compared to three decimals since Euler angles come back as floats.
		EngineHost.Run(0.3f);
		Assert.False(cross.isUpright);
		Assert.Equal(180f, cross.transform.localEulerAngles.z, 3);
		// This trigger leaves isUpright at its default, which the test expects to stand the cross
		// upright at 0 degrees.
		TriggerHandler.FireTrigger(right);
		EngineHost.Run(0.3f);
		Assert.True(cross.isUpright);
		Assert.Equal(0f, cross.transform.localEulerAngles.z, 3);
		NpcScene.NoErrors(errors);
	}

	/// <summary>
	/// An item use area that accepts one item, named by type, and fires the given end trigger once
	/// that item is placed.
	/// </summary>
	static ItemTrigger_PlaceItem Place(string name, string item, GameObject end)
	{
		GameObject go = Make(name, Vector3.zero, typeof(ItemUseArea), typeof(ItemTrigger_PlaceItem));
		go.GetComponent<ItemUseArea>().allowedItem = item;
		go.GetComponent<ItemTrigger_PlaceItem>().triggerOnPlace = end;
		return go.GetComponent<ItemTrigger_PlaceItem>();
	}

	/// <summary>
	/// Names of the clips playing on the audio manager's sources, for membership checks.
	/// </summary>
	string[] Playing() => Array.ConvertAll(Array.FindAll(audio.AudioSourcesArray, a => a.isPlaying), a => a.clip.name);

	[Fact]
	public void TheSeventhEndsOnlyOnceBothThingsArePlacedItsSetupFiresItsTriggerAndTheTenthShowsTheCorpseAndTakesTheDagger()
	{
		SetupManager setups = null;
		Inventory inv = null;
		ItemTrigger_PlaceItem shrine = null, altar = null;
		GameObject corpse = null, police = null, end10 = null;
		EngineHost.Build(() =>
		{
			World(Vector3.zero, "bell", "item_use_correct");
			inv = WorldTests.Bag(player, false);
			night.gameObject.AddComponent<CameraFollowing>().target = player.transform;
			setups = Make("Setups", Vector3.zero, typeof(SetupManager)).GetComponent<SetupManager>();
			// Setup007 is the setup at the start; Setup008, added below, is inactive and fires the
			// bell when it is switched on.
			Child("Setup007", setups.gameObject, Vector3.zero);
			// the morning bell rings as the next chapter starts
			GameObject bell = Trigger<Trigger_PlaySound>("Bell", t => t.soundName = "bell");
			Trigger<SetupActivation_FireTrigger>("Setup008", f => f.target = bell, false).transform.SetParent(setups.transform);
			GameObject end7 = Make("EndLevel007", Vector3.zero, typeof(Trigger_EndLevel007));
			shrine = Place("Shrine", "inv_item_Ratpoison", end7);
			altar = Place("Altar", "inv_item_LoadedGun", end7);
			end7.GetComponent<Trigger_EndLevel007>().placeItem1 = shrine;
			end7.GetComponent<Trigger_EndLevel007>().placeItem2 = altar;
			corpse = Trigger<SpriteRenderer>("Corpse", c => { }, false);
			police = Trigger<SpriteRenderer>("Police", c => { }, false);
			// A sequence with one step that activates the police object; it neither starts on
			// Start nor allows skipping.
			AnimationSequencerSys seq = Trigger<AnimationSequencerSys>("Arrest", q => { q.startOnStart = q.allowSkipping = false; q.sequence = new[] {
				new AnimationSequencerSys.SeqItem { itemType = AnimationSequencerSys.SeqItem.ItmType.Activate, triggerTarget = police } }; }).GetComponent<AnimationSequencerSys>();
			end10 = Trigger<Trigger_EndLevel010>("EndLevel010", t => { t.corpseObject = corpse; t.aniSeq = seq; });
		});
		inv.AddItem(typeof(inv_item_Ratpoison));
		inv.AddItem(typeof(inv_item_LoadedGun));
		EngineHost.Step(2);
		Assert.Equal("Setup007", setups.currentSetup);

		// Placing only the poison takes it from the inventory, but the setup stays Setup007 and no
		// bell plays, since the end trigger needs both placeItem1 and placeItem2.
		shrine.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Step(2);
		Assert.True(shrine.hasPlaced);
		Assert.False(inv.HasItem(typeof(inv_item_Ratpoison)));
		Assert.Equal("Setup007", setups.currentSetup);
		Assert.DoesNotContain("bell", Playing());

		// With the gun placed too, the end moves the setup to Setup008, whose activation rings the
		// bell.
		altar.GetComponent<ItemUseArea>().TriggerItemUse();
		EngineHost.Step(2);
		Assert.Equal("Setup008", setups.currentSetup);
		Assert.True(setups.transform.Find("Setup008").gameObject.activeSelf);
		Assert.Contains("bell", Playing());

		// the tenth's end: without the dagger nothing is said, with it the dagger is taken
		TriggerHandler.FireTrigger(end10);
		// 0.2 s lets the corpse show and the sequence activate the police; without a dagger no
		// ID2405 message appears.
		EngineHost.Run(0.2f);
		Assert.True(corpse.activeSelf);
		Assert.True(police.activeSelf);
		Assert.DoesNotContain(LocalizationSys.GetWithKey("ID2405"), systemText.text);
		inv.AddItem(typeof(inv_item_Dagger));
		// Fired again with the dagger in the bag, it takes the dagger and shows that message.
		TriggerHandler.FireTrigger(end10);
		EngineHost.Run(0.2f);
		Assert.False(inv.HasItem(typeof(inv_item_Dagger)));
		Assert.Contains(LocalizationSys.GetWithKey("ID2405"), systemText.text);
		NpcScene.NoErrors(errors);
	}

	[Fact]
	public void TheRadioPlaysByDayCricketsChirpNowAndThenAmbienceFadesInAndFollowsTheSoundOptionAndATriggerSoundWaitsForItsNpc()
	{
		GameObject radio = null, door = null, knock = null;
		AudioSource ambience = null, wind = null;
		Route maid = null;
		AudioClip song = Clip("radio song", 60f);
		EngineHost.Build(() =>
		{
			World(Vector3.zero, "cricket", "door", "knock");
			radio = Trigger<RadioMusic>("Radio", r => r.musicTrack = song, false);
			// min and max both 1 s give a fixed one-second delay between chirps.
			Trigger<RandomDelaySound>("Crickets", c => { c.soundName = "cricket"; c.minTime = c.maxTime = 1f; });
			ambience = Make("Ambience", Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
			ambience.clip = Clip("rain", 30f);
			ambience.loop = true;
			// Set to 0.5 here; with the sfx volume system on it, the test expects 0.4 after two
			// frames.
			ambience.volume = 0.5f;
			ambience.gameObject.AddComponent<AudioVolumeSys>().type = AudioVolumeSys.VolumeType.Sfx;
			// The wind starts at volume 0 and fades in through AudioFadeIn.
			wind = Make("Wind", Vector3.zero, typeof(AudioSource), typeof(AudioFadeIn)).GetComponent<AudioSource>();
			wind.volume = 0f;
			door = Trigger<Trigger_PlaySound>("Door", t => t.soundName = "door");
			maid = Make("Maid", new Vector3(3f, 0f, 0f), typeof(Route)).GetComponent<Route>();
			maid.currentFloor = Make("Upstairs", Vector3.zero);
			maid.currentFloor.SetActive(false);
			// The knock is linked to an NPC whose floor is inactive, so it stays silent until that
			// floor is shown.
			knock = Trigger<Trigger_PlaySound>("Knock", t => { t.soundName = "knock"; t.linkToNPC = maid; });
		});
		// By day, switching the radio on gives its song to the in-game music, which then plays.
		DaynightMgr.GetInstance().SetDayState(DaynightMgr.DayState.Day);
		EngineHost.Step(2);
		radio.SetActive(true);
		EngineHost.Step(2);
		Assert.Same(song, InGameMusicSys.GetInstance().CurrentAudioClip);
		Assert.True(InGameMusicSys.GetInstance().MusicAudioSource.isPlaying);
		Assert.True(ambience.isPlaying);
		Assert.Equal(0.4f, ambience.volume, 4);

		// at night the radio stays off when switched on again
		radio.SetActive(false);
		EngineHost.Step(2);
		// Switching the radio off clears the music clip.
		Assert.Null(InGameMusicSys.GetInstance().CurrentAudioClip);
		DaynightMgr.GetInstance().SetDayState(DaynightMgr.DayState.Night);
		radio.SetActive(true);
		EngineHost.Step(2);
		// At night switching it on again leaves the music empty.
		Assert.Null(InGameMusicSys.GetInstance().CurrentAudioClip);

		EngineHost.Run(1f);
		// After 1 s the first chirp plays and the wind has faded in to between 0.3 and 0.4.
		Assert.Contains("cricket", Playing());
		Assert.InRange(wind.volume, 0.3f, 0.4f);
		// At 1.55 s the 0.5 s chirp has ended; the test expects the next one playing again by 2.05
		// s.
		EngineHost.Run(0.55f);
		Assert.DoesNotContain("cricket", Playing());
		EngineHost.Run(0.5f);
		Assert.Contains("cricket", Playing());

		TriggerHandler.FireTrigger(door);
		TriggerHandler.FireTrigger(knock);
		Assert.Contains("door", Playing());
		// The door sound plays at once; the knock does not while the NPC's floor is hidden.
		Assert.DoesNotContain("knock", Playing());
		maid.currentFloor.SetActive(true);
		TriggerHandler.FireTrigger(knock);
		Assert.Contains("knock", Playing());

		// sound off: the ambience stops within a second, and starts again once sound is back
		PlayerPrefs.SetInt("set_enable_sound", 0);
		// Sound off through PlayerPrefs alone, with no reload call; the ambience is expected to
		// stop within a second and start again within a second once sound is back.
		EngineHost.Run(1f);
		Assert.False(ambience.isPlaying);
		PlayerPrefs.SetInt("set_enable_sound", 1);
		EngineHost.Run(1f);
		Assert.True(ambience.isPlaying);

		// where no day and night is kept, the radio plays
		UnityEngine.Object.Destroy(DaynightMgr.GetInstance().gameObject);
		// Destroy takes effect at the end of the frame; the steps before the radio is switched on
		// again let the manager go first.
		radio.SetActive(false);
		EngineHost.Step(2);
		radio.SetActive(true);
		EngineHost.Step(2);
		Assert.Same(song, InGameMusicSys.GetInstance().CurrentAudioClip);
		NpcScene.NoErrors(errors);
	}

	/// <summary>
	/// An animation database with one three-frame clip per key, its frames named key0 to key2 and
	/// frameTime 10; the door test expects the second frame after 0.15 s.
	/// </summary>
	static AnimationDatabase Clips(params string[] keys)
	{
		AnimationDatabase db = ScriptableObject.CreateInstance<AnimationDatabase>();
		foreach (string key in keys)
		{
			AnimationDBclip clip = ScriptableObject.CreateInstance<AnimationDBclip>();
			clip.spriteList = new List<Sprite> { Frame(key + "0"), Frame(key + "1"), Frame(key + "2") };
			clip.frameTime = 10f;
			db.animationClips.Add(new AnimationDatabase.AnimationKeyPair { key = key, clip = clip });
		}
		return db;
	}

	/// <summary>
	/// The renderer and animation system sit on a child named Look at the body's position, with the
	/// body as triggerHost; tests find that child by name.
	/// </summary>
	static AnimationSystem Look(GameObject body, params string[] keys)
	{
		AnimationSystem look = Child("Look", body, body.transform.position, typeof(SpriteRenderer), typeof(AnimationSystem)).GetComponent<AnimationSystem>();
		look.animationDB = Clips(keys);
		look.triggerHost = body;
		return look;
	}

	/// <summary>
	/// Built inactive so that the route, its floor, the look and the animation manager are all in
	/// place before any of them wakes; tests add more and then activate it.
	/// </summary>
	static GameObject Npc(string name, Vector3 position, params string[] keys)
	{
		GameObject npc = Make(name, position);
		npc.SetActive(false);
		npc.AddComponent<Route>().currentFloor = Make(name + "'s floor", Vector3.zero);
		Look(npc, keys);
		npc.AddComponent<NpcAnimationMgr>();
		return npc;
	}

	/// <summary>The clip shown, by the name of its frame.</summary>
	static string Shows(GameObject body) => Showing(body).TrimEnd('0', '1', '2');

	/// <summary>
	/// The sprite name on the first SpriteRenderer under the body, e.g. "open1"; Shows trims the
	/// trailing frame digits to give the clip key.
	/// </summary>
	static string Showing(GameObject body) => body.GetComponentInChildren<SpriteRenderer>().sprite.name;

	[Fact]
	public void AnimationTriggersSetTheClipsOfNpcsAndThePlayerAndTheClipsMoveTheSpriteAndTheTargetMarker()
	{
		GameObject susan = null, gene = null, mower = null, door = null, mowing = null, sit = null, stand = null, open = null, face = null, die = null;
		GameObject marker = null;
		AudioClip jamSong = Clip("jam song", 60f);
		EngineHost.Build(() =>
		{
			World(Vector3.zero);
			TargetingMgr targeting = Make("Targeting", Vector3.zero, typeof(TargetingMgr)).GetComponent<TargetingMgr>();
			// The targeting marker, whose position the sitting offsets are checked against.
			marker = targeting.targetMarker = Make("Marker", Vector3.zero);
			Look(player.gameObject, "left", "up", "right", "down", "death");
			player.gameObject.AddComponent<avatarAnimationMgr>().overrideAnimation = string.Empty;
			susan = Npc("Susan", new Vector3(1f, 0f, 0f), "staticLeft", "staticRight", "left", "right", "up", "down", "lawn_staticRight", "sit");
			// sitting, she sinks half a unit and her marker rises over her head
			susan.transform.Find("Look").gameObject.AddComponent<AnimationBasedOffset>().animationList = new[] { new AnimationBasedOffset.DataSet { animationName = "sit", localPos = new Vector3(0f, -0.5f, 0f) } };
			AnimationBasedTargetOffset lift = susan.AddComponent<AnimationBasedTargetOffset>();
			lift.aniName = "sit";
			lift.offset = new Vector3(0f, 1f, 0f);
			// she mows the lawn until the mower is seen laid down
			mower = Trigger<SpriteRenderer>("LaidMower", m => { }, false);
			susan.AddComponent<LawnmowerHack>().laidMower = mower;
			susan.GetComponent<LawnmowerHack>().animan = susan.GetComponent<NpcAnimationMgr>();
			susan.SetActive(true);
			gene = Npc("Gene", new Vector3(-4f, 0f, 0f), "staticLeft", "staticRight", "jam");
			JamAnimationOverrideSys jam = gene.AddComponent<JamAnimationOverrideSys>();
			jam.jamMusicClip = jamSong;
			jam.jammingRoute = gene.GetComponent<Route>().waypointsContainer = Make("JamSpot", Vector3.zero, typeof(WaypointData)).GetComponent<WaypointData>();
			gene.SetActive(true);
			door = Look(Make("Door", Vector3.zero), "open").transform.parent.gameObject;
			mowing = Trigger<Trigger_SetAnimationPrefix>("Mowing", t => { t.newPrefix = "lawn"; t.targetAniMgr = susan.GetComponent<NpcAnimationMgr>(); });
			sit = Trigger<Trigger_SetAnimationOverride>("Sit", t => { t.overrideAnim = "sit"; t.targetAniMgr = susan.GetComponent<NpcAnimationMgr>(); });
			stand = Trigger<Trigger_SetAnimationOverride>("Stand", t => { t.overrideAnim = string.Empty; t.targetAniMgr = susan.GetComponent<NpcAnimationMgr>(); });
			open = Trigger<Trigger_PlayAnimation>("OpenDoor", t => { t.animationName = "open"; t.target = door.transform.Find("Look").gameObject; });
			face = Trigger<Trigger_SetPlayerOrientation>("FaceLeft", t => t.dir = new Vector2(-1f, 0f));
			die = Make("Die", Vector3.zero, typeof(Trigger_SetPlayerAnimationOverride));
		});
		EngineHost.Step(2);
		Assert.Equal("staticRight", Shows(susan));
		// At rest she shows her right-facing idle clip and the marker sits exactly on her.
		Assert.Equal(susan.transform.position, marker.transform.position);

		// The lawn prefix turns the clip into lawn_staticRight, and showing the laid mower then
		// drops the prefix.
		TriggerHandler.FireTrigger(mowing);
		EngineHost.Step(2);
		Assert.Equal("lawn_staticRight", Shows(susan));
		mower.SetActive(true);
		EngineHost.Step(2);
		Assert.Equal("staticRight", Shows(susan));

		// The sit override moves the Look child to (0, −0.5, 0) and lifts the marker to her
		// position plus (0, 1, 0); standing puts both back.
		TriggerHandler.FireTrigger(sit);
		EngineHost.Step(2);
		Assert.Equal("sit", Shows(susan));
		Assert.Equal(new Vector3(0f, -0.5f, 0f), susan.transform.Find("Look").localPosition);
		Assert.Equal(susan.transform.position + new Vector3(0f, 1f, 0f), marker.transform.position);
		TriggerHandler.FireTrigger(stand);
		EngineHost.Step(2);
		Assert.Equal("staticRight", Shows(susan));
		Assert.Equal(Vector3.zero, susan.transform.Find("Look").localPosition);
		Assert.Equal(susan.transform.position, marker.transform.position);

		// Gene jams on his spot while his song plays, and stops when it ends
		Assert.Equal("staticRight", Shows(gene));
		// With the jam song as default music he plays jam, and with no default music he goes back
		// to his idle clip.
		InGameMusicSys.GetInstance().SetDefaultMusic(jamSong, false);
		EngineHost.Step(2);
		Assert.Equal("jam", Shows(gene));
		InGameMusicSys.GetInstance().SetDefaultMusic(null, false);
		EngineHost.Step(2);
		Assert.Equal("staticRight", Shows(gene));

		// the door's opening starts over from its first frame each time it is triggered
		TriggerHandler.FireTrigger(open);
		// At 0.15 s the clip shows its second frame; firing again shows frame 0 at once, with no
		// frame run.
		EngineHost.Run(0.15f);
		Assert.Equal("open1", Showing(door));
		TriggerHandler.FireTrigger(open);
		Assert.Equal("open0", Showing(door));

		// the player turns to the left, and at the end plays his death
		TriggerHandler.FireTrigger(face);
		// The orientation trigger changes the frame at once, with no frame run.
		Assert.Equal("left0", Showing(player.gameObject));
		TriggerHandler.FireTrigger(die);
		EngineHost.Step(2);
		Assert.Equal("death", Shows(player.gameObject));

		// an NPC shown by an Animator alone ends its override at once, and walks on
		NpcAnimationMgr ann = Make("Ann", new Vector3(2f, 0f, 0f), typeof(Animator), typeof(NpcAnimationMgr)).GetComponent<NpcAnimationMgr>();
		// An NPC with only an Animator: the override played once ends at once through
		// ClearOverride, and after moving one unit in one frame the test expects the Animator's
		// xspeed to read 1.
		ann.PlayOverrideOnce("sit", ann.ClearOverride);
		EngineHost.Step(2);
		ann.transform.position += new Vector3(1f, 0f, 0f);
		EngineHost.Step(1);
		Assert.Equal(1f, ann.GetComponent<Animator>().GetFloat("xspeed"));
		NpcScene.NoErrors(errors);
	}
}
