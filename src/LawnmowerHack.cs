/*
 * Drops the NPC's lawn animation set once the laid-down mower object becomes active.
 */
using UnityEngine;

public class LawnmowerHack : MonoBehaviour
{
	public NpcAnimationMgr animan;
	public GameObject laidMower;
	
	void Update()
	{
		if(laidMower && animan && animan.Prefix == "lawn" && laidMower.activeInHierarchy)
		{
			animan.Prefix = string.Empty;
		}
	}
}
