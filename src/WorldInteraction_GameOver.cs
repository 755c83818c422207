/*
 * Interacting sets GameOverMgr's game over flag, if that manager exists.
 */
using UnityEngine;

public class WorldInteraction_GameOver : WorldInteraction_Base
{
	public override void Interact(GameObject user)
	{
		if (GameOverMgr.GetInstance())
		{
			GameOverMgr.GetInstance().gameOverTriggered = true;
		}
	}
}
