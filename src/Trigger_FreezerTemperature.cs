/*
 * Runs the freezer scene when triggered. If the door object is active, the victim is hidden, the
 * death sequence and animation start, this trigger deactivates itself and an achievement advances.
 * Otherwise the victim speaks a line and the child inspect trigger fires. Staggered_Event, called
 * separately, moves the player to trgFloor and to the local point trgCoords, swaps the padlock
 * objects, plays the post-teleport video and sequence, and advances the journal's current chapter
 * by one.
 */
using UnityEngine;

public class Trigger_FreezerTemperature : MonoBehaviour {
	
public	WaypointData	assignRoute;
public	Transform	victim;
public	GameObject	doorObject;
public	GameObject	barricadeToDisable;
public	GameObject	padlockToShow;
public	GameObject	padlockUseAreaToDisable;

public	GameObject	deathSequence;
public	AnimationSequencerSys	aniSeq;

public	string	playerTag	= "Player";
public Vector3	trgCoords;

public	string	trgFloor	= string.Empty;

public	string	postTeleportVideo;
public	AnimationSequencerSys	postAniSeq;

public	GameObject	deactivateThis;

[LocalizationField] public	string	dyingLine;

	/// <summary>
	/// Marks the teleport point in the editor, converted from local to world space as in
	/// Staggered_Event.
	/// </summary>
	private void OnDrawGizmosSelected () {
		Gizmos.color	= Color.blue;
		Gizmos.DrawWireSphere(transform.TransformPoint(trgCoords), 0.2f);
	}

	public void Staggered_Event () {
		StaticRoomBinding.GetInstance().ChangeFloor(trgFloor);
		// trgCoords is local to this object, so moving the trigger also moves the teleport
		// destination.
		GameObject.FindGameObjectWithTag(playerTag).transform.position	= transform.TransformPoint(trgCoords);
		padlockToShow.SetActive(true);
		padlockUseAreaToDisable.SetActive(false);
		if (FullMotionVideo.GetInstance()) FullMotionVideo.GetInstance().PlaySequence(postTeleportVideo, null);
		if (postAniSeq) postAniSeq.Launch();
		if (JournalMgr.GetInstance()) JournalMgr.GetInstance().AdvanceJournal(JournalMgr.GetInstance().currentChapter, 1);
	}
	
	public void OnTrigger () {
		// If any of these three references is missing, the trigger does nothing.
		if (!doorObject) return;
		if (!victim) return;
		if (!assignRoute) return;
		// An active door object selects the death branch; an inactive one shows a line and an
		// inspection instead.
		if (doorObject.activeSelf) {
			victim.gameObject.SetActive(false);

			if (barricadeToDisable) barricadeToDisable.SetActive(false);
			if (deathSequence) deathSequence.SetActive(true);
			if (aniSeq) aniSeq.Launch();
			if (deactivateThis) deactivateThis.SetActive(false);
			gameObject.SetActive(false);
			if (AchievementsMgr.GetInstance()) AchievementsMgr.GetInstance().AdvanceAchievement("First blood", 1);
		} else {
			victim.GetComponent<DialogOverTime>().Arm(new string[1] {"ID0007"}, false);
			Trigger_Inspect	insTrg	= GetComponentInChildren<Trigger_Inspect>();
			if (insTrg) insTrg.OnTrigger();
		}
	}
}
