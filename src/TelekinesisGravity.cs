/*
 * Once the Tel_Target_Levitate on the same object has had a master, the object sinks at
 * gravitySpeed units per second whenever it is not held, until its y is no longer above landLine.
 * The last step can end up to one frame's travel below that line. The gizmo draws landLine as a
 * 10-unit red line centred on the object.
 */
using UnityEngine;

[RequireComponent(typeof(SavingInstance_TelGravity))]
public class TelekinesisGravity : MonoBehaviour
{
	public float landLine;
	public float gravitySpeed = 1.3f;

	public bool gravityActivated {get;set;}
	Tel_Target_Levitate lev;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;

		float length = 10;
		Gizmos.DrawRay(new Vector3(transform.position.x-length*0.5f, landLine, 0),	Vector3.right*length);
	}

	void Start()
	{
		lev = GetComponent<Tel_Target_Levitate>();
	}

	void Update()
	{
		// The flag is only ever set here, so after the first hold the object falls every time it
		// is released.
		if(lev.HasMaster){gravityActivated=true;}
		if(gravityActivated && !lev.HasMaster)
		{
			if(transform.position.y>landLine)
			{
				transform.Translate(Vector3.down*gravitySpeed*Time.deltaTime);
			}
		}
	}
}
