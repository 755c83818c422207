/*
 * Turns the player's avatar animation to face the given direction vector.
 */
using UnityEngine;

public class Trigger_SetPlayerOrientation : MonoBehaviour
{
    public Vector2 dir;

    public void OnTrigger()
    {
        Movement.GetInstance().GetComponent<avatarAnimationMgr>().AnimateMovement(dir);
    }


}
