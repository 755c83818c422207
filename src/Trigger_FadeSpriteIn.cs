/*
 * After a trigger, fades a sprite from fully transparent to opaque over duration seconds, in
 * coarse steps.
 */
using UnityEngine;

public class Trigger_FadeSpriteIn : MonoBehaviour {
	
	bool	isRunning;
	
public	float	duration	= 4;
	float	startTime;
	
	SpriteRenderer	sren;
	
public	int	chopper	= 4;
	
	public void OnTrigger () {
		isRunning	= true;
		startTime	= Time.time;
		if (!sren) sren	= GetComponent<SpriteRenderer>();
		sren.color	= new Color(1,1,1,0);
	}
	
	void Update () {
		
		if (!sren) sren	= GetComponent<SpriteRenderer>();
		if (isRunning && sren) {
		
			float	currTime	= Time.time - startTime;
			currTime	= Mathf.Min(currTime, duration);
			
			float	opacity	= currTime / duration;
			// Snaps opacity to chopper steps: with chopper 4 and duration 4, at 1.4 s the raw 0.35
			// becomes round(1.4) / 4 = 0.25.
			opacity	= Mathf.Round(opacity * chopper) / chopper;
			
			if (opacity >= 1) isRunning	= false;
			sren.color	= new Color(1,1,1, opacity);
		
		} 
		
	}
}
