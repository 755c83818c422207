/*
 * Alternates the user's BumpSpeak topic between two line sets, forwarding each switch to its
 * paired interaction with this object as user.
 */
using UnityEngine;

public class WorldInteraction_ToggleSpeakLines : WorldInteraction_Base
{
	[LocalizationField]
	public string[] lines1;

	public WorldInteraction_Base interactObject1;

	[LocalizationField]
	public string[] lines2;

	public WorldInteraction_Base interactObject2;

	public bool awakeSet = true;

	public bool firstActive = true;

	private void Start()
	{
		// With awakeSet, Start applies the first switch to this object's own BumpSpeak.
		if (awakeSet)
		{
			Interact(base.gameObject);
		}
	}

	public override void Interact(GameObject user)
	{
		if (!base.enabled)
		{
			return;
		}
		BumpSpeak bumpSpeak = user.GetComponent<BumpSpeak>();
		// firstActive true applies lines2, then flips; the defaults give lines2 at start and
		// lines1 on the next call.
		if (!firstActive)
		{
			bumpSpeak.ReplaceTopicsWith(new BumpSpeak.Topic("normal", lines1));
			if (interactObject1)
			{
				interactObject1.Interact(base.gameObject);
			}
		}
		else
		{
			bumpSpeak.ReplaceTopicsWith(new BumpSpeak.Topic("normal", lines2));
			if (interactObject2)
			{
				interactObject2.Interact(base.gameObject);
			}
		}
		firstActive = !firstActive;
	}
}
