/*
 * Each frame, shows or hides this object's renderer depending on whether it is day or night.
 */
using UnityEngine;

public class RendererDisableDayNight : MonoBehaviour
{
    public bool allowNight = true, allowDay;

    private bool IsNight
    {
        get { return DaynightMgr.GetInstance() && DaynightMgr.GetInstance().currentState == DaynightMgr.DayState.Night; }
    }

    private Renderer rend;
    // Use this for initialization
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!rend)
            return;

        // With the defaults (allowNight true, allowDay false), the renderer is visible only at
        // night. Without a DaynightMgr, IsNight is false, so it counts as day.
        rend.enabled = (allowDay && !IsNight) || (allowNight && IsNight);
    }
}
