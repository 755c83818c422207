/*
 * Turns keyNameList into display names for the current input bindings and hands them, in the same
 * order, to the uiLocLine on this object as its variables. It does this on Start, when SetVars is
 * called from outside, and once per second in Update.
 */
using UnityEngine;
using Rewired;

public class uiLocLineVariablesFromKeybinds : MonoBehaviour {

    uiLocLine locLine;

    public string[] keyNameList;


    void Start ()
    {
        SetVars();
	}

    /// <summary>
    /// Menu keys return fixed names, keyboard ones when ActiveInputColumn is 0 and gamepad labels
    /// otherwise; any other key is looked up as a button object, giving "Undefined" when none
    /// exists.
    /// </summary>
    string ExtractBindNameFromKey(string key)
    {
        switch (key)
        {
            case "menu_select":
                return InputManager.GetInstance().ActiveInputColumn == 0 ? KeyCode.Space.ToString() : "A";
            case "menu_abort":
                return InputManager.GetInstance().ActiveInputColumn == 0 ? KeyCode.Escape.ToString() : "B";
            case "menu_left":
                return InputManager.GetInstance().ActiveInputColumn == 0 ? KeyCode.LeftArrow.ToString() : "LStick Left";
            case "menu_right":
                return InputManager.GetInstance().ActiveInputColumn == 0 ? KeyCode.RightArrow.ToString() : "LStick Right";
            case "menu_up":
                return InputManager.GetInstance().ActiveInputColumn == 0 ? KeyCode.UpArrow.ToString() : "LStick Up";
            case "menu_down":
                return InputManager.GetInstance().ActiveInputColumn == 0 ? KeyCode.DownArrow.ToString() : "LStick Down";
            case "menu_movement":
                // KeyCode values print as their enum names, giving "LeftArrow, UpArrow,
                // RightArrow, DownArrow".
                return InputManager.GetInstance().ActiveInputColumn == 0 ? KeyCode.LeftArrow + ", " + KeyCode.UpArrow + ", " + KeyCode.RightArrow + ", " + KeyCode.DownArrow : "Left stick";
            case "menu_safe_exit":
                return InputManager.GetInstance().ActiveInputColumn == 0 ? InputManager.GetKeyName(InputManager.GetInstance().GetButtonObject("Move Down"), 0) : "B";
            default:
                CustomButton but = InputManager.GetInstance().GetButtonObject(key);
                if (but != null)
                {
                    return InputManager.GetButtonNameFromObject(but, InputManager.GetInstance().ActiveInputColumn);
                }
                else
                {
                    return "Undefined";
                }
        }
    }

    public void SetVars()
    {
        locLine = GetComponent<uiLocLine>();

        if (locLine)
        {
            // tagValues[i] holds the name for keyNameList[i], so the order of keyNameList decides
            // which value each variable gets.
            string[] tagValues = new string[keyNameList.Length];
            for (int i = 0; i < keyNameList.Length; i++)
            {
                tagValues[i] = ExtractBindNameFromKey(keyNameList[i]);
            }
            locLine.AssignVariables(tagValues);
        }
    }

    float timer = 0;
    float timeBetweenUpdates = 1.0f;

    /// <summary>
    /// timer starts at 0, so the first frame refreshes at once, then every timeBetweenUpdates
    /// seconds, picking up rebinds or a switched input column.
    /// </summary>
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            SetVars();
            timer = timeBetweenUpdates;
        }
    }
}
