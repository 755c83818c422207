/*
 * Snaps a horizontal ScrollRect to page positions. Keys and the horizontal axis step targetIndex,
 * and dragging with the mouse derives it from the current scroll position. While the mouse is up,
 * the position creeps toward targetIndex / elements. The confirm and cancel buttons close the
 * gallery.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnap : MonoBehaviour {
    public ScrollRect sc;
    public GameObject content;

    int lastIndex;
    int targetIndex;
    // Use this for initialization
    void Start() {
        if (!sc) {
            sc = GetComponent<ScrollRect>();
        }
        lastIndex = 0;
        sc.horizontalNormalizedPosition = 0;
    }

    bool axisPress = false;

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.Joystick1Button1) || Input.GetKeyDown(KeyCode.Escape)) {
            FindObjectOfType<GalleryMgr>().CloseGallery();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            targetIndex--;
        }

        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            targetIndex++;
        }

        // The axis counts as one press until it returns inside ±0.5, so holding it steps only
        // once.
        if (Mathf.Abs(Input.GetAxis("AndroidMenuHorizontal")) < 0.5f) {
            axisPress = false;
        }

        if (Input.GetAxis("AndroidMenuHorizontal") > 0.5f && !axisPress) {
            axisPress = true;
            targetIndex++;
        }

        if (Input.GetAxis("AndroidMenuHorizontal") < -0.5f && !axisPress) {
            axisPress = true;
            targetIndex--;
        }


        int elements = 0;

        foreach (Transform child in content.transform) {
            if (child.gameObject.activeInHierarchy) {
                elements++;
            }
        }


        // Three active children fit in view, so six active children give three steps of 1/3 each.
        // Four or fewer children give a single step.
        elements = Mathf.Max(elements - 3, 1);
        // Presses past either end are dropped, so the other direction moves at once.
        targetIndex = Mathf.Clamp(targetIndex, 0, elements);


        float indexError = (1f / elements) * 0.1f;

        float indexStep = 1f / elements;

        if (Input.GetMouseButton(0)) {
            // The tenth-of-a-step bias rounds down near half steps. Example with 4 steps at
            // position 0.3: (0.3 − 0.025) × 4 = 1.1 gives index 1 and diff 0.2. If 1 was the last
            // settled index, the drag moves the target to 2.
            int index = Mathf.RoundToInt((sc.horizontalNormalizedPosition - indexError) * elements);

            float diff = sc.horizontalNormalizedPosition * elements - index;


            if (index == lastIndex) {
                if (diff > 0.05) {
                    index++;
                }
                if (diff < -0.05) {
                    index--;
                }
            }

            if (index > elements) index = elements;

            targetIndex = index;
        }
        else {
            // Each frame moves the position 2.5% of a step toward the target, then clamps it to
            // 0..1.
            lastIndex = targetIndex;

            if (sc.horizontalNormalizedPosition < indexStep * targetIndex) {
                sc.horizontalNormalizedPosition += indexStep * 0.025f;
            }

            if (sc.horizontalNormalizedPosition > indexStep * targetIndex) {
                sc.horizontalNormalizedPosition -= indexStep * 0.025f;
            }

            if (sc.horizontalNormalizedPosition < 0) sc.horizontalNormalizedPosition = 0;
            if (sc.horizontalNormalizedPosition > 1) sc.horizontalNormalizedPosition = 1;
        }

    }

    private void OnMouseUp() {
    }
}
