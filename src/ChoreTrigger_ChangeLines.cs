/*
 * When OnTrigger runs, replaces the lines of one BumpSpeak topic and can mark that topic unread,
 * or important and selected.
 */
using UnityEngine;

public class ChoreTrigger_ChangeLines : MonoBehaviour {

    public BumpSpeak otherTarget;
    [LocalizationField]
    public string[] newLines; 
    public string topic = "normal";
    public bool setAsUnread = false;
    public bool setAsImportant = false;

    public void OnTrigger()
    {
        BumpSpeak target = otherTarget;
        // An unassigned target falls back to a BumpSpeak on this object or its parents; with none,
        // nothing changes.
        if (!target)
        {
            target = GetComponentInParent<BumpSpeak>();
        }
        if (target)
        {
            target.ReplaceTopic(topic, newLines);
            if(setAsUnread)
            {
                target.GetTopic(topic).hasReadTopic = false;
            }
            if(setAsImportant)
            {
                target.GetTopic(topic).type = BumpSpeak.Topic.TopicType.Important;
                target.SetTopicIndexTo(topic);
            }
        }
    }
}
