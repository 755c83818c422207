/*
 * Turns the linked bullet spawner's shooting on or off, by default on.
 */
using UnityEngine;

public class Trigger_TerrenceAllowShooting : MonoBehaviour {
    public SpawnBullets target;
    public bool allow = true;
    public void OnTrigger()
    {
        if(target)
        {
            target.allowShooting = allow;
        }
    }
}
