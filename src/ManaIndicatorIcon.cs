using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the mana indicator, which is a clock-oriented circle-fill image of the mana in the inventory circle
/// that gets bigger and smaller with the mana.
/// </summary>
public class ManaIndicatorIcon : MonoBehaviour {

	private Image img; // the image
	private float curFill; // the current fill
	
	// Use this for initialization
	void Start () {
		img = GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
		if (PowerMgr.GetInstance()) {
			// Assumes maxMana is nonzero; with mana 30 of 60 the fill is 0.5.
			float ratio = PowerMgr.GetInstance().mana / PowerMgr.GetInstance().maxMana;
			// The image is written only when the ratio changes.
			if (ratio != curFill) {
				img.fillAmount = ratio;
				curFill = ratio;
			}
		}
	}
}
