/*
 * Shows the faction picker. While it is enabled, it lists each faction owned in the inventory and
 * pads the grid with locked placeholders. The faction the player toggles on is written into the
 * profile's faction equipment slot. OnEnable subscribes to the shared item toggle event, creates
 * the selection frame, fills the grid and hides fight bars and the pickup panel. OnDisable undoes
 * each step and recalculates ship parameters; its Show call must follow the Hide from OnEnable,
 * because FightBarPickupHiderUI restores only what Hide recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FactionChangeMobile : RectTransformMonoBehaviour
{
    [SerializeField] private Text factionTitleText;
    [SerializeField] private ToggleGroup factionsPanel;
    [SerializeField] private CustomizeItemMobile factionItemPrefab;
    [SerializeField] private Sprite emptyFactionSprite;
    [SerializeField] private EquipSlot_new factionEquipSlot;
    [SerializeField] private RectTransform selectionPrefab;

    /// <summary>
    /// A single frame instance moved onto the selected item; anchors stretched 0 to 1 with a zero
    /// sizeDelta make it fill the item's SelectionPlace.
    /// </summary>
    private RectTransform selection;

    private CustomizeItemMobile selectedItem;

    private void OnEnable()
    {
        // The subscription is made before FillFactions, so any OnToggleValueChanged raised while
        // the grid is built already reaches the handler.
        CustomizeItemMobile.OnToggleValueChanged += FactionItemOnToggleValueChanged;

        selection = Instantiate(selectionPrefab);
        selection.anchorMin = Vector2.zero;
        selection.anchorMax = Vector2.one;
        selection.gameObject.SetActive(false);

        FillFactions();

        ConfigPanel.Singleton.CurrentHelpDataMobile = null;

        FightBarPickupHiderUI.Hide();
    }

    private void OnDisable()
    {
        CustomizeItemMobile.OnToggleValueChanged -= FactionItemOnToggleValueChanged;

        Destroy(selection.gameObject);

        ClearFactions();

        ConfigPanel.CalculateShipParametrs(true);

        H_Menu.singletone.MM_ResumeOrPause(false);

        FightBarPickupHiderUI.Show();
    }

    /// <summary>
    /// Counts only Fraction products with at least one copy in the inventory (itemWhere 0). An item
    /// starts as Equipped when the faction slot's stored index equals its profile index i,
    /// otherwise as CanEquip.
    /// </summary>
    private void FillFactions()
    {
        int countFactions = 0;

        var factionItems = new List<CustomizeItemMobile>();

        for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
        {
            var tovarIndex = SavesManager.Profile.itemProduct[i];

            if (tovarIndex >= 0)
            {
                var tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[tovarIndex];

                if (tovar._Type == AWE_global.SlotType.Fraction)
                {
                    var tovarData = new TovarData(tovar, i);

                    var count = SavesManager.Profile.itemCount[i];
                    var itemWhere = SavesManager.Profile.itemWhere[i];

                    if (count >= 1 && itemWhere == 0)
                    {
                        countFactions++;
                        var factionItem = Instantiate(factionItemPrefab);
                        factionItem.transform.SetParent(factionsPanel.transform, false);
                        ConfigPanel.SetIconTovar(tovar, factionItem.IconImage, true);
                        factionItem.TovarData = tovarData;
                        factionItem.Toggle.group = factionsPanel;
                        factionItem.Toggle.isOn = false;

                        factionItems.Add(factionItem);

                        if (SavesManager.Profile.allSlotsEqIndx[factionEquipSlot.Auto_InedxNumber].Get() == i)
                        {
                            factionItem.State = CustomizeItemMobile.States.Equipped;
                        }
                        else
                        {
                            factionItem.State = CustomizeItemMobile.States.CanEquip;
                        }
                    }
                }
            }
        }

        // The grid shows 8 cells unless more factions are owned: with 3 factions, 5 locked
        // placeholders follow; with 9 or more the value is negative and none are added.
        var emptyFactions = 8 - countFactions;

        for (int i = 0; i < emptyFactions; i++)
        {
            var factionItem = Instantiate(factionItemPrefab);
            factionItem.transform.SetParent(factionsPanel.transform, false);
            factionItem.IconImage.sprite = emptyFactionSprite;
            factionItem.Toggle.group = factionsPanel;
            factionItem.Toggle.isOn = false;
            factionItem.Toggle.interactable = false;
            factionItem.State = CustomizeItemMobile.States.Locked;
            factionItem.LockImage.gameObject.SetActive(false);
            factionItem.gameObject.AddComponent<PopupInfoMobile>().TextLocalizationKeys = new[] { "popup_slot_faction" };

            factionItems.Add(factionItem);
        }

        // Switching on the equipped item's toggle makes it the group's active toggle;
        // allowSwitchOff false then stops the user from switching it off.
        var equippedFaction = factionItems.Find(i => i.State == CustomizeItemMobile.States.Equipped);

        if (equippedFaction)
        {
            equippedFaction.Toggle.isOn = true;
        }

        factionsPanel.allowSwitchOff = false;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount holds steady and every child is
    /// removed.
    /// </summary>
    private void ClearFactions()
    {
        for (int i = 0; i < factionsPanel.transform.childCount; i++)
        {
            Destroy(factionsPanel.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Only switching on is handled. The implicit bool check is false for an item destroyed by
    /// ClearFactions, so a reference left from an earlier opening is skipped. The new item gets the
    /// frame and a title localized from its product ID. Its index is stored in the faction slot
    /// before the fight bar colors are refreshed.
    /// </summary>
    private void FactionItemOnToggleValueChanged(CustomizeItemMobile factionItem, bool isOn)
    {
        if (isOn)
        {
            if (selectedItem)
            {
                selectedItem.State = CustomizeItemMobile.States.CanEquip;
            }

            selectedItem = factionItem;
            selection.gameObject.SetActive(true);
            selection.SetParent(factionItem.SelectionPlace, false);
            selection.anchoredPosition = Vector2.zero;
            selection.sizeDelta = Vector2.zero;
            factionItem.State = CustomizeItemMobile.States.Equipped;
            factionTitleText.text = H_Localization.GetTextLang(factionItem.TovarData.Tovar._ID);
            SavesManager.Profile.allSlotsEqIndx[factionEquipSlot.Auto_InedxNumber].Set(factionItem.TovarData.TovarIndex);
            Events.Singletone.UpdateAllFightBarsColor();
        }
    }
}
