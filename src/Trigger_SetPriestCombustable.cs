/*
 * Flags the linked priest target as able to combust.
 */
using UnityEngine;

public class Trigger_SetPriestCombustable : MonoBehaviour
{
    public Combustion_Trg_Priest target;

    public void OnTrigger()
    {
        target.canCombust = true;
    }


}
