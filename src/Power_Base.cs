/*
 * Base class for player powers. It tracks whether the power is active, charges requiredPower from
 * PowerMgr's mana when toggled on, and keeps a pending-blink counter. DispatchPowerUseEvent raises
 * OnPowerUse and stamps the time, so IsPowerUsed reads true for half a second afterwards. Helpers
 * let subclasses check whether input is allowed, read the current target from TargetingMgr, or
 * find the nearest component of a type.
 */
using UnityEngine;

public class Power_Base : MonoBehaviour
{
	public delegate void OnPowerUseDelegate();
	public event OnPowerUseDelegate OnPowerUse;

	protected bool _powerActive;
	public virtual bool powerActive
	{
		get
		{
			return _powerActive;
		}

		// On Android TV each activation is undone by cancelActivation 0.2 s later, unless one is
		// already scheduled. Invoke finds the method by name, so renaming it breaks this.
		protected set
		{
			_powerActive = value;
			if( _powerActive && MenuMgr.AndroidTV )
			{
				if( !IsInvoking( "cancelActivation" ) )
				{
					Invoke( "cancelActivation", 0.2f );
				}
			}
		}
	}

	/// <summary>
	/// Writes the backing field directly so the setter does not schedule another cancel.
	/// </summary>
	void cancelActivation()
	{
		_powerActive = false;
	}

	public bool allowed = true;
	public float requiredPower = 50;

	int _pendingBlinks;
	float _powerUsed =float.NegativeInfinity;
	float minDistanceFromCross = 5;



	/// <summary>
	/// Turning on needs chapter availability and enough mana, which DoManaCost deducts. Every other
	/// case, including an already active power, switches it off.
	/// </summary>
	public virtual void TogglePower()
	{
		if( !powerActive && IsAvailableInChapter() )
		{
			if( DoManaCost() )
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

	public virtual void PowerOff()
	{
		if( powerActive )
		{
			powerActive = false;
		}
	}

	public virtual bool IsPowerUsableToTarget()
	{
		return true;
	}

	// To be called with additional blinks
	protected void AddPendingBlink( int count = 1 )
	{
		// A negative count resets the counter instead of subtracting.
		if( count < 0 )
		{
			_pendingBlinks = 0;
		}
		else
		{
			_pendingBlinks += count;
		}

	}

	/// <summary>
	/// Consumes one pending blink per call and returns false when none remain.
	/// </summary>
	public bool PoolPendingBlink()
	{
		if( _pendingBlinks > 0 )
		{
			_pendingBlinks--;
			return true;
		}
		return false;
	}

	public void ClearPowerUse()
	{
		// Negative infinity makes IsPowerUsed false at once.
		_powerUsed = float.NegativeInfinity;
	}

	protected virtual void DispatchPowerUseEvent()
	{
		if( OnPowerUse != null )
		{
			OnPowerUse.Invoke();
		}

		// A dispatch at t=10 keeps IsPowerUsed true until t=10.5.
		_powerUsed = Time.time;
	}

	public bool IsPowerUsed()
	{
		return Time.time < _powerUsed + 0.5f;
	}

	void OnDestroy()
	{
		OnPowerUse = null;
	}

	protected bool CheckForCrosses()
	{
		// FindObjectsOfType returns only active objects, and this check ignores limiters, unlike
		// PowerMgr's version.
		Trigger_RotateCross[] crosses = FindObjectsOfType<Trigger_RotateCross>();

		for( int i = 0 ; i < crosses.Length ; i++ )
		{
			if( crosses[i].isUpright )
			{
				if( ( transform.position - crosses[i].transform.position ).magnitude <= minDistanceFromCross )
				{
					return true;
				}
			}
		}

		return false;
	}

	protected bool DoManaCost()
	{
		// With mana 60 and a cost of 50, mana drops to 10. With mana 40 the call returns false and
		// mana is unchanged.
		if( PowerMgr.GetInstance().mana < requiredPower )
		{
			return false;
		}
		PowerMgr.GetInstance().mana -= requiredPower;
		return true;
	}

	public bool HasEnoughMana()
	{
		// Uses the same threshold as DoManaCost without spending, and returns false when no
		// PowerMgr exists.
		if( !PowerMgr.GetInstance() )
			return false;

		return PowerMgr.GetInstance().mana >= requiredPower;
	}

	public virtual bool IsAvailableInChapter()
	{
		return allowed;
	}

	protected bool GetIsAllowed()
	{
		// Input is blocked if the fullscreen message host is missing or showing, if an FMV, main
		// menu, journal or inventory menu is open, or if the power is not allowed.
		if( !MessageMgr.GetInstance().msgHostFullscreen )
		{
			return false;
		}

		if( MenuStacking.GetInstance().IsMenuOpen( MenuStacking.MenuMask.FMV | MenuStacking.MenuMask.MainMenu | MenuStacking.MenuMask.Journal | MenuStacking.MenuMask.Inventory ) )
		{
			return false;
		}

		if( MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf )
		{
			return false;
		}

		if( !allowed )
		{
			return false;
		}

		return true;
	}

	protected T GetFromTargeting<T>() where T : MonoBehaviour
	{
		if( !TargetingMgr.GetInstance() )
		{
			return null;
		}

		GameObject trg = TargetingMgr.GetInstance().GetCurrentTarget();
		if( !trg )
		{
			return null;
		}

		return trg.GetComponent<T>();
	}

	protected GameObject GetFromTargeting()
	{
		if( !TargetingMgr.GetInstance() )
		{
			return null;
		}

		return TargetingMgr.GetInstance().GetCurrentTarget();
	}

	protected T GetClosest<T>() where T : MonoBehaviour
	{
		T[] all = FindObjectsOfType<T>();

		float minDistance = float.PositiveInfinity;
		int selectedIndex = -1;
		for( int i = 0 ; i < all.Length ; i++ )
		{
			// Objects with a disabled Collider2D are skipped, while objects with no Collider2D
			// still count.
			if( all[i].gameObject.GetComponent<Collider2D>() && !all[i].gameObject.GetComponent<Collider2D>().enabled )
			{
				continue;
			}

			float dist = ( transform.position - all[i].transform.position ).magnitude;
			// The strict comparison keeps the earlier object on ties. The method returns null when
			// nothing qualifies.
			if( dist < minDistance )
			{
				minDistance = dist;
				selectedIndex = i;
			}
		}

		if( selectedIndex >= 0 )
		{
			return all[selectedIndex];
		}
		else
		{
			return null;
		}
	}

}
