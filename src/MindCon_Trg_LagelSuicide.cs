/*
 * Mind-control trigger that counts jabs down. Each accepted Interact decrements jabsRequiredLeft
 * and sends the PriestAI toward the cross, with ReachedHandler as its arrival callback. When the
 * priest arrives with the count at zero, the handler fires OnTrigger, deactivates this object,
 * places the corpse where it stood, hides the cross and launches the sequence.
 */
using UnityEngine;


public class MindCon_Trg_LagelSuicide : MindCon_Trg_Base
{
	public int jabsRequiredLeft = 5;

	PriestAI ai;
	public GameObject corpseObject;
	public Transform crossObj;
	public AnimationSequencerSys aniseq;

	/// <summary>
	/// Set while the priest walks to the cross, so extra jabs are dropped until ReachedHandler
	/// clears it.
	/// </summary>
	bool isProceeding;

	void Start()
	{
		ai = GetComponent<PriestAI>();
	}

	void ReachedHandler()
	{
		
		// With the default of 5, only the arrival after the fifth accepted jab gets here. Earlier
		// arrivals only clear isProceeding.
		if( jabsRequiredLeft <= 0 )
		{
			TriggerHandler.FireTrigger( this.gameObject, "OnTrigger", true, true );
			this.gameObject.SetActive( false );

			if( AchievementsMgr.GetInstance() )
			{
				AchievementsMgr.GetInstance().AdvanceAchievement( "Catholic vengeance", 1 );
			}

			if( corpseObject )
			{
				corpseObject.SetActive( true );
				corpseObject.transform.position = this.transform.position;
			}
			if( crossObj )
			{
				crossObj.gameObject.SetActive( false );
			}

			if( aniseq )
			{
				aniseq.Launch();
			}
		}

		isProceeding = false;
	}

	public override void Interact( MindControl m )
	{
		if( isProceeding )
		{
			return;
		}

		// A jab during a stagger is ignored and does not decrement the count.
		if( ai.staggerSustainsLeft > 0 )
		{
			return;
		}

		jabsRequiredLeft--;

		ai.SetOverride( crossObj, new PriestAI.OverrideTargetReached( ReachedHandler ) );

		isProceeding = true;
	}
}
