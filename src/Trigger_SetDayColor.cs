/*
 * Asks the day-night manager, if one is present, to switch to the chosen day state.
 */
using UnityEngine;

public class Trigger_SetDayColor : MonoBehaviour
{
    public DaynightMgr.DayState dayState;

    public void OnTrigger()
    {
        if(DaynightMgr.GetInstance())
            DaynightMgr.GetInstance().SetDayState(dayState);
    }


}
