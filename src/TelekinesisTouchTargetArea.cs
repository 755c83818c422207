/*
 * Rectangles in which a point counts as touching the target. isInside returns true if any
 * rectangle contains the point, and false when the array is empty. Gizmos outline the areas in
 * red, or magenta while the object is selected, unless showDebug is off.
 */
using UnityEngine;


public class TelekinesisTouchTargetArea : MonoBehaviour
{
    public Rect[] areas = new Rect[0];
    public Tel_Target_Base target;
    public bool showDebug = true;

    void DrawGizmoBox()
    {
        if(!showDebug)
            return;

        for(int i = 0; i < areas.Length; i++)
        {
            // The outline spans from position to position plus size, in world coordinates; the
            // object's transform is not applied.
            Vector3 tl = areas[i].position;
            Vector3 br = areas[i].position + areas[i].size;

            Gizmos.DrawLine(new Vector3(tl.x, tl.y), new Vector3(br.x, tl.y));
            Gizmos.DrawLine(new Vector3(tl.x, br.y), new Vector3(br.x, br.y));
            Gizmos.DrawLine(new Vector3(tl.x, tl.y), new Vector3(tl.x, br.y));
            Gizmos.DrawLine(new Vector3(br.x, tl.y), new Vector3(br.x, br.y));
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

    public bool isInside (Vector2 point)
    {
        bool inside = false;

        foreach(Rect r in areas)
        {
            // Rect.Contains includes the minimum edges and excludes the maximum ones. For a rect
            // at (0,0) of size (2,1), the point (0,0) is inside and (2,0.5) is not.
            if(r.Contains(point))
                inside = true;
        }

        return inside;
    }
}
