/*
 * Mind-control trigger that reports a weak mind only when three things hold: requireDeactivated is
 * inactive, willRef lies outside willClearArea, and this object's Route currently follows
 * requiredWpd. Interacting switches the Route to wpd.
 */
using UnityEngine;

public class MindCon_Trg_Michael : MindCon_Trg_Base
{
	public GameObject requireDeactivated;
	public WaypointData wpd;
	public WaypointData requiredWpd;
	public Transform willRef;
	public ItemUseArea willClearArea;

	public override bool GetWeakMind()
	{
		if( requireDeactivated )
		{
			if( requireDeactivated.activeSelf )
			{
				return false;
			}
		}

		// The area test applies only when both references are assigned.
		if( willRef && willClearArea )
		{
			if( willClearArea.CheckInside( willRef.position ) )
			{
				return false;
			}
		}

		if( GetComponent<Route>().waypointsContainer != requiredWpd )
		{
			return false;
		}

		return true;
	}

	public override void Interact( MindControl m )
	{
		Route r = GetComponent<Route>();
		r.SetRoute( wpd );
	}
}
