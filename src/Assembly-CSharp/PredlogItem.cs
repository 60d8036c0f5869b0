/*
 * Handles a click on one slot in ConfigPanel's item list. The list mode comes from ConfigPanel's
 * static LAST_ flags. In-town store entries come from Events.InTown_sale_list, while trum and
 * storage entries go through profile.itemProduct into TowarListLoad.Tovars. A click stores the
 * picked Tovar in CURRENT, moves the selector onto the slot, refreshes the panel and opens a
 * counter whose maximum depends on the mode. A caught double-click then triggers change-or-equip.
 */
using UnityEngine;

public class PredlogItem : MonoBehaviour
{
  /// <summary>
  /// The last item picked by ClickOnMe, or null when the click found no item.
  /// </summary>
  public static Tovar CURRENT;
  public int MyIndex_Slot = -1;
  public int MyIndex_Item = -1;

  public Tovar GetTovar()
  {
    ConfigPanel singleton = ConfigPanel.Singleton;
    SaveDataProfile profile = singleton.Profile;
    Tovar tovar = null;
    int myIndexSlot = this.MyIndex_Slot;
    // Store mode applies only in town; otherwise the trum and storage flags decide.
    if (ConfigPanel.LAST_ListStore && Events.InTown)
    {
      if (myIndexSlot >= 0 && myIndexSlot < Events.InTown_sale_list.Length)
        tovar = Events.InTown_sale_list[myIndexSlot];
    }
    else if (ConfigPanel.LAST_ListTrum || ConfigPanel.LAST_ListStorage)
    {
      // A negative product index marks an empty slot and yields null. For example, itemProduct[3]
      // = 12 returns Tovars[12].
      int index = (int) profile.itemProduct[myIndexSlot];
      if (index >= 0)
        tovar = singleton.TowarListLoad.Tovars[index];
    }
    return tovar;
  }

  public void ClickOnMe()
  {
    ConfigPanel singleton = ConfigPanel.Singleton;
    SaveDataProfile profile = singleton.Profile;
    PredlogItem.CURRENT = null;
    // A local copy, so forcing the description on below leaves ConfigPanel's static setting
    // unchanged.
    bool LAST_ShowDescribe = ConfigPanel.LAST_ShowDescribe;
    if (Trum_managment_new.singletone.gameObject.activeSelf)
      LAST_ShowDescribe = true;
    singleton.Selector.GetComponent<RectTransform>().localPosition = this.GetComponent<RectTransform>().localPosition;
    singleton.Selector.SetActive(true);
    if (ConfigPanel.LAST_ListStore && Events.InTown)
    {
      Tovar tovar = null;
      if (this.MyIndex_Slot >= 0)
      {
        tovar = Events.InTown_sale_list[this.MyIndex_Slot];
        PredlogItem.CURRENT = tovar;
      }
      // Counter maximum is 1000 for cannonballs, 100 for ammo and 1 otherwise.
      int LAST_Universal_Counter_max_A10 = 1;
      if (tovar._Type == AWE_global.SlotType.Canonballs)
        LAST_Universal_Counter_max_A10 = 1000;
      if (tovar._Type == AWE_global.SlotType.Ammo)
        LAST_Universal_Counter_max_A10 = 100;
      NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);
      singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, tovar, -1, -1, -1, -1, -1, this.MyIndex_Slot, true, false, false, false, false, true, false, false, false, LAST_ShowDescribe, true, false, ConfigPanel.LAST_ListFilter, true, false, false, LAST_Universal_Counter_max_A10, (Sprite) null, true, false);
      singleton.Call_Universal_Counter(LAST_Universal_Counter_max_A10);
    }
    else if (ConfigPanel.LAST_ListTrum || ConfigPanel.LAST_ListStorage)
    {
      Tovar tovar = null;
      int index = (int) profile.itemProduct[this.MyIndex_Slot];
      if (index >= 0)
      {
        tovar = singleton.TowarListLoad.Tovars[index];
        PredlogItem.CURRENT = tovar;
      }
      int LAST_Universal_Counter_max_A10 = 0;
      if (tovar != null)
      {
        if (ConfigPanel.LAST_ListTrum)
        {
          LAST_Universal_Counter_max_A10 = profile.GetTowarCountUNIVERSAL(tovar._SysIndex, 0);
          // Each set slot in allSlotsEqIndx whose itemProduct entry matches this product lowers
          // the count by one. For example, 5 held with 2 such slots gives 3.
          for (int index1 = 0; index1 < singleton.AllSlots_New.Length; ++index1)
          {
            if (profile.allSlotsEqIndx[index1].Get() != -1 && (int) profile.itemProduct[(int) profile.allSlotsEqIndx[index1]] == tovar._SysIndex)
              --LAST_Universal_Counter_max_A10;
          }
        }
        if (ConfigPanel.LAST_ListStorage)
          LAST_Universal_Counter_max_A10 = profile.GetTowarCountUNIVERSAL(tovar._SysIndex, Events.InTown_SAVEINDEX);
      }
      // With Trum_managment_new open, the panel is refreshed with no remembered slot context.
      // Otherwise the LAST_ fields restore the previous slot, targets and visibility.
      if (Trum_managment_new.singletone.gameObject.activeSelf)
      {
        singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, tovar, -1, -1, -1, -1, -1, this.MyIndex_Slot, true, false, false, false, false, true, false, false, false, LAST_ShowDescribe, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum, ConfigPanel.LAST_ListStorage, LAST_Universal_Counter_max_A10, (Sprite) null, true, false);
        singleton.Call_Universal_Counter(LAST_Universal_Counter_max_A10);
      }
      else
      {
        // A remembered slot that is not list-only forces the description on.
        if (ConfigPanel.LAST_Con_MP123 >= 0 && !singleton.AllSlots_New[ConfigPanel.LAST_Con_MP123].ListOnly)
          LAST_ShowDescribe = true;
        singleton.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_MP123, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_T_MP123, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, tovar, ConfigPanel.LAST_Tindx_MP123, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, this.MyIndex_Slot, true, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1, ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3, LAST_ShowDescribe, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum, ConfigPanel.LAST_ListStorage, LAST_Universal_Counter_max_A10, (Sprite) null, true, false);
        singleton.Call_Universal_Counter(LAST_Universal_Counter_max_A10);
        // For these cosmetic filter types, change-or-equip runs at once on a single click.
        if (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Case_color || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_aura || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_bort || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_nose || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_patch || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_water || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Flag || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Fraction || ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Herb)
          singleton.Click_Change_or_Equip();
      }
    }
    // A set double-click flag is consumed here whether or not the equip button is showing.
    if (!H_input.DoubleClick_catch)
      return;
    if (T_Core.MySelf.ChangeOrEquip_BTN_remote.activeSelf)
      singleton.Click_Change_or_Equip();
    H_input.DoubleClick_catch = false;
  }
}
