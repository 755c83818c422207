// Stand-in for Steamworks' SteamUser: no Steam client runs here, so no user is signed in to Steam.
namespace Steamworks
{
	public static class SteamUser
	{
		/// <summary>The nil id (0): there is no Steam user.</summary>
		public static CSteamID GetSteamID()
		{
			return new CSteamID(0);
		}
	}
}
