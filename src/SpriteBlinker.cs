/*
 * Makes the sprite blink by toggling its renderer, so it stays visible for onTime seconds and
 * hidden for offTime seconds.
 */
using UnityEngine;

public class SpriteBlinker : MonoBehaviour
{
    public float onTime = 0.5f;
    public float offTime = 0.75f;

    private float timeTillChange = -1;

    private SpriteRenderer _cSprRen;
    private SpriteRenderer CurrentRenderer
    {
        get
        {
            if (!_cSprRen)
                _cSprRen = GetComponent<SpriteRenderer>();

            return _cSprRen;
        }
    }

    private float WaitTimeForCurrentMode
    {
        get
        {
            // Without a renderer the wait is infinite, so no toggle is ever due.
            if(!CurrentRenderer)
                return Mathf.Infinity;

            return CurrentRenderer.enabled ? onTime : offTime;
        }
    }

    void Start()
    {
        timeTillChange = WaitTimeForCurrentMode;
    }


    void Update()
    {
        if (CurrentRenderer)
        {
            timeTillChange -= Time.deltaTime;
            // The next wait follows the state just set: after the sprite turns on, onTime (0.5 s
            // by default) runs before it turns off. Any time left over past zero is dropped.
            if (timeTillChange <= 0)
            {
                CurrentRenderer.enabled = !CurrentRenderer.enabled;
                timeTillChange = WaitTimeForCurrentMode;
            }
        }
    }
}
