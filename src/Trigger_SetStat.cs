/*
 * Records a unique use of the named stat in local achievement storage and, unless turned off,
 * rechecks whether achievements are complete.
 */
using UnityEngine;

public class Trigger_SetStat : MonoBehaviour
{
    public string statName;
    public bool checkAchievementFullfill = true;

    public void OnTrigger()
    {
        AchievementLocalStorageSys.GetInstance().AddUniqueItemUse(statName);
        if(checkAchievementFullfill)
            JournalMgr.GetInstance().stats.CheckAchievementFullfills();
    }

}
