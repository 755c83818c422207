/*
 * Types out the Text's starting content. Start clears the Text, then Update waits initialDelay
 * seconds and appends one character every letterDuration.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiTextTyper : MonoBehaviour {

    public float letterDuration = 0.2f;
    public float initialDelay = 2;

    Text textObj;
    string stringToType;
    float timeToNext;

	void Start ()
    {
        textObj = GetComponent<Text>();

        if (!textObj)
        {
            enabled = false;
            return;
        }

        stringToType = textObj.text;
        textObj.text = string.Empty;

        timeToNext = Time.time + initialDelay;
    }

	void Update ()
    {
        if (Time.time >= timeToNext)
        {
            // The next character's index equals the shown length, e.g. after "H" of "Hi" it
            // appends index 1, 'i'; this needs nothing else to change the text.
            if (textObj.text.Length < stringToType.Length)
            {
                textObj.text += stringToType[textObj.text.Length];
                timeToNext = Time.time + letterDuration;
            }
        }
    }
}
