/*
 * Holds rectangles given as corner pairs in the object's local space, tests a world position
 * against them in x and y only, and outlines them as editor gizmos. CheckInside runs the
 * per-rectangle test and flips the result when invertedArea is set, so an empty list reports
 * outside, or inside when inverted.
 */
using UnityEngine;

public class Area_Base : MonoBehaviour {
	public bool invertedArea;

    public SingularArea[] areas = new SingularArea[0];

	[System.Serializable] 
	public class SingularArea
	{
		public Vector3 min;
		public Vector3 max;

		public bool showDebug = true;
	}

	void DrawGizmoBox(){
		for(int i = 0; i < areas.Length; i++){
			if(!areas[i].showDebug)continue;
			Vector3 min = transform.TransformPoint( areas[i].min);
			Vector3 max = transform.TransformPoint( areas[i].max);
			Gizmos.DrawLine(new Vector3 (min.x, min.y), new Vector3 (max.x, min.y));
			Gizmos.DrawLine(new Vector3 (min.x, max.y), new Vector3 (max.x, max.y));
			Gizmos.DrawLine(new Vector3 (min.x, min.y), new Vector3 (min.x, max.y));
			Gizmos.DrawLine(new Vector3 (max.x, min.y), new Vector3 (max.x, max.y));
		}
	}
	void OnDrawGizmos(){
		Gizmos.color = new Color(0.5f, 0, 0);
		DrawGizmoBox ();

	}
	void OnDrawGizmosSelected(){
		Gizmos.color = Color.red;
		DrawGizmoBox ();
	}
	
		public bool CheckInside(Vector3 pos)
	{
		bool inside = internal_CheckInside(pos);
		if(invertedArea)
			inside = !inside;
		return inside;
	}

	bool internal_CheckInside(Vector3 pos)
	{
		for (int i = 0; i < areas.Length; i++) 
		{
			if(transform.TransformPoint(areas[i].min).x>transform.TransformPoint(areas[i].max).x){
				float temp = areas[i].min.x;
				areas[i].min.x = areas[i].max.x;
				areas[i].max.x = temp;
			}
			// Swaps stored corners so that, in world space, min is the left-top corner and max the
			// right-bottom one, rewriting the serialized values. Example with an identity
			// transform: min (0,-3) and max (2,0) become min.y 0 and max.y -3, so (1,-1) passes
			// every check below, edges included.
			if(transform.TransformPoint(areas[i].min).y<transform.TransformPoint(areas[i].max).y){
				float temp = areas[i].min.y;
				areas[i].min.y = areas[i].max.y;
				areas[i].max.y = temp;
			}
			Vector3 min =  transform.TransformPoint( areas[i].min);
			Vector3 max = transform.TransformPoint( areas[i].max);

			if(pos.x < min.x)continue;
			if(pos.y > min.y)continue;
			if(pos.x > max.x)continue;
			if(pos.y < max.y)continue;


			return true;
		}
		return false;
	}
}
