/*
 * Completes the named chore once. It skips a chore that is unstarted (unless allowed) or already
 * finished. Otherwise it marks the chore started and finished, adds its progress and consumes the
 * area's allowed item, and it can also play a success sound and a thanks line.
 */
using UnityEngine;

public class Trigger_ToothbrushChore : MonoBehaviour
{
    public bool allowCompletionWithoutChoreStart;
    public bool emitUseSoundOnSuccess;
    public string choreNam = "Brush teeth";

    public void OnTrigger()
    {
        if (!JournalMgr.GetInstance())
            return;

        var chore = JournalMgr.GetInstance().GetChoreByName(choreNam);
        if (chore == null)
            return;

        if (!allowCompletionWithoutChoreStart && !chore.started)
            return;
        if (chore.finished)
            return;

        // Also set so that a chore completed without being started still reads as started.
        chore.started = true;
        chore.SetFinished(true);

        JournalMgr.GetInstance().IncrementChoreProgress(chore.progressGain);
        if (emitUseSoundOnSuccess)
        {
            var iua = GetComponent<ItemUseArea>();
            if (iua)
                iua.Sound_Success();
        }

        if (Inventory.GetInstance() && GetComponent<ItemUseArea>())
            Inventory.GetInstance().RemoveItem(GetComponent<ItemUseArea>().allowedItem);

        if (chore.thanksLine.Length > 0)
        {
            var bmp = GetComponent<BumpSpeak>();
            if (bmp)
                bmp.OverrideSay(chore.thanksLine);
        }
    }

}
