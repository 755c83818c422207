/*
 * When triggered, opens the map through the map manager, if present.
 */
using UnityEngine;

public class Trigger_OpenMap : MonoBehaviour {
	
	public void OnTrigger () {
		if (MapMgr.GetInstance()) MapMgr.GetInstance().OpenMap();
	}
}
