/*
 * Each frame, sets the target active according to whether the FMV menu is open; activeWhenDisabled
 * inverts the result.
 */
using UnityEngine;

public class SetActivationFromFMV : MonoBehaviour
{
    public GameObject target;
    public bool activeWhenDisabled = true;

    void Update()
    {
        if (target)
        {
            bool active = MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(MenuStacking.MenuMask.FMV);

            if (activeWhenDisabled)
                active = !active;

            target.SetActive(active);
        }
    }
}
