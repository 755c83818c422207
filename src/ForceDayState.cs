/*
 * Every frame, overwrites the day/night manager's current state with the chosen one.
 */
using UnityEngine;

public class ForceDayState : MonoBehaviour {
    public DaynightMgr.DayState state;

    void Update() {
        if (DaynightMgr.GetInstance()) DaynightMgr.GetInstance().currentState = state;
    }
}
