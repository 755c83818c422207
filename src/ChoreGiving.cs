using UnityEngine;
using System.Collections; using System.Collections.Generic;

/// <summary>
/// Watches the journal for this NPC's listed chores, keeps a single "chore" topic on its BumpSpeak
/// for the current one, and fires finishedTrigger once none are left.
/// </summary>
public class ChoreGiving : MonoBehaviour
{
	private BumpSpeak bs;
	public string[] chores;
	public string finishedTrigger = "OnChoresComplete";
	[LocalizationField]
	public string[] overrideLines;
	
	int curChore = -1;
	private bool finalizedChores = false;
	
	string GetChoreLine(int choreIndex, int defaultChore)
	{
		// An override wins only when it exists for this slot and is non-empty; otherwise the
		// journal's own give-line is used.
		if(overrideLines.Length > choreIndex && overrideLines[choreIndex].Length > 0)
		{
			return overrideLines[choreIndex];
		}
		return JournalMgr.GetInstance().chores[defaultChore].choreGive;
	}
	
	void AddChoreTopic(int choreIndex)
	{
		// Stays -1 when every topic is NpcIgnore or the list is empty.
		int topicIndexToReplace = -1;
		for(int i = 0; i < bs.topics.Count; i++)
		{
			if(bs.topics[i].type == BumpSpeak.SpeakType.NpcIgnore)
			{
				// NPC-ignore topics are always first, so we can skip past them
				continue;
			}
			else
			{
				topicIndexToReplace = i;
				break;
			}
		}
		
		bs.ReplaceTopic("chore", new string[] { GetChoreLine(choreIndex,curChore) }, true, topicIndexToReplace);
		// Make sure we clear dialog options at the right place
		// (Since if "Get lost" for example is activated, we want
		//  always to stay on it and never skip it)
		bs.ClearTopicIndexIfOver(topicIndexToReplace);
	}
	
	void CheckChoreIndex()
	{
		// Remembered so the topic is only rebuilt when the active chore changes or the topic went
		// missing.
		int lastChore = curChore;
		curChore = -1;
		int choreIndex = -1;
		// The outer loop runs from the end and does not stop on a match, so the lowest journal
		// index that is unfinished and listed wins; the break only leaves the inner loop.
		for(int journalIndex = JournalMgr.GetInstance().chores.Length-1; journalIndex >= 0; journalIndex--)
		{
			for(int listIndex = 0; listIndex < chores.Length; listIndex++)
			{
				if(JournalMgr.GetInstance().chores[journalIndex].choreName == chores[listIndex]
				&& !JournalMgr.GetInstance().chores[journalIndex].finished)
				{
					curChore = journalIndex;
					choreIndex = listIndex;
					break;
				}
			}
		}
		if(curChore < 0)
		{
			// Stops Update from rescanning every frame once everything is done.
			finalizedChores = true;
			if(finishedTrigger != string.Empty)
				TriggerHandler.FireTrigger(gameObject, finishedTrigger, true, true);
		}
		
		if(lastChore != curChore || !bs.HasTopic("chore"))
		{
			if(bs && (bs.HasTopic("chore") || curChore >= 0))
			{
				if(bs.HasTopic("chore"))
				{
					if(curChore == -1) bs.RemoveTopic("chore");
					else AddChoreTopic(choreIndex);
				}
				else if(curChore >= 0) AddChoreTopic(choreIndex);
			}
		}
	}
	
	void Start()
	{
		bs = GetComponent<BumpSpeak>();
		if(!bs)
			bs = GetComponentInParent<BumpSpeak>();
		InitCurrentChore();
		if(SavingManager.GetInstance()) SavingManager.GetInstance().OnLoaded += InitCurrentChore;
		bs.OnSpeak += AddTask;
	}
	void InitCurrentChore()
	{
		// Cleared so that after a load Update scans again and the finished trigger can fire anew.
		finalizedChores = false; // Unblock loaded trigger
		// Inactive objects keep their old state until the next load or activation.
		if(!gameObject.activeInHierarchy)
			return;
		CheckChoreIndex();
		if(curChore < 0 && finishedTrigger != string.Empty) // Fire trigger again, this makes sure that it's always true as long as all have been complete
			TriggerHandler.FireTrigger(gameObject, finishedTrigger, true, true);
	}
	
	void Update()
	{
		if(finalizedChores) return;
			
		// Rescans when nothing is active or the active chore was just finished in the journal.
		if(curChore < 0 || (JournalMgr.GetInstance() && JournalMgr.GetInstance().chores[curChore].finished))
			CheckChoreIndex();
	}
	
	void AddTask(string topicName)
	{
		// Talking about the chore topic is what starts the chore in the journal.
		if(topicName != "chore") return;
		
		if(curChore >= 0)
			JournalMgr.GetInstance().StartChore(curChore);
	}
}
