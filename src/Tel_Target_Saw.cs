/*
 * Carries out a saw kill in two steps. Interact marks the kill as pending, activates an object and
 * arms a dialog line whose end calls SecondPass; without a dialog, SecondPass runs at once.
 * SecondPass completes the kill only while the kill is still pending. A save load clears the
 * pending flag, so a line that ends after a load does not finish the kill.
 */
using UnityEngine;

public class Tel_Target_Saw : Tel_Target_Base
{
	public GameObject corpseObject;
	public GameObject victim;
	public GameObject lvlEndTrigger;
	public string killVid;
	public AnimationSequencerSys aniSeqSys;
	public DialogOverTime dot;
	bool pending = false;
	[LocalizationField]
	public string preKillLine;
	public GameObject activateObj;

	void Start()
	{
		SavingManager.GetInstance().OnLoaded += delegate()
		{
			pending = false;
		};
	}

	void SecondPass()
	{
		if(!pending){ return; }
		pending = false;
		if(corpseObject){ corpseObject.SetActive(true); }
		if(aniSeqSys)
		{
			aniSeqSys.Launch();
		}
		if(victim){ victim.SetActive(false); }
		if(lvlEndTrigger){ lvlEndTrigger.SetActive(true); }
		TriggerHandler.FireTrigger(gameObject,"OnTrigger",true, true);
		gameObject.SetActive(false);
	}

	public override void Interact(Telekinesis master)
	{
		// The pending flag blocks repeated interactions while the line is playing.
		if(pending){ return; }//It's already being activated. Don't begin another activation.
		pending = true;
		
		//Antonio and dot line
		if(activateObj)
		{
			activateObj.SetActive(true);
		}
		if(dot)
		{
			dot.Arm(preKillLine, false);
			dot.OnLineEnd += SecondPass;
		}
		else
		{
			SecondPass();
		}
	}
}
