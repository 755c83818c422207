/*
 * Keeps a flashlight beam on the player. There are two light objects, one for night and one for
 * day, and only the one that fits the current time of day is switched on or off. Day is true when
 * no night manager exists or when night mode is off. Each frame Update swaps an active light to
 * the other variant when day and night change. It also forces the light off during FMV menus,
 * ignores input while any menu is open, and turns the light off whenever the charged flashlight
 * item is not in the inventory. Both lights are rotated to face the movement direction.
 */
using UnityEngine;
using Rewired;

public class Flashlight_Controller : MonoBehaviour
{
	public GameObject flashlightObj;
	public GameObject flashlightDayObj;

    /// <summary>
    /// If there is no night manager in the scene, this counts as day.
    /// </summary>
    bool IsDay()
    {
        if (RTT_NightMgr.GetInstance())
        {
            return !RTT_NightMgr.GetInstance().IsEnabled;
        }
        return true;
    }

    /// <summary>
    /// Flips only the variant for the current time of day. The sound plays on every call, including
    /// forced switch-offs from Update.
    /// </summary>
    public void ToggleLight()
    {
        if (IsDay() == false)
        {
            flashlightObj.SetActive(!flashlightObj.activeInHierarchy);
        }
        else
        {
            flashlightDayObj.SetActive(!flashlightDayObj.activeInHierarchy);
        }

		if (AudioMgr.GetInstance())
		{
			AudioMgr.GetInstance().PlaySound("flashlight");
		}
    }

    /// <summary>
    /// Reports the state of the current variant only, so a lit variant for the other time of day
    /// reads as off.
    /// </summary>
    public bool IsLightOn()
    {
        if (IsDay() == false)
        {
            return flashlightObj.activeInHierarchy;
        }
        else
        {
            return flashlightDayObj.activeInHierarchy;
        }
    }
	
	void Update()
	{
        // swap out the lights
        if (IsDay() == true)
        {
            // When day and night change with the light on, the lit object is handed over to the
            // other variant so the light stays on.
            if (flashlightObj.activeInHierarchy == true)
            {
                flashlightObj.SetActive(false);
                flashlightDayObj.SetActive(true);
            }
        }
        if (IsDay() == false)
        {
            if (flashlightDayObj.activeInHierarchy == true)
            {
                flashlightDayObj.SetActive(false);
                flashlightObj.SetActive(true);
            }
        }

        // This runs before the menu-open early return below, so the light is still switched off
        // while an FMV menu is open.
        if (MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV))
        {
            if(IsLightOn())
            {
                ToggleLight();
            }
        }

        if (MenuStacking.GetInstance().IsMenuOpen())
        {
            return;
        }

        if ((InputManager.GetInstance()) && (InputManager.GetInstance().GetButtonDown("Use Flashlight")) && (!MenuStacking.GetInstance().IsMenuOpen()) && (Inventory.GetInstance().HasItem(typeof(inv_item_ChargedFlashlight))))
        {
            ToggleLight();
        }

        // if the flashlight is on and isn't in the inventory, turn it off
        if (IsLightOn() && !Inventory.GetInstance().HasItem(typeof(inv_item_ChargedFlashlight)))
        {
            ToggleLight();
        }

        if (Movement.GetInstance())
		{
			if (Movement.GetInstance().movVec.magnitude > 0.1f)
			{
				// Atan2(y, x) in degrees gives the rotation around Z. For example, movVec (0, 1)
				// gives 90° and (-1, 0) gives 180°. The 0.1 threshold keeps the last heading when
				// the player stops; without it the angle would snap to Atan2(0, 0) = 0. Both
				// objects are rotated, so the inactive one already points the right way when it is
				// swapped in.
				flashlightObj.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(Movement.GetInstance().movVec.y, Movement.GetInstance().movVec.x) * Mathf.Rad2Deg, new Vector3(0f,0f,1f));
                flashlightDayObj.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(Movement.GetInstance().movVec.y, Movement.GetInstance().movVec.x) * Mathf.Rad2Deg, new Vector3(0f, 0f, 1f));
            }
        }
	}
}
