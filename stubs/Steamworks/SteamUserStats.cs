// Stand-in for Steamworks' SteamUserStats: no Steam client runs here, so no stat call succeeds.
namespace Steamworks
{
	public static class SteamUserStats
	{
		public static bool ClearAchievement(string pchName)
		{
			return false;
		}
	}
}
