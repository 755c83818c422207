// Stand-in for Steamworks' SteamFriends: no Steam client runs here, so there is no persona name.
namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return string.Empty;
		}
	}
}
