/*
 * Switches this Text on and off every 0.25 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiTextBlinker : MonoBehaviour {

    Text txt;

    float duration = 0.25f;
    float lastChange;
    
	void Start ()
    {
        txt = GetComponent<Text>();
        // If the Text starts disabled, lastChange stays 0, so the first switch happens once game
        // time passes 0.25 s.
        if (txt.enabled)
        {
            lastChange = Time.time;
        }
	}
	
	void Update ()
    {
        if (Time.time > lastChange + duration)
        {
            lastChange = Time.time;
            txt.enabled = !txt.enabled;
        }
	}
}
