using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the named video sequences full screen, as the menu behind MenuStacking.MenuMask.FMV. No
/// video is decoded: a sequence lasts for its length, or until skipped, and then its end callback
/// runs once. Also holds the two still-frame displays that the cutscenes fill.
/// </summary>
public class FullMotionVideo : Menu_Base
{
	[System.Serializable]
	public class Video
	{
		public string name;
		public float length = 5f;
	}

	// Narration is not skipped along with the cutscene around it.
	[System.Serializable]
	public class NarrationVideo : Video { }

	public Video[] videos = new Video[0];
	public NarrationVideo[] narrationVideos = new NarrationVideo[0];

	public GameObject videoUI;
	public RawImage stillFrameDisplay;
	public RawImage underlyingStillFrameDisplay;
	public GameObject skipMessage;
	public GameObject skipTouchButton;

	public float skipHoldTime = 1f;
	public float skipMessageDuration = 2f;

	[System.NonSerialized]
	public bool skipTouchAvailable;

	public bool ForceSkipAll { get; set; }

	Video currentVideo;
	System.Action onEnd;
	float remaining;
	float skipHeldTime = -1f;
	float skipMessageTime;

	static FullMotionVideo instance;

	public static FullMotionVideo GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	protected virtual void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	public override bool IsMenuOpen()
	{
		return currentVideo != null;
	}

	/// <summary>
	/// Stops the video without its end callback.
	/// </summary>
	public override void CloseMenu()
	{
		currentVideo = null;
		onEnd = null;
		RefreshUI();
	}

	Video FindVideo(string name)
	{
		for(int i = 0; i < narrationVideos.Length; i++)
			if(narrationVideos[i].name == name) return narrationVideos[i];
		for(int i = 0; i < videos.Length; i++)
			if(videos[i].name == name) return videos[i];
		return null;
	}

	/// <summary>
	/// A sequence already playing ends first. An unknown name plays nothing and ends on the next
	/// frame.
	/// </summary>
	public void PlaySequence(string name, System.Action onEnd)
	{
		if(currentVideo != null)
			EndSequence();

		currentVideo = FindVideo(name);
		if(currentVideo == null)
		{
			Debug.LogWarning("FullMotionVideo: no sequence named " + name);
			currentVideo = new Video() { name = name, length = 0f };
		}
		this.onEnd = onEnd;
		remaining = currentVideo.length;
		skipHeldTime = -1f;
		RefreshUI();
	}

	void EndSequence()
	{
		System.Action cb = onEnd;
		currentVideo = null;
		onEnd = null;
		RefreshUI();
		if(cb != null)
			cb();
	}

	public void SendSkip()
	{
		if(currentVideo != null)
			EndSequence();
	}

	public System.Type CurrentVideoType()
	{
		return currentVideo != null ? currentVideo.GetType() : null;
	}

	public bool IsStillFrameDisplayOpen()
	{
		return stillFrameDisplay && stillFrameDisplay.gameObject.activeSelf;
	}

	public bool SetSkipMessageVisibility
	{
		set { skipMessageTime = value ? skipMessageDuration : 0f; }
	}

	void RefreshUI()
	{
		bool playing = currentVideo != null;
		if(videoUI)
			videoUI.SetActive(playing);
		if(skipMessage)
			skipMessage.SetActive(skipMessageTime > 0f && (playing || skipTouchAvailable));
		if(skipTouchButton)
			skipTouchButton.SetActive((playing && !(currentVideo is NarrationVideo)) || skipTouchAvailable);
	}

	void Update()
	{
		skipMessageTime -= Time.unscaledDeltaTime;

		if(currentVideo != null)
		{
			remaining -= Time.unscaledDeltaTime;

			// Holding skip ends the video; narration plays through.
			bool held = InputManager.GetInstance() && InputManager.GetInstance().GetSkipKeyDownHold();
			if(held && !(currentVideo is NarrationVideo))
			{
				SetSkipMessageVisibility = true;
				if(skipHeldTime < 0f)
					skipHeldTime = 0f;
				skipHeldTime += Time.unscaledDeltaTime;
			}
			else
			{
				skipHeldTime = -1f;
			}

			if(remaining <= 0f || skipHeldTime >= skipHoldTime || ForceSkipAll)
				EndSequence();
		}
		RefreshUI();
	}
}
