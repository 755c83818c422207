/*
 * On trigger, deactivates itself and plays the kill video. The video's completion callback,
 * CutsceneEnd, activates the next setup.
 */
using UnityEngine;

public class Trigger_EndLevel017 : MonoBehaviour {
	
public	string	killVid;
public	string	nextLevel	= "Setup018";
	
	public void CutsceneEnd () {
		SetupManager.GetInstance().ActivateSetup(nextLevel);
	}
	
	public void OnTrigger () {
		gameObject.SetActive(false);
		if (FullMotionVideo.GetInstance()) FullMotionVideo.GetInstance().PlaySequence(killVid, CutsceneEnd);
	}
}
