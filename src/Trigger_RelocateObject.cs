/*
 * Moves the target to a fixed world position when triggered; while this object is selected in the
 * editor, a green line points to that spot.
 */
using UnityEngine;

public class Trigger_RelocateObject : MonoBehaviour
{
    public GameObject target;
    public Vector3 dest;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, dest);
    }

    public void OnTrigger()
    {
        target.transform.position = dest;
    }

}
