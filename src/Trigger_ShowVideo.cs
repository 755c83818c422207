/*
 * Plays a named video sequence and, when it ends, fires the named trigger on the end object if one
 * is set.
 */
using UnityEngine;

public class Trigger_ShowVideo : MonoBehaviour
{
    public string vid;
    public GameObject videoEndTriggerObj;
    public string triggerName = "OnTrigger";

    void EndTrg()
    {
        if(videoEndTriggerObj)
        {
            TriggerHandler.FireTrigger(videoEndTriggerObj, triggerName, true);
        }
    }

    public void OnTrigger()
    {
        if (FullMotionVideo.GetInstance())
            FullMotionVideo.GetInstance().PlaySequence(vid, EndTrg);
    }



}
