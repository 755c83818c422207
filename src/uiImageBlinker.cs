/*
 * Pulses this Image's alpha along a sine wave, stepped to chopper levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiImageBlinker : MonoBehaviour {

    Image img;
    public float pulseSpeed = 2.0f;
    public int chopper = 4;

    void Start()
    {
        img = GetComponent<Image>();
    }

	void Update () {
        if (!img)
        {
            return;
        }
        float alpha = Mathf.Sin(Time.time * pulseSpeed) * 0.5f + 0.5f;
        // With chopper 4, alpha 0.6 becomes round(2.4)/4 = 0.5.
        alpha = Mathf.Round(alpha * chopper) / chopper;
        img.color = new Color(1, 1, 1, alpha);
	}
}
