using UnityEngine;

/// <summary>
/// Makes an item-use or inspect spot a target for TargetingMgr, with the keys of its name and
/// description.
/// </summary>
public class TargetingItem : MonoBehaviour
{
	[LocalizationField]
	public string targetName = "Targetable item";
	[LocalizationField]
	public string targetDescription = "Targetable item description";
	[LocalizationField]
	public string usedDescription = "Targetable item description";

	// While this item is selected, inspecting shows no description.
	[ItemTypeField]
	public string NoUseItem = string.Empty;

	// While targeted, Use does not use the holstered item.
	public bool invalidateItemUse;

	// Above 0, replaces TargetingMgr.maxAutoTargetRange for item use.
	public float overrideMaxTargetDistance = 0f;

	// The player walks here (world position) instead of to the object.
	public bool useDifferentPositionForPathfinding;
	public Vector3 pathfindingTargetPosition;
}
