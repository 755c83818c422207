/*
 * One button in the profile list. InitData stores its profile index and whether that profile
 * exists, shows its name and hooks the click to Activate. Activate saves the index as
 * currentProfile, leaves only this item's toggle on, and puts the name into the profile text. It
 * then asks for a name for a new profile, or moves focus on for an existing one.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiProfileItem : MonoBehaviour {

    private int profileIndex = 0;
    public Text label;
    public Toggle toggle;

    void Activate()
    {
        PlayerPrefs.SetInt("currentProfile", profileIndex);
        MenuMgr mgr = FindObjectOfType<MenuMgr>();

        for (int i = 0; i < mgr.uiProfilesContainer.childCount; i++)
        {
            uiProfileItem itm = mgr.uiProfilesContainer.GetChild(i).GetComponent<uiProfileItem>();
            if (itm)
            {
                // Children without a uiProfileItem are skipped; every other item's toggle is
                // turned off.
                itm.toggle.isOn = itm == this;
            }
        }

        mgr.uiProfileText.GetComponent<uiLocLine>().AssignVariables(new string[] { label.text });

        if (!profileExists)
        {
            mgr.cb_ProfileNamePrompt();
        }
        else
        {
            // For an existing profile, focus moves to the cancel button if it is shown; otherwise
            // the menu is opened.
            GameObject cancelObj = mgr.uiProfilesCancel.gameObject;

            if (cancelObj.activeSelf)
            {
                FindObjectOfType<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(cancelObj);
            }
            else
            {
                mgr.OpenMenu();
            }
        }
    }

    private bool profileExists = false;

    public void InitData(int prof, bool exists)
    {
        profileIndex = prof;
        profileExists = exists;

        label.text = FindObjectOfType<MenuMgr>().profData.GetProfileName(prof);
        // On only for the saved current profile (default 0), and only if that profile exists.
        toggle.isOn = prof == PlayerPrefs.GetInt("currentProfile", 0) && exists;

        // Each InitData call adds one more click listener.
        GetComponent<Button>().onClick.AddListener(() => { Activate(); });
    }

}
