/*
 * Loads lines into the linked dialog and sets which object's triggers run after it finishes;
 * nothing happens without a target.
 */
using UnityEngine;

public class Trigger_Speech : MonoBehaviour {

    public DialogOverTime target;

    public GameObject runTriggersAfterFinish;
    [LocalizationField]
    public string[] lines;
    public bool dialogInterrupts = true;


    public void OnTrigger()
    {
        if(target)
        {
            target.Arm(lines, dialogInterrupts);
            target.CustomTrigger = runTriggersAfterFinish;
        }
    }
}
