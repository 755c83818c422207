/*
 * On a zoom trigger, zooms the follow camera with a custom curve, distance, duration and mirroring
 * flag, if the camera exists.
 */
using UnityEngine;

public class ZoomTrigger_CustomZoom : MonoBehaviour
{
    public AnimationCurve customCurve;
    public float zoomDistance = 2;
    public float zoomDuration = 5;
    public bool isMirrored = true;

    public void OnZoomTrigger()
    {
        if (CameraFollowing.GetInstance())
            CameraFollowing.GetInstance().ZoomToTarget(zoomDistance, zoomDuration, customCurve, isMirrored);
    }
}
