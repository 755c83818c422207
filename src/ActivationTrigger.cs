/*
 * Defines one or more axis-aligned boxes in the object's local space, tests world points against
 * them and reports their world-space extents. CheckInside reorders each box's corners in place so
 * that min is the top-left and max the bottom-right corner in world space. GetBoundings relies on
 * that order. The object switches itself off on Awake, so other components read it as data rather
 * than run it as a live object. Gizmos outline every box with showDebug set, blue normally and
 * green while selected.
 */
using UnityEngine;

[SelectionBase]
public class ActivationTrigger : MonoBehaviour {

    /// <summary>
    /// One box: min and max are corners in the owner's local space, and showDebug only controls
    /// gizmo drawing.
    /// </summary>
    [System.Serializable()]
    public class ActTrigger {
        public Vector3 min, max;
        public bool showDebug = true;
    }

    public ActTrigger[] triggers = new ActTrigger[] { };

    void Awake() {
        // Deactivates itself as soon as it loads, while its boxes stay readable by other
        // components.
        gameObject.SetActive(false);
    }

    private void DrawGizmoBox() {
        for (int i = 0; i < triggers.Length; i++) {
            if (!triggers[i].showDebug) {
                continue;
            }

            // Only x and y of the transformed corners are drawn, so the outline lies on the z = 0
            // plane whatever the corners' depth.
            var min = transform.TransformPoint(triggers[i].min);
            var max = transform.TransformPoint(triggers[i].max);

            Gizmos.DrawLine(new Vector3(min.x, min.y), new Vector3(max.x, min.y));
            Gizmos.DrawLine(new Vector3(min.x, max.y), new Vector3(max.x, max.y));

            Gizmos.DrawLine(new Vector3(min.x, min.y), new Vector3(min.x, max.y));
            Gizmos.DrawLine(new Vector3(max.x, min.y), new Vector3(max.x, max.y));
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.blue;
        DrawGizmoBox();
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.green;
        DrawGizmoBox();
    }

    /// <summary>
    /// Returns the smallest world x among all min corners, or positive infinity when there are no
    /// boxes. The three methods below work the same way on min.y, max.x and max.y, and the two max
    /// methods start from negative infinity.
    /// </summary>
    public float MinBoundingX() {
        float result = float.PositiveInfinity;

        for (int i = 0; i < triggers.Length; i++) {
            if (transform.TransformPoint(triggers[i].min).x < result) {
                result = transform.TransformPoint(triggers[i].min).x;
            }
        }

        return result;
    }

    public float MinBoundingY() {
        float result = float.PositiveInfinity;

        for (int i = 0; i < triggers.Length; i++) {
            if (transform.TransformPoint(triggers[i].min).y < result) {
                result = transform.TransformPoint(triggers[i].min).y;
            }
        }

        return result;
    }


    public float MaxBoundingX() {
        float result = float.NegativeInfinity;

        for (int i = 0; i < triggers.Length; i++) {
            if (transform.TransformPoint(triggers[i].max).x > result) {
                result = transform.TransformPoint(triggers[i].max).x;
            }
        }

        return result;
    }

    public float MaxBoundingY() {
        float result = float.NegativeInfinity;

        for (int i = 0; i < triggers.Length; i++) {
            if (transform.TransformPoint(triggers[i].max).y > result) {
                result = transform.TransformPoint(triggers[i].max).y;
            }
        }

        return result;
    }

    /// <summary>
    /// Throws if triggers is empty. The min and max values are compared in local space, each box
    /// top left first as CheckInside leaves it, and then transformed, and only x and y are kept.
    /// </summary>
    public Bounds GetBoundings() {
        Bounds res = new Bounds();

        // Example in local space: boxes (0,5)-(4,1) and (2,7)-(6,3) give min (0,7) and max (6,1),
        // which keeps the largest top y and the smallest bottom y.
        res.min = triggers[0].min;
        res.max = triggers[0].max;

        for (int k = 1; k < triggers.Length; k++) {
            if (triggers[k].min.x < res.min.x) {
                res.min = new Vector2(triggers[k].min.x, res.min.y);
            }
            if (triggers[k].min.y > res.min.y) {
                res.min = new Vector2(res.min.x, triggers[k].min.y);
            }

            if (triggers[k].max.x > res.max.x) {
                res.max = new Vector2(triggers[k].max.x, res.max.y);
            }
            if (triggers[k].max.y < res.max.y) {
                res.max = new Vector2(res.max.x, triggers[k].max.y);
            }
        }

        res.min = transform.TransformPoint(res.min);
        res.max = transform.TransformPoint(res.max);

        return res;
    }

    public bool CheckInside(Vector3 pos) {


        for (int i = 0; i < triggers.Length; i++) {
            // Swaps corners in local space whenever their world order is wrong, which changes the
            // stored trigger data. Afterwards min lies left of max and above it in world space.
            if (transform.TransformPoint(triggers[i].min).x > transform.TransformPoint(triggers[i].max).x) {
                float t = triggers[i].min.x;
                triggers[i].min.x = triggers[i].max.x;
                triggers[i].max.x = t;
            }
            if (transform.TransformPoint(triggers[i].min).y < transform.TransformPoint(triggers[i].max).y) {
                float t = triggers[i].min.y;
                triggers[i].min.y = triggers[i].max.y;
                triggers[i].max.y = t;
            }

            var min = transform.TransformPoint(triggers[i].min);
            var max = transform.TransformPoint(triggers[i].max);

            // Edges count as inside. A point passes a box when x lies in [min.x, max.x] and y lies
            // in [max.y, min.y]. The first such box returns true, and an empty list returns false.
            if (pos.x < min.x) continue;
            if (pos.y > min.y) continue;
            if (pos.x > max.x) continue;
            if (pos.y < max.y) continue;

            return true;
        }

        return false;

    }
}
