// Stand-in for Google Play Games' GooglePlayGames.BasicApi: src only imports the namespace and calls
// nothing in it, so this type is here only so that the namespace exists.
namespace GooglePlayGames.BasicApi
{
	internal static class NamespaceMarker { }
}
