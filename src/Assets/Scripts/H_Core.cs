/*
 * Central scene controller that holds game-wide static state (DLC flags, pause and slow-motion,
 * save cooldowns, the real-time frame step TF) and runs the main start-up and reload paths. Awake
 * marks perk slots; Start loads saved settings, base and quests through GLOBAL_LOAD, counts the
 * session and loads the current map. STRICT_LOAD_INSTANT clears events and world state, can
 * rebuild the profile, reloads the saves and the map, and puts the player back on the global map.
 * Each frame, LateUpdate measures real frame time, eases Time.timeScale toward UserSlowMo and sets
 * audio pitch to match. CheckQuestsActivation enables or disables quest events from the DLC flags
 * and their progress before the ghost-ship check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class H_Core : MonoBehaviour {
    /// <summary>
    /// These cheat objects are destroyed in Start, so they exist only until the first frame.
    /// </summary>
    [SerializeField] private GameObject cheatsPanel;
    [SerializeField] private GameObject cheatsPanelDlc;
    [SerializeField] private GameObject cheatsBtnDlc;
    [SerializeField] private GameObject cheatsBtnArena;

    public Texture TelegraphNormal;
    public Texture TelegraphHide;

    /// <summary>
    /// Set in Start just before the first GLOBAL_LOAD; until then GLOBAL_LOAD returns without
    /// loading anything.
    /// </summary>
    public static bool IsLogoSceneFinished;
    /// <summary>
    /// Assigned in Awake, so it points to the instance that woke most recently.
    /// </summary>
    public static H_Core Singletoon;

    public delegate void H_delegate();

#region DLC
    /// <summary>
    /// The three DLC flags decide which quests CheckQuestsActivation enables; on a progress reset
    /// each one is OR'd with the old profile's value.
    /// </summary>
    public static bool DEV_MODE = false;
    public static bool DLC_LANDING = false;
    public static bool DLC_CHINE = false;
    public static bool DLC_TOWN = false;
#endregion
    
    public static bool isApplicationQuitting = false;

    public static bool tutorSkiped = false;
    public static bool Main_Gameplay = false;
    public static bool WasHack = true;
    public static bool lowMemoryDetected = false;
    /// <summary>
    /// Counted down by TF in LateUpdate; the frame it reaches zero or below, the loader object is
    /// hidden.
    /// </summary>
    public static float save_culldown_1sec = 0f;
    /// <summary>
    /// Lowered by unscaled frame time every frame with no floor, so it keeps falling below zero
    /// until something sets it again.
    /// </summary>
    public static float cloudSaveCooldown = 0f;

    /// <summary>
    /// Filled in by GetReplaceChar from the current culture's decimal separator.
    /// </summary>
    public static char rep_it = ',';
    public static char rep_on = '.';

    /// <summary>
    /// Width is cast to float first so the division keeps its fraction: 1920x1080 gives 1.777…, not
    /// 1.
    /// </summary>
    public static float ScreenAspectRatio { get { return ((float)Screen.width / Screen.height); } }

    /// <summary>
    /// Both device checks return false in every case.
    /// </summary>
    public static bool IsIpadPro11 {
        get {
            return false;
        }
    }

    public static bool IsIphoneX {
        get {
            return false;
        }
    }

    /// <summary>
    /// Parses two numbers with the current culture. A string whose separator is not the culture's
    /// decimal mark either fails to parse or reads as a much larger value such as 122455, so the
    /// &lt; 13 test passes only for the string the culture reads as about 12.2. A dot culture
    /// leaves rep_it ',' and rep_on '.'; a comma culture swaps them. If both parse below 13, the
    /// second test wins.
    /// </summary>
    public static void GetReplaceChar() {
        string floatVar_num_1 = "12.2455";
        string floatVar_num_2 = "12,2456";
        float floatVar;

        if (float.TryParse(floatVar_num_1, out floatVar))
            if (floatVar < 13.0f) {
                H_Core.rep_it = ',';
                H_Core.rep_on = '.';
            }
        if (float.TryParse(floatVar_num_2, out floatVar))
            if (floatVar < 13.0f) {
                H_Core.rep_it = '.';
                H_Core.rep_on = ',';
            }

        Log.OutDebug("replace " + H_Core.rep_it + " on " + H_Core.rep_on);

    }

    /// <summary>
    /// Needs ConfigPanel.Singleton to exist already. Every slot starts as bought; a slot whose
    /// MyPerkLink_1 or MyPerkLink_2 equals its own Auto_InedxNumber is set back to not bought,
    /// unless its EquipType is one of the three officer types.
    /// </summary>
    void Awake() {
        Singletoon = this;

        for (int j = 0; j < ConfigPanel.Singleton.AllSlots_New.Length; j++) {
            ConfigPanel.Singleton.AllSlots_New[j].BuyedPerkSlot = true;
            for (int i = 0; i < 64; i++) {
                if (ConfigPanel.Singleton.AllSlots_New[j].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[j].Auto_InedxNumber || ConfigPanel.Singleton.AllSlots_New[j].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[j].Auto_InedxNumber) {
                    if (ConfigPanel.Singleton.AllSlots_New[j].EquipType != AWE_global.SlotType.Officer_Abordage && ConfigPanel.Singleton.AllSlots_New[j].EquipType != AWE_global.SlotType.Officer_Canon && ConfigPanel.Singleton.AllSlots_New[j].EquipType != AWE_global.SlotType.Officer_Parus) {
                        ConfigPanel.Singleton.AllSlots_New[j].BuyedPerkSlot = false;
                    }
                }
            }
        }
    }

    void Start() {
        Destroy(cheatsPanel);

        Destroy(cheatsBtnDlc);
        Destroy(cheatsPanelDlc);

        // PrevTime is seeded here so the first LateUpdate measures TF from this frame and not from
        // the start of the application.
        PrevTime = Time.realtimeSinceStartup;
        TF = 0.016f;

        // Has to come before the GLOBAL_LOAD below, which returns at once while this flag is
        // false.
        IsLogoSceneFinished = true;

        // Loads settings, base and quests but not the map; the map is loaded a few lines later
        // through MapLoader.
        GLOBAL_LOAD(true, true, false, true);

        H_Settings.singletone.OnChangedWaterQuality(SavesManager.Instance.Settings.GraphicsQuality);
        SavesManager.Profile.analitics.sessionNumber++;
        Log.Out(Log.Lvl.std, "session_num: " + SavesManager.Profile.analitics.sessionNumber);
        SavesManager.Profile.analitics.SetFirstGameStartTime();

        Main_Gameplay = true;
        MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
        // The ship's map-space point times SCALE_COORD gives its position in the open world;
        // STRICT_LOAD_INSTANT uses the same conversion.
        T_Core.MyShip.transform.position = NewGlobalMap.singletone.ShipPoint.position * NewGlobalMap.SCALE_COORD;
        NewGlobalMap.singletone.ShowMap(true);
    }

    /// <summary>
    /// Starts with an empty handler so SetSlowMo can raise the event even when no one has
    /// subscribed.
    /// </summary>
    public static event Action UserSlowMoChanged = () => { };
    /// <summary>
    /// Stores only the target speed; LateUpdate eases the real Time.timeScale toward it over the
    /// next frames.
    /// </summary>
    public static void SetSlowMo(float TargetTimeScale) {
        UserSlowMo = TargetTimeScale;
        UserSlowMoChanged();
        InGameEventManager.SendEvent(InGameEvents.OnSpeedUpToogle);
    }

    public static void DisableTimeScale() {
        SetSlowMo(1);

        Pause = false;
    }

    public void SetSlowMo_nonstatc(float TargetTimeScale) {
        SetSlowMo(TargetTimeScale);
    }

    /// <summary>
    /// Flips only Pause; the next LateUpdate turns that into a time scale of 0 or lets it ease
    /// back.
    /// </summary>
    public static void ToggleSlowMo() {
        Pause = !Pause;
    }

    public static bool decreaseXPonStart = false;
    /// <summary>
    /// Moves the map selection, ShipPoint and ShipPointVirtual to the fixed point (-0.13, 0,
    /// -0.13), clears tutorialFinished only when asked, then loads map 0.
    /// </summary>
    public static void ResetTutor(bool resetAllTutor) {
        decreaseXPonStart = true;

        Transform ship = NewGlobalMap.singletone.MySelection;
        NewGlobalMap co = NewGlobalMap.singletone;

        Transform target = NewGlobalMap.singletone.ShipPoint;
        Vector3 tg;
        tg = new Vector3(-0.13f, 0, -0.13f);
        target.position = tg;
        co.ShipPointVirtual = tg = tg;
        ship.position = tg;

        if (resetAllTutor)
            SavesManager.Profile.tutorialFinished = false;

        MapLoader.singletone.LOAD_MAP(0);
    }

    public void SaveOnNextFrame() {
        StartCoroutine(SaveOnNextFrameCoroutine());
    }

    /// <summary>
    /// Yields one frame before GLOBAL_SAVE, so the save runs after the rest of the current frame's
    /// updates.
    /// </summary>
    System.Collections.IEnumerator SaveOnNextFrameCoroutine() {
        yield return null;
        GLOBAL_SAVE();
    }

    public static void GLOBAL_SAVE(bool save_settings = true, bool save_base = true, bool save_map = true, bool save_quests = true) {
        Log.Out(Log.Lvl.std, "GLOBAL_SAVE(" +
            save_settings + "," +
            save_base + "," +
            save_map + "," +
            save_quests +
            ")");

        SaveLoadUtils.Save(save_settings, save_base, save_map, save_quests);
    }

    /// <summary>
    /// Same reload as STRICT_LOAD_INSTANT, but run from the black-screen callback.
    /// </summary>
    public static void STRICT_LOAD(bool LoadTutor, bool LoadReset, bool resetAllTutor = true) {
        H_blackScreen.CallBlackScreen(() => {
            STRICT_LOAD_INSTANT(LoadTutor, LoadReset, resetAllTutor);
        });
    }

    /// <summary>
    /// The whole body sits in one try block, so an exception is logged and every step after it is
    /// skipped, which can leave the world partly reset.
    /// </summary>
    public static void STRICT_LOAD_INSTANT(bool LoadTutor, bool LoadReset, bool resetAllTutor = true, bool callFromCloudLoad = false) {
        Log.Out(Log.Lvl.std, $"STRICT_LOAD_INSTANT({LoadTutor}, {LoadReset}, {resetAllTutor}, {callFromCloudLoad})");

        try {
            Events.Singletone.DisableAllFightBars(); //ForAchiev

            // The three fight-bar callbacks and their auto versions are replaced with empty
            // actions, so callbacks set before the reload are no longer called.
            Events.Singletone.FightBAR_Delegate[0] = () => { };
            Events.Singletone.FightBAR_Delegate[1] = () => { };
            Events.Singletone.FightBAR_Delegate[2] = () => { };
            Events.Singletone.FightBAR_DelegateAuto[0] = () => { };
            Events.Singletone.FightBAR_DelegateAuto[1] = () => { };
            Events.Singletone.FightBAR_DelegateAuto[2] = () => { };

            NewGlobalMap.singletone.ClearOpenWorld();

            if (Main_Gameplay) {
                Pause = false;

                // In gameplay every Cloth component in the scene is switched back on.
                foreach (Cloth cloth in FindObjectsOfType(typeof(Cloth)))
                    cloth.enabled = true;
            }

            // A reset builds a fresh profile but keeps the player name, achievements (through a
            // backup and restore), purchases, analytics and DLC ownership. Each DLC flag is OR'd:
            // an old profile with dlcTown true and DLC_TOWN false gives true for both. The new
            // profile is saved at once and the map files are deleted.
            if (LoadReset) {
                var archive = SavesManager.Profile.achievements.MakeBackup();
                var profileOld = SavesManager.Profile;
                SavesManager.Instance.ResetEvents();

                var profseNew = SavesManager.Instance.CreateProfile();

                profseNew.playerName = profileOld.playerName;
                profseNew.achievements.RestoreBackup(archive);
                profseNew.purchases = profileOld.purchases;
                profseNew.purchases.OnResetProgress();
                profseNew.analitics = profileOld.analitics;
                profseNew.dlcLanding = DLC_LANDING = profileOld.dlcLanding || DLC_LANDING;
                profseNew.dlcChine = DLC_CHINE = profileOld.dlcChine || DLC_CHINE;
                profseNew.dlcTown = DLC_TOWN = profileOld.dlcTown || DLC_TOWN;
                SavesManager.Instance.SetProfile(profseNew);

                GLOBAL_SAVE(true, true, true, true);

                SaveLoadUtils.DeleteMapFiles();
            }

            // When called from a cloud load, reading the save files again is skipped.
            if (!callFromCloudLoad)
                GLOBAL_LOAD(true, true, true, true);

            if (Main_Gameplay)
                MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);

            // The main menu is opened and resumed, then hidden again straight away during
            // gameplay, so it stays visible only outside gameplay.
            if (LoadReset) {
                H_Settings.singletone.SettingsWindow.SetActive(false);
                H_Menu.singletone.Menu.SetActive(true);
                H_Menu.singletone.MM_ResumeOrPause(false);
                if (Main_Gameplay)
                    H_Menu.singletone.Menu.SetActive(false);
            }

            if (Main_Gameplay)
                NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);

            NewGlobalMap.AllowSpounLoot = true;

            NewGlobalMap.ClearMapTrack();

            NewGlobalMap.singletone.RefreshDate();

            NewGlobalMap.FallowShip = true;

            // Clears every town and service flag; -1 means no town save index and the offer
            // multiplier goes back to 1.
            Events.LockFightInOpenWorld = 0;
            PointOnMap.ClickedTown = false;
            NewGlobalMap.AnyMapMovement = false;
            Events.InTown = false;
            Events.InTown_serv_repair = false;
            Events.InTown_serv_reconfig = false;
            Events.InTown_serv_storage = false;
            Events.InTown_serv_market = false;
            Events.InTown_serv_OFFER = 1f;
            Events.InTown_SAVEINDEX = -1;
            Events.InTown_serv_tabern = false;

            // If gameplay is running and the global map is not shown, switch to it: turn off
            // mouse-look camera rotation, unzoom, change camera and play a map track.
            if (Main_Gameplay)
                if (!NewGlobalMap.MapShowed) {
                    if (H_input.MouseMoveCam_ON) //Для тех у кого MouseMove был включен
                    {
                        H_input.MouseMoveCam_ON = false;
                        H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
                        H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
                        H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
                        H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;
                        H_input.Show_Cursor();
                        H_input.SetCursorLockState();
                    }
                    NewControlling.SetZoom(false);
                    H_camera.ChangeCamera("H_Camera_Map");
                    NewGlobalMap.MapShowed = true;
                    NewGlobalMap.MapTargetShowed = true;

                    // Random.Range(0, 100) returns 0–99, so values 51–99 (49 in 100) pick track 2
                    // and the rest pick track 11.
                    if (UnityEngine.Random.Range(0, 100) > 50)
                        H_Sound_Music.playTrack(2);
                    else
                        H_Sound_Music.playTrack(11);
                    // On the map the ship's collider is off and its body kinematic, so physics
                    // does not move it.
                    T_Core.MyShip.GetComponent<Collider>().enabled = false;
                    T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;

                    NewGlobalMap.singletone.gameObject.SetActive(true);
                    Explore.DestroySeaContent(); //cam_exit destroy seacontent
                }

            if (Main_Gameplay) {
                ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
                ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
                // ShipPoint and the selection are placed at ShipPointVirtual with height 0, and
                // the world position comes from that point times SCALE_COORD.
                NewGlobalMap.singletone.MySelection.position = NewGlobalMap.singletone.ShipPoint.position =
                                                                        new Vector3(NewGlobalMap.singletone.ShipPointVirtual.x, 0f, NewGlobalMap.singletone.ShipPointVirtual.z);
                NewGlobalMap.OpenWrldLastCrd = NewGlobalMap.singletone.ShipPoint.position * NewGlobalMap.SCALE_COORD;
                T_Core.MyShip.transform.position = NewGlobalMap.OpenWrldLastCrd;

                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");

                Events.Singletone.Refresh_small_icons(null);
            }

            // After a reset the base data is saved again, once the world state has been rebuilt.
            if (LoadReset)
                GLOBAL_SAVE(false, true, false, false);

        } catch (Exception e) {
            Log.OutError("[H_Core] STRICT_LOAD_INSTANT error: " + e);
        }
    }

    /// <summary>
    /// Does nothing until Start has set IsLogoSceneFinished; otherwise SaveLoadUtils.Load gets the
    /// four flags as they are.
    /// </summary>
    public static void GLOBAL_LOAD(bool load_settings = true, bool load_base = true, bool load_map = true, bool load_quests = true) {
        if(!IsLogoSceneFinished) {
            return;
        }
        SaveLoadUtils.Load(load_settings, load_base, load_map, load_quests);
    }

    //------------TIME--------------------//
    public static bool Pause = false;
    /// <summary>
    /// Real seconds per frame, unaffected by timeScale or Pause and clamped to 0.001–0.05, so a 0.2
    /// s hitch still counts as 0.05.
    /// </summary>
    public static float TF = 0.017f;
    private static float PrevTime = 0f;
    private static float sessionTime = 0f;
    public static float SessionTime => sessionTime;
    /// <summary>
    /// Time scale actually in force, moved toward UserSlowMo each frame; UserSlowMo is only the
    /// target.
    /// </summary>
    private static float SystemSlowMo = 1f;
    public static float UserSlowMo = 1.0f;

    void LateUpdate() {
        sessionTime += Time.unscaledDeltaTime;

        if (save_culldown_1sec > 0)
            if (save_culldown_1sec > 0) {
                save_culldown_1sec -= TF;
                if (save_culldown_1sec <= 0) {
                    H_InterfacePresetup.singletone.Loader.SetActive(false);
                }
            }

        cloudSaveCooldown -= Time.unscaledDeltaTime;

        // TF is measured from realtimeSinceStartup, so it keeps running while Time.timeScale is 0.
        TF = Time.realtimeSinceStartup - PrevTime;
        PrevTime = Time.realtimeSinceStartup;
        if (TF > 0.05f)
            TF = 0.05f;
        else if (TF < 0.001f)
            TF = 0.001f;

        //------------TimeScale----------------//
        float PrevSystemSlowMo = SystemSlowMo;

        // Uses scaled Time.deltaTime, so paused time is not added and slow motion adds game time
        // more slowly.
        SavesManager.Instance.Settings.timeInGame += TimeSpan.FromSeconds(Time.deltaTime);

        // Pause forces both the tracked and the engine time scale to 0; after unpausing,
        // SystemSlowMo starts from 0 and eases back to UserSlowMo.
        if (Pause) { 
            SystemSlowMo = 0f;
            Time.timeScale = 0f; 
        } else {
            if (SystemSlowMo != UserSlowMo) {
                // H_math.FadeTF gets a rate of 45 times the unscaled frame time, so easing does
                // not slow down with the time scale.
                H_math.FadeTF(ref SystemSlowMo, UserSlowMo, 45f * Time.unscaledDeltaTime);
                Time.timeScale = SystemSlowMo;
            }

            // Audio pitch is updated only on frames where the time scale changed, which avoids a
            // scene-wide FindObjectsOfType on most frames; sources exactly at the world origin are
            // skipped.
            if (SystemSlowMo != 1.0f) {
                if (PrevSystemSlowMo != SystemSlowMo) {
                    foreach (AudioSource audioSource in FindObjectsOfType(typeof(AudioSource))) {
                        if ((audioSource != null) && (audioSource.transform.position != Vector3.zero)) {
                            audioSource.pitch = SystemSlowMo;
                        }
                    }
                }
            } else {
                if (PrevSystemSlowMo != SystemSlowMo) {
                    foreach (AudioSource audioSource in FindObjectsOfType(typeof(AudioSource))) {
                        if ((audioSource != null) && (audioSource.transform.position != Vector3.zero)) {
                            audioSource.pitch = SystemSlowMo;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the map-space start point for maps -1 to 3; any other number gives (0, 0).
    /// </summary>
    public static Vector2 GetDefaultShipPosition(int mapNumber) {
        float x = 0, y = 0;
        switch (mapNumber) {
            case -1: {
                x = 0.13f;
                y = -0.26f;
            } break;
            case 0: {
                x = -0.09529f;
                y = -0.3725f;
            } break;
            case 1: {
                x = -2.07f;
                y = -0.36f;
            } break;
            case 2: {
                x = 0.6837712f;
                y = -1.041618f;
            } break;
            case 3: {
                x = 2.1f;
                y = -0.08f;
            } break;
		}
        return new Vector2(x, y);
    }

    /// <summary>
    /// Builds the list of quests to enable from the DLC flags, plus Grim_Reaper every time, and the
    /// tutorial quests to switch off. It then applies both lists to every event, reports an
    /// interrupted academy quest, steps waiting events back and runs the ghost-ship check.
    /// </summary>
    public static void CheckQuestsActivation() {
        var questsForWorld0 = new List<string>();
        var questsForGroup0 = new List<string>();

        if(DLC_LANDING) {
            questsForWorld0.AddRange(new string[] { "DLC_Land_INTO", "DLC_Land_1", "DLC_Land_2", "DLC_Land_3", "DLC_Land_4", "DLC_Land_5", "DLC_Land_6", "DLC_Land_7", "DLC_Land_8", "DLC_Land_9", "DLC_Land_10", "DLC_Land_11", "DLC_Land_12" });
        }

        if(DLC_CHINE) {
            questsForWorld0.AddRange(new string[] { "LegPrinc" } );
        }

        if(DLC_TOWN) {
            questsForWorld0.AddRange(new string[] { "OurTown" , "DLC_Town_VisitTown" });
            questsForWorld0.AddRange(new string[] { "DLC_Town_Arena" , "DLC_Town_Arena_battle" });
        }

        // test new arena
        {
            // Only the first event whose ID contains DLC_Town_Arena_battle is checked: if it is
            // disabled (ENABLE 0), DLC_Town_Arena is added to the quests to enable.
            foreach(var n in Events.Singletone.NewEventsList) {
                if(n.ID.Contains("DLC_Town_Arena_battle")) {
                    if (n.ENABLE != 0) {
                        break;
                    }
                    questsForWorld0.Add("DLC_Town_Arena");
                    break;
                }
            }
        }

        questsForWorld0.Add("Grim_Reaper");

        questsForGroup0.AddRange(new string[] { "t_quest_1_rail" , "t_quest_1" , "t_quest_2" , "t_quest_3" , "t_quest_4" , 
            "t_quest_5" , 
            "t_quest_6" , 
            "t_quest_7" , 
            "t_quest_8" , 
            "t_quest_9" ,
            "t_quest_10"
        } );

        try {
            var enums = Events.Singletone.NewEventsList;
        } catch(Exception) {
            Log.OutError("[Events] Events.Singletone.NewEventsList is not ready");
            return;
        }

        foreach (var ev in Events.Singletone.NewEventsList)
            if (questsForWorld0.Contains(ev.ID)) {
                // While events are disabled, every listed world quest is switched off whatever its
                // progress.
                if (Events.isDisabledEvents) {
                    Log.OutDebug(Log.Lvl.CheckQuestsActivation, $"quest {ev.ID} disabled in tutorial.");
                    ev.ENABLE.Set(0);
                } else {
                    // A disabled arena quest is restarted from step 0 so the range check below can
                    // enable it.
                    if (ev.ID == "DLC_Town_Arena" && ev.ENABLE.Get() == 0) {
                        Log.OutDebug(Log.Lvl.CheckQuestsActivation, $"need enable quest DLC_Town_Arena... exe: {ev.EXE}");
                        ev.EXE = 0;
                    }
                    // A quest is enabled only when its step is before the last script entry: with
                    // 5 entries, EXE 3 enables and EXE 4 does not.
                    if (ev.EXE >= 0 && ev.EXE < ev.SCR.Count - 1) {
                        Log.OutDebug(Log.Lvl.CheckQuestsActivation, $"quest {ev.ID} enabled.");
                        ev.ENABLE.Set(1);
                    } else {
                        Log.OutDebug(Log.Lvl.CheckQuestsActivation, $"quest {ev.ID} is not enabled. exe: {ev.EXE}");
                    }
                }
            } else if (questsForGroup0.Contains(ev.ID)) {
                // Switching off t_quest_9 also removes every t_unique_goods item held under index
                // 0.
                if (ev.ID == "t_quest_9") {
                    var tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == "t_unique_goods");
                    var _count = SavesManager.Profile.GetTowarCountUNIVERSAL(tovar._SysIndex, 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, _count, 0);
                }

                Log.OutDebug(Log.Lvl.CheckQuestsActivation, $"quest {ev.ID} disabled.");
                // Tutorial quests are switched off and put back to step 0.
                ev.ENABLE.Set(0);
                ev.EXE.Set(0);
            }

        // A stored academy quest means it did not finish; it is reported once to analytics and the
        // stored keys are cleared.
        var _tutorialQuest = PlayerPrefs.GetString("_current_academy_quest");
        if (!string.IsNullOrEmpty(_tutorialQuest)) {
            var tutorialQuestStep = PlayerPrefs.GetString("_current_academy_quest_step");
            if (!Analytics.isDisabledAnalytics)
                Analytics.singletone.EventQuestInterrupted(_tutorialQuest, tutorialQuestStep);
            PlayerPrefs.SetString("_current_academy_quest", "");
            PlayerPrefs.SetString("_current_academy_quest_step", "");
            PlayerPrefs.Save();
        }

        Log.Out("---------------------------------------");
        foreach (var ev in Events.Singletone.NewEventsList) {
            int exe = ev.EXE;
            int enable = ev.ENABLE;

            // Each event stopped on WaitForNextScriptStep is moved back two steps, for example
            // from 7 to 5, so it runs again from before the wait.
            if (exe >= 0 && exe < ev.SCR.Count && ev.SCR[exe].type == CommandTypes.WaitForNextScriptStep) {
                Log.Out(Log.Lvl.std, "reactivation " + ev.NAME + ":" + exe + ":" + enable + "   -2");
                ev.EXE.Set(exe - 2);
            }
        }

        GhostShipsTestLaunch();
    }

    /// <summary>
    /// For each GhostShips event: after more wins than the remote threshold, it is restarted from
    /// step 0 unless it is already enabled (threshold 10 with 11 wins starts it). Below the
    /// threshold it stays enabled only if it has progress (EXE not 0); that step is skipped when
    /// onMap is true.
    /// </summary>
    public static void GhostShipsTestLaunch(bool onMap = false) {
        foreach (var n in Events.Singletone.NewEventsList) {
            if (n.ID.Contains("GhostShips")) {
                int curWins = SavesManager.Profile.analitics.GetBattleWinCount();
                if (UnityRemoteSettings.ghotsShipsStartAfterWins < curWins) {
                    if (n.ENABLE != 1) {
                        n.EXE.Set(0);
                        n.ENABLE.Set(1);
                    }
                } else if (!onMap) {
                    if (n.EXE == 0)
                        n.ENABLE.Set(0);
                    else
                        n.ENABLE.Set(1);
                }
            }
        }
    }

    public static void RunTutorial() {
        // Makes a copy of the TutorialQuest0 asset, activates it and starts its quest.
        var tutorial = Instantiate(RecourcesFactoriesManager.GetTutorialQuestsFactory().GetAsset("TutorialQuest0", true));
        tutorial.SetActive(true);
        tutorial.GetComponent<AbstractQuest>().Launch();
    }

    void OnApplicationPause(bool pause) {
        Log.Out(Log.Lvl.H_Core, $"OnApplicationPause: {pause}");
    }

    void OnApplicationFocus(bool focus) {
        Log.Out(Log.Lvl.H_Core, $"OnApplicationFocus: {focus}");
        H_input.Show_Cursor();
        // Audio is paused while the window is out of focus.
        AudioListener.pause = !focus;
        PauseOnFocusLost(focus);
    }

    void OnApplicationQuit() {
        isApplicationQuitting = true;
    }

    private bool wasPausedOnFocusLost = false;
    /// <summary>
    /// Losing focus while already paused only notes it, and the next focus gain returns early,
    /// which leaves the flag set. Losing focus while not paused clears the flag and opens the
    /// settings, unless the journal or the shop is open.
    /// </summary>
    private void PauseOnFocusLost(bool focus) {
        if (!focus) {
            if (Pause) {
                wasPausedOnFocusLost = true;
                return;
            }
        } else if (wasPausedOnFocusLost) {
            return;
        }

        wasPausedOnFocusLost = false;

        if (!focus) {
            if (!NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                if (!ShopDialogNew.IsShopActive())
                    ConfigPanel.Singleton.CallSettings();
        }

        H_input.Show_Cursor();
    }

    public  GameObject TutorialGAMEOBJECT, WheelGAMEOBJECT;
}
