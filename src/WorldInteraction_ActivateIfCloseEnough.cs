/*
 * Fires OnTrigger on itself only when requiredFloor is assigned and active and the player's
 * Movement object is within maxDistance, the boundary included.
 */
using UnityEngine;

public class WorldInteraction_ActivateIfCloseEnough : WorldInteraction_Base
{
	public GameObject requiredFloor;

	public float maxDistance = 10f;

	public override void Interact(GameObject user)
	{
		if (requiredFloor)
		{
			if (requiredFloor.activeSelf)
			{
				float distance = (Movement.GetInstance().transform.position - base.transform.position).magnitude;
				if (!(distance > maxDistance))
				{
					TriggerHandler.FireTrigger(base.gameObject, "OnTrigger");
				}
			}
		}
	}

	/// <summary>
	/// Draws that radius in the editor.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(base.transform.position, maxDistance);
	}
}
