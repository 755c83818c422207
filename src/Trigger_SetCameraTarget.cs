/*
 * Points both the room binding and the follow camera at a chosen transform, or at the player when
 * none is set, then logs the choice.
 */
using UnityEngine;

public class Trigger_SetCameraTarget : MonoBehaviour {

    public Transform camTargetObj;
    public void OnTrigger()
    {
        var tra = camTargetObj;
        if (tra == null)
            tra = Movement.GetInstance().transform;

        StaticRoomBinding.GetInstance().activateByObject = tra;
        CameraFollowing.GetInstance().TargetAccessor = tra;

        Debug.Log("trg: " + tra);
    }


}
