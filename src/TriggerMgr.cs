using UnityEngine;

/// <summary>
/// Fires this object's "OnTrigger" when trg (the player when unset) enters its areas, or, with
/// requireUseButtonToActivate, when Use is pressed while trg is inside and this object (or a child)
/// is the current target. Delayed triggering waits delayedCallingDuration seconds first.
/// </summary>
public class TriggerMgr : Area_Base
{
	public Transform trg;
	public bool requireUseButtonToActivate = false;
	public bool useDelayedTriggering = false;
	public float delayedCallingDuration = 0f;

	bool wasInside;

	void Start()
	{
		if (!trg && Movement.GetInstance())
		{
			trg = Movement.GetInstance().transform;
		}
	}

	void Update()
	{
		bool inside = trg && CheckInside(trg.position);
		bool fire = inside && !wasInside;
		wasInside = inside;

		if (requireUseButtonToActivate)
		{
			GameObject target = TargetingMgr.GetInstance().GetCurrentTarget();
			fire = inside && target && target.GetComponentInParent<TriggerMgr>() == this
				&& InputManager.GetInstance().GetButtonDown("Use")
				&& !MenuStacking.GetInstance().GetWasMenuOpenJustNow();
		}

		if (fire)
		{
			if (useDelayedTriggering)
			{
				Invoke("CallTriggers", delayedCallingDuration);
			}
			else
			{
				CallTriggers();
			}
		}
	}

	void CallTriggers()
	{
		gameObject.FireTrigger();
	}
}
