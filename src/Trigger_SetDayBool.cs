/*
 * Sets the first-day flag on every ch5_ObjectSwap found by Resources.FindObjectsOfTypeAll, which
 * includes inactive objects.
 */
using UnityEngine;

public class Trigger_SetDayBool : MonoBehaviour
{
    public bool isFirstDay = true;

    public void OnTrigger()
    {
        var objectSwaps = Resources.FindObjectsOfTypeAll<ch5_ObjectSwap>();
        for (int i = 0; i < objectSwaps.Length; i++)
        {
            objectSwaps[i].isFirstDay = isFirstDay;
        }
    }
}
