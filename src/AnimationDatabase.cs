using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationDatabase : ScriptableObject
{
    /// <summary>
    /// Parent database whose animations this one builds on; overwriteList entries replace the
    /// inherited clips that share their key.
    /// </summary>
    public AnimationDatabase inherit;

    [Serializable]
    public class AnimationKeyPair
    {
        public string key;
        public AnimationDBclip clip;
    }

    // with this list, the database can overwrite animations of inherited database
    public List<AnimationKeyPair> overwriteList = new List<AnimationKeyPair> ();

    // main list of animations
    public List<AnimationKeyPair> animationClips = new List<AnimationKeyPair> ();
}
