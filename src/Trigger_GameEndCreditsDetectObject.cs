/*
 * When triggered, creates an empty named object that is kept alive across scene loads.
 */
using UnityEngine;

public class Trigger_GameEndCreditsDetectObject : MonoBehaviour {
	
	public void OnTrigger () {
		GameObject	newObj	= new GameObject("GameEndDetectObject");
		DontDestroyOnLoad(newObj);
	}
}
