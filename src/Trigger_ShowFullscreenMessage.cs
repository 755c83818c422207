/*
 * Queues a localized fullscreen message in white and turns on the fullscreen host's background
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trigger_ShowFullscreenMessage : MonoBehaviour
{
    [LocalizationField]
    public string message;
    public bool allowOverride = false;
    
    public void OnTrigger()
    {
        if (MessageMgr.GetInstance())
        {
            MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(LocalizationSys.GetWithKey(message), MessageMgr.MessageType.Fullscreen, Color.white, 5));
            MessageMgr.GetInstance().msgHostFullscreen.GetComponent<Image>().enabled = true;
            // Copies this trigger's override setting onto the host's DisableByMsgTerminate
            // component for this message.
            MessageMgr.GetInstance().msgHostFullscreen.GetComponent<DisableByMsgTerminate>().allowOverride = allowOverride;

        }
    }


}
