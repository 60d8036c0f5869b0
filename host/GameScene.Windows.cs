// The game's windows and HUD: the sea/map HUD of NEW_UI_aditional and the windows it opens and closes (each window is the object of
// its component, or its component's own window child where the component is read while the window is closed), ConfigPanel's
// config bar, money and ship info, the event result window, message box, notices, menu, settings and shop; the parts the windows share.
using UnityEngine;
using UnityEngine.UI;
using SlotType = AWE_global.SlotType;

public static partial class GameScene
{
    // Equipment slots: groups of main slot + two perk sub-slots (children 2 and 3 of the main), as PlayerShipConfig numbers them
    // (sails 0/3/6, zoom 9, hull 12/15/18, guns 21, artefacts 24..33, cannons 36/60/39), officers 42/45/48, decor and the ship.
    const int EquipSlots = SaveDataProfile.SlotsCount;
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
        // The map's HUD: its button sets sail from the map (to the chosen place, or the fight on the bar).
        ui.UI_map = Scenes.Child(hud, "UI_map");
        // Pressing SetSail calls Ship_Map_TimeGoStop_nodelegat.
        UiButton(ui.UI_map, "SetSail", ui.Ship_Map_TimeGoStop_nodelegat);
        ui.UI_base_down = Scenes.Child(hud, "UI_base_down");
        ui.UI_base_MENU_HELP = Scenes.Child(hud, "UI_base_MENU_HELP");
        ui.UI_morale = Scenes.Child(hud, "UI_morale");
        ui.UI_journBtn = UiButton(hud, "UI_journBtn", ui.Call_Journal).gameObject;
        Scenes.Child(ui.UI_journBtn, "Icon", typeof(Image));
        ui.UI_fight = UiWindow(hud, "UI_fight");
        ui.UI_fight_controll = Scenes.Child(hud, "UI_fight_controll");
        ui.ReloadTimeL_img = Scenes.Child(ui.UI_fight_controll, "ReloadLeft", typeof(Image)).GetComponent<Image>();
        ui.ReloadTimeL = UiText(ui.ReloadTimeL_img.gameObject, "Time");
        ui.ReloadTimeR_img = Scenes.Child(ui.UI_fight_controll, "ReloadRight", typeof(Image)).GetComponent<Image>();
        ui.ReloadTimeR = UiText(ui.ReloadTimeR_img.gameObject, "Time");
        ui.UI_artefact_btns = UiWindow(hud, "UI_artefact_btns");
        ui.UI_fight_CanonsRotation = UiWindow(hud, "UI_fight_CanonsRotation");
        // The pick-up button takes the chests around; the map button opens the map.
        ui.UI_fight_pickup = UiWindow(hud, "UI_fight_pickup");
        // The pick-up window is itself the button: its Button sits on the window object, not on a
        // child.
        ui.UI_fight_pickup.AddComponent<Button>().onClick.AddPersistentListener(Find<NewControlling>().PickUpAll);
        // The map button calls ConfigPanel.Call_Exit.
        ui.UI_SwitchToMap = UiButton(hud, "UI_SwitchToMap", config.Call_Exit).gameObject;
        ui.UI_SwitchToWorld = UiWindow(hud, "UI_SwitchToWorld");
        ui.UI_Zoom = UiWindow(hud, "UI_Zoom");
        ui.PauseBt = UiButton(hud, "PauseBt", config.CallSettings).gameObject;
        ui.speedUpHighLight = UiWindow(hud, "speedUpHighLight");
        ui.UI_DailyReward_Button = UiWindow(hud, "UI_DailyReward_Button");
        ui.UI_ContaierDailyRewardAndHelpButton = UiWindow(hud, "UI_ContaierDailyRewardAndHelpButton");
        ui.skipTutBtn = UiWindow(hud, "skipTutBtn");
        ui.Map_title = UiWindow(hud, "Map_title");
        ui.Map_title.AddComponent<Map_title_hider>();
        ui.Map_title_text = UiText(ui.Map_title, "Text");
        // The title window carries its own Image and Map_title_hider.
        ui.Map_title_bg = ui.Map_title.AddComponent<Image>();
        GameObject title = Scenes.Child(hud, "UI_top_title");
        ui.UI_top_title_parent = title.GetComponent<RectTransform>();
        ui.UI_top_title = UiText(title, "Text");
        // The title and the fraction label start hidden; their texts start empty.
        title.SetActive(false);
        GameObject fraction = Scenes.Child(hud, "UI_fraction");
        ui.UI_fraction_parent = fraction.GetComponent<RectTransform>();
        ui.UI_fraction = UiText(fraction, "Text");
        fraction.SetActive(false);
        SceneFile.Set(ui, "pc_fracButtonParrent", Scenes.Child(hud, "FractionButton").transform);
        ui.UI_top_alert = UiBadge(hud, "UI_top_alert");
        ui.UI_top_alert.gameObject.SetActive(false);
        ui.UI_email_window = UiWindow(hud, "UI_email_window");
        ui.UI_email_field = Scenes.Child(ui.UI_email_window, "Field", typeof(Image), typeof(InputField)).GetComponent<InputField>();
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
        ui.taskWindow = Scenes.Child(hud, "TaskWindow", typeof(TaskWindow)).GetComponent<TaskWindow>();
        ui.taskWindow.TaskText = UiText(ui.taskWindow.gameObject, "Text");
        ui.taskWindow.gameObject.SetActive(false);
        ui.highlightInterface = Scenes.Child(hud, "HighlightInterface", typeof(HighlightInterface)).GetComponent<HighlightInterface>();
        SceneFile.Set(ui.highlightInterface, "mobileTutorialButtonHighlight", UiWindow(ui.highlightInterface.gameObject, "ButtonHighlight"));
        ui.highlightInterface.gameObject.SetActive(false);
        ui.taskExplanationWindow = Scenes.Child(hud, "TaskExplanationWindow", typeof(TaskExplanationWindow)).GetComponent<TaskExplanationWindow>();
        GameObject explanation = UiWindow(ui.taskExplanationWindow.gameObject, "Window");
        SceneFile.Set(ui.taskExplanationWindow, "explanationWindow", explanation);
        SceneFile.Set(ui.taskExplanationWindow, "explanationRT", explanation.GetComponent<RectTransform>());
        SceneFile.Set(ui.taskExplanationWindow, "explanationText", UiText(explanation, "Text"));

        // Prefabs the HUD instantiates.
        ui.PopupInfoViewMobilePrefab = UiPrefab("PopupInfoViewMobile", typeof(Image), typeof(PopupInfoViewMobile)).GetComponent<PopupInfoViewMobile>();
        GameObject equipSlotDrag = UiPrefab("EquipSlotDrag", typeof(Image), typeof(EquipSlot_newDrag));
        // This is the same 80×80 box every slot gets in UiSlot, so a dragged item and a slot meet
        // by equal boxes.
        equipSlotDrag.AddComponent<BoxCollider2D>().size = new Vector2(80f, 80f);
        Scenes.Child(equipSlotDrag, "Icon", typeof(Image));
        SceneFile.Set(ui, "equipSlotDrag", equipSlotDrag);
        SceneFile.Set(ui, "adTimerPrefab", UiPrefab("AdvertisingTimer", typeof(AdvertisingTimer)).GetComponent<AdvertisingTimer>());
        SceneFile.Set(ui, "ghostShipsControllerPrefab", UiPrefab("GhostShipsController", typeof(GhostShipsEventController)));

        // The PC info bar (InfoBar) stays; the mobile one is destroyed by NEW_UI_aditional.Awake.
        InfoBar infoBar = Find<InfoBar>();
        // false keeps the bar's local position, rotation and scale under the HUD rather than its
        // world placement.
        infoBar.transform.SetParent(hud.transform, false);
        infoBar.Alert = UiWindow(infoBar.gameObject, "Alert");
        SceneFile.Set(ui, "ui_InfoBar_PC", infoBar.gameObject);
        SceneFile.Set(ui, "ui_InfoBar_Mobile", Scenes.Child(hud, "InfoBarMobile"));

        // The speed-up button at sea and on the map.
        ButtonSpeedUpDown speed = Find<ButtonSpeedUpDown>();
        speed.transform.SetParent(hud.transform, false);
        speed.Icon = speed.gameObject.AddComponent<Image>();
        speed.gameObject.AddComponent<Button>().onClick.AddPersistentListener(speed.SwitchSpeed);
        ui.UI_fight_victory_speedUP = speed.gameObject;

        // Money: the PC panel stays (ConfigPanel.Start), the mobile one and its XP points are destroyed.
        config.MoneyOut = Scenes.Child(hud, "MoneyOut");
        config.Money_panel = config.MoneyOut.GetComponent<RectTransform>();
        config.PiastrOutputPC = UiText(config.MoneyOut, "Piastres");
        // GoldOutput is written with no reference.
        SceneFile.None(config, "GoldOutput");
        config.MoneyPlusIcon = UiButton(config.MoneyOut, "Plus", ui.OnGoldClicked).gameObject;
        config.Repair_PIASTRES = UiWindow(config.MoneyOut, "Repair_PIASTRES");
        config.MoneyOutMobile = Scenes.Child(hud, "MoneyOutMobile");
        config.PiastrOutputMobile = UiText(config.MoneyOutMobile, "Piastres");
        config.XpPointsParent = Scenes.Child(hud, "XpPoints");
        config.XpPointsCount = UiText(config.XpPointsParent, "Count");

        // The config bar (shown at sea): decor, captain, quests, artefacts, crew, equipment, hold; its selector; back buttons.
        ui.UI_conf = Scenes.Child(hud, "UI_conf");
        // Later lines read this array by index: 1 HeroXP, 3 Artefact, 4 Team, 5 Equipment.
        // Inserting or reordering a button moves the badges, the equipment icon and the artefact
        // wiring onto another button. HeroXP gets no listener here.
        config.buttonsCONFIG = new[]
        {
            UiButton(ui.UI_conf, "Decor", config.CallDecor).gameObject, UiButton(ui.UI_conf, "HeroXP").gameObject, UiButton(ui.UI_conf, "Qwest", Find<QWEST_window>().CallWindow).gameObject,
            UiButton(ui.UI_conf, "Artefact").gameObject, UiButton(ui.UI_conf, "Team", config.Call_TeamWindow).gameObject,
            UiButton(ui.UI_conf, "Equipment", config.CallEquipment).gameObject, UiButton(ui.UI_conf, "Trum", config.Call_Trum_Store_Storage).gameObject,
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
        // The artefact button was made without a listener; its click is wired here, after ArtefBt
        // is set.
        config.ArtefBt.GetComponent<Button>().onClick.AddPersistentListener(config.CallArtefact);
        config.bgArtefBt = Scenes.Child(config.ArtefBt, "Background", typeof(Image));
        config.shineArtefBt1 = Scenes.Child(config.ArtefBt, "Shine1", typeof(Image));
        config.shineArtefBt2 = Scenes.Child(config.ArtefBt, "Shine2", typeof(Image));
        config.shineArtefBt3 = Scenes.Child(config.ArtefBt, "Shine3", typeof(Image));
        config.Barelief1 = Scenes.Child(ui.UI_conf, "Barelief1", typeof(Image));
        config.Barelief2 = Scenes.Child(ui.UI_conf, "Barelief2", typeof(Image));
        // The back button of the config windows closes them; Esc presses it.
        config.BackBtn = UiWindow(hud, "BackBtn");
        Button back = UiButton(config.BackBtn, "Button");
        back.onClick.AddPersistentListener(config.Call_BACK);
        // Escape_key sits on the same button whose click runs Call_BACK.
        back.gameObject.AddComponent<Escape_key>();
        config.BackBtnMobile = UiButton(hud, "BackBtnMobile");
        config.BackBtnMobile.gameObject.SetActive(false);
        Button help = UiButton(hud, "HelpButtonMobile");
        help.gameObject.SetActive(false);
        SceneFile.Set(config, "helpButtonMobile", help);
        config.XsollaEnabledWindow = UiWindow(hud, "XsollaEnabledWindow");
        config.UpdatingWindow = UiWindow(hud, "UpdatingWindow");
        config.TeamEffectivityObject = UiWindow(hud, "TeamEffectivity");

        // Totem buffs: up to six buttons with their timers, each telling its buff; the buffs' icons.
        GameObject buffs = Scenes.Child(hud, "Buffs");
        config.TotBufsBtns = new Image[6];
        config.TotBufsTimers = new Image[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject buff = Scenes.Child(buffs, "Buff" + i, typeof(Image), typeof(Button));
            // Each buff passes its own index to ClickBuf, so button i, timer i and buff i line up.
            buff.GetComponent<Button>().onClick.AddPersistentListener<int>(config.ClickBuf, i);
            config.TotBufsBtns[i] = buff.GetComponent<Image>();
            config.TotBufsTimers[i] = Scenes.Child(buff, "Timer", typeof(Image)).GetComponent<Image>();
            buff.SetActive(false);
        }
        // There is one sprite per totem buff.
        Find<Explore>().TotPowIcons = Assets<Sprite>("TotPow", SaveDataProfile.TotemBuffsCount);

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

    // The event result window, the message box, notices, main menu and profile, settings, shop: each component stays awake,
    // its window closed at start.
    static void WireDialogs(NEW_UI_aditional ui)
    {
        M_Event_ResultWin result = Find<M_Event_ResultWin>();
        GameObject win = UiWindow(result.gameObject, "MySelf");
        result.MySelf = win;
        result.WindowRect = Scenes.Child(win, "Window", typeof(Image)).GetComponent<RectTransform>();
        GameObject frame = result.WindowRect.gameObject;
        result.TitleText = UiText(frame, "Title");
        result.MainText = UiText(frame, "Text");
        result.CloseWinText = UiText(frame, "CloseWinText").gameObject;
        result.AcceptButton = UiButton(frame, "Accept");
        // Accept starts labelled "OK"; every other text starts empty.
        result.AcceptButtonText = UiText(result.AcceptButton.gameObject, "Text", "OK");
        result.DeclineButton = UiButton(frame, "Decline");
        result.ChoiceButton1 = UiButton(frame, "Choice1");
        result.ChoiceButton1Text = UiText(result.ChoiceButton1.gameObject, "Text");
        result.ChoiceButton2 = UiButton(frame, "Choice2");
        result.ChoiceButton2Text = UiText(result.ChoiceButton2.gameObject, "Text");
        result.AcceptButton.onClick.AddPersistentListener(result.OnAcceptClick);
        result.DeclineButton.onClick.AddPersistentListener(result.OnDeclineClick);
        result.ChoiceButton1.onClick.AddPersistentListener(result.OnChoice1Click);
        result.ChoiceButton2.onClick.AddPersistentListener(result.OnChoice2Click);
        // The window has three lines and four reward slots.
        result.LineImages = Many<Image>(frame, "Line", 3);
        result.Rewards = new RewardInMessageBox[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject reward = Scenes.Child(frame, "Reward" + i, typeof(Image), typeof(Button), typeof(RewardInMessageBox));
            RewardInMessageBox box = reward.GetComponent<RewardInMessageBox>();
            SceneFile.Set(box, "button", reward.GetComponent<Button>());
            SceneFile.Set(box, "icon", Scenes.Child(reward, "Icon", typeof(Image)).GetComponent<Image>());
            SceneFile.Set(box, "countText", UiText(reward, "Count"));
            // Each reward's click goes to its own RewardInMessageBox, whose button, icon and count
            // are set just above.
            reward.GetComponent<Button>().onClick.AddPersistentListener(box.OnClickReward);
            result.Rewards[i] = box;
        }

        H_Message message = Find<H_Message>();
        message.MsgWin = UiWindow(message.gameObject, "MsgWin");
        message.MsgText = UiText(message.MsgWin, "Text");
        message.YesBtn = UiButton(message.MsgWin, "Yes", message.Yes_Click).gameObject;
        message.YesText = UiText(message.YesBtn, "Text");
        message.NoBtn = UiButton(message.MsgWin, "No", message.No_Click).gameObject;
        message.NoText = UiText(message.NoBtn, "Text");
        message.ThirdBtn = UiButton(message.MsgWin, "Third", message.Third_Click).gameObject;
        message.ThirdText = UiText(message.ThirdBtn, "Text");
        message.BackBtn = UiButton(message.MsgWin, "Back", message.Back_Click).gameObject;

        H_Notify notify = Find<H_Notify>();
        // There are four notices, each an Image with a Text child.
        notify.Notify = new Image[4];
        for (int i = 0; i < notify.Notify.Length; i++)
        {
            notify.Notify[i] = Scenes.Child(notify.gameObject, "Notify" + i, typeof(Image)).GetComponent<Image>();
            UiText(notify.Notify[i].gameObject, "Text");
        }

        H_Menu menu = Find<H_Menu>();
        menu.Menu = UiWindow(menu.gameObject, "Menu");
        H_profile profile = Find<H_profile>();
        // The profile moves under the menu object; it is hidden below through menu.Profile.
        profile.transform.SetParent(menu.transform, false);
        // The captain's name window: the typed name checked as it changes, Close keeps it and closes the window (it is not interactable under three characters).
        profile.PlayerName = Scenes.Child(profile.gameObject, "PlayerName", typeof(Image), typeof(InputField)).GetComponent<InputField>();
        profile.PlayerName.textComponent = UiText(profile.PlayerName.gameObject, "Text");
        profile.PlayerName.onValueChanged.AddPersistentListener(name => profile.OnPlayerNameChanged());
        profile.Close = UiButton(profile.gameObject, "Close");
        // Close starts non-interactable, since the name field starts empty.
        profile.Close.interactable = false;
        // Listener order matters: OnConfirmClick runs before the next listener closes the window.
        profile.Close.onClick.AddPersistentListener(profile.OnConfirmClick);
        profile.Close.onClick.AddPersistentListener(() => profile.gameObject.SetActive(false));
        menu.Profile = profile.gameObject;
        menu.Profile.SetActive(false);
        // The menu's settings button opens the settings window; Resume closes the menu and the game goes on; PlayTutorial replays the academy.
        H_Settings settings = Find<H_Settings>();
        settings.SettingsWindow = UiWindow(settings.gameObject, "SettingsWindow");
        UiButton(menu.Menu, "Settings", settings.OpenSettings);
        // Resume both hides the menu window and tells the menu to resume.
        UiButton(menu.Menu, "Resume", () => { menu.Menu.SetActive(false); menu.MM_ResumeOrPause(false); });
        UiButton(menu.Menu, "PlayTutorial", menu.MM_PlayTutorial);

        // Settings: the water quality levels (only the chosen one active) and the window's water quality dropdown, three levels
        // (WateQualityDropDownSetup adds the fourth when the remote config allows it).
        settings.WaterQualityLevels = Scenes.Children(settings.gameObject, "WaterQuality", 4);
        GameObject quality = Scenes.Child(settings.SettingsWindow, "WaterQuality", typeof(Image), typeof(Dropdown), typeof(WateQualityDropDownSetup));
        Dropdown qualityDropdown = settings.WaterQualityDropdown = quality.GetComponent<Dropdown>();
        // The options are 0 low, 1 medium, 2 high. The dropdown passes the chosen index to
        // OnChangedWaterQuality.
        foreach (string level in new[] { "low", "medium", "high" }) qualityDropdown.options.Add(new Dropdown.OptionData { text = level });
        SceneFile.Set(quality.GetComponent<WateQualityDropDownSetup>(), "qualityDropdown", qualityDropdown);
        SceneFile.Set(quality.GetComponent<WateQualityDropDownSetup>(), "template", UiWindow(quality, "Template").GetComponent<RectTransform>());
        qualityDropdown.onValueChanged.AddPersistentListener(settings.OnChangedWaterQuality);
        // The volumes, the window's Close, and the gamepad page (of H_input) opened from it.
        settings.SoundVolume = Scenes.Child(settings.SettingsWindow, "SoundVolume", typeof(Slider)).GetComponent<Slider>();
        settings.SoundVolume.onValueChanged.AddPersistentListener(settings.SetGlobalVolumeGame);
        settings.MusicVolume = Scenes.Child(settings.SettingsWindow, "MusicVolume", typeof(Slider)).GetComponent<Slider>();
        settings.MusicVolume.onValueChanged.AddPersistentListener(settings.SetGlobalVolumeMusic);
        UiButton(settings.SettingsWindow, "Close", settings.CloseSettings);
        // WireWeather makes H_input's GamepadPage. transform.Find returns null if it is not there
        // yet, and .gameObject then throws, so WireWeather must run before this.
        GameObject gamepadPage = Find<H_input>().transform.Find("GamepadPage").gameObject;
        UiButton(settings.SettingsWindow, "Gamepad", () => gamepadPage.SetActive(true));
        Settings_mobile mobile = Find<Settings_mobile>();
        mobile.Window = UiWindow(mobile.gameObject, "Window");
        mobile.Close_btn = UiButton(mobile.Window, "Close", mobile.Close).gameObject;

        ShopDialogNew shop = Find<ShopDialogNew>();
        shop.Window = UiWindow(shop.gameObject, "Window");
        // The shop's Close has no listener here.
        UiButton(shop.Window, "Close");
    }

    // An EquipSlot_new: its Image and Button (a click shows the slot), child 0 the item icon, child 1 the "change" mark.
    static EquipSlot_new UiSlot(GameObject parent, int index, SlotType type, int main, int perk1, int perk2)
    {
        GameObject go = Scenes.Child(parent, "Slot" + index, typeof(Image), typeof(Button), typeof(EquipSlot_new));
        Scenes.Child(go, "Icon", typeof(Image));
        Scenes.Child(go, "Change", typeof(Image));
        EquipSlot_new slot = go.GetComponent<EquipSlot_new>();
        go.GetComponent<Button>().onClick.AddPersistentListener(slot.ClickME);
        // Main slots side by side, a perk sub-slot on its main slot; a dragged item meets a slot's box.
        if (parent.GetComponent<EquipSlot_new>() == null) go.transform.localPosition = new Vector3(100f * (index + 1), 0f, 0f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 80f);
        slot.EquipType = type;
        slot.Auto_InedxNumber = index;
        slot.MyMainLink = main;
        slot.MyPerkLink_1 = perk1;
        slot.MyPerkLink_2 = perk2;
        // -1 means no third perk link.
        slot.MyPerkLink_3 = -1;
        return slot;
    }

    // A main slot and its two perk sub-slots, children 2 and 3 of the main slot.
    static void UiSlotGroup(EquipSlot_new[] slots, GameObject parent, int main, SlotType type)
    {
        // For example, main 12 gives slots 12, 13 and 14, each linked to 12, 13 and 14. The
        // sub-slots are made after Icon and Change, so they are children 2 and 3 of slot 12.
        slots[main] = UiSlot(parent, main, type, main, main + 1, main + 2);
        slots[main + 1] = UiSlot(slots[main].gameObject, main + 1, type, main, main + 1, main + 2);
        slots[main + 2] = UiSlot(slots[main].gameObject, main + 2, type, main, main + 1, main + 2);
    }

    // The compare panel of a window: the equipment's hides the item description while open, the hold's slides over the sell panel.
    static ComparePanel UiComparePanel(GameObject window, bool equipment, GameObject hide, GameObject items)
    {
        GameObject go = Scenes.Child(window, "ComparePanel", typeof(Image), typeof(ComparePanel));
        ComparePanel panel = go.GetComponent<ComparePanel>();
        SceneFile.Set(panel, "isEquipComparePanel", equipment);
        SceneFile.Set(panel, "hideGameObject", hide);
        SceneFile.Set(panel, "sellWindowRT", hide.GetComponent<RectTransform>());
        SceneFile.Set(panel, "shopItemsList", items);
        // The sign is named by panel kind, so it registers at
        // ScenePrefabs/Windows/CompareSignEquip or CompareSignHold. A second panel of the same
        // kind registers the same path again.
        SceneFile.Set(panel, "compareSignPrefab", UiPrefab("CompareSign" + (equipment ? "Equip" : "Hold"), typeof(Image)));
        return panel;
    }

    // The offer list's item prefab (a tap shows the item): tagged as an inventory item, child 0 the icon, child 1 the count.
    static GameObject UiItemPredlogPrefab()
    {
        var go = new GameObject("ItemPredlog", typeof(Image), typeof(Button), typeof(PredlogItem));
        go.GetComponent<Button>().onClick.AddPersistentListener(go.GetComponent<PredlogItem>().ClickOnMe);
        // "ItemInventory" must be a defined tag, or Unity throws when it is set.
        go.tag = "ItemInventory";
        Scenes.Child(go, "Icon", typeof(Image));
        UiText(go, "Count");
        // This is registered where UiPrefab puts window prefabs, though it is built by hand to add
        // the listener and tag.
        Resources.Provide("ScenePrefabs/Windows/ItemPredlog", go);
        return go;
    }

    // Category buttons: an Image each, with the hold's, child 0 the label.
    static GameObject[] UiCategories(GameObject parent, string name, int count, bool labels)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = Scenes.Child(parent, name + i, typeof(Image), typeof(Button));
            // Only labelled lists get a Label child.
            if (labels) UiText(list[i], "Label");
        }
        return list;
    }

    // A prefab the windows instantiate: an asset outside the scene.
    static GameObject UiPrefab(string name, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        // Window prefabs go under ScenePrefabs/Windows/, apart from the ship prefabs under
        // ScenePrefabs/.
        Resources.Provide("ScenePrefabs/Windows/" + name, go);
        return go;
    }

    static Alert UiBadge(GameObject parent, string name)
    {
        GameObject go = Scenes.Child(parent, name, typeof(Image), typeof(Alert));
        Alert alert = go.GetComponent<Alert>();
        alert.Background = go.GetComponent<Image>();
        // The badge's text is a Label child, and its own Image is the background.
        alert.Label = UiText(go, "Label");
        return alert;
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

    // A button, with what the scene wires to it when pressed.
    static Button UiButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick = null)
    {
        Button button = Scenes.Child(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
        // With no action given, the button gets no listener.
        if (onClick != null) button.onClick.AddPersistentListener(onClick);
        return button;
    }

    // A button whose listener takes an argument set in the scene.
    static Button UiButton(GameObject parent, string name, UnityEngine.Events.UnityAction<int> onClick, int argument)
    {
        Button button = UiButton(parent, name);
        // The argument is stored with the listener, so each button always sends its own fixed
        // value.
        button.onClick.AddPersistentListener(onClick, argument);
        return button;
    }
}
