/*
 * Common base for power targets, holding a localizable display name.
 */
using UnityEngine;

public abstract class PowerTarget_Base : MonoBehaviour
{
	[LocalizationField]
	public string targetName = "Targetable item";

}
