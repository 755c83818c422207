/*
 * Base for components that supply an offset; by default the offset is zero.
 */
using UnityEngine;

public abstract class TargetOffsetter : MonoBehaviour
{
    public virtual Vector3 GetCurrentOffset() { return Vector3.zero; }
}
