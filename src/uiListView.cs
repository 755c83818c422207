/*
 * Manages a vertical list of child elements, showing only a window of listSize children and moving
 * UI selection through them. Add instantiates a prefab or adopts an existing transform and wires
 * explicit navigation on its first one or two Selectables. The Select methods change
 * currentSelection at once and, after a short delay, internal_SetSelection clamps or wraps it,
 * leaves the list through the out objects, scrolls the visible window and selects the chosen
 * column's Selectable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiListView : MonoBehaviour {

    public Transform elementPref;
    public int listSize = 10;
    public float listElementHeight = 15;
    int currentSelection = -1;
    public bool scrollWholePage = false;
    public bool scrollLooping = false;

    public Selectable selectNext;
    public Selectable selectPrev;

    public Selectable selectNextCTwo;
    public Selectable selectPrevCTwo;

    public GameObject upSelectionOut;
    public GameObject downSelectionOut;


    void OnEnable()
    {
        // A negative listSize means fit to height: 150 units tall with 15-unit rows gives 10.
        if (listSize < 0)
        {
            listSize = Mathf.FloorToInt(GetComponent<RectTransform>().rect.height / listElementHeight);
        }
    }


    public void ClearView()
    {
        // Walks from the last child down so removing one never shifts the indices still to visit.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Up and down go to the shared selectPrev and selectNext targets, left to upSelectionOut's
    /// Button, and right to the optional second column, which links back left to the first.
    /// </summary>
    void BindNaviHandlers(Selectable sel, Selectable selTwo = null)
    {

        Navigation v_nav;

        v_nav = new Navigation();
        v_nav.mode = Navigation.Mode.Explicit;
        v_nav.selectOnUp = selectPrev;
        v_nav.selectOnDown = selectNext;
        if (upSelectionOut)
        {
            v_nav.selectOnLeft = upSelectionOut.GetComponent<Button>();
        }
        if (selTwo)
        {
            v_nav.selectOnRight = selTwo;
        }
        sel.navigation = v_nav;


        if (selTwo)
        {
            v_nav = new Navigation();
            v_nav.mode = Navigation.Mode.Explicit;
            v_nav.selectOnUp = selectPrevCTwo;
            v_nav.selectOnDown = selectNextCTwo;
            v_nav.selectOnLeft = sel;
            selTwo.navigation = v_nav;
        }

    }

    public GameObject Add()
    {
        Transform new_elem = Instantiate(elementPref, Vector3.zero, Quaternion.identity);
        new_elem.SetParent(transform, false);

        Selectable[] sels = new_elem.GetComponentsInChildren<Selectable>(true);

        // The prefab must hold at least one Selectable, or sels[0] throws.
        BindNaviHandlers(sels[0]);

        return new_elem.gameObject;
    }

    public GameObject Add(Transform external)
    {
        external.SetParent(transform, false);
        Selectable[] sels = external.GetComponentsInChildren<Selectable>(true);

        if (sels.Length > 0)
        {
            Selectable selTwo = null;
            if (sels.Length > 1)
            {
                selTwo = sels[1];
            }
            BindNaviHandlers(sels[0], selTwo);
        }

        return external.gameObject;
    }

    int _visBegin;

    public void InitializeList()
    {
        OnEnable();
        SetVisionRange(0);
    }

    public void SetVisionRange(int beginingIndex)
    {
        _visBegin = beginingIndex;
        // Child i is active only when begin <= i < begin + listSize; begin 3 and size 10 show
        // children 3 through 12.
        for (int i=0; i<transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i >= beginingIndex && i < beginingIndex + listSize);
        }
    }

    int columnIndex = 0;

    void internal_SetSelection()
    {
        bool delegated = false;

        // Moving above the first item either hands selection to upSelectionOut or, without one,
        // wraps to the last item or stays on the first; delegated marks that case so the window
        // follows the item instead of paging.
        if (currentSelection < 0)
        {
            if (upSelectionOut)
            {
                FindObjectOfType<EventSystem>().SetSelectedGameObject(upSelectionOut);
                return;
            }
            else
            {
                currentSelection = scrollLooping ? (transform.childCount - 1) : 0;
                delegated = true;
            }
        }

        if (currentSelection >= transform.childCount)
        {
            if (downSelectionOut)
            {
                FindObjectOfType<EventSystem>().SetSelectedGameObject(downSelectionOut);
                return;
            }
            else
            {
                currentSelection = scrollLooping ? 0 : (transform.childCount - 1);
                delegated = true;
            }
        }
        // Before the vision offset
        if (_visBegin > currentSelection)
        {
            SetVisionRange(scrollWholePage && !delegated ? Mathf.Max(0, _visBegin - listSize) : currentSelection);
        }
        // After the vision offset
        if (_visBegin + listSize < currentSelection + 1)
        {
            // Paging example: begin 10, size 10, 25 children, selection 20 gives Min(15, 20) = 15,
            // showing 15 to 24; without paging it gives 20 - 10 + 1 = 11.
            SetVisionRange(scrollWholePage && !delegated ? Mathf.Min(transform.childCount - listSize, _visBegin + listSize) : currentSelection - listSize + 1);
        }
        GameObject go = transform.GetChild(currentSelection).gameObject;

        Selectable[] sels = go.GetComponentsInChildren<Selectable>();
        if (sels.Length > 0)
        {
            go = sels[0].gameObject;
        }

        // Falls back to the first Selectable when the row has no more than columnIndex
        // Selectables.
        if (sels.Length > columnIndex)
        {
            go = sels[columnIndex].gameObject;
        }

        FindObjectOfType<EventSystem>().SetSelectedGameObject(go);
    }

    public void SelectFirst()
    {
        SelectFirstWithColumn(0);
    }

    public void SelectLast()
    {
        SelectLastWithColumn(0);
    }

    public void SelectNext()
    {
        SelectNextWithColumn(0);
    }

    public void SelectPrev()
    {
        SelectPrevWithColumn(0);
    }

    public void SelectFirstWithColumn(int ind)
    {
        columnIndex = ind;

        currentSelection = 0;
        // The method is invoked by name after 0.01 s, so renaming internal_SetSelection breaks
        // every Select call.
        Invoke("internal_SetSelection", 0.01f);
    }

    public void SelectLastWithColumn(int ind)
    {
        columnIndex = ind;

        currentSelection = transform.childCount - 1;
        Invoke("internal_SetSelection", 0.01f);
    }

    public void SelectNextWithColumn(int ind)
    {
        columnIndex = ind;

        currentSelection++;
        Invoke("internal_SetSelection", 0.01f);
    }

    public void SelectPrevWithColumn(int ind)
    {
        columnIndex = ind;

        currentSelection--;
        Invoke("internal_SetSelection", 0.01f);
    }
}
