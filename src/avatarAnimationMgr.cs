/*
 * Drives the player's sprite animation from the Movement singleton's movement vector, picking
 * tricycle or walking clips by direction, unless an override animation is set. While
 * overrideAnimation is non-empty, Update plays that clip by key each frame and skips movement.
 * TriggerLevelup sets a one-shot override that ends when the clip stops playing, after which the
 * avatar faces down. Loading a save clears any override.
 */
using UnityEngine;

public class avatarAnimationMgr : MonoBehaviour
{
    private Animator anim;
    private AnimationSystem asys;
    public string overrideAnimation;

    /// <summary>
    /// Marks the current override as one-shot; an override set directly on overrideAnimation stays
    /// until it is cleared.
    /// </summary>
    private bool endOverrideAfterAnimationEnd = false;

    // Use this for initialization
    void Start ()
    {
        anim = GetComponentInChildren<Animator>();
        asys = GetComponentInChildren<AnimationSystem>();

        //Regardless of local gameplay state...always stop overriding.
        asys.AllowDuringGameover = true;

        if (SavingManager.GetInstance())
        {
            SavingManager.GetInstance().OnLoaded += () => 
            {
                overrideAnimation = string.Empty;
            };
        }
    }

    public void AnimateMovement(Vector2 movOffset)
    {
        if (asys)
        {
            // Tricycle clips replace the walking clips while the player rides it.
            if (Movement.GetInstance().isUsingTricycle)
            {
                asys.Play(asys.GetByDirectionVector(movOffset, string.Empty, "tricycle_left", "tricycle_up", "tricycle_right", "tricycle_down"), 0);
            }
            else
            {
                asys.Play(asys.GetByDirectionVector(movOffset, string.Empty, "left", "up", "right", "down"), 0);
            }
        }
    }

    public void TriggerLevelup()
    {
        endOverrideAfterAnimationEnd = true;
        overrideAnimation = "levelup";
    }

    // Update is called once per frame
    void Update ()
    {
        if (overrideAnimation != string.Empty)
        {
            asys.Play(asys.GetByKey(overrideAnimation), 0);
            // Once the one-shot clip has stopped, the override is cleared and a down-facing clip
            // is requested.
            if (!asys.isPlaying && endOverrideAfterAnimationEnd)
            {
                endOverrideAfterAnimationEnd = false;
                overrideAnimation = string.Empty;
                AnimateMovement(new Vector2(0,-1));
            }
            return;
        }

        if (!Movement.GetInstance())
        {
            return;
        }

        if (anim)
        {
            // The animator floats and the direction clip both come from movVec, so both follow the
            // same input.
            anim.SetFloat("xspeed", Movement.GetInstance().movVec.x);
            anim.SetFloat("yspeed", Movement.GetInstance().movVec.y);
        }

        AnimateMovement(new Vector2(Movement.GetInstance().movVec.x, Movement.GetInstance().movVec.y));
    }
}
