/*
 * Moves the UI selection with the game's movement bindings. Update builds a direction from the
 * held buttons and sends it as a move event to the currently selected object. It then waits 0.2 s
 * of unscaled time before taking the next step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EvSysMovementKeyNavigation : MonoBehaviour
{
    EventSystem _evSys;
    EventSystem CurEvSys{
        get
        {
            // Found once and cached, then searched again if the cached one is destroyed.
            if (!_evSys){
                _evSys = FindObjectOfType<EventSystem>();
            }
            return _evSys;
        }
    }

    float canUseAgain = -1;
    float useDelay = 0.2f;
    MoveDirection GetMovDir(Vector2 v){
        float dz = 0.1f;
        // Horizontal input wins on diagonals; a negative y means up because Move Up subtracts from
        // it.
        if (v.x < -dz) return MoveDirection.Left;
        if (v.x > dz) return MoveDirection.Right;
        if (v.y < -dz) return MoveDirection.Up;
        if (v.y > dz) return MoveDirection.Down;
        return MoveDirection.None;
    }
    // Movement bindings step the selection once per useDelay; reserved ones are the input module's.
    void Update()
    {
        InputManager im = InputManager.GetInstance();
        if (!CurEvSys || !CurEvSys.currentSelectedGameObject || !im || Time.unscaledTime < canUseAgain) return;
        Vector2 v = Vector2.zero;
        if (im.GetButton("Move Left") && !im.IsReservedButton("Move Left")) v.x -= 1;
        if (im.GetButton("Move Right") && !im.IsReservedButton("Move Right")) v.x += 1;
        if (im.GetButton("Move Up") && !im.IsReservedButton("Move Up")) v.y -= 1;
        if (im.GetButton("Move Down") && !im.IsReservedButton("Move Down")) v.y += 1;
        MoveDirection dir = GetMovDir(v);
        if (dir == MoveDirection.None) return;
        ExecuteEvents.Execute(CurEvSys.currentSelectedGameObject, new AxisEventData(CurEvSys) { moveDir = dir, moveVector = v }, ExecuteEvents.moveHandler);
        // Unscaled time keeps repeats working while the game's time scale is zero.
        canUseAgain = Time.unscaledTime + useDelay;
    }
}
