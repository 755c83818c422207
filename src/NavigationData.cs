/*
 * Holds world-space navigation node positions and draws them as cyan spheres in the editor.
 */
using UnityEngine;

public class NavigationData : MonoBehaviour
{
	public Vector3[] points;
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		for(int i = 0; i < points.Length; i++)
			Gizmos.DrawSphere(points[i], 0.1f);
	}
}
