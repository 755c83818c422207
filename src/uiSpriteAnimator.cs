/*
 * Plays frames on this object's Image, advancing one every speed seconds. With loop on it wraps to
 * frame 0 and adds end_pause after the last frame. Without loop it stays on the last frame, and
 * with destroyAfterEnd it destroys the object once that frame's interval has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiSpriteAnimator : MonoBehaviour {

    public Sprite[] frames;
    private int curFrame = 0;

    public float speed = 0.1f;

    public bool loop = false;
    public bool destroyAfterEnd = false;

    public float end_pause = 0;

    Image img;
    float nextTime;

    void Start()
    {
        img = GetComponent<Image>();
    }

	void Update ()
    {
        if (destroyAfterEnd)
        {
            if (Time.time > nextTime)
            {
                // E.g. 3 frames at 0.1 s show at t, t+0.1 and t+0.2, and the object goes after
                // t+0.3. Looping resets curFrame, so only an empty frames array reaches this with
                // loop on.
                if (curFrame >= frames.Length)
                {
                    Destroy(gameObject);
                    return;
                }
            }
        }

        if (img)
        {
            if (Time.time > nextTime)
            {
                if (curFrame < frames.Length)
                {
                    img.sprite = frames[curFrame];
                    curFrame++;

                    if (loop)
                    {
                        if (curFrame >= frames.Length)
                        {
                            curFrame = 0;
                            // E.g. speed 0.1 and end_pause 0.5 keep the last frame up for 0.6 s.
                            nextTime = Time.time + speed + end_pause;
                        }
                        else
                        {
                            nextTime = Time.time + speed;
                        }
                    }
                    else
                    {
                        nextTime = Time.time + speed;
                    }
                }
            }
        }

    }
}
