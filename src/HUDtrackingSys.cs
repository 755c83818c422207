using UnityEngine;

/// <summary>
/// Keeps a HUD element over its world object (parent), lifted by offset and by the object's
/// TargetOffsetter. The element goes when its object is destroyed.
/// </summary>
public class HUDtrackingSys : MonoBehaviour
{
	public Transform parent;
	public Vector3 offset;

	TargetOffsetter offsetter;

	/// <summary>
	/// Follows target from now on; with no offsetter given, the target's own one is used.
	/// </summary>
	public void SetParent(Transform target, TargetOffsetter targetOffsetter)
	{
		parent = target;
		offsetter = targetOffsetter ? targetOffsetter : target.GetComponent<TargetOffsetter>();
		Follow();
	}

	void LateUpdate()
	{
		if ((object)parent != null && !parent)
		{
			Destroy(gameObject);
			return;
		}
		Follow();
	}

	void Follow()
	{
		if (!parent)
			return;
		transform.position = parent.position + offset + (offsetter ? offsetter.GetCurrentOffset() : Vector3.zero);
	}
}
