using UnityEngine;

/// <summary>
/// Shortens each cloud's remaining lifetime to at most 2 seconds, leaving shorter timers as they
/// are.
/// </summary>
public class Trigger_RemoveClouds : MonoBehaviour
{
    public void OnTrigger()
    {
        CloudArea[] fumes = GameObject.FindObjectsOfType<CloudArea>();
        for (int i = 0; i < fumes.Length; i++)
        {
            fumes[i].deathtimer = Mathf.Min(fumes[i].deathtimer, 2f);
        }
    }
}
