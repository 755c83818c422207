/*
 * With stoveRigged, interacting shows the corpse and its animation, deactivates the user, enables
 * the level-end trigger and advances an achievement. Otherwise the user speaks failToKillDialog
 * and smokingObject appears. It stays active, so unrigged tries can repeat.
 */
using System;
using UnityEngine;

public class WorldInteraction_GeneStove : WorldInteraction_Base
{
	public bool stoveRigged;

	public GameObject corpseObject;

	public AnimationSequencerSys corpseAnimationSequence;

	public string killVid;

	public GameObject lvlEndTrigger;

	public GameObject smokingObject;

	[LocalizationField]
	public string failToKillDialog = string.Empty;

	public override void Interact(GameObject user)
	{
		if (stoveRigged)
		{
			if (corpseObject)
			{
				corpseObject.SetActive(true);
				if (corpseAnimationSequence)
				{
					corpseAnimationSequence.Launch();
				}
			}
			user.SetActive(false);
			lvlEndTrigger.SetActive(true);
			if (AchievementsMgr.GetInstance())
			{
				AchievementsMgr.GetInstance().AdvanceAchievement("Double murder", 1);
			}
		}
		else
		{
			user.GetComponent<DialogOverTime>().Arm(failToKillDialog);
			if (smokingObject)
			{
				smokingObject.SetActive(true);
			}
		}
	}
}
