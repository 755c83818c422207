using UnityEngine;

public class WorldInteraction_MichaelFaint : WorldInteraction_Base
{
	public GameObject faintedBody;

	public GameObject droppedItem;

	public GameObject disableObj;

	public AnimationSequencerSys aniSeqSys;

	public override void Interact(GameObject user)
	{
		// Disabling itself first makes the swap to the fainted body a one-shot.
		base.gameObject.SetActive(false);
		if ((bool)faintedBody)
		{
			faintedBody.SetActive(true);
		}
		if ((bool)droppedItem)
		{
			droppedItem.SetActive(true);
		}
		if ((bool)aniSeqSys)
		{
			aniSeqSys.Launch();
		}
		if ((bool)disableObj)
		{
			disableObj.SetActive(false);
		}
	}
}
