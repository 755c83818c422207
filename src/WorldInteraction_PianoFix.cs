/*
 * While active, interacting hides the user, swaps the old piano for the new one and sets isFixing;
 * 0.1 s later successUseSpeaker says lineBroken. 10 s later EndFix clears isFixing, deactivates
 * this object and shows activateWhenFixed. Once inactive, the user only says lineIntact.
 */
using System;
using UnityEngine;

public class WorldInteraction_PianoFix : WorldInteraction_Base
{
	[NonSerialized]
	public bool isFixing;

	public GameObject activateWhenFixed;

	public GameObject oldPiano;

	public GameObject newPiano;

	public GameObject successUseSpeaker;

	[LocalizationField]
	public string lineBroken;

	[LocalizationField]
	public string lineIntact;

	private void EndFix()
	{
		isFixing = false;
		base.gameObject.SetActive(false);
		if (activateWhenFixed)
		{
			activateWhenFixed.SetActive(true);
		}
	}

	private void deferred_BrokenComments()
	{
		successUseSpeaker.GetComponent<DialogOverTime>().Arm(lineBroken);
	}

	public override void Interact(GameObject user)
	{
		if (base.gameObject.activeSelf)
		{
			isFixing = true;
			user.GetComponent<Route>().SetRoute(null);
			user.SetActive(false);
			oldPiano.SetActive(false);
			newPiano.SetActive(true);
			Invoke("deferred_BrokenComments", 0.1f);
			Invoke("EndFix", 10f);
		}
		else
		{
			user.GetComponent<DialogOverTime>().Arm(lineIntact);
		}
	}
}
