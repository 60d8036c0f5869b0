/*
 * Backs one equip slot on the mobile customization screen. Dropped CustomizeItemMobile objects
 * whose type matches the slot raise OnAcceptDrop, and each drop of a skin item copies
 * ConfigPanel's current index for that type into a ConfigCustomizeMobile static field. Clicking
 * the slot scrolls the shared item list to the first item of the slot's type, then asks
 * ConfigCustomizeMobile to unequip the slot. While the ship's LockSetDecor flag is set, herb and
 * decor items are refused on drop, and UpdateLockIcon unequips them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class CustomizeEquipSlotMobile : RectTransformMonoBehaviour, IDropHandler {
	[SerializeField] private EquipSlot_new equipSlot;
	[SerializeField] private Image iconImage;
	[SerializeField] private Image highlightImage;
	[SerializeField] private PopupInfoMobile popupInfo;
    [SerializeField] private GameObject lockIcon;

    /// <summary>
    /// Static and shared by all slots, so handlers learn from the first argument which slot
    /// accepted the item; the empty delegate lets it be raised with no subscribers.
    /// </summary>
    public static event Action<CustomizeEquipSlotMobile, CustomizeItemMobile> OnAcceptDrop = delegate { };

    public EquipSlot_new EquipSlot {
		get { return equipSlot; }
	}

	public Image IconImage {
		get { return iconImage; }
	}

	public Image HighlightImage {
		get { return highlightImage; }
	}

	public PopupInfoMobile PopupInfo {
		get { return popupInfo; }
	}

	/// <summary>
	/// Read by UpdateLockIcon; null means nothing is equipped, and the lock icon is then left as it
	/// is.
	/// </summary>
	public TovarData EquippedTovarData { get; set; }

    public void CustomizeSlotOnClick() {
		// The scroll is skipped when no listed item has this slot's type, but the unequip below
		// still runs.
		RectTransform slotTransform = FindCategoryItem(EquipSlot.EquipType);
		if(slotTransform != null) {
            SnapTo(slotTransform);
        }
		ConfigCustomizeMobile.Instance.UnEquipSlot(this);
    }

    public void UpdateLockIcon() {
        if (EquippedTovarData != null && EquippedTovarData.Tovar != null) {
			var slotType = EquippedTovarData.Tovar._Type;
            // Herb counts as decor too; the range test relies on the SlotType declaration order,
            // so every type declared from decor_bort to decor_nose is treated as decor.
            if(slotType == AWE_global.SlotType.Herb || (slotType >= AWE_global.SlotType.decor_bort && slotType <= AWE_global.SlotType.decor_nose)) {
                lockIcon?.SetActive(T_Core.MyShip.LockSetDecor);
                if (T_Core.MyShip.LockSetDecor) {
                    ConfigCustomizeMobile.Instance.UnEquipSlot(this);
                }
                return;
            }
        }
    }

	public void OnDrop(PointerEventData eventData) {
		CustomizeItemMobile data = eventData.pointerDrag.GetComponent<CustomizeItemMobile>();
		if(data == null || T_Core.MyShip==null) {
			return;
		}

		// A refused herb or decor drop shows a localized message and stops here, so neither the
		// event nor the index copy below runs.
		if(T_Core.MyShip.LockSetDecor && data.TovarData != null && data.TovarData.Tovar != null) {
			var slotType = data.TovarData.Tovar._Type;
            if (slotType == AWE_global.SlotType.Herb || (slotType>=AWE_global.SlotType.decor_bort && slotType<=AWE_global.SlotType.decor_nose)) {
                H_Message.ShowMessage("grim_reaper_lock_decor", "OK");
                return;
            }
        }

        if (data) {
            if (data.CanDragging && data.TovarData.Tovar._Type == EquipSlot.EquipType) {
                OnAcceptDrop(this, data);
            }
		}

		if(data.TovarData!=null && data.TovarData.Tovar != null) {
			// Team types keep no index; each skin type copies ConfigPanel's current selection into
			// the matching on-ship field.
			switch(data.TovarData.Tovar._Type) {
				case AWE_global.SlotType.Team_Canon:
				case AWE_global.SlotType.Team_Parus:
				case AWE_global.SlotType.Team_Abordage:
				case AWE_global.SlotType.Team_wunded:
					break;
				case AWE_global.SlotType.Herb:
                    ConfigCustomizeMobile.herbIndexOnship = ConfigPanel.HerbIndex;
					break;
				case AWE_global.SlotType.Flag:
                    ConfigCustomizeMobile.flagIndexOnship = ConfigPanel.FlagIndex;
					break;
				case AWE_global.SlotType.decor_nose:
                    ConfigCustomizeMobile.noseIndexOnship = ConfigPanel.Decor_Index_Nose;
					break;
				case AWE_global.SlotType.Case_color:
                    ConfigCustomizeMobile.caseIndexOnship = ConfigPanel.CaseColorIndex;
					break;
				case AWE_global.SlotType.decor_aura:
                    ConfigCustomizeMobile.auraIndexOnship = ConfigPanel.Decor_Index_Aura;
					break;
				case AWE_global.SlotType.decor_bort:
                    ConfigCustomizeMobile.bortIndexOnship = ConfigPanel.Decor_Index_Bort;
					break;
				case AWE_global.SlotType.decor_patch:
                    ConfigCustomizeMobile.patchIndexOnship = ConfigPanel.Decor_Index_Patch;
					break;
				case AWE_global.SlotType.decor_water:
                    ConfigCustomizeMobile.waterIndexOnship = ConfigPanel.Decor_Index_Watr;
					break;
			}
		}
	}

    private void SnapTo(RectTransform target) {
        // Layout is rebuilt first so the positions read below are current.
        Canvas.ForceUpdateCanvases();
        RectTransform content = ConfigCustomizeMobile.Instance.ScrollItemsPanelRT;
        ScrollRect scrollRect = ConfigCustomizeMobile.Instance.ScrollItemsRect;
        // Both positions are taken in the scroll rect's local space; their difference moves the
        // target to the scroll rect's origin, and the content then shifts right by one target
        // width.
        content.anchoredPosition =
            (Vector2)scrollRect.transform.InverseTransformPoint(content.position)
            - (Vector2)scrollRect.transform.InverseTransformPoint(target.position) + new Vector2(target.rect.width, 0);
    }

    /// <summary>
    /// Linear scan over the items panel's direct children that returns the first one whose tovar
    /// type matches, or null when the panel is missing or nothing matches.
    /// </summary>
    private RectTransform FindCategoryItem(AWE_global.SlotType slotType) {
		RectTransform itemsPanel = ConfigCustomizeMobile.Instance.ScrollItemsPanelRT;
		if(itemsPanel != null) {
			for(int childIndex = 0; childIndex < itemsPanel.childCount; childIndex++) {
				CustomizeItemMobile item = itemsPanel.GetChild(childIndex).GetComponent<CustomizeItemMobile>();
				if(item != null) {
					var tovData = item.TovarData;
					if(tovData!=null) {
						var tovar = tovData.Tovar;
						if(tovar != null && tovar._Type == slotType) {
							return itemsPanel.GetChild(childIndex).GetComponent<RectTransform>();
						}
					}
				}
			}
		}
		return null;
	}
}
