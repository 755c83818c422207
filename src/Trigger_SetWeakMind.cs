/*
 * Sets the weak-mind flag on the linked mind-control target, by default to true.
 */
using UnityEngine;

public class Trigger_SetWeakMind : MonoBehaviour {

    public MindCon_Trg_JovitaSuicide target;
    public bool state = true;

    public void OnTrigger()
    {
        if(target)
        {
            target.weakMind = state;
        }
    }
}
