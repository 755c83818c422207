/*
 * Shows each scroll arrow image only while the scroll view can still move toward it, and moves UI
 * selection from an arrow that just hid onto the opposite arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiHideScrollArrowsWhenNecessary : MonoBehaviour {

    public ScrollRect scrollableContent;
    public Image upArrow;
    public Image downArrow;
    EventSystem evSys;
	// Use this for initialization
	void Start () {
        evSys = FindObjectOfType<EventSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        // y is 1 at the top and 0 at the bottom, so each arrow hides once the view is within 1% of
        // its end.
        upArrow.enabled = scrollableContent.normalizedPosition.y < 0.99;
        downArrow.enabled = scrollableContent.normalizedPosition.y > 0.01;
        if (!upArrow.enabled && evSys.currentSelectedGameObject == upArrow.gameObject)
        {
            evSys.SetSelectedGameObject(downArrow.gameObject);
        }
        else if (!downArrow.enabled && evSys.currentSelectedGameObject == downArrow.gameObject)
        {
            evSys.SetSelectedGameObject(upArrow.gameObject);
        }
	}
}
