/*
 * Spawns a hovering text object from a prefab under a UI parent each time this object is enabled,
 * points its tracking component at this transform, and fills its text from a localized line. The
 * text is regenerated whenever the menu manager applies input settings, and the spawned object is
 * destroyed on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiHoveringWorldText : MonoBehaviour {

    GameObject ui_hook;
    public GameObject uiHoverTextPref;
    public GameObject uiParent;

    Text txt;

    [LocalizationField]
    public string text = "<Text here>";

    void Start()
    {
        if (MenuMgr.GetInstance())
        {
            MenuMgr.GetInstance().OnApplyInputSettings += RefreshLine;
        }
    }

    void RefreshLine()
    {
        // txt exists only after OnEnable has spawned the hook, so an input-settings event before
        // then does nothing.
        if (txt)
        {
            uiLocLine locLine = GetComponent<uiLocLine>();
            uiLocLineVariablesFromKeybinds varScript = GetComponent<uiLocLineVariablesFromKeybinds>();

            if (varScript)
            {
                // Keybind variables are refreshed before the line is generated so it shows current
                // bindings.
                varScript.SetVars();
            }

            if (locLine)
            {
                txt.text = locLine.GenerateLine();
            }
            else
            {
                txt.text = LocalizationSys.GetWithKey(text, null);
            }
        }
    }
	
    void OnEnable()
    {
        if (ui_hook)
        {
            Destroy(ui_hook);
        }
        ui_hook = Instantiate(uiHoverTextPref, Vector3.zero, Quaternion.identity);
        HUDtrackingSys hs = ui_hook.GetComponent<HUDtrackingSys>();
        if (hs)
        {
            hs.parent = transform;
        }
        txt = ui_hook.GetComponent<Text>();
        RefreshLine();
        ui_hook.transform.SetParent(uiParent.transform);
    }

    void OnDisable()
    {
        if (ui_hook)
        {
            Destroy(ui_hook);
        }
    }

    void OnDestroy()
    {
        if (MenuMgr.GetInstance())
        {
            MenuMgr.GetInstance().OnApplyInputSettings -= RefreshLine;
        }
    }
}
