/*
 * Queues a message of the chosen type. The text is looked up as a localization key unless
 * translation is off, in which case it is shown as written.
 */
using UnityEngine;

public class Trigger_ShowMessage : MonoBehaviour
{
    [LocalizationField]
    public string msg = "";
    public MessageMgr.MessageType tp = MessageMgr.MessageType.System;
    public bool useTranslation = true;

    public void OnTrigger()
    {
        if (MessageMgr.GetInstance())
        {
            string m = msg;

            if (useTranslation)
                m = LocalizationSys.GetWithKey(m);

            MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(m, tp));
        }
    }

}
