/*
 * Final fireball target. On a hit it swaps itself for the corpse, starts the animation sequence
 * and fades the camera in; CutsceneEnd opens the credits.
 */
using UnityEngine;

public class Combustion_Trg_Charles : Combustion_Trg_Base
{
	public string killVid_puzzle;

	public GameObject corpseObject;

	public AnimationSequencerSys aniSys;

	public void CutsceneEnd()
	{
		if (MenuMgr.GetInstance())
		{
			MenuMgr.GetInstance().cb_Credits();
		}
	}

	/// <summary>
	/// Interact ignores its argument, so passing null lets scene events trigger the same kill.
	/// </summary>
	public void CustomCombustionTrigger()
	{
		Interact(null);
	}

	public override void Interact(Combustion m)
	{
		corpseObject.SetActive(true);
		aniSys.Launch();
		base.gameObject.SetActive(false);
		if (CameraFadeSys.GetInstance())
		{
			CameraFadeSys.ParamData paramData = new CameraFadeSys.ParamData();
			paramData.duration = 1f;
			paramData.direction = CameraFadeSys.ParamData.Direction.FromColor;
			CameraFadeSys.GetInstance().Fade(paramData);
		}
		// The achievement advances only if the journal counts zero spottings.
		if (JournalMgr.GetInstance() && AchievementsMgr.GetInstance() && JournalMgr.GetInstance().stats.spottings == 0)
		{
			AchievementsMgr.GetInstance().AdvanceAchievement("Devil's assasin.", 1);
		}
	}
}
