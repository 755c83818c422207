using UnityEngine;

/// <summary>
/// A guard's eyes. While its NPC is visible it looks for the player within viewDistance along a
/// line that no sightBlockers collider cuts; a spot primes the alert on its Confu_Trg_DelayedAlert,
/// and then it cannot spot again for DetectGap seconds. Spotters that only watch for suspicious
/// actions spot a power used in their sight, once armed.
/// </summary>
[RequireComponent(typeof(Confu_Trg_DelayedAlert))]
public class SpotOnSight : MonoBehaviour
{
	public float viewDistance = 4f;
	public LayerMask sightBlockers = 1;
	public bool spotPlayerOnSight = true;
	[LocalizationField]
	public string detectionLine = string.Empty;
	public float DetectGap = 10f;

	bool suspiciousArmed;
	float nextDetect = -1;

	/// <summary>
	/// Mutes the in-game music for this spotter's alert, or lifts that.
	/// </summary>
	public bool IsAlertBasedMusicMute
	{
		set { InGameMusicSys.GetInstance().isMuted = value; }
	}

	public static void ArmAllSuspiciousActions()
	{
		foreach(SpotOnSight sos in FindObjectsOfType<SpotOnSight>())
			sos.suspiciousArmed = true;
	}

	/// <summary>
	/// True when this spotter sees the player now.
	/// </summary>
	public bool DetectionChecks()
	{
		Movement player = Movement.GetInstance();
		Route rt = GetComponent<Route>();
		if(!player || (rt && !rt.GetVisible()))
			return false;
		Vector3 pos = player.transform.position;
		if((pos - transform.position).magnitude > viewDistance || Physics2D.Linecast(transform.position, pos, sightBlockers))
			return false;
		if(spotPlayerOnSight)
			return true;
		if(suspiciousArmed)
			foreach(Power_Base pow in player.GetComponents<Power_Base>())
				if(pow.IsPowerUsed())
					return true;
		return false;
	}

	void Update()
	{
		if(Time.time < nextDetect || MenuStacking.GetInstance().IsMenuOpen(MenuStacking.mask_WorldFreeze))
			return;
		Confu_Trg_DelayedAlert dal = GetComponent<Confu_Trg_DelayedAlert>();
		if(dal.alert || GameOverMgr.GetInstance().gameOverTriggered || !DetectionChecks())
			return;
		nextDetect = Time.time + DetectGap;
		dal.PrimeAlert(GetComponent<DialogOverTime>(), detectionLine);
		IsAlertBasedMusicMute = true;
	}
}
