/*
 * Tests music, full-motion video, cutscene and camera behaviour by building scene objects,
 * advancing the engine host, then checking component state. EngineHost.Step advances a number of
 * frames and EngineHost.Run advances a number of seconds, so each assertion is timed against the
 * durations set up just before it. Two tests drive a FullMotionVideo player: one through a video
 * trigger and one through an AnimationSequencerSys. Both also check that holding Space skips to
 * the end. Sharing the xUnit "World" collection keeps these tests from running in parallel with
 * each other.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("World")]
public class MusicVideoCameraTests : WorldTest
{
	static AudioClip Clip(string name)
	{
		// At 44100 samples per second, 44100 * 60 samples make a one-minute stereo clip, which is
		// long enough to keep playing for the whole music test.
		AudioClip c = AudioClip.Create(name, 44100 * 60, 2, 44100, false);
		c.name = name;
		return c;
	}

	/// <summary>A scene object whose components read their fields on enable: built inactive, then switched on.</summary>
	static T Inactive<T>(string name) where T : Component
	{
		// Deactivating before AddComponent holds back the component's Awake and OnEnable until the
		// caller has set its fields and activated the object.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Each display object starts inactive, so the tests can tell that playback switched it on.
	/// </summary>
	static FullMotionVideo MakeVideoPlayer(params FullMotionVideo.Video[] videos)
	{
		FullMotionVideo fmv = Make("FMV", Vector3.zero, typeof(FullMotionVideo)).GetComponent<FullMotionVideo>();
		fmv.videos = videos;
		fmv.videoUI = new GameObject("VideoUI");
		fmv.videoUI.SetActive(false);
		fmv.stillFrameDisplay = Make("StillFrame", Vector3.zero, typeof(RawImage)).GetComponent<RawImage>();
		fmv.stillFrameDisplay.gameObject.SetActive(false);
		fmv.underlyingStillFrameDisplay = Make("UnderStillFrame", Vector3.zero, typeof(RawImage)).GetComponent<RawImage>();
		fmv.underlyingStillFrameDisplay.gameObject.SetActive(false);
		return fmv;
	}

	static CameraFollowing MakeCamera()
	{
		// The z of -10 places the camera in front of sprites at z 0. The MainCamera tag makes it
		// the camera that Camera.main returns.
		GameObject cam = Make("Main Camera", new Vector3(0f, 0f, -10f), typeof(Camera));
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographic = true;
		return cam.AddComponent<CameraFollowing>();
	}

	[Fact]
	public void MusicPlaysTheEventOverTheRoomOverTheDefault()
	{
		InGameMusicSys music = Make("Music", Vector3.zero, typeof(InGameMusicSys)).GetComponent<InGameMusicSys>();
		AudioClip calm = Clip("calm"), radio = Clip("radio"), chase = Clip("chase");
		// The assertions below expect the default clip to settle at volume 0.5 and keep playing
		// within 1.5 seconds.
		music.SetDefaultMusic(calm, true);
		EngineHost.Run(1.5f);
		Assert.Same(calm, music.CurrentAudioClip);
		Assert.True(music.MusicAudioSource.isPlaying);
		Assert.Equal(0.5f, music.MusicAudioSource.volume, 3);

		RoomMusicSys kitchen = Inactive<RoomMusicSys>("Kitchen");
		kitchen.musicTrack = radio;
		kitchen.gameObject.SetActive(true);
		// Two frames after the room object is enabled, a crossfade is already under way. The next
		// 1.5 seconds let it finish on the room's clip.
		EngineHost.Step(2);
		Assert.True(music.IsCrossFading);
		EngineHost.Run(1.5f);
		Assert.Same(radio, music.CurrentAudioClip);
		Assert.False(music.IsCrossFading);

		// Event music outranks the room music that is still active, so the chase clip takes over.
		EventMusicSys chaseMusic = Inactive<EventMusicSys>("Chase");
		chaseMusic.track = chase;
		chaseMusic.gameObject.SetActive(true);
		EngineHost.Run(1.5f);
		Assert.Same(chase, music.CurrentAudioClip);

		// The chase ends: back to the room; leaving the room: back to the default.
		chaseMusic.gameObject.SetActive(false);
		// Disabling the event falls back to the room clip that is still active. Disabling the room
		// then falls back to the default clip.
		EngineHost.Run(1.5f);
		Assert.Same(radio, music.CurrentAudioClip);
		kitchen.gameObject.SetActive(false);
		EngineHost.Run(1.5f);
		Assert.Same(calm, music.CurrentAudioClip);
		Assert.True(music.MusicAudioSource.isPlaying);

		// A blindfold fade mutes the music; cancelled while it holds, the music comes back.
		BlindfoldFadeSys blind = Make("Blindfold", Vector3.zero, typeof(BlindfoldFadeSys)).GetComponent<BlindfoldFadeSys>();
		// One frame passes before StartFade, so the new blindfold object has been through an
		// update first.
		EngineHost.Step(1);
		blind.StartFade(true);
		EngineHost.Run(1.2f);
		// After 1.2 seconds the fade holds the music volume at exactly zero.
		Assert.Equal(0f, music.MusicAudioSource.volume);
		blind.CancelFade();
		EngineHost.Step(2);
		// Cancelling brings the volume back to 0.5 within two frames.
		Assert.Equal(0.5f, music.MusicAudioSource.volume, 3);

		// Muting takes effect within one frame.
		music.isMuted = true;
		EngineHost.Step(1);
		Assert.Equal(0f, music.MusicAudioSource.volume);
	}

	[Fact]
	public void ShowVideoFiresItsEndTriggerWhenTheVideoEndsOrIsSkipped()
	{
		// The assertions read MenuStacking.GetInstance(), and skipping is driven by keyboard
		// input, so both objects exist before the video is shown.
		Make("MenuStacking", Vector3.zero, typeof(MenuStacking));
		Make("InputManager", Vector3.zero, typeof(InputManager));
		// With a 3 second video, the run of 2 frames plus 2 seconds is still inside it and the
		// poster is unchanged. The further 1.1 seconds passes 3 seconds, so the video ends and its
		// end trigger sets the sprite.
		FullMotionVideo fmv = MakeVideoPlayer(new FullMotionVideo.Video() { name = "killVid", length = 3f });
		GameObject hud = new GameObject("HUD");
		// This object hides the HUD while the video menu is open and shows it again afterwards.
		Make("HudSwitch", Vector3.zero, typeof(SetActivationFromFMV)).GetComponent<SetActivationFromFMV>().target = hud;

		SpriteRenderer poster = Make("Poster", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		Trigger_SetSprite setSprite = Make("VideoEnd", Vector3.zero, typeof(Trigger_SetSprite)).GetComponent<Trigger_SetSprite>();
		setSprite.target = poster;
		setSprite.spr = Resources.Load<Sprite>("Posters/torn");
		Trigger_ShowVideo show = Make("ShowVideo", Vector3.zero, typeof(Trigger_ShowVideo)).GetComponent<Trigger_ShowVideo>();
		show.vid = "killVid";
		show.videoEndTriggerObj = setSprite.gameObject;

		TriggerHandler.FireTrigger(show.gameObject, "OnTrigger");
		EngineHost.Step(2);
		Assert.True(fmv.videoUI.activeSelf);
		Assert.True(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV));
		Assert.False(hud.activeSelf);
		EngineHost.Run(2f);
		Assert.Null(poster.sprite);
		EngineHost.Run(1.1f);
		Assert.False(fmv.videoUI.activeSelf);
		Assert.True(hud.activeSelf);
		Assert.Same(setSprite.spr, poster.sprite);

		// Again, holding skip for a second ends it early, with its end trigger.
		poster.sprite = null;
		// Holding Space for 1.2 seconds closes the video well before its 3 seconds are up, yet the
		// end trigger still sets the poster.
		TriggerHandler.FireTrigger(show.gameObject, "OnTrigger");
		EngineHost.Step(2);
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Run(1.2f);
		Assert.False(fmv.IsMenuOpen());
		Assert.Same(setSprite.spr, poster.sprite);
	}

	[Fact]
	public void CutsceneRunsItsStepsAndCanBeSkipped()
	{
		Make("MenuStacking", Vector3.zero, typeof(MenuStacking));
		Make("InputManager", Vector3.zero, typeof(InputManager));
		Make("Rooms", Vector3.zero, typeof(StaticRoomBinding));
		TargetingTests.MakePlayer(Vector3.zero);
		CameraFollowing cam = MakeCamera();
		cam.TargetAccessor = Movement.GetInstance().transform;
		FullMotionVideo fmv = MakeVideoPlayer(new FullMotionVideo.Video() { name = "killVid", length = 1f });

		SpriteRenderer poster = Make("Poster", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		Trigger_SetSprite setSprite = Make("SetPoster", Vector3.zero, typeof(Trigger_SetSprite)).GetComponent<Trigger_SetSprite>();
		setSprite.target = poster;
		setSprite.spr = Resources.Load<Sprite>("Posters/torn");
		GameObject window = Make("Window", new Vector3(4f, 1f, 0f));
		GameObject aftermath = new GameObject("Aftermath");
		aftermath.SetActive(false);

		AnimationSequencerSys seq = Inactive<AnimationSequencerSys>("Cutscene");
		// With startOnStart off, only Launch starts the sequence. The single step after activation
		// lets it initialise without playing.
		seq.startOnStart = false;
		// In order: a 1 second still frame, a trigger that sets the poster, a 10 frame wait, a
		// camera retarget to the window, the 1 second video, then activation of the aftermath
		// object.
		seq.sequence = new AnimationSequencerSys.SeqItem[] {
			Item(AnimationSequencerSys.SeqItem.ItmType.StillFrameWithoutFade, "kill01", 1f, null),
			Item(AnimationSequencerSys.SeqItem.ItmType.Trigger, "OnTrigger", 0f, setSprite.gameObject),
			Item(AnimationSequencerSys.SeqItem.ItmType.WaitFrames, "", 10f, null),
			Item(AnimationSequencerSys.SeqItem.ItmType.CameraTarget, "lerp samefloor", 0f, window),
			Item(AnimationSequencerSys.SeqItem.ItmType.MovieSequence, "killVid", 0f, null),
			Item(AnimationSequencerSys.SeqItem.ItmType.Activate, "", 0f, aftermath),
		};
		seq.gameObject.SetActive(true);
		EngineHost.Step(1);

		seq.Launch();
		EngineHost.Step(3);
		Assert.True(seq.IsPlaying);
		Assert.True(fmv.stillFrameDisplay.gameObject.activeSelf);
		Assert.Equal("kill01", fmv.stillFrameDisplay.texture.name);
		Assert.Null(poster.sprite);
		// 1.3 seconds covers the still frame, the trigger, the wait and the retarget, leaving the
		// video open and the aftermath still inactive.
		EngineHost.Run(1.3f);
		Assert.False(fmv.stillFrameDisplay.gameObject.activeSelf);
		Assert.Same(setSprite.spr, poster.sprite);
		Assert.Same(window.transform, cam.TargetAccessor);
		Assert.True(fmv.IsMenuOpen());
		Assert.False(aftermath.activeSelf);
		// The next 1.2 seconds outlasts the 1 second video, so the sequence finishes by activating
		// the aftermath object.
		EngineHost.Run(1.2f);
		Assert.False(seq.IsPlaying);
		Assert.True(aftermath.activeSelf);

		// Held skip jumps to the end, still doing the triggers and activations on the way; movement stopped before stays stopped.
		Assert.True(Movement.GetInstance().allowed);
		// Turning movement off before the second launch checks that skipping leaves it off rather
		// than switching it back on.
		Movement.GetInstance().allowed = false;
		poster.sprite = null;
		aftermath.SetActive(false);
		cam.TargetAccessor = Movement.GetInstance().transform;
		seq.Launch();
		EngineHost.Step(3);
		Assert.True(fmv.stillFrameDisplay.gameObject.activeSelf);
		EngineHost.SetKey(KeyCode.Space, true);
		// Holding Space for 1.1 seconds ends the whole sequence. The checks below confirm the
		// trigger, the camera retarget and the activation were still applied.
		EngineHost.Run(1.1f);
		Assert.False(seq.IsPlaying);
		Assert.False(fmv.stillFrameDisplay.gameObject.activeSelf);
		Assert.False(fmv.IsMenuOpen());
		Assert.Same(setSprite.spr, poster.sprite);
		Assert.Same(window.transform, cam.TargetAccessor);
		Assert.True(aftermath.activeSelf);
		Assert.False(Movement.GetInstance().allowed);
	}

	/// <summary>
	/// Builds one sequence step. The meaning of meta depends on the type: a texture name, a trigger
	/// name, camera options or a video name.
	/// </summary>
	static AnimationSequencerSys.SeqItem Item(AnimationSequencerSys.SeqItem.ItmType type, string meta, float duration, GameObject target)
	{
		return new AnimationSequencerSys.SeqItem() { itemType = type, meta = meta, duration = duration, triggerTarget = target };
	}

	[Fact]
	public void CameraFollowsItsTargetAndZoomsUntilDone()
	{
		CameraFollowing cam = MakeCamera();
		Camera camera = cam.GetComponent<Camera>();
		// A linear curve from (0,0) to (1,1) for the zoom.
		cam.zoomCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		GameObject player = Make("Player", new Vector3(1f, 1f, 0f));
		cam.TargetAccessor = player.transform;
		EngineHost.Step(2);
		// Two frames after the target is set, the camera is already at the player's x of 1.
		Assert.Equal(1f, cam.transform.position.x, 2);

		player.transform.position = new Vector3(3f, 1f, 0f);
		// Two seconds let the camera reach the moved player at (3, 1) with its size still at
		// viewSize.
		EngineHost.Run(2f);
		Assert.Equal(3f, cam.transform.position.x, 2);
		Assert.Equal(1f, cam.transform.position.y, 2);
		Assert.Equal(cam.viewSize, camera.orthographicSize, 3);

		Trigger_Zoom zoom = Make("Zoom", Vector3.zero, typeof(Trigger_Zoom)).GetComponent<Trigger_Zoom>();
		// A zoom of 2 over 2 seconds. One second in, the size is more than 0.5 below viewSize.
		// After 2.2 seconds the zoom is over and the size is back to viewSize.
		zoom.zoom = 2f;
		zoom.time = 2f;
		TriggerHandler.FireTrigger(zoom.gameObject, "OnTrigger");
		EngineHost.Run(1f);
		Assert.True(cam.IsZooming());
		Assert.True(camera.orthographicSize < cam.viewSize - 0.5f);
		EngineHost.Run(1.2f);
		Assert.False(cam.IsZooming());
		Assert.Equal(cam.viewSize, camera.orthographicSize, 3);
	}
}
