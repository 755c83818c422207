/*
 * Interacting clears targetRoute's route, but only while checkObject is active; the user is not
 * used.
 */
using UnityEngine;

public class WorldInteraction_StopRouteIfObjectActive : WorldInteraction_Base
{
	public GameObject checkObject;

	public Route targetRoute;

	public override void Interact(GameObject user)
	{
		if (checkObject.activeSelf)
		{
			targetRoute.SetRoute(null);
		}
	}
}
