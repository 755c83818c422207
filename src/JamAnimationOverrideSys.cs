/*
 * Sets an NPC's override animation to jamName while its route is the jamming route, it stands
 * still and the game music is the jam clip, and clears it otherwise.
 */
using UnityEngine;

public class JamAnimationOverrideSys : MonoBehaviour
{
	NpcAnimationMgr _aniMan;
	Route _rt;
	/// <summary>
	/// Looked up once and cached; Unity's null check repeats the lookup if the component is missing
	/// or destroyed.
	/// </summary>
	private NpcAnimationMgr CurrentAnimationMgr {
		get {
			if (!this._aniMan) {
				_aniMan = GetComponent<NpcAnimationMgr>();
			}
			return _aniMan;
		}
	}
	private Route CurrentRoute {
		get {
			if (!this._rt) {
				_rt = GetComponent<Route>();
			}
			return _rt;
		}
	}
	public WaypointData jammingRoute;
	public string jamName = "jam";
	public AudioClip jamMusicClip;
	Vector3 oldPos;
	
	bool Jamming() {
		if (this.CurrentRoute && this.CurrentRoute.waypointsContainer == this.jammingRoute) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Compares with the position from the previous call and stores the new one, so it must run
	/// once per Update; the first call compares with the origin.
	/// </summary>
	bool InMotion() {
		var delta = transform.position - oldPos;
		oldPos = transform.position;
		return delta.magnitude > 0;
	}
	bool IsMusicPlaying() {
		return InGameMusicSys.GetInstance().CurrentAudioClip == this.jamMusicClip;
	}
	
	void Update() {
		if (this.CurrentAnimationMgr) {
			var moving = InMotion();
			var playJam = Jamming() && !moving && IsMusicPlaying();
			this.CurrentAnimationMgr.overrideAnimation = playJam ? jamName : string.Empty;
		}
	}
}
