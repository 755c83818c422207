/*
 * Kills the victim with the piano when the piano is being fixed or the victim is active, and only
 * if the optional SpotOnSight detection check does not detect the player. A detection just logs
 * and leaves everything unchanged. Cancel is overridden to do nothing.
 */
using UnityEngine;

public class Tel_Target_Piano : Tel_Target_Base
{
	public GameObject victim;
	public GameObject corpseObject;
	public GameObject lvlEndTrigger;
	public string killVid;
	public GameObject disableOnKill;
	public AnimationSequencerSys aniSeqSys;
	public SpotOnSight checkAlertingForThis;

	public override void Interact(Telekinesis m)
	{
		if( GetComponent<WorldInteraction_PianoFix>().isFixing || victim.activeSelf)
		{
			//Check for alerting
			if(checkAlertingForThis && checkAlertingForThis.DetectionChecks())
			{
				Debug.Log("Aborted the cutscene due to a detection.");
			}
			else
			{
				if(AchievementsMgr.GetInstance()){AchievementsMgr.GetInstance().AdvanceAchievement("Getting the hang of it", 1);}
				if(corpseObject){ corpseObject.SetActive(true); }
				if(aniSeqSys)
				{
					aniSeqSys.Launch();
				}
				if(victim){ victim.SetActive(false); }
				if(lvlEndTrigger){ lvlEndTrigger.SetActive(true); }
				gameObject.SetActive(false);
				if(disableOnKill){ disableOnKill.SetActive(false); }//Disabling a fakey of victim's position
				
				// Stops any EndFix call still scheduled on the fix component, since the kill has
				// already happened.
				GetComponent<WorldInteraction_PianoFix>().CancelInvoke("EndFix");
			}
		}
	}

	public override void Cancel()
	{
	}
}
