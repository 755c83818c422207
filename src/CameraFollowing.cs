/*
 * Moves the camera toward a target on each physics step, either tethered with a capped step or by
 * lerp. It supports a timed temporary target, per-frame coordinate and view-size overrides, and
 * zoom requests. Awake picks the base view size from the screen's diagonal in inches. SetTargetFor
 * swaps in a temporary target that FixedUpdate counts down and then replaces with lastTarget.
 * overrideCamera must be called again every frame to stay active, because Update decrements its
 * counter.
 */
using UnityEngine;

public partial class CameraFollowing : MonoBehaviour {
	public Transform target;
	public Transform lastTarget;
	
	public float viewSize = 5;
	public float viewZoom = 1;
	public float yOffset;
	
	public float maxFollowStep = 2.75f;
	public float maxTetherDistance = 1f;
	public float speed = 10f;
	
	public bool useTetheredFollowing = true;
	
	public static float screenPhysicalSize = 7f;
	
	int overrideActive = 0;
	float yCoordOverride, xCoordOverride, yOffsetOverride, viewSizeOverride, oldViewSize, oldYOffset;
	float seconds;
	
	void Awake()
	{
		instance = this;
		
		// The diagonal is in inches: 1920×1080 at 400 dpi gives about 5.5, so viewSize is 2.75 and
		// viewZoom is about 1.82. A dpi of 0 gives infinity and a viewSize of 5.
		screenPhysicalSize = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		
		if(screenPhysicalSize < 4.1)
			viewSize = 2f;
		else if(screenPhysicalSize < 5.1)
			viewSize = 2.25f;
		else if(screenPhysicalSize < 6.1)
			viewSize = 2.75f;
		else if(screenPhysicalSize < 8.1)
			viewSize = 3.25f;
		else if(screenPhysicalSize < 10.1)
			viewSize = 3.75f;
		else
			viewSize = 5f;
		viewZoom = 5/viewSize;
	}
	
	public void overrideCamera(float newOffset, float newYCoord, float newXCoord, float newViewSize)
	{
		// The first call saves the view size and sets the counter to 1, then increments it to 2.
		// One call therefore survives one Update and ends on the next, which restores viewSize;
		// each later call adds one more frame.
		if(overrideActive == 0)
		{
			overrideActive = 1;
			
			oldViewSize = viewSize;
			oldYOffset = yOffset;
		}
		yCoordOverride = newYCoord;
		
		xCoordOverride = newXCoord;
		
		yOffsetOverride = newOffset;
		
		viewSizeOverride = newViewSize;
		
		// An override can only widen the view, never narrow it.
		viewSize = Mathf.Max(viewSize, viewSizeOverride);
		overrideActive++;
	}
	
	public static float DefaultAlertBustTime
	{
		get
		{
			if(Movement.GetInstance().GetComponent<Confusion>().allowed)
				return 7f;
			else
				return 3f;
		}
	}
	
	private static CameraFollowing instance;
	
	public static CameraFollowing GetInstance()
	{
		return instance;
	}
	protected virtual void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
	
	Vector3 pos;
	
	void Start()
	{
		if(SavingManager.GetInstance())
			SavingManager.GetInstance().OnLoaded += delegate
			{
				seconds = 0f;
				lastTarget = null;
				TargetAccessor = Movement.GetInstance().transform;
			};
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawCube(pos, Vector3.one*0.2f);
	}
	
	public void SetToReset()
	{
		// Setting hasStarted to false makes the next FixedUpdate snap straight to the target.
		hasStarted = false;
		seconds = -1f;
	}
	
	public void SetTargetFor(Transform targ, float secs)
	{
		lastTarget = Movement.GetInstance().transform;
		TargetAccessor = targ;
		seconds = secs;
	}

	bool hasStarted;
	
	bool useClassicZoom = false;
	AnimationCurve _zoomOverrideCurve = null;
	bool _zoomOverrideMirrorCurve = true;
	
	public AnimationCurve zoomCurve = new AnimationCurve();
	
	float zoomtime = 0;
	float zoomdistance = 5;
	
	float zoomdamping = 1;
	
	int zoomchopper = 4;
	float zoomchop = 0.1f;
	float choppertime = 0;
	
	float progress;
	
	float zoomprogress;
	
	Route rt;
	
	
	public Transform TargetAccessor
	{
		get { return target; }
		set
		{
			target = value;
			if(target)
			{
				// Setting null leaves rt unchanged; FixedUpdate checks TargetAccessor before it
				// uses rt.
				rt = target.GetComponent<Route>();
			}
		}
	}
	
	public bool HasTemporaryTarget
	{
		get
		{
			return seconds > 0f;
		}
	}
	
	public void ResetTemporaryTarget()
	{
		if(lastTarget)
		{
			seconds = 0f;
			TargetAccessor = lastTarget;
			lastTarget = null;
		}
	}
	
	public Vector3 TargetPosition
	{
		get
		{
			// The y offset is added in viewport units, so 0.1 lifts the target point by a tenth of
			// the screen height; the z shift of -10 keeps the camera behind the target.
			Vector3 targetVector = TargetAccessor.position - Vector3.forward * 10;
			targetVector = Camera.main.WorldToViewportPoint(targetVector);
			targetVector.y += overrideActive > 0 ? yOffsetOverride : yOffset;
			targetVector = Camera.main.ViewportToWorldPoint(targetVector);
			
			return targetVector;
		}
	}
	
	public void ZoomToTarget(float zoom, float time, AnimationCurve ovCurve = null, bool ovMirror = true)
	{
		// The zoom is clamped to [1.25, viewSize - 1]; with a viewSize of 2, any request gives
		// 1.25.
		zoomdistance = Mathf.Max( Mathf.Min(zoom, viewSize - 1f) , 1.25f);
		zoomtime = time;
		zoomprogress = 0f;
		
		_zoomOverrideCurve = ovCurve;
		_zoomOverrideMirrorCurve = ovMirror;
		
		useClassicZoom = false;
	}
	public void ClassicZoom(float zoom, float time, float damping = 1f)
	{
		zoomdistance = Mathf.Max( Mathf.Min(zoom, viewSize - 1f) , 1.25f);
		zoomtime = time;
		
		zoomdamping = damping;
		
		zoomchop = 0.1f;
		choppertime = 0;
		progress = 0;
		
		useClassicZoom = true;
	}
	
	public void ZoomToTarget()
	{
		ZoomToTarget(2, 5, null);
	}
	
	
	public void ResetZoom(bool resetPosition = false)
	{
		// A zoomtime of -1 makes IsZooming return false.
		zoomtime = -1;
		GetComponent<Camera>().orthographicSize = viewSize;
		
		if (resetPosition) hasStarted = false;
		zoomprogress = 0f;
	}
	
	public bool IsZooming()
	{
		if(zoomtime > 0f)
		{
			// A normal zoom counts as active until zoomprogress reaches zoomtime; a classic zoom
			// counts as active whenever zoomtime is positive.
			if (!useClassicZoom)
			{
				if(zoomprogress < zoomtime)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}
		return false;
	}
	
	
	
	float DeltaTime
	{
		// This uses the fixed step because the movement runs in FixedUpdate.
		get { return Time.fixedDeltaTime;
		}
	}
	
	void Update()
	{
		if(overrideActive > 0)
		{
			overrideActive--;
			if(overrideActive == 0)
			{
				viewSize = oldViewSize;
			}
		}
	}
	
	void FixedUpdate()
	{
		if(MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(FullMotionVideo.GetInstance()))
			return;
		
		Zooming();
		
		if(lastTarget)
		{
			seconds -= DeltaTime;
			// The temporary target also ends early if its object is deactivated.
			if(seconds < 0f || !TargetAccessor.gameObject.activeSelf)
			{
				TargetAccessor = lastTarget;
				lastTarget = null;
				seconds = -1f;
			}
		}
		
		
		// An invisible Route target hands control back to lastTarget, which may be null and then
		// leaves the camera in place.
		if (TargetAccessor && rt && !rt.GetVisible () && !rt.retainCameraTargetingWhenInvisible)
		{
			TargetAccessor = lastTarget;
			lastTarget = null;
			seconds = 0f;
		}
		if(TargetAccessor)
		{
			pos = TargetPosition;
			
			if(!hasStarted)
			{
				transform.position = pos;
				hasStarted = true;
			}
			
			if(useTetheredFollowing)
			{
				// The camera is first pulled to within maxTetherDistance, then moved at most
				// maxFollowStep × DeltaTime. With a 0.02 s step that is 0.055, so a target 3 away
				// is jumped to 1 away and then approached by 0.055.
				Vector3 diff = pos - transform.position;
				if(diff.magnitude > maxTetherDistance)
				{
					transform.position = pos - diff.normalized * maxTetherDistance;
					
					diff = pos - transform.position;
				}
				if(diff.magnitude > maxFollowStep * DeltaTime)
				{
					diff = diff.normalized * maxFollowStep * DeltaTime;
				}
				
				transform.Translate(diff);
			}
			else
			{
				if(MenuMgr.GetInstance() && MenuMgr.GetInstance().RetroCamera == 1)
				{
					transform.position = pos;
				}
				else
				{
					// With a 0.02 s step and a speed of 10, this closes 20% of the gap per step.
					transform.position = Vector3.Lerp(transform.position, pos, DeltaTime * speed);
				}
			}
		}
		// A coordinate override of exactly 0 means that axis is not overridden.
		if (overrideActive > 0 && xCoordOverride != 0)
		{
			transform.position = new Vector3(xCoordOverride, transform.position.y, transform.position.z);
		}
		if (overrideActive > 0 && yCoordOverride != 0)
		{
			transform.position = new Vector3(transform.position.x, yCoordOverride, transform.position.z);
		}
		viewZoom = 5f/viewSize;
	}
}
