/*
 * While enabled, sets pf to a 0.1 grid with eight-way links. OnDisable restores settings that the
 * first Awake saved in static fields shared by all instances.
 */
using UnityEngine;

public class PathfindingOverrider : MonoBehaviour
{
	public PlayerPathfinder pf;

	private static float oldNodeSize = 0f;

	private static bool connect8way;

	private void OnEnable()
	{
		pf.nodeSize = 0.1f;
		pf.connect8way = true;
	}

	private void OnDisable()
	{
		pf.nodeSize = oldNodeSize;
		pf.connect8way = connect8way;
	}

	private void Awake()
	{
		if (oldNodeSize == 0f)
		{
			oldNodeSize = pf.nodeSize;
			connect8way = pf.connect8way;
		}
	}
}
