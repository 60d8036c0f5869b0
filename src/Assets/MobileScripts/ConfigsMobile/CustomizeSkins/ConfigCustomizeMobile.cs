using UnityEngine;
using UnityEngine.UI;

public class ConfigCustomizeMobile : SingletonMonoBehaviour<ConfigCustomizeMobile>
{
    public static int herbIndexOnship = -1;
    public static int flagIndexOnship = -1;
    public static int noseIndexOnship = -1;
    public static int caseIndexOnship = -1;
    public static int auraIndexOnship = -1;
    public static int bortIndexOnship = -1;
    public static int patchIndexOnship = -1;
    public static int waterIndexOnship = -1;

    public RectTransform ScrollItemsPanelRT;
    public ScrollRect ScrollItemsRect;

    void OnEnable()
    {
        CustomizeEquipSlotMobile.OnAcceptDrop += EquipSlot;
    }

    void OnDisable()
    {
        CustomizeEquipSlotMobile.OnAcceptDrop -= EquipSlot;
    }

    private void EquipSlot(CustomizeEquipSlotMobile slot, CustomizeItemMobile item)
    {
        SavesManager.Profile.allSlotsEqIndx[slot.EquipSlot.Auto_InedxNumber].Set(item.TovarData.TovarIndex);
        slot.EquippedTovarData = item.TovarData;
        ConfigPanel.SetIconTovar(item.TovarData.Tovar, slot.IconImage);
        item.State = CustomizeItemMobile.States.Equipped;
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    public void UnEquipSlot(CustomizeEquipSlotMobile slot)
    {
        if (slot.EquippedTovarData == null)
            return;
        SavesManager.Profile.allSlotsEqIndx[slot.EquipSlot.Auto_InedxNumber].Set(-1);
        slot.EquippedTovarData = null;
        slot.EquipSlot.UnEquip();
        ConfigPanel.SetIconTovar(null, slot.IconImage);
        ConfigPanel.CalculateShipParametrs(true, true);
    }
}
