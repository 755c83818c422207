/*
 * SetFrame puts the set frame on this object's sprite renderer, if it has one.
 */
using UnityEngine;

public class Trigger_SetRendererFrame : MonoBehaviour
{
    public Sprite frame;

    public void SetFrame()
    {
        var spr = GetComponent<SpriteRenderer>();
        if (spr)
            spr.sprite = frame;
    }
}
