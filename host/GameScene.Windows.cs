// The game's windows and HUD: the sea/map HUD of NEW_UI_aditional and the windows it opens and closes (each window is the object of
// its component, or its component's own window child where the component is read while the window is closed), ConfigPanel's
// config bar, money, ship info, town panel and the 64 equipment slots, the event result window, message box, notices, menu and shop.
using UnityEngine;
using UnityEngine.UI;
using SlotType = AWE_global.SlotType;

public static partial class GameScene
{
    // Equipment slots: groups of main slot + two perk sub-slots (children 2 and 3 of the main), as PlayerShipConfig numbers them
    // (sails 0/3/6, zoom 9, hull 12/15/18, guns 21, artefacts 24..33, cannons 36/60/39), officers 42/45/48, decor and the ship.
    const int EquipSlots = 64;
    const int Fractions = SaveDataFractions.FractionsCount;

    static partial void WireWindows(GameObject canvas)
    {
        NEW_UI_aditional ui = Find<NEW_UI_aditional>();
        ConfigPanel config = Find<ConfigPanel>();
        WireHud(ui, config);
        WireTown(ui, config);
        WireEquipment(ui, config);
        WireTrade(ui, config);
        WireCrew(ui, config);
        WireJournal(ui);
        WireQuests(ui);
        WireRepair(ui);
        WireDialogs(ui);
    }

    // The HUD: what NEW_UI_aditional.LateUpdate shows and hides each frame, the config bar, the money, the ship info and the
    // windows without a component of their own (closed at start).
    static void WireHud(NEW_UI_aditional ui, ConfigPanel config)
    {
        GameObject hud = ui.gameObject;
        hud.AddComponent<CanvasGroup>();
        ui.UI_map = UiPart(hud, "UI_map");
        ui.UI_base_down = UiPart(hud, "UI_base_down");
        ui.UI_base_MENU_HELP = UiPart(hud, "UI_base_MENU_HELP");
        ui.UI_morale = UiPart(hud, "UI_morale");
        ui.UI_journBtn = UiPart(hud, "UI_journBtn", typeof(Image), typeof(Button));
        UiPart(ui.UI_journBtn, "Icon", typeof(Image));
        ui.UI_fight = UiWindow(hud, "UI_fight");
        ui.UI_fight_controll = UiPart(hud, "UI_fight_controll");
        ui.ReloadTimeL_img = UiPart(ui.UI_fight_controll, "ReloadLeft", typeof(Image)).GetComponent<Image>();
        ui.ReloadTimeL = UiText(ui.ReloadTimeL_img.gameObject, "Time");
        ui.ReloadTimeR_img = UiPart(ui.UI_fight_controll, "ReloadRight", typeof(Image)).GetComponent<Image>();
        ui.ReloadTimeR = UiText(ui.ReloadTimeR_img.gameObject, "Time");
        ui.UI_artefact_btns = UiWindow(hud, "UI_artefact_btns");
        ui.UI_fight_CanonsRotation = UiWindow(hud, "UI_fight_CanonsRotation");
        ui.UI_fight_pickup = UiWindow(hud, "UI_fight_pickup");
        ui.UI_SwitchToMap = UiPart(hud, "UI_SwitchToMap", typeof(Image), typeof(Button));
        ui.UI_SwitchToWorld = UiWindow(hud, "UI_SwitchToWorld");
        ui.UI_Zoom = UiWindow(hud, "UI_Zoom");
        ui.PauseBt = UiPart(hud, "PauseBt", typeof(Image), typeof(Button));
        ui.speedUpHighLight = UiWindow(hud, "speedUpHighLight");
        ui.UI_DailyReward_Button = UiWindow(hud, "UI_DailyReward_Button");
        ui.UI_ContaierDailyRewardAndHelpButton = UiWindow(hud, "UI_ContaierDailyRewardAndHelpButton");
        ui.skipTutBtn = UiWindow(hud, "skipTutBtn");
        ui.Map_title = UiWindow(hud, "Map_title");
        ui.Map_title_text = UiText(ui.Map_title, "Text");
        ui.Map_title_bg = ui.Map_title.AddComponent<Image>();
        GameObject title = UiPart(hud, "UI_top_title");
        ui.UI_top_title_parent = title.GetComponent<RectTransform>();
        ui.UI_top_title = UiText(title, "Text");
        title.SetActive(false);
        GameObject fraction = UiPart(hud, "UI_fraction");
        ui.UI_fraction_parent = fraction.GetComponent<RectTransform>();
        ui.UI_fraction = UiText(fraction, "Text");
        fraction.SetActive(false);
        SceneFile.Set(ui, "pc_fracButtonParrent", UiPart(hud, "FractionButton").transform);
        ui.UI_top_alert = UiBadge(hud, "UI_top_alert");
        ui.UI_top_alert.gameObject.SetActive(false);
        ui.UI_email_window = UiWindow(hud, "UI_email_window");
        ui.UI_email_field = UiPart(ui.UI_email_window, "Field", typeof(Image), typeof(InputField)).GetComponent<InputField>();
        ui.UI_email_confirm_btn = UiButton(ui.UI_email_window, "Confirm");
        ui.UI_email_cancle_btn = UiButton(ui.UI_email_window, "Cancel");
        ui.UI_faction_change_mobile = UiWindow(hud, "UI_faction_change_mobile");
        ui.UI_evnt_revard = UiWindow(hud, "UI_evnt_revard");
        ui.UI_conf_artef = UiWindow(hud, "UI_conf_artef");
        ui.UI_conf_decor = UiWindow(hud, "UI_conf_decor");
        ui.UI_conf_decor_mobile = UiWindow(hud, "UI_conf_decor_mobile");
        ui.UI_conf_team_mobile = UiWindow(hud, "UI_conf_team_mobile");
        ui.UI_slot_Functions_FF_show_on_map = UiWindow(hud, "UI_slot_Functions_FF_show_on_map");
        ui.UI_slot_Functions_FF_show_on_map_mobile = UiWindow(hud, "UI_slot_Functions_FF_show_on_map_mobile");
        SceneFile.Set(ui, "cheatsEventMonitor", UiWindow(hud, "CheatsEventMonitor"));

        // Tutorial helpers, hidden until a tutorial step shows them.
        ui.taskWindow = UiPart(hud, "TaskWindow", typeof(TaskWindow)).GetComponent<TaskWindow>();
        ui.taskWindow.TaskText = UiText(ui.taskWindow.gameObject, "Text");
        ui.taskWindow.gameObject.SetActive(false);
        ui.highlightInterface = UiPart(hud, "HighlightInterface", typeof(HighlightInterface)).GetComponent<HighlightInterface>();
        SceneFile.Set(ui.highlightInterface, "mobileTutorialButtonHighlight", UiWindow(ui.highlightInterface.gameObject, "ButtonHighlight"));
        ui.highlightInterface.gameObject.SetActive(false);
        ui.taskExplanationWindow = UiPart(hud, "TaskExplanationWindow", typeof(TaskExplanationWindow)).GetComponent<TaskExplanationWindow>();
        GameObject explanation = UiWindow(ui.taskExplanationWindow.gameObject, "Window");
        SceneFile.Set(ui.taskExplanationWindow, "explanationWindow", explanation);
        SceneFile.Set(ui.taskExplanationWindow, "explanationRT", explanation.GetComponent<RectTransform>());
        SceneFile.Set(ui.taskExplanationWindow, "explanationText", UiText(explanation, "Text"));

        // Prefabs the HUD instantiates.
        ui.PopupInfoViewMobilePrefab = UiPrefab("PopupInfoViewMobile", typeof(Image), typeof(PopupInfoViewMobile)).GetComponent<PopupInfoViewMobile>();
        SceneFile.Set(ui, "equipSlotDrag", UiPrefab("EquipSlotDrag", typeof(Image), typeof(EquipSlot_newDrag)));
        SceneFile.Set(ui, "adTimerPrefab", UiPrefab("AdvertisingTimer", typeof(AdvertisingTimer)).GetComponent<AdvertisingTimer>());
        SceneFile.Set(ui, "ghostShipsControllerPrefab", UiPrefab("GhostShipsController", typeof(GhostShipsEventController)));

        // The PC info bar (InfoBar) stays; the mobile one is destroyed by NEW_UI_aditional.Awake.
        InfoBar infoBar = Find<InfoBar>();
        infoBar.transform.SetParent(hud.transform, false);
        infoBar.Alert = UiWindow(infoBar.gameObject, "Alert");
        SceneFile.Set(ui, "ui_InfoBar_PC", infoBar.gameObject);
        SceneFile.Set(ui, "ui_InfoBar_Mobile", UiPart(hud, "InfoBarMobile"));

        // The speed-up button at sea and on the map.
        ButtonSpeedUpDown speed = Find<ButtonSpeedUpDown>();
        speed.transform.SetParent(hud.transform, false);
        speed.Icon = speed.gameObject.AddComponent<Image>();
        speed.gameObject.AddComponent<Button>();
        ui.UI_fight_victory_speedUP = speed.gameObject;

        // Money: the PC panel stays (ConfigPanel.Start), the mobile one and its XP points are destroyed.
        config.MoneyOut = UiPart(hud, "MoneyOut");
        config.Money_panel = config.MoneyOut.GetComponent<RectTransform>();
        config.PiastrOutputPC = UiText(config.MoneyOut, "Piastres");
        SceneFile.None(config, "GoldOutput");
        config.MoneyPlusIcon = UiPart(config.MoneyOut, "Plus", typeof(Image), typeof(Button));
        config.Repair_PIASTRES = UiWindow(config.MoneyOut, "Repair_PIASTRES");
        config.MoneyOutMobile = UiPart(hud, "MoneyOutMobile");
        config.PiastrOutputMobile = UiText(config.MoneyOutMobile, "Piastres");
        config.XpPointsParent = UiPart(hud, "XpPoints");
        config.XpPointsCount = UiText(config.XpPointsParent, "Count");

        // The config bar (shown at sea): decor, captain, quests, artefacts, crew, equipment, hold; its selector; back buttons.
        ui.UI_conf = UiPart(hud, "UI_conf");
        config.buttonsCONFIG = new[]
        {
            UiButton(ui.UI_conf, "Decor").gameObject, UiButton(ui.UI_conf, "HeroXP").gameObject, UiButton(ui.UI_conf, "Qwest").gameObject,
            UiButton(ui.UI_conf, "Artefact").gameObject, UiButton(ui.UI_conf, "Team").gameObject, UiButton(ui.UI_conf, "Equipment").gameObject,
            UiButton(ui.UI_conf, "Trum").gameObject,
        };
        config.SelectorCONFIG = UiWindow(ui.UI_conf, "SelectorCONFIG");
        config.AvailableSkillPoint = UiBadge(config.buttonsCONFIG[1], "AvailableSkillPoint");
        config.AvailableSkillPoint.gameObject.SetActive(false);
        config.AvailableTeamProblems = UiBadge(config.buttonsCONFIG[4], "AvailableTeamProblems");
        config.AvailableTeamProblems.gameObject.SetActive(false);
        config.AvailableShipAsSlot = UiBadge(config.buttonsCONFIG[5], "AvailableShipAsSlot");
        config.AvailableShipAsSlot.gameObject.SetActive(false);
        config.ConfigShipBtn_icon = config.buttonsCONFIG[5].GetComponent<Image>();
        config.ArtefBt = config.buttonsCONFIG[3];
        config.bgArtefBt = UiPart(config.ArtefBt, "Background", typeof(Image));
        config.shineArtefBt1 = UiPart(config.ArtefBt, "Shine1", typeof(Image));
        config.shineArtefBt2 = UiPart(config.ArtefBt, "Shine2", typeof(Image));
        config.shineArtefBt3 = UiPart(config.ArtefBt, "Shine3", typeof(Image));
        config.Barelief1 = UiPart(ui.UI_conf, "Barelief1", typeof(Image));
        config.Barelief2 = UiPart(ui.UI_conf, "Barelief2", typeof(Image));
        config.BackBtn = UiWindow(hud, "BackBtn");
        UiButton(config.BackBtn, "Button");
        config.BackBtnMobile = UiButton(hud, "BackBtnMobile");
        config.BackBtnMobile.gameObject.SetActive(false);
        Button help = UiButton(hud, "HelpButtonMobile");
        help.gameObject.SetActive(false);
        SceneFile.Set(config, "helpButtonMobile", help);
        config.XsollaEnabledWindow = UiWindow(hud, "XsollaEnabledWindow");
        config.UpdatingWindow = UiWindow(hud, "UpdatingWindow");
        config.TeamEffectivityObject = UiWindow(hud, "TeamEffectivity");

        // Totem buffs: up to six buttons with their timers.
        GameObject buffs = UiPart(hud, "Buffs");
        config.TotBufsBtns = new Image[6];
        config.TotBufsTimers = new Image[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject buff = UiPart(buffs, "Buff" + i, typeof(Image), typeof(Button));
            config.TotBufsBtns[i] = buff.GetComponent<Image>();
            config.TotBufsTimers[i] = UiPart(buff, "Timer", typeof(Image)).GetComponent<Image>();
            buff.SetActive(false);
        }

        // The ship's parameters beside the config windows.
        config.Info_ship = UiWindow(hud, "Info_ship");
        GameObject info = config.Info_ship;
        config.___info_Tov_Gruzopod = UiText(info, "Gruzopod");
        config.___info_Tov_Gruzopod_percent = UiText(info, "GruzopodPercent");
        config.___info_SHIP_speed = UiText(info, "Speed");
        config.___info_SHIP_maneur = UiText(info, "Maneur");
        config.___info_SHIP_parusOpen = UiText(info, "ParusOpen");
        config.___info_SHIP_shootCount = UiText(info, "ShootCount");
        config.___info_SHIP_reloSpeed = UiText(info, "ReloadSpeed");
        config.___info_SHIP_distance = UiText(info, "Distance");
        config.___info_SHIP_def_par = UiText(info, "DefenceSails");
        config.___info_SHIP_def_abo = UiText(info, "DefenceBoarding");
        config.___info_SHIP_def_case = UiText(info, "DefenceHull");
        config.___info_SHIP_abordageDmg = UiText(info, "BoardingDamage");
        config.___info_SHIP_abordageRelo = UiText(info, "BoardingReload");
        config.___info_SHIP_Precis = UiText(info, "Precision");
        config.___info_SHIP_PrecisTime = UiText(info, "PrecisionTime");
        config.___info_SHIP_Energy = UiText(info, "Energy");
        config.___info_SHIP_HP = UiText(info, "HP");
    }

    // The town HUD (TownPanel, closed at start): offers, letters, town buttons and the town's items (TownInfoItems hides itself in Awake).
    static void WireTown(NEW_UI_aditional ui, ConfigPanel config)
    {
        GameObject town = Find<TownPanel>().gameObject;
        town.transform.SetParent(ui.transform, false);
        GameObject offers = UiPart(town, "Offers", typeof(Image));
        config.OffersOutput = UiText(offers, "Output");
        offers.SetActive(false);
        config.Twn_Btn_MAIL = UiButton(town, "Twn_Btn_MAIL").gameObject;
        config.Twn_Btn_MAIL_TownVisit = UiButton(town, "Twn_Btn_MAIL_TownVisit").gameObject;
        config.AvailableQwestsCounter = UiBadge(UiButton(town, "QwestButton").gameObject, "AvailableQwestsCounter");
        config.AvailableQwestsCounter.gameObject.SetActive(false);
        GameObject upgrade = UiButton(town, "TownUpgradeBtn").gameObject;
        upgrade.SetActive(false);
        SceneFile.Set(config, "townUpgradeBtn", upgrade);
        GameObject upgradeBack = UiButton(town, "TownUpgradeBtnBack").gameObject;
        upgradeBack.SetActive(false);
        SceneFile.Set(config, "townUpgradeBtnBack", upgradeBack);
        GameObject buyPart = UiButton(town, "BuyShopPartButton").gameObject;
        buyPart.SetActive(false);
        SceneFile.Set(config, "buyShopPartButton", buyPart);
        ui.UI_town = town;
        town.SetActive(false);

        TownInfoItems items = Find<TownInfoItems>();
        items.transform.SetParent(ui.transform, false);
        SceneFile.Set(items, "itemsParent", UiPart(items.gameObject, "Items").transform);
        SceneFile.Set(items, "caption", UiText(items.gameObject, "Caption"));
        GameObject townItem = UiPrefab("TownInfoItem", typeof(Image));
        UiPart(townItem, "Icon", typeof(Image));
        SceneFile.Set(items, "itemPrefab", townItem);
        ui.townInfo = items.gameObject;
    }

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
    static void WireTrade(NEW_UI_aditional ui, ConfigPanel config)
    {
        GameObject trade = UiWindow(ui.gameObject, "UI_trum_storage_market");
        Trum_managment_new trum = Find<Trum_managment_new>();
        trum.transform.SetParent(trade.transform, false);
        trum.Storage = UiWindow(trum.gameObject, "Storage");
        trum.Market = UiWindow(trum.gameObject, "Market");
        trum.NoStoreText = UiWindow(trum.gameObject, "NoStoreText");
        trum.buttonAllToStorage = UiButton(trum.gameObject, "AllToStorage").gameObject;
        trum.buttonAllToShip = UiButton(trum.gameObject, "AllToShip").gameObject;
        trum.Trum_Categories = UiCategories(trum.gameObject, "Trum", 8, false);
        trum.Storage_Categories = UiCategories(trum.Storage, "Storage", 8, false);
        trum.Market_Categories = UiCategories(trum.Market, "Market", 11, false);
        ui.UI_trum_storage_market = trade;

        UI_Hold hold = Find<UI_Hold>();
        GameObject window = hold.gameObject;
        window.transform.SetParent(ui.transform, false);
        hold.WindowUpPanel = UiPart(window, "WindowUpPanel", typeof(Image)).GetComponent<Image>();
        hold.ItemsPanel = UiPart(window, "ItemsPanel", typeof(Image)).GetComponent<Image>();
        hold.WindowDownPanel = UiPart(window, "WindowDownPanel", typeof(Image)).GetComponent<Image>();
        GameObject scroll = UiPart(hold.ItemsPanel.gameObject, "Scroll", typeof(ScrollRect));
        hold.ItemsScrollRect = scroll.GetComponent<ScrollRect>();
        hold.ItemList = UiPart(scroll, "ItemList", typeof(GridLayoutGroup));
        SceneFile.Set(hold, "itemsGridLayoutGroup", hold.ItemList.GetComponent<GridLayoutGroup>());
        GameObject holdItem = UiPart(hold.ItemList, "Item", typeof(Image), typeof(Button), typeof(Hold_Item), typeof(PredlogItem));
        UiWindow(holdItem, "Selection");
        UiPart(holdItem, "Icon", typeof(Image));
        Hold_Item template = holdItem.GetComponent<Hold_Item>();
        template.itemAmountBG = UiPart(holdItem, "AmountBG", typeof(Image));
        template.itemAmount = UiText(template.itemAmountBG, "Amount");
        holdItem.SetActive(false);
        hold.ContentList = config.ItemsPredlog_LIST.gameObject;

        hold.Trum_Categories = UiCategories(window, "Category", 6, true);
        hold.All = hold.Trum_Categories[0];
        hold.Cannons = hold.Trum_Categories[1];
        hold.Rigging = hold.Trum_Categories[2];
        hold.Artefacts = hold.Trum_Categories[3];
        hold.Equipment = hold.Trum_Categories[4];
        hold.Goods = hold.Trum_Categories[5];

        hold.ItemName = UiText(window, "ItemName");
        hold.ItemDescription = UiText(window, "ItemDescription");
        hold.ItemParamsTitle = UiText(window, "ItemParamsTitle");
        hold.ItemParamsTitleOLD = UiText(window, "ItemParamsTitleOLD");
        hold.ItemParams = UiText(window, "ItemParams");
        hold.ItemParamsOLD = UiText(window, "ItemParamsOLD");
        hold.ItemParamsTitle2 = UiText(window, "ItemParamsTitle2");
        hold.ItemParams2 = UiText(window, "ItemParams2");
        hold.ItemParamsScrollRect = UiPart(window, "ItemParamsScroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
        hold.ItemAmountParam = UiText(window, "ItemAmountParam");
        hold.ItemPriceParam = UiText(window, "ItemPriceParam");
        hold.ItemWeightParam = UiText(window, "ItemWeightParam");
        hold.CapacityTXT = UiText(window, "Capacity").gameObject;
        hold.CapacitySlider = UiPart(window, "CapacitySlider", typeof(Slider)).GetComponent<Slider>();
        hold.AmountLeftBTN = UiButton(window, "AmountLeft").GetComponent<RectTransform>();
        hold.AmountCenterBTN = UiButton(window, "AmountCenter").GetComponent<RectTransform>();
        hold.AmountRightBTN = UiButton(window, "AmountRight").GetComponent<RectTransform>();
        hold.craftComponentsPanel = UiPart(window, "CraftComponents").GetComponent<RectTransform>();
        hold.craftComponentPrefab = UiPrefab("CraftComponent", typeof(Image), typeof(CraftComponentMobile)).GetComponent<CraftComponentMobile>();

        // The sell / buy / move panel of the selected item.
        hold.SellWindow = UiWindow(window, "SellWindow");
        GameObject sell = hold.SellWindow;
        hold.SellOnePanel = UiPart(sell, "SellOnePanel");
        hold.SellOneBTN = UiButton(hold.SellOnePanel, "SellOne").GetComponent<RectTransform>();
        hold.SellOneTXT = UiText(hold.SellOnePanel, "Price");
        hold.SellOneTitle = UiText(hold.SellOnePanel, "Title");
        hold.SellTenPanel = UiPart(sell, "SellTenPanel");
        hold.SellTenBTN = UiButton(hold.SellTenPanel, "SellTen").GetComponent<RectTransform>();
        hold.SellTenTXT = UiText(hold.SellTenPanel, "Price");
        hold.SellTenTitle = UiText(hold.SellTenPanel, "Title");
        hold.SellWeightTXT = UiText(sell, "Weight").gameObject;
        hold.SellWeightICN = UiPart(sell, "WeightIcon", typeof(Image));
        hold.SellCoinstICN = UiPart(sell, "CoinsIcon", typeof(Image));
        hold.compareButton = UiButton(window, "Compare");
        SceneFile.Set(hold, "comparePanel", UiComparePanel(window, false, sell, hold.ItemList));
        ui.UI_Hold_Window = window;
        window.SetActive(false);
    }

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
    static void WireJournal(NEW_UI_aditional ui)
    {
        Journal journal = Find<Journal>();
        GameObject window = UiWindow(journal.gameObject, "UI_Journal");
        ui.UI_Journal = window;
        journal.SelectorDownMenu = UiPart(window, "SelectorDownMenu").transform;
        journal.Btn_Task = UiButton(window, "Btn_Task").transform;
        journal.Btn_Lege = UiButton(window, "Btn_Lege").transform;
        journal.Btn_Immu = UiButton(window, "Btn_Immu").transform;
        journal.Btn_Frac = UiButton(window, "Btn_Frac").transform;
        journal.Btn_Stat = UiButton(window, "Btn_Stat").transform;
        SceneFile.Set(journal, "linkToQuestText", UiText(window, "LinkToQuest"));

        journal.Task = UiPart(window, "Task");
        journal.Task_describe = UiWindow(journal.Task, "Task_describe");
        journal.Task_ev_desc = UiText(journal.Task_describe, "Description");
        journal.Task_ev_choose = UiText(journal.Task_describe, "Choose");
        SceneFile.Set(journal, "taskDescribeScroll", journal.Task_describe.AddComponent<ScrollRect>());
        journal.Task_show_on_map = UiPart(journal.Task_describe, "ShowOnMap", typeof(Toggle)).GetComponent<Toggle>();
        journal.SelectorLINE_task = UiWindow(journal.Task, "SelectorLINE_task").GetComponent<RectTransform>();
        journal.Task_next = UiButton(journal.Task, "Next");
        journal.Task_prev = UiButton(journal.Task, "Prev");
        journal.Task_pages_out = UiText(journal.Task, "Pages");
        journal.Task_List = new GameObject[10];
        var toggles = new Toggle[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject line = UiPart(journal.Task, "Task" + i, typeof(Text), typeof(Toggle));
            UiPart(line, "Flag", typeof(Image));
            UiPart(line, "New", typeof(Image));
            UiPart(line, "Mark", typeof(Image));
            journal.Task_List[i] = line;
            toggles[i] = line.GetComponent<Toggle>();
            line.SetActive(false);
        }
        SceneFile.Set(journal, "taskListToggles", toggles);

        journal.Legend = UiWindow(window, "Legend");
        journal.SelectorLINE_legend = UiWindow(journal.Legend, "SelectorLINE_legend").GetComponent<RectTransform>();
        journal.Legend_next = UiButton(journal.Legend, "Next");
        journal.Legend_prev = UiButton(journal.Legend, "Prev");
        journal.Legend_pages_out = UiText(journal.Legend, "Pages");
        journal.Legend_Image = UiPart(journal.Legend, "Image", typeof(Image)).GetComponent<Image>();
        journal.Legend_Describe = UiText(journal.Legend, "Describe");
        journal.Legend_List = new GameObject[10];
        for (int i = 0; i < 10; i++) journal.Legend_List[i] = UiText(journal.Legend, "Legend" + i).gameObject;

        journal.Goods = UiWindow(window, "Goods");
        journal.SelectorLINE_goods = UiWindow(journal.Goods, "SelectorLINE_goods").GetComponent<RectTransform>();
        journal.Goods_next = UiButton(journal.Goods, "Next");
        journal.Goods_prev = UiButton(journal.Goods, "Prev");
        journal.Goods_pages_out = UiText(journal.Goods, "Pages");
        journal.Goods_List = new GameObject[3];
        for (int i = 0; i < 3; i++) journal.Goods_List[i] = UiButton(journal.Goods, "GoodsList" + i).gameObject;
        journal.Goods_Tovars = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            GameObject tovar = UiButton(journal.Goods, "Tovar" + i).gameObject;
            UiText(tovar, "Name");
            UiPart(tovar, "Icon", typeof(Image));
            journal.Goods_Tovars[i] = tovar;
            tovar.SetActive(false);
        }

        journal.Status = UiWindow(window, "Status");
        journal.Status_StatePoints = new Text[Fractions];
        journal.Status_StateName = new Text[Fractions];
        journal.Status_Flags = new Image[Fractions];
        journal.Status_Progress = new Slider[Fractions];
        for (int i = 0; i < Fractions; i++)
        {
            GameObject line = UiPart(journal.Status, "Fraction" + i);
            journal.Status_StatePoints[i] = UiText(line, "Points");
            journal.Status_StateName[i] = UiText(line, "Name");
            journal.Status_Flags[i] = UiPart(line, "Flag", typeof(Image)).GetComponent<Image>();
            journal.Status_Progress[i] = UiPart(line, "Progress", typeof(Slider)).GetComponent<Slider>();
        }

        journal.Statistic = UiWindow(window, "Statistic");
        journal.Statistic_Text = new Text[15];
        for (int i = 0; i < 15; i++) journal.Statistic_Text[i] = UiText(journal.Statistic, "Stat" + i);

        journal.ReputationICONS = new Button[5];
        journal.Reputation_Percent = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            journal.ReputationICONS[i] = UiButton(window, "Reputation" + i);
            journal.Reputation_Percent[i] = UiText(journal.ReputationICONS[i].gameObject, "Percent");
        }
        journal.Reputation_Desc = UiText(window, "Reputation_Desc");
    }

    // The fraction's quests in a town (QWEST_window, closed at start: its OnEnable/OnDisable act on the open window); the town's
    // quest button calls its CallWindow, which opens MyWindow, the window itself (UI_conf_qwest).
    static void WireQuests(NEW_UI_aditional ui)
    {
        QWEST_window quests = Find<QWEST_window>();
        GameObject window = quests.gameObject;
        window.transform.SetParent(ui.transform, false);
        quests.MyWindow = window;
        ui.UI_conf_qwest = window;
        quests.Frac_describe = UiText(window, "Frac_describe");
        quests.Frac_specialization = UiText(window, "Frac_specialization");
        quests.FlagOnTop = UiPart(window, "FlagOnTop", typeof(Image)).GetComponent<Image>();
        quests.ReputatoionText = UiText(window, "ReputationText");
        quests.ReputatoionPoints = UiText(window, "ReputationPoints");
        GameObject bar = UiPart(window, "ReputationBar", typeof(Slider));
        UiParts(bar, "Part", 3);
        UiPart(UiPart(bar, "Fill"), "Image", typeof(Image));
        quests.ReputatoionBar = bar.GetComponent<Slider>();
        quests.qwests_titles = new Text[10];
        quests.qwests_buttons = new Button[10];
        quests.qwests_available = new Text[10];
        for (int i = 0; i < 10; i++)
        {
            quests.qwests_buttons[i] = UiButton(window, "Qwest" + i);
            quests.qwests_titles[i] = UiText(quests.qwests_buttons[i].gameObject, "Title");
            quests.qwests_available[i] = UiText(quests.qwests_buttons[i].gameObject, "Available");
        }
        quests.Fraction_spec_panel = UiPart(window, "Fraction_spec_panel").GetComponent<RectTransform>();
        quests.Fraction_spec_button = new GameObject[Fractions];
        for (int i = 0; i < Fractions; i++)
        {
            quests.Fraction_spec_button[i] = UiButton(quests.Fraction_spec_panel.gameObject, "Spec" + i).gameObject;
            quests.Fraction_spec_button[i].SetActive(false);
        }
        quests.OrdenDLC = UiWindow(window, "OrdenDLC");
        SceneFile.Set(quests, "FRAC_reputation_FLAG", UiPart(window, "FRAC_reputation_FLAG", typeof(Image)));
        SceneFile.Set(quests, "FRAC_reputation_Shadow", UiPart(window, "FRAC_reputation_Shadow", typeof(Image)));
        quests.Artef_energy = UiPart(window, "Artef_energy", typeof(Slider)).GetComponent<Slider>();
        quests.Bank_output = UiText(window, "Bank_output");
        SceneFile.Set(quests, "adTimerPrefab", UiPrefab("QwestAdvertisingTimer", typeof(AdvertisingTimer)).GetComponent<AdvertisingTimer>());
        window.SetActive(false);
    }

    // The town's repair service: Services_Repair is used by the quests' repair too, so it stays awake; UI_RepairServ is its window.
    static void WireRepair(NEW_UI_aditional ui)
    {
        Services_Repair repair = Find<Services_Repair>();
        GameObject window = UiWindow(repair.gameObject, "UI_RepairServ");
        ui.UI_RepairServ = window;
        ui.UI_RepairServPiastr = UiWindow(repair.gameObject, "UI_RepairServPiastr");
        repair.Repair = UiButton(window, "Repair").gameObject;
        repair.Repair_Prem = UiButton(window, "Repair_Prem").gameObject;
        repair.Pricing_Perc = UiText(window, "Pricing_Perc");
        repair.Pricing_Piastr = UiText(window, "Pricing_Piastr");
        repair.RepairVal = UiPart(window, "RepairVal", typeof(Slider)).GetComponent<Slider>();
        repair.RepairVal.maxValue = 100f;
        repair.RepairVal.value = 100f;
        ui.UI_RepairSlider = UiPart(window, "UI_RepairSlider").GetComponent<RectTransform>();
        ui.Repair_LONG = UiPart(window, "Repair_LONG").GetComponent<RectTransform>();
        ui.Repair_SHORT = UiPart(window, "Repair_SHORT").GetComponent<RectTransform>();
        ui.Repair_NOGOLD = UiPart(window, "Repair_NOGOLD").GetComponent<RectTransform>();
    }

    // The event result window, the message box, notices, main menu and profile, settings, shop: each component stays awake,
    // its window closed at start.
    static void WireDialogs(NEW_UI_aditional ui)
    {
        M_Event_ResultWin result = Find<M_Event_ResultWin>();
        GameObject win = UiWindow(result.gameObject, "MySelf");
        result.MySelf = win;
        result.WindowRect = UiPart(win, "Window", typeof(Image)).GetComponent<RectTransform>();
        GameObject frame = result.WindowRect.gameObject;
        result.TitleText = UiText(frame, "Title");
        result.MainText = UiText(frame, "Text");
        result.CloseWinText = UiText(frame, "CloseWinText").gameObject;
        result.AcceptButton = UiButton(frame, "Accept");
        result.AcceptButtonText = UiText(result.AcceptButton.gameObject, "Text", "OK");
        result.DeclineButton = UiButton(frame, "Decline");
        result.ChoiceButton1 = UiButton(frame, "Choice1");
        result.ChoiceButton1Text = UiText(result.ChoiceButton1.gameObject, "Text");
        result.ChoiceButton2 = UiButton(frame, "Choice2");
        result.ChoiceButton2Text = UiText(result.ChoiceButton2.gameObject, "Text");
        result.LineImages = new Image[3];
        for (int i = 0; i < 3; i++) result.LineImages[i] = UiPart(frame, "Line" + i, typeof(Image)).GetComponent<Image>();
        result.Rewards = new RewardInMessageBox[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject reward = UiPart(frame, "Reward" + i, typeof(Image), typeof(Button), typeof(RewardInMessageBox));
            RewardInMessageBox box = reward.GetComponent<RewardInMessageBox>();
            SceneFile.Set(box, "button", reward.GetComponent<Button>());
            SceneFile.Set(box, "icon", UiPart(reward, "Icon", typeof(Image)).GetComponent<Image>());
            SceneFile.Set(box, "countText", UiText(reward, "Count"));
            result.Rewards[i] = box;
        }

        H_Message message = Find<H_Message>();
        message.MsgWin = UiWindow(message.gameObject, "MsgWin");
        message.MsgText = UiText(message.MsgWin, "Text");
        message.YesBtn = UiButton(message.MsgWin, "Yes").gameObject;
        message.YesText = UiText(message.YesBtn, "Text");
        message.NoBtn = UiButton(message.MsgWin, "No").gameObject;
        message.NoText = UiText(message.NoBtn, "Text");
        message.ThirdBtn = UiButton(message.MsgWin, "Third").gameObject;
        message.ThirdText = UiText(message.ThirdBtn, "Text");
        message.BackBtn = UiButton(message.MsgWin, "Back").gameObject;

        H_Notify notify = Find<H_Notify>();
        notify.Notify = new Image[4];
        for (int i = 0; i < notify.Notify.Length; i++)
        {
            notify.Notify[i] = UiPart(notify.gameObject, "Notify" + i, typeof(Image)).GetComponent<Image>();
            UiText(notify.Notify[i].gameObject, "Text");
        }

        H_Menu menu = Find<H_Menu>();
        menu.Menu = UiWindow(menu.gameObject, "Menu");
        H_profile profile = Find<H_profile>();
        profile.transform.SetParent(menu.transform, false);
        profile.PlayerName = UiPart(profile.gameObject, "PlayerName", typeof(Image), typeof(InputField)).GetComponent<InputField>();
        profile.Close = UiButton(profile.gameObject, "Close");
        menu.Profile = profile.gameObject;
        menu.Profile.SetActive(false);

        H_Settings settings = Find<H_Settings>();
        settings.SettingsWindow = UiWindow(settings.gameObject, "SettingsWindow");
        Settings_mobile mobile = Find<Settings_mobile>();
        mobile.Window = UiWindow(mobile.gameObject, "Window");
        mobile.Close_btn = UiButton(mobile.Window, "Close").gameObject;

        ShopDialogNew shop = Find<ShopDialogNew>();
        shop.Window = UiWindow(shop.gameObject, "Window");
        UiButton(shop.Window, "Close");
    }

    // An EquipSlot_new: its Image and Button, child 0 the item icon, child 1 the "change" mark.
    static EquipSlot_new UiSlot(GameObject parent, int index, SlotType type, int main, int perk1, int perk2)
    {
        GameObject go = UiPart(parent, "Slot" + index, typeof(Image), typeof(Button), typeof(EquipSlot_new));
        UiPart(go, "Icon", typeof(Image));
        UiPart(go, "Change", typeof(Image));
        EquipSlot_new slot = go.GetComponent<EquipSlot_new>();
        slot.EquipType = type;
        slot.Auto_InedxNumber = index;
        slot.MyMainLink = main;
        slot.MyPerkLink_1 = perk1;
        slot.MyPerkLink_2 = perk2;
        slot.MyPerkLink_3 = -1;
        return slot;
    }

    // A main slot and its two perk sub-slots, children 2 and 3 of the main slot.
    static void UiSlotGroup(EquipSlot_new[] slots, GameObject parent, int main, SlotType type)
    {
        slots[main] = UiSlot(parent, main, type, main, main + 1, main + 2);
        slots[main + 1] = UiSlot(slots[main].gameObject, main + 1, type, main, main + 1, main + 2);
        slots[main + 2] = UiSlot(slots[main].gameObject, main + 2, type, main, main + 1, main + 2);
    }

    // The compare panel of a window: the equipment's hides the item description while open, the hold's slides over the sell panel.
    static ComparePanel UiComparePanel(GameObject window, bool equipment, GameObject hide, GameObject items)
    {
        GameObject go = UiPart(window, "ComparePanel", typeof(Image), typeof(ComparePanel));
        ComparePanel panel = go.GetComponent<ComparePanel>();
        SceneFile.Set(panel, "isEquipComparePanel", equipment);
        SceneFile.Set(panel, "hideGameObject", hide);
        SceneFile.Set(panel, "sellWindowRT", hide.GetComponent<RectTransform>());
        SceneFile.Set(panel, "shopItemsList", items);
        SceneFile.Set(panel, "compareSignPrefab", UiPrefab("CompareSign" + (equipment ? "Equip" : "Hold"), typeof(Image)));
        return panel;
    }

    // The offer list's item prefab: tagged as an inventory item, child 0 the icon, child 1 the count.
    static GameObject UiItemPredlogPrefab()
    {
        var go = new GameObject("ItemPredlog", typeof(Image), typeof(Button), typeof(PredlogItem));
        go.tag = "ItemInventory";
        UiPart(go, "Icon", typeof(Image));
        UiText(go, "Count");
        Resources.Provide("ScenePrefabs/Windows/ItemPredlog", go);
        return go;
    }

    // Category buttons: an Image each, with the hold's, child 0 the label.
    static GameObject[] UiCategories(GameObject parent, string name, int count, bool labels)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = UiPart(parent, name + i, typeof(Image), typeof(Button));
            if (labels) UiText(list[i], "Label");
        }
        return list;
    }

    // A prefab the windows instantiate: an asset outside the scene.
    static GameObject UiPrefab(string name, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        Resources.Provide("ScenePrefabs/Windows/" + name, go);
        return go;
    }

    static Alert UiBadge(GameObject parent, string name)
    {
        GameObject go = UiPart(parent, name, typeof(Image), typeof(Alert));
        Alert alert = go.GetComponent<Alert>();
        alert.Background = go.GetComponent<Image>();
        alert.Label = UiText(go, "Label");
        return alert;
    }

    static GameObject UiPart(GameObject parent, string name, params System.Type[] components)
    {
        return Scenes.Child(parent, name, components);
    }

    static GameObject[] UiParts(GameObject parent, string name, int count)
    {
        return Scenes.Children(parent, name, count);
    }

    // A window or a part closed at start.
    static GameObject UiWindow(GameObject parent, string name)
    {
        GameObject go = Scenes.Child(parent, name);
        go.SetActive(false);
        return go;
    }

    static Text UiText(GameObject parent, string name, string text = "")
    {
        Text label = Scenes.Child(parent, name, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Button UiButton(GameObject parent, string name)
    {
        return Scenes.Child(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
    }
}
