/*
 * Common contract for world interactions; user is the object performing it.
 */
using UnityEngine;

public abstract class WorldInteraction_Base : MonoBehaviour
{
	public abstract void Interact(GameObject user);
}
