/*
 * Marks counterpart rigged once this bread's ItemTrigger_BreadPoisoning reports it poisoned; it
 * never unrigs it.
 */
using UnityEngine;

public class WorldInteraction_RigBread : WorldInteraction_Base
{
	public WorldInteraction_KillByBread counterpart;

	public override void Interact(GameObject user)
	{
		if (base.GetComponent<ItemTrigger_BreadPoisoning>().isPoisoned)
		{
			counterpart.isRigged = true;
		}
	}
}
