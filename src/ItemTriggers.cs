/*
 * Provides small components whose public OnTrigger is run by FireTrigger, which looks up that
 * method name by reflection on every MonoBehaviour of the object, when an item is used or an event
 * fires. They check and change the inventory, journal chores, dialogue topics and scene objects,
 * and play success or failure sounds. Bread poisoning consults ItemTrigger_HazardOnTouch first,
 * and several read allowedItem from a sibling ItemUseArea.
 */
using UnityEngine;

/// <summary>
/// Different itemtriggers for various tasks relating to thief tail-part 5. 
/// </summary>
/// //Rat poisoned bread
public class ItemTrigger_BreadPoisoning : MonoBehaviour {

    public bool isPoisoned = false;

    public GameObject justPoisonedTriggerObj;

    public void OnTrigger()
    {
        // Without the rat poison item, only the failure sound plays.
        if (Inventory.GetInstance().HasItem(typeof(inv_item_Ratpoison)))
        {
#region SAFETY
            ItemTrigger_HazardOnTouch hz = GetComponent<ItemTrigger_HazardOnTouch>();
            // If any enemy stands in the hazard area, ManualTriggerCheck primes its alert and the
            // poisoning is abandoned with no message.
            if (hz && hz.ManualTriggerCheck())
            {
                return;
            }
#endregion
            // Only the first use poisons; later uses show another message and play the failure
            // sound.
            if (!isPoisoned)
            {
                isPoisoned = true;
                if (Inventory.GetInstance())
                {
                    Inventory.GetInstance().ShowMessage(LocalizationSys.GetWithKey("ID0624"));
                }
                if (justPoisonedTriggerObj) { justPoisonedTriggerObj.FireTrigger(); }
                if (AudioMgr.GetInstance()) { AudioMgr.GetInstance().PlaySound("item_use_correct"); }

            }
            else
            {
                if (Inventory.GetInstance())
                {
                    Inventory.GetInstance().ShowMessage(LocalizationSys.GetWithKey("ID2368"));
                }
                if (AudioMgr.GetInstance()) { AudioMgr.GetInstance().PlaySound("invalid_action"); }
            }


        }
        else
        {
            //Simple message
            if (AudioMgr.GetInstance()) { AudioMgr.GetInstance().PlaySound("invalid_action"); }
        }
    }
}

public class ItemTrigger_EarringsChore : MonoBehaviour
{
    public bool allowUnstarted = false;
    public string choreNam = "Find earrings";
    [LocalizationField]
    public string choreDoneLine = string.Empty;

    void Start()
    {

    }

    /// <summary>
    /// Acts only on an existing, unfinished chore named choreNam that is started, unless
    /// allowUnstarted is set. It adds progress, removes the sibling ItemUseArea's allowed item, and
    /// marks the chore started and finished.
    /// </summary>
    public void OnTrigger()
    {

        if (!JournalMgr.GetInstance()) { return; }
        JournalMgr.Chore realChore = JournalMgr.GetInstance().GetChoreByName(choreNam);
        if (realChore == null) { return; } //Check if chore exists
        if (!realChore.started && !allowUnstarted) { return; }
        if (realChore.finished) { return; } //Check if chore is done
        JournalMgr.GetInstance().IncrementChoreProgress(realChore.progressGain); //Give chore progress
        if (Inventory.GetInstance()) { Inventory.GetInstance().RemoveItem(GetComponent<ItemUseArea>().allowedItem); }//Take earrings

        #region CHORE SET
        realChore.SetStarted(true); //Make sure the chore is started just in case
        realChore.SetFinished(true); //Set chore as done.
        //Find thanks line or just change conversation if it has none.
        if (realChore.thanksLine.Length > 0)
        {
            // The chore's own thanks line is spoken if present; otherwise a non-empty
            // choreDoneLine replaces the normal topic and the chore topic is removed.
            BumpSpeak bs = GetComponent<BumpSpeak>();

            if (bs) { bs.OverrideSay(realChore.thanksLine); }
        }
        else if (choreDoneLine.Length > 0)
        {
            BumpSpeak bs = GetComponent<BumpSpeak>();
            if (bs) { bs.RemoveTopic("chore"); bs.ReplaceTopic("normal", new string[] { choreDoneLine }); }
        }
        #endregion
    }
}


public class ItemTrigger_FreezerPadlock : MonoBehaviour
{
    public Transform victim;
    public ItemUseArea freezerArea;
    public GameObject doorObject;
    public GameObject openDoorObject;
    public GameObject onSuccessTriggers;
    [LocalizationField]
    public string line;
    public TargetingItem dst_targetingItem;
    [LocalizationField]
    public string dst_descriptionChangeTo;

    public void OnTrigger()
    {
        // Succeeds only when victim is inside freezerArea: removes the padlock by its type name,
        // shows line, swaps the open door for the closed one, fires onSuccessTriggers and moves
        // the targeting item to the door with a new description.
        if (freezerArea.CheckInside(victim.position))
        {
            if (Inventory.GetInstance())
            {
                Inventory.GetInstance().RemoveItem(typeof(inv_item_Padlock).Name);
                Inventory.GetInstance().ShowMessage(LocalizationSys.GetWithKey(line));
            }
            if (doorObject) { doorObject.SetActive(true); }
            if (openDoorObject) { openDoorObject.SetActive(false); }
            if (onSuccessTriggers) { onSuccessTriggers.FireTrigger(); }
            freezerArea.Sound_Success();
            if (dst_targetingItem) { dst_targetingItem.targetDescription = dst_descriptionChangeTo; dst_targetingItem.transform.position = doorObject.transform.position; }
        }
        else
            freezerArea.Sound_Failure();
    }
}

public class ItemTrigger_HazardOnTouch : MonoBehaviour
{
    public Transform[] enemies;
    public bool requireManualUse;
    /// <summary>
    /// If an enemy is on a specific floor but is still somehow having it's object activated, one could use this field
    /// to indirectly disallow it to launch the item use actself.
    /// </summary>
    public GameObject requiredFloorForEnemies;
    public ItemUseArea hazardArea;



    /// <summary>
    /// With requireManualUse set, OnTrigger does nothing and the check runs only when other code
    /// calls ManualTriggerCheck.
    /// </summary>
    public void OnTrigger()
    {
        if (!requireManualUse)
            ManualTriggerCheck();
    }
    /// <summary>
    /// Check with manual input and fire it if something is bad enough.
    /// </summary>
    public bool ManualTriggerCheck()
    {

        // Returns true at the first active enemy inside hazardArea, on requiredFloorForEnemies
        // when that is set, after priming its delayed alert. The warning path also returns true,
        // and later enemies are not checked.
        for (int i = 0; i < enemies.Length; i++)
        {
            if (!enemies[i].gameObject.activeInHierarchy) { continue; }
            // When a floor is required, each enemy must carry a Route component.
            if (requiredFloorForEnemies != null && requiredFloorForEnemies != enemies[i].GetComponent<Route>().currentFloor) { continue; }
            if (hazardArea.CheckInside(enemies[i].position))
            {
                Confu_Trg_DelayedAlert dal = enemies[i].GetComponent<Confu_Trg_DelayedAlert>();
                if (dal)
                {
                    dal.PrimeAlert(null);
                }
                else
                {
                    Debug.LogWarning(enemies[i] + " needs [Confu_Trg_DelayedAlert]");
                }
                return true;
            }
        }
        return false;
    }
}

public class ItemTrigger_LoseItem : MonoBehaviour
{
    public string itemToLose = string.Empty;
    public bool setToDeactivated = true;

    /// <summary>
    /// Removes itemToLose by name and by default deactivates the object, even when no inventory
    /// exists.
    /// </summary>
    public void OnTrigger()
    {
        if (Inventory.GetInstance())
        {
            Inventory.GetInstance().RemoveItem(itemToLose);
        }
        if (setToDeactivated) { gameObject.SetActive(false); }

    }
}

public class ItemTrigger_PlaceItem : MonoBehaviour
{
    public GameObject triggerOnPlace;
    public bool hasPlaced = false;

    public void OnTrigger()
    {
        string itemToRemove = GetComponent<ItemUseArea>().allowedItem;
        // Places the item once, and only while the allowed item is held; that item is removed
        // before the message and triggerOnPlace fire.
        if (Inventory.GetInstance() & !hasPlaced)
        {
            if (Inventory.GetInstance().HasItem(itemToRemove))
            {
                hasPlaced = true;
                Inventory.GetInstance().RemoveItem(itemToRemove);
                Inventory.GetInstance().ShowMessage(LocalizationSys.GetWithKey("ID2406"));
                if (triggerOnPlace) { triggerOnPlace.FireTrigger(); }
            }

        }
    }
}

public class ItemTrigger_RetrieveItem : MonoBehaviour
{
    public string itemToGive = string.Empty;
    public bool deactivate = false;

    /// <summary>
    /// Gives itemToGive by name; deactivation happens even when no inventory exists.
    /// </summary>
    public void OnTrigger()
    {
        if (Inventory.GetInstance())
        {
            Inventory.GetInstance().AddItem(itemToGive);
        }
        if (deactivate) { gameObject.SetActive(false); }
    }
}
public class ItemTrigger_StoveScrewdriver : MonoBehaviour
{
    public void OnTrigger()
    {
        // Does nothing while a menu is open or once the sibling stove is rigged, so the message
        // shows only the first time.
        if (MenuStacking.GetInstance().IsMenuOpen()) { return; }
        WorldInteraction_GeneStove wig = GetComponent<WorldInteraction_GeneStove>();
        if (wig.stoveRigged) { return; }
        if (Inventory.GetInstance())
        {
            Inventory.GetInstance().ShowMessage(LocalizationSys.GetWithKey("ID2407"));
        }
        wig.stoveRigged = true;
    }

}
