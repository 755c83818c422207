// Stand-in for the Rewired input plug-in: src only imports its namespace (`using Rewired;`) and calls
// nothing in it, so this type is here only so that the namespace exists.
namespace Rewired
{
	internal static class NamespaceMarker { }
}
