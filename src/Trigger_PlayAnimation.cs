/*
 * When triggered, restarts a named animation on the target, or on this object when no target is
 * set.
 */
using UnityEngine;

public class Trigger_PlayAnimation : MonoBehaviour {
	
public	string	animationName;
public	GameObject	target;
	
	public void OnTrigger () {
		GameObject	trg	= target != null ? target : gameObject;
		AnimationSystem	anim	= trg.GetComponent<AnimationSystem>();
		if (anim) {
			anim.Stop();
			anim.Play(anim.GetByKey(animationName), 0);
		}
	}
}
