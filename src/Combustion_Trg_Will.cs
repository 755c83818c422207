/*
 * Fireball target that only dies once requireDeactivated is inactive. It then swaps for its
 * corpse, starts the animation, counts a kill and advances an achievement. EndLevel advances the
 * current journal chapter and activates the nextLevel setup.
 */
using UnityEngine;

public class Combustion_Trg_Will : Combustion_Trg_Base
{
	public GameObject requireDeactivated;

	public GameObject corpseObj;

	public AnimationSequencerSys aniSeq;

	public string killVid;

	public string nextLevel = "Setup016";

	private void EndLevel()
	{
		if (JournalMgr.GetInstance())
		{
			JournalMgr.GetInstance().AdvanceJournal(JournalMgr.GetInstance().currentChapter, 1);
		}
		SetupManager.GetInstance().ActivateSetup(nextLevel);
	}

	public override void Interact(Combustion master)
	{
		if (requireDeactivated.activeSelf)
		{
			return;
		}
		base.gameObject.SetActive(false);
		corpseObj.SetActive(true);
		if (aniSeq)
		{
			aniSeq.Launch();
		}
		JournalMgr.GetInstance().stats.AddCombustionKill();
		if (AchievementsMgr.GetInstance())
		{
			AchievementsMgr.GetInstance().AdvanceAchievement("Almost there", 1);
		}
	}
}
