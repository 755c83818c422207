/*
 * Throws the PriestAI on this object away from the player, unless it is still staggered.
 */
using UnityEngine;

public class Tel_Target_Lagel : Tel_Target_Base
{
	PriestAI ai;
	void Start()
	{
		ai = GetComponent<PriestAI>();
	}

	public override void Interact( Telekinesis master )
	{
		if(ai)
		{
			if(ai.staggerSustainsLeft>0){ return; }
			// The throw vector has length 5, pointing from the player to this object.
			ai.Throw((transform.position-Movement.GetInstance().transform.position).normalized*5.0f, 1.0f);
		}
	}
}
