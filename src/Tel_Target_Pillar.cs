/*
 * Each interaction made while the victim is inside the killing zone costs one durability, so with
 * the default 5 the fifth such interaction reaches zero. From then on, the pillar disables itself
 * unless the Player-tagged object found in Start is also inside the zone, in which case it only
 * logs. CutsceneEnd returns to the main menu when a MenuMgr exists.
 */
using UnityEngine;

public class Tel_Target_Pillar : Tel_Target_Base
{
	public ItemUseArea killingZone;
	public GameObject victim;
	public int durabilityLeft = 5;
	public string killVid_pillarFall;

	GameObject lucius;
	public void CutsceneEnd()
	{
		if(MenuMgr.GetInstance()){MenuMgr.GetInstance().cb_MainMenu();}
	}

	void Start()
	{
		lucius = GameObject.FindGameObjectWithTag("Player");
	}

	public override void Interact( Telekinesis master )
	{
		if(victim && killingZone.CheckInside(victim.transform.position))
		{
			durabilityLeft--;
			if(durabilityLeft<=0)
			{
				if(killingZone.CheckInside(lucius.transform.position))
				{
					Debug.Log("pillar falls onto Lucius");
				}
				else
				{
					gameObject.SetActive( false );
				}
			}
		}
	}
}
