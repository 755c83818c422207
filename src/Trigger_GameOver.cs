/*
 * When triggered, flags game over on the game-over manager, if one exists.
 */
using UnityEngine;

public class Trigger_GameOver : MonoBehaviour {
	
	public void OnTrigger () {
		if (GameOverMgr.GetInstance()) GameOverMgr.GetInstance().gameOverTriggered	= true;
	}
}
