// The ship-configuration screens of the game scene: equipment slots, customisation, crew and officers.
using UnityEngine;
using UnityEngine.UI;
using SlotType = AWE_global.SlotType;

public static partial class GameScene
{
    // The equipment window (UI_Equip, closed at start) with its slots, the decor window's and the crew window's slots, the fraction
    // slot on the HUD, and the slot details / offer list that the equipment, hold and market windows share.
    static void WireEquipment(NEW_UI_aditional ui, ConfigPanel config)
    {
        UI_Equip equip = Find<UI_Equip>();
        GameObject window = equip.gameObject;
        window.transform.SetParent(ui.transform, false);
        GameObject panel = UiPart(window, "SlotsPanel");
        equip.SlotsPanel = panel.GetComponent<RectTransform>();

        var slots = new EquipSlot_new[EquipSlots];
        for (int main = 0; main <= 6; main += 3) UiSlotGroup(slots, panel, main, SlotType.Parus);
        UiSlotGroup(slots, panel, 9, SlotType.Zoom);
        for (int main = 12; main <= 18; main += 3) UiSlotGroup(slots, panel, main, SlotType.Case);
        UiSlotGroup(slots, panel, 21, SlotType.Guns);
        for (int main = 24; main <= 33; main += 3) UiSlotGroup(slots, panel, main, SlotType.Artefact);
        UiSlotGroup(slots, panel, 36, SlotType.Canon);
        UiSlotGroup(slots, panel, 39, SlotType.Canon);
        UiSlotGroup(slots, panel, 60, SlotType.Canon);
        slots[59] = UiSlot(panel, 59, SlotType.SHIP, 59, -1, -1);

        GameObject crew = Find<Team_managment_new>().gameObject;
        UiSlotGroup(slots, crew, 42, SlotType.Officer_Parus);
        UiSlotGroup(slots, crew, 45, SlotType.Officer_Abordage);
        UiSlotGroup(slots, crew, 48, SlotType.Officer_Canon);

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
        config.AllSlots_New = slots;
        ui.UI_fracBtnChange = slots[52];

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
        int[] mains = { 0, 3, 6, 9, 12, 15, 18, 21, 24, 27, 30, 33, 36, 60, 39 };
        equip.Slots = new GameObject[mains.Length];
        equip.SlotsExtentions = new GameObject[mains.Length * 2];
        for (int i = 0; i < mains.Length; i++)
        {
            equip.Slots[i] = slots[mains[i]].gameObject;
            equip.SlotsExtentions[2 * i] = slots[mains[i] + 1].gameObject;
            equip.SlotsExtentions[2 * i + 1] = slots[mains[i] + 2].gameObject;
        }

        // The hold's items for equipping: a list whose child 0 is the item template (selection frame, icon).
        equip.ItemList = UiPart(window, "ItemList");
        SceneFile.Set(equip, "itemListRT", equip.ItemList.GetComponent<RectTransform>());
        GameObject equipItem = UiPart(equip.ItemList, "Item", typeof(Image), typeof(Button), typeof(Equip_Item), typeof(PredlogItem));
        UiWindow(equipItem, "Selection");
        UiPart(equipItem, "Icon", typeof(Image));
        equipItem.GetComponent<Equip_Item>().CurrentTowarAmount = UiText(equipItem, "Amount");
        equipItem.SetActive(false);
        equip.SlotList = UiPart(window, "SlotList");
        equip.ContentList = UiPart(window, "ContentList");
        equip.ItemsBG = UiPart(window, "ItemsBG");
        equip.ItemsBG_hide = UiPart(window, "ItemsBG_hide");
        equip.ItemsDescribtion = UiPart(window, "ItemsDescribtion");
        equip.SelectorTemplate = UiWindow(window, "SelectorTemplate");
        equip.CantReconfigTXT = UiWindow(window, "CantReconfigTXT");
        equip.UI_Artef = UiPart(window, "UI_Artef");
        equip.WindowNameEquip = UiText(window, "WindowNameEquip");
        equip.WindowNameArtef = UiText(window, "WindowNameArtef");
        equip.comparePanel = UiComparePanel(window, true, equip.ItemsDescribtion, equip.ItemList);
        ui.UI_conf_equip = window;
        window.SetActive(false);

        // Slot details and the offer list (items to put in a slot, to sell or to buy), closed at start.
        ui.UI_slot_details_BG = UiWindow(ui.gameObject, "UI_slot_details_BG");
        ui.UI_slot_details = UiWindow(ui.gameObject, "UI_slot_details");
        GameObject details = ui.UI_slot_details;
        config.SlotDescribe = details;
        config.DescName = UiText(details, "DescName");
        config.Describe = UiText(details, "Describe");
        config.DescribeParam_title = UiText(details, "DescribeParam_title");
        config.DescribeParam_1 = UiText(details, "DescribeParam_1");
        config.Tov_Count = UiText(details, "Tov_Count");
        config.Unequip = UiButton(details, "Unequip").gameObject;
        config.Change_or_Equip = UiButton(details, "Change_or_Equip").gameObject;
        config.Close_In_describe = UiButton(details, "Close_In_describe").gameObject;
        config.MainSlotAll = UiPart(details, "MainSlot", typeof(Image));
        UiPart(config.MainSlotAll, "Icon", typeof(Image));
        UiPart(config.MainSlotAll, "Change", typeof(Image));
        config.PerkSlotsAllToHideOrShow = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            config.PerkSlotsAllToHideOrShow[i] = UiPart(details, "PerkSlot" + i, typeof(Image));
            UiPart(config.PerkSlotsAllToHideOrShow[i], "Icon", typeof(Image));
            UiPart(config.PerkSlotsAllToHideOrShow[i], "Change", typeof(Image));
        }
        config.Selector_M = UiWindow(details, "Selector_M");
        config.Selector_P1 = UiWindow(details, "Selector_P1");
        config.Selector_P2 = UiWindow(details, "Selector_P2");
        config.Selector_P3 = UiWindow(details, "Selector_P3");

        ui.UI_slot_predlog = UiWindow(ui.gameObject, "UI_slot_predlog");
        GameObject list = UiPart(ui.UI_slot_predlog, "ItemsPredlog_LIST");
        config.ItemsPredlog_LIST = list.GetComponent<RectTransform>();
        config.Selector = UiWindow(list, "Selector");
        config.Prev = UiButton(ui.UI_slot_predlog, "Prev");
        config.Next = UiButton(ui.UI_slot_predlog, "Next");
        config.ItemPredlogPrefab = UiItemPredlogPrefab();

        // The offer's action panel: buy (with up to three goods to give), equip, move, throw away, sell, amount.
        ui.FF_PANEL = UiWindow(ui.gameObject, "FF_PANEL");
        GameObject ff = ui.FF_PANEL;
        ui.FF_BuySimple = UiWindow(ff, "FF_BuySimple");
        ui.FF_BuySimple_price_all = UiText(ui.FF_BuySimple, "PriceAll");
        ui.FF_BuySimple_price = UiText(ui.FF_BuySimple, "Price");
        ui.FF_BuySimple_tovar = new GameObject[3];
        ui.FF_BuySimple_tovar_text = new Text[3];
        ui.FF_BuySimple_tovar_icon = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            ui.FF_BuySimple_tovar[i] = UiPart(ui.FF_BuySimple, "Tovar" + i);
            ui.FF_BuySimple_tovar_icon[i] = UiPart(ui.FF_BuySimple_tovar[i], "Icon", typeof(Image)).GetComponent<Image>();
            ui.FF_BuySimple_tovar_text[i] = UiText(ui.FF_BuySimple_tovar[i], "Count");
            ui.FF_BuySimple_tovar[i].SetActive(false);
        }
        ui.FF_Unequip = UiWindow(ff, "FF_Unequip");
        ui.FF_Equip = UiWindow(ff, "FF_Equip");
        ui.FF_ToShip = UiWindow(ff, "FF_ToShip");
        ui.FF_ToStorage = UiWindow(ff, "FF_ToStorage");
        ui.FF_ThrowAway = UiWindow(ff, "FF_ThrowAway");
        ui.FF_Sell = UiWindow(ff, "FF_Sell");
        ui.FF_Sell_price_all = UiText(ui.FF_Sell, "PriceAll");
        ui.FF_Sell_price = UiText(ui.FF_Sell, "Price");
        ui.FF_Progressbar = UiWindow(ff, "FF_Progressbar");
        ui.FF_ProgressbarSlider = UiPart(ui.FF_Progressbar, "Slider", typeof(Slider)).GetComponent<Slider>();
        ui.FF_ProgressbarText = UiText(ui.FF_Progressbar, "Text");
        ui.FF_NoReconfig = UiWindow(ff, "FF_NoReconfig");
    }

    // The hold / market / storage window (UI_Hold, closed at start: its OnEnable acts on the open hold) and the trade panel
    // (UI_trum_storage_market) holding Trum_managment_new, which UI_Hold hides while it is open.
    // The crew window (Team_managment_new, closed at start; NEW_UI_aditional.Awake opens it once so its Awake runs, as the day's
    // wages read it) and the captain's skills window (Skills, closed at start).
    static void WireCrew(NEW_UI_aditional ui, ConfigPanel config)
    {
        Team_managment_new team = Find<Team_managment_new>();
        GameObject window = team.gameObject;
        window.transform.SetParent(ui.transform, false);
        team.TabernBG = UiPart(window, "TabernBG", typeof(Image));
        team.TabernBG_2 = UiPart(window, "TabernBG_2", typeof(Image));
        team.TabernBG_3 = UiPart(window, "TabernBG_3", typeof(Image));
        team.team_case = new Image[4];
        for (int i = 0; i < team.team_case.Length; i++) team.team_case[i] = UiPart(window, "TeamCase" + i, typeof(Image)).GetComponent<Image>();
        config.Hire_Price_output = new[] { UiText(window, "HirePrice0"), UiText(window, "HirePrice1"), UiText(window, "HirePrice2") };
        ui.UI_conf_team = window;
        window.SetActive(false);

        Skills skills = Find<Skills>();
        GameObject book = skills.gameObject;
        book.transform.SetParent(ui.transform, false);
        skills.BookPanel = UiPart(book, "BookPanel").GetComponent<RectTransform>();
        skills.XpPointsPanel = UiPart(book, "XpPointsPanel").GetComponent<RectTransform>();
        skills.BooksHave = UiText(skills.BookPanel.gameObject, "BooksHave");
        skills.XpPointsCount = UiText(skills.XpPointsPanel.gameObject, "Count");
        skills.Desription = UiText(book, "Desription");
        skills.Selector = UiWindow(book, "Selector").GetComponent<RectTransform>();
        skills.LearnBtn = UiButton(book, "LearnBtn").gameObject;
        skills.ResetBtn = UiButton(book, "ResetBtn").gameObject;
        UiText(skills.ResetBtn, "Text");
        skills.ButtonsPos = new RectTransform[12];
        skills.ButtonsLOCK = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            GameObject button = UiButton(book, "Skill" + i).gameObject;
            skills.ButtonsPos[i] = button.GetComponent<RectTransform>();
            skills.ButtonsLOCK[i] = UiWindow(button, "Lock");
        }
        skills.SkillLevelTexts = new Text[4];
        skills.SkillLevelPrices = new Text[4];
        skills.SkillLevelImages = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            skills.SkillLevelTexts[i] = UiText(book, "Level" + i);
            skills.SkillLevelPrices[i] = UiText(book, "LevelPrice" + i);
            skills.SkillLevelImages[i] = UiPart(book, "LevelImage" + i, typeof(Image)).GetComponent<Image>();
        }
        skills.LearnedRepair = UiParts(book, "LearnedRepair", 4);
        skills.LearnedHeal = UiParts(book, "LearnedHeal", 4);
        skills.LearnedShoot = UiParts(book, "LearnedShoot", 4);
        skills.LearnedArtef = UiParts(book, "LearnedArtef", 4);
        skills.LearnedSail = UiParts(book, "LearnedSail", 4);
        skills.LearnedAbord = UiParts(book, "LearnedAbord", 4);
        ui.UI_conf_skill = book;
        book.SetActive(false);
    }

    // The journal: Journal is read while it is closed (reputation on loading, a day passing), so it stays awake and its window
    // child UI_Journal is what Call_Journal / Close_Journal open and close. Tabs: tasks, legends, goods, factions, statistics.
}
