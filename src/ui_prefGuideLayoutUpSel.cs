/*
 * Holds up and down Selectable targets set in the inspector; it has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_prefGuideLayoutUpSel : MonoBehaviour {

    public Selectable upSelectionTarget;
    public Selectable downSelectionTarget;

}
