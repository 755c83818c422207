/*
 * Drives one inventory grid slot: selecting it shows its item's name and description, pressing Use
 * or dropping a dragged item on it runs InteractFromInventory, and dragging shows an icon copy
 * under the pointer. Shared state lives in the Inventory singleton; itemIndex points into
 * Inventory.inventory and PendingCombine holds the first slot of a two-step combine, -1 when none.
 * Picking two combinable slots merges their items into one new item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class GridItemData : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectHandler {

	public int itemIndex;
	SpriteRenderer _sprRen;
	public GameObject dragIcon_Prototype;
	GameObject dragIcon;
	Vector3 obj_start_pos;
	Vector3 mouse_start_pos;

	/// <summary>
	/// Both this and OnDisable destroy a leftover drag icon, so none stays on screen if the slot
	/// goes away mid-drag.
	/// </summary>
	public void OnDestroy()
	{
		if(dragIcon!=null){
			Destroy(dragIcon);
		}
	}

	public void OnDisable()
	{
		if(dragIcon!=null){
			Destroy(dragIcon);
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		if(Inventory.GetInstance()!=null){
			// Skips slots whose index lies past the current list, which can happen after items are
			// removed.
			if(itemIndex < Inventory.GetInstance().inventory.Count){
				Inventory.GetInstance().inventoryName.text = Inventory.GetInstance().inventory[itemIndex].GetName();
				Inventory.GetInstance().inventoryDescription.text = Inventory.GetInstance().inventory[itemIndex].GetDescription();
				Inventory.GetInstance().RepositionSelectionIndicator(this.transform.position);
			}
		}
	}

	SpriteRenderer SprRen
	{
		get{
			if(_sprRen==null){
				_sprRen = GetComponent<SpriteRenderer>();
			}
			return _sprRen;
		}
	}

	void Update()
	{
		if(Inventory.GetInstance()!=null){
			if(SprRen!=null){
				if(SprRen.sprite == null){
					Debug.Log("Reloaded missing sprite for " + this);
					SprRen.sprite = Resources.Load("InventoryIcons/" + Inventory.GetInstance().inventory[itemIndex].GetIcon(), typeof(Sprite)) as Sprite;
				}
			}
			if(EventSystem.current.currentSelectedGameObject == this.gameObject)
			{
				Inventory.GetInstance().RepositionSelectionIndicator(this.transform.position);
			}
			if(InputManager.GetInstance()!=null){
				// Use acts only when IsReservedButton reports it free and this slot is the current
				// selection.
				if(InputManager.GetInstance().GetButtonDown("Use") && InputManager.GetInstance().IsReservedButton("Use",-1)==false)
				{
					if(EventSystem.FindObjectOfType<EventSystem>().currentSelectedGameObject == this.gameObject)
					{
						InteractFromInventory();
					}
				}
			}
		}
	}

	public void InteractFromInventory()
	{
		if(Inventory.GetInstance()==null){ return; }
		Inventory.GetInstance().HolsteredItem = itemIndex;
		System.Type childType = Inventory.GetInstance().inventory [itemIndex].GetType ();
		// Comparing DeclaringType with the runtime type makes an item combinable only when its own
		// class declares CombineWith; a class that merely inherits it counts as not combinable.
		bool isCombinable = childType.GetMethod ("CombineWith").DeclaringType == childType;
		if (isCombinable) {
			// Same slot twice cancels the pending combine, a different slot attempts the combine,
			// and no pending slot makes this one pending.
			if (Inventory.GetInstance ().PendingCombine >= 0) {
                if (Inventory.GetInstance().PendingCombine == itemIndex) {
                    Inventory.GetInstance().PendingCombine = -1;
                    Inventory.GetInstance().RepositionCombineSelectionIndicator(false);
                } else
                {
                    Inventory_Item result = Inventory.GetInstance().inventory[Inventory.GetInstance().PendingCombine].CombineWith(Inventory.GetInstance().inventory[itemIndex]);
                    if (result != null)
                    {
						int indexA = Inventory.GetInstance().PendingCombine;
						int indexB = itemIndex;
						// Sorting lets the higher index be removed first so the lower one does not
						// shift; e.g. pending 5 and this 2 give indexA=2, indexB=5, and removing 5
						// then 2 removes both original items.
						if(indexA>indexB){
							int tempIndex = indexB;
							indexB = indexA;
							indexA = tempIndex;
						}

						// The effect animates the sibling children at both indices toward the
						// second-to-last child, and is skipped when indexB is beyond the parent's
						// child count.
						if(indexB < this.transform.parent.childCount){
							RectTransform CraftIngredientA = ((RectTransform)base.transform.parent.GetChild(indexA)); // remember that GridItemData Selection Glow is the first child of the parent
							RectTransform CraftIngredientB = ((RectTransform)base.transform.parent.GetChild(indexB)); // remember that GridItemData Selection Glow is the first child of the parent
							Transform CraftResultReveal = base.transform.parent.GetChild(base.transform.parent.childCount-2);
							uiCombineEffect.PrimeMaster(
								(RectTransform)base.transform.parent.parent,
								CraftIngredientA,
								CraftIngredientB,
								(RectTransform)CraftResultReveal);
						}

                        Inventory.GetInstance().inventory.RemoveAt(indexB);
						Inventory.GetInstance().inventory.RemoveAt(indexA);
                        Inventory.GetInstance().inventory.Add(result);
                        Inventory.GetInstance().Holster(result);
                        if (JournalMgr.GetInstance() != null)
                        {
                            JournalMgr.GetInstance().stats.AddCombinedItem();
                        }
                        if (AudioMgr.GetInstance() != null)
                        {
                            AudioMgr.GetInstance().PlaySound("combine", false);
                        }
						Inventory.GetInstance().PendingCombine = -1;
						Inventory.GetInstance().RepositionCombineSelectionIndicator(false);
						Inventory.GetInstance().RefreshUI(true,true);
                    } else
                    {
                        Inventory.GetInstance().ShowMessage(LocalizationSys.GetWithKey("ID0648"));
						Inventory.GetInstance().PendingCombine = -1;
						Inventory.GetInstance().RepositionCombineSelectionIndicator(false);
                    }
                }
			} else {
				Inventory.GetInstance ().PendingCombine = itemIndex;
				Inventory.GetInstance().RepositionCombineSelectionIndicator(this.transform.position,true);
			}
		} else {
			// Default Behaviours
			Inventory.GetInstance().HolsteredItem = itemIndex;
			Inventory.GetInstance().PendingCombine = -1;
			// With Android TV or a joypad, picking a non-combinable item closes the menu at once.
			if(MenuMgr.AndroidTV==true || MenuMgr.joypadEnabled==true){
				Inventory.GetInstance().CloseMenu();
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		obj_start_pos = this.transform.position;
		mouse_start_pos = Camera.main.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition);
		if (dragIcon != null) {
			Destroy(dragIcon);
		}
		// The icon is parented two levels up, keeping its world position, then placed under the
		// pointer with this slot's override sprite.
		dragIcon = Instantiate(dragIcon_Prototype,this.gameObject.transform.parent.parent,true);
		dragIcon.transform.position = this.transform.position;
		dragIcon.transform.localScale = this.transform.localScale;
		dragIcon.transform.position = Camera.main.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition);
		dragIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = this.GetComponent<UnityEngine.UI.Image>().overrideSprite;
		Inventory.GetInstance().HolsteredItem = itemIndex;
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector3 offset = Camera.main.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition) - mouse_start_pos;
		Vector3 offsetPos = Camera.main.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition) ;
		// Forcing z to 0 keeps the icon in the z=0 plane instead of the depth ScreenToWorldPoint
		// returns.
		offsetPos.z = 0;
		dragIcon.transform.position = offsetPos;
		UnityEngine.UI.Image img = this.GetComponent<UnityEngine.UI.Image>();
		img.color = new Color(0.33f,0.33f,0.33f);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		GameObject.Destroy (dragIcon);
		dragIcon = null;
		UnityEngine.UI.Image img = this.GetComponent<UnityEngine.UI.Image>();
		img.color = new Color(1,1,1);


		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData,results);
		string hitNames = string.Empty;
		foreach (var hit in results)
		{
			hitNames += hit.gameObject.name+" "; 
		}
		// A drop over nothing does nothing; otherwise only the topmost hit is checked for a slot.
		if(results.Count == 0){
			return;
		}
		GridItemData dropSlot = results [0].gameObject.GetComponent<GridItemData>();

		if(dropSlot!=null){
			int index = dropSlot.itemIndex;
			System.Type childType = Inventory.GetInstance ().inventory [index].GetType ();
			bool isCombinable = childType.GetMethod ("CombineWith").DeclaringType == childType;
			// The drop target becomes pending and the dragged slot then interacts, so dropping A
			// on B calls B.CombineWith(A); dropping on itself cancels.
			if (isCombinable) {
				Inventory.GetInstance ().PendingCombine = index;
				InteractFromInventory();
			}
		}
	}


}
