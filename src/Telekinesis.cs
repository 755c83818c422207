/*
 * Telekinesis power with two kinds of target. A Tel_Target_Levitate interacts at once and is then
 * steered. Any other target becomes the deferred target and interacts only after the button has
 * been held for deferredTelekinesisActivationDuration, with progress shown on HealthBarSys. Begin,
 * Held and End are called from outside and drain mana while a target is held. On Android TV,
 * Update runs UpdatePC instead, which reads the Telekinesis button itself, charges requiredPower
 * on press and drains powerDrain per second. CurrentTarget and DeferredTarget are shared by both
 * paths.
 */
using UnityEngine;

public class Telekinesis : Power_Base
{
	float powerFxTime;
	float dragFxTime;

	/// <summary>
	/// Seconds the button must be held before a deferred target interacts.
	/// </summary>
	float deferredTelekinesisActivationDuration = 1.0f;

	public float powerDrain = 40;

	Tel_Target_Base _curTrg;
	GameObject _trgGo;

	public Tel_Target_Base CurrentTarget
	{
		get
		{
			return _curTrg;
		}

		set
		{
			_curTrg = value;
		}
	}

	public override bool IsPowerUsableToTarget()
	{
		if( !TargetingMgr.GetInstance() )
		{
			return false;
		}

		GameObject trg = TargetingMgr.GetInstance().GetCurrentTarget();
		if( !trg )
		{
			return false;
		}

		// Caches the last accepted target object so repeated checks skip GetComponent.
		if( _trgGo == trg )
		{
			return true;
		}

		// Uses Unity's implicit bool conversion: true when the target carries a Tel_Target_Base.
		bool ret = trg.GetComponent<Tel_Target_Base>();

		if( ret )
		{
			_trgGo = trg;
		}

		return ret;
	}


	public bool isLevitating
	{
		get
		{
			return CurrentTarget != null;
		}
	}

	public void ClearTarget()
	{
		CurrentTarget = null;

		// Whenever a LuciusKiller exists in the scene, clearing the target also deactivates the
		// power.
		if( FindObjectOfType<LuciusKiller>() != null )
		{
			powerActive = false;
		}
	}

	public void Cancel()
	{
		if( CurrentTarget )
		{
			CurrentTarget.Cancel();
			CurrentTarget = null;
		}
	}

	Tel_Target_Base _deferredTarget;
	float _defTrg_startTime;

	Tel_Target_Base DeferredTarget
	{
		get
		{
			return _deferredTarget;
		}

		// Setting this restarts the hold timer. A non-null target shows the bar as a constant-type
		// progress bar; null hides it and restores the default type.
		set
		{
			_deferredTarget = value;
			_defTrg_startTime = Time.time;

			HealthBarSys.GetInstance().SetVisible( _deferredTarget );
			HealthBarSys.GetInstance().SetBarType( _deferredTarget ? HealthBarSys.BarType.Constant : HealthBarSys.BarType.Default );
		}
	}

	/// <summary>
	/// Restarts the countdown so time spent with a menu open does not count toward activation.
	/// </summary>
	public void ResetTimer()
	{
		if( _deferredTarget )
		{
			_defTrg_startTime = Time.time;
		}
	}

	/// <summary>
	/// Clearing DeferredTarget here also hides the progress bar.
	/// </summary>
	public override void PowerOff()
	{
		if( CurrentTarget )
		{
			CurrentTarget.Cancel();
		}
		CurrentTarget = null;
		DeferredTarget = null;
		powerActive = false;
	}

	public void Held( Vector3 mousePos )
	{

		PowerMgr mgr = PowerMgr.GetInstance();
		if( CurrentTarget )
		{
			// This path drains a quarter of powerDrain per second, so 10 per second with 40. The
			// power switches off once mana reaches 1 or less.
			mgr.mana -= powerDrain * 0.25f * Time.deltaTime;
			if( mgr.mana <= 1.0f )
			{
				PowerOff();
				return;
			}

			// The drag effect spawns at most every 0.75 s; dragFxTime advances only in Update's
			// non-Android branch.
			if( dragFxTime > 0.75f )
			{
				dragFxTime = 0;
				hudIconSpawner.GetInstance().Spawn( CurrentTarget.transform, hudIconSpawner.SpawnType.PowerTelekinesisDragFx );
			}


			// Progress is elapsed time over duration, times maxHealth. For example, 0.25 s into a
			// 1 s hold fills a quarter of the bar.
			if( DeferredTarget )
			{
				// Deferred activation
				HealthBarSys.GetInstance().Health = ( 1 - ( ( _defTrg_startTime + deferredTelekinesisActivationDuration - Time.time ) / ( deferredTelekinesisActivationDuration ) ) ) * HealthBarSys.GetInstance().maxHealth;

				// Once the hold completes, the use event fires, the target interacts, both targets
				// are cleared and the power switches off.
				if( Time.time > _defTrg_startTime + deferredTelekinesisActivationDuration )
				{

					DispatchPowerUseEvent();
					DeferredTarget.Interact( this );
					DeferredTarget = null;
					CurrentTarget = null;
					PowerOff();
					hudIconSpawner.GetInstance().Spawn( transform, hudIconSpawner.SpawnType.PowerTelekinesis );
					if( AudioMgr.GetInstance() )
					{
						AudioMgr.GetInstance().PlaySound( "telekDone", false, 1.0f );
					}
					return;
				}


			}
			else
			{
				// A levitating target follows the cursor, converted to world space, on each held
				// frame.
				Tel_Target_Levitate lev = CurrentTarget as Tel_Target_Levitate;
				if( lev != null )
				{
					DispatchPowerUseEvent();
					lev.setTarget( Camera.main.ScreenToWorldPoint( mousePos ) );
				}
			}


		}
	}

	public void Begin( GameObject target )
	{

		TargetingMgr.GetInstance().SetTarget( target );

		CurrentTarget = target.GetComponent<Tel_Target_Base>();

		// Non-levitate targets are deferred; levitate targets interact immediately below.
		DeferredTarget = (CurrentTarget as Tel_Target_Levitate) ? null : CurrentTarget;

		if( CurrentTarget == null )
		{
			Debug.Log( "Begin TK: " + target.name + " (Not valid target)" );
		}
		else
		{
			Debug.Log( "Begin TK: " + target.name );
		}

		if( CurrentTarget == null )
		{
			return;
		}
		if( !DeferredTarget )
		{
			CurrentTarget.Interact( this );
		}
		if( AudioMgr.GetInstance() )
		{
			AudioMgr.GetInstance().PlaySound( "telekinesis", false, 1.0f );
		}

	}

	public void End()
	{
		if( CurrentTarget )
		{


			if( isLevitating )
			{
				if( AudioMgr.GetInstance() )
				{
					AudioMgr.GetInstance().PlaySound( "telekDone", false, 1.0f );
				}
			}
			CurrentTarget.Cancel();

			PowerOff();
		}
		CurrentTarget = null;
		DeferredTarget = null;

		Debug.Log( "End TK" );

		// Deactivates even when no target was held, if mana has run out.
		if( PowerMgr.GetInstance().mana <= 1.0f )
		{
			powerActive = false;
		}
	}

	

	void Update()
	{
		// On Android TV the input-driven UpdatePC replaces the effect timers below.
		if( MenuMgr.AndroidTV )
		{
			UpdatePC();
			return;
		}



		powerFxTime = powerFxTime + Time.deltaTime;
		dragFxTime = dragFxTime + Time.deltaTime;

		if( powerActive )
		{
			PowerMgr mgr = PowerMgr.GetInstance();
			// Effects pulse every 0.5 s while levitating and every 1 s otherwise.
			if( powerFxTime > ( isLevitating ? 0.5f : 1f ) && mgr.mana > 0 )
			{
				powerFxTime = 0;
				hudIconSpawner.GetInstance().Spawn( transform, hudIconSpawner.SpawnType.PowerTelekinesis );
			}
		}
	}

	void UpdatePC()
	{
		if( !InputManager.GetInstance() )
		{
			return;
		}

		// Any open menu keeps restarting the hold countdown, so activation cannot complete behind
		// a menu.
		if( MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen() )
		{
			ResetTimer();
		}

		// Releasing the button cancels the current target through its Cancel method.
		if( InputManager.GetInstance().GetButtonUp( "Telekinesis" ) )
		{
			Cancel();
			// Abort any pending target (e.g. TV) if Telekinesis button is released before the required timeout has passed.
			if( DeferredTarget )
			{
				DeferredTarget = null;
			}

		}

		// When input is blocked, the target is dropped and the power deactivated, skipping hold
		// progress, new presses and drain for this frame.
		if( !GetIsAllowed() )
		{
			CurrentTarget = null;
			powerActive = false;
			
			return;
		}

		

		if( DeferredTarget )
		{
			if( InputManager.GetInstance().GetButton( "Telekinesis" ) )
			{
				// Deferred activation
				HealthBarSys.GetInstance().Health = ( 1 - ( ( _defTrg_startTime + deferredTelekinesisActivationDuration - Time.time ) / ( deferredTelekinesisActivationDuration ) ) ) * HealthBarSys.GetInstance().maxHealth;

				// Completing here neither calls PowerOff nor dispatches the use event; the drain
				// block below dispatches it each frame while CurrentTarget is set.
				if( Time.time > _defTrg_startTime + deferredTelekinesisActivationDuration )
				{
					DeferredTarget.Interact( this );
					DeferredTarget = null;
					CurrentTarget = null;
					hudIconSpawner.GetInstance().Spawn( transform, hudIconSpawner.SpawnType.PowerTelekinesis );
					if( AudioMgr.GetInstance() )
					{
						AudioMgr.GetInstance().PlaySound( "telekDone", false, 1.0f );
					}
				}
			}
		}

		if( InputManager.GetInstance().GetButtonDown( "Telekinesis" ) )
		{
			// The target is checked before mana is charged, so a press with no valid target costs
			// nothing.
			if( !IsPowerUsableToTarget() )
			{
				return;
			}
			if( !DoManaCost() )
			{
				return;
			}

			CurrentTarget = GetFromTargeting<Tel_Target_Base>();


			if( CurrentTarget )
			{
				Tel_Target_Levitate lev = CurrentTarget as Tel_Target_Levitate;
				// Non-levitate targets count toward journal stats and start the hold; levitate
				// targets interact straight away.
				if( !lev )
				{
					if( JournalMgr.GetInstance() )
					{
						JournalMgr.GetInstance().stats.AddTelekinesisCount();
					}

					DeferredTarget = CurrentTarget;
				}
				else
				{
					CurrentTarget.Interact( this );
					hudIconSpawner.GetInstance().Spawn( transform, hudIconSpawner.SpawnType.PowerTelekinesis );
				}

				DispatchPowerUseEvent();
			}

			if( AudioMgr.GetInstance() )
			{
				AudioMgr.GetInstance().PlaySound( "telekinesis", false, 1.0f );
			}


		}

		if( CurrentTarget )
		{
			// With the defaults, a press costs 50 and a 1 s hold drains about 40 more. Because
			// powerActive is set every frame, the Android TV cancel is scheduled again after each
			// previous one runs.
			PowerMgr.GetInstance().mana -= powerDrain * Time.deltaTime;
			powerActive = true;
			DispatchPowerUseEvent();

			// Running out of mana abandons the hold: the target is cancelled and the deferred
			// target cleared.
			if( PowerMgr.GetInstance().mana <= 0 )
			{
				Cancel();
				DeferredTarget = null;
			}
		}


	}
}
