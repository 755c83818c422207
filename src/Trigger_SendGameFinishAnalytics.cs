/*
 * Sends end-of-game statistics and, when analytics are allowed, logs a finish event plus a
 * numbered finish event that carries total play minutes.
 */
using UnityEngine;

public class Trigger_SendGameFinishAnalytics : MonoBehaviour
{
    public void OnTrigger()
    {
		JournalMgr.Statistics.AnalyticsSendStats();

        if (GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
        {
            UniversalAnalytics.LogEvent("Game", "finished");
            // Read before the increment, so the first recorded finish logs as finish_0.
            int winCount = AchievementLocalStorageSys.GetInstance().GetCountUses("game_ends");
            AchievementLocalStorageSys.GetInstance().AddCountUse("game_ends");

            // Example: 2 hours and 15 minutes gives 135.
            int minutes = JournalMgr.GetInstance().stats.hoursPlayed * 60 + JournalMgr.GetInstance().stats.minutesPlayed;
            UniversalAnalytics.LogEvent("GameFinishes", "finish_" + winCount, minutes.ToString(), minutes);
        }
    }
}
