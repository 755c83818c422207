using UnityEngine;

/// <summary>
/// Shows target (this object when none is set) and hides it again: after a time when armed, at
/// once on Disable, and on the skip key when disableOnSkip is set.
/// </summary>
public class TimedDisable : MonoBehaviour
{
	public GameObject target;
	public bool disableOnSkip;

	float _disableAt = -1f;

	GameObject Target
	{
		get { return target ? target : gameObject; }
	}

	public void Arm(float seconds)
	{
		Target.SetActive(true);
		_disableAt = Time.time + seconds;
	}

	/// <summary>
	/// Shown with no time limit, until Disable.
	/// </summary>
	public void Enable()
	{
		Target.SetActive(true);
		_disableAt = -1f;
	}

	public void Disable()
	{
		_disableAt = -1f;
		Target.SetActive(false);
	}

	void Update()
	{
		if (!Target.activeSelf)
			return;
		if (_disableAt >= 0f && Time.time >= _disableAt)
			Disable();
		else if (disableOnSkip && InputManager.GetInstance() && InputManager.GetInstance().GetSkipKeyDown())
			Disable();
	}
}
