/*
 * Each frame at night, or on every frame when noNightCheck is set, the flashlight sprite's alpha
 * is set to currentNightDensity. When this component is disabled under the same condition, the
 * alpha goes back to 1. The flashlight controller is looked up once in Start; if none exists,
 * nothing is changed.
 */
using UnityEngine;

public class NightFaderSys : MonoBehaviour
{
    /// <summary>
    /// Alpha written to the flashlight sprite; for example, 0.5 makes it half transparent.
    /// </summary>
    public float currentNightDensity = 0.5f;
    public bool noNightCheck = false;
    Flashlight_Controller flcon;

    // Use this for initialization
    void Start()
    {
        flcon = FindObjectOfType<Flashlight_Controller>();
    }

    public void DisableEffect()
    {
        if(DaynightMgr.GetInstance())
        {
            if(DaynightMgr.GetInstance().currentState == DaynightMgr.DayState.Night || noNightCheck)
            {
                if(flcon)
                {
                    SpriteRenderer sr = flcon.flashlightObj.GetComponent<SpriteRenderer>();

                    if(sr)
                    {
                        Color fixColor = sr.color;
                        fixColor.a = 1;
                        sr.color = fixColor;
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        DisableEffect();
    }

    // Update is called once per frame
    void Update()
    {
        if(DaynightMgr.GetInstance())
        {
            if(DaynightMgr.GetInstance().currentState == DaynightMgr.DayState.Night || noNightCheck)
            {
                if(flcon)
                {
                    // Color is a struct, so the copy is changed and then written back to the
                    // renderer.
                    Color flColor = flcon.flashlightObj.GetComponent<SpriteRenderer>().color;

                    flColor.a = currentNightDensity;

                    flcon.flashlightObj.GetComponent<SpriteRenderer>().color = flColor;
                }

            }
        }
    }
}
