/*
 * Keeps one scene-wide reference to the main game HUD and decides, every frame in LateUpdate,
 * which HUD panels are shown, using global state such as map visibility and map transitions,
 * fights, town, the open journal, back buttons, the black screen, tournament spectating and
 * per-panel hide flags. Awake must run before other code reads singletne: it moves the faction
 * button under the PC parent, destroys the mobile info bar and turns on the team and storage
 * panels. Button callbacks cover toggling the global map (which first defers to highlighted map
 * points and fight bars), opening the journal and opening the shop. Within LateUpdate, later
 * visibility writes override earlier ones, which is how the tournament spectator block at the end
 * takes effect.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD controller; the public fields are scene references, and most are read every LateUpdate, so
/// unassigned ones would stop the visibility pass.
/// </summary>
public class NEW_UI_aditional : RectTransformMonoBehaviour {

    /// <summary>
    /// Set in Awake and read by the static ToggleUiDisplay and by LateUpdate's speed-up section.
    /// </summary>
    public static NEW_UI_aditional singletne;

    //popup window
    public GameObject UI_email_window;
    public InputField UI_email_field;

    public Button UI_email_confirm_btn, UI_email_cancle_btn;
    public Transform UI_offers_layout, UI_main_menu_grey;


    public Button UI_user_main_ui_back_locker, UI_user_main_ui_locker;

    #region map mode ui
    public GameObject UI_morale;
    public GameObject Map_title;
    public Text Map_title_text;
    public Image Map_title_bg;
    #endregion

    #region base ui
    public GameObject UI_journBtn;
    public EquipSlot_new UI_fracBtnChange;
    [SerializeField] private Transform pc_fracButtonParrent;
    public GameObject UI_base_down, UI_base_MENU_HELP;
    #endregion

    #region fight ui
    public GameObject UI_fight, UI_fight_controll, UI_Compass, UI_artefact_btns, UI_fight_CanonsRotation;

    public RateMeDialog UI_RateMeDialog;

    public Button UI_PiastrMobileButton;
    public GoldButtonEffect UI_PiastrMobileEffect;

    public GameObject UI_fight_victory_speedUP; //speed up onbutton
    public GameObject speedUpHighLight;

    public GameObject UI_fight_pickup;
    #endregion

    public GameObject PauseBt;

    #region sea ui

    public GameObject UI_map, UI_town, UI_conf, UI_conf_equip, UI_conf_qwest, UI_conf_artef, UI_conf_decor, UI_conf_decor_mobile, UI_conf_team, UI_conf_team_mobile, UI_conf_skill;
    /// <summary>
    /// Returns UI_conf_decor whatever the platform; UI_conf_decor_mobile is a separate field, read
    /// only by GetCurrentScreenName.
    /// </summary>
    public GameObject UI_conf_decor_by_platform {
        get {
            return UI_conf_decor;
        }
    }

    /// <summary>
    /// Returns UI_conf_team whatever the platform, while GetCurrentScreenName checks
    /// UI_conf_team_mobile instead.
    /// </summary>
    public GameObject UI_conf_team_by_platform {
        get {
            return UI_conf_team;
        }
    }

    public GameObject UI_trum_storage_market, UI_evnt_revard, UI_slot_predlog, UI_slot_details, UI_slot_details_BG;
    public GameObject UI_slot_Functions_FF_show_on_map, UI_slot_Functions_FF_show_on_map_mobile;

    [Header("Ghost Ships Multiplayer")]
    [SerializeField] private GameObject ghostShipsControllerPrefab;
    public GameObject GhostShipsControllerPrefab { get { return ghostShipsControllerPrefab; } } //for multiplayer

    #region Network UI
    [Header("Network UI")]
    public RectTransform UI_chat_btn;
    public RectTransform UI_chat_list;

    #endregion 

    [Space(10)]
    public RectTransform UI_top_title_parent;
    public Text UI_top_title;
    public RectTransform UI_fraction_parent;
    public Text UI_fraction;

    public GameObject UI_faction_change_mobile;

    public GameObject UI_DailyReward_Button;
    public GameObject UI_ContaierDailyRewardAndHelpButton;
    public GameObject FF_PANEL;
    public GameObject FF_BuySimple;
    public Text FF_BuySimple_price_all, FF_BuySimple_price;
    public GameObject[] FF_BuySimple_tovar;
    public Text[] FF_BuySimple_tovar_text;
    public Image[] FF_BuySimple_tovar_icon;
    public GameObject FF_Unequip, FF_Equip, FF_ToShip, FF_ToStorage, FF_ThrowAway, FF_Sell;
    public Text FF_Sell_price_all, FF_Sell_price;
    public GameObject FF_Progressbar;
    public Slider FF_ProgressbarSlider;
    public Text FF_ProgressbarText;
    public GameObject FF_NoReconfig;
    public GameObject UI_RepairServ, UI_RepairServPiastr;
    public RectTransform UI_RepairSlider, Repair_LONG, Repair_SHORT, Repair_NOGOLD;
    public GameObject UI_Journal;

    [SerializeField] private GameObject ui_InfoBar_PC;
    [SerializeField] private GameObject ui_InfoBar_Mobile;
    /// <summary>
    /// Always the PC bar, because Awake destroys the mobile bar.
    /// </summary>
    public GameObject UI_InfoBar {
        get {
	        return ui_InfoBar_PC;
        }
    }

    public GameObject UI_Zoom;
    #endregion

    #region Hiders
    /// <summary>
    /// When set, hideFight, hideFight_Controll, hideInfoBar, hideConf, hideFracChange, hideMoral,
    /// hideJournal and hideSwitchToMap each force their panel off in LateUpdate, whatever the other
    /// conditions.
    /// </summary>
    public bool hideFight;
    public bool hideFight_Controll;
    public bool hideInfoBar;
    public bool hideConf;
    public bool hideFracChange;
    public bool hideMoral;
    public bool hideShipInfo;
    public bool hideJournal;
    public bool hideSwitchToMap;
    public bool hidePickUp;
    /// <summary>
    /// Set true in Awake and ANDed into the UI_conf visibility test, so clearing it hides the
    /// config panel.
    /// </summary>
    public bool UIConfVisibleExtra {get;set;}
    #endregion

    /// <summary>
    /// Checked on right click in LateUpdate; when true, right click no longer toggles mouse camera
    /// rotation.
    /// </summary>
    public bool isDisabledRightClickRotation;
    #region Time text axes
    //--------special text
    public Text ReloadTimeL;
    public Text ReloadTimeR;
    public Image ReloadTimeL_img;
    public Image ReloadTimeR_img;

    #endregion

    public PopupInfoViewMobile PopupInfoViewMobilePrefab;
    public GameObject UI_SwitchToMap, UI_SwitchToWorld;
    public GameObject townInfo;
    

    /// <summary>
    /// Seconds of pointer hold since the last release, counted in unscaled time so it keeps running
    /// when Time.timeScale is 0.
    /// </summary>
    float ScrollTime = 0;
    /// <summary>
    /// Adds one frame of unscaled time per call, so it must be called every frame the pointer is
    /// held.
    /// </summary>
    public void onHoldPointDOWN() {
        ScrollTime += UnityEngine.Time.unscaledDeltaTime;
    }

    /// <summary>
    /// A release after less than 0.2 s counts as a tap and opens the hold window for the given
    /// type; for example 15 frames at 1/60 s add up to 0.25 s, so nothing opens. The counter is
    /// reset on every release.
    /// </summary>
    public void onHoldPointUP(int window) {
        if(ScrollTime < 0.2f) {
            UI_Hold.WindowType = window;
            UI_Hold_Window.SetActive(true);
        }
        ScrollTime = 0;
    }


    public GameObject UI_Hold_Window;
    public Alert UI_top_alert;

    #region CHEATS
    [Header("Cheats UI")]
    [SerializeField] private GameObject cheatsEventMonitor;
    #endregion

    [Header("Tutorial additional windows")]
    public TaskWindow taskWindow;
    public HighlightInterface highlightInterface;
    public TaskExplanationWindow taskExplanationWindow;

    [Header("Explore Control")]
    public RectTransform buttonLandMoveStick;

    [Space(10f)]
    [SerializeField] private AdvertisingTimer adTimerPrefab;

    [SerializeField] private GameObject equipSlotDrag;
    public GameObject EquipSlotDrag {
        get { return equipSlotDrag; }
    }

    public GameObject skipTutBtn;

    /// <summary>
    /// Routes the map key by priority. First, the first active PointOnMap with a visible click
    /// highlight runs its button action. If there is none, and no fight bars are up or the ship is
    /// in a map town, the map is toggled. Otherwise the first of the three fight bars that is shown
    /// and whose skip image colour differs from skipAllay1 is activated. If no bar qualifies, all
    /// bars are cleared and the map is toggled.
    /// </summary>
    public void Ship_Map_TimeGoStop_nodelegat() {
        PointOnMap POM = null;
        Object[] og = FindObjectsOfType(typeof(PointOnMap));
        foreach(PointOnMap pm in og) {
            if(pm.gameObject.activeInHierarchy && pm.ClickHighlight.activeInHierarchy) {
                POM = pm;
                break;
            }
        }
        if(POM != null) {
            POM.GetComponent<H_UI_button>().DelegateAction();
        } else {
            if(Events.FightBAR_cnt == 0 || T_Core.MyShip.InMapTown) {
                Ship_Map_TimeGoStop();
            } else {
                bool fff = false;
                // Looks at exactly three bars, so FightBAR and FightBAR_skip1 need at least three
                // entries.
                for(int a = 0; a < 3; a++) {
                    if(Events.Singletone.FightBAR[a].activeSelf) {
                        if(Events.Singletone.FightBAR_skip1[a].color != Events.Singletone.skipAllay1) {
                            Events.Singletone.FightBarAct(a);
                            fff = true;
                            break;
                        }
                    }
                }
                if(!fff) {
                    Events.Singletone.DisableAllFightBars();
                    Ship_Map_TimeGoStop();
                }
            }
        }
    }
    /// <summary>
    /// Hides the map with ShowMap(false, ...) and passes a callback that clears the town state when
    /// that runs. The optional addIt callback is added after that one unless a multiplayer wait
    /// applies.
    /// </summary>
    public void Ship_Map_TimeGoStop(H_Core.H_delegate addIt = null) {
        NewGlobalMap.ClearMapTrack();
        // Resets weather, all InTown service flags and the sale list, and with DLC_TOWN also hides
        // both town upgrade buttons.
        H_Core.H_delegate L_OnShowMap_OtE = delegate {
            WeatherController.SetWeather(false);
            Events.InTown = false;
            Events.InTown_serv_repair = false;
            Events.InTown_serv_reconfig = false;
            Events.InTown_serv_storage = false;
            Events.InTown_serv_market = false;
            Events.InTown_serv_tabern = false;
            Events.InTown_serv_OFFER = 1;
            Events.InTown_sale_list = null;
            if(H_Core.DLC_TOWN) {
                ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
                ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
            }
        };
        NewGlobalMap GMAP = NewGlobalMap.singletone;
        if(GMAP == null) {
            Log.OutError("Ship_Map_TimeGoStop(...):: gmap == null");
        }
        Transform ShPormap = GMAP.ShipPoint;
        if(ShPormap == null) {
            Log.OutError("Ship_Map_TimeGoStop(...):: ShipPoint == null");
        }
        // In a room, the extra callback is withheld if another player's map ship is due to arrive
        // at our ship point.
        bool NeadWaitTarget = false;//если в мультиплере, чтобы дождаться всех кораблей
        if(H_Network.InRoom) {
            if(Ship.MapShipsArray != null) {
                for(int a = 0; a < Ship.MapShipsArray.Length; a++) {
                    GameObject go = Ship.MapShipsArray[a];
                    MapShip ms = null;
                    if(go == null) {
                        Log.OutError($"Ship_Map_TimeGoStop(...):: go == null; a={a}");
                    }
                    ms = go.GetComponent<MapShip>();
                    // Counts only ships whose owner is not yet on the map, with a target within
                    // 0.1 units (squared distance under 0.01); for example an offset of 0.05 gives
                    // 0.0025, so the wait applies.
                    if(ms != null && !ms.OwnerOnMap) {
                        if((ShPormap.position - ms.OSM_MustBeHere).sqrMagnitude < 0.01f) {
                            NeadWaitTarget = true;
                            break;
                        }
                    }
                }
            }
        }
        // Non-short-circuit OR, so both operands are evaluated; either a null addIt or a pending
        // wait gives only the reset callback.
        if(addIt == null | NeadWaitTarget) {
            GMAP.ShowMap(false, new H_Core.H_delegate(L_OnShowMap_OtE));
        } else {
            // Combined delegate: the town reset runs first, then addIt.
            GMAP.ShowMap(false, new H_Core.H_delegate(L_OnShowMap_OtE) + addIt);
        }
    }

    #region Reload -Side/-Down
    //--------special callbacks
    //call journal button
    public void Call_Journal() {
        UI_Journal.SetActive(true);
        Journal.singletone.Recalc_Reputation();
        if(Journal.singletone.Task.activeSelf) {
            Journal.singletone.Task_refresh();
        }
        if(Journal.singletone.Legend.activeSelf) {
            Journal.singletone.Legend_refresh();
        }
        if(Journal.singletone.Goods.activeSelf) {
            Journal.singletone.Goods_refresh();
        }
        if(Journal.singletone.Status.activeSelf) {
            Journal.singletone.Status_Refresh();
        }
        if(Journal.singletone.Statistic.activeSelf) {
            Journal.singletone.Statistic_Refresh();
        }
        // The analytics event fires once per install, because the PlayerPrefs flag is written and
        // saved straight away.
        if(PlayerPrefs.GetInt("FirstCallJournal", 0) == 0) {
            Analytics.singletone.EventJournalFirstTap();
            PlayerPrefs.SetInt("FirstCallJournal", 1);
            PlayerPrefs.Save();
        }
        FightBarPickupHiderUI.Hide();

        Tovar DeathObj = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == "Grim_Reaper");
        SavesManager.Profile.AddTovarUNIVERSAL(DeathObj._SysIndex, 1);
    }
    #endregion

    public bool ShowEventsMonitor {
        get {
            return false;
        }
        set {
        }
    }

    #region unity main methods
    /// <summary>
    /// Lets the current camera rotate with mouse movement; nothing in this class sets it back to
    /// false.
    /// </summary>
    public void RotaionCamera() {
        H_camera.CurCamera.Rot_By_MouseMove = true;
    }

    /// <summary>
    /// base.Awake runs first so the base class setup happens before this HUD registers itself.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        // The faction change button is moved under the PC parent and placed first among its
        // siblings, so it is the first child in that parent's layout order.
        UI_fracBtnChange.transform.SetParent(pc_fracButtonParrent);
        UI_fracBtnChange.transform.SetAsFirstSibling();

        // Only the PC info bar is kept, which UI_InfoBar relies on.
        Destroy(ui_InfoBar_Mobile.gameObject);

        singletne = this;
        // Activated at startup so their objects exist in an active state before LateUpdate and the
        // Info_ship check read activeSelf.
        UI_conf_team.SetActive(true);
        UI_trum_storage_market.SetActive(true);
        UIConfVisibleExtra = true;
    }

    void Start() {
    }

    /// <summary>
    /// With touch controls on, finger panning of the camera stops when H_input.Up[0] is set.
    /// </summary>
    void Update() {
        if(SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls == true) {
            if(H_input.Up[0]) {
                H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
            }
        }
    }

    /// <summary>
    /// Recomputes HUD visibility each frame after Update logic. Many tests repeat two checks:
    /// MapShowed == MapTargetShowed means no map transition is running, and the black screen test
    /// passes when it exists and is inactive or while ShowingPeek is true.
    /// </summary>
    void LateUpdate() {
        //------animation(Selector)
        //map
        SetGameObjectActive(UI_map, !ConfigPanel.Singleton.BackBtn.activeSelf && NewGlobalMap.MapShowed && !UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
        SetGameObjectActive(UI_base_MENU_HELP, !UI_Journal.activeSelf);

        //journal
        H_blackScreen BLSCR = H_blackScreen.singletone;
        // The journal button needs no enemy in aggro and no colossus attack, unless the map is
        // shown, plus no open modal window, no running transition, no defeat and hideJournal
        // unset.
        SetGameObjectActive(UI_journBtn, !H_Network.TournamentMode && ((NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0) || NewGlobalMap.MapShowed) &&
                (!UI_Journal.activeSelf && (NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed) && !UI_slot_predlog.activeSelf &&
                !M_Event_ResultWin.singletone.MySelf.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf) &&
                ((BLSCR != null && !BLSCR.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !T_Core.MyShip.DEFEATED && !hideJournal);

        SetGameObjectActive(UI_base_down, NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !UI_Journal.activeSelf && !UI_faction_change_mobile.activeSelf);
        // The town panel needs InTown, the map hidden, the zoom off and the player not spectating
        // a tournament.
        SetGameObjectActive(UI_town, !H_Network.TournamentSpectator && Events.InTown && !NewGlobalMap.MapShowed && !NewControlling.zoom);

        // The title is shown only with the town panel and non-empty text, and the faction line
        // only under a visible title.
        UI_top_title_parent.gameObject.SetActive(UI_town.activeSelf && (!string.IsNullOrEmpty(UI_top_title.text)));
        UI_fraction_parent.gameObject.SetActive(UI_top_title_parent.gameObject.activeSelf && (!string.IsNullOrEmpty(UI_fraction.text)));

        Vector2 TopTitleAnchoredPosition;
        Vector2 FractionAnchoredPosition;
        // With fight controls visible, the title moves down to (0,-20) and the faction to (0,-50);
        // otherwise they sit at (0,0) and (0,-30).
        if(UI_fight_controll.activeSelf) {
            TopTitleAnchoredPosition = new Vector2(0, -20);
            FractionAnchoredPosition = new Vector2(0, -50);
        } else {
            UI_top_title_parent.anchoredPosition = new Vector2(0f, 1f);
            UI_fraction_parent.anchoredPosition = new Vector2(0f, -47f);
            TopTitleAnchoredPosition = new Vector2(0, 0);
            FractionAnchoredPosition = new Vector2(0, -30);
        }
        UI_top_title_parent.anchoredPosition = TopTitleAnchoredPosition;
        UI_fraction_parent.anchoredPosition = FractionAnchoredPosition;

        SetGameObjectActive(UI_SwitchToMap, (!ConfigPanel.Singleton.BackBtn.activeSelf && !NewGlobalMap.MapShowed && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && ((BLSCR != null && !BLSCR.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !UI_Journal.activeSelf && !hideSwitchToMap));

        SetGameObjectActive(UI_Zoom, !ConfigPanel.Singleton.BackBtn.activeSelf && NewControlling.zoom && !NewGlobalMap.MapShowed && ((BLSCR != null && !BLSCR.gameObject.activeSelf) || H_blackScreen.ShowingPeek) );

        //fight
        SetGameObjectActive(UI_fight, !H_Network.TournamentSpectator && (NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0) && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !hideFight);
        // Called every frame with the current fight state.
        Analytics.singletone.CheckForGoingBattle(UI_fight.activeSelf);
        SetGameObjectActive(NewControlling.singletone.MoraleViolin, !UI_fight.activeSelf && NewControlling.AllowPlayViolin);
        // The drink button is offered when morale is below 66 and no fight is shown.
        SetGameObjectActive(NewControlling.singletone.MoraleDrink, NewControlling.singletone.CurrentMorale < 66 && !UI_fight.activeSelf);

        //sea
        SetGameObjectActive(UI_conf, UIConfVisibleExtra && !hideConf && (!NewGlobalMap.MapShowed) && (!NewControlling.zoom) && !UI_fight.activeSelf && !UI_slot_predlog.activeSelf && (NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed) && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !T_Core.MyShip.DEFEATED && ((BLSCR != null && !BLSCR.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !H_Network.TournamentSpectator);

        SetGameObjectActive(UI_fight_controll, !H_Network.TournamentSpectator && T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && (!NewControlling.zoom) && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf && !hideFight_Controll);
        // When the fight controls are hidden while a turn button is held, both touch states are
        // released, so a press is not left held with no button on screen.
        if(!UI_fight_controll.activeSelf) {
            if(NewControlling.Pressed_Left || NewControlling.Pressed_Right) {
                NewControlling.singletone.setLeft_touch(false);
                NewControlling.singletone.setRight_touch(false);
            }
        }
        SetGameObjectActive(UI_Compass, T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && !NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf);


        // aaa is true when any of the four artefact slots holds an item, and the artefact buttons
        // are shown only with the fight controls or the artefact panel.
        bool aaa = ((ConfigPanel.__ArtefTovarLink[0] != null) || (ConfigPanel.__ArtefTovarLink[1] != null) || (ConfigPanel.__ArtefTovarLink[2] != null) || (ConfigPanel.__ArtefTovarLink[3] != null));
        aaa &= (UI_fight_controll.activeSelf || UI_conf_artef.activeSelf);
        SetGameObjectActive(UI_artefact_btns, aaa);


        UI_fracBtnChange.gameObject.SetActive(!H_Network.TournamentSpectator && !UI_fight.activeSelf && !hideFracChange && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
        UI_morale.SetActive(!H_Network.TournamentSpectator && !hideMoral && !UI_evnt_revard.activeSelf && !UI_fight.activeSelf && !UI_Journal.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf);
        // Right click toggles mouse look on both the zoom and main cameras outside the map: on
        // locks and hides the cursor, off shows it and restores the lock state.
        if(H_input.Click[1])
        {
            if(!isDisabledRightClickRotation) {
                if(!NewGlobalMap.MapShowed) {
                    H_input.MouseMoveCam_ON = !H_input.MouseMoveCam_ON;
                    if(H_input.MouseMoveCam_ON) {
                        H_Settings.singletone.zoomCam.Rot_By_MouseMove = true;
                        H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = true;
                        H_Settings.singletone.mainCam.Rot_By_MouseMove = true;
                        H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = true;
                        Cursor.lockState = CursorLockMode.Locked;
                        H_input.Hide_Cursor();
                    } else {
                        H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
                        H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
                        H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
                        H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;
                        H_input.Show_Cursor();
                        H_input.SetCursorLockState();
                    }
                }
            }
        }

        //info points
        ConfigPanel.Singleton.Info_ship.SetActive(UI_conf_decor.activeSelf || UI_conf_skill.activeSelf || UI_conf_team.activeSelf || UI_conf_equip.activeSelf || UI_trum_storage_market.activeSelf);
        //
        SetGameObjectActive(UI_InfoBar, !H_Network.TournamentSpectator && !ConfigPanel.Singleton.BackBtn.activeSelf && !UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !hideInfoBar && ((H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf) || H_blackScreen.ShowingPeek) || UI_RepairServ.activeInHierarchy );

        #region speed up 
        
        // Speed-up is allowed outside explore mode, zoom, fights and towns, with fight controls or
        // the map shown, no morale buttons and no back button, and in a room only when
        // isIgnoreDisableSpeedUpInRoom is set.
        var speedupOnMap = !Explore.ExploreMode && !NewControlling.zoom && !UI_fight.activeSelf && 
            !Events.InTown && (UI_fight_controll.activeSelf || NewGlobalMap.MapShowed) && 
            !NewControlling.singletone.MoraleDrink.activeSelf &&
            !NewControlling.singletone.MoraleViolin.activeSelf && 
            !ConfigPanel.Singleton.BackBtn.activeSelf && 
            (!H_Network.InRoom || NewControlling.isIgnoreDisableSpeedUpInRoom);
        // The button also shows when the tutorial highlight sits at its position, and it is always
        // hidden while isTutor8 is set.
        SetGameObjectActive(singletne.UI_fight_victory_speedUP, (speedupOnMap || highlightInterface.transform.position == singletne.UI_fight_victory_speedUP.transform.position) && !TutorialQuest8.isTutor8);
        #endregion

        bool HaveSettingsTouchControl = SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls;
        //arrows
        NewControlling.singletone.Arrow1_area.SetActive(HaveSettingsTouchControl);
        NewControlling.singletone.Arrow2_area.SetActive(HaveSettingsTouchControl);

        // The first child of each arrow area is turned off while ship rotation is disabled, so
        // each area needs at least one child.
        bool ActiveDrag = !NewControlling.isDisabledShipRotation;
        NewControlling.singletone.Arrow1_area.transform.GetChild(0).gameObject.SetActive(ActiveDrag);
        NewControlling.singletone.Arrow2_area.transform.GetChild(0).gameObject.SetActive(ActiveDrag);

        // During a fight, any open back-button window is closed through Call_BACK_All, unless the
        // result window or the shop is open.
        if(!M_Event_ResultWin.singletone.MySelf.activeSelf) {
            if(ConfigPanel.Singleton.AnyBackButtonsActive) {
                if(NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0) {
                    if(!ShopDialogNew.IsShopActive()) {
                        ConfigPanel.Singleton.Call_BACK_All();
                    }
                }
            }
        }

        #region zoom icon vis if exist
        // The zoom button needs a zoom icon sprite, no boarding, no back button, no boarding or
        // event result window, and the spyglass not disabled.
        bool ZoomIconActive = !H_Network.TournamentSpectator && (T_Core.MyShip.UnderAbordage == null) && (NewControlling.singletone.ICON_ZOOM.sprite != null) && 
            (!ConfigPanel.Singleton.BackBtn.activeSelf) && 
            (!NewControlling.singletone.BoardingResult.activeSelf) &&
            !M_Event_ResultWin.singletone.MySelf.activeSelf &&
            !NewControlling.isDisabledSpyGlass;

        SetGameObjectActive(NewControlling.singletone.BTTN_ZOOM, ZoomIconActive);
        #endregion

        // Spectator overrides run last so they replace the earlier results for these four
        // elements.
        if(H_Network.TournamentSpectator) {
            SetGameObjectActive(UI_base_down, true);
            SetGameObjectActive(UI_map, NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
            SetGameObjectActive(UI_SwitchToMap, !NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
            SetGameObjectActive(UI_Compass, !NewGlobalMap.MapShowed);
        }

        // The daily reward button is kept hidden, so the container below follows the mobile help
        // button alone.
        SetGameObjectActive(UI_DailyReward_Button, false);
        SetGameObjectActive(UI_ContaierDailyRewardAndHelpButton, ConfigPanel.Singleton.GetHelpButtonMobile.gameObject.activeSelf || UI_DailyReward_Button.activeSelf);
    }

    public void SetTopTitleOnMobile(string text) {
    }
    #endregion

    /// <summary>
    /// Calls SetActive only when the state would change, so the per-frame pass does not repeat
    /// activation calls; o must not be null.
    /// </summary>
    private void SetGameObjectActive(GameObject o, bool active) {
        if(active) {
            if(!o.activeSelf) {
                o.SetActive(true);
            }
            return;
        }
        if(o.activeSelf) {
            o.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the whole HUD and every notification object to the same state. In explore or boarding
    /// mode it stops there; otherwise it sends AllowShow with the new state to each object tagged
    /// Telegraph, and Unity's tag search finds only active objects.
    /// </summary>
    public static void ToggleUiDisplay() {
        bool active = !singletne.gameObject.activeSelf;
        singletne.gameObject.SetActive(active);

        for(int i = 0; i < H_Notify.singletone.Notify.Length; ++i) {
            H_Notify.singletone.Notify[i].gameObject.SetActive(active);
        }

        if(Explore.ExploreMode || Explore.AbordageMode) {
            return;
        }

        var telegraph = GameObject.FindGameObjectsWithTag("Telegraph");
        foreach(var element in telegraph) {
            element.SendMessage("AllowShow", active);
        }
    }

    /// <summary>
    /// Does nothing while saving is disabled; otherwise it reports the current screen to analytics,
    /// logs the click and opens the shop.
    /// </summary>
    public void OnGoldClicked() {
        if(SaveLoadUtils.isDisabledSave) return;
        Analytics.singletone.EventShopFrom(GetCurrentScreenName());
        Log.Out(Log.Lvl.GamePlayEvent, "Shop Button Clicked");
        ShopDialogNew.Activate();
    }

    /// <summary>
    /// The first match wins, so an active global map outranks every panel; for example, with skills
    /// and equip both open it returns "Skills". The hold window counts as "Market", and when
    /// nothing matches the result is "Sea".
    /// </summary>
    private string GetCurrentScreenName() {
        if(NewGlobalMap.singletone.isActiveAndEnabled) return "GlobalMap";
        if(UI_conf_decor_mobile.activeSelf) return "ShipCustomization";
        if(UI_conf_skill.activeSelf) return "Skills";
        if(UI_conf_qwest.activeSelf) return "Quests";
        if(UI_conf_artef.activeSelf) return "Artefact";
        if(UI_conf_equip.activeSelf) return "Equip";
        if(UI_conf_team_mobile.activeSelf) return "Team";
        if(UI_trum_storage_market.activeSelf || UI_Hold_Window.activeSelf) return "Market";
        return "Sea";
    }
}
