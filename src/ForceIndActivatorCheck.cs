using UnityEngine;

/// <summary>
/// Makes the sibling IndependentActivator re-check its state every frame instead of waiting for its
/// own cue.
/// </summary>
public class ForceIndActivatorCheck : MonoBehaviour
{
	IndependentActivator indact;
	// Use this for initialization
	void Start ()
	{
		indact = GetComponent<IndependentActivator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		indact.CheckActivationStatus();
	}
}
