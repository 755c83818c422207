/*
 * When isRigged, set by WorldInteraction_RigBread, interacting replaces the victim with the
 * corpse, starts the animation and advances an achievement; unrigged, it does nothing. CutsceneEnd
 * activates the nextLevel setup.
 */
using UnityEngine;

public class WorldInteraction_KillByBread : WorldInteraction_Base
{
	public bool isRigged;

	public GameObject corpseObject;

	public GameObject victim;

	public string killVid;

	public AnimationSequencerSys aniSeqSys;

	public string nextLevel = "Setup006";

	public void CutsceneEnd()
	{
		Debug.Log("löl");
		SetupManager.GetInstance().ActivateSetup(nextLevel);
	}

	public override void Interact(GameObject user)
	{
		if (isRigged)
		{
			if (victim)
			{
				victim.SetActive(false);
			}
			if (corpseObject)
			{
				corpseObject.SetActive(true);
			}
			if (aniSeqSys)
			{
				aniSeqSys.Launch();
			}
			if (AchievementsMgr.GetInstance())
			{
				AchievementsMgr.GetInstance().AdvanceAchievement("High five", 1);
			}
		}
	}
}
