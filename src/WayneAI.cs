using UnityEngine;

/// <summary>
/// Walks Wayne at the player until stopDistance. A stun holds him still; a flicker blinks his
/// sprites as hit feedback.
/// </summary>
public class WayneAI : MonoBehaviour
{
	public float speed = 1.5f;
	public float stopDistance = 0.6f;

	float stunEnd = -1;
	float flickerEnd = -1;
	bool flickering;

	public void AddStun(float dur)
	{
		stunEnd = Time.time + dur;
	}

	public void AddFlicker(float dur)
	{
		flickerEnd = Time.time + dur;
	}

	void Update()
	{
		// Blinks five times a second and ends shown.
		if(flickering || Time.time < flickerEnd)
		{
			flickering = Time.time < flickerEnd;
			bool shown = !flickering || Mathf.Repeat(Time.time, 0.2f) < 0.1f;
			foreach(SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
				sr.enabled = shown;
		}

		if(MenuStacking.GetInstance().IsMenuOpen(MenuStacking.mask_WorldFreeze)) return;
		if(MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf) return;
		if(Time.time < stunEnd || !Movement.GetInstance()) return;

		Vector3 toPlayer = Movement.GetInstance().transform.position - transform.position;
		float step = Mathf.Min(speed * Time.deltaTime, toPlayer.magnitude - stopDistance);
		if(step > 0)
			transform.position += toPlayer.normalized * step;
	}
}
