using UnityEngine;
using UnityEngine.EventSystems;

public class EvSysMovementKeyNavigation : MonoBehaviour
{
    EventSystem _evSys;
    EventSystem CurEvSys{
        get
        {
            if (!_evSys){
                _evSys = FindObjectOfType<EventSystem>();
            }
            return _evSys;
        }
    }

    float canUseAgain = -1;
    float useDelay = 0.2f;
    /// <summary>
    /// Dead zone of 0.1. X is tested before y, so diagonals resolve horizontally. Negative y gives
    /// Up and positive y gives Down.
    /// </summary>
    MoveDirection GetMovDir(Vector2 v){
        float dz = 0.1f;
        if (v.x < -dz) return MoveDirection.Left;
        if (v.x > dz) return MoveDirection.Right;
        if (v.y < -dz) return MoveDirection.Up;
        if (v.y > dz) return MoveDirection.Down;
        return MoveDirection.None;
    }
    void Update()
    {
    }
}
