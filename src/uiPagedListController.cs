using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Easier paging for menus
/// </summary>
public class uiPagedListController : MonoBehaviour {

    public int CurrentPage { get; private set; }
    public int itemsPerPage = 5; //Set to -1 to autodetect per-page-amount;
    public float listElementHeight = 15; //Only used when itemsPerPage = -1

    public Selectable[] moveUppableBottomRow;

    public Text pageCount;

    /// <summary>
    /// Only applies when itemsPerPage is negative. It fits as many rows of listElementHeight as the
    /// rect height holds.
    /// </summary>
    public void ResizeView()
    {
        if (itemsPerPage < 0)
        {
            itemsPerPage = Mathf.FloorToInt(GetComponent<RectTransform>().rect.height / listElementHeight);
        }
    }

    public void Initialize()
    {
        // Shows the first page and selects its first item after a 0.01 s delay.
        Invoke("Internal_Init", 0.01f);
    }

    void Internal_Init()
    {
        SetPage(0, true);
    }

    /// <summary>
    /// The bottom-row selectables navigate up to child upTrg, the last item shown, or to
    /// nothing when upTrg is negative (no item shown).
    /// </summary>
    void SetMovUp(int upTrg)
    {
        Selectable upTrgObj = upTrg < 0 ? null : transform.GetChild(upTrg).GetComponent<Selectable>();

        for (int i = 0; i < moveUppableBottomRow.Length; i++)
        {
            if (moveUppableBottomRow[i])
            {
                Navigation tempNav = moveUppableBottomRow[i].navigation;
                tempNav.selectOnUp = upTrgObj;
                moveUppableBottomRow[i].navigation = tempNav;
            }
        }
    }

    public void Previous(bool target = false)
    {
        SetPage(CurrentPage - 1, target);
    }

    public void Next(bool target = false)
    {
        SetPage(CurrentPage + 1, target);
    }

    public void SetPage(int pg, bool target = false)
    {
        if (pg < 0)
        { pg = 0; }

        // Last page index. 12 children at 5 per page gives 2.4, so pages 0-2 and "1/3". 10
        // children gives exactly 2, so pages 0-1. No children still gives page 0.
        float maxPg = transform.childCount / (float)itemsPerPage;
        int wholeMax = Mathf.FloorToInt(maxPg);
        if (maxPg % 1 == 0 && wholeMax > 0)
        {
            wholeMax--;
        }
        if (pg > wholeMax)
        { pg = wholeMax; }
        CurrentPage = pg;

        int tgtMin = pg * itemsPerPage;
        int tgtMax = tgtMin + itemsPerPage;

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i >= tgtMin && i < tgtMax);
        }

        // Clamped to the child count so a short last page links to its real last item.
        SetMovUp(Mathf.Min(tgtMax, transform.childCount) - 1);
        
        if (target && tgtMin < transform.childCount)
        {
            FindObjectOfType<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(transform.GetChild(tgtMin).gameObject);
        }

        if (pageCount)
        {
            pageCount.text = (pg + 1) + "/" + (wholeMax + 1);
        }
    }

    /// <summary>
    /// The arrow keys change page and select the first item of the new page.
    /// </summary>
    void Update()
    {
        KeyCode PrevBtn = KeyCode.LeftArrow;

        KeyCode NextBtn = KeyCode.RightArrow;


        if (Input.GetKeyDown(PrevBtn))
        {
            Previous(true);
        }
        if (Input.GetKeyDown(NextBtn))
        {
            Next(true);
        }
    }

}
