using System;
using UnityEngine;

public class Combustion : Power_Base
{
	public Transform fireballPrefab;

	private int oldtcrosses;

	public bool CombustionAvailable { get; private set; }

	public override void TogglePower()
	{
		// Turns the power on only when it is off, allowed in this chapter and currently available.
		// Any other call turns it off.
		if (!powerActive && IsAvailableInChapter())
		{
			if (CombustionAvailable)
			{
				powerActive = true;
			}
			else
			{
				powerActive = false;
			}
		}
		else
		{
			powerActive = false;
		}
	}

	public void DoFireball(Vector3? target = null)
	{
		// Mana is charged first. Without enough mana, nothing spawns and nothing is scheduled.
		if (!DoManaCost())
		{
			return;
		}
		Invoke("PowerOff", 0.25f);
		hudIconSpawner.GetInstance().Spawn(base.transform, hudIconSpawner.SpawnType.PowerCombustion);
		// Spawned 0.2 above the caster.
		Transform transform = UnityEngine.Object.Instantiate(fireballPrefab, base.transform.position + new Vector3(0f, 0.2f, 0f), base.transform.rotation);
		if ((bool)transform)
		{
			if (target.HasValue)
			{
				// Explicit target: flatten to the XY plane, normalise, set z to 0.5 and normalise
				// again. Example: a planar offset of (3,4) gives (0.6,0.8,0.5)/1.118, about
				// (0.537,0.716,0.447).
				Vector3 vector = target.Value - base.transform.position;
				vector.z = 0f;
				vector = vector.normalized;
				vector.z = 0.5f;
				transform.GetComponent<FireballSys>().movementVector = vector.normalized;
			}
			else
			{
				bool flag = true;
				if (TargetingMgr.GetInstance().targetingIsManual)
				{
					GameObject currentTarget = TargetingMgr.GetInstance().GetCurrentTarget();
					if ((bool)currentTarget)
					{
						Vector3 vector2 = currentTarget.transform.position - base.transform.position;
						transform.GetComponent<FireballSys>().movementVector = vector2.normalized;
						flag = false;
					}
				}
				// Falls back to the last movement direction, or straight down (0,-1,0) when the
				// caster has not moved.
				if (flag)
				{
					Vector3 vector3 = base.GetComponent<Movement>().lastMovementDirection;
					if (vector3 == Vector3.zero)
					{
						vector3 = new Vector3(0f, -1f, 0f);
					}
					transform.GetComponent<FireballSys>().movementVector = vector3.normalized;
				}
			}
		}
		powerActive = true;
		DispatchPowerUseEvent();
		if ((bool)AudioMgr.GetInstance())
		{
			AudioMgr.GetInstance().PlaySound("combustion");
		}
		if ((bool)JournalMgr.GetInstance())
		{
			JournalMgr.GetInstance().stats.AddCombustion();
		}
	}

	private void Update()
	{
		CombustionAvailable = false;
		if ((bool)PowerMgr.GetInstance())
		{
			int num = PowerMgr.GetInstance().TurnedCrossesAmount();
			if (oldtcrosses != num)
			{
				// The blink is queued once, when the count rises across 2, e.g. from 1 to 3.
				if (oldtcrosses < 2 && num >= 2)
				{
					AddPendingBlink();
				}
				oldtcrosses = num;
			}
			// Combustion needs at least two turned crosses. Without a PowerMgr, this requirement
			// is skipped.
			if (num < 2)
			{
				return;
			}
		}
		if (GetIsAllowed())
		{
			CombustionAvailable = true;
			if (InputManager.GetInstance().GetButtonDown("Combustion"))
			{
				DoFireball();
			}
		}
	}
}
