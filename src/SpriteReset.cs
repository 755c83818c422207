/*
 * Puts the sprite back to targetSprite whenever the AnimationSystem is not playing. On disable, it
 * starts the default animation again.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteReset : MonoBehaviour 
{
	public Sprite targetSprite;

    private AnimationSystem anisys;
    private string defaultAnim;
	// Use this for initialization
	void Start () 
	{	
		// When no sprite is assigned, the one the renderer starts with becomes the reset target.
		if(!targetSprite)
			targetSprite = GetComponent<SpriteRenderer>().sprite;

        anisys = GetComponent<AnimationSystem>();
        if(anisys)
            defaultAnim = anisys.defaultAnimation;
	}

    void ResetSprite()
    {
        GetComponent<SpriteRenderer>().sprite = targetSprite;
    }
	
    void Update () 
	{
        if (GetComponent<AnimationSystem>().isPlaying == false)
        {
            ResetSprite();
        }
	}

    void OnDisable()
    {
        if (anisys)
        {
            // The animation key was read in Start, so a later change to the system's
            // defaultAnimation is not picked up here.
            anisys.Play(anisys.GetByKey(defaultAnim));
        }
    }
}
