using UnityEngine;

/// <summary>
/// Allows overriding sounds when selected in the case of Menu UI.
/// </summary>
public class uiOverrideSelectionSnd : MonoBehaviour {

    /// <summary>
    /// Played by uiSoundSys instead of its selectionChangeSound when this object gets selected.
    /// </summary>
    public AudioClip overrideClip;

}
