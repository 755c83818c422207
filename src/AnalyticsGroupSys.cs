using UnityEngine;
using Steamworks;

public static class AnalyticsGroupSys
{
    static string[] blacklistSteamID = new string[] { "76561190000000001", "76561190000000002", "76561190000000003", "76561190000000004", "76561190000000005", "76561190000000006" };

    /// <summary>
    /// Ease-of-access function for getting analytics group. Checks if it's the editor and if it's a blacklisted steam account.
    /// </summary>
    /// <returns>String of characters, either: "DEV" or "NORMAL"</returns>
#if UNITY_EDITOR
    public static string GetAnalyticsGroupName()
    {
        return "DEV";
    }
#else
    public static string GetAnalyticsGroupName()
    {
        if(Application.isEditor) { return "DEV"; }
        if (SteamManager.Initialized)
        {
            string steamID = SteamUser.GetSteamID().ToString();
            for (int c = 0; c < blacklistSteamID.Length; c++)
            {
                if (blacklistSteamID[c].Equals(steamID))
                {
                    return "DEV";
                }
            }
        }
        return "NORMAL";
    }
#endif
}
