using UnityEngine;

/// <summary>
/// The hidden spot the music box points to. It stays active so that the music box finds it; its
/// TimedDisable shows the cue, and currentFloor is the floor it lies on.
/// </summary>
public class MusicBoxTarget : MonoBehaviour
{
	public GameObject currentFloor;
}
