/*
 * Rewrites a speaker's dialog: it removes the listed topics, replaces one topic with new lines,
 * sets that topic's type and can start speech.
 */
using UnityEngine;

public class Trigger_SwitchLines : MonoBehaviour
{
    public BumpSpeak target;
    [LocalizationField]
    public string[] newDialog;

    public bool triggerDialog;

    public BumpSpeak.Topic.TopicType type = BumpSpeak.Topic.TopicType.Mundane;
    public string[] removeTopics = new string[] { "normal" };
    public string newTopic = "normal";

    public void OnTrigger()
    {
        if(target)
        {
            for (int i = 0; i < removeTopics.Length; i++)
            {
                target.RemoveTopic(removeTopics[i]);
            }
            target.ReplaceTopic(newTopic, newDialog);

            // With the defaults, normal is removed and then passed to ReplaceTopic, so this lookup
            // may find nothing, and the null check allows for that.
            var topic = target.GetTopic(newTopic);
            if (topic != null)
                topic.type = type;

            if (triggerDialog)
                target.TriggerSpeech();
        }
    }

}
