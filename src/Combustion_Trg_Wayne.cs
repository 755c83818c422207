/*
 * Boss fireball target with a visible health bar. Each hit stuns and flickers WayneAI and takes 33
 * health. At zero the corpse replaces it and the journal and an achievement advance; CutsceneEnd
 * later activates the nextLevel setup.
 */
using UnityEngine;

public class Combustion_Trg_Wayne : Combustion_Trg_Base
{
	public string killVid;

	private WayneAI ai;

	public HealthBarSys hpBar;

	public GameObject corpseObject;

	public AnimationSequencerSys anisys;

	public float health = 100f;

	public string nextLevel = "Setup012";

	private void Start()
	{
		ai = base.GetComponent<WayneAI>();
		hpBar.Health = health;
		hpBar.maxHealth = health;
		hpBar.SetVisible(true);
		// After a save load, the bar is redrawn from the health field.
		SavingManager.GetInstance().OnLoaded += delegate
		{
			hpBar.Health = health;
		};
	}

	private void OnEnable()
	{
		if (hpBar)
		{
			hpBar.SetVisible(true);
		}
	}

	private void OnDisable()
	{
		if (hpBar)
		{
			hpBar.SetVisible(false);
		}
	}

	public override void Interact(Combustion master)
	{
		// Expects ai and hpBar to be present; Start fetched ai from the same object.
		ai.AddStun(0.25f);
		ai.AddFlicker(2f);
		// From 100 it takes four hits: 67, 34, 1, -32.
		health -= 33f;
		hpBar.Health = health;
		hpBar.SetVisible(true);
		if (health <= 0f)
		{
			hpBar.SetVisible(false);
			if (corpseObject)
			{
				corpseObject.SetActive(true);
				corpseObject.transform.position = base.transform.position;
			}
			JournalMgr.GetInstance().stats.AddCombustionKill();
			if (anisys)
			{
				anisys.Launch();
			}
			base.gameObject.SetActive(false);
			if (AchievementsMgr.GetInstance())
			{
				AchievementsMgr.GetInstance().AdvanceAchievement("Seven to eleven", 1);
			}
			JournalMgr journal = JournalMgr.GetInstance();
			if (journal)
			{
				JournalMgr.GetInstance().AdvanceJournal(journal.currentChapter, 1);
			}
		}
	}

	public void CutsceneEnd()
	{
		SetupManager.GetInstance().ActivateSetup(nextLevel);
	}
}
