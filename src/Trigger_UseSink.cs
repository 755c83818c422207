/*
 * Records a sink use with this trigger's index in the journal statistics.
 */
using UnityEngine;

public class Trigger_UseSink : MonoBehaviour
{
    public int triggerIndex;
    public void OnTrigger()
    {
        if (JournalMgr.GetInstance())
            JournalMgr.GetInstance().stats.AddSinkUse(triggerIndex);
    }
}
