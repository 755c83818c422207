/*
 * Caps the death timer of every active cloud area at 2; clouds already closer to ending keep their
 * smaller value.
 */
using UnityEngine;

public class Trigger_RemoveClouds : MonoBehaviour
{
    public void OnTrigger()
    {
        CloudArea[] clouds = GameObject.FindObjectsOfType<CloudArea>();
        for (int i = 0; i < clouds.Length; i++)
        {
            clouds[i].deathtimer = Mathf.Min(clouds[i].deathtimer, 2f);
        }
    }
}
