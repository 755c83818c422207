using UnityEngine;

/// <summary>
/// Moves its object through waypoints given as offsets from where it starts. LastVector is the
/// last step it made.
/// </summary>
public class ObjectWaypointMovementSys : MonoBehaviour
{
	public Vector3[] waypoints = new Vector3[0];
	public float speed = 1f;
	public bool loop = true;

	public Vector3 LastVector { get; private set; }

	Vector3 origin;
	int current = 0;

	void Start()
	{
		origin = transform.position;
	}

	void Update()
	{
		if(current >= waypoints.Length) return;
		Vector3 old = transform.position;
		Vector3 target = origin + waypoints[current];
		transform.position = Vector3.MoveTowards(old, target, speed * Time.deltaTime);
		if(transform.position != old)
			LastVector = transform.position - old;
		if(transform.position == target)
		{
			current++;
			if(loop && current >= waypoints.Length)
				current = 0;
		}
	}
}
