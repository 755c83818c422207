/*
 * Implements a left/right option picker: a label cycles through selectionLabels, stepped by the
 * two buttons or by horizontal input while the label is selected. Every step wraps at either end,
 * raises onSelect and then rewrites the label text. The event system and its input module are
 * found lazily, and InitList or SetSelectionIndex replace the list or index from other code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiListSelector : MonoBehaviour {

    public Button left;
    public Button right;

    public Selectable label;

    EventSystem _evSys;
    /// <summary>
    /// Found on first access and cached; returns null when the scene has no EventSystem.
    /// </summary>
    EventSystem evSys
    {
        get
        {
            if (!_evSys)
            {
                _evSys = FindObjectOfType<EventSystem>();
            }
            return _evSys;
        }
    }

    StandaloneInputModule _inpSys;
    /// <summary>
    /// Read from the EventSystem's own object and stays null while no EventSystem is found.
    /// </summary>
    StandaloneInputModule inpSys
    {
        get
        {
            if (!_inpSys && evSys)
            {
                _inpSys = evSys.GetComponent<StandaloneInputModule>();
            }
            return _inpSys;
        }
    }

    public string[] selectionLabels;
    public int selectionIndex;

    Text labelTxt;

    public delegate void SelectionDel();

    public event SelectionDel onSelect;

    void OnDestroy()
    {
        onSelect = null;    //throw exception guard from nested event invocation
    }


    /// <summary>
    /// Wraps from the first entry to the last. onSelect runs after the index changes but before the
    /// label text is updated.
    /// </summary>
    void Internal_SelLeft()
    {
        selectionIndex--;
        if (selectionIndex < 0)
        {
            selectionIndex = selectionLabels.Length - 1;
        }
        if (onSelect != null)
        {
            onSelect();
        }
        labelTxt.text = selectionLabels[selectionIndex];
    }

    void Internal_SelRight()
    {
        selectionIndex++;
        // With three labels, index 2 steps to 0.
        if (selectionIndex >= selectionLabels.Length)
        {
            selectionIndex = 0;
        }
        if (onSelect != null)
        {
            onSelect();
        }
        labelTxt.text = selectionLabels[selectionIndex];
    }

    public void SelectLeft()
    {
        // Moves focus to the label, since Update only reads horizontal input while the label is
        // selected.
        evSys.SetSelectedGameObject(label.gameObject);
        Internal_SelLeft();
    }

    public void SelectRight()
    {
        evSys.SetSelectedGameObject(label.gameObject);
        Internal_SelRight();
    }

    /// <summary>
    /// Passing rundel as false updates the index and label without raising onSelect.
    /// </summary>
    public void SetSelectionIndex(int ind, bool rundel = true)
    {
        selectionIndex = ind;
        if (onSelect != null && rundel)
        {
            onSelect();
        }
        labelTxt.text = selectionLabels[selectionIndex];
    }

    public void InitList(string[] list, int ind)
    {
        try
        {
            selectionLabels = list;
            selectionIndex = ind;

            // Clamping runs before the empty check: an empty list gives -1 here, then 0 below, and
            // the method returns before touching the label.
            if (selectionIndex > selectionLabels.Length - 1)
            {
                selectionIndex = selectionLabels.Length - 1;
                Debug.Log("InitList @" + gameObject + " received too large initial index " + ind + " >= " + list.Length + " so it was capped to fit the length.");
            }

            if (selectionIndex < 0)
            {
                selectionIndex = 0;
            }


            if (selectionLabels.Length == 0)
            {
                Debug.LogWarning("InitList @" + gameObject + " received an empty list.");
                return;
            }


            // labelTxt may still be null if InitList runs before Start.
            if (!labelTxt)
            {
                labelTxt = label.GetComponent<Text>();
            }



            labelTxt.text = selectionLabels[selectionIndex];
        }
        catch (System.IndexOutOfRangeException)
        {
            Debug.LogWarning("InitList @" + gameObject + " had IndexOutOfRangeException! The received array: " + string.Join(", ", list) + " (" + list.Length + ") tried to access with " + ind);
        }
    }

	void Start()
    {
        // Without its buttons and label the component disables itself, which also stops Update.
        if (!left || !right || !label)
        {
            enabled = false;
            return;
        }


        if (selectionLabels.Length == 0)
        {
            // A placeholder entry keeps index 0 valid.
            selectionLabels = new string[]{ "No selectables" };
        }
        if (selectionIndex < 0)
        {
            selectionIndex = 0;
        }
        if (selectionIndex > selectionLabels.Length - 1)
        {
            selectionIndex = selectionLabels.Length - 1;
        }

        labelTxt = label.GetComponent<Text>();
        labelTxt.text = selectionLabels[selectionIndex];
    }

    /// <summary>
    /// Set while horizontal input is held, so one push moves one step until input returns near
    /// zero.
    /// </summary>
    bool axisLock = false;
	void Update () {
        if (!evSys || !inpSys)
        {
            return;
        }

        if (evSys.currentSelectedGameObject == label.gameObject && evSys.sendNavigationEvents)
        {
            // Raw axis and the Move Left/Right buttons add up, so left and right together cancel
            // to 0.
            float axis = Input.GetAxisRaw(inpSys.horizontalAxis);

            if (InputManager.GetInstance().GetButton("Move Left") && !InputManager.GetInstance().IsReservedButton("Move Left"))
            {
                axis -= 1;
            }
            if (InputManager.GetInstance().GetButton("Move Right") && !InputManager.GetInstance().IsReservedButton("Move Right"))
            {
                axis += 1;
            }

            // Any vertical input zeroes the horizontal value, so up/down navigation never changes
            // the selection.
            if (Mathf.Abs(Input.GetAxisRaw(inpSys.verticalAxis)) > 0.1f)
            {
                axis = 0;
            }
            if (InputManager.GetInstance().GetButton("Move Up") && !InputManager.GetInstance().IsReservedButton("Move Up") ||
                InputManager.GetInstance().GetButton("Move Down") && !InputManager.GetInstance().IsReservedButton("Move Down"))
            {
                axis = 0;
            }

            if (!axisLock)
            {
                if (axis < -0.1f)
                {
                    Internal_SelLeft();
                }
                if (axis > 0.1f)
                {
                    Internal_SelRight();
                }
            }



            float unsignedAxis = axis;
            if (unsignedAxis < 0)
            {
                unsignedAxis = -unsignedAxis;
            }

            if (unsignedAxis > 0.1f)
            {
                axisLock = true;
            }
            else
            {
                axisLock = false;
            }
        }
	}
}
