/*
 * Base class for items. Subclasses give the name, the description and Use, and can override the
 * icon and combining. UseInWorld scans ItemUseArea objects whose allowedItem is this type's full
 * name or its direct base type's full name. A matching area is triggered when the owner stands
 * inside it and the targeting rules pass. Otherwise, when the area has a targeting object, the
 * player is pathfound to it and Use runs again on arrival. GenericUse turns the result into
 * messages and an error sound. GetUseTriggersOtherThings reports whether the current target is a
 * matching use area or a use-button trigger that the player is standing in.
 */
using UnityEngine;

public abstract class Inventory_Item
{
    /// <summary>
    /// Used means the area was triggered now. Deferred means pathfinding started and Use will run
    /// again on arrival. Cancelled means nothing was applied.
    /// </summary>
    public enum uiwReturn
    {
        Used,
        Deferred,
        Cancelled,
    }

    public abstract string GetName();
    public abstract string GetDescription();
    public abstract void Use(GameObject ownerObj);

    protected Inventory_Item()
    {
    }

    /// <summary>
    /// Inventory loads this name from Resources under InventoryIcons/.
    /// </summary>
    public virtual string GetIcon()
    {
        return "default_item_icon";
    }

    /// <summary>
    /// Null means the two items don't combine.
    /// </summary>
    public virtual Inventory_Item CombineWith(Inventory_Item otherItem)
    {
        return null;
    }

    /// <summary>
    /// Returns true when the chore is missing or not started, and false only for a started chore.
    /// It needs a JournalMgr instance.
    /// </summary>
    public bool AbortIfChoreNotStarted(string choreName)
    {
        bool abort = false;
        JournalMgr.Chore chore = JournalMgr.GetInstance().GetChoreByName(choreName);
        if (chore == null)
        {
            abort = true;
        }
        else if (chore.started == false)
        {
            abort = true;
        }
        if (abort)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only when the current target is itself a matching use area, or a trigger that
    /// needs the use button, and the player's position is inside it. Only the direct base type's
    /// name is checked, so a grandparent type never matches.
    /// </summary>
    protected bool GetUseTriggersOtherThings()
    {
        GameObject targetObj = TargetingMgr.GetInstance().GetCurrentTarget();
        // check for un-activated zones ("try to open the lock") and other going-ons
        ItemUseArea[] uAreas = GameObject.FindObjectsOfType<ItemUseArea>();
        for (int i = 0; i < uAreas.Length; i++)
        {
            bool itemMatch = (uAreas[i].allowedItem == this.GetType().ToString());
            itemMatch |= (uAreas[i].allowedItem == this.GetType().BaseType.ToString());
            if (itemMatch)
            {
                if (uAreas[i].CheckInside(Movement.GetInstance().transform.position))
                {
                    if (targetObj == uAreas[i].gameObject)
                    {
                        Debug.Log("GetUseTriggerOtherThints failed at use area: " + uAreas[i]);
                        return true;
                    }
                }
            }
        }

        TriggerMgr[] allTrg = GameObject.FindObjectsOfType<TriggerMgr>();
        for (int i = 0; i < allTrg.Length; i++)
        {
            if (allTrg[i].requireUseButtonToActivate == true)
            {
                if (allTrg[i].CheckInside(Movement.GetInstance().transform.position))
                {
                    if (targetObj == allTrg[i].gameObject)
                    {
                        Debug.Log("GetUseTriggerOtherThints failed at trigger: " + allTrg[i]);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Areas are visited in FindObjectsOfType order, and the first one that triggers or starts
    /// pathfinding decides the result. An area is skipped when its targeting object isn't the
    /// current target. An area in a Route whose current floor is inactive is passed over.
    /// </summary>
    public uiwReturn UseInWorld(GameObject ownerObj)
    {
        // check use areas
        ItemUseArea[] uAreas = GameObject.FindObjectsOfType<ItemUseArea>();
        for (int i = 0; i < uAreas.Length; i++)
        {
            bool itemMatch = (uAreas[i].allowedItem == this.GetType().ToString());
            itemMatch |= (uAreas[i].allowedItem == this.GetType().BaseType.ToString());
            if (itemMatch)
            {
                // check the pathfindme thing
                bool tooFar = false;
                GameObject targetingObj = null;

                // TARGETING ITEM IMPLEMENTATION
                TargetingItem targetingItem = uAreas[i].GetComponentInChildren<TargetingItem>();
                if (targetingItem)
                {
                    targetingObj = targetingItem.gameObject;
                }

                // DEPRECATED
                if (uAreas[i].externalTargetingObject)
                {
                    targetingObj = uAreas[i].externalTargetingObject;
                }

                if (targetingObj)
                {
                    // make sure nothing overrode us as a target through the TargetingItem class, or ESC
                    if (TargetingMgr.GetInstance().GetCurrentTarget() != targetingObj.gameObject)
                    {
                        continue;
                    }

                    // Measures from the area to the player. The limit is the manager's auto-target
                    // range unless the TargetingItem overrides it with a value above 0. Example: a
                    // distance of 6 with a limit of 5 sets tooFar, so the area goes to the
                    // pathfinding branch instead.
                    if (uAreas[i].useRequiresTargetingDistance)
                    {
                        // test; if the item is too far from the source, ignore it
                        float distance = (uAreas[i].transform.position - Movement.GetInstance().transform.position).magnitude;
                        float max = TargetingMgr.GetInstance().maxAutoTargetRange;
                        if(targetingItem && targetingItem.overrideMaxTargetDistance > 0)
                        {
                            max = targetingItem.overrideMaxTargetDistance;
                        }
                        if (distance > max)
                        {
                            tooFar = true;
                        }
                    }
                }

                // This inside-check uses the owner object's position, while the distance above
                // uses the Movement position.
                if (uAreas[i].CheckInside(ownerObj.transform.position) && !tooFar)
                {
                    Route rt = uAreas[i].GetComponentInParent<Route>();
                    if (rt)
                    {
                        if (rt.currentFloor.activeSelf == true)
                        {
                            // Flashes the HUD icon, fires the area, then closes the inventory menu
                            // before reporting Used.
                            Inventory.GetInstance().FlashHolsteredItem();
                            uAreas[i].TriggerItemUse();
                            Inventory.GetInstance().CloseMenu();
                            return uiwReturn.Used;
                        }
                    }
                    else
                    {
                        Inventory.GetInstance().FlashHolsteredItem();
                        uAreas[i].TriggerItemUse();
                        Inventory.GetInstance().CloseMenu();
                        return uiwReturn.Used;
                    }
                }
                else if (MenuStacking.GetInstance().GetWasMenuOpenJustNow() == false)
                {
                    if (targetingObj)
                    {
                        Debug.Log("Initiating assisted item use event...");

                        if (Movement.GetInstance())
                        {
                            Vector3 pos = uAreas[i].transform.position;

                            // if we should go to an alternate position...
                            TargetingItem objTargetingItem = targetingObj.GetComponent<TargetingItem>();
                            // A TargetingItem on the targeting object can give a separate
                            // pathfinding destination in place of the area's position.
                            if(objTargetingItem)
                            {
                                if(objTargetingItem.useDifferentPositionForPathfinding == true)
                                {
                                    // then store it in position
                                    pos = objTargetingItem.pathfindingTargetPosition;
                                }
                            }

                            // On arrival the target is set back to the area's object and Use runs
                            // again. From the new position, UseInWorld can then take the trigger
                            // branch.
                            Movement.GetInstance().SetPathfindDestination(pos, Movement.PathfindMode.ItemUse, new Movement.PathFindCompleteCallback(() =>
                            {
                                Debug.Log("Reached the item use area, attempting to use item...");
                                TargetingMgr.GetInstance().SetTarget(targetingObj);
                                this.Use(ownerObj);
                            }), -1f
                            );

                            return uiwReturn.Deferred;
                        }
                    }
                }
            }
        }

        return uiwReturn.Cancelled;
    }

    /// <summary>
    /// Used shows useMsg when it isn't empty and returns true. Deferred returns true silently.
    /// Cancelled shows normalMsg when it isn't empty and plays the error sound unless the current
    /// target has a Route, then returns false. An empty normalMsg makes the failure silent.
    /// ownerObj must carry an Inventory component.
    /// </summary>
    public bool GenericUse(GameObject ownerObj, string normalMsg, string useMsg)
    {
        switch(UseInWorld(ownerObj))
        {
            case uiwReturn.Used:
                if (useMsg.Length > 0)
                {
                    ownerObj.GetComponent<Inventory>().ShowMessage(useMsg);
                }
                return true;
            case uiwReturn.Deferred:
                return true;
            case uiwReturn.Cancelled:
                if (normalMsg.Length > 0)
                {
                    ownerObj.GetComponent<Inventory>().ShowMessage(normalMsg);

                    bool suppressed = false;
                    if(TargetingMgr.GetInstance())
                    {
                        GameObject currentTarget = TargetingMgr.GetInstance().GetCurrentTarget();
                        if(currentTarget && currentTarget.GetComponent<Route>())
                        {
                            suppressed = true;
                        }
                    }

                    if ((!suppressed) && AudioMgr.GetInstance())
                    {
                        AudioMgr.GetInstance().PlaySound("invalid_action");
                    }
                }
                return false;
        }

        return false;
    }

    /// <summary>
    /// With an empty failure message a failed use is silent. On success the message is the
    /// localized prefix followed by the item name.
    /// </summary>
    public bool GenericUse(GameObject ownerObj)
    {
        return GenericUse(ownerObj, string.Empty, LocalizationSys.GetWithKey("ID1187")  + this.GetName());
    }
}
