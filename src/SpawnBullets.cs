using UnityEngine;

/// <summary>
/// Terrence's gun: while allowShooting it fires a bullet at the player every interval seconds.
/// RemoveHealth takes the amount it is sent off the enemy health bar.
/// </summary>
public class SpawnBullets : MonoBehaviour
{
	public bool allowShooting = false;
	/// <summary>
	/// Needs a NoteProjectileMovement, which flies it at the player.
	/// </summary>
	public GameObject bullet;
	public float interval = 1.5f;

	float nextShot = 0;

	void Update()
	{
		if(!allowShooting || Time.time < nextShot) return;
		if(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.mask_WorldFreeze)) return;
		if(MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf) return;

		nextShot = Time.time + interval;
		GameObject shot = Instantiate(bullet, transform.position, Quaternion.identity);
		shot.GetComponent<NoteProjectileMovement>().target = Movement.GetInstance().transform;
	}

	public void RemoveHealth(float amount)
	{
		HealthBarSys.GetInstance().Health -= amount;
	}
}
