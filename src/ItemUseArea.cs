/*
 * Extends Area_Base with the name of the item allowed in the area and with success and failure
 * sounds. TriggerItemUse calls Eat on every Trigger_Inspect in the scene, fires this object's
 * OnTrigger methods, plays the success sound when emitSounds is set and marks the area used.
 */
using UnityEngine;

public class ItemUseArea : Area_Base {

	public string allowedItem = string.Empty;
        public bool emitSounds = true;
    public void Sound_Success()
    {
        if (AudioMgr.GetInstance()) { AudioMgr.GetInstance().PlaySound("item_use_correct"); }
    }
    public void Sound_Failure()
    {
        if (AudioMgr.GetInstance()) { AudioMgr.GetInstance().PlaySound("invalid_action"); }

    }

    public void TriggerItemUse()
    {
        Trigger_Inspect[] inspectTriggers = GameObject.FindObjectsOfType<Trigger_Inspect>();
        for (int i = 0; i < inspectTriggers.Length; i++)
        {
            inspectTriggers[i].Eat();
        }
        gameObject.FireTrigger();
        if (emitSounds)
        Sound_Success();
        used = true;
    }
    public bool useRequiresTargetingDistance = false;
    public bool used = false;
    /// <summary>
    /// uses a custom checking situation for the targeting item.
    /// </summary>
    public GameObject externalTargetingObject;
    public bool ManualCheck(Vector3 pos)
    {
        return CheckInside(pos);
    }

}
