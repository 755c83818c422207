/*
 * When triggered, launches the assigned animation sequence, if set.
 */
using UnityEngine;

public class Trigger_LaunchAniSeq : MonoBehaviour {
	
	public AnimationSequencerSys	aniSeq;
	
	public void OnTrigger () {
		if (aniSeq) aniSeq.Launch();
	}
}
