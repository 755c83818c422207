using UnityEngine;

public class NoteProjectileMovement : MonoBehaviour
{
	
	/// <summary>
	/// With no target the note stays still and never times out.
	/// </summary>
	public Transform target;
	
	private float speed = 1f;
	
	public Vector3 direction = Vector3.zero;
	public float ripple;
	
	public float timer = 5f;
	public GameObject proximityTriggerObj;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if(target == null)
			return;
			
		// The heading is taken from the target position once, so the note flies straight and does
		// not home in after that.
		if(direction == Vector3.zero)
			direction = target.transform.position - transform.position;
		
		// Only the direction is used, so it moves at speed units per second whatever the vector's
		// length.
		transform.Translate(direction.normalized * speed * Time.deltaTime);
		
		//If note reaches the end without being deflected/hitting the player, destroy
		timer -= Time.deltaTime;
		// Lifetime in seconds; with the default 5 the note lasts five seconds.
		if(timer < 0)
		{
			Destroy(gameObject);
		}
	}
}
