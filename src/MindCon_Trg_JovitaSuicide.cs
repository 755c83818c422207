/*
 * Mind-control trigger that acts only while weakMind is set. If the victim stands inside the
 * optional required area, it swaps the victim for the corpse, enables the level-end trigger,
 * launches the animation sequence and advances the configured achievement.
 */
using UnityEngine;

public class MindCon_Trg_JovitaSuicide : MindCon_Trg_Base
{
	public bool weakMind;
	public GameObject victim;
	public GameObject corpse;
	public GameObject lvlEndTrg;
	public AnimationSequencerSys aniseq;
	public string killVid;
	public ItemUseArea requiredArea;
	public string achievement = string.Empty;

	public override bool GetWeakMind()
	{
		return weakMind;
	}

	public override void Interact( MindControl m )
	{
		if( weakMind )
		{
			if( victim )
			{
				if( requiredArea && !requiredArea.CheckInside( victim.transform.position ) )
				{
					return;
				}

				victim.SetActive( false );
				if( corpse )
				{
					corpse.SetActive( true );
				}

				if( lvlEndTrg )
				{
					lvlEndTrg.SetActive( true );
				}

				if( aniseq )
				{
					aniseq.Launch();
				}

				// An empty achievement name skips the achievement call.
				if( achievement != string.Empty && AchievementsMgr.GetInstance() )
				{
					AchievementsMgr.GetInstance().AdvanceAchievement( achievement, 1 );
				}
			}
		}
	}
}
