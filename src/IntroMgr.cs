/*
 * Runs a scene's startup sequence: a timed disclaimer, an optional analytics question, two loader
 * screens, a logo splash, then a list of image frames with typed narration, before loading the
 * next scene in build order. Update works as a state machine in which the first active stage
 * handles the frame and returns, so which GameObjects are active decides the current stage. Each
 * frame fades in on crossfadeImage over the previous image, which is held on splashFrame. A skip
 * from the keyboard, joystick or Skip shows the loading screen and ends the intro through Finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using rnd=UnityEngine.Random;
using UnityEngine.SceneManagement;

public class IntroMgr : MonoBehaviour {
	
	/// <summary>
	/// One step of the frame sequence; duration is in seconds, and narration is a key passed to
	/// LocalizationSys.GetWithKey whose text is typed out letter by letter.
	/// </summary>
	[Serializable]
	public class Frame {
		public Sprite image;
		[LocalizationField]
		public string narration;
		public float duration = 5;
		public bool useStripes = true;
		public bool useFullscreen;
		public bool useBackgroundFlashing;
		public AudioClip startAudio;
	}

	public float crossfadeDuration = 0.5f;
	public float typeLetterDuration = 0.2f;
	public float textInducedEndingDelay = 2;
	/// <summary>
	/// Number of steps each fade is quantized into: alphas are rounded to multiples of
	/// 1/fadeChopper, so with 10 a fade moves in jumps of 0.1; zero gives 0/0, which is NaN.
	/// </summary>
	public int fadeChopper = 10;
	
	public Image splashFrame;
	public Image crossfadeImage;
	public Text narrationTxt;
	
	public GameObject stillframeObject, loaderObject, secondLoadingObject, logoSplash;
	public GameObject loadingScreen;
	public GameObject disclaimer;
	public GameObject musicManager;
	public GameObject analyticsPanel;
	/// <summary>
	/// These four durations count seconds since the scene loaded, not since their own stage began,
	/// because Update compares them with Time.timeSinceLevelLoad.
	/// </summary>
	public float disclaimerduration=5;
	public float loaderDuration = 8;
	public float secloadDuration = 7;
	public float logoDuration = 17;
	public Text errorMsg;
	
	/// <summary>
	/// -1 means no frame has been shown yet; the advance step in Update treats that as due at once
	/// and moves to frame 0.
	/// </summary>
	int index = -1;
	/// <summary>
	/// Time the current frame or the fade-out began; the crossfade alpha and the frame's end are
	/// both measured from it, and fully typed narration can move it earlier.
	/// </summary>
	float currentStarted;
	float lastCharAddTime;
	public Frame[] sequence;
	private string targetNarration = string.Empty;
	
	bool fadingOut;
	
	public AudioSource audioPlayer;
	public GameObject stripeAnimationObj, frameAnimationObj;

	bool touchSkip;
	bool normalIntroStarted;
	/// <summary>
	/// Skip input is ignored until this time, kept 0.1 s past the last frame the analytics question
	/// showed, so the press that answers it does not also skip the intro.
	/// </summary>
	float cancelledSkipTime;

	public RectTransform normalSize, fullscreenSize;
	
	// Use this for initialization
	void Start () {
		
		musicManager.SetActive(true);
		var audio = musicManager.GetComponent<AudioSource>();
		
		// Frame 0 crossfades from this same sprite, since the advance step moves crossfadeImage's
		// sprite into splashFrame before loading frame 0.
		crossfadeImage.sprite = sequence[0].image;
		frameAnimationObj.SetActive(false);
		// While the disclaimer is up, the analytics question is held back and asked only once
		// Update times the disclaimer out.
		if (disclaimer && disclaimer.activeSelf && analyticsPanel) {
			analyticsPanel.SetActive(false);
		} else {
			InitAnalyticsPanel();
		}
		if (loadingScreen) {
			loadingScreen.SetActive(false);
		}

	}
	
	void InitAnalyticsPanel() {
		if (!analyticsPanel) return;
		// Needs a startupSettingMgr in the scene; a previous answer hides the question.
		var startupSettingMgr = FindObjectOfType<startupSettingMgr>();
		if (startupSettingMgr.hasSetAnalytics) {
			analyticsPanel.SetActive(false);
			analyticsPanel.GetComponentInChildren<Toggle>(true).isOn = true; // turn it on by default so we don't ask the question again.
		} else {
			analyticsPanel.SetActive(true);
		}
	}

	public void ApplyAnalyticsSetting() {
		var on = analyticsPanel.GetComponentInChildren<Toggle>().isOn;
		// Stores 1 or 0 under set_analytics; it does not hide the panel, and Update stays on the
		// question while the panel is active.
		PlayerPrefs.SetInt("set_analytics", on ? 1 : 0);
	}
	
	void CopyRectTransformTo(RectTransform from, RectTransform to) {
		to.anchoredPosition = from.anchoredPosition;
		to.sizeDelta = from.sizeDelta;
		to.eulerAngles = from.eulerAngles;
		to.anchorMax = from.anchorMax;
		to.anchorMin = from.anchorMin;
		to.pivot = from.pivot;
		
		var fromImage = from.GetComponent<Image>();
		var toImage = to.GetComponent<Image>();
		if (fromImage && toImage) {
			toImage.preserveAspect = fromImage.preserveAspect;
		}
	}
	
	void Finish() {
		
		Debug.Log(Application.dataPath);
		Debug.Log(Application.streamingAssetsPath);
		
		int nextIndex = SceneManager.GetActiveScene().buildIndex + 1;
		// LoadScene completes on a later frame, so the check below still runs in this scene and
		// can show its loading screen.
		SceneManager.LoadScene(nextIndex);
		
		// The message shows only when Application.dataPath exists neither as a file nor as a
		// folder.
		if (!File.Exists(Application.dataPath) && !Directory.Exists(Application.dataPath) && loadingScreen) {
			loadingScreen.SetActive(true);
			Destroy(loadingScreen.GetComponentInChildren<uiLocLine>());
			var txt = loadingScreen.GetComponentInChildren<Text>(); txt.text = "OBB Not Found";
			errorMsg.gameObject.SetActive(true);
			errorMsg.text = "This may cause the game to not load.\nIf the game does not load after several seconds, please report this problem.";
		}
	}
	
	
	
	public void Skip() {
		// Update reads and clears this flag on its next run, so the skip counts like a key pressed
		// in that frame.
		touchSkip = true;
	}
	
	void StartNormalIntro() {
		// Update calls this every frame once the question and disclaimer are gone, so the flag
		// makes it run only once.
		if (normalIntroStarted) return;
		normalIntroStarted = true;
		if (loaderObject) {
			loaderObject.SetActive(true);
		}
		currentStarted = Time.timeSinceLevelLoad;
		if (stillframeObject) {
			stillframeObject.SetActive(false);
		}
		if (secondLoadingObject) {
			secondLoadingObject.SetActive(false);
		}
		lastCharAddTime = Time.timeSinceLevelLoad;
		if (musicManager) {
			var audio = musicManager.GetComponent<AudioSource>();
		}	
	}
	
	// Update is called once per frame
	void Update () {
		// A touch skip counts on the next frame only, like a key press, so one made while the
		// question or the disclaimer shows is dropped.
		var skipPressed = touchSkip;
		touchSkip = false;
		// While the analytics question shows, every later stage, skipping included, waits.
		if (analyticsPanel) {
			if (analyticsPanel.activeSelf) {
				cancelledSkipTime = Time.timeSinceLevelLoad + 0.1f;
				return;
			}
			var disclaimerHide = false;
			if (disclaimer && disclaimer.activeSelf) {
				disclaimerHide = true;
			}
			if (!disclaimerHide) {
				StartNormalIntro();
			}
		}
		if (disclaimer && disclaimer.activeSelf) {
			var audio = musicManager.GetComponent<AudioSource>();
			// Holds the music at its start for as long as the disclaimer shows.
			audio.time = 0;
			if (Time.timeSinceLevelLoad >disclaimerduration) {	
				disclaimer.SetActive(false);
				if (analyticsPanel) {
					InitAnalyticsPanel();
				} else {	
					StartNormalIntro();
				}
			}
			return;
		}
		// A skip does not return, so the stage code below still runs this frame.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0) || skipPressed || Input.GetKeyDown(KeyCode.Escape)) {
			if (Time.timeSinceLevelLoad > cancelledSkipTime) {
				if (loadingScreen) {
					loadingScreen.SetActive(true);
					var locLine = loadingScreen.GetComponentInChildren<uiLocLine>();
					if (locLine) locLine.SetLocLine();
				}
				// Finish is deferred through Invoke rather than called here, so the loading screen
				// activated above is in place before the scene load starts.
				Invoke("Finish", 0.001f);
			}
		}
		
		// Loader, second loader and logo run in this order, each activating the next once its time
		// since scene load has passed.
		if (loaderObject && loaderObject.activeSelf) {
			if (Time.timeSinceLevelLoad > loaderDuration) {
				loaderObject.SetActive(false);
				if (secondLoadingObject) {
					secondLoadingObject.SetActive(true);
				}
			}
			return;
		}
		if (secondLoadingObject && secondLoadingObject.activeSelf) {
			if (Time.timeSinceLevelLoad > secloadDuration) {
				secondLoadingObject.SetActive(false);
				logoSplash.SetActive(true);
			}
			return;
		}
		if (logoSplash && logoSplash.activeSelf) {
			if (Time.timeSinceLevelLoad > logoDuration - crossfadeDuration/2) {
				stripeAnimationObj.SetActive(false);
				// Fades the logo out over the last half crossfade before logoDuration: with
				// crossfadeDuration 0.5, logoDuration 17 and fadeChopper 10, at 16.87 s progress
				// is 0.12/0.25 = 0.48, rounded to 0.5, so alpha is 0.5.
				logoSplash.GetComponent<Image>().color = new Color(1, 1, 1, 1 - Mathf.Round(Mathf.Min(1, (Time.timeSinceLevelLoad - (logoDuration - crossfadeDuration/2)) / (crossfadeDuration/2)) * fadeChopper) / fadeChopper);
			}
			if (Time.timeSinceLevelLoad > logoDuration) {
				logoSplash.SetActive(false);
				if (stillframeObject) {
					stillframeObject.SetActive(true); 
				}
			}
			return;
		}
		
		// Set once the last frame ends: only the newest image remains, and it fades out over
		// crossfadeDuration before Finish.
		if (fadingOut) {
			splashFrame.color = new Color(1, 1, 1, 0);
			crossfadeImage.color = new Color(1, 1, 1, 1 - Mathf.Round(Mathf.Min(1, (Time.timeSinceLevelLoad - currentStarted) / crossfadeDuration) * fadeChopper) / fadeChopper);
			if (Time.timeSinceLevelLoad - currentStarted > crossfadeDuration) {
				Finish();
			}
			return;
		}
		
		// Fades the current frame in, stepped by fadeChopper: with 0.5 s and 10 steps, 0.2 s in
		// gives alpha 0.4.
		crossfadeImage.color = new Color(1, 1, 1, Mathf.Round(Mathf.Min(1, (Time.timeSinceLevelLoad - currentStarted) / crossfadeDuration) * fadeChopper) / fadeChopper);
		// For a fullscreen frame the previous image fades out as the new one fades in; otherwise
		// it stays at full alpha beneath.
		if (index > 0 && index < sequence.Length && sequence[index].useFullscreen) {
			splashFrame.color = new Color(1, 1, 1, 1 - crossfadeImage.color.a);
		}
		
		if (Time.timeSinceLevelLoad > lastCharAddTime + typeLetterDuration) {
			// Adds one letter per typeLetterDuration; the text's current length is the index of
			// the next letter.
			if (narrationTxt.text.Length < targetNarration.Length) {
				narrationTxt.text += targetNarration[narrationTxt.text.Length];
				lastCharAddTime = Time.timeSinceLevelLoad;
			} else {
				if (targetNarration.Length > 0) {
					// With all text typed, the frame is cut to end textInducedEndingDelay from now
					// if that is sooner, and Min never lengthens it: with duration 5 and delay 2,
					// text done 1.5 s in ends the frame at 3.5 s instead of 5. The Length check
					// also keeps sequence[-1] unread, since narration stays empty before frame 0.
					currentStarted = Mathf.Min(currentStarted, Time.timeSinceLevelLoad-sequence[index].duration + textInducedEndingDelay);
				}
			}
		}
		
		// index < 0 is tested first so sequence[-1] is never read.
		if (index < 0 || Time.timeSinceLevelLoad > currentStarted + sequence[index].duration) {
			
			currentStarted = Time.timeSinceLevelLoad;
			index ++;
			if (index >= sequence.Length) {
				fadingOut = true;
			} else {
				// The outgoing sprite moves to splashFrame at full alpha and the new one starts
				// transparent on crossfadeImage, so the fade-in above blends from old to new.
				splashFrame.sprite = crossfadeImage.sprite;
				splashFrame.color = new Color(1, 1, 1, 1);

				var splashRect =  splashFrame.GetComponent<RectTransform>();
				var crossRect = crossfadeImage.GetComponent<RectTransform>();
				
				crossfadeImage.color = new Color(1, 1, 1, 0);
				
				
				crossfadeImage.sprite = sequence[index].image;
				
				stripeAnimationObj.SetActive(sequence[index].useStripes);
				frameAnimationObj.SetActive(sequence[index].useBackgroundFlashing);
				
				// An empty key skips the lookup and leaves the frame without narration.
				if (sequence[index].narration.Length > 0) {
					targetNarration = LocalizationSys.GetWithKey(sequence[index].narration, null);
				} else {
					targetNarration = string.Empty;
				}
				narrationTxt.text = string.Empty;
				lastCharAddTime = Time.timeSinceLevelLoad;
				
				
				if (sequence[index].startAudio) {
					audioPlayer.clip = sequence[index].startAudio;
					audioPlayer.Play();
				}
			}
		}
			
	}
}
