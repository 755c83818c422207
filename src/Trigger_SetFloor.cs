/*
 * Tells the room binding to change to the named floor.
 */
using UnityEngine;

public class Trigger_SetFloor : MonoBehaviour {

    public string targetFloor;

    public void OnTrigger()
    {
        StaticRoomBinding.GetInstance().ChangeFloor(targetFloor);
    }


}
