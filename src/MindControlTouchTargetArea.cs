/*
 * Holds rectangles that isInside tests a 2D point against, and draws them as editor gizmos: red
 * always, magenta when the object is selected.
 */
using UnityEngine;

public class MindControlTouchTargetArea : MonoBehaviour {
    public Rect[] areas = new Rect[0];
    public GameObject target;

    public bool showDebug = true;

    void DrawGizmoBox()
    {
        if (!showDebug)
            return;

        foreach(Rect area in areas)
        {
            // Rect corners become world points at z 0, so the rects are drawn where they are given
            // and do not follow this object's transform.
            Vector3 vec_lt = area.position;
            Vector3 vec_rb = area.position + area.size;

            Gizmos.DrawLine(new Vector3(vec_lt.x, vec_lt.y), new Vector3(vec_rb.x, vec_lt.y));
            Gizmos.DrawLine(new Vector3(vec_lt.x, vec_rb.y), new Vector3(vec_rb.x, vec_rb.y));
            Gizmos.DrawLine(new Vector3(vec_lt.x, vec_lt.y), new Vector3(vec_lt.x, vec_rb.y));
            Gizmos.DrawLine(new Vector3(vec_rb.x, vec_lt.y), new Vector3(vec_rb.x, vec_rb.y));
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        DrawGizmoBox();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        DrawGizmoBox();
    }

    public bool isInside(Vector2 point)
    {
        bool isInside = false;
        // Returns true if any rect contains the point; every rect is checked, and an empty array
        // gives false.
        foreach(Rect r in areas)
        {
            if (r.Contains(point))
                isInside = true;
        }

        return isInside;
    }
}
