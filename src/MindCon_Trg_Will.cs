/*
 * Mind-control trigger that, while inside area and not already on wpd, switches the Route to wpd
 * and clears weakminded, so the switch happens once.
 */
using UnityEngine;

public class MindCon_Trg_Will : MindCon_Trg_Base
{
	public ItemUseArea area;
	public WaypointData wpd;
	public bool weakminded = true;

	public override bool GetWeakMind()
	{
		return weakminded;
	}

	public override void Interact( MindControl m )
	{
		if( area.CheckInside( transform.position ) )
		{
			Route r = GetComponent<Route>();
			if( r.waypointsContainer != wpd )
			{
				r.SetRoute( wpd );
				weakminded = false;
			}
		}
	}
}
