/*
 * Fires this object's triggers on every frame in which the linked animation sequencer is not
 * playing.
 */
using UnityEngine;

public class Trigger_WhenAniSeqSysEnds : MonoBehaviour
{
    public AnimationSequencerSys aniSeqsys;
    // Update is called once per frame
    void Update()
    {
        if (aniSeqsys)
            if (!aniSeqsys.IsPlaying)
            {
                TriggerHandler.FireTrigger(gameObject);
            }
    }
}
