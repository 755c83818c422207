/*
 * Redirects a selection that lands on this object, but only when both alternatives are set.
 * mainObj is chosen while it is active in the hierarchy. Otherwise the alternative not selected
 * most recently is chosen, with altTwo as the default. Update records which alternative was
 * selected last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiSelectionOverhopper : MonoBehaviour, ISelectHandler {

    public Selectable mainObj;
    public Selectable altOne;
    public Selectable altTwo;

    bool firstWasLast = true;

    public void OnSelect(BaseEventData eventData)
    {
        if (altOne && altTwo)
        {
            if (mainObj && mainObj.gameObject.activeInHierarchy)
            {
                SetupSelection(mainObj.gameObject);
            }
            else
            {
                // firstWasLast true means altOne was selected last, so focus jumps across to
                // altTwo, and the other way round.
                SetupSelection( (firstWasLast) ? altTwo.gameObject : altOne.gameObject);
            }
        }
    }

    EventSystem _evSys;
    EventSystem CurEventSystem
    {
        get
        {
            if (!_evSys)
            {
                _evSys = UnityEngine.Object.FindObjectOfType<EventSystem>();
            }
            return _evSys;
        }
    }

    void Update()
    {
        if (altOne)
        {
            if (CurEventSystem.currentSelectedGameObject == altOne.gameObject)
            { firstWasLast = true; }
        }
        if (altTwo)
        {
            if (CurEventSystem.currentSelectedGameObject == altTwo.gameObject)
            { firstWasLast = false; }
        }
    }

    GameObject setTrgTo;
    void SetupSelection(GameObject go)
    {
        setTrgTo = go;
        // The new selection is made through Invoke, after the current OnSelect has returned, not
        // from inside it.
        Invoke("internal_SelectTarget", 0.001f);
    }

    void internal_SelectTarget()
    {
        FindObjectOfType<EventSystem>().SetSelectedGameObject(setTrgTo);
    }

}
