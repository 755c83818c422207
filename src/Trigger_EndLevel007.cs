/*
 * Activates the next setup on trigger, but only once both placement triggers report an item
 * placed.
 */
using UnityEngine;

public class Trigger_EndLevel007 : MonoBehaviour {
	
public ItemTrigger_PlaceItem placeItem1;
public ItemTrigger_PlaceItem placeItem2;
public	string	nextLevel	= "Setup008";

	public void OnTrigger () {
		if (placeItem1.hasPlaced && placeItem2.hasPlaced) SetupManager.GetInstance().ActivateSetup(nextLevel);
	}
	
}
