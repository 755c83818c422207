/*
 * Casts the fireball power once PowerMgr reports at least two turned crosses. Update recomputes
 * CombustionAvailable each frame and calls DoFireball on the Combustion button. DoFireball charges
 * mana and spawns fireballPrefab. It sets the fireball's FireballSys.movementVector from an
 * explicit target, the manually chosen target or the last movement direction. It then records the
 * power use, a sound and journal stats.
 */
using System;
using UnityEngine;

public class Combustion : Power_Base
{
	public Transform fireballPrefab;

	private int oldTurnedCrosses;

	public bool CombustionAvailable { get; private set; }

	/// <summary>
	/// Turns on only from the inactive state, when the chapter allows it and CombustionAvailable is
	/// true; every other case turns it off.
	/// </summary>
	public override void TogglePower()
	{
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
		if (!DoManaCost())
		{
			return;
		}
		Invoke("PowerOff", 0.25f);
		hudIconSpawner.GetInstance().Spawn(base.transform, hudIconSpawner.SpawnType.PowerCombustion);
		Transform fireball = UnityEngine.Object.Instantiate(fireballPrefab, base.transform.position + new Vector3(0f, 0.2f, 0f), base.transform.rotation);
		if (fireball)
		{
			if (target.HasValue)
			{
				// The aim is flattened to the XY plane, normalized, then given z 0.5 and
				// renormalized. A target offset of (3,4) gives (0.6,0.8,0.5), which normalizes to
				// about (0.54,0.72,0.45).
				Vector3 aim = target.Value - base.transform.position;
				aim.z = 0f;
				aim = aim.normalized;
				aim.z = 0.5f;
				fireball.GetComponent<FireballSys>().movementVector = aim.normalized;
			}
			else
			{
				bool aimAlongMovement = true;
				if (TargetingMgr.GetInstance().targetingIsManual)
				{
					GameObject currentTarget = TargetingMgr.GetInstance().GetCurrentTarget();
					if (currentTarget)
					{
						Vector3 toTarget = currentTarget.transform.position - base.transform.position;
						fireball.GetComponent<FireballSys>().movementVector = toTarget.normalized;
						aimAlongMovement = false;
					}
				}
				if (aimAlongMovement)
				{
					Vector3 direction = base.GetComponent<Movement>().lastMovementDirection;
					// Standing still leaves a zero direction, so the fireball then goes straight
					// down (0,-1,0).
					if (direction == Vector3.zero)
					{
						direction = new Vector3(0f, -1f, 0f);
					}
					fireball.GetComponent<FireballSys>().movementVector = direction.normalized;
				}
			}
		}
		powerActive = true;
		DispatchPowerUseEvent();
		if (AudioMgr.GetInstance())
		{
			AudioMgr.GetInstance().PlaySound("combustion");
		}
		if (JournalMgr.GetInstance())
		{
			JournalMgr.GetInstance().stats.AddCombustion();
		}
	}

	private void Update()
	{
		CombustionAvailable = false;
		if (PowerMgr.GetInstance())
		{
			int turnedCrosses = PowerMgr.GetInstance().TurnedCrossesAmount();
			if (oldTurnedCrosses != turnedCrosses)
			{
				// Blinks only on the step from below two crosses to two or more, not on every
				// frame at or above it.
				if (oldTurnedCrosses < 2 && turnedCrosses >= 2)
				{
					AddPendingBlink();
				}
				oldTurnedCrosses = turnedCrosses;
			}
			if (turnedCrosses < 2)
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
