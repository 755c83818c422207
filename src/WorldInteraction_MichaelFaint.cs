/*
 * Interacting hides this object, swaps in the fainted body and dropped item, starts the animation
 * and hides disableObj; each object is optional.
 */
using UnityEngine;

public class WorldInteraction_MichaelFaint : WorldInteraction_Base
{
	public GameObject faintedBody;

	public GameObject droppedItem;

	public GameObject disableObj;

	public AnimationSequencerSys aniSeqSys;

	public override void Interact(GameObject user)
	{
		base.gameObject.SetActive(false);
		if (faintedBody)
		{
			faintedBody.SetActive(true);
		}
		if (droppedItem)
		{
			droppedItem.SetActive(true);
		}
		if (aniSeqSys)
		{
			aniSeqSys.Launch();
		}
		if (disableObj)
		{
			disableObj.SetActive(false);
		}
	}
}
