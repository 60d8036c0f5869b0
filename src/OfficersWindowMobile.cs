/*
 * Drives the mobile window for one officer category. Show fills a fixed row of slot widgets with
 * equipped officers, then owned unequipped ones, then empty placeholders, and turns on one slot's
 * toggle. Selecting a slot through OfficerSlotToggleOnChanged moves a shared selection marker,
 * fills the title, description and stat rows, and sets the action button to assign or unequip.
 * ActionButtonOnClick writes the change to the saved profile's slot table and to the officer's
 * SlotIndex, then asks the ship team view to refresh. The marker is created in Show and destroyed
 * in OnDisable, so Show must run before any slot is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfficersWindowMobile : SingletonMonoBehaviour<OfficersWindowMobile>
{
    /// <summary>
    /// Serializable so the inspector can set each slot's widgets. OfficerData is filled at runtime
    /// by Show and is null for an empty placeholder slot.
    /// </summary>
    [Serializable]
    public class OfficerSlot
    {
        [SerializeField] private Toggle toggle = null;
        [SerializeField] private Image icon = null;
        [SerializeField] private Transform checkmarkPlace = null;
        [SerializeField] private Image equippedMark = null;

        public Toggle Toggle { get { return toggle; } }
        public Image Icon { get { return icon; } }
        public Transform CheckmarkPlace { get { return checkmarkPlace; } }
        /// <summary>
        /// The equipped state has no field of its own. It is the active flag of the equipped mark,
        /// so reading and writing it shows or hides that mark.
        /// </summary>
        public bool Equipped { get { return equippedMark.gameObject.activeSelf; } set { equippedMark.gameObject.SetActive(value); } }
        public OfficerData OfficerData { get; set; } = null;
    }

    [SerializeField] private TeamManageShipMobile teamManageShipMobile = null;
    [SerializeField] private Text windowTitleText = null;
    [SerializeField] public OfficerSlot[] officerSlots = null;
    [SerializeField] private Text officerTitleText = null;
    [SerializeField] private Text officerDescriptionText = null;
    [SerializeField] private Transform statsPanel = null;
    [SerializeField] private StatPanelMobile statPanelPrefab = null;
    [SerializeField] public Text actionButtonText = null;
    /// <summary>
    /// Tint applied to the icon of the selected slot. A deselected slot goes back to white.
    /// </summary>
    [SerializeField] private Color selectionColor;
    [SerializeField] private RectTransform selectionPrefab = null;
    [SerializeField] private ToggleGroup toggleGroup = null;

    /// <summary>
    /// Equip slot the window was opened for. Assignment tries this slot first.
    /// </summary>
    private EquipSlot_new selectedEquipSlot = null;
    /// <summary>
    /// Officer already in selectedEquipSlot, or null when that slot is empty. It decides which slot
    /// Show selects first.
    /// </summary>
    private OfficerData equippedOfficerData = null;
    private OfficerSlot selectedOfficerSlot = null;
    /// <summary>
    /// Equip slots of this category, searched in array order for a free one when selectedEquipSlot
    /// is taken.
    /// </summary>
    private EquipSlot_new[] allEquipSlots = null;

    /// <summary>
    /// True when the selected officer is not equipped, so the action button assigns. False means it
    /// unequips.
    /// </summary>
    private bool isAssignMode;
    /// <summary>
    /// Instance of selectionPrefab made by Show and reparented onto whichever slot is selected.
    /// </summary>
    private RectTransform selection = null;

    private void OnEnable()
    {
        // Registers a back action that only hides this window. Hiding it then runs OnDisable.
        ConfigPanel.Singleton.PushBackActionMobile(() => { gameObject.SetActive(false); });
    }

    private void OnDisable()
    {
        // Removes the marker made by Show, so each Show call makes a fresh one and none are left
        // behind.
        Destroy(selection.gameObject);
    }

    public void Show(AWE_global.SlotType officersType, EquipSlot_new selectedEquipSlot, OfficerData equippedOfficerData, EquipSlot_new[] allEquipSlots)
    {
        // The marker must exist before the toggles are set below, because selecting a slot
        // reparents it.
        selection = Instantiate(selectionPrefab);
        this.selectedEquipSlot = selectedEquipSlot;
        this.equippedOfficerData = equippedOfficerData;
        this.allEquipSlots = allEquipSlots;

        switch (officersType)
        {
            case AWE_global.SlotType.Officer_Parus:
                windowTitleText.text = H_Localization.GetTextLang("sail_officers");
                break;
            case AWE_global.SlotType.Officer_Abordage:
                windowTitleText.text = H_Localization.GetTextLang("top_deck_officers");
                break;
            case AWE_global.SlotType.Officer_Canon:
                windowTitleText.text = H_Localization.GetTextLang("gun_officers");
                break;
        }

        List<OfficerData> allOfficersData = ConfigTeamMobile.Instance.GetOfficersData(officersType);
        // SlotIndex -1 means owned but not placed in any equip slot. Any other value is the index
        // of the equip slot the officer occupies.
        List<OfficerData> equippedOfficersData = allOfficersData.FindAll((OfficerData o) => o.SlotIndex != -1);
        List<OfficerData> ownedNotEquippedOfficersData = allOfficersData.FindAll((OfficerData o) => o.SlotIndex == -1);

        // These three counts split the slot array so the loops below never run past it: equipped
        // first, then unequipped within what remains, then placeholders for the rest. With 6
        // slots, 2 equipped and 5 unequipped officers, the counts are 2, 4 and 0. With 1
        // unequipped officer they are 2, 1 and 3.
        int equippedOfficersCount = Mathf.Clamp(equippedOfficersData.Count, 0, officerSlots.Length);
        int ownedNotEquippedOfficersCount = Mathf.Clamp(ownedNotEquippedOfficersData.Count, 0, officerSlots.Length - equippedOfficersCount);
        int noOfficerCount = Mathf.Clamp(officerSlots.Length, 0, officerSlots.Length - equippedOfficersCount - ownedNotEquippedOfficersCount);

        // Running index into officerSlots shared by the three loops, so each group starts where
        // the previous one stopped.
        int usedSlotCount = 0;

        for (int i = 0; i < equippedOfficersCount; i++)
        {
            var officerSlot = officerSlots[usedSlotCount];
            officerSlot.Icon.sprite = equippedOfficersData[i].Tovar.spriteIcon;
            officerSlot.Equipped = true;
            officerSlot.Toggle.interactable = true;
            officerSlot.OfficerData = equippedOfficersData[i];

            usedSlotCount++;
        }

        for (int i = 0; i < ownedNotEquippedOfficersCount; i++)
        {
            var officerSlot = officerSlots[usedSlotCount];
            officerSlot.Icon.sprite = ownedNotEquippedOfficersData[i].Tovar.spriteIcon;
            officerSlot.Equipped = false;
            officerSlot.Toggle.interactable = true;
            officerSlot.OfficerData = ownedNotEquippedOfficersData[i];

            usedSlotCount++;
        }

        // Placeholder slots show the no-officer sprite, cannot be toggled and carry no
        // OfficerData.
        for (int i = 0; i < noOfficerCount; i++)
        {
            var officerSlot = officerSlots[usedSlotCount];
            officerSlot.Icon.sprite = ConfigTeamMobile.Instance.NoOfficerSprite;
            officerSlot.Equipped = false;
            officerSlot.Toggle.interactable = false;
            officerSlot.OfficerData = null;

            usedSlotCount++;
        }

        OfficerSlot showedOfficerSlot = null;

        // Matches by Tovar, so the slot holding the officer already in this equip slot is the one
        // shown.
        if (this.equippedOfficerData != null)
        {
            showedOfficerSlot = Array.Find(officerSlots, (OfficerSlot s) => s.OfficerData.Tovar == this.equippedOfficerData.Tovar);
        }
        else
        {
            // With the equip slot empty, an owned but unequipped officer is preferred because it
            // can be assigned. Only if none exists is the first equipped officer shown.
            showedOfficerSlot = Array.Find(officerSlots, (OfficerSlot s) => !s.Equipped && s.OfficerData != null);
            
            if (showedOfficerSlot == null)
            {
                showedOfficerSlot = Array.Find(officerSlots, (OfficerSlot s) => s.Equipped);
            }
        }

        // Clearing every toggle first makes turning the chosen one on a real change. Its
        // value-changed event then fires even if that toggle was on from an earlier Show.
        for (int i = 0; i < officerSlots.Length; i++)
        {
            officerSlots[i].Toggle.isOn = false;
        }

        showedOfficerSlot.Toggle.isOn = true;

        gameObject.SetActive(true);
    }

    public void OfficerSlotToggleOnChanged(int index)
    {
        // The index is the position in officerSlots. The slot's current toggle state decides
        // whether it becomes the selection or is only untinted.
        var officerSlot = officerSlots[index];
        RefreshSelectedSlot(officerSlot);
    }

    private void RefreshSelectedSlot(OfficerSlot officerSlot)
    {
        if (officerSlot.Toggle.isOn)
        {
            selectedOfficerSlot = officerSlot;

            // Parenting without keeping world position and then zeroing the anchored position
            // centres the marker on the slot's checkmark place.
            selection.SetParent(officerSlot.CheckmarkPlace, false);
            selection.anchoredPosition = Vector2.zero;

            officerSlot.Icon.color = selectionColor;

            Tovar tovar = officerSlot.OfficerData.Tovar;
            officerTitleText.text = H_Localization.GetTextLang(tovar._ID);
            officerDescriptionText.text = H_Localization.GetTextLang(tovar._Desc);

            Dictionary<string, string> statsDictionary = GetOfficerStats(tovar);

            // Old stat rows are removed before new ones are added. Unity's Destroy takes effect at
            // the end of the frame, so childCount stays stable during this loop.
            for (int i = 0; i < statsPanel.childCount; i++)
            {
                Destroy(statsPanel.GetChild(i).gameObject);
            }

            foreach (var stat in statsDictionary)
            {
                // One row is made per stat entry. The key is localized for the title, and the
                // value is already formatted.
                StatPanelMobile statPanel = Instantiate(statPanelPrefab);
                statPanel.transform.SetParent(statsPanel, false);
                statPanel.Set(H_Localization.GetTextLang(stat.Key), stat.Value);
            }

            RefreshAssignMode(officerSlot);
        }
        else
        {
            // Turning a toggle off only restores the icon. The texts and selectedOfficerSlot keep
            // the last selected officer.
            officerSlot.Icon.color = Color.white;
        }
    }

    private void RefreshAssignMode(OfficerSlot officerSlot)
    {
        if (officerSlot.Equipped)
        {
            actionButtonText.text = H_Localization.GetTextLang("Unequip");
            isAssignMode = false;
        }
        else
        {
            actionButtonText.text = H_Localization.GetTextLang("assign");
            isAssignMode = true;
        }
    }

    public void ActionButtonOnClick()
    {
        if (isAssignMode)
        {
            // -1 in the profile's slot table marks a free equip slot. It also stays the result
            // when no free slot is found.
            int equipSlotIndex = -1;

            // The equip slot the window was opened for is used when it is free. Otherwise the
            // first free slot in allEquipSlots is taken.
            if (SavesManager.Profile.allSlotsEqIndx[selectedEquipSlot.Auto_InedxNumber].Get() == -1)
            {
                equipSlotIndex = selectedEquipSlot.Auto_InedxNumber;
            }
            else
            {
                for (int i = 0; i < allEquipSlots.Length; i++)
                {
                    if (SavesManager.Profile.allSlotsEqIndx[allEquipSlots[i].Auto_InedxNumber].Get() == -1)
                    {
                        equipSlotIndex = allEquipSlots[i].Auto_InedxNumber;
                        break;
                    }
                }
            }

            if (equipSlotIndex != -1)
            {
                // The profile slot stores the officer's TovIndex and the officer records the slot
                // index, so the two point at each other. Unequip clears both.
                SavesManager.Profile.allSlotsEqIndx[equipSlotIndex].Set(selectedOfficerSlot.OfficerData.TovIndex);
                selectedOfficerSlot.OfficerData.SlotIndex = equipSlotIndex;
                selectedOfficerSlot.Equipped = true;

                RefreshAssignMode(selectedOfficerSlot);
                RefreshTeam();
            }
            else
            {
                // No free equip slot: a message is shown and nothing is changed.
                H_Message.ShowMessage("full_team", "ok", null);
                return;
            }
        }
        else
        {
            // Uses the slot index recorded on the officer to clear the profile entry, then marks
            // the officer as unplaced.
            SavesManager.Profile.allSlotsEqIndx[selectedOfficerSlot.OfficerData.SlotIndex].Set(-1);
            selectedOfficerSlot.OfficerData.SlotIndex = -1;
            selectedOfficerSlot.Equipped = false;

            // The button flips to the opposite action for the same officer, and the ship's team
            // view is redrawn with the new assignment.
            RefreshAssignMode(selectedOfficerSlot);
            RefreshTeam();
        }
    }

    private void RefreshTeam()
    {
        teamManageShipMobile.RefreshTeam();
    }

    private Dictionary<string, string> GetOfficerStats(Tovar tovar)
    {
        // Suffix for time-based stats, with a leading space so it follows the number.
        string sec = " " + H_Localization.GetTextLang("sec");
        Dictionary<string, string> statsDictionary = new Dictionary<string, string>();

        // The stats shown depend on the officer's ID. Keys are localization keys turned into row
        // titles. An ID not listed here yields an empty dictionary, so no stat rows are drawn.
        switch (tovar._ID)
        {
            //Парусные офицеры
            case "Off_P_1":
                statsDictionary.Add("_ParuHP", GetStatValueWithPrefix(tovar._ParuHP));
                statsDictionary.Add("_Def_pars", GetStatValueWithPrefix(tovar._Def_pars));
                statsDictionary.Add("_Speed", GetStatValueWithPrefix(tovar._Speed));
                break;
            case "Off_P_2":
                // Team XP is shown as a percentage of the category's required effect through
                // GetEfficiency. For example, 30 against 120 gives +25%.
                statsDictionary.Add("_TeamXP", GetStatValueWithPrefix(GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_pars)) + "%");
                statsDictionary.Add("_Speed", GetStatValueWithPrefix(tovar._Speed));
                statsDictionary.Add("_Maneur", GetStatValueWithPrefix(tovar._Maneur));
                break;
            case "Off_P_3":
                statsDictionary.Add("_Def_pars", GetStatValueWithPrefix(tovar._Def_pars));
                statsDictionary.Add("_Maneur", GetStatValueWithPrefix(tovar._Maneur));
                break;
            case "Off_P_4":
                statsDictionary.Add("_TeamXP", GetStatValueWithPrefix(GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_pars)) + "%");
                statsDictionary.Add("_Speed", GetStatValueWithPrefix(tovar._Speed));
                statsDictionary.Add("_ParusOpening", GetStatValueWithPrefix(tovar._ParusOpening));
                break;
            case "Off_P_5":
                statsDictionary.Add("_ParuHP", GetStatValueWithPrefix(tovar._ParuHP));
                statsDictionary.Add("_ParusOpening", GetStatValueWithPrefix(tovar._ParusOpening));
                break;


            // Абордажные офицеры
            case "Off_A_1":
                statsDictionary.Add("_LootSearching", GetStatValueWithPrefix(tovar._LootSearching) + "%");
                statsDictionary.Add("_AbordDamage_min", GetStatValueWithPrefix(tovar._AbordDamage_min));
                statsDictionary.Add("_AbordDamage_max", GetStatValueWithPrefix(tovar._AbordDamage_max));
                break;
            case "Off_A_2":
                statsDictionary.Add("_AbordDamage_max", GetStatValueWithPrefix(tovar._AbordDamage_max));
                statsDictionary.Add("_AbordReload", GetStatValueWithPrefix(tovar._AbordDmg_shoot));
                statsDictionary.Add("_Def_team", GetStatValueWithPrefix(tovar._Def_team));
                break;
            case "Off_A_3":
                statsDictionary.Add("_AbordDamage_min", GetStatValueWithPrefix(tovar._AbordDamage_min));
                statsDictionary.Add("_AbordDamage_max", GetStatValueWithPrefix(tovar._AbordDamage_max));
                statsDictionary.Add("_TeamHP", GetStatValueWithPrefix(tovar._TeamHP));
                break;
            case "Off_A_4":
                statsDictionary.Add("_LootSearching", GetStatValueWithPrefix(tovar._LootSearching) + "%");
                statsDictionary.Add("_TeamHP", GetStatValueWithPrefix(tovar._TeamHP));
                statsDictionary.Add("_Def_team", GetStatValueWithPrefix(tovar._Def_team));
                break;
            case "Off_A_5":
                statsDictionary.Add("_AbordReload", GetStatValueWithPrefix(tovar._AbordDmg_shoot));
                statsDictionary.Add("_TeamHP", GetStatValueWithPrefix(tovar._TeamHP));
                break;


            //Канонирские офицеры
            case "Off_C_1":
                statsDictionary.Add("_Shoot_Precis", GetStatValueWithPrefix(tovar._Precision) + "%");
                statsDictionary.Add("_Def_case", GetStatValueWithPrefix(tovar._Def_case));
                break;
            case "Off_C_2":
                statsDictionary.Add("_TeamXP", GetStatValueWithPrefix(GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_case)) + "%");
                // Shoot zone values are scaled by 0.1 before display, so a stored 15 shows as
                // +1.5.
                statsDictionary.Add("_ShootZone_Wide", GetStatValueWithPrefix(tovar._ShootZone_Wide, 0.1f));
                statsDictionary.Add("_ShootZone_PrecisTime", GetStatValueWithPrefix(tovar._ShootZone_PrecisTime, 0.1f) + sec);
                statsDictionary.Add("_ReloadSpeed", GetStatValueWithPrefix(tovar._ReloadSpeed) + sec);
                break;
            case "Off_C_3":
                statsDictionary.Add("_CaseHP", GetStatValueWithPrefix(tovar._CaseHP));
                statsDictionary.Add("_distance", GetStatValueWithPrefix(tovar._distance));
                statsDictionary.Add("_ShootZone_PrecisTime", GetStatValueWithPrefix(tovar._ShootZone_PrecisTime, 0.1f) + sec);
                break;
            case "Off_C_4":
                statsDictionary.Add("_TeamXP", GetStatValueWithPrefix(GetEfficiency(tovar._TeamXP, ConfigPanel.__ReqEffect_case)) + "%");
                statsDictionary.Add("_ReloadSpeed", GetStatValueWithPrefix(tovar._ReloadSpeed) + sec);
                statsDictionary.Add("_ArtefMagicMax", GetStatValueWithPrefix(tovar._ArtefMagicMax));
                break;
            case "Off_C_5":
                statsDictionary.Add("_CaseHP", GetStatValueWithPrefix(tovar._CaseHP));
                statsDictionary.Add("_Shoot_Precis", GetStatValueWithPrefix(tovar._Precision) + "%");
                break;
        }

        return statsDictionary;
    }

    /// <summary>
    /// The plus sign depends on the unscaled integer, so 0 and negatives get no prefix. A coef of 1
    /// formats the integer directly, and any other coef formats the float product. For example,
    /// value -20 with coef 0.1 gives -2.
    /// </summary>
    private string GetStatValueWithPrefix(int value, float coef = 1)
    {
        string statValue;

        if (coef == 1)
        {
            statValue = value.ToString();
        }
        else
        {
            statValue = (value * coef).ToString();
        }

        if (value > 0)
        {
            return "+" + statValue;
        }

        return statValue;
    }

    public static int GetEfficiency(int value, int MaxEfficiency)
    {
        // Casts to float before dividing so the ratio is not truncated, then rounds the percentage
        // to the nearest integer. For example, 45 of 60 gives 75.
        return Mathf.RoundToInt(((float)value / (float)MaxEfficiency) * 100);
    }
}
