/*
 * Sets the player's avatar animation override to the given name, which defaults to death.
 */
using UnityEngine;

public class Trigger_SetPlayerAnimationOverride : MonoBehaviour
{
    public string aniName = "death";
    public void OnTrigger()
    {
        Movement.GetInstance().GetComponent<avatarAnimationMgr>().overrideAnimation = aniName;
    }

}
