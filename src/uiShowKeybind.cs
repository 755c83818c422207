/*
 * Shows on this Text the name of the key or button bound to the action in keybind, for the active
 * input column, checked about once a second. The text is written only when the name changed and
 * the button object exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiShowKeybind : MonoBehaviour {

    public string keybind = string.Empty;
    private Text txtCom;

    /// <summary>
    /// timer starts at 0, so the first Update already fetches the name.
    /// </summary>
    private float timeBetweenUpdates = 1; // 1hz charge
    private float timer;
    private string oldCode;
    void GetKeybind()
    {
        if (!InputManager.GetInstance())
        {
            return;
        }

        CustomButton cb = InputManager.GetInstance().GetButtonObject(keybind);

        string buttonName = InputManager.GetButtonNameFromObject(cb, InputManager.GetInstance().ActiveInputColumn); 

        // oldCode is also updated when no button object is found, so the same name isn't processed
        // again.
        if (oldCode == buttonName)
        {
            return;
        }

        oldCode = buttonName;

        if (cb != null)
        {
            if (!txtCom)
            {
                txtCom = GetComponent<Text>();
            }
            txtCom.text = buttonName;
        }
    }
    
	void Update ()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            GetKeybind();
            timer = timeBetweenUpdates;
        }
    }
}
