/*
 * Drives a customization screen where hold items that count as visual equipment are dragged onto
 * equip slots. On enable it subscribes to the slots' drop event, fills the scroll panel with one
 * item per qualifying profile entry and shows each slot's equipped item; on disable it
 * unsubscribes and empties the panel. Equipping and unequipping write a profile entry index into
 * the profile's slot array, update the slot icon and recalculate ship parameters.
 */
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
    public CustomizeItemMobile ItemPrefab;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the static event from calling this
        // screen while it is disabled.
        CustomizeEquipSlotMobile.OnAcceptDrop += EquipSlot;
        FillItems();
        FillSlots();
    }

    void OnDisable()
    {
        CustomizeEquipSlotMobile.OnAcceptDrop -= EquipSlot;
        // Destroy is deferred to the end of the frame, so childCount stays the same while the loop
        // runs and every child is reached.
        for (int i = 0; i < ScrollItemsPanelRT.childCount; i++)
            Destroy(ScrollItemsPanelRT.GetChild(i).gameObject);
    }

    // The decorations in the hold, each an item to drag onto its slot.
    private void FillItems()
    {
        SaveDataProfile profile = SavesManager.Profile;
        // The profile arrays are parallel by entry i (product, count, location); empty entries
        // (product < 0 or count < 1) and entries outside the hold are skipped.
        for (int i = 0; i < profile.itemCount.Length; i++)
        {
            int tovarIndex = profile.itemProduct[i];
            if (tovarIndex < 0 || profile.itemCount[i] < 1 || profile.itemWhere[i] != DataSaveItemWhere.TRUM)
                continue;
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[tovarIndex];
            if (!EquipSlot_new.IsSlotVisualEquipment(tovar._Type))
                continue;
            CustomizeItemMobile item = Instantiate(ItemPrefab);
            item.transform.SetParent(ScrollItemsPanelRT, false);
            ConfigPanel.SetIconTovar(tovar, item.IconImage, true);
            // The item keeps its profile entry index i, and EquipSlot later stores that index in
            // the slot.
            item.TovarData = new TovarData(tovar, i);
        }
    }

    // Each slot shows what the profile has equipped there.
    private void FillSlots()
    {
        SaveDataProfile profile = SavesManager.Profile;
        foreach (CustomizeEquipSlotMobile slot in GetComponentsInChildren<CustomizeEquipSlotMobile>())
        {
            // The slot array holds a profile entry index rather than a product index, so the
            // product is found through itemProduct; a negative entry means the slot is empty.
            int entry = profile.allSlotsEqIndx[slot.EquipSlot.Auto_InedxNumber];
            slot.EquippedTovarData = entry < 0 ? null : new TovarData(ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[entry]], entry);
            ConfigPanel.SetIconTovar(slot.EquippedTovarData == null ? null : slot.EquippedTovarData.Tovar, slot.IconImage);
        }
    }

    private void EquipSlot(CustomizeEquipSlotMobile slot, CustomizeItemMobile item)
    {
        // The profile is written before the view and the ship parameters, so the recalculation
        // sees the new equipment.
        SavesManager.Profile.allSlotsEqIndx[slot.EquipSlot.Auto_InedxNumber].Set(item.TovarData.TovarIndex);
        slot.EquippedTovarData = item.TovarData;
        ConfigPanel.SetIconTovar(item.TovarData.Tovar, slot.IconImage);
        item.State = CustomizeItemMobile.States.Equipped;
        ConfigPanel.CalculateShipParametrs(true, true);
    }

    public void UnEquipSlot(CustomizeEquipSlotMobile slot)
    {
        // Unequipping an empty slot does nothing, and no recalculation runs.
        if (slot.EquippedTovarData == null)
            return;
        SavesManager.Profile.allSlotsEqIndx[slot.EquipSlot.Auto_InedxNumber].Set(-1);
        slot.EquippedTovarData = null;
        slot.EquipSlot.UnEquip();
        ConfigPanel.SetIconTovar(null, slot.IconImage);
        ConfigPanel.CalculateShipParametrs(true, true);
    }
}
