/*
 * Holds the player's items as a list of Inventory_Item objects, plus a holstered index that picks
 * the item bound to the "Use" button. It also shows a UI grid whose child cells mirror the list in
 * the same order. RefreshUI keeps the number of cells equal to the list, and
 * SetupInventoryNavigation gives the cells explicit wrap-around controller navigation. Each frame,
 * Update shows the holstered item's HUD icon and calls that item's Use when "Use" is pressed and
 * the current target doesn't block it. Update also applies a deferred removal and opens or closes
 * the menu. RemoveItem overloads only record an index for Update to remove, while RemoveItemNow
 * removes at once.
 */
using UnityEngine;
using System.Collections.Generic;

using Rewired;

using EventSystem = UnityEngine.EventSystems.EventSystem;

using UnityEngine.UI;

public class Inventory : Menu_Base
{
	
	/// <summary>
	/// Root of the menu. Update sets it active or inactive to match invActive every frame.
	/// </summary>
	public GameObject inventoryObject;
    public GameObject inventoryContainer;
	public Text inventoryName;
	public Text inventoryDescription;

    /// <summary>
    /// One instance of this prefab is created per item under inventoryContainer, and child i shows
    /// inventory[i].
    /// </summary>
    public Transform inventory_gridItemPref;
    public RectTransform inventory_selectorIndicator;
    public RectTransform inventory_combineSelectorIndicator;
    /// <summary>
    /// Open flag. OpenInventory and the toggle in Update set it. CloseMenu, emptying the list,
    /// Escape, the toggle, and allowed being false clear it.
    /// </summary>
    [System.NonSerialized]
    public bool invActive = false;
    /// <summary>
    /// The single registered Inventory. Awake sets it, Update sets it again if it is null, and
    /// OnDestroy clears it.
    /// </summary>
    private static Inventory instance;
    public Transform invItemPref;

    [System.NonSerialized]
    public RectTransform inventoryPanel;
    [System.NonSerialized]
    public ScrollRect inventoryScrollRect;

    /// <summary>
    /// Its order is the grid order, and HolsteredItem and the removal indices point into it.
    /// </summary>
    public List<Inventory_Item> inventory = new List<Inventory_Item>();
    /// <summary>
    /// When false, OpenInventory only plays an error sound, and Update closes the menu and stops
    /// before removals and open/close input.
    /// </summary>
    public bool allowed = true;
    /// <summary>
    /// Index waiting for removal, or -1 for none. There is only one slot, so a second RemoveItem
    /// before the next Update replaces the first.
    /// </summary>
    int deferredRemove = -1;
    /// <summary>
    /// Set by CloseMenu so the next Update returns at once and reads no input in the frame after a
    /// close.
    /// </summary>
    bool closedMenuWaitFrame;

    [System.NonSerialized]
    public Text invMsg;

    [System.NonSerialized]
    public Image invIconImg;
    [System.NonSerialized]
    public Image invIconBg;
    [System.NonSerialized]
    public Image invIconOverlay;

    /// <summary>
    /// Reports closed whenever the menu root exists but is inactive. A null root falls through to
    /// invActive.
    /// </summary>
    public override bool IsMenuOpen()
    {
        if ((inventoryObject != null) && (inventoryObject.activeSelf == false))
        {
            return false;
        }

        return invActive;
    }

    /// <summary>
    /// Returns the holstered item, or null for -1 or an index past the end.
    /// </summary>
    public Inventory_Item GetSelectedItem()
    {
        if (HolsteredItem < 0)
        {
            return null;
        }

        if ((inventory.Count > 0) && (HolsteredItem < inventory.Count))
        {
            return inventory[HolsteredItem];
        }
        else
        {
            return null;
        }
    }

    public void ShowMessage(string message)
    {
        if (MessageMgr.GetInstance())
        {
            MessageMgr.GetInstance().AddMessage(new MessageMgr.Message(message, MessageMgr.MessageType.System));
        }
    }

    /// <summary>
    /// Compares Type.ToString(), which is the namespace-qualified name, and needs the exact runtime
    /// type. Subclasses don't match.
    /// </summary>
    public bool HasItem(string item)
    {
        for(int i = 0; i < inventory.Count; i++)
        {
            if(inventory[i].GetType().ToString() == item)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Exact type equality only, so an item of a subclass of the given type isn't found.
    /// </summary>
    public bool HasItem(System.Type item)
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].GetType() == item)
            {
                return true;
            }
        }

        return false;
    }

    void Awake()
    {
        instance = this;
    }

    public static Inventory GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Clears the static only if it still points here, so destroying another copy leaves the
    /// registered one in place.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        invIconOverlay.gameObject.SetActive(false);

        RefreshUI(true);
    }

    /// <summary>
    /// Brings the grid in line with the list: creates missing cells, reloads each cell's sprite
    /// from Resources under InventoryIcons/, writes the index into GridItemData, and destroys extra
    /// cells from the end. Example: 3 items and 5 cells destroys cells 4 and 3. With setSelection,
    /// the holstered cell is selected when valid; otherwise the first cell (or the last, with
    /// selectLast) is.
    /// </summary>
    public void RefreshUI(bool setSelection = false, bool selectLast = false)
    {
        GameObject selection = null;

        for (int i = 0; i < inventory.Count; i++)
        {
            if (i >= inventoryContainer.transform.childCount)
            {
                // The cell is created at the origin and then parented. SetParent keeps the world
                // scale, so localScale is reset to one.
                Transform t = Instantiate(inventory_gridItemPref, Vector3.zero, Quaternion.identity);
                t.SetParent(inventoryContainer.transform);
                t.localScale = Vector3.one;
            }

            Image spriteImg = inventoryContainer.transform.GetChild(i).GetComponent<Image>();
            spriteImg.sprite = Resources.Load("InventoryIcons/" + inventory[i].GetIcon(), typeof(Sprite)) as Sprite;

            GridItemData itemData = spriteImg.GetComponent<GridItemData>();
            if (itemData)
            {
                itemData.itemIndex = i;
            }

            // Chooses the first cell, or the last one when selectLast is set, as the fallback
            // selection.
            if (i == (selectLast ? inventory.Count - 1 : 0))
            {
                selection = spriteImg.gameObject;
            }
        }

        for (int i = inventoryContainer.transform.childCount - 1; i >= inventory.Count; i--)
        {
            GameObject.Destroy(inventoryContainer.transform.GetChild(i).gameObject);
        }

        SetupInventoryNavigation();

        if (setSelection)
        {
            GameObject.FindObjectOfType<EventSystem>().SetSelectedGameObject(selection);

            if (inventoryContainer.transform.childCount > 0)
            {
                GridItemData idata = null;

                // A valid holstered index replaces the fallback selection. Otherwise cell 0 only
                // gets the OnSelect call below, and the event system keeps the fallback.
                if ((HolsteredItem >= 0) && (HolsteredItem < inventory.Count))
                {
                    idata = inventoryContainer.transform.GetChild(HolsteredItem).GetComponent<GridItemData>();

                    GameObject.FindObjectOfType<EventSystem>().SetSelectedGameObject(idata.gameObject);
                }
                else
                {
                    Debug.Log("No item");
                    idata = inventoryContainer.transform.GetChild(0).GetComponent<GridItemData>();
                }

                if (idata)
                {
                    // Calls the cell's OnSelect handler directly with a null event.
                    idata.OnSelect(null);
                }
            }
        }
    }

    /// <summary>
    /// Turns column x and row y into child index y * columns + x. It returns null when x is outside
    /// 0..columns-1, when the index is negative (y below 0), or when the index is past the last
    /// child. Example: 4 columns, x 1, y 2 gives child 9.
    /// </summary>
    Selectable GetItemWithCoords(int columns, int x, int y)
    {
        if (x >= columns)
        {
            return null;
        }

        if (x < 0)
        {
            return null;
        }

        int idx = (y * columns) + x;

        if (idx < 0)
        {
            return null;
        }

        if (idx < inventoryContainer.transform.childCount)
        {
            Transform t = inventoryContainer.transform.GetChild(idx);

            if (t)
            {
                return t.GetComponent<Selectable>();
            }
        }

        return null;
    }

    public void SetupInventoryNavigation()
    {
        Debug.Log("inv navi setup");
        if (inventoryContainer)
        {
            GridLayoutGroup lg = inventoryContainer.GetComponent<GridLayoutGroup>();
            if (lg)
            {
                // As the grid lays its cells: n cells take n pitches less one spacing, and at least
                // one column. Example: width 500, cell 100 and spacing 20 give a pitch of 120 and
                // floor(520 / 120) = 4 columns.
                float itemPitch = lg.cellSize.x + lg.spacing.x;

                RectTransform rt = (RectTransform)inventoryContainer.transform;
                // sizeDelta.x equals the rect's width only when its anchors don't stretch
                // horizontally.
                float width = rt.sizeDelta.x;
                int columns = Mathf.Max(1, Mathf.FloorToInt((width + lg.spacing.x) / itemPitch));

                Debug.Log("Columns: " + columns + " (" + width + " / " + itemPitch + ")");

                // After this loop lastRow is the index of the last row and lastRowCells the number
                // of cells in it, from 1 to columns. Example: 10 cells in 4 columns go 10→6→2,
                // giving lastRow 2 and lastRowCells 2. 8 cells give lastRow 1 and lastRowCells 4.
                // With no cells both stay 0.
                int lastRowCells = inventoryContainer.transform.childCount;
                int lastRow = 0;
                while (lastRowCells > columns)
                {
                    lastRowCells -= columns;
                    lastRow++;
                }

                // Column and row of cell i, advanced in step with the loop.
                int x = 0;
                int y = 0;

                for (int i = 0; i < inventoryContainer.transform.childCount; i++)
                {
                    Selectable s = inventoryContainer.transform.GetChild(i).GetComponent<Selectable>();

                    if (s)
                    {
                        Navigation n = new Navigation();
                        n.mode = Navigation.Mode.Explicit;

                        // Plain neighbours first. Positions outside the grid give null and are
                        // patched by the wrap rules below.
                        n.selectOnRight = GetItemWithCoords(columns, x + 1, y);
                        n.selectOnLeft = GetItemWithCoords(columns, x - 1, y);
                        n.selectOnUp = GetItemWithCoords(columns, x, y - 1);
                        n.selectOnDown = GetItemWithCoords(columns, x, y + 1);

                        // Left from column 0 wraps to the last column of the same row, and right
                        // from the last column wraps to column 0.
                        if (x == 0)
                        {
                            n.selectOnLeft = GetItemWithCoords(columns, columns - 1, y);
                        }

                        if (x >= (columns - 1))
                        {
                            n.selectOnRight = GetItemWithCoords(columns, 0, y);
                        }

                        // A cell with nothing below it wraps down to row 0 in the same column.
                        // Example with 10 cells in 4 columns: cell 6 (x 2, y 1) has no cell 10
                        // below, so down goes to cell 2. On a short last row, right from the last
                        // filled cell also wraps to column 0: cell 9 goes to cell 8.
                        if (n.selectOnDown == null)
                        {
                            n.selectOnDown = GetItemWithCoords(columns, x, 0);
                            if (x == 0)
                            {
                                // On the last row, left from the first cell wraps to the last
                                // filled cell (lastRowCells - 1) instead of the last column.
                                n.selectOnLeft = GetItemWithCoords(columns, lastRowCells - 1, y);
                            }


                            if (n.selectOnRight == null)
                            {
                                n.selectOnRight = GetItemWithCoords(columns, 0, y);
                            }
                        }

                        // Up from row 0 wraps to the bottom. It goes to the last row when that row
                        // has this column, or else to the row above it. With 10 cells in 4
                        // columns: cell 1 goes up to 9, and cell 3 goes up to 7. With a single
                        // row, up points back to the cell itself.
                        if (y == 0)
                        {
                            if (x < lastRowCells)
                            {
                                n.selectOnUp = GetItemWithCoords(columns, x, lastRow);
                            }
                            else
                            {
                                n.selectOnUp = GetItemWithCoords(columns, x, lastRow - 1);
                            }
                        }

                        s.navigation = n;
                    }

                    x++;
                    if (x >= columns)
                    {
                        x = 0;
                        y++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the open flag and the pending combine, and sets the one-frame input skip. It then
    /// clears each cell's sprite and destroys the cell, asks Unity to unload assets that nothing
    /// references any more, and rebuilds the grid through RefreshUI(true).
    /// </summary>
    public override void CloseMenu()
    {
        invActive = false;
        PendingCombine = -1;

        closedMenuWaitFrame = true;
        for (int i = inventoryContainer.transform.childCount - 1; i >= 0; i--)
        {
            Image img = inventoryContainer.transform.GetChild(i).GetComponent<Image>();
            if (img)
            {
                if (img.sprite)
                {
                    img.sprite = null;
                }
            }
            GameObject.Destroy(inventoryContainer.transform.GetChild(i).gameObject);
        }

        Resources.UnloadUnusedAssets();

        RefreshUI(true);
    }

    /// <summary>
    /// Only records the index. Update removes it on a later frame and then calls CloseMenu.
    /// RemoveItemNow removes it at once.
    /// </summary>
    public void RemoveItem(int index)
    {
        deferredRemove = index;
    }

    /// <summary>
    /// Marks only the first item whose full type name matches. With no match, any pending removal
    /// is kept.
    /// </summary>
    public void RemoveItem(string typeName)
    {
        for(int i = 0; i < inventory.Count; i++)
        {
            if(inventory[i].GetType().ToString() == typeName)
            {
                deferredRemove = i;
                return;
            }
        }
    }

    public void RemoveItem(System.Type type)
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].GetType() == type)
            {
                deferredRemove = i;
                return;
            }
        }
    }

    /// <summary>
    /// Matches with == against the given item and marks the first hit.
    /// </summary>
    public void RemoveItem(Inventory_Item item)
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i] == item)
            {
                deferredRemove = i;
                return;
            }
        }
    }

    /// <summary>
    /// Records the index through RemoveItem, which replaces any pending removal, then removes it at
    /// once. A removal before the holstered slot moves the holstered index down so it keeps
    /// pointing at the same item. Example: holstered 3, remove 1, holstered becomes 2. Removing the
    /// holstered slot itself leaves the index in place, so it now points at the next item, or past
    /// the end.
    /// </summary>
    public void RemoveItemNow(int index)
    {
        RemoveItem(index);
        if (deferredRemove >= 0)
        {
            int removedIndex = deferredRemove;
            inventory.RemoveAt(deferredRemove);
            deferredRemove = -1;

            if (inventory.Count == 0)
            {
                invActive = false;
            }

            if (removedIndex < HolsteredItem)
            {
                HolsteredItem--;
            }
        }
    }

    /// <summary>
    /// Same steps as the index overload, with the match by full type name, and it also rebuilds the
    /// grid.
    /// </summary>
    public void RemoveItemNow(string typeName)
    {
        RemoveItem(typeName);
        if (deferredRemove >= 0)
        {
            int removedIndex = deferredRemove;
            inventory.RemoveAt(deferredRemove);
            deferredRemove = -1;

            if (inventory.Count == 0)
            {
                invActive = false;
            }

            if (removedIndex < HolsteredItem)
            {
                HolsteredItem--;
            }
        }

        RefreshUI(true);
    }

    /// <summary>
    /// Type.GetType with the given name and Activator.CreateInstance need a type that can be
    /// resolved and has a public parameterless constructor. The result must derive from
    /// Inventory_Item.
    /// </summary>
    public void AddItem(string typeName, bool autoholster = false)
    {
        AddItem((Inventory_Item)System.Activator.CreateInstance(System.Type.GetType(typeName)), autoholster);
    }

    public void AddItem(System.Type type, bool autoholster = false)
    {
        AddItem((Inventory_Item)System.Activator.CreateInstance(type), autoholster);
    }

    /// <summary>
    /// The list accepts duplicates. Holster picks the first item of the same type, so autoholster
    /// on a duplicate holsters the earlier copy.
    /// </summary>
    public void AddItem(Inventory_Item item, bool autoholster = false)
    {
        ShowMessage(LocalizationSys.GetWithKey("ID1116") + item.GetName());
        inventory.Add(item);

        // holster new item if option is enabled
        if (autoholster)
        {
            Holster(item);
        }

        // update journal stats
        if (JournalMgr.GetInstance())
        {
            JournalMgr.GetInstance().stats.AddCollectedItem();
        }
    }

    /// <summary>
    /// Reset to -1 by CloseMenu.
    /// </summary>
    int _pendingCombine = -1;

    public int PendingCombine
    {
        get
        {
            return _pendingCombine;
        }

        set
        {
            _pendingCombine = value;
        }
    }

    /// <summary>
    /// While true, Update reloads the HUD icon for the holstered item. It starts true and is set
    /// again by the HolsteredItem setter and by OnEnable.
    /// </summary>
    bool pendingHolsterUpdate = true;
    int _holsteredItem = -1;

    /// <summary>
    /// Index into inventory, or -1 for none. Every assignment marks the HUD icon for reload,
    /// including the shifts after a removal.
    /// </summary>
    public int HolsteredItem
    {
        get
        {
            return _holsteredItem;
        }

        set
        {
            _holsteredItem = value;
            pendingHolsterUpdate = true;
        }
    }

    public Inventory_Item GetHolsteredItemObject()
    {
        if(HolsteredItem < 0)
        {
            return null;
        }

        if(HolsteredItem >= inventory.Count)
        {
            return null;
        }

        return inventory[HolsteredItem];
    }

    void OnEnable()
    {
        pendingHolsterUpdate = true;
    }

    /// <summary>
    /// Releases the HUD icon's sprite asset when the component is disabled.
    /// </summary>
    void OnDisable()
    {
        if (invIconImg)
        {
            if (invIconImg.sprite)
            {
                Resources.UnloadAsset(invIconImg.sprite);
            }
        }
    }

    /// <summary>
    /// Selects the first entry of the same runtime type, which need not be the instance passed.
    /// With no match the holstered index is unchanged.
    /// </summary>
    public void Holster(Inventory_Item item)
    {
        for(int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].GetType() == item.GetType())
            {
                HolsteredItem = i;
                return;
            }
        }
    }

    public void RepositionSelectionIndicator(Vector3 pos)
    {
        if(inventory_selectorIndicator)
        {
            inventory_selectorIndicator.position = pos;
            inventory_selectorIndicator.gameObject.SetActive(true);
        }
    }

    public void RepositionSelectionIndicator(bool allowed)
    {
        if (inventory_selectorIndicator)
        {
            inventory_selectorIndicator.gameObject.SetActive(allowed);
        }
    }

    public void RepositionCombineSelectionIndicator(bool active)
    {
        if (inventory_combineSelectorIndicator)
        {
            inventory_combineSelectorIndicator.gameObject.SetActive(active);
        }
    }

    public void RepositionCombineSelectionIndicator(Vector3 pos, bool active)
    {
        if (inventory_combineSelectorIndicator)
        {
            inventory_combineSelectorIndicator.gameObject.SetActive(active);
            inventory_combineSelectorIndicator.position = pos;
        }
    }

    /// <summary>
    /// Returns the Time.time deadline, not a flag. Item use stays blocked until Time.time passes
    /// it.
    /// </summary>
    public float InventoryLocked
    {
        get
        {
            return holsterUseLocking;
        }
    }

    /// <summary>
    /// Uses the current HUD icon when no sprite is given and hands it to the overlay effect's
    /// Prime.
    /// </summary>
    public void FlashHolsteredItem(Sprite spr = null)
    {
        if (spr == null)
        {
            spr = invIconImg.sprite;
        }
        uiInvOverlayEffect effect = invIconOverlay.GetComponent<uiInvOverlayEffect>();
        if (effect)
        {
            effect.Prime(spr);
        }
    }

    float holsterUseLocking = 0;

    /// <summary>
    /// Unless the inventory is locked through allowed, opens the menu. It shows the empty text for
    /// an empty list, rebuilds the grid, and selects the holstered cell if the event system has
    /// nothing selected.
    /// </summary>
    public void OpenInventory()
    {
        if (!allowed)
        {
            if (AudioMgr.GetInstance())
			{
				AudioMgr.GetInstance().PlaySound("invalid_action");
			}
			return;
		}
		
        Debug.Log("Open Inventory");
		invActive = true;
        if (inventory.Count == 0)
        {
            inventoryName.text = string.Empty;
            inventoryDescription.text = LocalizationSys.GetWithKey("ID0676");
            RepositionSelectionIndicator(false);
        }
        RepositionCombineSelectionIndicator(false);

        RefreshUI(true);

        if ((inventoryContainer.transform.childCount > 0) && (GameObject.FindObjectOfType<EventSystem>().currentSelectedGameObject == null) && (HolsteredItem >= 0) && (HolsteredItem < inventory.Count))
        {
            GameObject.FindObjectOfType<EventSystem>().SetSelectedGameObject(inventoryContainer.transform.GetChild(HolsteredItem).gameObject);
        }
    }

    /// <summary>
    /// Order matters. The guards come first, then the frame skip after a close, the message check,
    /// the use lock, HUD and item use, syncing the menu root, the allowed gate, the deferred
    /// removal, and finally open/close input and restoring the selection.
    /// </summary>
    void Update()
    {
        if (!InputManager.GetInstance())
        {
            return;
        }

        if (!MenuStacking.GetInstance())
        {
            return;
        }

        // Registers itself again if the static was cleared, and spends that frame doing nothing
        // else.
        if (instance == null)
        {
            instance = this;
            return;
        }

        if (closedMenuWaitFrame)
        {
            closedMenuWaitFrame = false;
            return;
        }

        // if theres a message active, cant access the inventory
        if (!MessageMgr.GetInstance().msgHostFullscreen)
        {
            return;
        }
        // It also returns early when the fullscreen message host doesn't exist at all.
        if (MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf)
        {
            return;
        }

        // if the debounce expires, and some other thing is using the cancel button, dont try to close the inventory with the cancel button
        if (MenuStacking.GetInstance().IsMenuOpen())
        {
            // Pushed 0.1 s ahead on every frame a menu is open, so "Use" stays blocked until 0.1 s
            // after the last menu closes. Example: a menu closing at t = 5.0 allows item use from
            // just after t = 5.1.
            holsterUseLocking = Time.time + 0.1f;
        }

        // the flashlight stays unholstered except on android tv
        if (HolsteredItem >= 0)
        {
            if (HolsteredItem < inventory.Count)
            {
                // The is-check also matches subclasses of the charged flashlight.
                if(inventory[HolsteredItem] is inv_item_ChargedFlashlight)
                {
                    if(!MenuMgr.AndroidTV)
                    {
                        HolsteredItem = -1;
                    }
                }
            }
        }

        if ((HolsteredItem >= 0) && (HolsteredItem < inventory.Count))
        {
            if (pendingHolsterUpdate)
            {
                // Loads the icon from Resources under InventoryIcons/ with the item's icon name.
                invIconImg.sprite = Resources.Load("InventoryIcons/" + inventory[HolsteredItem].GetIcon(), typeof(Sprite)) as Sprite;
                invIconImg.color = Color.white;
            }

            // check to see if we can use the item
            if (
                (holsterUseLocking < Time.time) &&
                (!invActive) &&
                (InputManager.GetInstance().GetButtonDown("Use") == true) &&
                (MenuStacking.GetInstance().IsMenuOpen(this) == false) &&
                (DialogMgr.GetInstance().IsActive == false) &&
                (DialogMgr.GetInstance().IsInterruptiveActiveOrJustSkipped == false)
                )
            {
                // key item not allowed to be used while messages open
                bool allowed = true;
                // This local allowed hides the allowed field. It starts true, and each check below
                // may clear it. The Trigger_Inspect case can set it back to true, but the later
                // Ouija check can clear it again.
                if (MessageMgr.GetInstance().msgHostFullscreen.gameObject.activeSelf == true)
                {
                    allowed = false;
                }

                // object should trigger the item instead of esc item
                GameObject target = TargetingMgr.GetInstance().GetCurrentTarget();
                // The target checks run only while use is still allowed.
                if (target && allowed)
                {
                    // world item
                    if (target.GetComponent<World_Item>())
                    {
                        allowed = false;
                    }
                    // bump speak preventing item use
                    BumpSpeak bumpSpeak = target.GetComponent<BumpSpeak>();
                    if (bumpSpeak)
                    {
                        if (bumpSpeak.disallowItemUseWhenTargeted)
                        {
                            allowed = false;
                        }
                    }
                    // targeting item preventing esc item use
                    TargetingItem targeting = target.GetComponent<TargetingItem>();
                    if (targeting != null)
                    {
                        if(targeting.invalidateItemUse)
                        {
                            allowed = false;
                        }
                    }
                    // trigger requiring the player also use (face it): the player should NEVER see this alert
                    // the primary case for this is the investigation triggers that require the use button
                    // to recognize details; if they fire esc stuff, things break
                    TriggerMgr tm = target.GetComponentInParent<TriggerMgr>();
                    if (tm)
                    {
                        if (tm.requireUseButtonToActivate == true)
                        {
                            // Blocks use only when that use-button trigger's trg is this
                            // inventory's own transform.
                            if (tm.trg == this.transform)
                            {
                                allowed = false;

                                // inspect triggers still allow the item and are marked as used
                                if (target.GetComponent<Trigger_Inspect>())
                                {
                                    allowed = true;
                                    target.GetComponent<Trigger_Inspect>().used = true;
                                }
                            }
                        }
                    }
                    // ouija hack
                    if (target.GetComponent<Ouija_Item>())
                    {
                        allowed = false;
                    }
                }


                if (allowed)
                {
                    // Passes this inventory's GameObject as the owner. GenericUse looks up the
                    // Inventory component on it.
                    inventory[HolsteredItem].Use(gameObject);
                }
            }
            // The icon background stays visible while a valid item is holstered.
            invIconBg.gameObject.SetActive(true);
        }
        else
        {
            // only hide when item is not charging!
            if (invIconOverlay)
            {
                // With no valid holstered item, the background is hidden only while the overlay is
                // inactive, and the icon is cleared to black.
                if (!invIconOverlay.gameObject.activeSelf)
                {
                    invIconBg.gameObject.SetActive(false);
                }
            }
            if (invIconImg)
            {
                invIconImg.sprite = null;
                invIconImg.color = Color.black;
            }
        }

        inventoryObject.SetActive(invActive);

        if (!allowed)
        {
            invActive = false;
            return;
        }

		// A removal requested through RemoveItem is applied here with the same holstered-index
		// shift as RemoveItemNow. CloseMenu then closes the menu and rebuilds the grid.
		if (deferredRemove >= 0)
		{
            int removedIndex = deferredRemove;
			inventory.RemoveAt(deferredRemove);
			deferredRemove = -1;

            if (inventory.Count == 0)
            {
                invActive = false;
            }

            if (removedIndex < HolsteredItem)
            {
                HolsteredItem--;
            }

            CloseMenu();
        }
		
		// see if we want to close the inventory

		// updated logic here for more channels
		// we're going to CLOSE the inventory if:
		// the inventory is ALREADY OPEN, and we either ESC or TOGGLE
		
		// we're going to OPEN the inventory if
		// the inventory is currently CLOSED, _and_ nobody else has an open menu, _and_ we hit the TOGGLE
		
		// we've written these nicely so there are not conflicts in channel reads. because this is important. dude.
		bool closeInv = false;

        // The open case also sets closeInv. The flag means "state changed this frame", so the same
        // toggle press can't close the menu again below.
        if((!invActive) && (InputManager.GetInstance().GetButtonDown("Toggle Inventory") == true) && (MenuStacking.GetInstance().IsMenuOpen() == false))
        {
            // this is the case where we ONLY open the inventory
            closeInv = true;
            invActive = true;
        }
        if (!closeInv && (invActive) && InputManager.GetInstance().GetEscKeyDown(true))
        {
            closeInv = true;
            invActive = false;
        }
        // Toggle closes the menu only when the input manager doesn't report "Toggle Inventory" as
        // reserved.
        if (!closeInv && (invActive) && !InputManager.GetInstance().IsReservedButton("Toggle Inventory") && (InputManager.GetInstance().GetButtonDown("Toggle Inventory") == true))
        {
            closeInv = true;
            invActive = false;
        }

        // Empty text first, then RefreshUI when opening or CloseMenu when closing.
        if (closeInv)
        {
            // reposition selection indicator
            if (inventory.Count == 0)
            {
                inventoryName.text = string.Empty;
                inventoryDescription.text = LocalizationSys.GetWithKey("ID0676");
                RepositionSelectionIndicator(false);
            }

            // opening
            if (invActive)
            {
                RepositionCombineSelectionIndicator(false);
                RefreshUI(true);
            }
            // closing
            else
            {
                // this restores the controls and etc to normal
                // i regret that it has to be done this way.
                CloseMenu();
            }
        }

        // While the menu is open with nothing selected, reselects the holstered cell and calls its
        // OnSelect. This needs a valid holstered index.
        if(invActive && 
            (inventoryContainer.transform.childCount > 0) && 
            (GameObject.FindObjectOfType<EventSystem>().currentSelectedGameObject == null) && 
            (HolsteredItem >= 0) && 
            (HolsteredItem < inventory.Count)
            )
        {
            GameObject.FindObjectOfType<EventSystem>().SetSelectedGameObject(inventoryContainer.transform.GetChild(HolsteredItem).gameObject);
            inventoryContainer.transform.GetChild(HolsteredItem).gameObject.GetComponent<GridItemData>().OnSelect(null);
        }
    }

    /// <summary>
    /// Clears the event system's current selection.
    /// </summary>
    private void internal_FlushSelection()
    {
        GameObject.FindObjectOfType<EventSystem>().SetSelectedGameObject(null);
    }
}
