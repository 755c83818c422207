/*
 * Starts a lawnmower scene in one telekinesis interaction. It arms the dialog lines, activates two
 * optional objects, hides itself, clears the NPC's override animation and marks the mind-control
 * trigger as weak. It also schedules a short jolt of the NPC and advances the current journal
 * chapter by one.
 */
using UnityEngine;

public class Tel_Target_Lawnmower_Start : Tel_Target_Base
{
	public DialogOverTime dot;
	public GameObject activateObject;
	public GameObject activateObjectTwo;
	[LocalizationField]
	public string[] lines;
	public NpcAnimationMgr animan;
	public MindCon_Trg_JovitaSuicide mindControlForWeakState;

	int count = 0;

	/// <summary>
	/// The first call shifts the NPC 0.3 right and schedules itself 0.05 s later; the second shifts
	/// it 0.05 left, for a net offset of +0.25. Since count only grows, any later call also moves
	/// left.
	/// </summary>
	void MoveAntonio()
	{
		if(count==0)
		{
			// Move away
			animan.gameObject.transform.position += new Vector3(0.3f,0.0f,0.0f);
			Invoke("MoveAntonio", 0.05f);
		}
		else
		{
			// Move back
			animan.gameObject.transform.position += new Vector3(-0.05f,0.0f,0.0f);
		}
		count++;
	}

	public override void Interact( Telekinesis master )
	{
		if(dot)
		{
			dot.Arm(lines, false);
		}
		if(activateObject)
		{
			activateObject.SetActive(true);
		}
		if(activateObjectTwo)
		{
			activateObjectTwo.SetActive(true);
		}
		gameObject.SetActive(false);
		if(animan)
		{
			animan.overrideAnimation = string.Empty;
		}
		if(mindControlForWeakState)
		{
			mindControlForWeakState.weakMind = true;
		}
		Invoke("MoveAntonio", 0.1f);

		if(JournalMgr.GetInstance())
		{
			JournalMgr.GetInstance().AdvanceJournal(JournalMgr.GetInstance().currentChapter, 1);//To trig an event on begining or end of a chapter.
		}
	}
}
