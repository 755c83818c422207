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
		// Does nothing until the item has been placed. Requires an ItemTrigger_PlaceItem on the
		// same object.
		if (!base.GetComponent<ItemTrigger_PlaceItem>().hasPlaced)
		{
			return;
		}
		if ((bool)victim)
		{
			victim.SetActive(false);
		}
		if ((bool)corpse)
		{
			corpse.SetActive(true);
		}
		if ((bool)lvlEndTrg)
		{
			lvlEndTrg.SetActive(true);
		}
		if ((bool)aniSeqSys)
		{
			aniSeqSys.Launch();
		}
		if ((bool)AchievementsMgr.GetInstance())
		{
			AchievementsMgr.GetInstance().AdvanceAchievement("Killed eight people and loving it", 1);
		}
		// Deactivating itself last makes this kill a one-shot.
		base.gameObject.SetActive(false);
	}
}
