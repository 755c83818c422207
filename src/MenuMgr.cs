/*
 * Runs the pause menu and the main menu as one persistent singleton. It builds the top button
 * list, switches between submenu panels, and each frame handles ESC, tab switching and capture of
 * new key bindings. Options live in an OptionsDataContainer: Retrieve fills it from PlayerPrefs,
 * UI listeners edit it and mark it dirty, and Save then Apply write the values back and push them
 * to other systems, while discarding just re-reads the stored values. New game, loading and return
 * to the main menu go through scene loads, with pending work kept in fields and finished in
 * OnLevelWasLoaded. Static helpers detect TV and joypad hardware and read typed values from
 * Jump.pfManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake keeps only the first instance and destroys later copies. The survivor persists across
/// scene loads until cb_MainMenu, cb_Credits, cb_Gallery or DeleteAllPreferences destroy it.
/// </summary>
public class MenuMgr : Menu_Base {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at the object being
	/// destroyed, so GetInstance can return null before Awake or after destruction.
	/// </summary>
	private static MenuMgr instance;
 
	/// <summary>
	/// Setup name that OnLevelWasLoaded passes to SetupManager.ActivateSetup after the scene
	/// started by cb_NewGame has loaded.
	/// </summary>
	public string newGameSetup = "Setup001";

	public GameObject uiRoot;

	/// <summary>
	/// Reads and drives uiRoot's active state; without uiRoot it reports closed and the setter does
	/// nothing. Opening re-enables every top button because the submenu setter makes them
	/// non-interactable while a submenu is shown.
	/// </summary>
	public bool isMenuOpen
	{
		get
		{
			if(!uiRoot)
				return false;
			else
				return uiRoot.gameObject.activeSelf;
		}

		set
		{
			if(uiRoot)
			{
				uiRoot.SetActive(value);
				if(value)
				{
					for (int i = 0; i < uiMainButtonGroup.childCount; i++)
					{
						uiMainButtonGroup.GetChild(i).GetComponent<Button>().interactable = true;
					}
				}
			}
		}
	}



	//returns 0.. default language, 1.. czech, .. and so on.. see # indices in language files
	public static int getAndroidLanguage()
	{
		// Reads PlayerPrefs directly, so it works before any MenuMgr exists. The instance property
		// androidLanguage returns the in-memory choice instead, which can differ until the options
		// are saved.
		return PlayerPrefs.GetInt("android_language", 0);
	} 


	/// <summary>
	/// Cache for AndroidTV, where null means not yet detected. Awake fills it through the private
	/// setter, so the getter only runs detection itself when read before any MenuMgr has woken.
	/// </summary>
	private static bool? _androidTV = null;

	/// <summary>
	/// First treats device models with the checked prefix as TV. Otherwise it asks Android's UI
	/// mode service for the current mode type and compares it with
	/// Configuration.UI_MODE_TYPE_TELEVISION. Any exception thrown inside the Java bridge calls is
	/// swallowed and the result is false.
	/// </summary>
	private static bool IsAndroidTV()
	{
		if(SystemInfo.deviceModel.Substring(0, 3).ToUpper() == "AFT")
		{
			return true;
		}

		try
		{
			using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					AndroidJavaObject Context_UI_MODE_SERVICE = null;
					using (var class_Context = new AndroidJavaClass("android.content.Context"))
					{
						// UI_MODE_SERVICE is a static constant on Context; it is fetched as an
						// object so it can be passed straight to getSystemService.
						Context_UI_MODE_SERVICE = class_Context.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
					}

					using (AndroidJavaObject systemService = activity.Call<AndroidJavaObject>("getSystemService", Context_UI_MODE_SERVICE))
					{
						int currentModeType = systemService.Call<int>("getCurrentModeType");
						int Configuration_UI_MODE_TYPE_TELEVISION = new AndroidJavaClass("android.content.res.Configuration").GetStatic<int>("UI_MODE_TYPE_TELEVISION");

						if (Configuration_UI_MODE_TYPE_TELEVISION == currentModeType)
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}
			}
        }
        catch { }
		return false;
	}


	/// <summary>
	/// Detects once and logs the outcome; later reads return the cached value without touching the
	/// Java bridge.
	/// </summary>
	public static bool AndroidTV {
		get {
			if(_androidTV != null)
				return (bool)_androidTV;

			_androidTV = IsAndroidTV();
			if((bool)_androidTV)
				Debug.Log("This is an AndroidTV device");
			else
				Debug.Log("This is not AndroidTV device");
			return (bool)_androidTV;
		}

		private set 
		{
			_androidTV = value;
		}
	}

	/// <summary>
	/// Each check uppercases the device model, so matching ignores case: a model starting with
	/// either prefix, or containing the word, counts.
	/// </summary>
	public static bool KindleFire {
		get {
			if(SystemInfo.deviceModel.ToUpper().StartsWith("AFT"))
				return true;
			if(SystemInfo.deviceModel.ToUpper().StartsWith("KF"))
				return true;
			if(SystemInfo.deviceModel.ToUpper().Contains("AMAZON"))
				return true;
			return false;
		}
	}


	/// <summary>
	/// True when Unity reports any joystick name at all; the names themselves are not inspected.
	/// </summary>
	public static bool joypadDetected{
		get{
			string[] joypads = Input.GetJoystickNames();
			return joypads.Length > 0;
		}
	}

	/// <summary>
	/// TV devices always count as joypad-driven. Elsewhere a joystick must be reported and the
	/// bluetooth_joypad option must be on, and with no MenuMgr instance the result is false. Update
	/// uses this to decide whether a pending hotkey focus is pushed to the EventSystem.
	/// </summary>
	public static bool joypadEnabled{
		get{
			if(AndroidTV)
				return true;
			if(GetInstance())
				return joypadDetected && GetInstance().optionsData.btJoypad;
			return false;
		}
	}


	/// <summary>
	/// The set_* fields are what the UI edits, the applied_* copies are what Brightness and
	/// Contrast expose, and _dirty records unsaved edits. Retrieve loads, Save writes back and
	/// Apply pushes values to other systems; each of the three clears the dirty flag.
	/// </summary>
	public class OptionsDataContainer
	{
		//input
		bool _dirty; //there are some unsaved preferences

		//Display
		public bool set_fullscreen = true;

		/// <summary>
		/// Index into Screen.resolutions. Retrieve derives it from the current screen size rather
		/// than reading a stored preference.
		/// </summary>
		public int set_resolution_index = 0;

		/// <summary>
		/// Index into the localization language list; Save and Retrieve store it in PlayerPrefs as
		/// a language string.
		/// </summary>
		public int set_lang = 0;
		public int set_authLvlSounds = 0;
		/// <summary>
		/// Apply's analytics read 0 as fast, 1 as slow and 2 as superslow; Retrieve defaults a
		/// missing key to 1.
		/// </summary>
		public int set_retro_roomtransitions = 0;
		/// <summary>
		/// Apply's analytics read 0 as off, 1 as subtle and 2 as extreme; Retrieve defaults a
		/// missing key to 1.
		/// </summary>
		public int set_retro_crt = 0;
		/// <summary>
		/// 0 is reported as transparent and any other value as opaque; Retrieve defaults a missing
		/// key to 1.
		/// </summary>
		public int set_retro_night = 0;
		/// <summary>
		/// 0 is reported as smooth and any other value as clunky; Retrieve defaults a missing key
		/// to 0.
		/// </summary>
		public int set_retro_camera = 0;


		/// <summary>
		/// Read from and written to the UnitySelectMonitor key.
		/// </summary>
		public int set_currentDisplay = 0;

		public bool set_vsync = true;

		public float set_brightness = 0;	//0 = normal
		/// <summary>
		/// set_brightness follows the slider live, while applied_brightness only catches up on
		/// Retrieve, Save or Apply. So Brightness and previewBrightness can differ while the
		/// options are open.
		/// </summary>
		public float applied_brightness = 0;
		public float set_contrast = 1;		
		public float applied_contrast = 1;

		//Audio
		public bool set_enable_sound = true;
		public float set_sound_volume = 0.5f; //range 0-1

		public bool set_enable_music = true;
		public float set_music_volume = 0.5f; //range 0-1


		public bool set_teddys = true; //whether teddybears should glow and allow level switching or not
		public bool set_analytics = true;

		//android
		public int dragSensitivity = 2; 
		/// <summary>
		/// The joypad size slider writes this as-is, so it takes whatever range that slider allows.
		/// </summary>
		public float joypadSize = 1;
		public bool tapMovement = true;
		public bool dragMovement = true;
		public bool visualJoypad = false; //true..show right half transparent background with an X letter + show "LUCIUS NEEDS ASSISTENCE" top text
		public bool edgeMovement = false;
		public bool btJoypad = false; //whether to allow recognition of bluetooth joypads
		/// <summary>
		/// Written by the language radio buttons in cb_Preferences. It is kept apart from set_lang,
		/// which Save stores as the language string.
		/// </summary>
		public int androidLanguage = 0; //0.. default language, 1.. czech, .. and so on.. see # indices in language files




		/// <summary>
		/// Logs only on the first change after a clean state, so dragging a slider does not flood
		/// the log.
		/// </summary>
		public void MarkDirty()
		{

			if(!_dirty)
			{
				_dirty = true;
				Debug.Log("Menu preferences marked dirty");
			}
		}
		/// <summary>
		/// PromptPreferencesApply checks this to decide whether closing needs a confirmation.
		/// </summary>
		public bool IsDirty()
		{
			return _dirty;
		}


		/// <summary>
		/// Reads prefs into this container. UI needs to retrieve those prefs too each OpenMenu().
		/// </summary>
		public void Retrieve()
		{
			// While ForceResoChange's coroutine has switched to a temporary resolution, the screen
			// size and fullscreen flag are not read back. This keeps the chosen index and
			// fullscreen value intact.
			bool isSkippingResReset = false;
			if(MenuMgr.GetInstance())
				isSkippingResReset = MenuMgr.GetInstance().IsForcedResoPending;

			if(!isSkippingResReset)
			{
				// Scans every listed mode and keeps the last one that matches the current width
				// and height; with no match the index stays 0. Example: modes 1280x720, 1920x1080,
				// 1920x1080 on a 1920x1080 screen give index 2.
				set_resolution_index = 0;
				for (int i=0; i<Screen.resolutions.Length; i++)
				{
					if(Screen.resolutions[i].width == Screen.width 
					   && Screen.resolutions[i].height == Screen.height)
					{
						set_resolution_index = i;
					}
				}
			}




			set_currentDisplay = PlayerPrefs.GetInt("UnitySelectMonitor", 0);

			//We are accessing language by index, but it is stored as language string in preferences. 
			//Why? It happened, that languages moved their index over time and made addition of new languages a pain.
			//So, we store now the string of language and convert it into the index here:
			string lang_pref_str = PlayerPrefs.GetString("set_lang", "en");
			// Example: a stored "3" parses and is used as the index directly, while a stored "en",
			// the default, is looked up by LocalizationSys.
			int lang_past_by_index = 0;
			if(int.TryParse(lang_pref_str, out lang_past_by_index))
			{
				//We still have an integer value, which stems from past versions of Lucius (but includes the previously implemented storage migration to strings)
				set_lang = lang_past_by_index;
			}
			else
			{
				//We have a string, this is good
				set_lang = LocalizationSys.GetIndexFromLanguage(lang_pref_str);
			}
			set_authLvlSounds = PlayerPrefs.GetInt("set_authLvlSounds", 0);
			// These defaults differ from the field initialisers: a missing key gives 1 for room
			// transitions, CRT and night, and 0 for camera.
			set_retro_roomtransitions = PlayerPrefs.GetInt("set_retro_roomtransitions", 1);
			set_retro_crt = PlayerPrefs.GetInt("set_retro_crt", 1);
			set_retro_night = PlayerPrefs.GetInt("set_retro_night", 1);
			set_retro_camera = PlayerPrefs.GetInt("set_retro_camera", 0);

			// Booleans are stored as ints and any value above 0 reads as true. A missing key keeps
			// the current field value through the default argument.
			set_vsync = PlayerPrefs.GetInt("set_vsync", set_vsync ? 1 : 0) > 0 ? true : false;


			set_brightness = PlayerPrefs.GetFloat("set_brightness",  set_brightness);
			set_contrast = PlayerPrefs.GetFloat("set_contrast", set_contrast);

			//audio
			set_enable_sound = PlayerPrefs.GetInt("set_enable_sound", set_enable_sound ? 1 : 0) > 0 ? true : false;
			set_sound_volume = PlayerPrefs.GetFloat("set_sound_volume", set_sound_volume);

			set_enable_music = PlayerPrefs.GetInt("set_enable_music", set_enable_music ? 1 : 0) > 0 ? true : false;
			set_music_volume = PlayerPrefs.GetFloat("set_music_volume",  set_music_volume);

			// Teddys are always forced on no matter what is stored; analytics follow the player's answer (IntroMgr), on until asked.
			set_teddys = true;
			set_analytics = PlayerPrefs.GetInt("set_analytics", 1) > 0;


			//android specific
			dragSensitivity = PlayerPrefs.GetInt("drag_sensitivity", dragSensitivity);
			joypadSize = PlayerPrefs.GetFloat("joypad_size", joypadSize);
			// The Android toggles read any non-zero int as true; missing keys keep the current
			// field value.
			tapMovement = PlayerPrefs.GetInt("tap_movement", tapMovement ? 1 : 0) == 0 ? false : true;
			dragMovement = PlayerPrefs.GetInt("drag_movement", dragMovement ? 1 : 0) == 0 ? false : true;

			edgeMovement = PlayerPrefs.GetInt("edge_movement", edgeMovement ? 1 : 0) == 0 ? false : true;
			visualJoypad = PlayerPrefs.GetInt("visual_joypad", visualJoypad ? 1 : 0) == 0 ? false : true;
			btJoypad = PlayerPrefs.GetInt("bluetooth_joypad", btJoypad ? 1 : 0) == 0 ? false : true;

			androidLanguage = PlayerPrefs.GetInt("android_language", androidLanguage );


			//Security fix. In some builds "1" is sometimes OFF (not at Retina Displays).
			if(set_resolution_index >= Screen.resolutions.Length){
				// Keeps the index inside Screen.resolutions: index 7 with 5 listed modes becomes
				// 4.
				set_resolution_index = Screen.resolutions.Length-1;
			}

			// Retrieve discards any unsaved preview, so afterwards the applied values equal the
			// stored ones.
			applied_brightness = set_brightness;
			applied_contrast = set_contrast;
			
			if(!isSkippingResReset)
			{
				set_fullscreen = Screen.fullScreen;
			}
			// Freshly loaded values count as saved, so closing right after opening asks no
			// question.
			_dirty = false;

		}


		/// <summary>
		/// Writes every option except resolution index and fullscreen, then flushes with
		/// PlayerPrefs.Save. The language is stored as the language string of the file at set_lang,
		/// the form Retrieve expects.
		/// </summary>
		public void Save()
		{
			PlayerPrefs.SetInt("UnitySelectMonitor", set_currentDisplay);

			PlayerPrefs.SetString("set_lang", LocalizationSys.GetLanguageFromFile(LocalizationSys.GetLanguageFileByIndex(set_lang)));
			PlayerPrefs.SetInt("set_authLvlSounds", set_authLvlSounds);
			PlayerPrefs.SetInt("set_retro_roomtransitions", set_retro_roomtransitions);
			PlayerPrefs.SetInt("set_retro_crt", set_retro_crt);
			PlayerPrefs.SetInt("set_retro_night", set_retro_night);
			PlayerPrefs.SetInt("set_retro_camera", set_retro_camera);
			PlayerPrefs.SetInt("set_vsync", set_vsync ? 1 : 0);


			PlayerPrefs.SetFloat("set_brightness", set_brightness);
			PlayerPrefs.SetFloat("set_contrast", set_contrast);

			PlayerPrefs.SetInt("set_enable_sound", set_enable_sound ? 1 : 0);
			PlayerPrefs.SetFloat("set_sound_volume", set_sound_volume);

			PlayerPrefs.SetInt("set_enable_music", set_enable_music ? 1 : 0);
			PlayerPrefs.SetFloat("set_music_volume", set_music_volume);
			
			// Teddy bears are stored as on whatever set_teddys holds, matching Retrieve forcing
			// them on.
			PlayerPrefs.SetInt("set_teddys", 1 );
			PlayerPrefs.SetInt("set_analytics", set_analytics ? 1 : 0 );

			//android specific
			PlayerPrefs.SetInt("drag_sensitivity", dragSensitivity);
			PlayerPrefs.SetFloat("joypad_size", joypadSize);
			PlayerPrefs.SetInt("tap_movement", tapMovement ? 1 : 0);
			PlayerPrefs.SetInt("drag_movement", dragMovement ? 1 : 0);
			PlayerPrefs.SetInt("edge_movement", edgeMovement ? 1 : 0);
			PlayerPrefs.SetInt("visual_joypad", visualJoypad ? 1 : 0);
			PlayerPrefs.SetInt("bluetooth_joypad", btJoypad ? 1 : 0);

			PlayerPrefs.SetInt("android_language", androidLanguage);


			PlayerPrefs.Save();

			// Saving makes the edited brightness and contrast the applied ones and clears the
			// dirty flag.
			applied_brightness = set_brightness;
			applied_contrast = set_contrast;
			_dirty = false;

		}

		/// <summary>
		/// Removes the option keys and flushes. Input bindings are cleared separately by
		/// ClearInputSettings, and the Android-specific keys stay in place.
		/// </summary>
		public void Delete()
		{
			PlayerPrefs.DeleteKey("UnitySelectMonitor");
			PlayerPrefs.DeleteKey("set_resolution_index");
			PlayerPrefs.DeleteKey("set_lang");
			PlayerPrefs.DeleteKey("set_authLvlSounds");
			PlayerPrefs.DeleteKey("set_fullscreen");
			PlayerPrefs.DeleteKey("set_vsync");
			PlayerPrefs.DeleteKey("set_retro_roomtransitions");
			PlayerPrefs.DeleteKey("set_retro_crt");
			PlayerPrefs.DeleteKey("set_retro_night");
			PlayerPrefs.DeleteKey("set_retro_camera");
			PlayerPrefs.DeleteKey("set_brightness");
			PlayerPrefs.DeleteKey("set_contrast");
			PlayerPrefs.DeleteKey("set_enable_sound");
			PlayerPrefs.DeleteKey("set_sound_volume");
			PlayerPrefs.DeleteKey("set_enable_music");
			PlayerPrefs.DeleteKey("set_music_volume");
			PlayerPrefs.DeleteKey("set_teddys");
			PlayerPrefs.DeleteKey("set_analytics");

			PlayerPrefs.Save();

			_dirty = false;

		}

		static int pendingUpdateCount = 0;

		/// <summary>
		/// Pushes options into other systems: vSync count, touch drag sensitivity, a localization
		/// reload and teddy bear activation. When GoogleAnalyticsMgr allows it, the settings are
		/// also reported as analytics events.
		/// </summary>
		public void Apply(bool changeRes = true)
		{
			// The vSync count depends only on the platform, 0 in builds and 1 in the editor.
			// set_vsync does not feed it and only appears in the analytics events.
			if(! Application.isEditor){
				//Changes will not work for builds
				QualitySettings.vSyncCount = 0;
			}else{
				QualitySettings.vSyncCount = 1;
			}

			TouchMgr.dragSensitivity = dragSensitivity; //Not floats! Available are 1 - 5

			LocalizationSys.Reload(); //besides updating language instantly, it also retrieves prefs for automatic language selection

			applied_brightness = set_brightness;
			applied_contrast = set_contrast;

			// After Retrieve, set_teddys is always true, so this call then passes true.
			TeddyFlag.CheckAllActivations(set_teddys);

			//Analytics
			if(GoogleAnalyticsMgr.GetInstance() && GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics()){

				// The language reported is the string name of the selected language file, the same
				// form Save writes.
				string language = LocalizationSys.GetLanguageFromFile(LocalizationSys.GetLanguageFileByIndex( set_lang ));
				UniversalAnalytics.LogEvent("settings_language", language);
				
				UniversalAnalytics.LogEvent("settings_vsync", set_vsync.ToString());

				UniversalAnalytics.LogEvent("settings_music_allowed", set_enable_music.ToString());
				UniversalAnalytics.LogEvent("settings_music_volume", set_music_volume.ToString());
				UniversalAnalytics.LogEvent("settings_sfx_allowed", set_enable_sound.ToString());
				UniversalAnalytics.LogEvent("settings_sfx_volume", set_sound_volume.ToString());

				// Values outside the known range are reported as unknown rather than failing.
				string retro_value = string.Empty;
				switch(set_retro_roomtransitions)
				{
				case 0: retro_value = "fast"; break;
				case 1: retro_value = "slow"; break;
				case 2: retro_value = "superslow"; break;
				default: retro_value = "unknown"; break;
				}
				UniversalAnalytics.LogEvent("settings_retro_room_transitions", retro_value);

				switch(set_retro_crt)
				{
				case 0: retro_value = "off"; break;
				case 1: retro_value = "subtle"; break;
				case 2: retro_value = "extreme"; break;
				default: retro_value = "unknown"; break;
				}
				UniversalAnalytics.LogEvent("settings_retro_crt", retro_value);
				
				UniversalAnalytics.LogEvent("settings_retro_night", set_retro_night == 0 ? "transparent" : "opaque");
				UniversalAnalytics.LogEvent("settings_retro_camera", set_retro_camera == 0 ? "smooth" : "clunky");
				
				// Called without a null check, so InputManager must exist whenever analytics are
				// allowed.
				UniversalAnalytics.LogEvent("settings_is_using_default_binds", InputManager.GetInstance().IsUsingDefaultKeys().ToString());

			}

			_dirty = false;
		}

	}


	/// <summary>
	/// The single options store: every UI listener in cb_Preferences writes into it and the getter
	/// properties below read from it.
	/// </summary>
	private OptionsDataContainer optionsData = new OptionsDataContainer();


	///////////////// Submenu


	public enum SubmenuIndex
	{
		/// <summary>
		/// Order matters, because the submenu setter treats any value above None as an open
		/// submenu.
		/// </summary>
		None = 0,
		Options,
		DeleteOptions,
		Controls,
		DeleteProf,
		LoadScreen,
		Statistics,
		Profiles,
		ProfilesNamePrompt,
		/// <summary>
		/// No panel is matched to this value in the submenu setter, so selecting it shows the
		/// submenu root with every panel hidden.
		/// </summary>
		Extras,
		QuitMenu,
		AndroidOptions,
		AndroidLoadScreen
	}


	private SubmenuIndex _submenu;



	/// <summary>
	/// Any value other than None shows the submenu frame, makes every top button non-interactable
	/// and activates exactly the panel for that value; None hides the frame. Every set also stamps
	/// submenuOpenTime and shows the title image only at None. The old value is not checked, so
	/// setting the same submenu again re-runs all of this.
	/// </summary>
	public SubmenuIndex isSubmenuOpen
	{
		get
		{
			return _submenu;
		}

		set 
		{
			_submenu = value;

			//Submenu
			if( _submenu > SubmenuIndex.None  )
			{
				uiSubmenuRoot.gameObject.SetActive(true);
				if(small_title_obj)
					small_title_obj.SetActive(true);
				if(submenu_border)
					submenu_border.SetActive(true);

				//auto hide top menu
				for (int i = 0; i < uiMainButtonGroup.childCount; i++) {

					uiMainButtonGroup.GetChild(i).GetComponent<Button>().interactable = false;
				}


				uiSubmenuOptions.gameObject.SetActive( _submenu == SubmenuIndex.Options );
				uiSubmenuDeleteOptions.gameObject.SetActive( _submenu == SubmenuIndex.DeleteOptions );
				uiSubmenuControls.gameObject.SetActive( _submenu == SubmenuIndex.Controls );
				uiSubmenuDelete.gameObject.SetActive( _submenu == SubmenuIndex.DeleteProf );
				uiSubmenuLoadScreen.gameObject.SetActive( _submenu == SubmenuIndex.LoadScreen );
				uiSubmenuStats.gameObject.SetActive( _submenu == SubmenuIndex.Statistics );
				uiSubmenuProfiles.gameObject.SetActive( _submenu == SubmenuIndex.Profiles );
				uiSubmenuProfileName.gameObject.SetActive( _submenu == SubmenuIndex.ProfilesNamePrompt );
				uiSubmenuQuit.gameObject.SetActive( _submenu == SubmenuIndex.QuitMenu);
				uiSubmenuAndroidOptions.gameObject.SetActive( _submenu == SubmenuIndex.AndroidOptions );
				uiSubmenuAndroidLoadScreen.gameObject.SetActive( _submenu == SubmenuIndex.AndroidLoadScreen );

			}else{ //None

				uiSubmenuRoot.gameObject.SetActive(false);
				if(small_title_obj)
					small_title_obj.SetActive(false);
				if(submenu_border)
					submenu_border.SetActive(false);
			}
			
			// Update uses this stamp to ignore Submit for one second after the name prompt opens.
			submenuOpenTime = Time.time;



			//top Luciuspixel label..hide on some submenus
			mm_top_luciusTitleImg.SetActive(_submenu == SubmenuIndex.None);
		}
	}
	private float submenuOpenTime = 0;


	/// <summary>
	/// Reference to push buttons when dialing input
	/// </summary>
	private GameObject inputChangeRow;
	/// <summary>
	/// A non-null inputChangeRow means a binding is being captured. Column 0 takes keyboard keys
	/// and column 1 takes joystick keys or axes.
	/// </summary>
	private int inputChangeColumn = 0;
	
	/// <summary>
	/// Time before which Update ignores input for a new binding.
	/// </summary>
	float allowChangeInp;

	/// <summary>
	/// Starts capturing a binding for one row and column. The 0.2 s delay keeps the press that
	/// clicked the binding button from being captured as the new binding.
	/// </summary>
	public void cb_ChangeInput(GameObject row, int column)
	{
		inputChangeRow = row; inputChangeColumn = column; allowChangeInp = Time.time + 0.2f;
	}

	/// <summary>
	/// Holding this key lets left and right input switch preferences tabs from anywhere in the
	/// Options submenu.
	/// </summary>
	private KeyCode tabshiftingModifier = KeyCode.LeftControl;


	private StandaloneInputModule _sim;
	/// <summary>
	/// Looked up lazily, and looked up again once the cached object is destroyed, because Unity's
	/// bool check treats destroyed objects as false.
	/// </summary>
	private StandaloneInputModule InputModule
	{
		get
		{
			if(!_sim)
			{
				_sim = FindObjectOfType<StandaloneInputModule>();
			}
			return _sim;
		}
	}
	private EventSystem _evSys;
	private EventSystem CurEventSystem
	{
		get
		{
			if(!_evSys)
			{
				_evSys = FindObjectOfType<EventSystem>();
			}
			return _evSys;
		}
	}

	/// <summary>
	/// Countdown in seconds for horizontal tab navigation; see the timing in Update.
	/// </summary>
	float hAxisRelease = 0.0f;

	private GameObject _pendObj;
	private float _pendSetTime = 0;
	/// <summary>
	/// Set while the tab modifier is held during key capture and cleared when it is released, so a
	/// binding that uses that key does not also switch tabs.
	/// </summary>
	private bool inputKeyPendingAbort = false;

	/// <summary>
	/// Setting it stamps the time. Update applies the selection 0.2 s later, and only when a joypad
	/// is enabled.
	/// </summary>
	private GameObject PendingSelectionObjectForKeyReleases
	{
		get{return _pendObj;}
		set{
			_pendObj = value;
			_pendSetTime = Time.time;
		}
	}


	/// <summary>
	/// When true, Start opens the main menu and sets up profile 0; otherwise the menu starts
	/// closed.
	/// </summary>
	public bool openOnStartup = false;

	/// <summary>
	/// True when a SavingManager exists in the scene. It decides between in-game and main-menu
	/// behaviour for ESC and OpenMenu.
	/// </summary>
	bool currentlyInGame;


	
	
	
	/// <summary>
	/// Runs in this order: early exit for the safe screen or disabled menu operations, pending
	/// selection, ESC, horizontal tab navigation, name prompt submit, then binding capture. Several
	/// ESC branches return, which skips the later steps for that frame.
	/// </summary>
	void Update()
	{
		//static interfaces ReSharper, Safe Screen, etc
		if (Trigger_OperateSafe.IsSafeScreenOpen()){
			return;
		}
		if (DisableMenuOps.AreMenuOpsDisabled()) {
			return;
		}


		//Else continue with processing the keyboard and joystick
		if(PendingSelectionObjectForKeyReleases && Time.time > _pendSetTime + 0.2f) //make pending selections work (coming from hotkeys)
		{
			if(joypadEnabled)
			{
				FindObjectOfType<EventSystem>().SetSelectedGameObject(PendingSelectionObjectForKeyReleases, null);
			}
			// Cleared even when no joypad is enabled, so a stale selection is not applied later.
			PendingSelectionObjectForKeyReleases = null;
		}



		//Check menu stack
		bool letUpdate = true;
		// Only ESC handling is suppressed by this menu stack check; tab navigation and binding
		// capture still run.
		if(MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(this)){
			letUpdate = false;
		}



		//Open / Close with ESC
		if (InputManager.GetInstance().GetEscKeyDown(isMenuOpen) && inputChangeRow == null && letUpdate) {
			if (isMenuOpen) {
				//Submenu is HERE
				if(isSubmenuOpen == SubmenuIndex.AndroidOptions)
				{
					// Each press closes only the first Android sub-panel that is active and
					// returns. With none open it asks about unsaved preferences.
					foreach (var panel in uiAndroidPanels) {
						
						if(panel.gameObject.activeInHierarchy)
						{
							panel.gameObject.SetActive(false);
							return; //For this frame..
						}
					}
					PromptPreferencesApply();
					return;
				}else{
					if(isSubmenuOpen == SubmenuIndex.Options)
					{
						PromptPreferencesApply();
						return;
					}else{
						if(isSubmenuOpen != SubmenuIndex.None)
						{
							bool hasProfile = true;
							// Leaving the profile submenus is allowed only when profiles exist and
							// the current profile is one of them, so the top menu is never reached
							// without a valid profile.
							if(isSubmenuOpen == SubmenuIndex.Profiles || isSubmenuOpen == SubmenuIndex.ProfilesNamePrompt)
							{
								int cur = PlayerPrefs.GetInt("currentProfile", 0);
								bool eval = false;
								if( profData.profileExists.Length >= cur)
								{
									eval = profData.profileExists[cur];
								}
								
								hasProfile = profData.HasProfiles() && eval;
							}
							
							if(hasProfile){
								
								OpenMenu();
							}
							
						}else{
							//Main menu
							if(currentlyInGame)
							{
								//this can save life flames in linear gameplay. fixing bug. removed allowsave check
								if(Input.GetKeyDown(KeyCode.Escape))
								{
									// Reached only for the literal Escape key: it saves if a
									// SavingManager exists, then goes to the main menu. Other keys
									// mapped to ESC take the else branch and just close the menu.
									if(SavingManager.GetInstance())
									{
										SavingManager.GetInstance().SaveGame(false, null, true);
									}
									cb_MainMenu();

								}else{
									
									CloseMenu(); //No other way to close last remaining menu
								}

							}else{
								// In the main menu, ESC with no submenu open quits the
								// application.
								Debug.Log("QUIT!");
								Application.Quit();
							}
						}
						
					}
				}
				
			} else {
				
				//Open main menu
				if(currentlyInGame)
				{
					// Outside a game a closed menu stays closed on ESC.
					OpenMenu();
				}
			} 
			

		} 

		
		
		

		///PAGE TRANSITIONS ON OPTIONS and CONTROLS MENU
		
		//Check PageTab Shifts...only on menus w/ back/forward
		bool navL = false, navR = false;
		// Combines the EventSystem's horizontal axis with the Move Left and Move Right buttons,
		// skipping buttons InputManager marks as reserved. This only happens while the EventSystem
		// sends navigation events. Example: axis 0.0 with Move Right held gives 1.
		float hAxis = 0;
		if (InputModule && CurEventSystem && CurEventSystem.sendNavigationEvents)
		{
			hAxis = Input.GetAxisRaw(InputModule.horizontalAxis);
			
			{
				if(InputManager.GetInstance().GetButton("Move Left") 
				   && !InputManager.GetInstance().IsReservedButton("Move Left") 
				   ){
					hAxis -=1;
				}
				if(InputManager.GetInstance().GetButton("Move Right")
				   && !InputManager.GetInstance().IsReservedButton("Move Right"))
				{
					hAxis +=1;
				}
			}
		}
		
		float thresh = 0.1f;
		// A push past 0.1 fires once and arms a 0.3 s timer. Holding keeps firing every 0.3 s, and
		// dropping below 0.1 resets the timer so the next push fires at once. Example: holding
		// right for 0.7 s moves tabs at about 0 s, 0.3 s and 0.6 s.
		if(hAxisRelease <= 0.0f)
		{
			if(hAxis < -thresh)
			{
				navL = true;
			}else if(hAxis > thresh)
			{
				navR = true;
			}
			hAxisRelease = 0.3f;
		} //this invokes switch only once within 0.3s and after axis is released
		
		if(Mathf.Abs(hAxis) < thresh)
		{
			hAxisRelease = 0.0f;
		}
		if(hAxisRelease > 0 )
		{
			hAxisRelease -= Time.deltaTime;
		}
		
		
		if(Input.GetKeyUp(tabshiftingModifier))
		{
			inputKeyPendingAbort = false;
		}



		//Preferences Menu
		if(isMenuOpen && isSubmenuOpen == SubmenuIndex.Options)
		{	
			// The bounds checks clamp the new index to the tab list, so moving past either end
			// does not wrap.
			int newIndex = preferences_currentTabIndex;
			if(navL && preferences_currentTabIndex > 0)
			{
				newIndex--;
			}
			if(navR && preferences_currentTabIndex < preferences_tabPages.Length - 1)
			{
				newIndex++;
			}
			GameObject cursel = FindObjectOfType<EventSystem>().currentSelectedGameObject;


			bool canChange = false;
			// Tabs change while the modifier is held and no capture blocked it, or when a tab
			// button itself is selected. Otherwise left and right keep navigating inside the page.
			if(Input.GetKey(tabshiftingModifier))
			{
				if(inputChangeRow != null)
				{
					inputKeyPendingAbort = true;
				}
				
				if(!inputKeyPendingAbort)
					canChange = true;
			}
			
			if(!canChange)
			{
				for (int i=0; i < preferences_tabButtons.Length; i++) 
				{							
					if(cursel == preferences_tabButtons[i])
					{
						canChange = true;
						break;
					}							
				}				
			}			


			if(canChange)
			{
				// Runs every frame while canChange holds, even if the index did not move, which
				// keeps the current tab button selected.
				OpenPreferencesTab(preferences_tabPages[newIndex]);
			}
		}

		//new profile naming
		if(isMenuOpen 
		   && Time.time > submenuOpenTime + 1.0 
		   && isSubmenuOpen == SubmenuIndex.ProfilesNamePrompt)
		{
			// From one second after the prompt opens, Submit moves focus to the apply button.
			// Holding Space suppresses it, so a typed space does not trigger it.
			bool passDown = Input.GetButtonDown("Submit"); //also  (X axis?) on Joypadbutton2
			
			
			if(Input.GetKey(KeyCode.Space))
				passDown = false;
			
			if(passDown)
			{
				if(profileName_applyBtn_uiHook)
				{
					FindObjectOfType<EventSystem>().SetSelectedGameObject(profileName_applyBtn_uiHook, null);
				}
			}
		}



		/////Controls input dialing

		if(isMenuOpen && inputChangeRow != null)
		{
			if(Time.time >= allowChangeInp)
			{
				/// Any Key
				bool didInputKeyboard = false;
				// Scans every KeyCode for one pressed this frame; the first one found while the
				// row has an InputElementContainer is taken.
				KeyCode[] anyKeys = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
				for (var i=0; i < anyKeys.Length; i++) 
					{
					if( Input.GetKeyDown(anyKeys[i]) )
					{
						InputElementContainer iec = inputChangeRow.GetComponent<InputElementContainer>();
						if(iec != null)
						{
							// Escape stores KeyCode.None, which clears the slot.
							if(anyKeys[i] == KeyCode.Escape)
							{
								anyKeys[i] = KeyCode.None;
							}else{
								bool isJoystickKey = InputManager.GetIsJoystickKey(anyKeys[i]);
								// A key from the wrong device for the column is stored as
								// KeyCode.None and a message is shown, so the slot is cleared
								// rather than left unchanged.
								if(isJoystickKey && inputChangeColumn == 0) //left coulumn
								{
									anyKeys[i] = KeyCode.None;
									
									messageSystem.Arm(LocalizationSys.GetWithKey("ID2397", null));
								}
								if(!isJoystickKey && inputChangeColumn == 1) //right coulumn
								{
									anyKeys[i] = KeyCode.None;
									
									messageSystem.Arm(LocalizationSys.GetWithKey("ID2398", null));
								}
							}
							
							CustomButton cbin = iec.GetData();
							cbin.bcode[inputChangeColumn] = anyKeys[i];
							// A key binding clears any axis in the same slot.
							cbin.axis[inputChangeColumn] = string.Empty;
							
							iec.SetData(null); // Hard copy - can't bind by ref because it has to create new instance
							
							FindObjectOfType<EventSystem>().SetSelectedGameObject(inputChangeRow.GetComponentInChildren<Button>().gameObject, null);
							// Re-enables the slot's button and gives focus back to the row before
							// capture ends.
							inputChangeRow.GetComponentsInChildren<Button>(true)[inputChangeColumn].interactable = true;
							
							inputChangeRow = null;
							inputChangeColumn = 0; //ready for next input
							
							didInputKeyboard = true;
							break;
						}
						
					}
				}

				// axes
				string[] inputAxesList = { "L Horizontal", "L Vertical", "R Horizontal", "R Vertical", "L Trigger", "R Trigger", "D Pad X", "D Pad Y" };
				// Axes are checked only when no key was taken this frame. A reading beyond ±0.5
				// counts, with side 1 positive and side 2 negative. Example: L Trigger at 0.8
				// stores that axis with axisSidePositive true.
				if(!didInputKeyboard)
				{
					for (int i=0; i < inputAxesList.Length; i++) 
					{						
						int axisSide = -1;
						float gamingAxis = Input.GetAxisRaw( inputAxesList[i]);
						if(gamingAxis > 0.5f)
						{
							axisSide = 1;
						}
						if(gamingAxis < -0.5f)
						{
							axisSide = 2;
						}
						
						if(axisSide > 0)
						{
							// Axes belong in column 1. In column 0 the axis name is blanked, so
							// the slot ends with no key and no axis.
							if(inputChangeColumn != 1) //right coulumn for axis, left for keys
							{
								inputAxesList[i] = string.Empty;

								messageSystem.Arm(LocalizationSys.GetWithKey("ID2398", null));
							}
							
							InputElementContainer iec = inputChangeRow.GetComponent<InputElementContainer>();
							if(iec != null)
							{
								CustomButton cb = iec.GetData();
								cb.bcode[inputChangeColumn] = KeyCode.None;
								cb.axis[inputChangeColumn] = inputAxesList[i];
								cb.axisSidePositive[inputChangeColumn] = (axisSide == 1);
								iec.SetData(null);
								
								FindObjectOfType<EventSystem>().SetSelectedGameObject(inputChangeRow.GetComponentInChildren<Button>().gameObject, null);
								inputChangeRow.GetComponentsInChildren<Button>(true)[inputChangeColumn].interactable = true;									
								inputChangeRow = null;
								inputChangeColumn = 0; //ready for next input
								break; //axes for loop
							}
						}
					}
				}
				
			}
		}
		
		
		return;
	}
	
	/// <summary>
	/// Rebuilds the top buttons for the current context and opens the root with no submenu. In game
	/// the buttons call CloseMenu, cb_SaveGame, cb_LoadGame, cb_RestartLevel, cb_Stats,
	/// cb_Preferences, cb_MainMenu and cb_Quit. In the main menu cb_Resume appears only with a
	/// state save and cb_LoadGame only with files in the profile folder, followed by new game,
	/// preferences, gallery once unlocked, credits and quit.
	/// </summary>
	public void OpenMenu()
	{
		//Get savefiles
		bool hasSaveFiles = false;
		// Example: profile 2 checks persistentDataPath/saves/profile_2, and any file there counts
		// as a save.
		string folder = Application.persistentDataPath + "/saves/profile_" + PlayerPrefs.GetInt("currentProfile", 0);
		if(Directory.Exists(folder))
		{
			hasSaveFiles = Directory.GetFiles(folder).Length > 0;
		}






		//clear old main buttons if in game
		for (int i = uiMainButtonGroup.childCount - 1; i >= 0; i--) {
		
			// Destroy is deferred to the end of the frame, so the old buttons still count as
			// children until then; navigation is therefore linked later through Invoke.
			Destroy(uiMainButtonGroup.GetChild(i).gameObject);
		}

		// Opening re-enables the old buttons too, but they are already queued for destruction.
		isMenuOpen = true;

		//reset submenu and pager
		isSubmenuOpen = SubmenuIndex.None;

		//Generate buttons
		uiDedicatedMainMenuElementsRoot.gameObject.SetActive(currentlyInGame == false);
		uiDedicatedGameOnlyElementsRoot.gameObject.SetActive(currentlyInGame == true);

		// Button to focus first: in game the CloseMenu button; in the main menu resume, else load,
		// else new game.
		GameObject focusObj = null;

		if(currentlyInGame)
		{
			focusObj = AddTopMenuItem(LocalizationSys.GetWithKey("ID0762", null).ToUpper(), CloseMenu);


			AddTopMenuItem(LocalizationSys.GetWithKey("ID0982", null).ToUpper(), cb_SaveGame);

			AddTopMenuItem(LocalizationSys.GetWithKey("ID0986", null).ToUpper(), cb_LoadGame);
			AddTopMenuItem(LocalizationSys.GetWithKey("ID1075", null).ToUpper(), cb_RestartLevel);


			AddTopMenuItem(LocalizationSys.GetWithKey("ID1221", null).ToUpper(), cb_Stats);


			AddTopMenuItem(LocalizationSys.GetWithKey("ID0764", null).ToUpper(), cb_Preferences);


			AddTopMenuItem(LocalizationSys.GetWithKey("ID0985", null).ToUpper(), cb_MainMenu);
			AddTopMenuItem(LocalizationSys.GetWithKey("ID0767", null).ToUpper(), cb_Quit);
		}
		else //main menu
		{
			string[] joypads = Input.GetJoystickNames();
			string str = "Joysticks " + joypads.Length + ": ";
			foreach( string joypad in joypads)
			{
				str += joypad + " ";
			}
			str += "::"+ Input.GetAxis("Horizontal").ToString();

			Debug.Log(str);

			Debug.Log("DPI & Res: " + Screen.dpi.ToString() + "dpi, " + Screen.width.ToString()+","+Screen.height.ToString());
			// Diagonal in pixels divided by dpi gives inches: 1920x1080 at 400 dpi gives about
			// 2202.9 / 400 = 5.5. A dpi of 0 gives Infinity in the float division, which only
			// reaches the log.
			float size = Mathf.Sqrt(Screen.width*Screen.width + Screen.height* Screen.height ) / Screen.dpi;
			Debug.Log("Screen size: " +  size);

			//if save state!!!
			if(  File.Exists( SaveFileMgr.GetStateSaveFilename()))
			{
				focusObj = AddTopMenuItem(LocalizationSys.GetWithKey("ID0762", null).ToUpper(), cb_Resume);
			}
			
			if(hasSaveFiles) 			{
			
				GameObject added = AddTopMenuItem(LocalizationSys.GetWithKey("ID0986", null), cb_LoadGame);
				if(!focusObj)
					focusObj=added;
			}

			GameObject addSelection = AddTopMenuItem(LocalizationSys.GetWithKey("ID0763", null), cb_NewGame);
			if(!focusObj)
				focusObj = addSelection;

			AddTopMenuItem(LocalizationSys.GetWithKey("ID0764", null), cb_Preferences); 

			// The gallery button appears once that achievement key holds a value above 0.
			if(PlayerPrefs.GetInt("achievement_First blood", 0) > 0){
				AddTopMenuItem(LocalizationSys.GetWithKey("ID2498", null).ToUpper(), cb_Gallery);
			}

			AddTopMenuItem(LocalizationSys.GetWithKey("ID1081", null), cb_Credits);
			AddTopMenuItem(LocalizationSys.GetWithKey("ID0767", null), cb_Quit);

		}
		// Delayed so the destroyed buttons are gone and only the new ones get linked.
		Invoke("MakeTopMenuItemsNavigationExplicit", 0.001f);
		///////////

		//profile
		uiProfileText.GetComponent<uiLocLine>().AssignVariables(new string[]{ profData.GetProfileName( PlayerPrefs.GetInt("currentProfile", 0) )});




		// Update applies this focus after 0.2 s, and only when a joypad is enabled.
		PendingSelectionObjectForKeyReleases = focusObj;

		// Lets uiSoundSys attach its sounds to the newly created buttons.
		uiSoundSys sys = FindObjectOfType<uiSoundSys>();
		if(sys)
			sys.AssignToButtons();

	}

	
	// Use this for initialization
	void Awake(){
		
		
		// A second MenuMgr destroys its own GameObject. The rest of Awake still runs for it.
		if(instance != null)
		{
			Destroy(this.gameObject);
		}else{
			
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		
		
		if(!Application.isEditor){
			// Same platform-fixed vSync count as Apply, set before any options are loaded.
			QualitySettings.vSyncCount = 0;
		}else{
			QualitySettings.vSyncCount = 1;
		}
		
		
		// Fills the AndroidTV cache through its private setter, so from here on the getter returns
		// this value.
		AndroidTV = IsAndroidTV();
	}
	
	public static MenuMgr GetInstance(){
		return instance;
	}
	
	
	
	
	/// <summary>
	/// Clears the instance only when it points to this object, so a destroyed duplicate does not
	/// clear the survivor. All event subscribers are dropped.
	/// </summary>
	protected virtual void OnDestroy(){
		if(instance == this)
		{
			instance = null;
		}
		OnApplyInputSettings = null;
	}
	
	void OnApplicationPause(bool pause) {
		if (pause) {
			if(currentlyInGame)
			{
			}
		}
	}
	void OnApplicationFocus(bool focus){
		if(!focus){
			if(currentlyInGame)
			{
			}
		}
	}





	public delegate void ApplyInputSettingsCallback();
	public event ApplyInputSettingsCallback OnApplyInputSettings;


	/// <summary>
	/// Writes every binding slot of the InputManager on this GameObject to PlayerPrefs, then
	/// flushes and notifies subscribers. Keys are built from slot index and button name: slot 0 of
	/// "Move Left" uses input_0_Move Left, input_0_Move Left_axis and input_0_Move Left_side, which
	/// holds 1 for the positive side.
	/// </summary>
	public void ApplyInputSettings(){

		InputManager IM = this.GetComponent<InputManager>();

		for(int i = 0; i < IM.buttonList.Count; i++){

			for (int j = 0; j < IM.buttonList[i].bcode.Length; j++) {
				
				PlayerPrefs.SetInt("input_"+j+"_"+IM.buttonList[i].name, (int) IM.buttonList[i].bcode[j]);
				PlayerPrefs.SetString("input_"+j+"_"+IM.buttonList[i].name+"_axis", IM.buttonList[i].axis[j]);
				PlayerPrefs.SetInt("input_"+j+"_"+IM.buttonList[i].name+"_side", IM.buttonList[i].axisSidePositive[j] ? 1 : 0);
			}
		}

		PlayerPrefs.Save();

		// Subscribers run after the flush, so they read saved values.
		if(OnApplyInputSettings!=null)
			OnApplyInputSettings();
	}


	/// <summary>
	/// Overwrites value only when Jump.pfManager exists and its string parses as an int; otherwise
	/// the caller's value stays as it was.
	/// </summary>
	public static void pfGetInt(string key, ref int value)
	{
		if(!Jump.pfManager)
		{
			return;
		}
		string val = Jump.pfManager.GetDataValueForKey(key);
		int storedValue;
		bool success = int.TryParse(val, out storedValue);
		if(success)
		{
			value = storedValue;
		}
	}
	
	/// <summary>
	/// Same as pfGetInt, casting the parsed int to a KeyCode.
	/// </summary>
	public static void pfGetKeyCode(string key, ref KeyCode value)
	{
		if(!Jump.pfManager)
		{
			return;
		}
		string val = Jump.pfManager.GetDataValueForKey(key);
		int storedValue;
		bool success = int.TryParse(val, out storedValue);
		if(success)
		{
			value = (KeyCode)storedValue;
		}
	}
	
	/// <summary>
	/// Parses with float.TryParse, which uses the current culture; on failure value is left
	/// unchanged.
	/// </summary>
	public static void pfGetFloat(string key, ref float value)
	{
		if(!Jump.pfManager)
		{
			return;
		}
		string val = Jump.pfManager.GetDataValueForKey(key);
		float storedValue;
		bool success = float.TryParse(val, out storedValue);
		if(success)
		{
			value = storedValue;
		}
	}
	
	/// <summary>
	/// Accepts any string except the markers "empty" and "None", which leave value unchanged.
	/// </summary>
	public static void pfGetString(string key, ref string value)
	{
		if(!Jump.pfManager)
		{
			return;
		}
		string val = Jump.pfManager.GetDataValueForKey(key);
		if(val != "empty" && val != "None")
		{
			value = val;
		}
	}
	
	/// <summary>
	/// Any parsed non-zero int reads as true, so "2" gives true and "0" false; text that does not
	/// parse leaves value unchanged.
	/// </summary>
	public static void pfGetBool(string key, ref bool value)
	{
		if(!Jump.pfManager)
		{
			return;
		}
		string val = Jump.pfManager.GetDataValueForKey(key);
		int parsedValue;
		bool success = int.TryParse(val, out parsedValue);
		if(success)
		{
			value = (parsedValue == 0) ? false : true;
		}
	}

	/// <summary>
	/// Hands binding loading to InputManager.OverrideAndroid on the same GameObject.
	/// </summary>
	public void LoadInputSettings(){

		InputManager IM = this.GetComponent<InputManager>();
		IM.OverrideAndroid();
	}

	/// <summary>
	/// Deletes the axis and side keys of a slot only when its key code entry exists, then flushes.
	/// </summary>
	public void ClearInputSettings(){
		
		InputManager IM = this.GetComponent<InputManager>();
		
		for(int i = 0; i < IM.buttonList.Count; i++){
			
			for (int j = 0; j < IM.buttonList[i].bcode.Length; j++) {
				
				if(PlayerPrefs.HasKey("input_"+j+"_"+IM.buttonList[i].name))
				{
					PlayerPrefs.DeleteKey("input_"+j+"_"+IM.buttonList[i].name);
					PlayerPrefs.DeleteKey("input_"+j+"_"+IM.buttonList[i].name+"_axis");
					PlayerPrefs.DeleteKey("input_"+j+"_"+IM.buttonList[i].name+"_side");
				}
			}
		}
		PlayerPrefs.Save();
	}
	


	
	/// <summary>
	/// Shows the loading overlay and puts the text into its first child Text, if there is one.
	/// </summary>
	public void ShowLoadScreen(string textToShow)
	{
		loadingScreen_uiHook.SetActive(true);
		Text txt = loadingScreen_uiHook.GetComponentInChildren<Text>();
		if(txt)
			txt.text = textToShow;
	}
	/// <summary>
	/// Hides the overlay when it is assigned and closes the whole menu.
	/// </summary>
	public void CloseLoadScreen()
	{
		if(loadingScreen_uiHook)
			loadingScreen_uiHook.SetActive(false);
		CloseMenu();
	}

	/// <summary>
	/// Pending work for OnLevelWasLoaded: a save file to load, or a setup to activate.
	/// </summary>
	string fileToLoad = string.Empty;
	string activateSetupWhenLvlLoaded = string.Empty;
	/// <summary>
	/// Takes precedence over activateSetupWhenLvlLoaded when both are set.
	/// </summary>
	bool loadWhenLvlChangeDone;

	/// <summary>
	/// Finishes what StartLoadingGame or cb_NewGame started before the scene change. Both paths
	/// first mark the initial setup activation as done. The load path then starts
	/// SavingManager.Load, while the setup path activates the stored setup, hides the loading
	/// screen and closes the menu. currentlyInGame is recomputed on every scene load.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if(loadWhenLvlChangeDone)
		{
			SetupManager sm = FindObjectOfType<SetupManager>();
            sm.initialSetupActivationDone = true;

			SavingManager sav = FindObjectOfType<SavingManager>();
			
			StartCoroutine( sav.Load(fileToLoad, false) );
			
			loadWhenLvlChangeDone = false;

		}else if(activateSetupWhenLvlLoaded != string.Empty){
			SetupManager sm = FindObjectOfType<SetupManager>();
            sm.initialSetupActivationDone = true;
			sm.ActivateSetup(activateSetupWhenLvlLoaded);
			activateSetupWhenLvlLoaded = string.Empty;

			if(loadingScreen_uiHook) {
				loadingScreen_uiHook.SetActive(false);
			}
			CloseMenu();
		}
		
		
		currentlyInGame = (FindObjectOfType<SavingManager>()) ? true : false;
	}

	/// <summary>
	/// Loads the next scene in build order, so the game scene must follow the menu scene. The field
	/// is set after the async call, and the scene finishes on a later frame, so OnLevelWasLoaded
	/// still sees it.
	/// </summary>
	public void cb_NewGame()
	{
	
		ShowLoadScreen(LocalizationSys.GetWithKey("ID1113", null));
		AsyncOperation async = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex+1);
		async.allowSceneActivation = true;
		activateSetupWhenLvlLoaded = newGameSetup;

	}

	/// <summary>
	/// Destroying the persistent menu first keeps this instance out of the loaded scene, which is
	/// the one before the current scene in build order.
	/// </summary>
	public void cb_MainMenu()
	{
		
		Debug.Log("Load MainMenu");
		Destroy(this.gameObject); //prevent showing options in main menu
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
	}

	/// <summary>
	/// Saves only when a SavingManager exists and then closes the menu; without one nothing
	/// happens.
	/// </summary>
	public void cb_SaveGame()
	{

		SavingManager savm = FindObjectOfType<SavingManager>();
		if(savm)
		{
			savm.SaveGame(false, null, false);
			isMenuOpen = false;
		}
	}

	/// <summary>
	/// Loads the state save through StartLoadingGame, which first changes scene when no
	/// SavingManager exists.
	/// </summary>
	public void cb_Resume()
	{
		StartLoadingGame( SaveFileMgr.GetStateSaveFilename());
	}

	/// <summary>
	/// Shows the loading overlay, opens the Android load submenu and fills its list over several
	/// frames.
	/// </summary>
	public void cb_LoadGame()
	{
		ShowLoadScreen(LocalizationSys.GetWithKey("ID1190", null));
		isSubmenuOpen = SubmenuIndex.AndroidLoadScreen;
		StartCoroutine(internal_OpenLoadScreenAndroid());
	}


	/// <summary>
	/// Set to 0.5 s after a save list is filled; other code reads it through the public getter.
	/// </summary>
	public static float CanLoadTimeForMenuItems {get; private set;}
	IEnumerator internal_OpenLoadScreenAndroid(){

		for (int i = ui_AndroidLoadList.childCount - 1; i >= 0; i--) {
			
			Destroy(ui_AndroidLoadList.GetChild(i).gameObject);
			// Takes back the 42 units that the entry added.
			ui_AndroidLoadList.sizeDelta = ui_AndroidLoadList.sizeDelta - new Vector2(0, 42);
		}

		// Each yield resumes on the next frame, after the deferred destroys have run, and spreads
		// the file scan over frames.
		yield return null; 
		
		string[] fileList = SaveFileMgr.GetSavesList(true);

		yield return null; 
		
		// Each entry grows the list by 42 units, and the loop yields after entries 0, 5, 10 and so
		// on. Example: 12 saves add 504 units and yield three times.
		for (int i = 0; i < fileList.Length; i++) {
			
			RectTransform item = Instantiate(pref_SavegameItem) as RectTransform;
			item.GetComponent<uiSaveItem>().InitData(fileList[i]);
			item.SetParent(ui_AndroidLoadList, false);
			ui_AndroidLoadList.sizeDelta = ui_AndroidLoadList.sizeDelta + new Vector2(0, 42);
			if(i%5 == 0){
				yield return null;
			}
		}
		Debug.Log( ui_AndroidLoadList.childCount );
		
		CanLoadTimeForMenuItems = Time.time + 0.5f;
		
		// Hidden here rather than by the caller because filling finishes frames later.
		loadingScreen_uiHook.SetActive(false);	
		yield return null; 		
	}
	IEnumerator internal_OpenLoadScreen(){


		yield return null; 


		for (int i = uiSavesContainer.childCount - 1; i >= 0; i--) {
			
			Destroy(uiSavesContainer.GetChild(i).gameObject);
		}

		
		string[] fileList = SaveFileMgr.GetSavesList(true);


		ui_loadListView.ClearView();


		for (int i = 0; i < fileList.Length; i++) {

			RectTransform item = Instantiate(pref_SavegameItem) as RectTransform;
			item.GetComponent<uiSaveItem>().InitData(fileList[i]);
			ui_loadListView.Add(item);
		}


		ui_loadListView.InitializeList();
		ui_loadListView.SelectFirst();

		CanLoadTimeForMenuItems = Time.time + 0.5f;

		loadingScreen_uiHook.SetActive(false); 		
		yield return null; 
		
	}

	/// <summary>
	/// With a SavingManager in the scene, the file loads in place. Without one, the next scene in
	/// build order loads first and OnLevelWasLoaded starts the file load once it is in.
	/// </summary>
	public void StartLoadingGame(string file)
	{

		Debug.Log("Load file: " + file);
		SavingManager savm = FindObjectOfType<SavingManager>();
		if(savm)
		{
			Debug.Log("MenuMGR StarLoadingGame");
			ShowLoadScreen(LocalizationSys.GetWithKey("ID1113", null));
			StartCoroutine(savm.Load(file, false));
		}else{
			//Get setup we need to load
			//Load level (quality of life enchacement) - removing the need to open PauseMenu from menu..which re-loaded the level
			int saveLevel = SceneManager.GetActiveScene().buildIndex + 1;
			
			ShowLoadScreen(LocalizationSys.GetWithKey("ID1113", null));
			
			AsyncOperation oper = SceneManager.LoadSceneAsync(saveLevel);
			oper.allowSceneActivation = true;
			fileToLoad = file;
			
			loadWhenLvlChangeDone = true;
		}
	}

	/// <summary>
	/// Reloads the autosave of the current setup, removing spaces from the setup save name first,
	/// so "Setup 001" becomes "Setup001". Without a SetupActivation_Configurator nothing happens.
	/// </summary>
	public void cb_RestartLevel()
	{


		SetupActivation_Configurator cfg = FindObjectOfType<SetupActivation_Configurator>();
		if(cfg)
		{
			string toRestart = SaveFileMgr.GetAutosaveFilename( cfg.GetCurrentSetupSavename().Replace(" ", string.Empty) ); //remove spaces in current setup save name
			isMenuOpen = false;
			StartCoroutine( SavingManager.GetInstance().Load(toRestart, false) );
		}
	}

	/// <summary>
	/// Falls back to cb_RestartLevel when no file has been interacted with; without a SavingManager
	/// it does nothing.
	/// </summary>
	public void cb_LoadLastSessionSave()
	{
		if(SavingManager.GetInstance())
		{
			if(SavingManager.GetInstance().LastInteractedFile == null || SavingManager.GetInstance().LastInteractedFile.Length == 0){
				
				Debug.Log("Rerouting loading last save to restart since last interacted save is not set.");
				cb_RestartLevel();
				return;
			}
			
			isMenuOpen =false;
			StartCoroutine( SavingManager.GetInstance().Load( SavingManager.GetInstance().LastInteractedFile, false));
		}
	}

	public UnityEngine.UI.Text statsUIcntHook;
	public UnityEngine.UI.Button statsUIcloseBtnHook;

	/// <summary>
	/// The statistics submenu opens before the JournalMgr check, so without JournalMgr the panel
	/// shows whatever text it held before.
	/// </summary>
	public void cb_Stats()
	{
		isSubmenuOpen = SubmenuIndex.Statistics;

		if(!JournalMgr.GetInstance())
			return;
		
		// Distances show rounded metres plus miles with three decimals, computed as metres / 1000
		// times kmToMiles; 2500 m becomes 2.5 times that factor.
		statsUIcntHook.text = LocalizationSys.GetWithKey("ID1204", null) //Walking
			+ Mathf.Round(JournalMgr.GetInstance().stats.distanceTravelledOnFoot) + "m ("+ string.Format("{0:0.000}", JournalMgr.GetInstance().stats.distanceTravelledOnFoot/1000f * JournalMgr.Statistics.kmToMiles) + " miles)\n"
				+ LocalizationSys.GetWithKey("ID1208", null) //Tricycle
				+ Mathf.Round(JournalMgr.GetInstance().stats.distanceTravelledOnTricycle)+ "m ("+ string.Format("{0:0.000}", JournalMgr.GetInstance().stats.distanceTravelledOnTricycle/1000f * JournalMgr.Statistics.kmToMiles) + " miles)\n"
				+ LocalizationSys.GetWithKey("ID1209", null) //Items combined: 
				+ JournalMgr.GetInstance().stats.itemsCombined + "\n"
				+ LocalizationSys.GetWithKey("ID1210", null) //Items collected: 
				+ JournalMgr.GetInstance().stats.itemsCollected + "\n"
				+ LocalizationSys.GetWithKey("ID1211", null) //Time spent playing: 
				+ JournalMgr.GetInstance().stats.hoursPlayed + "h " + JournalMgr.GetInstance().stats.minutesPlayed + "min\n"
				+ LocalizationSys.GetWithKey("ID1212", null) //Mindcontrols: 
				+ JournalMgr.GetInstance().stats.mindcontrols + "\n"
				+ LocalizationSys.GetWithKey("ID1213", null) //Confuses: 
				+ JournalMgr.GetInstance().stats.confuses + "\n"
				+ LocalizationSys.GetWithKey("ID1214", null) //Combusts: 
				+ JournalMgr.GetInstance().stats.combusts + "\n"
				+ LocalizationSys.GetWithKey("ID1215", null) //Telekinesis count: 
				+ JournalMgr.GetInstance().stats.telekinesisCount + "\n"
				+ LocalizationSys.GetWithKey("ID1216", null) //Telekinesis carried: 
				+ Mathf.Round(JournalMgr.GetInstance().stats.telekinesisDistance)+ "m ("+ string.Format("{0:0.000}", JournalMgr.GetInstance().stats.telekinesisDistance/1000f * JournalMgr.Statistics.kmToMiles) + " miles)\n"
				+ LocalizationSys.GetWithKey("ID1217", null) //Pictures taken: 
				+ JournalMgr.GetInstance().stats.picturesTaken + "\n"
				+ LocalizationSys.GetWithKey("ID1218", null) //Shootings: 
				+ JournalMgr.GetInstance().stats.shooting + "\n"
				+ LocalizationSys.GetWithKey("ID1219", null) //Spotted: 
				+ JournalMgr.GetInstance().stats.spottings + "\n"
				+ LocalizationSys.GetWithKey("ID1220", null) //Failures: 
				+ JournalMgr.GetInstance().stats.failures;
		
		// Focus goes to the close button so a joypad can leave the panel.
		FindObjectOfType<EventSystem>().SetSelectedGameObject(statsUIcloseBtnHook.gameObject, null);
	}



	/// <summary>
	/// Index into preferences_tabPages. Tab buttons and pages are matched by position, so both
	/// arrays need the same order and a button for every page.
	/// </summary>
	private int preferences_currentTabIndex = 0;
	public GameObject[] preferences_tabButtons;
	public GameObject[] preferences_tabPages;

	/// <summary>
	/// Serializable so the Inspector can assign these UI references on the menu object.
	/// </summary>
	[Serializable]
	public class OptionsUIhook{
		public uiListSelector reso;
		public uiListSelector lang;
		public uiListSelector authLvlSounds;
		public uiListSelector retro_presets;
		public uiListSelector retro_roomtransition;
		public uiListSelector retro_crt;
		public uiListSelector retro_night;
		public uiListSelector retro_camera;
		public Toggle hintSystem;
		public Toggle analyticsSystem;
		public GameObject deleteAllSettings;
		public GameObject deleteInputSettings;
		public Toggle fullscreen;
		public uiListSelector displayNum;
		public Toggle vsync;

		public uiNumberSliderField brightnessField;



		public Toggle enableSound;
		public uiNumberSliderField soundVolumeField;

		public Toggle enableMusic;
		public uiNumberSliderField musicVolumeField;

		public Button applyBtn;
		public Button closeBtn;

		public Button applyBtnAndroid;
		public Button closeBtnAndroid;

		public Slider brightnessSliderAndroid;
		public Slider dragSensitivitySliderAndroid;
		public Slider joypadSizeSliderAndroid;

		public Toggle tapMovement;
		public Toggle dragMovement;
		public Toggle visualJoypad;
		public Toggle edgeMovement;
		public Toggle BT_Joypad;

		public BrightnessPostProcess brightnessScript;

		public uiListView inputListView;

		public GameObject firstSelection;
	}
	public OptionsUIhook preferencesUIhook = new OptionsUIhook();

	[Serializable]
	public class ControlsUIhook{
		public UnityEngine.UI.Button apply;
		public UnityEngine.UI.ScrollRect sRect;
	}
	public ControlsUIhook controlsUIhook = new ControlsUIhook();
	////////////

	public class ProfileDataContainer
	{
		/// <summary>
		/// A profile exists exactly when its prof_name_ key for that index is in PlayerPrefs.
		/// CheckProfiles must run before profileExists or HasProfiles are used, since the array
		/// starts as null.
		/// </summary>
		public bool[] profileExists;
		/// <summary>
		/// Number of profile slots that CheckProfiles scans and cb_Profiles lists: indices 0 to 4.
		/// </summary>
		public  int maxProfileCount = 5;

		public string GetProfileName(int ind)
		{
			// An unnamed slot returns the localized default name.
			return PlayerPrefs.GetString("prof_name_"+ind, LocalizationSys.GetWithKey("ID2392", null));
		}

		public void SetProfileName(int ind, string n)
		{
			// Empty names are ignored, so a slot is never marked as existing with an empty name.
			if(n.Length == 0)
				return;

			PlayerPrefs.SetString("prof_name_"+ind, n);
		}

		public void UnnameProfile(int ind)
		{
			// Deleting the name key frees the slot at the next CheckProfiles.
			PlayerPrefs.DeleteKey("prof_name_"+ind);
		}


		public bool HasProfiles()
		{
			for (int i = 0; i < profileExists.Length; i++) {
				
				if(profileExists[i])
					return true;
			}
			return false;
		}
		public void CheckProfiles()
		{
			profileExists = new bool[maxProfileCount];
			for (int i = 0; i < maxProfileCount; i++) {
				
				profileExists[i] = PlayerPrefs.HasKey("prof_name_"+i);
			}
		}
	}
	public ProfileDataContainer profData = new ProfileDataContainer();



	////////////
	public void cb_Preferences()
	{
		// Opens the Android options submenu, rebuilds its radio groups from freshly retrieved
		// options, and rewires every slider, toggle and button listener. Each listener writes
		// straight into optionsData and marks it dirty; only the apply button saves.
		isSubmenuOpen = SubmenuIndex.AndroidOptions;

		// Old radio buttons are queued for destruction and remain children until the frame ends.
		for (int i = uiAndroidLanguageGroup.childCount - 1; i >= 0; i--) {
			
			Destroy(uiAndroidLanguageGroup.GetChild(i).gameObject);
		}

		for (int i = uiAndroidTransGroup.childCount - 1; i >= 0; i--) {
			
			Destroy(uiAndroidTransGroup.GetChild(i).gameObject);
		}


		for (int i = uiAndroidCRTGroup.childCount - 1; i >= 0; i--) {
			
			Destroy(uiAndroidCRTGroup.GetChild(i).gameObject);
		}

		for (int i = uiAndroidNightGroup.childCount - 1; i >= 0; i--) {
			
			Destroy(uiAndroidNightGroup.GetChild(i).gameObject);
		}

		for (int i = uiAndroidCameraGroup.childCount - 1; i >= 0; i--) {
			
			Destroy(uiAndroidCameraGroup.GetChild(i).gameObject);
		}




		// Reading the stored values here drops any unsaved edit left from a previous visit.
		optionsData.Retrieve();

		// Deleting all settings reloads the scene, so it is only offered outside a game, matching
		// the check in DeleteAllPreferences.
		preferencesUIhook.deleteAllSettings.SetActive(! currentlyInGame);
		
		for (int i = 0; i < SavedLocalization.Get.languages.Length; i++) {
			
			// Group 4 is language: one flag button per language, checked when its index equals
			// androidLanguage.
			AddRadioButton(SavedLocalization.Get.languages[i].name, uiAndroidLanguageGroup, 4, i, optionsData.androidLanguage ); 
		}
		// This pass still sees the old toggles queued for destruction; the Invoke below repeats
		// every group 0.01 s later, when only the new ones remain.
		FixNavigation(uiAndroidLanguageGroup, true);

		AddRadioButton(LocalizationSys.GetWithKey("ID2374", null /* Fast */ ), uiAndroidTransGroup, 0, 0, optionsData.set_retro_roomtransitions ); 
		AddRadioButton(LocalizationSys.GetWithKey("ID2375", null /* Slow */ ), uiAndroidTransGroup, 0, 1, optionsData.set_retro_roomtransitions ); 
		AddRadioButton(LocalizationSys.GetWithKey("ID2376", null /* Supaslow */ ), uiAndroidTransGroup, 0, 2, optionsData.set_retro_roomtransitions ); 

		FixNavigation(uiAndroidTransGroup);

		AddRadioButton(LocalizationSys.GetWithKey("ID2377", null /* off */ ), uiAndroidCRTGroup, 1, 0, optionsData.set_retro_crt ); 
		AddRadioButton(LocalizationSys.GetWithKey("ID2378", null /* subtle */ ), uiAndroidCRTGroup, 1, 1, optionsData.set_retro_crt ); 
		AddRadioButton(LocalizationSys.GetWithKey("ID2379", null /* extreme */ ), uiAndroidCRTGroup, 1, 2, optionsData.set_retro_crt ); 

		FixNavigation(uiAndroidCRTGroup);

		AddRadioButton(LocalizationSys.GetWithKey("ID2380", null /* transparent */ ), uiAndroidNightGroup, 2, 0, optionsData.set_retro_night ); 
		AddRadioButton(LocalizationSys.GetWithKey("ID2381", null /* opaque */ ), uiAndroidNightGroup, 2, 1, optionsData.set_retro_night ); 

		FixNavigation(uiAndroidNightGroup);

		AddRadioButton(LocalizationSys.GetWithKey("ID2382", null /* smooth */ ), uiAndroidCameraGroup, 3, 0, optionsData.set_retro_camera ); 
		AddRadioButton(LocalizationSys.GetWithKey("ID2383", null /* clunky */ ), uiAndroidCameraGroup, 3, 1, optionsData.set_retro_camera ); 

		FixNavigation(uiAndroidCameraGroup);

		Invoke("fixNavigations", 0.01f);






		//Slider is not designed to work well with 2nd degree lerps
		float consideredValue = optionsData.set_brightness; 
		// The slider holds b² + 2b and the listener inverts it with √(v + 1) − 1. Example:
		// brightness 0.5 gives 1.25 on the slider, and √2.25 − 1 = 0.5 comes back.
		consideredValue = consideredValue * consideredValue + 2* consideredValue; //so that default 0 is at 0
		// Listeners are removed before the value is set, so loading the slider marks nothing
		// dirty.
		preferencesUIhook.brightnessSliderAndroid.onValueChanged.RemoveAllListeners();
		preferencesUIhook.brightnessSliderAndroid.value = consideredValue;
		// The brightness effect previews the stored value immediately.
		preferencesUIhook.brightnessScript.brightness = optionsData.set_brightness;

		if(menuCamera != null){
			menuCamera.SetActive(true);
		}

		preferencesUIhook.brightnessSliderAndroid.onValueChanged.AddListener((float value) => { //revert settings
			
			optionsData.MarkDirty();
			value = Mathf.Sqrt(value + 1) - 1; //inverse goes this way
			
			//do not stack with the old value..let it reverse back by slider
			optionsData.set_brightness = value;
			
			// The preview follows the slider; applied_brightness only changes when the options are
			// saved.
			preferencesUIhook.brightnessScript.brightness = value;
		});


		// The listeners of the last opening go before each value is set, so setting it marks
		// nothing dirty and the listeners do not pile up.
		preferencesUIhook.dragSensitivitySliderAndroid.onValueChanged.RemoveAllListeners();
		preferencesUIhook.dragSensitivitySliderAndroid.value = optionsData.dragSensitivity;
		preferencesUIhook.dragSensitivitySliderAndroid.onValueChanged.AddListener((float value) => {
			
			optionsData.MarkDirty();
			// Adding 0.1 before truncating keeps a slider value such as 2.9999 from becoming 2;
			// whole slider values map to the same int.
			optionsData.dragSensitivity = (int)(value+0.1f);
		});


		preferencesUIhook.joypadSizeSliderAndroid.onValueChanged.RemoveAllListeners();
		preferencesUIhook.joypadSizeSliderAndroid.value = optionsData.joypadSize;
		preferencesUIhook.joypadSizeSliderAndroid.onValueChanged.AddListener((float value) => {
			
			optionsData.MarkDirty();
			optionsData.joypadSize = value;
		});


		preferencesUIhook.dragMovement.onValueChanged.RemoveAllListeners();
		preferencesUIhook.dragMovement.isOn = optionsData.dragMovement;
		preferencesUIhook.dragMovement.onValueChanged.AddListener((bool value) => {
			
			optionsData.MarkDirty();
			optionsData.dragMovement = value;
		});

		preferencesUIhook.tapMovement.onValueChanged.RemoveAllListeners();
		preferencesUIhook.tapMovement.isOn = optionsData.tapMovement;
		preferencesUIhook.tapMovement.onValueChanged.AddListener((bool value) => {
			
			optionsData.MarkDirty();
			optionsData.tapMovement = value;
		});


		preferencesUIhook.visualJoypad.onValueChanged.RemoveAllListeners();
		preferencesUIhook.visualJoypad.isOn = optionsData.visualJoypad;
		preferencesUIhook.visualJoypad.onValueChanged.AddListener((bool value) => {
			
			optionsData.MarkDirty();
			optionsData.visualJoypad = value;
		});


		preferencesUIhook.edgeMovement.onValueChanged.RemoveAllListeners();
		preferencesUIhook.edgeMovement.isOn = optionsData.edgeMovement;
		preferencesUIhook.edgeMovement.onValueChanged.AddListener((bool value) => {

			optionsData.MarkDirty();
			optionsData.edgeMovement = value;
		});


		preferencesUIhook.BT_Joypad.onValueChanged.RemoveAllListeners();
		preferencesUIhook.BT_Joypad.isOn = optionsData.btJoypad;
		preferencesUIhook.BT_Joypad.onValueChanged.AddListener((bool value) => {
			
			optionsData.MarkDirty();
			optionsData.btJoypad = value;
		});


		preferencesUIhook.applyBtnAndroid.onClick.RemoveAllListeners();
		if(uiSoundSys.GetInstance())
			uiSoundSys.GetInstance().AssignToSingleButton(preferencesUIhook.applyBtnAndroid);

		// Saves the values first, then pushes them to other systems. All uiLocLine components are
		// re-enabled, including inactive ones found by Resources.FindObjectsOfTypeAll. The menu
		// then returns to the top and the options are reloaded.
		preferencesUIhook.applyBtnAndroid.onClick.AddListener(() => {
			
		
			//save
			optionsData.Save();
			optionsData.Apply();
			Debug.Log("Option saves");
			
			/////UI Only
			uiLocLine[] liveRefreshUIelements = Resources.FindObjectsOfTypeAll<uiLocLine>();
			for (int i = 0; i < liveRefreshUIelements.Length; i++) {
				liveRefreshUIelements[i].enabled = true;
			}


			OpenMenu();
			ReloadOptionsData();
		});


		preferencesUIhook.closeBtnAndroid.onClick.RemoveAllListeners();
		if(uiSoundSys.GetInstance())
			uiSoundSys.GetInstance().AssignToSingleButton(preferencesUIhook.closeBtnAndroid);

		// Closing goes through the same prompt as ESC.
		preferencesUIhook.closeBtnAndroid.onClick.AddListener(() => {
			
			PromptPreferencesApply();
		});

	}

	/// <summary>
	/// With unsaved edits, arms a prompt whose callback discards them; without edits it returns to
	/// the top menu at once. Discarding means re-reading PlayerPrefs into optionsData.
	/// </summary>
	private void PromptPreferencesApply(){

		if(optionsData.IsDirty()){

			messageSystem.ArmPrompt(LocalizationSys.GetWithKey("ID2459", null) , LocalizationSys.GetWithKey("ID2460", null),  LocalizationSys.GetWithKey("ID2461", null), null, () => { //ApplyCallback (SpacePress)
				//discard changes
				OpenMenu();
				ReloadOptionsData();
			});
		}else{
			
			//discard changes
			OpenMenu();
			ReloadOptionsData();
		}
	}


	/// <summary>
	/// Links the top buttons in a loop: up goes to the previous child and down to the next,
	/// wrapping at both ends. Example with 7 buttons: button 0 goes up to 6, and 6 goes down to 0.
	/// A neighbour without a Selectable leaves that direction empty.
	/// </summary>
	private void MakeTopMenuItemsNavigationExplicit()
	{
		for (int i = 0; i < uiMainButtonGroup.childCount; i++) {
			
			Selectable selectable = uiMainButtonGroup.GetChild(i).GetComponent<Selectable>();
			if(selectable)
			{
				
				Selectable prevsel = null;
				Transform prevselTF = uiMainButtonGroup.GetChild( i > 0 ? i - 1 : uiMainButtonGroup.childCount - 1);
				if(prevselTF)
				{
					prevsel = prevselTF.GetComponent<Selectable>();
				}
				
				Selectable nextsel = null;
				Transform nextselTF = uiMainButtonGroup.GetChild( i < uiMainButtonGroup.childCount-1 ? i + 1 : 0);
				if(nextselTF)
				{
					nextsel = nextselTF.GetComponent<Selectable>();
				}
				
				
				Navigation nav;
				nav = new Navigation();
				nav.mode = Navigation.Mode.Explicit;
				nav.selectOnUp = prevsel;
				nav.selectOnDown = nextsel;
				
				selectable.navigation = nav;
			}
		}
		
	}
	

	/// <summary>
	/// Instantiates the button prefab under the top group, keeping its local layout, sets its label
	/// and binds a single callback. It returns the new object so callers can focus it.
	/// </summary>
	GameObject AddTopMenuItem(string name, UnityAction cb)
	{
		RectTransform added = (RectTransform)Instantiate(pref_MainMenuButton);
		added.SetParent(uiMainButtonGroup, false);
		added.GetComponentInChildren<Text>().text = name;
		added.GetComponent<Button>().onClick.RemoveAllListeners();
		added.GetComponent<Button>().onClick.AddListener(cb);

		return added.gameObject;
	}
	
	// Use this for initialization
	void Start () {

		///CUSTOM AndroID
		UnityEngine.Screen.autorotateToPortrait = false;
		UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
		UnityEngine.Screen.autorotateToLandscapeLeft = true;
		UnityEngine.Screen.autorotateToLandscapeRight = true;
		UnityEngine.Screen.orientation = ScreenOrientation.AutoRotation;
		///CUSTOM END

		uiRoot.SetActive(isMenuOpen);


		if (openOnStartup) {

			// Profile 0 is named and selected before the check below, so the check finds a valid
			// current profile.
			profData.SetProfileName(0, "The Profile");
			PlayerPrefs.SetInt("currentProfile", 0);

			profData.CheckProfiles();

			//try load last profile if exists
			bool hasSomeProfile = false;
			for (int i = 0; i < profData.profileExists.Length; i++) {
				
				if(profData.profileExists[i]){
					hasSomeProfile = true;
					break;
				}
			}

			if(hasSomeProfile)
			{
				int cur = PlayerPrefs.GetInt("currentProfile", 0);
				if( cur < 0 || cur >= profData.profileExists.Length || !profData.profileExists[cur])
				{
					hasSomeProfile =false;
				}
			}
			
			OpenMenu(); //open main menu otherwise stuff will break

			if(!hasSomeProfile)
			{
				Invoke("cb_Profiles", 0.01f);
			}
		} else {
			CloseMenu();
		}
		
		// Bindings load first, then options; Retrieve must run before Apply so that Apply pushes
		// the stored values.
		LoadInputSettings();


		optionsData.Retrieve();
		optionsData.Apply(false);



		// Set only after OpenMenu above, so a menu opened on startup uses the previous value,
		// which is false unless OnLevelWasLoaded already ran.
		currentlyInGame = (FindObjectOfType<SavingManager>()) ? true : false;
	}


	/// <summary>
	/// Turns off the menu camera and hides the root. The submenu state is left as it was and is
	/// reset by the next OpenMenu.
	/// </summary>
	public override void CloseMenu()
	{
		if(menuCamera){
			menuCamera.SetActive(false);
		}

		isMenuOpen = false;
		if(uiRoot)
			uiRoot.SetActive(false);
	}

	
	/// <summary>
	/// Outside a game it clears bindings and options, destroys this persistent instance and reloads
	/// the current scene, so everything starts from defaults. In game it only logs a warning.
	/// </summary>
	public void DeleteAllPreferences()
	{
		if(!currentlyInGame){
			ClearInputSettings();
			optionsData.Delete();
			Destroy(this.gameObject);
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

			} else {
			Debug.LogWarning("DeleteAllPreferences works only in main menu, since it needs to reload the scene.");		
		}

	}

	/// <summary>
	/// Resets bindings through InputManager, remembers the visible preferences page, rebuilds the
	/// preferences submenu and reopens that page.
	/// </summary>
	public void DeleteAllInputSettings()
	{		
		if(InputManager.GetInstance())
		{
			InputManager.GetInstance().SetKeysToDefault();
		}
		
		GameObject active = null;
		for (int i = 0; i < preferences_tabPages.Length; i++) {
			if(preferences_tabPages[i].activeSelf)
			{
				active = preferences_tabPages[i];
				break;
			}
		}
		cb_Preferences();
		OpenPreferencesTab(active);
	}
	
	
	/// <summary>
	/// The pending flag is set before the coroutine starts, so a Retrieve during the switch keeps
	/// the chosen resolution.
	/// </summary>
	public void ForceResoChange()
	{
		IsForcedResoPending = true;
		StartCoroutine(internal_ForceResolution());
	}
	public bool IsForcedResoPending { get; private set; }

	IEnumerator internal_ForceResolution()
	{
		// Steps to the next listed resolution in a window, wrapping past the end. Example: with 4
		// modes and index 3 it switches to mode 0, then back to mode 3.
		int ri = optionsData.set_resolution_index +1;//preferences skip ahead to refresh display and so it circles back again
		if(ri >= Screen.resolutions.Length)
		{
			ri =0;
		}
		Resolution reso = Screen.resolutions[ri];
		Screen.SetResolution(reso.width, reso.height, false);
		
		//android requires some post processing and updates first
		yield return null;
		// Six frames pass before the final switch.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		
		Resolution reso2 = Screen.resolutions[optionsData.set_resolution_index];
		// Only the final switch uses the fullscreen setting, and the pending flag clears after it.
		Screen.SetResolution(reso2.width, reso2.height, optionsData.set_fullscreen);
		IsForcedResoPending = false;
	}




	




	//These variables are refreshed upon options menu open
	public void ReloadOptionsData()
	{
		// Drops unsaved edits by re-reading PlayerPrefs.
		if(optionsData != null)
			optionsData.Retrieve();
	}
	
	/// <summary>
	/// Returns the applied value, which lags the slider until the options are saved;
	/// previewBrightness returns the live slider value.
	/// </summary>
	public float Brightness
	{
		get{
			if(optionsData == null)
				return 0;
			return optionsData.applied_brightness;
		}
	}
	public float previewBrightness
	{
		get{
			if(optionsData == null)
				return 0;
			return optionsData.set_brightness;
		}
	}
	public float Contrast
	{
		get{
			// Defaults to 1, the neutral contrast, like the field initialiser.
			if(optionsData == null)
				return 1;
			return optionsData.applied_contrast;
		}
	}
	public int RetroRoomTransition
	{
		get{
			if(optionsData == null)
				return 0;
			return optionsData.set_retro_roomtransitions;
		}
	}
	public int RetroCRT
	{
		get{
			if(optionsData == null)
				return 0;
			return optionsData.set_retro_crt;
		}
	}
	public int RetroNight
	{
		get{
			if(optionsData == null)
				return 0;
			return optionsData.set_retro_night;
		}
	}	

	public int RetroCamera
	{
		get{
			if(optionsData == null)
				return 0;
			return optionsData.set_retro_camera;
		}
	}
	public bool TeddyBears
	{
		get{
			if(optionsData == null)
				return true;
			return optionsData.set_teddys;
		}
	}
	public bool AnalyticsAllowed
	{
		get{
			if(optionsData == null)
				return true;
			return optionsData.set_analytics;
		}
	}
	public bool tapMovement
	{
		get{
			if(optionsData == null)
				return true;
			return optionsData.tapMovement;
		}
	}
	public bool dragMovement
	{
		get{
			if(optionsData == null)
				return true;
			return optionsData.dragMovement;
		}
	}
	public bool visualJoypad
	{
		get{
			if(optionsData == null)
				return false;
			return optionsData.visualJoypad;
		}
	}
	public bool edgeMovement
	{
		get{
			if(optionsData == null)
				return false;
			return optionsData.edgeMovement;
		}
	}
	public float dragSensitivity
	{
		get{
			if(optionsData == null)
				return 1.0f;
			// The stored int is returned as a float.
			return optionsData.dragSensitivity;
		}
	}


	public float joypadSize
	{
		get{
			if(optionsData == null)
				return 1.0f;
			return optionsData.joypadSize;
		}
	}

	public bool physicalJoypad
	{
		get{
			if(optionsData == null)
				return false;
			return optionsData.btJoypad;
		}
	}

	public int androidLanguage
	{
		get{
			if(optionsData == null)
				return PlayerPrefs.GetInt("android_language", 0);
			return optionsData.androidLanguage;
		}
	}

	public Transform pref_MainMenuButton;
	public Transform pref_InputButton;
	public Transform pref_ProfileItem;
	public Transform pref_SavegameItem;

	/// <summary>
	/// Roots for main-menu-only and game-only elements; OpenMenu shows exactly one of them
	/// according to currentlyInGame.
	/// </summary>
	public Transform uiDedicatedMainMenuElementsRoot;
	public Transform uiDedicatedGameOnlyElementsRoot;
	
	/// <summary>
	/// Holds only the generated top buttons. OpenMenu clears it and the setters toggle interactable
	/// on every child, so each child needs a Button.
	/// </summary>
	public Transform uiMainButtonGroup;
	public Transform uiInputButtonGroup;
	
	public Transform uiProfileText;
	
	public Transform uiSubmenuRoot;
	
	public Transform uiSubmenuOptions;
	public Transform uiSubmenuDeleteOptions;
	public Transform uiSubmenuControls;
	public Transform uiSubmenuDelete;
	public Transform uiSubmenuLoadScreen;
	public Transform uiSubmenuStats;
	public Transform uiSubmenuProfiles;
	public Transform uiSubmenuProfileName;
	public Transform uiSubmenuQuit;

	public Transform uiSubmenuAndroidOptions;
	public Transform uiSubmenuAndroidLoadScreen;
	/// <summary>
	/// ESC closes the first of these that is active in the hierarchy.
	/// </summary>
	public Transform[] uiAndroidPanels;
	public Transform uiAndroidTransGroup;
	public Transform uiAndroidCRTGroup;
	public Transform uiAndroidNightGroup;
	public Transform uiAndroidCameraGroup;
	public Transform uiAndroidLanguageGroup;
	public Transform pref_AndroidOptionButton;

	public Transform pref_AndroidFlagButton;
	public Sprite[] uiAndroidFlags; //must fit languages list in localization file!

	public Transform uiControlsContainer;
	public Transform uiProfilesContainer;
	public Transform uiProfilesCancel;
	public Transform uiProfilesDelete;
	public Transform uiSavesContainer;

	/// <summary>
	/// Creates a toggle under parent, joins the parent's ToggleGroup and checks it when n equals
	/// active. group picks the field written on selection: 0 room transitions, 1 CRT, 2 night, 3
	/// camera, 4 language. Group 4 also uses the flag prefab and that language's flag sprite.
	/// </summary>
	private GameObject AddRadioButton(string name, Transform parent, int group, int n, int active)
	{
		RectTransform added;
		if(group == 4)
		{
			added = (RectTransform)Instantiate(pref_AndroidFlagButton);
			added.GetComponentInChildren<Image>().sprite = SavedLocalization.Get.languages[n].flag;
		}else{

			added = (RectTransform)Instantiate(pref_AndroidOptionButton);
		}
		added.SetParent(parent, false);

		ToggleGroup tg = parent.GetComponent<ToggleGroup>();
		Toggle toggle = added.GetComponent<Toggle>();
		// isOn is set before the listener is added, so building the group marks nothing dirty.
		toggle.isOn = (n == active);
		toggle.group = tg;

		added.GetComponentInChildren<Text>().text = name;
		
		added.GetComponent<Toggle>().onValueChanged.AddListener((bool arg) => {
			
			// Only the newly checked toggle acts; the group's uncheck of the old one passes false
			// and is ignored.
			if(arg)
			{
				switch(group)
				{
				case 0: optionsData.set_retro_roomtransitions = n; break;
				case 1: optionsData.set_retro_crt = n; break;
				case 2: optionsData.set_retro_night = n; break;
				case 3: optionsData.set_retro_camera = n; break;
				case 4: optionsData.androidLanguage = n; break;
				default: break;
				}
				
				optionsData.MarkDirty();
			}
			
			
		});

		return added.gameObject;
	}
	/// <summary>
	/// Links a group's toggles with explicit navigation, using the first Button found under the
	/// group's parent as the back button. In vertical groups up goes to the previous toggle (the
	/// first goes up to back), down wraps and left goes to back. In horizontal groups left and
	/// right wrap and up goes to back. Example with 3 horizontal toggles: toggle 0 goes left to
	/// toggle 2.
	/// </summary>
	private void FixNavigation(Transform group, bool vertical = false)
	{
		Debug.Log("Fix Nav: " + group.name);
		Button backBtn = group.parent.GetComponentInChildren<Button>();
		
		List<Toggle> spawns = new List<Toggle>();
		
		foreach (Transform item in group) {
			
			Toggle selectable = item.GetComponent<Toggle>();
			spawns.Add( selectable);
		}
		
		
		for (int i = 0; i < spawns.Count; i++) {
			
			Navigation nav = spawns[i].navigation;
			nav.mode = Navigation.Mode.Explicit;			
			nav.selectOnUp = backBtn;
			
			if(vertical)
			{
				if(i>0)
					nav.selectOnUp = spawns[i-1];
				
				nav.selectOnDown = (i < spawns.Count - 1) ? spawns[i+1] : spawns[0];
				nav.selectOnLeft = backBtn;
				
			}else{
				
				nav.selectOnLeft = (i>0) ? spawns[i-1] : spawns[spawns.Count-1];
				nav.selectOnRight = (i<spawns.Count-1) ? spawns[i+1] : spawns[0];
			}
			
			spawns[i].navigation = nav;
		}
		
		// The back button leads down and right to the first toggle, so a group with a back button
		// must hold at least one toggle.
		if(backBtn)
		{
			Navigation nav = backBtn.navigation;
			nav.mode = Navigation.Mode.Explicit;
			nav.selectOnDown = spawns[0];
			nav.selectOnRight = spawns[0];
			backBtn.navigation = nav;
		}
	}

	/// <summary>
	/// Delayed rerun for every group once the destroyed toggles are gone.
	/// </summary>
	void fixNavigations()
	{

		FixNavigation(uiAndroidLanguageGroup, true);
		FixNavigation(uiAndroidTransGroup);
		FixNavigation(uiAndroidCRTGroup);
		FixNavigation(uiAndroidNightGroup);
		FixNavigation(uiAndroidCameraGroup);



	}


	/// <summary>
	/// Opens the delete-options confirmation with its first control focused.
	/// </summary>
	public void cb_DeleteOptions()
	{
		isSubmenuOpen = SubmenuIndex.DeleteOptions;
		FindObjectOfType<EventSystem>().SetSelectedGameObject(delPrefsFirstSelection_uiHook, null);
	}

	public void cb_DeleteGame()
	{
		isSubmenuOpen = SubmenuIndex.DeleteProf;
		FindObjectOfType<EventSystem>().SetSelectedGameObject(delete_uiHook_firstSelection, null);
	}

	/// <summary>
	/// Rescans profiles and rebuilds one item per slot with its exists flag, focusing the first.
	/// Cancel and delete appear only when the current profile exists, matching the ESC rule in
	/// Update. The pending hotkey selection is dropped so it does not override this focus.
	/// </summary>
	public void cb_Profiles()
	{
		isSubmenuOpen = SubmenuIndex.Profiles;
		PendingSelectionObjectForKeyReleases = null;


		profData.CheckProfiles();
		for (int i = uiProfilesContainer.childCount - 1; i >= 0; i--) {

			Destroy(uiProfilesContainer.GetChild(i).gameObject);
		}

		GameObject selectNext = null;
		for (int i = 0; i < profData.maxProfileCount; i++) {
			
			RectTransform obj = Instantiate(pref_ProfileItem) as RectTransform;
			obj.SetParent(uiProfilesContainer, false);
			obj.GetComponent<uiProfileItem>().InitData(i, profData.profileExists[i]);

			if(!selectNext)
				selectNext = obj.gameObject;
		}
		int cur = PlayerPrefs.GetInt("currentProfile", 0);
		bool eval = false;
		if( profData.profileExists.Length >= cur)
		{
			eval = profData.profileExists[cur]; 
		}
		uiProfilesCancel.gameObject.SetActive( profData.HasProfiles() && eval);
		uiProfilesDelete.gameObject.SetActive( uiProfilesCancel.gameObject.activeSelf );


		if(selectNext)
		{
			FindObjectOfType<EventSystem>().SetSelectedGameObject(selectNext, null);
		}
	}

	/// <summary>
	/// The time check lets only the latest message's timer hide the text. Example: messages at 10 s
	/// and 12 s set the limit to 17 s, so the call at 15.01 s does nothing and the one at 17.01 s
	/// hides it.
	/// </summary>
	void HideProfileCreationFeedback()
	{
		if(Time.time > _profCreatHideAllowed)
			uiProfileCreationFeedbackText.gameObject.SetActive(false);
	}

	float _profCreatHideAllowed = 0;

	void SetProfileCreationFeedback(string str)
	{
		uiProfileCreationFeedbackText.text = str;
		uiProfileCreationFeedbackText.gameObject.SetActive(true);
		_profCreatHideAllowed = Time.time + 5.0f;
		Invoke("HideProfileCreationFeedback", 5.01f);
	}


	public UnityEngine.UI.Selectable uiLoadMenuPrevPage;
	public UnityEngine.UI.Selectable uiLoadMenuNextPage;
	public UnityEngine.UI.Button uiLoadMenuCancel;
	public uiPagedListController uiLoadListController;
	public uiListView ui_loadListView;
	public RectTransform ui_AndroidLoadList;



	public UnityEngine.GameObject loadingScreen_uiHook;
	public UnityEngine.GameObject mm_top_luciusTitleImg;
	public uiTriggerMainMenuMessage messageSystem;
	public UnityEngine.GameObject small_title_obj;
	public UnityEngine.GameObject submenu_border;



	/// <summary>
	/// Trims the typed name and rejects, each with a feedback message, a name already used by an
	/// existing profile or equal to the localized default name. It then names the current profile
	/// and returns to the top menu. An empty name is not stored and the prompt stays open.
	/// </summary>
	public void SubmitProfile(){

		profileName_uiHook.text = profileName_uiHook.text.Trim();

		for (int i = 0; i < profData.maxProfileCount; i++) {
		
			if(profData.profileExists[i] && profData.GetProfileName(i) == profileName_uiHook.text)
			{
				SetProfileCreationFeedback(LocalizationSys.GetWithKey("ID2394", null));
				return;
			}
		}

		string[] forbidden = new string[]{
			LocalizationSys.GetWithKey("ID2392", null) //default naming
		};
		for (int i = 0; i < forbidden.Length; i++) {
			
			if(forbidden[i] == profileName_uiHook.text)
			{
				SetProfileCreationFeedback(LocalizationSys.GetWithKey("ID2393", null));
				return;
			}
		}

		profData.SetProfileName(PlayerPrefs.GetInt("currentProfile", 0), profileName_uiHook.text);

		if(profileName_uiHook.text == string.Empty)
		   return;


		OpenMenu();
	}

	public UnityEngine.UI.Text uiProfileCreationFeedbackText;

	public UnityEngine.UI.InputField profileName_uiHook;
	public UnityEngine.GameObject profileName_applyBtn_uiHook;

	public GameObject delete_uiHook_firstSelection;
	public GameObject quit_uiHook_firstSelection;
    public GameObject delPrefsFirstSelection_uiHook;

    /// <summary>
    /// Opens the name prompt, prefilled with the machine name, or with the Steam persona name when
    /// SteamManager is initialized.
    /// </summary>
    public void cb_ProfileNamePrompt()
	{
		isSubmenuOpen = SubmenuIndex.ProfilesNamePrompt;
		
		uiProfileCreationFeedbackText.gameObject.SetActive(false);
		
		
		profileName_uiHook.text = System.Environment.MachineName; //Default
		if(SteamManager.Initialized)
		{
			profileName_uiHook.text = Steamworks.SteamFriends.GetPersonaName();
		}
		// Returning '\0' drops the typed character: newlines are dropped, and so is anything
		// inserted at a position past 40.
		profileName_uiHook.onValidateInput += delegate (string input, int charind, char added) {

			if(added == '\n')
				added = '\0';

			if(charind > 40)
			{
				added = '\0';
			}

			return added;
		};

		
		// A name made of a single space is cleared.
		profileName_uiHook.onValueChanged.AddListener(delegate(string a) {
			
			if(profileName_uiHook.text == " ")
			{
				profileName_uiHook.text = string.Empty;
			}
		});


		FindObjectOfType<EventSystem>().SetSelectedGameObject(profileName_uiHook.gameObject, null);
	}

	/// <summary>
	/// Destroys this persistent instance before loading the scene named in creditsLevel.
	/// GoogleAnalyticsMgr must exist, since it is called without a null check.
	/// </summary>
	public void cb_Credits()
	{

		Destroy(this.gameObject); //prevent showing options in Credits
		if(GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
		{
			UniversalAnalytics.LogEvent("credits", "triggered_credits_from_main_menu");
		}
		SceneManager.LoadScene( creditsLevel);
	}

	/// <summary>
	/// For Main menu
	/// </summary>
	public string creditsLevel;

	/// <summary>
	/// Same pattern as cb_Credits, loading the scene named in galleryLevel.
	/// </summary>
	public void cb_Gallery()
	{

		Destroy(this.gameObject); //prevent showing options in Gallery
		if(GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
		{
			UniversalAnalytics.LogEvent("gallery", "triggered_gallery_from_main_menu");
		}
		SceneManager.LoadScene( galleryLevel);
	}

	/// <summary>
	/// For Main menu
	/// </summary>
	public string galleryLevel;


	/// <summary>
	/// Opens the quit confirmation with its first control focused.
	/// </summary>
	public void cb_Quit()
	{
		isSubmenuOpen = SubmenuIndex.QuitMenu;
		FindObjectOfType<EventSystem>().SetSelectedGameObject(quit_uiHook_firstSelection, null);
		
	}
	/// <summary>
	/// Deletes the current profile's save folder with all its contents, frees the profile name,
	/// sets the profile label to a fixed localized string and reopens the profile list.
	/// </summary>
	public void DeleteGame()
	{
		string folder = Application.persistentDataPath + "/saves/profile_" + PlayerPrefs.GetInt("currentProfile", 0);
		if(Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		profData.UnnameProfile(PlayerPrefs.GetInt("currentProfile", 0));
		uiProfileText.GetComponent<uiLocLine>().AssignVariables(new string[]{ LocalizationSys.GetWithKey("ID2360", null) });
		cb_Profiles();
	}
	public void QuitGame()
	{
		Application.Quit();
	}


	/// <summary>
	/// Shows only the page equal to tab and gives its button a grey normal colour (171/255, about
	/// 0.67 per channel), turning the other buttons white. It records the index and focuses that
	/// button. The apply and close buttons then point up and down to the page's
	/// ui_prefGuideLayoutUpSel targets when present, and keep their previous targets otherwise.
	/// </summary>
	public void OpenPreferencesTab(GameObject tab){

		for (int i = 0; i < preferences_tabPages.Length; i++) {
			bool on = preferences_tabPages[i] == tab;
			preferences_tabPages[i].SetActive(on);

			Button tabbtn = preferences_tabButtons[i].GetComponent<Button>();
			if(tabbtn != null)
			{
				ColorBlock cb = tabbtn.colors;
				cb.normalColor = on ? new Color(171f/255f, 171f/255f, 171f/255f) : Color.white; // highlight pressed tab with a color modification
				tabbtn.colors = cb;
			}
			if(on)
			{
				preferences_currentTabIndex = i;
				FindObjectOfType<EventSystem>().SetSelectedGameObject(preferences_tabButtons[i], null);
			}
			
		}
		
		ui_prefGuideLayoutUpSel setNavigationTargets = tab.GetComponent<ui_prefGuideLayoutUpSel>();
		Navigation nav = preferencesUIhook.applyBtn.navigation;
		if(setNavigationTargets)
		{
			nav.selectOnUp = setNavigationTargets.upSelectionTarget; //back to tab button
			nav.selectOnDown = setNavigationTargets.downSelectionTarget; //first tab selectable
		}
		preferencesUIhook.applyBtn.navigation = nav;
		
		nav = preferencesUIhook.closeBtn.navigation;
		if(setNavigationTargets)
		{
			nav.selectOnUp = setNavigationTargets.upSelectionTarget;
			nav.selectOnDown = setNavigationTargets.downSelectionTarget;
		}
		preferencesUIhook.closeBtn.navigation = nav;
	}

	//upgrade for central UI MGR: mandatory functions
	public override bool IsMenuOpen()
	{
		return isMenuOpen;
	}

	/// <summary>
	/// Turned on by cb_Preferences and off by CloseMenu; both check for it first, so it may be left
	/// unassigned.
	/// </summary>
	public UnityEngine.GameObject menuCamera;

}
