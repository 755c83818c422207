/*
 * Lets the camera follower be overridden inside chosen zones. Each frame, while the follower's
 * target is overrideTarget and that target's position lies in any rectangle of areas,
 * overrideCamera is called with the configured y offset, coordinates and minimum view size.
 * Outside the zones nothing is called here. The same rectangles are drawn as editor gizmos, red
 * normally and magenta while selected.
 */
using UnityEngine;

public class CameraOverrider : MonoBehaviour {
	public CameraFollowing cameraFollower;
	public Transform overrideTarget;
	public float yOffset=0, minViewSize=2, yCoord=4, xCoord=0;
	/// <summary>
	/// World-space rectangles. Only their x and y are used, both by the gizmos and by Contains in
	/// Update.
	/// </summary>
	public Rect[] areas = new Rect[0];
	public bool showDebug=true;
	
	void DrawGizmoBox(){
		if (!showDebug)
			return;
		
		for (int i=0; i<areas.Length; i++){
			Vector3 pointA = areas[i].position;
			Vector3 pointB = areas[i].position+areas[i].size;
			
			Gizmos.DrawLine(new Vector3(pointA.x,pointA.y), new Vector3(pointB.x,pointA.y));
			Gizmos.DrawLine(new Vector3(pointA.x,pointB.y), new Vector3(pointB.x,pointB.y));
			Gizmos.DrawLine(new Vector3(pointA.x,pointA.y), new Vector3(pointA.x,pointB.y));
			Gizmos.DrawLine(new Vector3(pointB.x,pointA.y), new Vector3(pointB.x,pointB.y));
		}
	}
	void OnDrawGizmos(){
		Gizmos.color = Color.red;
		DrawGizmoBox();
	}
	void OnDrawGizmosSelected(){
		Gizmos.color = Color.magenta;
		DrawGizmoBox();
	}
	void Start () {
	
	}
	
	void Update () {
		// cameraFollower must be assigned whenever overrideTarget is. Overlapping areas change
		// nothing, since one hit is enough.
		if (overrideTarget && cameraFollower.target==overrideTarget){
			var inside=false;
			foreach (var area in areas){
				if (area.Contains(overrideTarget.position))
					inside = true;
			}
			if (inside){
				cameraFollower.overrideCamera(yOffset, yCoord, xCoord, minViewSize);
			}
		}
	}
}
