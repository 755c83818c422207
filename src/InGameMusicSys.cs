using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays one music track at a time, by priority: the event track, then the room track of the last
/// registered owner that is still active, then the default track of the setup. Track changes are
/// cross-faded between two sources; the volume follows the music settings.
/// </summary>
public class InGameMusicSys : MonoBehaviour
{
	public float crossFadeDuration = 1f;

	public bool isMuted;

	AudioClip _eventOverride;
	bool eventLoop = true;
	AudioClip defaultMusic;

	class RoomOverride
	{
		public AudioClip clip;
		public GameObject owner;
	}
	List<RoomOverride> roomOverrides = new List<RoomOverride>();

	AudioSource[] sources;
	int current;
	float fade = 1f;
	float volumeFactor = 1f;

	static InGameMusicSys instance;

	public static InGameMusicSys GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		sources = new AudioSource[] { gameObject.AddComponent<AudioSource>(), gameObject.AddComponent<AudioSource>() };
		for(int i = 0; i < sources.Length; i++)
			sources[i].playOnAwake = false;
	}

	protected virtual void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	public AudioClip eventOverride
	{
		get { return _eventOverride; }
	}

	public AudioClip CurrentAudioClip
	{
		get { return sources[current].clip; }
	}

	public AudioSource MusicAudioSource
	{
		get { return sources[current]; }
	}

	public bool IsCrossFading
	{
		get { return fade < 1f; }
	}

	public void RegisterEvent(AudioClip clip, bool loop)
	{
		_eventOverride = clip;
		eventLoop = loop;
	}

	public void ClearEvent()
	{
		_eventOverride = null;
	}

	/// <summary>
	/// The track holds while owner is active; registering again for the same owner replaces it.
	/// </summary>
	public void RegisterRoomOverride(AudioClip clip, GameObject owner)
	{
		roomOverrides.RemoveAll(r => r.owner == owner);
		if(clip)
			roomOverrides.Add(new RoomOverride() { clip = clip, owner = owner });
	}

	public void SetDefaultMusic(AudioClip clip, bool crossFade)
	{
		defaultMusic = clip;
		Refresh(crossFade);
	}

	/// <summary>
	/// A factor on top of the music settings, 0-1.
	/// </summary>
	public void SetMusicVolume(float factor01)
	{
		volumeFactor = factor01;
	}

	AudioClip WantedClip()
	{
		if(_eventOverride)
			return _eventOverride;
		roomOverrides.RemoveAll(r => !r.owner || !r.owner.activeInHierarchy);
		if(roomOverrides.Count > 0)
			return roomOverrides[roomOverrides.Count - 1].clip;
		return defaultMusic;
	}

	void Refresh(bool crossFade)
	{
		AudioClip wanted = WantedClip();
		if(wanted != sources[current].clip)
		{
			current = 1 - current;
			if(!crossFade)
				sources[1 - current].Stop();
			AudioSource s = sources[current];
			s.clip = wanted;
			s.loop = wanted != _eventOverride || eventLoop;
			if(wanted)
				s.Play();
			else
				s.Stop();
			fade = crossFade ? 0f : 1f;
		}
	}

	void Update()
	{
		Refresh(true);

		if(fade < 1f)
			fade = crossFadeDuration > 0f ? Mathf.Min(1f, fade + Time.unscaledDeltaTime / crossFadeDuration) : 1f;

		float vol = PlayerPrefs.GetInt("set_enable_music", 1) > 0 ? PlayerPrefs.GetFloat("set_music_volume", 0.5f) : 0f;
		vol *= isMuted ? 0f : volumeFactor;
		sources[current].volume = vol * fade;
		sources[1 - current].volume = vol * (1f - fade);
		if(fade >= 1f && sources[1 - current].isPlaying)
			sources[1 - current].Stop();
	}
}
