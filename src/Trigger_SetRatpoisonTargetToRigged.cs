/*
 * Marks the linked kill-by-bread interaction as rigged when triggered.
 */
using UnityEngine;

public class Trigger_SetRatpoisonTargetToRigged : MonoBehaviour
{
    public WorldInteraction_KillByBread target;

    public void OnTrigger()
    {
        target.isRigged = true;
    }
}
