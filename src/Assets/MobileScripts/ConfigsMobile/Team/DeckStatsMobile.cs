/*
 * Shows a deck's efficiency, its extra stats and its officer slots. SetOfficers reads the officers
 * of one type from ConfigTeamMobile and gives each slot an equipped icon, an add icon or a
 * disabled empty icon. Clicking a slot opens OfficersWindowMobile with the remembered type and the
 * EquipSlots of all slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DeckStatsMobile : BaseMonoBehaviour {
    /// <summary>
    /// Key is the row's root object, toggled for visibility; Value is the text that receives the
    /// value.
    /// </summary>
    [Serializable]
    class TwoTextControls : KeyValuePairClass<GameObject, Text> {

    }

    [Serializable]
    public class OfficerSlot
    {
        [SerializeField] private EquipSlot_new equipSlot;
        [SerializeField] private Image icon;
        [SerializeField] private Button button;
        [SerializeField] private PopupInfoMobile popupInfo;

        private OfficerData equippedOfficerData;

        public EquipSlot_new EquipSlot {
            get { return equipSlot; }
        }
        public Image Icon {
            get { return icon; }
        }
        public Button Button {
            get { return button; }
        }
        /// <summary>
        /// The info popup is enabled only while the slot is empty.
        /// </summary>
        public OfficerData EquippedOfficerData {
            get { return equippedOfficerData; }
            set { equippedOfficerData = value;
                popupInfo.enabled = EquippedOfficerData == null;
            }
        }
    }

    [SerializeField] private OfficersWindowMobile officersWindow;
    [SerializeField] private TwoTextControls efficiencyControls;
    [SerializeField] private TwoTextControls[] extraStatsControls;
    [SerializeField] public OfficerSlot[] officerSlots;

    /// <summary>
    /// Stored by SetOfficers and read by OfficerSlotOnClick, so a click before SetOfficers passes
    /// the field's default.
    /// </summary>
    private AWE_global.SlotType officersType;

    public void SetEfficiencyVisible(bool isVisible) {
        efficiencyControls.Key.gameObject.SetActive(isVisible);
    }

    public void SetEfficiency(int efficiency) {
        efficiencyControls.Value.text = efficiency.ToString() + "%";
    }

    public void SetExtraStat(int index, string value) {
        extraStatsControls[index].Value.text = value;
    }

    public void SetExtraStatVisible(int index, bool isVisible) {      
        extraStatsControls[index].Key.gameObject.SetActive(isVisible);
    }

    public void SetOfficers(AWE_global.SlotType officersType) {
        this.officersType = officersType;
        List<OfficerData> officersData = ConfigTeamMobile.Instance.GetOfficersData(officersType);
        // Officers that sit in no slot; each one lets a single empty slot show the add icon.
        int availableOfficers = (officersData).FindAll(o => o.SlotIndex == -1).Count;

        for (int i = 0; i < officerSlots.Length; i++) {
            OfficerSlot officerSlot = officerSlots[i];
            // A slot is filled when an officer's SlotIndex equals its Auto_InedxNumber.
            OfficerData officerData = officersData.Find(o => o.SlotIndex == officerSlot.EquipSlot.Auto_InedxNumber);
            if (officerData != null) {
                officerSlot.Icon.sprite = officerData.Tovar.spriteIcon;
                officerSlot.Button.interactable = true;
                officerSlot.EquippedOfficerData = officerData;
            } else if (availableOfficers > 0) {
                officerSlot.Icon.sprite = ConfigTeamMobile.Instance.AddSprite;
                officerSlot.Button.interactable = true;
                officerSlot.EquippedOfficerData = null;
                availableOfficers--;
            } else {
                officerSlot.Icon.sprite = ConfigTeamMobile.Instance.NoOfficerSprite;
                officerSlot.Button.interactable = false;
                officerSlot.EquippedOfficerData = null;
            }
        }
    }

    public void OfficerSlotOnClick(int index) {
        OfficerSlot officerSlot = officerSlots[index];
        officersWindow.Show(officersType, officerSlot.EquipSlot, officerSlot.EquippedOfficerData, officerSlots.Select(s => s.EquipSlot).ToArray());
    }
}
