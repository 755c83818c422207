/*
 * Asks the follow camera to zoom by the set amount over the set time.
 */
using UnityEngine;

public class Trigger_Zoom : MonoBehaviour
{
    public float time = 5f;
    public float zoom = 2;

	void Start () {
	
	}
	
	void Update () {
	}
	
	
	
    public void OnTrigger()
	{
		CameraFollowing.GetInstance().ZoomToTarget(zoom, time);
	}
}
