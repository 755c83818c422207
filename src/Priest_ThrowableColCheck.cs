/*
 * While the player's telekinesis holds this object, any priest within twice the levitation radius
 * is staggered along the object's movement vector. The levitation is then cancelled, a hit sound
 * and break animation play, and the object deactivates half a second later. The priest list is
 * gathered once in Start.
 */
using UnityEngine;
using System.Collections; using System.Collections.Generic;

public class Priest_ThrowableColCheck : MonoBehaviour
{
	Tel_Target_Levitate lev;
	PriestAI[] targets;
	// Use this for initialization
	void Start ()
	{
		lev = GetComponent<Tel_Target_Levitate>();
		targets = FindObjectsOfType<PriestAI>();
	}
	
	void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Movement.GetInstance().GetComponent<Telekinesis>().CurrentTarget
		&& lev != null
		&& Movement.GetInstance().GetComponent<Telekinesis>().CurrentTarget.gameObject == lev.gameObject)
		{
			for(int i = 0; i < targets.Length; i++)
			{
				if((transform.position - targets[i].transform.position).magnitude <= lev.radius*2)
				{
					targets[i].StaggerBack(lev.movVec);
					lev.Cancel();
					lev.Cleanup();
					Invoke("Deactivate", 0.5f);
					if(AudioMgr.GetInstance())
						AudioMgr.GetInstance().PlaySound("ChairHit", false);
					
					GetComponent<AnimationSystem>().Play(GetComponent<AnimationSystem>().GetByKey("Break"));
				}
			}
		}
	}
}
