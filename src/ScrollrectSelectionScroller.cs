/*
 * With joypad navigation, scrolls the list until the newly selected child lies in view, then
 * remembers that child so the scrolling stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollrectSelectionScroller : MonoBehaviour {
    public ScrollRect scrollrect;
    public RectTransform viewport;

    public RectTransform container;

    GameObject prevFocus;

    void Start() {
    }

    void Update() {
        if (MenuMgr.joypadEnabled) {
            var internal_height = container.rect.height - viewport.rect.height;
            
            // The visible window of the content, measured in the same units as val below.
            var top_y = (scrollrect.verticalNormalizedPosition) * internal_height;
            var bottom_y = top_y + viewport.rect.height;

            if (EventSystem.current.currentSelectedGameObject != prevFocus) {
                foreach (RectTransform child in container) {
                    if (child.gameObject == EventSystem.current.currentSelectedGameObject) {
                        float val = container.rect.height + child.localPosition.y;
                        if (val > bottom_y) {
                            // Each frame nudges the position by row height × (1 / rows) × 0.01.
                            // With a 1000-unit container of 10 children, that is 100 × 0.1 × 0.01
                            // = 0.1.
                            scrollrect.verticalNormalizedPosition += (container.rect.height / container.childCount) * (1f / container.childCount) * 0.01f;
                        } else if (val < top_y + (container.rect.height / container.childCount)) {
                            scrollrect.verticalNormalizedPosition -= (container.rect.height / container.childCount) * (1f / container.childCount) * 0.01f;
                        } else {
                            // The child is recorded only once it lies inside the window, so the
                            // nudging repeats every frame until then.
                            prevFocus = EventSystem.current.currentSelectedGameObject;
                        }
                    }
                }
            }
        }
    }
}
