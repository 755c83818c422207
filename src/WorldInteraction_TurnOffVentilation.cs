/*
 * Interacting breaks the ventilation: it swaps the premodded state for the postmodded one, posts
 * the localized breakMessage as a system message, plays a sound and starts checking. Update then
 * polls each frame, and CutsceneEnd activates the nextLevel setup.
 */
using System;
using UnityEngine;

public class WorldInteraction_TurnOffVentilation : WorldInteraction_Base
{
	[NonSerialized]
	public bool isChecking;

	public GameObject faintedMichael;

	public GameObject runningVehicle;

	public string michaelsKillVid;

	public GameObject premoddedState;

	public GameObject postmoddedState;

	public AnimationSequencerSys aniSequence;

	[LocalizationField]
	public string breakMessage;

	public string playerTag = "Player";

	public string nextLevel = "Setup015";

	public override void Interact(GameObject user)
	{
		isChecking = true;
		if (premoddedState)
		{
			premoddedState.SetActive(false);
		}
		if (postmoddedState)
		{
			postmoddedState.SetActive(true);
		}
		if (MessageMgr.GetInstance())
		{
			MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey(breakMessage), MessageMgr.MessageType.System));
		}
		if (AudioMgr.GetInstance())
		{
			AudioMgr.GetInstance().PlaySound("break_generic");
		}
	}

	public void CutsceneEnd()
	{
		SetupManager.GetInstance().ActivateSetup(nextLevel);
	}

	private void Update()
	{
		if (!isChecking || !faintedMichael)
		{
			return;
		}
		// A shown fainted body with the vehicle running finishes the check once: achievement,
		// animation and an end to checking.
		if (faintedMichael.activeSelf)
		{
			if (runningVehicle && runningVehicle.activeSelf)
			{
				if (AchievementsMgr.GetInstance())
				{
					AchievementsMgr.GetInstance().AdvanceAchievement("Finally no more driving", 1);
				}
				if (aniSequence)
				{
					aniSequence.gameObject.SetActive(true);
					aniSequence.Launch();
				}
				isChecking = false;
			}
		}
		else if (runningVehicle && runningVehicle.activeSelf && GameOverMgr.GetInstance())
		{
			// Reached when the vehicle runs but the fainted body is hidden. Checking stays on, so
			// the flag is set every frame.
			GameOverMgr.GetInstance().gameOverTriggered = true;
		}
	}
}
