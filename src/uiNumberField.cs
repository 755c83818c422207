/*
 * Makes an InputField act as a number stepper: while it is selected, left or right input adds or
 * subtracts changeAmount, repeating every freezeDuration while held. Change and GetValue let other
 * code set, offset or read the parsed value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiNumberField : MonoBehaviour {

    InputField inp;

    EventSystem evSys;
    StandaloneInputModule inpSys;
    float timeToAllow;
    float freezeDuration = 0.1f;

    public float changeAmount = 0.1f;

    void Start()
    {
        inp = GetComponent<InputField>();
        evSys = FindObjectOfType<EventSystem>();
        if (evSys)
        {
            inpSys = evSys.GetComponent<StandaloneInputModule>();
        }
        // Missing any of these disables the component so Update never runs without them.
        if (!evSys || !inpSys || !inp)
        {
            enabled = false;
        }
    }

    public void Change(float offset, bool absolute = false)
    {
        if (absolute)
        {
            inp.text = offset.ToString();
            return;
        }
        float value = 0.0f;
        // Unparsable text counts as 0, so "abc" plus 0.1 becomes "0.1".
        float.TryParse(inp.text, out value);
        inp.text = (value + offset).ToString();
    }

    public float GetValue()
    {
        float value = 0.0f;
        float.TryParse(inp.text, out value);
        return value;
    }

    void Update()
    {
        timeToAllow -= Time.deltaTime;

        if (evSys.currentSelectedGameObject == gameObject)
        {
            float axis = Input.GetAxisRaw(inpSys.horizontalAxis);
            if (Mathf.Abs(Input.GetAxisRaw(inpSys.verticalAxis)) > 0.1f)
            {
                axis = 0;
            }

            // Releasing the axis clears the delay, so the next press steps at once; held input
            // steps again every 0.1 s.
            if (axis > -0.1f && axis < 0.1f)
            {
                timeToAllow = 0;
            }

            if (timeToAllow <= 0)
            {
                if (axis < -0.1f)
                {
                    Change(-changeAmount);
                    timeToAllow = freezeDuration;
                }
                if (axis > 0.1f)
                {
                    Change(changeAmount);
                    timeToAllow = freezeDuration;
                }
            }


        }
    }
}
