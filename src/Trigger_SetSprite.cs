/*
 * Replaces the target renderer's sprite, but only when both the renderer and the sprite are set.
 */
using UnityEngine;

public class Trigger_SetSprite : MonoBehaviour
{
    public SpriteRenderer target;
    public Sprite spr;

    public void OnTrigger()
    {
        if (target&&spr)
            target.sprite = spr;
    }

}
