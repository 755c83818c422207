/*
 * On start, sends a user gender to Unity Analytics, chosen from the analytics group name.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class SetAnalyticsInitialData : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Gender gend = Gender.Unknown;
        // "DEV" maps to Female and "NORMAL" to Male, while "FINISHED" and any other name leave
        // Unknown.
        switch (AnalyticsGroupSys.GetAnalyticsGroupName())
        {
            case "DEV":
                gend = Gender.Female;
                break;
            case "NORMAL":
                gend = Gender.Male;
                break;
            case "FINISHED":
                gend = Gender.Unknown;
                break;
        }
        Analytics.SetUserGender(gend);
    }
}
