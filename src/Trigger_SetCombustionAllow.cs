/*
 * Finds the first object with the player tag and turns its Combustion component's allowed flag on
 * or off; it does nothing if either is missing.
 */
using UnityEngine;

public class Trigger_SetCombustionAllow : MonoBehaviour {

    public bool setState;
    public string playerTag = "Player";
    public void OnTrigger()
    {
        var pl = GameObject.FindGameObjectWithTag(playerTag);
        if(pl)
        {
            var com = pl.GetComponent<Combustion>();
            if(com)
            {
                com.allowed = setState;
            }
        }
    }
}
