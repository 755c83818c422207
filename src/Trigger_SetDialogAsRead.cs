/*
 * Marks all of the linked speaker's dialog as read, if a speaker is set.
 */
using UnityEngine;

public class Trigger_SetDialogAsRead : MonoBehaviour
{
    public BumpSpeak target;

    public void OnTrigger()
    {
        if(target)
            target.SetAllAsRead();
    }

}
