/*
 * On trigger, sets the night fader's density, either adding amount to it or replacing it outright.
 */
using UnityEngine;

public class Trigger_FadeNightDensity : MonoBehaviour {
	
public	bool	relative	= true;
public	float	amount;
public	NightFaderSys	fadeSys;

	public void OnTrigger () {
		if (fadeSys) {
			if (relative) fadeSys.currentNightDensity	+= amount;
			else fadeSys.currentNightDensity	= amount;
		}
	}
}
