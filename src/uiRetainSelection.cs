/*
 * Keeps the UI from losing focus. Whenever the EventSystem has nothing selected, the last
 * remembered object is selected again, and each frame the remembered object follows the current
 * selection. SetPrevious replaces it by hand.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class uiRetainSelection : MonoBehaviour {

    EventSystem evSys;
    GameObject lastSelection;

    void Start()
    {
        evSys = FindObjectOfType<EventSystem>();
        lastSelection = evSys.currentSelectedGameObject;
    }

    public void SetPrevious(GameObject go)
    {
        lastSelection = go;
    }

    void Update()
    {
        // E.g. a mouse click on empty space clears the selection; it is restored here on the next
        // frame.
        if (evSys.currentSelectedGameObject == null)
        {
            evSys.SetSelectedGameObject(lastSelection);
        }

        if (evSys.currentSelectedGameObject != lastSelection)
        {
            lastSelection = evSys.currentSelectedGameObject;
        }
    }

}
