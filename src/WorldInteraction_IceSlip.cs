/*
 * Makes the interacting NPC slip. It stops the NPC's route, can set an override animation and move
 * it to setVictimPosition, clears its topics and dialog, shows the ice shard and fires OnTrigger.
 * Half a second later it plays a thud and, if line is set, gives the NPC that line.
 */
using UnityEngine;

public class WorldInteraction_IceSlip : WorldInteraction_Base
{
	public GameObject activateIceShard;

	[LocalizationField]
	public string line;

	public Transform setVictimPosition;

	public GameObject disableObject;

	public string overrideAnimation = string.Empty;

	private GameObject _lastUser;

	private void PlaySfx()
	{
		if (AudioMgr.GetInstance())
		{
			AudioMgr.GetInstance().PlaySound("thud");
		}
	}

	private void deferred_ArmPostFallDialog()
	{
		if (!(line == string.Empty))
		{
			_lastUser.GetComponent<BumpSpeak>().ReplaceTopicsWith(new BumpSpeak.Topic("normal", line));
			_lastUser.GetComponent<DialogOverTime>().Arm(line);
		}
	}

	public override void Interact(GameObject user)
	{
		// Stored before the active check. The deferred dialog reads it, so a second slip within
		// 0.5 s makes both deferred calls use the newer user.
		_lastUser = user;
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (disableObject)
		{
			disableObject.SetActive(false);
		}
		user.GetComponent<Route>().SetRoute(null);
		if (overrideAnimation != string.Empty)
		{
			user.GetComponent<NpcAnimationMgr>().overrideAnimation = overrideAnimation;
		}
		if (setVictimPosition)
		{
			user.transform.position = setVictimPosition.position;
		}
		user.GetComponent<BumpSpeak>().ReplaceTopicsWith(new BumpSpeak.Topic("normal"));
		user.GetComponent<DialogOverTime>().Clear();
		Invoke("deferred_ArmPostFallDialog", 0.5f);
		Invoke("PlaySfx", 0.5f);
		if (activateIceShard)
		{
			activateIceShard.SetActive(true);
		}
		TriggerHandler.FireTrigger(base.gameObject, "OnTrigger");
	}
}
