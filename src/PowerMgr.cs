/*
 * Singleton that holds the player's mana and switches among the four powers on the same object.
 * Awake registers the instance and caches the powers. Start collects crosses and limiters,
 * including inactive ones, and zeroes mana. Each unfrozen Update regenerates mana, caps it by the
 * share of turned crosses and plays a heartbeat while any active cross is upright. Each Toggle
 * method toggles one power and switches the other three off.
 */
using UnityEngine;

public class PowerMgr : MonoBehaviour
{
	public float manaRegenSpeed = 25f;
	float lastHeartbeatTime;
	float minDistanceFromCross = 5f;
	float heartbeatDelay = 1f;

	public float maxMana = 100f;

	float _mana;

	public float mana
	{
		get
		{
			return _mana;
		}

		// Every write is clamped to 0..maxMana, so mana 10 minus 25 becomes 0.
		set
		{
			_mana = Mathf.Clamp( value, 0, maxMana );
		}
	}

	Trigger_RotateCross[] crosses;
	PowerLimiter[] powLimiters;

	static Telekinesis playerTk;
	static MindControl playerMC;
	static Confusion playerConf;
	static Combustion playerComb;

	static PowerMgr instance;

	/// <summary>
	/// Any active limiter makes this false. Otherwise it is true when an active, upright cross lies
	/// within minDistanceFromCross of this object.
	/// </summary>
	bool CheckForCrosses()
	{

		for( int i = 0 ; i < powLimiters.Length ; i++ )
		{
			if( powLimiters[i].gameObject.activeInHierarchy )
			{
				return false;
			}
		}

		for( int i = 0 ; i < crosses.Length ; i++ )
		{
			if( !crosses[i].gameObject.activeInHierarchy )
				continue;
			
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

	/// <summary>
	/// Share of active crosses that are turned, used as a multiplier on maxMana. For example, 1 of
	/// 4 turned gives 0.25, which caps mana at 25 when maxMana is 100. With no active crosses it
	/// returns 1, leaving mana uncapped.
	/// </summary>
	float GetMaxManaFromCrosses()
	{
		int crossesCount = 0;
		int crossesTurned = 0;
		for( int i = 0 ; i < crosses.Length ; i++ )
		{
			if( !crosses[i].gameObject.activeInHierarchy )
				continue;

			crossesCount++;

			if( !crosses[i].isUpright )
			{
				crossesTurned++;
			}
		}

		if( crossesCount == 0 )
		{
			return 1;
		}

		return (float) crossesTurned / crossesCount;
	}

	public int TurnedCrossesAmount()
	{
		int ret = 0;

		for( int i = 0 ; i < crosses.Length ; i++ )
		{
			if( !crosses[i].gameObject.activeInHierarchy )
				continue;
			
			if( !crosses[i].isUpright )
			{
				ret++;
			}
		}

		return ret;
	}

	void Awake()
	{
		// Static references belong to whichever PowerMgr ran Awake last.
		instance = this;
		playerTk = GetComponent<Telekinesis>();
		playerMC = GetComponent<MindControl>();
		playerConf = GetComponent<Confusion>();
		playerComb = GetComponent<Combustion>();

		// A missing power is only logged.
		if( playerTk == null || playerMC == null || playerConf == null || playerComb == null )
		{
			Debug.Log( "Error: Powers not found." );
		}
	}

	public static PowerMgr GetInstance()
	{
		return instance;
	}

	protected virtual void OnDestroy()
	{
		// Only the registered instance clears the static, so destroying another manager leaves the
		// current one in place.
		if( instance == this )
		{
			instance = null;
		}
	}

	public void ToggleTk()
	{
		playerTk.TogglePower();
		playerMC.PowerOff();
		playerConf.PowerOff();
		playerComb.PowerOff();
	}

	public void ToggleMC()
	{
		playerTk.PowerOff();
		playerMC.TogglePower();
		playerConf.PowerOff();
		playerComb.PowerOff();
	}

	public void ToggleConfusion()
	{
		playerTk.PowerOff();
		playerMC.PowerOff();
		playerConf.TogglePower();
		playerComb.PowerOff();
	}

	public void ToggleCombustion()
	{
		playerTk.PowerOff();
		playerMC.PowerOff();
		playerConf.PowerOff();
		playerComb.TogglePower();
	}

	void Start()
	{
		// FindObjectsOfTypeAll also returns inactive objects, which is why every loop checks
		// activeInHierarchy.
		crosses = Resources.FindObjectsOfTypeAll<Trigger_RotateCross>();
		powLimiters = Resources.FindObjectsOfTypeAll<PowerLimiter>();
		mana = 0;
	}

	void Update()
	{
		// Regeneration and the heartbeat pause while a world-freezing menu is open.
		if( MenuStacking.GetInstance().IsMenuOpen( MenuStacking.mask_WorldFreeze ) )
			return;

		// At 25 per second and 60 fps, about 0.42 is added per frame. The setter clamps to
		// maxMana, and Mathf.Min then applies the cross cap.
		mana += manaRegenSpeed * Time.deltaTime;
		float newMaxMana = GetMaxManaFromCrosses();
		mana = Mathf.Min( mana, newMaxMana * maxMana );

		// The heartbeat repeats at most once per heartbeatDelay while at least one active cross is
		// still upright.
		if( newMaxMana < 1 && Time.time > lastHeartbeatTime + heartbeatDelay )
		{
			lastHeartbeatTime = Time.time;
			if( AudioMgr.GetInstance() )
			{
				AudioMgr.GetInstance().PlaySound( "heartbeat", false, 1f );
			}
		}
	}
}
