using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// An NPC's talk topics. Bumping into the NPC, or pressing Use while it is targeted, says the
/// current topic through the DialogOverTime on this object, marks it read and raises OnSpeak.
/// Read mundane topics are skipped while unread or important ones remain; an NpcIgnore topic is
/// never moved past.
/// </summary>
public class BumpSpeak : MonoBehaviour
{
	[Serializable]
	public class Topic
	{
		public enum TopicType { Mundane, Important, NpcIgnore }

		public string name;
		[LocalizationField]
		public string[] lines;
		public TopicType type = TopicType.Mundane;
		public bool hasReadTopic;

		public Topic(string name, params string[] lines)
		{
			this.name = name;
			this.lines = lines;
		}
	}

	public static class SpeakType
	{
		public const Topic.TopicType NpcIgnore = Topic.TopicType.NpcIgnore;
	}

	public List<Topic> topics = new List<Topic>();
	public bool disallowItemUseWhenTargeted;
	public Transform overrideBubbleParent;

	/// <summary>
	/// Bumps are ignored until this time, while someone else's line that involves this speaker runs.
	/// </summary>
	[NonSerialized]
	public float ExternalWaitTime = 0;

	public event Action<string> OnSpeak;

	int topicIndex = 0;

	public void ResetExternalWaitTime()
	{
		ExternalWaitTime = 0;
	}

	public void OverrideSay(string line)
	{
		GetComponent<DialogOverTime>().Arm(line);
	}

	public bool HasTopic(string name)
	{
		return GetTopic(name) != null;
	}

	public Topic GetTopic(string name)
	{
		return topics.Find(t => t.name == name);
	}

	public void RemoveTopic(string name)
	{
		topics.RemoveAll(t => t.name == name);
	}

	/// <summary>
	/// Gives the named topic new lines, adding it at the end when missing. With atIndex the
	/// topic is moved to index (the end when index is -1).
	/// </summary>
	public void ReplaceTopic(string name, string[] lines, bool atIndex = false, int index = -1)
	{
		Topic t = GetTopic(name);
		if(t == null)
		{
			t = new Topic(name);
			topics.Add(t);
		}
		t.lines = lines;
		if(atIndex && index >= 0)
		{
			topics.Remove(t);
			topics.Insert(Mathf.Min(index, topics.Count), t);
		}
	}

	public void ReplaceTopicsWith(Topic t)
	{
		topics = new List<Topic>() { t };
		topicIndex = 0;
	}

	public void SetTopicIndexTo(string name)
	{
		topicIndex = Mathf.Max(0, topics.IndexOf(GetTopic(name)));
	}

	public void ClearTopicIndex()
	{
		topicIndex = 0;
	}

	public void ClearTopicIndexIfOver(int index)
	{
		if(topicIndex > index)
			topicIndex = 0;
	}

	public void SetAllAsRead()
	{
		for(int i = 0; i < topics.Count; i++)
			topics[i].hasReadTopic = true;
	}

	/// <summary>
	/// Says the current topic now.
	/// </summary>
	public void TriggerSpeech()
	{
		if(topics.Count == 0)
			return;
		int i = topicIndex;
		while(i < topics.Count && topics[i].type == Topic.TopicType.Mundane && topics[i].hasReadTopic)
			i++;
		if(i >= topics.Count)
			i = Mathf.Min(topicIndex, topics.Count - 1);
		Topic t = topics[i];
		GetComponent<DialogOverTime>().Arm(t.lines);
		t.hasReadTopic = true;
		if(t.type != Topic.TopicType.NpcIgnore)
			topicIndex = (i + 1) % topics.Count;
		if(JournalMgr.GetInstance())
			JournalMgr.GetInstance().stats.AddSpokenPerson(gameObject.name);
		if(OnSpeak != null)
			OnSpeak(t.name);
	}

	void Bump()
	{
		if(Time.time < ExternalWaitTime || MenuStacking.GetInstance().IsMenuOpen() || GetComponent<DialogOverTime>().IsSpeaking())
			return;
		TriggerSpeech();
	}

	void Update()
	{
		if(TargetingMgr.GetInstance().GetCurrentTarget() == gameObject && InputManager.GetInstance().GetButtonDown("Use"))
			Bump();
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(Movement.GetInstance() && col.gameObject == Movement.GetInstance().gameObject)
			Bump();
	}
}
