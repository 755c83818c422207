/*
 * On start it logs a warning and destroys its game object, so it never stays in a running scene.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class WaypointLocatorHelper : MonoBehaviour
{
	public int waypointIndex;

	public WaypointData wpd;

	private void Start()
	{
		Debug.LogWarning("WaypointLocatorHelper has been forgotten in the scene.");
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
