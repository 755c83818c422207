/*
 * When triggered, sets the route's current floor to the given floor object.
 */
using UnityEngine;

public class Trigger_NpcSetFloor : MonoBehaviour {
	
public	Route	target;
public	GameObject	floor;

	public void OnTrigger () {
		if (target) target.currentFloor	= floor;
	}
}
