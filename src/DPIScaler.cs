/*
 * Scales this UI element's RectTransform uniformly by a factor built from the screen's physical
 * size and the camera follower's zoom, never above maxScale. Start measures the screen and applies
 * DPI scaling once. Update reapplies it every frame only when camera scaling is on. On Android TV
 * no scaling is done.
 */
using UnityEngine;

public class DPIScaler : MonoBehaviour {
	CameraFollowing cameraFollower;
	Vector2 startSize;
	float screenPhysicalSize;
	[Header("Strength of the scaling effect. 0-1")]
	public float scaleWithDPI;
	public float scaleWithCamera;
	public float nominalScreenSize=10;
	public float maxScale=4.0f;
	
	void doScaling()
	{
		if (MenuMgr.AndroidTV)
			return;
		float dpiScale = 1;
		float camScale = 1;
		
		if (scaleWithDPI>0)
			dpiScale = (Mathf.Clamp(nominalScreenSize/screenPhysicalSize,1,4)-1)*scaleWithDPI + 1;
		if (cameraFollower && scaleWithCamera>0){
			// Example: viewZoom 2 with scaleWithCamera 0.5 gives 1.5, and together with a DPI
			// factor of 1.5 the product 2.25 stays under a maxScale of 4.
			camScale = (cameraFollower.viewZoom-1)*scaleWithCamera + 1;
		}
		
		dpiScale = Mathf.Min(dpiScale, maxScale);
		camScale = Mathf.Min(camScale, maxScale);
		
		float scaleBy = Mathf.Min(dpiScale * camScale, maxScale);
		
		
		gameObject.GetComponent<RectTransform>().localScale = new Vector3(scaleBy,scaleBy,1);
	}
	
	void Start () {
		cameraFollower = FindObjectOfType<CameraFollowing>();
		startSize = gameObject.GetComponent<RectTransform>().sizeDelta;
		// The diagonal in inches is the pixel diagonal divided by dots per inch.
		screenPhysicalSize = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		
		if (enabled && scaleWithDPI>0){ //if we're scaling with the camera, it will just fire it on the next frame.
			doScaling();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (scaleWithCamera>0){
			doScaling();
		}
	}
}
