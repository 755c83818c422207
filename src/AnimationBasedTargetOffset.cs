/*
 * Supplies a fixed offset while the AnimationSystem on this object or its children plays the clip
 * named aniName, and zero otherwise; that component is looked up lazily and then cached.
 */
using UnityEngine;

public class AnimationBasedTargetOffset : TargetOffsetter
{
    public string aniName;
    public Vector3 offset;
    AnimationSystem _anisys;
    AnimationSystem AniSys
    {
        get
        {
            if(!_anisys)
            {
                _anisys = GetComponentInChildren<AnimationSystem>();
            }
            return _anisys;
        }
    }

    public override Vector3 GetCurrentOffset()
    {
        if (AniSys && AniSys.GetCurrentAnimationName() == aniName)
        {
            return offset;
        }
        return Vector3.zero;
    }
}
