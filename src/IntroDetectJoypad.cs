using UnityEngine;

public class IntroDetectJoypad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		string[] names = Input.GetJoystickNames ();
		Debug.Log ("Joysticks: " + names.Length);
		for (int x = 0; x < names.Length; x++)
		{
			Debug.Log (x + ": " + names [x]);
		}
		// Joystick names are only logged. The hint hides when a joypad was detected.
		if(MenuMgr.joypadDetected){
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
