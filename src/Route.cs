using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walks its NPC along the waypoints of waypointsContainer from currentWaypoint, waits at each and
/// performs the interaction a waypoint names on arrival. Holds still while stunned, and while the
/// world is frozen unless playWithWorldFreeze.
/// </summary>
public class Route : MonoBehaviour
{
	public WaypointData waypointsContainer;
	public int currentWaypoint = 0;
	public GameObject currentFloor;
	public float speed = 1.5f;
	public bool usePathfindingIfAvailable = false;
	public bool playWithWorldFreeze = false;
	public bool retainCameraTargetingWhenInvisible = false;

	float stunEnd = -1;
	float waitEnd = -1;

	List<Vector3> pf_path;
	Vector3 pf_dest;
	float canSet = 0;

	public void AddStun(float dur)
	{
		stunEnd = Time.time + dur;
	}

	/// <summary>
	/// Starts the route from its first waypoint. null stops the walker where it stands.
	/// </summary>
	public void SetRoute(WaypointData wpd)
	{
		waypointsContainer = wpd;
		currentWaypoint = 0;
		waitEnd = -1;
		pf_path = null;
	}

	/// <summary>
	/// True while the NPC is on the floor shown and inside one of its rooms now switched on.
	/// </summary>
	public bool GetVisible()
	{
		StaticRoomBinding srb = StaticRoomBinding.GetInstance();
		return currentFloor && currentFloor.activeInHierarchy && (!srb || srb.CheckIfVisible(transform.position));
	}

	void Update()
	{
		if(!playWithWorldFreeze && (MenuStacking.GetInstance().IsMenuOpen(MenuStacking.mask_WorldFreeze)
		   || MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf))
			return;
		if(Time.time < stunEnd || Time.time < waitEnd || !waypointsContainer)
			return;
		WaypointData.Waypoint[] wps = waypointsContainer.waypoints;
		if(currentWaypoint >= wps.Length)
			return;

		WaypointData.Waypoint wp = wps[currentWaypoint];
		Vector3 step = wp.position;
		if(usePathfindingIfAvailable && PlayerPathfinder.GetInstance())
			step = GetPathfindVector(wp.position);
		transform.position = Vector3.MoveTowards(transform.position, step, speed * Time.deltaTime);
		if(transform.position != wp.position)
			return;

		// Arrived: the index moves on first, so an interaction may set a new route or stop this one.
		if(wp.floor)
			currentFloor = wp.floor;
		waitEnd = Time.time + wp.waitTime;
		pf_path = null;
		currentWaypoint++;
		if(currentWaypoint >= wps.Length && waypointsContainer.loop)
			currentWaypoint = 0;
		if(wp.interaction)
			wp.interaction.Interact(gameObject);
	}

	Vector3 GetPathfindVector(Vector3 targetPos)
	{
		// A new path is asked for at most every 0.1 seconds, and only when the target moved.
		if((pf_path == null || targetPos != pf_dest) && Time.time > canSet)
		{
			canSet = Time.time + 0.1f;
			pf_path = PlayerPathfinder.GetInstance().EasyGenPath(transform.position, targetPos);
			pf_dest = targetPos;
		}
		if(pf_path == null || pf_path.Count == 0) return targetPos;
		if((transform.position - pf_path[0]).magnitude <= 0.05f)
			pf_path.RemoveAt(0);
		if(pf_path.Count == 0) return targetPos;
		return pf_path[0];
	}
}
