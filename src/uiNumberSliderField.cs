/*
 * A selectable number field that the player changes with horizontal input. While it is selected,
 * Update reads the input module's horizontal axis plus the Move Left and Move Right buttons, and
 * steps the value by step. Set and Alter both clamp to min..max when minmax is on, round to
 * allowedDecimals, write the text and raise onValueChanged. Each change also blocks further steps
 * for one input-action interval, so holding a direction repeats at the module's rate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiNumberSliderField : Selectable
{
    public float value;
    public delegate void StatusChange();
    public event StatusChange onValueChanged;

    public Text valueRepresentationField;
    public float step = 0.5f;
    public bool minmax = true;
    public float min = -1;
    public float max = 1;
    public int allowedDecimals = 2;

    /// <summary>
    /// Earliest Time.time at which Update may step again.
    /// </summary>
    private float timeToAllow;

    private StandaloneInputModule _inpMod;
    private StandaloneInputModule inpMod
    {
        get
        {
            // Cached lookup; FindObjectOfType is repeated on each access while none has been
            // found.
            if (_inpMod)
            { return _inpMod; }
            _inpMod = FindObjectOfType<StandaloneInputModule>();
            return _inpMod;
        }
    }

    private EventSystem _evSys;
    private EventSystem evSys
    {
        get
        {
            if (_evSys)
            { return _evSys; }
            _evSys = FindObjectOfType<EventSystem>();
            return _evSys;
        }
    }

    void Start()
    {
        // Explicit or automatic navigation is switched to horizontal mode; any other mode is kept.
        if (navigation.mode == Navigation.Mode.Explicit || navigation.mode == Navigation.Mode.Automatic)
        {
            Navigation tempNav = navigation;
            tempNav.mode = Navigation.Mode.Horizontal;
            navigation = tempNav;
        }
    }

    public void Set(float val)
    {
        value = val;

        if (minmax)
        {
            value = Mathf.Clamp(value, min, max);
        }

        // Rounds to allowedDecimals decimals. With 2, 0.123 * 100 = 12.3, which rounds to 12 and
        // gives 0.12.
        value = (Mathf.Round(value * Mathf.Pow(10, allowedDecimals))) / Mathf.Pow(10, allowedDecimals);
        valueRepresentationField.text = value + "";

        if (inpMod)
        { timeToAllow = Time.time + (1 / inpMod.inputActionsPerSecond); }

        if (onValueChanged != null)
        {
            onValueChanged();
        }
    }

    public void Alter(float offset)
    {
        value += offset;

        if (minmax)
        {
            value = Mathf.Clamp(value, min, max);
        }

        // With min -1, max 1 and step 0.5, stepping right from 0.8 gives 1.3, which is clamped to
        // 1.
        value = (Mathf.Round(value * Mathf.Pow(10, allowedDecimals))) / Mathf.Pow(10, allowedDecimals);
        valueRepresentationField.text = value + "";

        if (inpMod)
        { timeToAllow = Time.time + (1 / inpMod.inputActionsPerSecond); }

        if (onValueChanged != null)
        {
            onValueChanged();
        }
    }

    void Update()
    {
        if (!inpMod)
        { return; }
        if (!Application.isPlaying)
        { return; }
        if (Time.time < timeToAllow)
        { return; }
        if (!evSys)
        { return; }
        if (evSys.currentSelectedGameObject != gameObject)
        { return; }
        if (!evSys.sendNavigationEvents)
        { return; }

        float axis = Input.GetAxisRaw(inpMod.horizontalAxis);

        // Buttons add to the stick value, so stick and Move Left together give about -2; only
        // crossing ±0.5 matters below. Reserved buttons are ignored.
        if (InputManager.GetInstance().GetButton("Move Left") && !InputManager.GetInstance().IsReservedButton("Move Left"))
        {
            axis -= 1;
        }
        if (InputManager.GetInstance().GetButton("Move Right") && !InputManager.GetInstance().IsReservedButton("Move Right"))
        {
            axis += 1;
        }

        // At most one Alter runs per allowed frame, since axis can't be both below -0.5 and above
        // 0.5.
        if (axis < -0.5f)
        { Alter(-step); }
        if (axis > 0.5f)
        { Alter(step); }
    }
}
