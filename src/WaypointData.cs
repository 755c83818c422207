using UnityEngine;

/// <summary>
/// One route's ordered waypoints in world space. Route walks them in order; a waypoint may move the
/// walker to another floor and name a world interaction that the walker performs on arrival.
/// </summary>
public class WaypointData : MonoBehaviour
{
	[System.Serializable]
	public class Waypoint
	{
		public Vector3 position;
		public float waitTime;
		public GameObject floor;
		public WorldInteraction_Base interaction;
	}

	public Waypoint[] waypoints = new Waypoint[0];
	/// <summary>
	/// Without loop the walker stays at the last waypoint.
	/// </summary>
	public bool loop = true;
}
