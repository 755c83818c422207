using UnityEngine;

public class AudioFadeIn : MonoBehaviour {

	AudioSource audio;
	void Start ()
	{
		audio = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Adds about a third of full volume per second, so silence reaches full in roughly 3 s.
		audio.volume += Time.deltaTime*0.333f;
	}
}
