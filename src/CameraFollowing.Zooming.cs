using UnityEngine;

public partial class CameraFollowing
{
	/// <summary>
	/// Sets the camera's size each fixed step: viewSize, or the zoom in progress. ZoomToTarget runs
	/// zoomCurve (or the override) from viewSize towards zoomdistance over zoomtime; a mirrored
	/// curve zooms in over the first half and back out over the second. A classic zoom eases to
	/// zoomdistance in chopped steps and holds there until ResetZoom.
	/// </summary>
	void Zooming()
	{
		Camera cam = GetComponent<Camera>();
		float size = viewSize;
		if(zoomtime > 0f)
		{
			if(!useClassicZoom)
			{
				if(zoomprogress < zoomtime)
				{
					zoomprogress = Mathf.Min(zoomprogress + DeltaTime, zoomtime);
					float t = zoomprogress / zoomtime;
					if(_zoomOverrideMirrorCurve)
						t = 1f - Mathf.Abs(1f - 2f * t);
					AnimationCurve curve = _zoomOverrideCurve != null ? _zoomOverrideCurve : zoomCurve;
					float v = curve != null && curve.length > 0 ? curve.Evaluate(t) : t;
					size = Mathf.LerpUnclamped(viewSize, zoomdistance, v);
				}
			}
			else
			{
				progress = Mathf.Min(progress + DeltaTime / zoomtime, 1f);
				choppertime += DeltaTime;
				if(choppertime >= zoomchop)
				{
					choppertime = 0f;
					float v = Mathf.Round(Mathf.Pow(progress, zoomdamping) * zoomchopper) / zoomchopper;
					cam.orthographicSize = Mathf.Lerp(viewSize, zoomdistance, v);
				}
				return;
			}
		}
		cam.orthographicSize = size;
	}
}
