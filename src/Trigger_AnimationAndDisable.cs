using UnityEngine;
using System.Collections;

public class Trigger_AnimationAndDisable : MonoBehaviour {
	
public	string	animationName;
public	GameObject	target;
	
	public void OnTrigger () {
		// Plays on itself when no target is set, and disables the target once the clip has run
		// out; at once when there is no clip to play.
		GameObject	trg	= target != null ? target : gameObject;
		AnimationSystem	anim	= trg.GetComponent<AnimationSystem>();
		if (anim) {
			anim.Stop();
			anim.Play(anim.GetByKey(animationName), 0);
		}
		if (anim && anim.current) StartCoroutine(DisableWhenDone(anim, trg));
		else trg.SetActive(false);
	}
	
	IEnumerator DisableWhenDone (AnimationSystem anim, GameObject trg) {
		while (anim && anim.isPlaying) yield return null;
		trg.SetActive(false);
	}
}
