/*
 * Sets which object the dialog fires its trigger on after its speech ends.
 */
using UnityEngine;

public class Trigger_SetSpeechEndTriggerTarget : MonoBehaviour
{
    public DialogOverTime dotObj;
    public GameObject triggerTarget;
    public void OnTrigger()
    {
        dotObj.fireTriggerAfterEnd = triggerTarget;

    }
}
