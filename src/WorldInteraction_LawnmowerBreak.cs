/*
 * Once an item is placed here, interacting stops the user's route, arms the lines on dot, enables
 * teleTrg and enableOnInter, and disables disableOnInter. It also switches animan to newOverride
 * with an empty prefix, advances the current journal chapter and plays a break sound.
 */
using UnityEngine;

public class WorldInteraction_LawnmowerBreak : WorldInteraction_Base
{
	public GameObject teleTrg;

	public GameObject disableOnInter;

	public GameObject enableOnInter;

	public DialogOverTime dot;

	[LocalizationField]
	public string[] lines;

	public NpcAnimationMgr animan;

	public string newOverride = string.Empty;

	/// <summary>
	/// Moves animan's object by (0.05, -0.125, 0). It runs 0.1 s after the override is set, and
	/// each call moves it again. Without animan nothing moves.
	/// </summary>
	private void MoveAntonio()
	{
		if (animan)
			animan.gameObject.transform.position += new Vector3(0.05f, -0.125f, 0f);
	}

	public override void Interact(GameObject user)
	{
		// Nothing deactivates this component, so every call after placement repeats all steps, the
		// journal advance included.
		if (!base.GetComponent<ItemTrigger_PlaceItem>().hasPlaced)
		{
			return;
		}
		user.GetComponent<Route>().SetRoute(null);
		if (dot)
		{
			dot.Arm(lines);
		}
		if (teleTrg)
		{
			teleTrg.SetActive(true);
		}
		if (enableOnInter)
		{
			enableOnInter.SetActive(true);
		}
		if (disableOnInter)
		{
			disableOnInter.SetActive(false);
		}
		if (animan)
		{
			animan.Prefix = string.Empty;
			animan.overrideAnimation = newOverride;
		}
		Invoke("MoveAntonio", 0.1f);
		if (JournalMgr.GetInstance())
		{
			JournalMgr.GetInstance().AdvanceJournal(JournalMgr.GetInstance().currentChapter, 1);
		}
		if (AudioMgr.GetInstance())
		{
			AudioMgr.GetInstance().PlaySound("break");
		}
	}
}
