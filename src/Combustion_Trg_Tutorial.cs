/*
 * Tutorial fireball target: one hit swaps it for its corpse, counts a combustion kill, starts the
 * animation and fires OnTrigger on triggerTrg.
 */
using UnityEngine;

public class Combustion_Trg_Tutorial : Combustion_Trg_Base
{
	public GameObject corpseObj;

	public GameObject triggerTrg;

	public AnimationSequencerSys aniSys;

	public override void Interact(Combustion master)
	{
		base.gameObject.SetActive(false);
		corpseObj.SetActive(true);
		JournalMgr.GetInstance().stats.AddCombustionKill();
		if (aniSys)
		{
			aniSys.Launch();
		}
		if (triggerTrg)
		{
			TriggerHandler.FireTrigger(triggerTrg, "OnTrigger");
		}
	}
}
