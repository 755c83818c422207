/*
 * Lets the player view a poster. Triggering it swaps the room's camera target for a temporary one,
 * hides the player sprite and shows cancel areas in place of the touch area. BreakOff undoes all
 * of this. It runs on a second trigger, on save, load or setup activation, or from Update when the
 * player moves, skips or presses Use after a half-second grace period.
 */
using UnityEngine;

public class Trigger_Poster : MonoBehaviour
{
    public Transform temp_cameraTarget;
    /// <summary>
    /// Room binding target saved while viewing; null means there is nothing to restore, so BreakOff
    /// leaves the binding alone.
    /// </summary>
    private Transform oldTarget;
    public GameObject UICancelAreas;
    public GameObject TouchArea;
    bool _isActive;

    void Start()
    {
        if (SavingManager.GetInstance())
        {
            SavingManager.GetInstance().OnLoaded += BreakOff;
            SavingManager.GetInstance().OnSaved += BreakOff;
        }

        if (SetupManager.GetInstance())
            SetupManager.GetInstance().OnSetupActivated += BreakOff;

    }

    public bool isActive
    {
        set	{
			_isActive = value;
			if (value) {
				UICancelAreas.SetActive(true);
				this.TouchArea.SetActive(false);
			} else {
				UICancelAreas.SetActive(false);
				this.TouchArea.SetActive(true);
			}
		}
        get { return _isActive; }
    }

    public void OnTrigger()
    {
        if(MenuStacking.GetInstance().IsMenuOpen(null))
            return;

        if (isActive)
        {
            BreakOff();
            return;
        }
        // Recorded so Update waits 0.5 s before it may end the view, so movement or a Use press in
        // the first half second does not close it at once.
        startTime = Time.time;
        isActive = true;

        if (StaticRoomBinding.GetInstance())
        {
            // The old target is captured before it is replaced, so BreakOff can put it back.
            oldTarget = StaticRoomBinding.GetInstance().activateByObject;
            StaticRoomBinding.GetInstance().activateByObject = temp_cameraTarget;
        }

        if (Movement.GetInstance())
        {
            AnimationSystem aniSys = Movement.GetInstance().GetComponentInChildren<AnimationSystem>();
            if (aniSys)
            {
                SpriteRenderer spr = aniSys.GetComponent<SpriteRenderer>();
                if (spr)
                    spr.enabled = false;
            }
        }
    }

    public void BreakOff()
    {
        isActive = false;
        if (StaticRoomBinding.GetInstance() && oldTarget != null)
        {
            StaticRoomBinding.GetInstance().activateByObject = oldTarget;
            oldTarget = null;
        }

        if (Movement.GetInstance())
        {
            AnimationSystem aniSys = Movement.GetInstance().GetComponentInChildren<AnimationSystem>();
            if (aniSys)
            {
                SpriteRenderer spr = aniSys.GetComponent<SpriteRenderer>();
                if (spr)
                    spr.enabled = true;
            }
        }
    }

    float startTime;
    void Update()
    {
        // While a menu is open, nothing in Update can end the view, not even movement.
        if(MenuStacking.GetInstance().IsMenuOpen(null))
            return;

        if (isActive && Time.time > startTime + 0.5f)
        {
            if (Movement.GetInstance())
            {
                // Example: a movement vector of (0.05, 0.05) has a magnitude of about 0.07 and is
                // ignored, while (0.1, 0.1) at about 0.14 ends the view.
                if (Movement.GetInstance().movVec.magnitude > 0.1f)
                    BreakOff();
            }

            if (InputManager.GetInstance().GetSkipKeyDown())
                BreakOff();

            if (InputManager.GetInstance().GetButtonDown("Use"))
                BreakOff();

            }
    }
}
