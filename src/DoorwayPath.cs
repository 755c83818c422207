/*
 * Holds rectangular areas in the transform's local space and answers world-space questions about
 * them: whether a point is inside, the extreme x and y over all areas, and one combined Bounds.
 * CheckInside rewrites each area so that, in world space, min is the left-top corner and max the
 * right-bottom one. GetBoundings expects that layout. The areas are also drawn as editor gizmos.
 */
using UnityEngine;

public class DoorwayPath : MonoBehaviour {
	/// <summary>
	/// Corners are in local space, and only their transformed x and y take part in the checks.
	/// </summary>
	[System.Serializable]
	public class PathArea
	{
		public Vector3 min;
		public Vector3 max;
		public bool showDebug=true;
		public bool edit=true;
	}
	public bool showDebug=true;
	public PathArea[] areas = new PathArea[0];
	
		
	void Awake(){
	
	}
	
	void DrawGizmoBox(){
		if (!showDebug)
			return;
		for (int i=0; i<areas.Length; i++){
			Vector3 pointA = transform.TransformPoint(areas[i].min);
			Vector3 pointB = transform.TransformPoint(areas[i].max);
			Gizmos.DrawLine(new Vector3(pointA.x,pointA.y), new Vector3(pointB.x,pointA.y));
			Gizmos.DrawLine(new Vector3(pointA.x,pointB.y), new Vector3(pointB.x,pointB.y));
			Gizmos.DrawLine(new Vector3(pointA.x,pointA.y), new Vector3(pointA.x,pointB.y));
			Gizmos.DrawLine(new Vector3(pointB.x,pointA.y), new Vector3(pointB.x,pointB.y));
		}
	}
	
	void OnDrawGizmos(){
		Gizmos.color = Color.cyan;
		DrawGizmoBox();
	}
	void OnDrawGizmosSelected(){
		Gizmos.color = Color.yellow;
		DrawGizmoBox();
	}
	
	public float MinBoundingX()
	{
		// With no areas, the Min methods return positive infinity and the Max methods negative
		// infinity.
		float best = Mathf.Infinity;
		for (int i=0;i<areas.Length; i++){
			if (transform.TransformPoint(areas[i].min).x < best)
				best = transform.TransformPoint(areas[i].min).x;
		}
		return best;
	}
	public float MinBoundingY()
	{
		float best = Mathf.Infinity;
		for (int i=0;i<areas.Length; i++){
			if (transform.TransformPoint(areas[i].min).y < best)
				best = transform.TransformPoint(areas[i].min).y;
		}
		return best;
	}
	public float MaxBoundingX()
	{
		float best = Mathf.NegativeInfinity;
		for (int i=0;i<areas.Length; i++){
			if (transform.TransformPoint(areas[i].max).x > best)
				best = transform.TransformPoint(areas[i].max).x;
		}
		return best;
	}
	public float MaxBoundingY()
	{
		float best = Mathf.NegativeInfinity;
		for (int i=0;i<areas.Length; i++){
			if (transform.TransformPoint(areas[i].max).y > best)
				best = transform.TransformPoint(areas[i].max).y;
		}
		return best;
	}
	
	/// <summary>
	/// Needs at least one area. Areas are combined in local space, each top left first as CheckInside
	/// leaves it, and the result is transformed afterwards.
	/// </summary>
	public Bounds GetBoundings(){
		// Example with an identity transform: areas (0,2)-(3,0) and (-1,1)-(2,-1) merge to min
		// (-1,2) and max (3,-1). The swaps below then give Bounds min (-1,-1) and max (3,2).
		Bounds ret = new Bounds();
		ret.min = areas[0].min;
		ret.max = areas[0].max;
		for (int i=1; i<areas.Length; i++){
			if (areas[i].min.x < ret.min.x)
				ret.min = new Vector2(areas[i].min.x, ret.min.y);
			if (areas[i].min.y > ret.min.y)
				ret.min = new Vector2(ret.min.x, areas[i].min.y);
			
			if (areas[i].max.x > ret.max.x)
				ret.max = new Vector2(areas[i].max.x, ret.max.y);
			if (areas[i].max.y < ret.max.y)
				ret.max = new Vector2(ret.max.x, areas[i].max.y);
		}
		
		ret.min = transform.TransformPoint(ret.min);
		ret.max = transform.TransformPoint(ret.max);
		
		if (ret.min.x > ret.max.x){
			float tmp = ret.min.x;
			ret.min = new Vector3(ret.max.x, ret.min.y);
			ret.max = new Vector3(tmp, ret.max.y);
		}
		
		if (ret.min.y > ret.max.y){
			float tmp = ret.min.y;
			ret.min = new Vector3(ret.min.x, ret.max.y);
			ret.max = new Vector3(ret.max.x, tmp);
		}
		return ret;
	}
	
	public bool CheckInside(Vector3 pos)
	{
		for (int i=0; i<areas.Length; i++){
			
			// The swaps change the serialized area itself, so later callers see the normalized
			// corners.
			if (transform.TransformPoint(areas[i].min).x > transform.TransformPoint(areas[i].max).x)
			{
				float tmp = areas[i].min.x;
			areas[i].min.x = areas[i].max.x;
				areas[i].max.x = tmp;
			}
			
			if (transform.TransformPoint(areas[i].min).y < transform.TransformPoint(areas[i].max).y)
			{
				float tmp = areas[i].min.y;
			areas[i].min.y = areas[i].max.y;
				areas[i].max.y = tmp;
			}
			
			Vector3 pointA = transform.TransformPoint(areas[i].min);
			Vector3 pointB = transform.TransformPoint(areas[i].max);

			// A point is inside when pointA.x <= x <= pointB.x and pointB.y <= y <= pointA.y,
			// edges included. For example, (1,1) is inside (0,2)-(3,0). The first matching area
			// ends the search.
			if (pos.x < pointA.x)
				continue;
			if (pos.y > pointA.y)
				continue;
			if (pos.x > pointB.x)
				continue;
			if (pos.y < pointB.y)
				continue;
			return true;
		}
		return false;
	}
}
