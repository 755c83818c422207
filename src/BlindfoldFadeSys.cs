/*
 * Draws a full-screen black blind of horizontal stripes with OnGUI. The stripes grow for duration
 * seconds, stay closed for middleDuration, then shrink for duration, and when muting is on the
 * music volume follows the inverse of the cover. StartFade enables the component; OnGUI drives the
 * timeline and disables the component once the fade is over. The singleton instance is the one
 * that woke last.
 */
using UnityEngine;

public class BlindfoldFadeSys : MonoBehaviour
{
	private static BlindfoldFadeSys instance;
	private float duration = 1f;
	private float middleDuration = 0.5f;
	private bool _inProg;
	
	private float _savedDuration, _savedMiddleDuration;
	private bool _hasOverride;
	
	void Awake()
	{
		instance = this;
	}
	
	public static BlindfoldFadeSys GetInstance()
	{
		return instance;
	}
	
	protected virtual void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
	
	void Start ()
	{
		enabled = false;
	}

	public bool IsInProgress
	{
		get
		{
			return _inProg;
		}
		private set
		{
			_inProg = value;
			// Entering progress records the start time from which OnGUI measures every phase.
			if(_inProg)
			{
				fadeStarted = Time.time;
				CurrentPhase = 0;
			}
		}
	}
	
	public void SetSettingsOverrideForNextFade(float dur, float wait)
	{
		// Any earlier override is restored first, so the saved values are the settings from before
		// it; they come back when the fade finishes or is cancelled.
		ResetSettingsOverride();
		_hasOverride = true;
		_savedDuration = duration;
		_savedMiddleDuration = middleDuration;
		duration = dur;
		middleDuration = wait;
	}
	
	public void ResetSettingsOverride()
	{
		if(_hasOverride)
		{
			duration = _savedDuration;
			middleDuration = _savedMiddleDuration;
		}
	}
	
	public float TotalDuration
	{
		get
		{
			// With the defaults of 1 and 0.5 this gives 2.5 seconds.
			return duration * 2 + middleDuration;
		}
	}
	
	float fadeStarted;
	float progress = 0f;
	
	private int chopper = 8;
	private int amountOfStripes = 20;
	private Color fadeCol = Color.black;
	
	public void StartFade(bool mutevolume = true)
	{
		// A second StartFade during a running fade is ignored.
		if (!IsInProgress)
		{
			IsInProgress = true;
			isVolumeMuting = mutevolume;
			enabled = true;
		}
	}
	
	public void CancelFade()
	{
		// OnGUI stops at once, so it would leave the music muted: give it its volume back here.
		if (IsInProgress && isVolumeMuting && InGameMusicSys.GetInstance())
		{
			InGameMusicSys.GetInstance().SetMusicVolume(1f);
		}
		progress = 0.0f;
		IsInProgress = false;
		CurrentPhase = 0;
		ResetSettingsOverride();
	}
	
	public int CurrentPhase
	{
		get; private set;
	}
	
	bool isVolumeMuting = true;
	
	void OnGUI()
	{
		if (IsInProgress)
		{
			float fadeInEndTime = fadeStarted + duration;
			float fadeOutStartTime = fadeInEndTime + middleDuration;
			
			float fadeOutEndTime = fadeOutStartTime + duration;
			
			progress = 0.0f;
			if (Time.time < fadeInEndTime)
			{
				progress = 1.0f - (fadeInEndTime - Time.time) / duration;
				CurrentPhase = 0;
			}
			else if (Time.time < fadeOutStartTime)
			{
				progress = 1.0f;
				CurrentPhase = 1;
			}
			else if (Time.time < fadeOutEndTime)
			{
				progress = (fadeOutEndTime - Time.time) / duration;
				CurrentPhase = 2;
			}
			else
			{
				// The closing call still sets the music volume to 1 and draws zero-height stripes;
				// the next OnGUI then disables the component.
				progress = 0.0f;
				IsInProgress = false;
				CurrentPhase = 0;
				ResetSettingsOverride();
			}
			
			// Progress is quantized to eighths for a stepped look: 0.3 becomes Round(2.4)/8 =
			// 0.25.
			progress = Mathf.Round(progress * chopper) / chopper;
			
			if (isVolumeMuting)
			{
				InGameMusicSys.GetInstance().SetMusicVolume(1f-progress);
			}
			
			var prevCol = GUI.color;
			GUI.color = fadeCol;
			// At 1080 pixels this is 54 per stripe; the extra stripe covers the remainder of the
			// integer division. Each stripe is drawn 54 × progress tall from its top, so at
			// progress 1 the stripes join.
			int sizePerStep = Screen.height / amountOfStripes;
			
			for(int i = 0; i < amountOfStripes+1; i++)
			{
				int yCoord = sizePerStep * i;
				GUI.DrawTexture(new Rect(0, yCoord, Screen.width, sizePerStep * progress),  Texture2D.whiteTexture);
			}
			GUI.color = prevCol;
		}
		else
		{
			enabled = false;
		}
	}
}
