/*
 * Shows main-menu messages through the TimedDisable component on the same object. Arm shows only
 * the full title and arms it with 1, marked to close on skip. ArmPrompt shows the shorter title
 * with two buttons, remembers the focused object and rewires each button to play the UI sound, run
 * its callback and then close. CloseMessage disables the message and returns focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiTriggerMainMenuMessage : MonoBehaviour
{

    public Text title_full;

    public Text title_crop;
    public Button btn1;
    public Button btn2;

    GameObject _prevFocus;

    void PrimeFull()
    {
        title_full.gameObject.SetActive(true);
        title_crop.gameObject.SetActive(false);

        btn1.gameObject.SetActive(false);
        btn2.gameObject.SetActive(false);

        GetComponent<TimedDisable>().disableOnSkip = true;
    }

    void PrimeCrop()
    {
        title_full.gameObject.SetActive(false);
        title_crop.gameObject.SetActive(true);

        btn1.gameObject.SetActive(true);
        btn2.gameObject.SetActive(true);

        GetComponent<TimedDisable>().disableOnSkip = false;
    }

    public void Arm(string message)
    {
        PrimeFull();
        GetComponent<TimedDisable>().Arm(1);
        title_full.text = message;
    }

    public void ArmPrompt(string message, 
        string btn1txt, string btn2txt, 
        UnityEngine.Events.UnityAction cb1, 
        UnityEngine.Events.UnityAction cb2)
    {
        // Read before btn1.Select below changes the selection.
        _prevFocus = FindObjectOfType<EventSystem>().currentSelectedGameObject;

        PrimeCrop();
        GetComponent<TimedDisable>().Enable();

        title_crop.text = message;

        btn1.GetComponent<Text>().text = btn1txt;
        btn2.GetComponent<Text>().text = btn2txt;

        // RemoveAllListeners drops runtime listeners, including the sound listener from
        // AssignToButtons, so it is added again next; this keeps repeated prompts from stacking
        // listeners.
        btn1.onClick.RemoveAllListeners();
        if (uiSoundSys.GetInstance())
        {
            uiSoundSys.GetInstance().AssignToSingleButton(btn1);
        }
        if (cb1 != null)
        {
            btn1.onClick.AddListener(cb1);
        }
        // Listeners run in the order added, so the callback runs before the message closes.
        btn1.onClick.AddListener(() => { CloseMessage(); });

        btn2.onClick.RemoveAllListeners();
        if (uiSoundSys.GetInstance())
        {
            uiSoundSys.GetInstance().AssignToSingleButton(btn2);
        }
        if (cb2 != null)
        {
            btn2.onClick.AddListener(cb2);
        }
        btn2.onClick.AddListener(() => { CloseMessage(); });

        btn1.Select();
    }

    public void CloseMessage()
    {
        GetComponent<TimedDisable>().Disable();

        if (_prevFocus != null)
        {
            FindObjectOfType<EventSystem>().SetSelectedGameObject(_prevFocus);
            // Cleared so a later CloseMessage, e.g. after Arm, doesn't move focus to an old
            // object.
            _prevFocus = null;
        }
    }

}
