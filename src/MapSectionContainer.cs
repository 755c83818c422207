using UnityEngine;

/// <summary>
/// A piece of a room on the map, shown only while the one it marks stands inside its world area.
/// </summary>
public class MapSectionContainer : MonoBehaviour
{
	public Area_Base area;
}
