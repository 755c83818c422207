/*
 * Sets this object's local position from the clip that the AnimationSystem on the same object is
 * playing, using the offset listed for that clip's name, or zero when no entry matches.
 */
using UnityEngine;

public class AnimationBasedOffset : MonoBehaviour
{

    [System.Serializable]
    public class DataSet
    {
        public string animationName;
        public Vector3 localPos;
    }

    public DataSet[] animationList;
    AnimationDBclip oldClip;
    AnimationSystem aniSys;
    // Use this for initialization
    void Start()
    {
        aniSys = GetComponent<AnimationSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!aniSys) { return; }

        // Only a clip change triggers the lookup, and the first matching entry in animationList
        // wins.
        if (oldClip == aniSys.current) { return; }
        oldClip = aniSys.current;

        string curName = aniSys.GetCurrentAnimationName();
        for(int c=0; c< animationList.Length; c++)
        {
            if (curName==animationList[c].animationName)
            {
                transform.localPosition = animationList[c].localPos;
                return;
            }
        }
        transform.localPosition = Vector3.zero;
    }
}
