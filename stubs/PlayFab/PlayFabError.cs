// Stand-in for PlayFab's PlayFabError: why a client call failed.
namespace PlayFab
{
	public class PlayFabError
	{
		public string ErrorMessage;
	}
}
