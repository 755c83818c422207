// Stand-in for PlayFab's PlayFab.Json: src only imports the namespace and calls nothing in it, so
// this type is here only so that the namespace exists.
namespace PlayFab.Json
{
	internal static class NamespaceMarker { }
}
