using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allows marking buttons to play the selection change sound instead of the (default) activation sound.
/// For example, when the button signifies that the player is going to another menu.
/// </summary>
[RequireComponent(typeof(Button))]
public class uiOverrideSubmitAsChange : MonoBehaviour {



}
