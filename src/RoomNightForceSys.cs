/*
 * Keeps RTT_NightMgr active while this object is enabled, reactivating it each frame it reports
 * disabled. It disables it again when this object is disabled.
 */
using UnityEngine;

public class RoomNightForceSys : MonoBehaviour
{
    void Update()
    {
        if (RTT_NightMgr.GetInstance() && !RTT_NightMgr.GetInstance().IsEnabled)
            RTT_NightMgr.GetInstance().Activate();
    }

    void OnEnable()
    {
        if (RTT_NightMgr.GetInstance())
            RTT_NightMgr.GetInstance().Activate();
    }

    void OnDisable()
    {
        if (RTT_NightMgr.GetInstance())
            RTT_NightMgr.GetInstance().Disable();
    }
}
