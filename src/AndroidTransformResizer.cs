/*
 * Changes the sizeDelta of this RectTransform, or of it and all its descendants including inactive
 * ones, once in Awake. Each axis is multiplied, added to or set.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AndroidTransformResizer : MonoBehaviour {
	public enum Mode {Multiplier, Addition, Absolute};
	public Mode mode;
	
	[HeaderAttribute ("Scale values (0 for no change)")]
	public float xValue;
	public bool resizeChildren = true;
	public float yValue = 1.5f;

	// Use this for initialization
	void Awake () {
		
		if (!enabled) return;
		RectTransform[] trans;
		if (resizeChildren)
            trans = gameObject.GetComponentsInChildren<RectTransform> (true);
		else trans = gameObject.GetComponents<RectTransform>();
		
		// A value of exactly 0 skips that axis, so an axis is never set to 0 here. With Multiplier
		// and yValue 1.5, a height of 100 becomes 150.
		bool useX = (!(xValue == 0.0f));
		bool useY = (!(yValue == 0.0f));
		foreach (RectTransform tr in trans) {
			Vector2 sizeDelta = tr.sizeDelta;
			switch (mode) {
			case Mode.Multiplier:
				if (useX) sizeDelta.x *= xValue;
				if (useY) sizeDelta.y *= yValue;
				break;
			case Mode.Addition:
				if (useX) sizeDelta.x += xValue;
				if (useY) sizeDelta.y += yValue;
				break;
			case Mode.Absolute:
				if (useX) sizeDelta.x = xValue;
				if (useY) sizeDelta.y = yValue;
				break;
			}
			tr.sizeDelta = sizeDelta;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
