/*
 * Animates this Image by swapping to the next sprite in stripes each time more than timePerFrame
 * seconds pass, wrapping after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiLoadingStripes : MonoBehaviour {

    public Sprite[] stripes;
    public float timePerFrame = 0.1f;

    Image img;

    int index = 0;
    float lastChange;

    void Start()
    {
        img = GetComponent<Image>();
    }

    void Update()
    {
        if (!img)
        {
            return;
        }
        // lastChange starts at 0, so the first swap waits timePerFrame.
        if (Time.time > lastChange + timePerFrame)
        {
            lastChange = Time.time;
            index++;
            if (index >= stripes.Length)
            {
                index = 0;
            }
            img.sprite = stripes[index];
        }
    }
}
