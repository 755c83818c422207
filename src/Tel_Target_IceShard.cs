/*
 * Performs a kill in a single telekinesis interaction. It shows the corpse, hides the victim,
 * enables the level-end trigger, hides an extra object, starts an optional animation sequence,
 * advances an achievement, and then disables itself. Each step is skipped when its reference is
 * unassigned.
 */
using UnityEngine;

public class Tel_Target_IceShard : Tel_Target_Base
{
	public GameObject victim;
	public GameObject corpseObject;
	public GameObject lvlEndTrigger;
	public GameObject disableObject;
	public AnimationSequencerSys aniSeq;
	public string killVid;

	public override void Interact(Telekinesis m)
	{
		if(corpseObject){ corpseObject.SetActive(true); }
		if(victim){ victim.SetActive(false); }
		if(lvlEndTrigger){ lvlEndTrigger.SetActive(true); }
		if(disableObject){ disableObject.SetActive(false); }
		if(aniSeq)
		{
			aniSeq.Launch();
		}
		if(AchievementsMgr.GetInstance()){AchievementsMgr.GetInstance().AdvanceAchievement("My lucky number", 1);}
		gameObject.SetActive(false);
	}
}
