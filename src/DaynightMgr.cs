/*
 * Switches the night lightmapping between active and disabled according to a day state, and keeps
 * a single instance. Update reapplies the state whenever currentState differs from lastState, so
 * setting currentState directly, for example in the inspector, also takes effect.
 */
using UnityEngine;

// @cond EXCLUDE

public class DaynightMgr : MonoBehaviour
{
    public enum DayState { None, Day, Night };
    public RTT_NightMgr nightLightmappingMgr;

    static DaynightMgr instance;
    void Awake()
    {
        if (instance != null)
        {
            // A second manager removes only its own component, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
    }

    public void ChooseDay(string name)
    {
        // Any name containing 5_night, 10 or Setup001 selects night, so names such as Level_10 or
        // Level_110 count as night too.
        if (name.Contains("5_night") || name.Contains("10") || name.Contains("Setup001"))
        {
            SetDayState(DayState.Night);
        }
        else
        {
            SetDayState(DayState.Day);
        }
    }

    public static DaynightMgr GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<DaynightMgr>();
        }
        return instance;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SetDayState(DayState stat)
    {
        currentState = stat;
        switch (stat)
        {
            case DayState.None:
            case DayState.Day:
                nightLightmappingMgr.Disable();
                break;
            case DayState.Night:
                
                nightLightmappingMgr.Activate();
                break;
        }
    }
    public DayState currentState;

    public DayState lastState;
    void Update()
    {
        if (currentState != lastState)
        {
            SetDayState(currentState);
            lastState = currentState;
        }
    }
}
// @endcond
