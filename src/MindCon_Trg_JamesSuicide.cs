/*
 * Mind-control trigger that, once the gun has been placed and the victim is inside the optional
 * required area, moves this character onto targetRoute, clears its animation override, hides the
 * inherited destination object and advances an achievement by one. CutsceneEnd activates the setup
 * named by nextLevel.
 */
using UnityEngine;

public class MindCon_Trg_JamesSuicide : MindCon_Trg_Base
{
	public ItemTrigger_PlaceItem gunPlacement;
	public WaypointData targetRoute;
	public GameObject victim;
	public GameObject corpse;
	public string nextLevel = "Setup013";
	public string killVid;
	public ItemUseArea requiredArea;

	public void CutsceneEnd()
	{
		SetupManager.GetInstance().ActivateSetup( nextLevel );
	}

	public override void Interact( MindControl m )
	{
		if( gunPlacement.hasPlaced )
		{
			if( victim )
			{
				// With no requiredArea the position test is skipped. A victim outside the area
				// makes Interact return with nothing changed, so a later call can succeed.
				if( requiredArea && !requiredArea.CheckInside( victim.transform.position ) )
				{
					return;
				}
				
				Route r = GetComponent<Route>();
				// Route and NpcAnimationMgr are optional siblings; each step is skipped when its
				// component is absent.
				if( r )
				{
					r.SetRoute( targetRoute );
				}
				NpcAnimationMgr npcAnim = GetComponent<NpcAnimationMgr>();
				if( npcAnim )
				{
					npcAnim.overrideAnimation = string.Empty;
				}

				if( requiredDestinationObject )
				{
					requiredDestinationObject.SetActive( false );
				}

				if( AchievementsMgr.GetInstance() )
				{
					AchievementsMgr.GetInstance().AdvanceAchievement( "No for homeschooling", 1 );
				}
			}
		}
	}
}
