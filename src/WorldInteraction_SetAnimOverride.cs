/*
 * Sets overrideAnim on targetAniMgr, or on this object's NpcAnimationMgr when none is assigned;
 * with neither, nothing changes.
 */
using UnityEngine;

public class WorldInteraction_SetAnimOverride : WorldInteraction_Base
{
	public string overrideAnim;

	public NpcAnimationMgr targetAniMgr;

	public override void Interact(GameObject user)
	{
		NpcAnimationMgr npcAnimationMgr = targetAniMgr;
		if (!npcAnimationMgr)
		{
			npcAnimationMgr = base.gameObject.GetComponent<NpcAnimationMgr>();
		}
		if (npcAnimationMgr)
		{
			npcAnimationMgr.overrideAnimation = overrideAnim;
		}
	}
}
