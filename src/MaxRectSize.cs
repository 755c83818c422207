using UnityEngine;
using UnityEngine.UI;

public class MaxRectSize : MonoBehaviour {

    public float maxWidth;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        RectTransform r = gameObject.GetComponent<RectTransform>();

        // Each pass moves both edges in by one unit, so the width drops by 2 and stays centred.
        // Example: width 305 with maxWidth 300 takes three passes and ends at 299.
        while(r.rect.width > maxWidth)
        {
            r.offsetMin = new Vector2(r.offsetMin.x + 1, r.offsetMin.y);
            r.offsetMax = new Vector2(r.offsetMax.x - 1, r.offsetMax.y);
        }
	}
}
