/*
 * When triggered, flags game over, but only if the referenced cross is still upright.
 */
using UnityEngine;

public class Trigger_GameOverIfCrossNotDisabled : MonoBehaviour {

public	Trigger_RotateCross	cross;
	
	public void OnTrigger () {
		if (!cross) return;
		if (cross.isUpright) if (GameOverMgr.GetInstance()) GameOverMgr.GetInstance().gameOverTriggered	= true;
	}
}
