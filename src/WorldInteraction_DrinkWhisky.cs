/*
 * Kills by the drink once an item has been placed here: hides the victim, shows the corpse and the
 * level-end trigger, starts the animation and advances an achievement.
 */
using UnityEngine;

public class WorldInteraction_DrinkWhisky : WorldInteraction_Base
{
	public GameObject victim;

	public GameObject corpse;

	public GameObject lvlEndTrg;

	public AnimationSequencerSys aniSeqSys;

	public string killVid;

	public override void Interact(GameObject user)
	{
		if (!base.GetComponent<ItemTrigger_PlaceItem>().hasPlaced)
		{
			return;
		}
		if (victim)
		{
			victim.SetActive(false);
		}
		if (corpse)
		{
			corpse.SetActive(true);
		}
		if (lvlEndTrg)
		{
			lvlEndTrg.SetActive(true);
		}
		if (aniSeqSys)
		{
			aniSeqSys.Launch();
		}
		if (AchievementsMgr.GetInstance())
		{
			AchievementsMgr.GetInstance().AdvanceAchievement("Killed eight people and loving it", 1);
		}
		// Deactivating itself makes the kill happen once.
		base.gameObject.SetActive(false);
	}
}
