/*
 * Drives one equipment slot in the ship equip screen. Clicking the slot gathers the items equipped
 * in its main slot and up to three linked perk slots, then asks ConfigPanel to show the matching
 * equipment list and camera; a locked perk slot offers a purchase dialog instead. The profile
 * stores each slot's equipped item in allSlotsEqIndx, indexed by the slot's Auto_InedxNumber, and
 * itemProduct maps that item to a Tovars entry. Dragging an equipped, non-decorative slot in town
 * spawns a floating copy. On release the item either moves to the slot the drag helper reports or
 * is removed, then ClickME, ProcessUnequip and UnEquip run in that order and UI_Equip is toggled
 * off and on.
 */
using System;
using System.Linq;
using Assets.Scripts.Engine.UI.Simple;
using TyphonCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipSlot_new : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Decorative types are refused by ClickME while LockSetDecor is set, cannot be dragged, and
	/// each picks its own camera in ClickME.
	/// </summary>
	public AWE_global.SlotType EquipType;

	/// <summary>
	/// When true, ClickME requests the list without the item description.
	/// </summary>
	public bool ListOnly;

	/// <summary>
	/// Index of this slot in profile.allSlotsEqIndx and ConfigPanel.AllSlots_New; it is compared
	/// with the link fields to tell which member of the group was clicked.
	/// </summary>
	public int Auto_InedxNumber;

	/// <summary>
	/// Auto_InedxNumber of the group's main slot. A negative value means the group has none, and
	/// ClickME then skips it and reports it as neither visible nor enabled.
	/// </summary>
	public int MyMainLink;

	/// <summary>
	/// Linked perk slot indices, with the same negative-means-absent rule; only links 1 and 2 can
	/// be bought while BuyedPerkSlot is false.
	/// </summary>
	public int MyPerkLink_1;

	public int MyPerkLink_2;

	public int MyPerkLink_3;

	private GameObject dragObject;

	private RectTransform dragObjectRT;

	private EquipSlot_newDrag equipSlot_newDrag;

	private RectTransform equipSlotRT;

	private Button button;

	/// <summary>
	/// UnEquip clears this flag. OnBeginDrag refuses to start a drag while it is false, and
	/// OnEndDrag reads it on the target's sub-slots to find a free one.
	/// </summary>
	private bool equiped;

	public bool Visible = true;

	public bool Enabled = true;

	/// <summary>
	/// While false, ClickME shows the purchase dialog instead of the list; the dialog's confirm
	/// action sets it true together with Enabled and the opened sprite.
	/// </summary>
	public bool BuyedPerkSlot = true;

	private bool equipUpgradeToFirstSubSlot = true;

	/// <summary>
	/// The sub-slots are found by child position, so the hierarchy must keep them as the third and
	/// fourth children; OnEndDrag reads them on the drop target.
	/// </summary>
	public EquipSlot_new FirstUpgradeSubSlot => transform.GetChild(2).GetComponent<EquipSlot_new>();

	public EquipSlot_new SecondUpgradeSubSlot => transform.GetChild(3).GetComponent<EquipSlot_new>();

	public bool SubSlotForOverequipIsFirst{
		get{
			return equipUpgradeToFirstSubSlot;
		}
		set{
			equipUpgradeToFirstSubSlot = value;
		}
	}

	public GameObject DragObject => dragObject;

	public bool Equiped
	{
		get
		{
			return equiped;
		}
		set
		{
			equiped = value;
		}
	}

	/// <summary>
	/// Acts only while the compare panel is open. It looks up the item equipped in this slot, where
	/// -1 means empty and nothing is shown, displays it as the equipped side and marks this slot
	/// with the right sign.
	/// </summary>
	public void CompareClick()
	{
		ComparePanel component = UI_Equip.singleton.comparePanel.GetComponent<ComparePanel>();
		if (component.gameObject.activeSelf)
		{
			SaveDataProfile profile = ConfigPanel.Singleton.Profile;
			ConfigPanel singleton = ConfigPanel.Singleton;
			Tovar tovar = null;
			if (profile.allSlotsEqIndx[Auto_InedxNumber].Get() != -1)
			{
				tovar = singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[Auto_InedxNumber]]];
			}
			if (tovar != null)
			{
				component.ShowItem2Info(tovar, CompareItem.ItemHolder.Equipped);
				component.AddCompareSign(transform, ComparePanel.SignType.RightSign);
			}
		}
	}

	private void Awake()
	{
		button = GetComponent<Button>();
	}

	private void Start()
	{
		// The (bool) cast uses Unity's object check, so a slot without a Button gets no click
		// listener.
		if ((bool)button)
		{
			// Clicking only clears the Equiped flag; the profile is not touched here.
			button.onClick.AddListener(delegate
			{
				UnEquip();
			});
		}
		equipSlotRT = GetComponent<RectTransform>();
	}

	/// <summary>
	/// For decorative slot types, drops every click listener and calls Journal.Mute on the emptied
	/// event, then adds CompareClick so a click compares instead of unequipping.
	/// </summary>
	private void DisableOnClick()
	{
		switch (EquipType)
		{
		case AWE_global.SlotType.Herb:
		case AWE_global.SlotType.Flag:
		case AWE_global.SlotType.Fraction:
		case AWE_global.SlotType.Case_color:
		case AWE_global.SlotType.decor_nose:
		case AWE_global.SlotType.decor_bort:
			button.onClick.RemoveAllListeners();
			Journal.Mute(button.onClick);
			button.onClick.AddListener(CompareClick);
			break;
		}
	}

	private void OnEnable()
	{
	}

	public void UnEquip()
	{
		Equiped = false;
	}

	/// <summary>
	/// Visible is stored apart from the active state because ClickME reads it on the other slots in
	/// AllSlots_New to report which linked slots are shown.
	/// </summary>
	public void SetVisible(bool Vis)
	{
		Visible = Vis;
		base.gameObject.SetActive(Vis);
	}

	/// <summary>
	/// Handles a click in one of three ways. Decorative slots are refused with a message while
	/// LockSetDecor is set. An unbought perk slot offers a purchase. Otherwise the group's equipped
	/// items are gathered and passed to Show_Refresh_Equipment_Universal.
	/// </summary>
	public void ClickME()
	{
		if (T_Core.MyShip.LockSetDecor)
		{
			switch (EquipType)
			{
			case AWE_global.SlotType.Herb:
			case AWE_global.SlotType.Flag:
			case AWE_global.SlotType.Fraction:
			case AWE_global.SlotType.Case_color:
			case AWE_global.SlotType.decor_nose:
			case AWE_global.SlotType.decor_bort:
				H_Message.ShowMessage("grim_reaper_lock_decor", "OK", null);
				return;
			}
		}
		SaveDataProfile profile = ConfigPanel.Singleton.Profile;
		// Only perk links 1 and 2 have a price, so an unbought slot matching neither does nothing
		// on click.
		if (!BuyedPerkSlot)
		{
			if (Auto_InedxNumber == MyPerkLink_1)
			{
				// Runs only if the player confirms. With too few piastres it does nothing and the
				// slot stays locked; with OpenSlotPrc1 = 50 the balance drops by 50 and the slot
				// takes the opened sprite.
				Action goAction = delegate
				{
					if (profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc1))
					{
						profile.ChangePiastres(-AdvCnfg.OpenSlotPrc1, is_visual_ONLY: true);
						Analytics.singletone.EventPiastrOut("BuyPercSlot", AdvCnfg.OpenSlotPrc1.ToString());
						Enabled = true;
						GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
						BuyedPerkSlot = true;
					}
				};
				string textLang = H_Localization.GetTextLang("unl_Price1");
				// The localized text holds the token 777 as the price placeholder.
				textLang = textLang.Replace("777", AdvCnfg.OpenSlotPrc1.ToString());
				H_Message.ShowMessage("OpenModule", textLang, "Cancel", goAction);
			}
			else if (Auto_InedxNumber == MyPerkLink_2)
			{
				// Same flow as link 1 but priced with OpenSlotPrc2, still using the unl_Price1
				// text.
				Action goAction2 = delegate
				{
					if (profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc2))
					{
						profile.ChangePiastres(-AdvCnfg.OpenSlotPrc2, is_visual_ONLY: true);
						Analytics.singletone.EventPiastrOut("BuyPercSlot", AdvCnfg.OpenSlotPrc2.ToString());
						Enabled = true;
						GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
						BuyedPerkSlot = true;
					}
				};
				string textLang2 = H_Localization.GetTextLang("unl_Price1");
				textLang2 = textLang2.Replace("777", AdvCnfg.OpenSlotPrc2.ToString());
				H_Message.ShowMessage("OpenModule", textLang2, "Cancel", goAction2);
			}
		}
		else
		{
			Tovar mainTovar = null;
			Tovar perk1Tovar = null;
			Tovar perk2Tovar = null;
			Tovar perk3Tovar = null;
			// -1 marks an empty or absent slot in every item index passed on below.
			int mainItemIndex = -1;
			int perk1ItemIndex = -1;
			int perk2ItemIndex = -1;
			int perk3ItemIndex = -1;
			int downgradeLinkNumber = -1;
			if (EquipType == AWE_global.SlotType.SHIP)
			{
				NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
				NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
			}
			// A link counts only if it exists, its slot holds an item and that item maps to a
			// product. For example, MyMainLink = 4, allSlotsEqIndx[4] = 17 and itemProduct[17] = 3
			// give mainItemIndex = 17 and mainTovar = Tovars[3].
			if (MyMainLink >= 0 && profile.allSlotsEqIndx[MyMainLink].Get() >= 0 && profile.itemProduct[profile.allSlotsEqIndx[MyMainLink]] >= 0)
			{
				mainItemIndex = profile.allSlotsEqIndx[MyMainLink].Get();
				mainTovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[mainItemIndex]];
			}
			if (MyPerkLink_1 >= 0 && profile.allSlotsEqIndx[MyPerkLink_1].Get() >= 0 && profile.itemProduct[profile.allSlotsEqIndx[MyPerkLink_1]] >= 0)
			{
				perk1ItemIndex = profile.allSlotsEqIndx[MyPerkLink_1].Get();
				perk1Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[perk1ItemIndex]];
			}
			if (MyPerkLink_2 >= 0 && profile.allSlotsEqIndx[MyPerkLink_2].Get() >= 0 && profile.itemProduct[profile.allSlotsEqIndx[MyPerkLink_2]] >= 0)
			{
				perk2ItemIndex = profile.allSlotsEqIndx[MyPerkLink_2].Get();
				perk2Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[perk2ItemIndex]];
			}
			if (MyPerkLink_3 >= 0 && profile.allSlotsEqIndx[MyPerkLink_3].Get() >= 0 && profile.itemProduct[profile.allSlotsEqIndx[MyPerkLink_3]] >= 0)
			{
				perk3ItemIndex = profile.allSlotsEqIndx[MyPerkLink_3].Get();
				perk3Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[perk3ItemIndex]];
			}
			int itemMaxCount = 0;
			Tovar downgradeTovar = null;
			// Picks the item in the clicked slot by matching Auto_InedxNumber against the links,
			// and the later checks win if links coincide. For an empty slot it stays null, which
			// leaves itemMaxCount at 0 and turns the description off.
			if (Auto_InedxNumber == MyMainLink && mainTovar != null)
			{
				downgradeTovar = mainTovar;
				downgradeLinkNumber = mainItemIndex;
			}
			if (Auto_InedxNumber == MyPerkLink_1 && perk1Tovar != null)
			{
				downgradeTovar = perk1Tovar;
				downgradeLinkNumber = perk1ItemIndex;
			}
			if (Auto_InedxNumber == MyPerkLink_2 && perk2Tovar != null)
			{
				downgradeTovar = perk2Tovar;
				downgradeLinkNumber = perk2ItemIndex;
			}
			if (Auto_InedxNumber == MyPerkLink_3 && perk3Tovar != null)
			{
				downgradeTovar = perk3Tovar;
				downgradeLinkNumber = perk3ItemIndex;
			}
			if (downgradeTovar != null)
			{
				itemMaxCount = profile.GetTowarCountUNIVERSAL(downgradeTovar._SysIndex);
			}
			bool showDescribe = !ListOnly;
			if (showDescribe && downgradeTovar == null)
			{
				showDescribe = false;
			}
			// The selector is hidden unless the slot-offer panel is open.
			if (!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf)
			{
				ConfigPanel.Singleton.Selector.SetActive(value: false);
			}
			// Visible and Enabled are read from the linked slots in AllSlots_New, and a negative
			// link is reported as false; the list is always shown and rebuilt for this EquipType.
			ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(Auto_InedxNumber, MyMainLink, MyPerkLink_1, MyPerkLink_2, MyPerkLink_3, downgradeTovar, mainTovar, perk1Tovar, perk2Tovar, perk3Tovar, null, downgradeLinkNumber, mainItemIndex, perk1ItemIndex, perk2ItemIndex, perk3ItemIndex, -1, ListClicked: false, MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Visible, MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Visible, MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Visible, MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Visible, MyMainLink >= 0 && ConfigPanel.Singleton.AllSlots_New[MyMainLink].Enabled, MyPerkLink_1 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Enabled, MyPerkLink_2 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Enabled, MyPerkLink_3 >= 0 && ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Enabled, showDescribe, ShowList: true, RebuildList: true, EquipType, ListStore: false, ListTrum: true, ListStorage: false, itemMaxCount);
			// The camera changes only while the global map is closed. Decorative types select
			// fixed entries of the ship's LeftRightDamageCamera array; other types return to
			// H_Camera_Main unless free explore is on.
			if (!NewGlobalMap.MapShowed)
			{
				if (EquipType == AWE_global.SlotType.Flag || EquipType == AWE_global.SlotType.Fraction)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[10]);
				}
				else if (EquipType == AWE_global.SlotType.Herb)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[9]);
				}
				else if (EquipType == AWE_global.SlotType.decor_nose)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[8]);
				}
				else if (EquipType == AWE_global.SlotType.decor_bort || EquipType == AWE_global.SlotType.Case_color || EquipType == AWE_global.SlotType.decor_aura || EquipType == AWE_global.SlotType.decor_water || EquipType == AWE_global.SlotType.decor_patch)
				{
					H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[11]);
				}
				else if (!Explore.Singletone.FREE_EXPLORE)
				{
					H_camera.ChangeCamera("H_Camera_Main");
				}
			}
		}
	}

	/// <summary>
	/// True for nine decorative types; unlike the decor lists in ClickME and DisableOnClick, this
	/// one also includes aura, water and patch.
	/// </summary>
	public static bool IsSlotVisualEquipment(AWE_global.SlotType slotType)
	{
		if (slotType == AWE_global.SlotType.Herb || slotType == AWE_global.SlotType.Flag || slotType == AWE_global.SlotType.Fraction || slotType == AWE_global.SlotType.Case_color || slotType == AWE_global.SlotType.decor_nose || slotType == AWE_global.SlotType.decor_aura || slotType == AWE_global.SlotType.decor_bort || slotType == AWE_global.SlotType.decor_patch || slotType == AWE_global.SlotType.decor_water)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A drag starts only for an equipped, non-decorative slot while Events.InTown; otherwise no
	/// copy is made and OnDrag and OnEndDrag find no dragObject.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (IsSlotVisualEquipment(EquipType) || !equiped || !Events.InTown)
		{
			return;
		}
		dragObject = UnityEngine.Object.Instantiate(NEW_UI_aditional.singletne.EquipSlotDrag);
		dragObjectRT = dragObject.GetComponent<RectTransform>();
		equipSlot_newDrag = dragObject.GetComponent<EquipSlot_newDrag>();
		// The copy is parented without keeping its world position, then placed at the slot's world
		// position and given the slot icon from child 0.
		dragObject.transform.SetParent(UI_Equip.singleton.SlotsPanel.transform, worldPositionStays: false);
		dragObject.transform.position = transform.position;
		dragObject.transform.GetChild(0).GetComponent<Image>().sprite = transform.GetChild(0).GetComponent<Image>().sprite;
		UI_Equip.singleton.SelectCategory(EquipType);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (dragObject != null)
		{
			// Uses the mouse position through the UI camera rather than eventData, with the depth
			// set to 0.
			Vector3 vector = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition);
			dragObject.transform.position = new Vector3(vector.x, vector.y, 0f);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (dragObject != null)
		{
			// The drag helper decides the outcome. Apply with OtherSlot moves the item, Apply
			// false removes it, and Apply true without OtherSlot changes nothing.
			equipSlot_newDrag.OnEndDrag(eventData);
			UI_Equip.singleton.UnselectSlots();
			UI_Equip.singleton.DestroySelectors();
			if (equipSlot_newDrag.Apply)
			{
				if (equipSlot_newDrag.OtherSlot)
				{
					EquipSlot_new selectedSlot = equipSlot_newDrag.SelectedSlot;
					SaveDataProfile profile = ConfigPanel.Singleton.Profile;
					// Read before this slot is cleared, so the item can be written into the
					// target.
					int itemIndex = profile.allSlotsEqIndx[Auto_InedxNumber].Get();
					bool executeAction = false;
					// An object whose name contains "sub" is a sub-slot and goes to the target's
					// first sub-slot if empty, else the second, else it overwrites the first.
					// Other slots move straight into the target's index.
					if (!base.gameObject.name.Contains("sub"))
					{
						profile.allSlotsEqIndx[Auto_InedxNumber].Set(-1);
						profile.allSlotsEqIndx[selectedSlot.Auto_InedxNumber].Set(itemIndex);
						executeAction = true;
					}
					else if (base.gameObject.name.Contains("sub"))
					{
						if (!selectedSlot.FirstUpgradeSubSlot.Equiped)
						{
							profile.allSlotsEqIndx[Auto_InedxNumber].Set(-1);
							profile.allSlotsEqIndx[selectedSlot.FirstUpgradeSubSlot.Auto_InedxNumber].Set(itemIndex);
							executeAction = true;
						}
						else if (!selectedSlot.SecondUpgradeSubSlot.equiped)
						{
							profile.allSlotsEqIndx[Auto_InedxNumber].Set(-1);
							profile.allSlotsEqIndx[selectedSlot.SecondUpgradeSubSlot.Auto_InedxNumber].Set(itemIndex);
							executeAction = true;
						}else{
							profile.allSlotsEqIndx[Auto_InedxNumber].Set(-1);
							profile.allSlotsEqIndx[selectedSlot.FirstUpgradeSubSlot.Auto_InedxNumber].Set(itemIndex);
							executeAction = true;
						}
					}
					// After the move, ClickME runs for this slot, ProcessUnequip and UnEquip clear
					// it, and UI_Equip is disabled and re-enabled.
					if (executeAction)
					{
						ClickME();
						ProcessUnequip();
						UnEquip();
						UI_Equip.singleton.enabled = false;
						UI_Equip.singleton.enabled = true;
					}
				}
			}
			else
			{
				ClickME();
				ProcessUnequip();
				UnEquip();
				UI_Equip.singleton.enabled = false;
				UI_Equip.singleton.enabled = true;
			}
			// The drag copy is destroyed whatever the outcome.
			UnityEngine.Object.Destroy(dragObject);
		}
	}

	/// <summary>
	/// Calls Click_Unequip, closes the slot list and equipment dialog, refreshes slot and artefact
	/// icons, then rebuilds UI_Equip items with DestroyItems followed by CheckItems.
	/// </summary>
	private void ProcessUnequip()
	{
		ConfigPanel singleton = ConfigPanel.Singleton;
		singleton.Click_Unequip();
		UI_Equip.singleton.SlotList.SetActive(value: false);
		singleton.HideEquipmentDialog();
		singleton.RefreshAllSlotsIcons();
		singleton.RefreshArtefSlotsIcons();
		UI_Equip.singleton.DestroyItems();
		UI_Equip.singleton.CheckItems();
	}
}
