/*
 * Scrolls the credits panel upward in fixed steps and loads returnLevel when the player skips or
 * the exit element passes its comparison marker. Every tickSpeed seconds the panel moves
 * scrollSpeed units, with a different wait while any key or stick axis is held. GetScrollPos
 * exposes the exit element's remaining distance below the marker, which CreditsBgMgr reads for its
 * background changes. Both skipping and reaching the end log an analytics event when sending is
 * allowed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// @cond EXCLUDE

public class CreditsMgr : MonoBehaviour
{
    public RectTransform contentPanel;
    public RectTransform exitElement;
    public RectTransform masterCanvas;

    public RectTransform exitCompare;
    public string returnLevel = "";

    float startTime;
    public float scrollSpeed = 50f;
    public float fastMod = 1.5f;
    public float tickSpeed = 0.1f;
    void Start ()
    {
        startTime = Time.time;
        timer = tickSpeed;
	}

    void TickScroll()
    {
        if (contentPanel)
        {
            // Moves by scrollSpeed units per tick, not per second, so the visible speed depends on
            // both scrollSpeed and tickSpeed.
            contentPanel.Translate(new Vector3(0, scrollSpeed, 0));
        }
    }
    bool touchSkip;
    public void Skip()
    {
        touchSkip = true;
    }
    
    public float GetScrollPos()
    {
        if(exitElement && exitCompare)
        {
            // Positive while the exit element is still below the marker; -1 when either reference
            // is missing.
            return -(exitElement.position - exitCompare.position).y;
        }
        return -1f;
    }
    float timer;
    void Update ()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = tickSpeed;

            string[] heldButtons = new string[]
            {
            "L Horizontal",
            "L Vertical",
            "R Horizontal",
            "R Vertical",
            "D Pad X",
            "D Pad Y"
            };

            bool axisHeld = false;
            for (int c = 0; c < heldButtons.Length; c++)
            {
                if (Mathf.Abs(Input.GetAxis(heldButtons[c])) > 0.5f)
                {
                    axisHeld = true;
                    break;
                }

            }

            if (Input.anyKey || axisHeld == true)
            {
                // Held input sets the next wait to tickSpeed / fastMod. A value above 1 speeds the
                // scroll up, and one below 1 slows it.
                timer = tickSpeed / fastMod;
            }

            TickScroll();
        }

        // The flag set by Skip is consumed here on the next frame.
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0) || touchSkip || Input.GetKeyDown(KeyCode.Escape))
        {
            touchSkip = false;
            if (GoogleAnalyticsMgr.GetInstance() && GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
            {
                UniversalAnalytics.LogEvent("credits", "credits_skipped", 0);
            }
            SceneManager.LoadScene(returnLevel);
        }

        if (exitElement && exitCompare)
        {
            // Ending is not checked during the first second after Start, so a panel that begins
            // past the marker is still shown briefly.
            if (Time.time > startTime + 1f)
            {
                float posy = (exitElement.position - exitCompare.position).y;
                if (posy > 0)
                {
                    if (GoogleAnalyticsMgr.GetInstance() && GoogleAnalyticsMgr.GetInstance().AllowSendingAnalytics())
                    {
                        UniversalAnalytics.LogEvent("credits", "credits_ended", 0);
                    }
                    SceneManager.LoadScene(returnLevel);
                }
            }
        }
    }
}
// @endcond
