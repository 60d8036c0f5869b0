// The ship-configuration screens of the game scene: equipment slots, customisation, crew and officers.
using UnityEngine;
using UnityEngine.UI;
using SlotType = AWE_global.SlotType;

public static partial class GameScene
{
    // The equipment window (UI_Equip, closed at start) with its slots, the artefact window's, the decor window's and the crew window's
    // slots, the fraction slot on the HUD, and the slot details / offer list that the equipment, hold and market windows share.
    static void WireEquipment(NEW_UI_aditional ui, ConfigPanel config)
    {
        // The equipment window is moved under the UI root with SetParent(..., false), which keeps
        // its local position, rotation and scale rather than its world placement.
        UI_Equip equip = Find<UI_Equip>();
        GameObject window = equip.gameObject;
        window.transform.SetParent(ui.transform, false);
        GameObject panel = Scenes.Child(window, "SlotsPanel");
        equip.SlotsPanel = panel.GetComponent<RectTransform>();

        // Slots are stored by fixed index. A group fills its main index and the next two, as the
        // reads below of slots[main + 1] and slots[main + 2] expect. Indexes up to 63 are written,
        // so EquipSlots must be at least 64.
        var slots = new EquipSlot_new[EquipSlots];
        // The three sail groups at 0, 3 and 6 take indexes 0 to 8, and the zoom group then takes 9
        // to 11.
        for (int main = 0; main <= 6; main += 3) UiSlotGroup(slots, panel, main, SlotType.Parus);
        UiSlotGroup(slots, panel, 9, SlotType.Zoom);
        // The hull groups at 12, 15 and 18 take 12 to 20, and the guns group takes 21 to 23.
        for (int main = 12; main <= 18; main += 3) UiSlotGroup(slots, panel, main, SlotType.Case);
        UiSlotGroup(slots, panel, 21, SlotType.Guns);
        // The four artefact groups, indexes 24 to 35, are built in the artefact window rather than
        // in the equipment panel.
        for (int main = 24; main <= 33; main += 3) UiSlotGroup(slots, ui.UI_conf_artef, main, SlotType.Artefact);
        // The cannon groups take 36 to 41 and 60 to 62, so 60 comes after the ship slot 59. The
        // equipment window later names slot 60 Cannon2 and slot 39 Cannon3.
        UiSlotGroup(slots, panel, 36, SlotType.Canon);
        UiSlotGroup(slots, panel, 39, SlotType.Canon);
        UiSlotGroup(slots, panel, 60, SlotType.Canon);
        // The ship slot is a single entry at 59, made by UiSlot instead of a group.
        slots[59] = UiSlot(panel, 59, SlotType.SHIP, 59, -1, -1);
        // The window's slots also compare their item while its compare panel is open.
        foreach (EquipSlot_new slot in panel.GetComponentsInChildren<EquipSlot_new>(true)) slot.GetComponent<Button>().onClick.AddPersistentListener(slot.CompareClick);

        // The crew window holds the officer groups at 42, 45 and 48 (sail, boarding, cannon).
        // WireDecks later shows each one with its two sub-slots through config.AllSlots_New[main +
        // i].
        GameObject crew = Find<Team_managment_new>().gameObject;
        UiSlotGroup(slots, crew, 42, SlotType.Officer_Parus);
        UiSlotGroup(slots, crew, 45, SlotType.Officer_Abordage);
        UiSlotGroup(slots, crew, 48, SlotType.Officer_Canon);

        // Decoration slots are single entries at 51 to 58 and 63. Slot 52, the faction, is also
        // exposed as ui.UI_fracBtnChange and given to the faction window, while the mobile
        // customise slots skip it.
        GameObject decor = ui.UI_conf_decor;
        slots[51] = UiSlot(decor, 51, SlotType.Flag, 51, -1, -1);
        slots[52] = UiSlot(decor, 52, SlotType.Fraction, 52, -1, -1);
        slots[53] = UiSlot(decor, 53, SlotType.Herb, 53, -1, -1);
        slots[54] = UiSlot(decor, 54, SlotType.Case_color, 54, -1, -1);
        slots[55] = UiSlot(decor, 55, SlotType.decor_aura, 55, -1, -1);
        slots[56] = UiSlot(decor, 56, SlotType.decor_water, 56, -1, -1);
        slots[57] = UiSlot(decor, 57, SlotType.decor_patch, 57, -1, -1);
        slots[58] = UiSlot(decor, 58, SlotType.decor_bort, 58, -1, -1);
        slots[63] = UiSlot(decor, 63, SlotType.decor_nose, 63, -1, -1);
        // With each group taking three indexes, every index from 0 to 63 holds a slot here.
        // WireDecks reads this array later, so it must be assigned before WireCrew runs.
        config.AllSlots_New = slots;
        ui.UI_fracBtnChange = slots[52];
        // This call comes only after all decoration slots exist, because WireCustomize hands
        // slots[51] to slots[63] to the mobile windows by index.
        WireCustomize(ui, slots);
        // The ship's parameters as a change of equipment marks them: better green, worse red, else plain.
        config.Greeny_text = Color.green;
        config.Reddy_text = Color.red;
        // Unlike the two colours above, which are assigned directly, the two plain colours are set
        // by field name through SceneFile.Set.
        SceneFile.Set(config, "Normal_text_PC", Color.white);
        SceneFile.Set(config, "Normal_text_mobile", Color.white);

        // Each named field takes a group's main slot and its two sub-slots. Cannon2 reads slots 60
        // to 62, while Cannon3 reads slots 39 to 41.
        equip.Parus1 = slots[0].gameObject;
        equip.Parus1_Sub1 = slots[1].gameObject;
        equip.Parus1_Sub2 = slots[2].gameObject;
        equip.Parus2 = slots[3].gameObject;
        equip.Parus2_Sub1 = slots[4].gameObject;
        equip.Parus2_Sub2 = slots[5].gameObject;
        equip.Parus3 = slots[6].gameObject;
        equip.Parus3_Sub1 = slots[7].gameObject;
        equip.Parus3_Sub2 = slots[8].gameObject;
        equip.Zoom = slots[9].gameObject;
        equip.Zoom_Sub1 = slots[10].gameObject;
        equip.Zoom_Sub2 = slots[11].gameObject;
        equip.Case1 = slots[12].gameObject;
        equip.Case1_Sub1 = slots[13].gameObject;
        equip.Case1_Sub2 = slots[14].gameObject;
        equip.Case2 = slots[15].gameObject;
        equip.Case2_Sub1 = slots[16].gameObject;
        equip.Case2_Sub2 = slots[17].gameObject;
        equip.Case3 = slots[18].gameObject;
        equip.Case3_Sub1 = slots[19].gameObject;
        equip.Case3_Sub2 = slots[20].gameObject;
        equip.Abordage = slots[21].gameObject;
        equip.Abordage_Sub1 = slots[22].gameObject;
        equip.Abordage_Sub2 = slots[23].gameObject;
        equip.Artef1 = slots[24].gameObject;
        equip.Artef1_Sub1 = slots[25].gameObject;
        equip.Artef1_Sub2 = slots[26].gameObject;
        equip.Artef2 = slots[27].gameObject;
        equip.Artef2_Sub1 = slots[28].gameObject;
        equip.Artef2_Sub2 = slots[29].gameObject;
        equip.Artef3 = slots[30].gameObject;
        equip.Artef3_Sub1 = slots[31].gameObject;
        equip.Artef3_Sub2 = slots[32].gameObject;
        equip.Artef4 = slots[33].gameObject;
        equip.Artef4_Sub1 = slots[34].gameObject;
        equip.Artef4_Sub2 = slots[35].gameObject;
        equip.Cannon1 = slots[36].gameObject;
        equip.Cannon1_Sub1 = slots[37].gameObject;
        equip.Cannon1_Sub2 = slots[38].gameObject;
        equip.Cannon2 = slots[60].gameObject;
        equip.Cannon2_Sub1 = slots[61].gameObject;
        equip.Cannon2_Sub2 = slots[62].gameObject;
        equip.Cannon3 = slots[39].gameObject;
        equip.Cannon3_Sub1 = slots[40].gameObject;
        equip.Cannon3_Sub2 = slots[41].gameObject;
        // The main indexes are listed in the order of the named fields above, so Cannon1, Cannon2
        // and Cannon3 are 36, 60 and 39. Officers, decorations and the ship slot are left out.
        int[] mains = { 0, 3, 6, 9, 12, 15, 18, 21, 24, 27, 30, 33, 36, 60, 39 };
        equip.Slots = new GameObject[mains.Length];
        // Two sub-slots per main are interleaved. For example, i = 13 has main 60, giving
        // Slots[13] = slot 60, SlotsExtentions[26] = slot 61 and SlotsExtentions[27] = slot 62.
        equip.SlotsExtentions = new GameObject[mains.Length * 2];
        for (int i = 0; i < mains.Length; i++)
        {
            equip.Slots[i] = slots[mains[i]].gameObject;
            equip.SlotsExtentions[2 * i] = slots[mains[i] + 1].gameObject;
            equip.SlotsExtentions[2 * i + 1] = slots[mains[i] + 2].gameObject;
        }

        // The hold's items for equipping: a list whose child 0 is the item template (selection frame, icon); a tap shows the item.
        equip.ItemList = Scenes.Child(window, "ItemList");
        // itemListRT is set by name to the RectTransform of the same object as ItemList.
        SceneFile.Set(equip, "itemListRT", equip.ItemList.GetComponent<RectTransform>());
        GameObject equipItem = Scenes.Child(equip.ItemList, "Item", typeof(Image), typeof(Button), typeof(Equip_Item), typeof(PredlogItem));
        // A tap on an item runs its PredlogItem.ClickOnMe; Equip_Item and PredlogItem sit on that
        // same object.
        equipItem.GetComponent<Button>().onClick.AddPersistentListener(equipItem.GetComponent<PredlogItem>().ClickOnMe);
        UiWindow(equipItem, "Selection");
        Scenes.Child(equipItem, "Icon", typeof(Image));
        // The item's Amount text becomes the Equip_Item's CurrentTowarAmount.
        equipItem.GetComponent<Equip_Item>().CurrentTowarAmount = UiText(equipItem, "Amount");
        // The template is turned off once it is built, so it is not shown as an item itself.
        equipItem.SetActive(false);
        equip.SlotList = Scenes.Child(window, "SlotList");
        equip.ContentList = Scenes.Child(window, "ContentList");
        equip.ItemsBG = Scenes.Child(window, "ItemsBG");
        equip.ItemsBG_hide = Scenes.Child(window, "ItemsBG_hide");
        equip.ItemsDescribtion = Scenes.Child(window, "ItemsDescribtion");
        // The drop-target template carries a fixed label in its Text child.
        equip.SelectorTemplate = UiWindow(window, "SelectorTemplate");
        UiText(equip.SelectorTemplate, "Text", "Drop here");
        equip.CantReconfigTXT = UiWindow(window, "CantReconfigTXT");
        equip.UI_Artef = Scenes.Child(window, "UI_Artef");
        equip.WindowNameEquip = UiText(window, "WindowNameEquip");
        equip.WindowNameArtef = UiText(window, "WindowNameArtef");
        // The compare panel is built on the window and given the description area and the item
        // list it works with.
        equip.comparePanel = UiComparePanel(window, true, equip.ItemsDescribtion, equip.ItemList);
        // The Compare button gets ComparePanelToggle through UiButton and ComparePanelInit as a
        // second listener, so one press runs both.
        UiButton(window, "Compare", equip.ComparePanelToggle).onClick.AddPersistentListener(equip.ComparePanelInit);
        // The config bar's Equipment button lists the spare items, as EquipSlot_new.ProcessUnequip refreshes them.
        config.buttonsCONFIG[5].GetComponent<Button>().onClick.AddPersistentListener(equip.DestroyItems);
        // Both listeners go on the same config button, with DestroyItems added before CheckItems.
        config.buttonsCONFIG[5].GetComponent<Button>().onClick.AddPersistentListener(equip.CheckItems);
        ui.UI_conf_equip = window;
        // The window is closed only after all its wiring; ui.UI_conf_equip keeps the reference to
        // it.
        window.SetActive(false);

        // Slot details and the offer list (items to put in a slot, to sell or to buy), closed at start.
        ui.UI_slot_details_BG = UiWindow(ui.gameObject, "UI_slot_details_BG");
        // The details window is one object known by two names: ui.UI_slot_details and
        // config.SlotDescribe.
        ui.UI_slot_details = UiWindow(ui.gameObject, "UI_slot_details");
        GameObject details = ui.UI_slot_details;
        config.SlotDescribe = details;
        config.DescName = UiText(details, "DescName");
        config.Describe = UiText(details, "Describe");
        config.DescribeParam_title = UiText(details, "DescribeParam_title");
        config.DescribeParam_1 = UiText(details, "DescribeParam_1");
        config.Tov_Count = UiText(details, "Tov_Count");
        // UiButton is given no action here for Unequip or Change_or_Equip, so only their objects
        // go to the config. The close button does run HideEquipmentDialog.
        config.Unequip = UiButton(details, "Unequip").gameObject;
        config.Change_or_Equip = UiButton(details, "Change_or_Equip").gameObject;
        config.Close_In_describe = UiButton(details, "Close_In_describe", config.HideEquipmentDialog).gameObject;
        UiButton(details, "GoTo", config.Button_GoTo);
        // The main slot and its perk slots: a tap shows what is in that one.
        config.MainSlotAll = UiButton(details, "MainSlot", config.ClickMainSlot).gameObject;
        Scenes.Child(config.MainSlotAll, "Icon", typeof(Image));
        Scenes.Child(config.MainSlotAll, "Change", typeof(Image));
        config.PerkSlotsAllToHideOrShow = new GameObject[3];
        UnityEngine.Events.UnityAction[] perkClicks = { config.ClickPerkSlot_1, config.ClickPerkSlot_2, config.ClickPerkSlot_3 };
        // Children are numbered from 0 but handlers from 1: for i = 0, PerkSlot0 calls
        // ClickPerkSlot_1, and for i = 2, PerkSlot2 calls ClickPerkSlot_3.
        for (int i = 0; i < 3; i++)
        {
            config.PerkSlotsAllToHideOrShow[i] = UiButton(details, "PerkSlot" + i, perkClicks[i]).gameObject;
            Scenes.Child(config.PerkSlotsAllToHideOrShow[i], "Icon", typeof(Image));
            Scenes.Child(config.PerkSlotsAllToHideOrShow[i], "Change", typeof(Image));
        }
        // There is one selector per slot of the details view: M for the main slot, and P1 to P3
        // for the three perk slots.
        config.Selector_M = UiWindow(details, "Selector_M");
        config.Selector_P1 = UiWindow(details, "Selector_P1");
        config.Selector_P2 = UiWindow(details, "Selector_P2");
        config.Selector_P3 = UiWindow(details, "Selector_P3");

        ui.UI_slot_predlog = UiWindow(ui.gameObject, "UI_slot_predlog");
        GameObject list = Scenes.Child(ui.UI_slot_predlog, "ItemsPredlog_LIST");
        // The offer list's RectTransform goes to the config, and its Selector is created as a
        // child of that list.
        config.ItemsPredlog_LIST = list.GetComponent<RectTransform>();
        config.Selector = UiWindow(list, "Selector");
        config.Prev = UiButton(ui.UI_slot_predlog, "Prev");
        // Prev and Next each pass the same fixed value, 200f, to their handler on every click.
        config.Prev.onClick.AddPersistentListener<float>(config.Click_Prev, 200f);
        config.Next = UiButton(ui.UI_slot_predlog, "Next");
        config.Next.onClick.AddPersistentListener<float>(config.Click_Next, 200f);
        config.ItemPredlogPrefab = UiItemPredlogPrefab();

        // The offer's action panel: buy (with up to three goods to give), equip, move, throw away, sell, amount.
        ui.FF_PANEL = UiWindow(ui.gameObject, "FF_PANEL");
        // Each action is a child window of FF_PANEL, and ui keeps each one in its own field.
        GameObject ff = ui.FF_PANEL;
        ui.FF_BuySimple = UiWindow(ff, "FF_BuySimple");
        // The buy and sell buttons (the trade lesson listens to them).
        ui.FF_BuySimple.AddComponent<Button>().onClick.AddPersistentListener(config.BUY_DEFAULT);
        ui.FF_BuySimple_price_all = UiText(ui.FF_BuySimple, "PriceAll");
        ui.FF_BuySimple_price = UiText(ui.FF_BuySimple, "Price");
        // These three arrays share one index. Row Tovar i holds an Icon image and a Count text;
        // for example, Tovar1's icon is FF_BuySimple_tovar_icon[1].
        ui.FF_BuySimple_tovar = new GameObject[3];
        ui.FF_BuySimple_tovar_text = new Text[3];
        ui.FF_BuySimple_tovar_icon = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            ui.FF_BuySimple_tovar[i] = Scenes.Child(ui.FF_BuySimple, "Tovar" + i);
            ui.FF_BuySimple_tovar_icon[i] = Scenes.Child(ui.FF_BuySimple_tovar[i], "Icon", typeof(Image)).GetComponent<Image>();
            ui.FF_BuySimple_tovar_text[i] = UiText(ui.FF_BuySimple_tovar[i], "Count");
            // Each goods row starts hidden.
            ui.FF_BuySimple_tovar[i].SetActive(false);
        }
        ui.FF_Unequip = UiWindow(ff, "FF_Unequip");
        // Like the buy window, the unequip and equip windows get a Button added to themselves;
        // equip runs Click_Change_or_Equip.
        ui.FF_Unequip.AddComponent<Button>().onClick.AddPersistentListener(config.Click_Unequip);
        UiText(ui.FF_Unequip, "Text", "Unequip");
        ui.FF_Equip = UiWindow(ff, "FF_Equip");
        ui.FF_Equip.AddComponent<Button>().onClick.AddPersistentListener(config.Click_Change_or_Equip);
        UiText(ui.FF_Equip, "Text", "Equip");
        ui.FF_ToShip = UiWindow(ff, "FF_ToShip");
        ui.FF_ToStorage = UiWindow(ff, "FF_ToStorage");
        ui.FF_ThrowAway = UiWindow(ff, "FF_ThrowAway");
        ui.FF_Sell = UiWindow(ff, "FF_Sell");
        // Selling runs SELL_Selected, and its PriceAll and Price texts mirror the buy window's.
        ui.FF_Sell.AddComponent<Button>().onClick.AddPersistentListener(config.SELL_Selected);
        ui.FF_Sell_price_all = UiText(ui.FF_Sell, "PriceAll");
        ui.FF_Sell_price = UiText(ui.FF_Sell, "Price");
        ui.FF_Progressbar = UiWindow(ff, "FF_Progressbar");
        // The amount bar is a slider with its text, plus Minus and Plus buttons that run
        // Dec_valuer and Inc_valuer.
        ui.FF_ProgressbarSlider = Scenes.Child(ui.FF_Progressbar, "Slider", typeof(Slider)).GetComponent<Slider>();
        ui.FF_ProgressbarText = UiText(ui.FF_Progressbar, "Text");
        UiButton(ui.FF_Progressbar, "Minus", config.Dec_valuer);
        UiButton(ui.FF_Progressbar, "Plus", config.Inc_valuer);
        ui.FF_NoReconfig = UiWindow(ff, "FF_NoReconfig");
        // FF_NoReconfig carries a fixed message in its Text child.
        UiText(ui.FF_NoReconfig, "Text", "Only a port's shipyard refits the ship");
    }

    // The mobile customisation window (closed at start, opened by its HUD button, closed by its own): the decorations in the hold (ConfigCustomizeMobile),
    // each dragged onto its slot (CustomizeEquipSlotMobile); the faction window (FactionChangeMobile, closed at start, opened by
    // its HUD button, closed by its own): a toggle per faction owned.
    static void WireCustomize(NEW_UI_aditional ui, EquipSlot_new[] slots)
    {
        GameObject window = ui.UI_conf_decor_mobile;
        // The window is ui.UI_conf_decor_mobile itself; the ConfigCustomizeMobile component is
        // added to it here.
        ConfigCustomizeMobile customize = window.AddComponent<ConfigCustomizeMobile>();
        GameObject items = Scenes.Child(window, "Items", typeof(ScrollRect));
        customize.ScrollItemsRect = items.GetComponent<ScrollRect>();
        // The scroll view's Content child provides the panel RectTransform that holds the items.
        customize.ScrollItemsPanelRT = Scenes.Child(items, "Content").GetComponent<RectTransform>();
        customize.ItemPrefab = UiCustomizeItemPrefab("CustomizeItem");
        // The Drag added to the item template is what lets each item copied from it be dragged
        // onto a slot.
        customize.ItemPrefab.gameObject.AddComponent<Drag>();
        // Slot 52, the faction, is left out of this list because the faction window below takes
        // it.
        foreach (int index in new[] { 51, 53, 54, 55, 56, 57, 58, 63 })
        {
            GameObject go = Scenes.Child(window, "Slot" + index, typeof(Image), typeof(Button), typeof(CustomizeEquipSlotMobile), typeof(PopupInfoMobile));
            CustomizeEquipSlotMobile slot = go.GetComponent<CustomizeEquipSlotMobile>();
            go.GetComponent<Button>().onClick.AddPersistentListener(slot.CustomizeSlotOnClick);
            // Each mobile slot is bound to the equipment slot with the same index; for example,
            // Slot55 is bound to slots[55]. Its icon, highlight, popup and lock are set alongside.
            SceneFile.Set(slot, "equipSlot", slots[index]);
            SceneFile.Set(slot, "iconImage", Scenes.Child(go, "Icon", typeof(Image)).GetComponent<Image>());
            SceneFile.Set(slot, "highlightImage", UiWindow(go, "Highlight").AddComponent<Image>());
            SceneFile.Set(slot, "popupInfo", go.GetComponent<PopupInfoMobile>());
            SceneFile.Set(slot, "lockIcon", UiWindow(go, "Lock"));
        }
        // The open button sits on the UI root rather than inside the window, so it stays visible
        // while the window is closed; the lambda captures the window.
        UiButton(ui.gameObject, "CustomizeBtn", () => window.SetActive(true));
        UiButton(window, "Close", () => window.SetActive(false));

        GameObject factions = ui.UI_faction_change_mobile;
        // FactionChangeMobile is added to ui.UI_faction_change_mobile, and its fields are set by
        // name like the slots above.
        FactionChangeMobile change = factions.AddComponent<FactionChangeMobile>();
        SceneFile.Set(change, "factionTitleText", UiText(factions, "Title"));
        SceneFile.Set(change, "factionsPanel", Scenes.Child(factions, "Factions", typeof(ToggleGroup)).GetComponent<ToggleGroup>());
        // The faction entries are built by the same item builder as the decorations, under the
        // name FactionItem.
        SceneFile.Set(change, "factionItemPrefab", UiCustomizeItemPrefab("FactionItem"));
        // slots[52] given here is the same object as ui.UI_fracBtnChange.
        SceneFile.Set(change, "factionEquipSlot", slots[52]);
        SceneFile.Set(change, "selectionPrefab", UiPrefab("FactionSelection", typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>());
        UiButton(ui.gameObject, "FactionChangeBtn", () => factions.SetActive(true));
        UiButton(factions, "Close", () => factions.SetActive(false));
    }

    // An item to choose or drag: its icon, lock mark, toggle and the place of the selection frame.
    static CustomizeItemMobile UiCustomizeItemPrefab(string name)
    {
        // UiPrefab puts the Image, Toggle and CustomizeItemMobile on one object, and the Toggle
        // stored below is that same component.
        GameObject go = UiPrefab(name, typeof(RectTransform), typeof(Image), typeof(Toggle), typeof(CustomizeItemMobile));
        CustomizeItemMobile item = go.GetComponent<CustomizeItemMobile>();
        item.IconImage = Scenes.Child(go, "Icon", typeof(Image)).GetComponent<Image>();
        item.LockImage = UiWindow(go, "Lock").AddComponent<Image>();
        item.Toggle = go.GetComponent<Toggle>();
        item.SelectionPlace = Scenes.Child(go, "Selection").transform;
        return item;
    }

    // The crew window (Team_managment_new, closed at start; NEW_UI_aditional.Awake opens it once so its Awake runs, as the day's
    // wages read it) and the captain's skills window (Skills, closed at start).
    static void WireCrew(NEW_UI_aditional ui, ConfigPanel config)
    {
        Team_managment_new team = Find<Team_managment_new>();
        GameObject window = team.gameObject;
        // The crew window is moved under the UI root while keeping its local placement, then
        // filled in.
        window.transform.SetParent(ui.transform, false);
        team.TabernBG = Scenes.Child(window, "TabernBG", typeof(Image));
        team.TabernBG_2 = Scenes.Child(window, "TabernBG_2", typeof(Image));
        team.TabernBG_3 = Scenes.Child(window, "TabernBG_3", typeof(Image));
        // Many<Image> is called with a count of 4 to fill team_case.
        team.team_case = Many<Image>(window, "TeamCase", 4);
        // The tavern's hire buttons (shown in a town with a tavern): a gun crewman of rank 2, 3 or 4, with his price.
        GameObject[] tavern = { team.TabernBG, team.TabernBG_2, team.TabernBG_3 };
        config.Hire_Price_output = new Text[tavern.Length];
        for (int i = 0; i < tavern.Length; i++)
        {
            // Tavern i hires rank i + 2: TabernBG calls Click_HIRE_BTN(2) and TabernBG_3 calls it
            // with 4. The price text under each Hire button goes to Hire_Price_output[i].
            Button hire = UiButton(tavern[i], "Hire", config.Click_HIRE_BTN, i + 2);
            config.Hire_Price_output[i] = UiText(hire.gameObject, "Price");
        }
        // WireDecks reads config.AllSlots_New[42] to [50], which WireEquipment assigns, so
        // WireEquipment must run first.
        WireDecks(window, config);
        ui.UI_conf_team = window;
        // The window is closed only after its decks are wired; ui.UI_conf_team keeps the
        // reference.
        window.SetActive(false);

        Skills skills = Find<Skills>();
        GameObject book = skills.gameObject;
        // The skills window is moved under the UI root in the same way, keeping its local
        // placement.
        book.transform.SetParent(ui.transform, false);
        skills.BookPanel = Scenes.Child(book, "BookPanel").GetComponent<RectTransform>();
        skills.XpPointsPanel = Scenes.Child(book, "XpPointsPanel").GetComponent<RectTransform>();
        // BooksHave and the XP Count are found under their own panels, not under the book root.
        skills.BooksHave = UiText(skills.BookPanel.gameObject, "BooksHave");
        skills.XpPointsCount = UiText(skills.XpPointsPanel.gameObject, "Count");
        UiButton(skills.BookPanel.gameObject, "WriteBook", skills.WriteBook);
        skills.Desription = UiText(book, "Desription");
        skills.Selector = UiWindow(book, "Selector").GetComponent<RectTransform>();
        // Learn and Reset are buttons with fixed labels, and the Skills component keeps their
        // objects.
        skills.LearnBtn = UiButton(book, "LearnBtn", skills.Learn).gameObject;
        UiText(skills.LearnBtn, "Text", "Learn");
        skills.ResetBtn = UiButton(book, "ResetBtn", skills.ResetAct).gameObject;
        UiText(skills.ResetBtn, "Text", "Reset");
        skills.ButtonsPos = new RectTransform[12];
        skills.ButtonsLOCK = new GameObject[12];
        // There are twelve skill buttons, Skill0 to Skill11, each calling SelectSkill with its own
        // index. ButtonsPos[i] and ButtonsLOCK[i] are button i and its Lock child.
        for (int i = 0; i < 12; i++)
        {
            GameObject button = UiButton(book, "Skill" + i, skills.SelectSkill, i).gameObject;
            skills.ButtonsPos[i] = button.GetComponent<RectTransform>();
            skills.ButtonsLOCK[i] = UiWindow(button, "Lock");
        }
        skills.SkillLevelTexts = new Text[4];
        skills.SkillLevelPrices = new Text[4];
        skills.SkillLevelImages = new Image[4];
        // There are four levels, each with a text, a price text and an image under the book root,
        // all stored at the same index.
        for (int i = 0; i < 4; i++)
        {
            skills.SkillLevelTexts[i] = UiText(book, "Level" + i);
            skills.SkillLevelPrices[i] = UiText(book, "LevelPrice" + i);
            skills.SkillLevelImages[i] = Scenes.Child(book, "LevelImage" + i, typeof(Image)).GetComponent<Image>();
        }
        // Six learned groups are made, each by Scenes.Children with a count of 4.
        skills.LearnedRepair = Scenes.Children(book, "LearnedRepair", 4);
        skills.LearnedHeal = Scenes.Children(book, "LearnedHeal", 4);
        skills.LearnedShoot = Scenes.Children(book, "LearnedShoot", 4);
        skills.LearnedArtef = Scenes.Children(book, "LearnedArtef", 4);
        skills.LearnedSail = Scenes.Children(book, "LearnedSail", 4);
        skills.LearnedAbord = Scenes.Children(book, "LearnedAbord", 4);
        // ui.UI_conf_skill references the book, which is closed last.
        ui.UI_conf_skill = book;
        book.SetActive(false);
    }

    // The crew by deck on the crew window (ConfigTeamMobile, TeamManageShipMobile): the sail, top and gun decks and the wounded, each
    // a drop place for a dragged crewman (DeckPanelMobile) holding its crewmen; the three working decks show their officer slots
    // (the equipment slots 42/45/48 and their two sub-slots); the crewman's card and the officers window open over the decks.
    static void WireDecks(GameObject window, ConfigPanel config)
    {
        GameObject decks = Scenes.Child(window, "Decks", typeof(ConfigTeamMobile));
        // ConfigTeamMobile sits on Decks and TeamManageShipMobile on its ShipDecks child. The
        // first points to the second and to the tavern component added next.
        ConfigTeamMobile team = decks.GetComponent<ConfigTeamMobile>();
        GameObject shipDecks = Scenes.Child(decks, "ShipDecks", typeof(TeamManageShipMobile));
        TeamManageShipMobile manage = shipDecks.GetComponent<TeamManageShipMobile>();
        team.teamManageShip = manage;
        team.teamManageTavern = UiWindow(decks, "Tavern").AddComponent<TeamManageTavernMobile>();

        // One star object serves every rank. It is handed to Resources.Provide under the CrewStar
        // path, and its LayoutElement goes to each crewman as starPrefab.
        GameObject star = new GameObject("Star", typeof(Image), typeof(LayoutElement));
        Resources.Provide("ScenePrefabs/Windows/CrewStar", star);
        var crewmen = new CrewmanShipMobile[ConfigTeamMobile.MaxRank];
        // Ranks run from 1 to MaxRank and are stored at rank - 1; for example, rank 1 goes to
        // crewmen[0] and is named Crewman1.
        for (int rank = 1; rank <= crewmen.Length; rank++) crewmen[rank - 1] = UiCrewmanPrefab(rank, star.GetComponent<LayoutElement>());
        SceneFile.Set(manage, "crewmanPrefabsByRank", crewmen);

        // The officers window is made before the loop because each working deck's stats take it.
        OfficersWindowMobile officers = UiOfficersWindow(decks, manage);
        // These arrays are parallel by index, but stats and officerSlots have only three entries.
        // The wounded deck (i = 3) therefore gets a crew list and no officer stats.
        CrewmanShipMobile.States[] states = { CrewmanShipMobile.States.Paru, CrewmanShipMobile.States.Aboard, CrewmanShipMobile.States.Canon, CrewmanShipMobile.States.Wounded };
        string[] fields = { "paruPanel", "aboardPanel", "canonPanel", "woundedPanel" };
        string[] stats = { "paruStats", "aboardStats", "canonStats" };
        int[] officerSlots = { 42, 45, 48 };
        for (int i = 0; i < states.Length; i++)
        {
            // Deck names come from the enum member: States.Paru gives ParuDeck, and its officer
            // stats child is named ParuOfficers.
            GameObject deck = Scenes.Child(shipDecks, states[i] + "Deck", typeof(Image), typeof(AcceptDrop), typeof(DeckPanelMobile));
            DeckPanelMobile panel = deck.GetComponent<DeckPanelMobile>();
            SceneFile.Set(panel, "teamManageShipMobile", manage);
            SceneFile.Set(panel, "teamState", states[i]);
            // The deck's Crew child goes to TeamManageShipMobile's matching field; for example, i
            // = 0 sets paruPanel.
            SceneFile.Set(manage, fields[i], Scenes.Child(deck, "Crew").transform);
            if (i < officerSlots.Length)
                SceneFile.Set(manage, stats[i], UiDeckStats(deck, states[i] + "Officers", officers, config, officerSlots[i]));
        }

        // The crewman card is a window under Decks. Its Close button only deactivates it, and
        // TeamManageShipMobile keeps it as crewmanInfoWindow.
        GameObject card = UiWindow(decks, "CrewmanInfo");
        CrewmanInfoWindowMobile info = card.AddComponent<CrewmanInfoWindowMobile>();
        SceneFile.Set(info, "titleText", UiText(card, "Title"));
        SceneFile.Set(info, "countText", UiText(card, "Count"));
        SceneFile.Set(info, "descriptionText", UiText(card, "Description"));
        SceneFile.Set(info, "statsPanel", Scenes.Child(card, "Stats").transform);
        // The card's stat rows use a CrewmanStat prefab built by UiStatPanelPrefab.
        SceneFile.Set(info, "statPanelPrefab", UiStatPanelPrefab("CrewmanStat"));
        UiButton(card, "Close", () => card.SetActive(false));
        SceneFile.Set(manage, "crewmanInfoWindow", info);
    }

    // A crewman of a rank on a deck: the body (opens his card), the action button (upgrade or heal), the rank's stars, the count;
    // dragged by his body onto another deck.
    static CrewmanShipMobile UiCrewmanPrefab(int rank, LayoutElement star)
    {
        // The prefab is a new root object, not a child of any window. Its Drag's ExtraData is the
        // crewman object itself.
        var go = new GameObject("Crewman" + rank, typeof(RectTransform), typeof(Image), typeof(Button), typeof(CrewmanShipMobile), typeof(Drag));
        CrewmanShipMobile crewman = go.GetComponent<CrewmanShipMobile>();
        // A tap on the body runs BodyButtonClick; the Action child runs ActionButtonClick and
        // starts labelled Upgrade.
        go.GetComponent<Button>().onClick.AddPersistentListener(crewman.BodyButtonClick);
        go.GetComponent<Drag>().ExtraData = go;
        // rank is set by name to the value passed in, matching the object's name and its Provide
        // path.
        SceneFile.Set(crewman, "rank", rank);
        SceneFile.Set(crewman, "bodyImage", go.GetComponent<Image>());
        Button action = UiButton(go, "Action", crewman.ActionButtonClick);
        SceneFile.Set(crewman, "actionButton", action);
        SceneFile.Set(crewman, "actionButtonText", UiText(action.gameObject, "Text", "Upgrade"));
        SceneFile.Set(crewman, "rankPanel", Scenes.Child(go, "Rank").transform);
        GameObject count = Scenes.Child(go, "Count");
        // The Count child serves as textParent and is also the parent of the count Text.
        SceneFile.Set(crewman, "textParent", count.transform);
        SceneFile.Set(crewman, "text", UiText(count, "Text"));
        SceneFile.Set(crewman, "starPrefab", star);
        // Each rank's prefab goes to Resources.Provide under its own path; for example, rank 3
        // uses ScenePrefabs/Windows/Crewman3.
        Resources.Provide("ScenePrefabs/Windows/Crewman" + rank, go);
        return crewman;
    }

    // A deck's officer slots: the equipment slot, its icon and button (opens the officers window), and the tip shown while it is empty.
    static DeckStatsMobile UiDeckStats(GameObject deck, string name, OfficersWindowMobile officers, ConfigPanel config, int mainSlot)
    {
        GameObject go = Scenes.Child(deck, name, typeof(DeckStatsMobile));
        // The stats component sits on the deck's child named after its state plus Officers.
        DeckStatsMobile stats = go.GetComponent<DeckStatsMobile>();
        SceneFile.Set(stats, "officersWindow", officers);
        stats.officerSlots = new DeckStatsMobile.OfficerSlot[3];
        for (int i = 0; i < 3; i++)
        {
            // Officer place i shows equipment slot mainSlot + i; for example, on the boarding deck
            // (45), i = 2 is slot 47.
            GameObject place = Scenes.Child(go, "Officer" + i, typeof(Image), typeof(Button), typeof(PopupInfoMobile));
            var slot = new DeckStatsMobile.OfficerSlot();
            SceneFile.Set(slot, "equipSlot", config.AllSlots_New[mainSlot + i]);
            SceneFile.Set(slot, "icon", place.GetComponent<Image>());
            SceneFile.Set(slot, "button", place.GetComponent<Button>());
            // The place's Button passes its fixed index i to OfficerSlotOnClick.
            place.GetComponent<Button>().onClick.AddPersistentListener<int>(stats.OfficerSlotOnClick, i);
            SceneFile.Set(slot, "popupInfo", place.GetComponent<PopupInfoMobile>());
            stats.officerSlots[i] = slot;
        }
        return stats;
    }

    // The officers of a deck (closed at start): three places with a toggle each, the chosen one's card and the assign/remove button.
    static OfficersWindowMobile UiOfficersWindow(GameObject parent, TeamManageShipMobile manage)
    {
        GameObject go = Scenes.Child(parent, "OfficersWindow", typeof(OfficersWindowMobile));
        // The window lives under Decks, points to the same manager as the decks, and uses yellow
        // as its selection colour.
        OfficersWindowMobile window = go.GetComponent<OfficersWindowMobile>();
        SceneFile.Set(window, "teamManageShipMobile", manage);
        SceneFile.Set(window, "windowTitleText", UiText(go, "Title"));
        SceneFile.Set(window, "officerTitleText", UiText(go, "OfficerTitle"));
        SceneFile.Set(window, "officerDescriptionText", UiText(go, "OfficerDescription"));
        SceneFile.Set(window, "statsPanel", Scenes.Child(go, "Stats").transform);
        SceneFile.Set(window, "statPanelPrefab", UiStatPanelPrefab("OfficerStat"));
        SceneFile.Set(window, "selectionColor", Color.yellow);
        SceneFile.Set(window, "selectionPrefab", UiPrefab("OfficerSelection", typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>());
        // All three toggles join one ToggleGroup, so turning one on turns the others off.
        ToggleGroup group = go.AddComponent<ToggleGroup>();
        SceneFile.Set(window, "toggleGroup", group);
        // The Action button runs ActionButtonOnClick, and only its Text is kept.
        window.actionButtonText = UiText(UiButton(go, "Action", window.ActionButtonOnClick).gameObject, "Text");
        window.officerSlots = new OfficersWindowMobile.OfficerSlot[3];
        for (int i = 0; i < 3; i++)
        {
            // Each lambda needs its own copy of i; capturing the loop variable itself would leave
            // all three reading its final value, 3.
            int index = i;
            GameObject place = Scenes.Child(go, "Officer" + i, typeof(Image), typeof(Toggle));
            Toggle toggle = place.GetComponent<Toggle>();
            toggle.group = group;
            // The toggle's new value is ignored and the handler gets only the place index. It runs
            // for a toggle the group turns off as well as for one turned on.
            toggle.onValueChanged.AddPersistentListener(isOn => window.OfficerSlotToggleOnChanged(index));
            var slot = new OfficersWindowMobile.OfficerSlot();
            SceneFile.Set(slot, "toggle", toggle);
            SceneFile.Set(slot, "icon", Scenes.Child(place, "Icon", typeof(Image)).GetComponent<Image>());
            SceneFile.Set(slot, "checkmarkPlace", Scenes.Child(place, "Checkmark").transform);
            SceneFile.Set(slot, "equippedMark", Scenes.Child(place, "Equipped", typeof(Image)).GetComponent<Image>());
            window.officerSlots[i] = slot;
        }
        // The window is closed only after its places are built; the decks' stats hold it as
        // officersWindow.
        go.SetActive(false);
        return window;
    }

    /// <summary>
    /// This builds a stat row prefab: a RectTransform root with Title and Value texts, handed to
    /// Resources.Provide under ScenePrefabs/Windows plus its name. It is used for CrewmanStat and
    /// OfficerStat.
    /// </summary>
    static StatPanelMobile UiStatPanelPrefab(string name)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(StatPanelMobile));
        StatPanelMobile panel = go.GetComponent<StatPanelMobile>();
        SceneFile.Set(panel, "titleText", UiText(go, "Title"));
        SceneFile.Set(panel, "valueText", UiText(go, "Value"));
        Resources.Provide("ScenePrefabs/Windows/" + name, go);
        return panel;
    }
}
