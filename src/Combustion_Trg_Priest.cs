/*
 * Fireball target with health. Each allowed hit stuns the attached PriestAI and removes 100
 * health. At zero or below it fires OnTrigger, hides itself and shows the corpse at its spot.
 */
using UnityEngine;

public class Combustion_Trg_Priest : Combustion_Trg_Base
{
	public GameObject corpseObject;

	public AnimationSequencerSys aniSeq;

	private PriestAI ai;

	public float health = 100f;

	public bool canCombust = true;

	public string achievement = string.Empty;

	private void Start()
	{
		ai = base.GetComponent<PriestAI>();
	}

	public override void Interact(Combustion master)
	{
		if (!canCombust)
		{
			return;
		}
		if (ai)
		{
			// While the AI still has stagger sustains, the hit is ignored entirely, with no stun
			// or damage.
			if (ai.staggerSustainsLeft > 0)
			{
				return;
			}
			ai.AddStun(0.5f);
		}
		// The default 100 dies in one hit; 250 needs three (150, 50, -50).
		health -= 100f;
		if (health <= 0f)
		{
			TriggerHandler.FireTrigger(base.gameObject, "OnTrigger");
			base.gameObject.SetActive(false);
			if (achievement != string.Empty && AchievementsMgr.GetInstance())
			{
				AchievementsMgr.GetInstance().AdvanceAchievement(achievement, 1);
			}
			JournalMgr.GetInstance().stats.AddCombustionKill();
			if (corpseObject)
			{
				corpseObject.SetActive(true);
				corpseObject.transform.position = base.transform.position;
			}
			if (aniSeq)
			{
				aniSeq.Launch();
			}
		}
	}
}
