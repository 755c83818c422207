/*
 * Each frame, returns early unless every item placement reports hasPlaced, every requireActivated
 * object is active and every requireDisabled object is inactive. When all conditions hold, it
 * assigns wpd to trg, can disable itself, and can fire OnTrigger on its own GameObject.
 */
using UnityEngine;

public class AssignRouteWhenItemsAreDown : MonoBehaviour {
    public ItemTrigger_PlaceItem[] itemPlacements;
    public GameObject[] requireActivated;
    public GameObject[] requireDisabled;
    public Route trg;
    public WaypointData wpd;
    public bool armTrigger = false;
    public bool disableOnAssign = true;
    
	// Update is called once per frame
	void Update () {
	    for(int i = 0; i < itemPlacements.Length; i++)
        {
            if (!itemPlacements[i].hasPlaced)
                return;
        }
        for (int i = 0; i < requireActivated.Length; i++)
        {
            if (!requireActivated[i].activeSelf) return;
        }
        for (int i = 0; i < requireDisabled.Length; i++)
        {
            if (requireDisabled[i].activeSelf) return;
        }
        trg.SetRoute(wpd);
        if (disableOnAssign)
        {
            // Without this, SetRoute (and the trigger, if armed) would run again on every frame
            // while the conditions still hold.
            this.enabled = false;
        }
        if (armTrigger)
        {
            TriggerHandler.FireTrigger(this.gameObject, "OnTrigger", true, true);
        }
    }
}
