/*
 * Runs the second tutorial fight as a state machine polled from LateUpdate. Launch only arms the
 * first state. Once the info window closes, a black screen calls LateLaunch, which locks gameplay
 * features, repositions the map and loads the fight scene additively. The player gets a single
 * weak artefact to sink one enemy; two more enemies then spawn and must be sunk. The scene then
 * unloads back to the map, and saved artefacts, flags and UI are restored before the reward. Info
 * windows and timed waits park the state at None and set the next state from their callbacks, so
 * each step runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Tutorial Event 8. Second fight.
/// </summary>
public class TutorialQuest8 : AbstractQuest
{
    public enum States
    {
        None,
        WaitForCloseInfoWindows,
        LateLaunch,
        SpawnFirstEnemy,
        SetupPlayerAndEnemy,
        WaitForPlayerUseArtefact,
        SetupEnemies,
        RotateCameraTowardsEnemies,
        WaitForEnemiesDestroyed,
        RestoreProfile,
        EnterToTown,
        WaitForTown,
        GetReward,
        Final
    }

    /// <summary>
    /// state drives QuestLogic each frame; lastState keeps the previous frame's value so that a
    /// change can be reported as a finished step.
    /// </summary>
    private States state;
    private States lastState;

    //Dictionary<ArtefactInSlot, indx>
    Dictionary<int, int> equipedArtefacts = new();

    HighlightInterface highlight;

    TaskWindow task_wnd;

    /// <summary>
    /// Enemy 1 is the artefact target; enemies 2 and 3 are spawned together after it is defeated.
    /// </summary>
    Ship enemyShip1, enemyShip2, enemyShip3;

    /// <summary>
    /// Set once the fight scene has loaded and cleared again in the Final state.
    /// </summary>
    public static bool isTutor8;

    float savedTime;

    /// <summary>
    /// Only arms the state machine; the real setup waits until QuestLogic sees the result window
    /// closed.
    /// </summary>
    public override void Launch()
    {
        state = States.WaitForCloseInfoWindows;
    }
    
    /// <summary>
    /// This method is called after black screen appears, fight open-world, 
    /// profile reset and map window closes.
    /// </summary>
    private void LateLaunch()
    {
        // Paired with the Unsubsribe call in OnDestroy.
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);

        //Quest parameters initialization
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        task_wnd = NEW_UI_aditional.singletne.taskWindow;
        // Paired with SetSizeInTown in the Final state.
        task_wnd.SetSizeInTheSea();

        //Only for cases when player starts game in tutorial 8
        if (Events.FightBAR_cnt != 0)
        {
            Events.Singletone.DisableAllFightBars();
        }

        // Turns on every fight restriction together; Final calls this with false to lift them.
        SetQuestParametersState(true);

        СloseMap();
    }
    
    private void СloseMap()
    {
        NewGlobalMap globalMap = NewGlobalMap.singletone;
        // Puts the map marker and its virtual position on the same fixed point and moves the
        // player ship to the world origin, so the absolute enemy spawn points used later sit at
        // known offsets from the player.
        Vector3 shipPointPos = new Vector3(6.4f, 0, -153.6f);
        globalMap.ShipPoint.position = shipPointPos;
        globalMap.ShipPointVirtual = shipPointPos;
        NewGlobalMap.OFFSET = new Vector3(8.3f, 0, -153.6f);
        T_Core.MyShip.transform.position = Vector3.zero;

        StartCoroutine(OpenSea());
    }

    IEnumerator OpenSea()
    {
        UnloadAcademy(); 
        // Lets one frame pass after unloading before the time change and the scene load.
        yield return null;
        SetTimeToDay(out savedTime);

        state = States.SpawnFirstEnemy;

        //Open fight
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);
        H_blackScreen.HideBlackScreen();

        // These locks are released again in OnDestroy.
        isLockedIntestitialTimerReset = true;
        isLockedIntestitialAdsInTutorial = true;

        TutorialQuest8.isTutor8 = true;
    }

    private void SetQuestParametersState(bool active) 
    {
        isLockedEnemyShipParusHP = active;
        isDisabledShipRam = active;
        isDisabledAdditionalCannons = active;
        isDisabledEnemyFiring = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;
        isDisabledBackButton = active;
        isDisabledMenuSettings = active;
        isDisabledRainAndWind = active;
        isDisabledTornado = active;
        isDisabledOpenWorldResourcesLoading = active;
        isSearchAreaIncreased = active;
        isDisabledEnemyShipSpawning = active;
        isDisabledAutoShoot = active;
        isDisabledShooting = active;

        // The pause button is the inverse: not interactable while the restrictions are on.
        SetInteractibleButton(btnPause.gameObject, !active);
    }

    private void LateUpdate()
    {
        QuestLogic();
    }

    private void QuestLogic()
    {
        // Reports the step that just ended whenever the state changes, except when leaving None or
        // the two launch states. ShowInformation and WaitTime switch to None, so most steps are
        // reported on that switch.
        if (lastState != state && lastState != States.None 
            && lastState != States.WaitForCloseInfoWindows 
            && lastState != States.LateLaunch)
        {
            // Step number is the enum value minus two, padded to two digits: SetupPlayerAndEnemy
            // (4) gives "02_SetupPlayerAndEnemy", saved as step "08_02_SetupPlayerAndEnemy".
            string numStep = ((int)(lastState - 2)).ToString();
            for (; numStep.Length < 2;)
                numStep = "0" + numStep;
            string currentStep = $"{numStep}_{lastState.ToString()}";
            Analytics.singletone.EventQuestStepComplete("t_quest_8", currentStep);

            PlayerPrefs.SetString("_current_academy_quest", "t_quest_8");
            PlayerPrefs.SetString("_current_academy_quest_step", "08_" + currentStep);
            PlayerPrefs.Save();
        }
        // Updated every frame, so each change is reported only once.
        lastState = state;

        switch (state)
        {
            case States.WaitForCloseInfoWindows:
                // Waits here while the result window from the previous event is still open.
                if (M_Event_ResultWin.singletone.MySelf.GetActive())
                {
                    return;
                }
                // LateLaunch runs from the black screen callback. The LateLaunch state below just
                // idles until OpenSea sets SpawnFirstEnemy.
                H_blackScreen.ShowBlackScreen(LateLaunch);
                state = States.LateLaunch;
                break;

            case States.LateLaunch:
                return;

            case States.SpawnFirstEnemy:
                // The player is at the origin after СloseMap, so this enemy sits 10 units along
                // negative z, and the camera is turned toward it.
                enemyShip1 = SpawnEnemyShip(new Vector3(0, 0, -10));
                H_camera.LookAtTarget(enemyShip1.transform.position);
                SavesManager.Profile.currentArtefactPower = 300;
                state = States.SetupPlayerAndEnemy;
                break;

            case States.SetupPlayerAndEnemy:
                // Empties the hold, stores and removes the player's own artefacts, then gives one
                // weak artefact and recalculates ship stats, so the fight uses only that item.
                ClearTrum();
                RemoveArtefactsFromMyShip(true);
                AddItemToPlayer("Artef_weak_5", 1);
                RefreshShipParametrs();
                //Islands spawn on original -0.5f, -0.5f. 
                //We need to save same position to do not provoke pirates spawn
                T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 0;
                // The enemy's artefacts are stripped, and its hull HP is taken from the artefact
                // the player was just given.
                RemoveArtefactsFromShip(enemyShip1);
                SetEnemyShipHP(enemyShip1);
                ShowInformation("t_quest_8_use_artefact", States.WaitForPlayerUseArtefact);
                SetInteractableAllUI(false);
                break;

            case States.WaitForPlayerUseArtefact:
                // Highlights the artefact button every frame, but only while the camera is not
                // zoomed.
                highlight.Set(NewControlling.zoom == false, btnArtefact0.transform, false, 1f);
                // ShowInformation sets the state to None, so this branch runs only once; closing
                // the window spawns the next two enemies.
                if (enemyShip1.DEFEATED)
                {
                    HideAllNotify();
                    highlight.Set(false, null, false, 1f);

                    ShowInformation("t_quest_8_reload_artefact", () =>
                    {
                        SpawnEnemies();
                    });
                }
                break;

            case States.SetupEnemies:
                RemoveArtefactsFromShip(enemyShip2);
                SetEnemyShipHP(enemyShip2);
                RemoveArtefactsFromShip(enemyShip3);
                SetEnemyShipHP(enemyShip3);
                CameraLookAtEnemy();
                state = States.RotateCameraTowardsEnemies;
                break;

            case States.RotateCameraTowardsEnemies:
                // Waits for the slow turn started in CameraLookAtEnemy at speed 1.5, then restores
                // speed 10 before showing the next window.
                if (IsCameraAimedAtEnemy())
                {
                    H_camera.cameraRotationSpeed = 10f;
                    ShowInformation("t_quest_8_destroy_ships", States.WaitForEnemiesDestroyed);
                }
                // Clears notifications on every frame of this state, including the frame the
                // window opens.
                HideAllNotify();
                break;

            case States.WaitForEnemiesDestroyed:
                // Shows the task text again if the task window has been hidden.
                if (!task_wnd.gameObject.activeInHierarchy)
                {
                    task_wnd.SetCurrentTask("t_quest_8_destroy_ships");
                }
                if (enemyShip2.DEFEATED && enemyShip3.DEFEATED)
                {
                    // Buttons stay locked through the one-second wait; the WaitTime overload that
                    // takes a callback unlocks them after starting the black screen.
                    SetInteractableAllUIButtons(false);
                    task_wnd.SetCurrentTask(null);
                    StartCoroutine(WaitTime(1, OpenSeaAfterBlackScreen));
                }
                break;

            case States.Final:
                // Undoes the fight setup: calls GLOBAL_LOAD, lifts the restrictions and UI locks,
                // and puts back the artefact slots saved in SetupPlayerAndEnemy.
                TutorialQuest8.isTutor8 = false;
                H_Core.GLOBAL_LOAD();
                SetQuestParametersState(false);
                SetInteractableAllUI(true);
                SetTimeToDay(out savedTime);
                RestorePlayerArtefactsOnShip();
                task_wnd.SetSizeInTown();
                state = States.EnterToTown;
                break;

            case States.EnterToTown:
                // Switched to WaitForTown before the call, so the call is made only once; its
                // callback moves the quest on to GetReward.
                state = States.WaitForTown;
                NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() => 
                {
                    state = States.GetReward;
                });
                break;

            case States.GetReward:
                // Set to None first, so the reward window is shown only once.
                state = States.None;
                ShowRewardWindow();
                break;
        }
    }

    protected override void OnResetProgress(object obj) 
    {
        EndQuest();
    }

    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);

        isLockedIntestitialTimerReset = false;
        isLockedIntestitialAdsInTutorial = false;
    }

    private void OpenSeaAfterBlackScreen()
    {
        H_blackScreen.ShowBlackScreen(CloseSea);
    }

    private void SpawnEnemies()
    {
        // Spawns on the side of x = 0 opposite the player. For example, a player at x = 3 gets
        // enemies at x = -9 and x = -6.
        float sign = T_Core.MyShip.transform.position.x > 0 ? -1 : 1;
        enemyShip2 = SpawnEnemyShip(new Vector3(9 * sign, 0, 0));
        enemyShip3 = SpawnEnemyShip(new Vector3(6 * sign, 0, 0));
        // Real-time wait of one second before SetupEnemies strips both ships and sets their HP.
        StartCoroutine(WaitTime(1, States.SetupEnemies));
    }

    private void CameraLookAtEnemy()
    {
        H_camera.cameraRotationSpeed = 1.5f;
        H_camera.LookAtTarget(enemyShip2.transform.position);
    }

    private bool IsCameraAimedAtEnemy()
    {
        // Subtracting 360 makes this true only when the absolute gap between current and target Z
        // rotation lies between 359 and 361. For example, 365 and 5 give 360, then 0, which
        // returns true.
        float deltaCamRotation = Mathf.Abs(H_camera.CurCamera.Rot_Z - H_camera.CurCamera.Targ_Rot_Z);
        deltaCamRotation -= 360;

        return deltaCamRotation > -1 && deltaCamRotation < 1;
    }

    private void HideAllNotify()
    {
        for (int i = 0; i < H_Notify.HideNotify.Length; i++)
        {
            H_Notify.HideNotify[i] = 0;
        }
    }

    private void RefreshShipParametrs()
    {
        // Recalculates ship stats and mass, then redraws the hold and storage lists after the item
        // changes.
        ConfigPanel.CalculateShipParametrs();
        ConfigPanel.RecalcMass();
        Trum_managment_new.singletone.RefreshTrum();
        Trum_managment_new.singletone.RefreshStorage();
    }


    public Ship SpawnEnemyShip(Vector3 spawnCoordinates)
    {
        Ship enemyShip = null;
        // Scans the whole list, so if several entries share this ID the last one wins. Returns
        // null when none matches.
        for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_2")
            {
                // The vector's x and z become SpounX and SpounY; the ship starts at angle 15 with
                // target speed 0.
                enemyShip = T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[i], _UniqueID: -1, Flag: 0,
                    SpounX: spawnCoordinates.x, SpounY: spawnCoordinates.z, Angle: 15, isMy: false, isAI: true, TargetSpped: 0, isqwest: true, isQwestChangeTeam: true, initialFracIndex: 100);
            }
        }
        return enemyShip;
    }


    private void RemoveArtefactsFromShip(Ship ship)
    {
        // Clears each slot up to ArtefactsLimit, then has the ship reset its artefact state.
        for (int i = 0; i < ship.ArtefactsLimit; i++)
        {
            ship.ArtefactOnBoard[i] = 0;
            ship.ArtefactTovar[i] = null;
        }
        ship.ResetMyArtefacts();
        //Make enemy not respawnable while loot
        ship.LootLink = null;
    }

    bool IsItemCrewMan(Tovar t) 
    {
        return (t._Type == AWE_global.SlotType.Team_Abordage 
            || t._Type == AWE_global.SlotType.Team_Canon 
            || t._Type == AWE_global.SlotType.Team_Parus);
    }

    private void ClearTrum() 
    {
        var profile = SavesManager.Profile;

        // For each hold entry that no equip slot points to, removes that product's whole count by
        // _SysIndex, except crew items.
        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] == DataSaveItemWhere.TRUM)
            {
                bool isEquipedItem = false;
                for (int j = 0; j < profile.allSlotsEqIndx.Length; j++)
                {
                    if (profile.allSlotsEqIndx[j].Get() == i)
                    {
                        isEquipedItem = true;
                        break;
                    }
                }

                // A negative itemProduct marks an entry without a product, which is skipped.
                if (!isEquipedItem && profile.itemProduct[i] >= 0)
                {
                    Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[i]];
                    if (!IsItemCrewMan(t))
                    {
                        var count = profile.GetTowarCountUNIVERSAL(t._SysIndex);
                        profile.DecTowarUNIVERSAL(t._SysIndex, count);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Method makes temporary item delete on players ship
    /// </summary>
    private void RemoveArtefactsFromMyShip(bool save = false)
    {
        // Uses the same index i into both AllSlots_New and allSlotsEqIndx. Each artefact slot is
        // emptied with -1; when save is true, its previous value is kept for
        // RestorePlayerArtefactsOnShip.
        for (int i = 0; i < SavesManager.Profile.allSlotsEqIndx.Length; i++)
        {
            if (ConfigPanel.Singleton.AllSlots_New[i].EquipType == AWE_global.SlotType.Artefact)
            {
                if (save)
                {
                    equipedArtefacts.Add(i, SavesManager.Profile.allSlotsEqIndx[i]);
                }
                SavesManager.Profile.allSlotsEqIndx[i].Set(-1);
            }
        }
    }

    private void RestorePlayerArtefactsOnShip() 
    {
        // Writes back every slot saved by RemoveArtefactsFromMyShip; slots that were not saved are
        // left as they are.
        foreach (var kvp in equipedArtefacts)
        {
            SavesManager.Profile.allSlotsEqIndx[kvp.Key].Set(kvp.Value);
        }
    }

    public void ShowInformation(string text, States nextState)
    {
        // None halts QuestLogic while the window is open; the close callback resumes at nextState.
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, "", currentEvent.NAME,
            () => { state = nextState; });
    }

    public void ShowInformation(string text, System.Action onClose)
    {
        // Same parking at None, but closing the window runs onClose instead of setting a state.
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null, null, "", currentEvent.NAME,
            () => { onClose(); });
    }

    private void CloseSea()
    {
        state = States.None;
        // Stays at None while OpenMap shows the map and unloads the fight scene; it then sets
        // Final and hides the black screen.
        StartCoroutine(OpenMap(States.Final));
    }

    IEnumerator OpenMap(States nextState)
    {
        NewGlobalMap.singletone.ShowMap(true);
        yield return SceneManager.UnloadSceneAsync(additionalScene);
        state = nextState;
        H_blackScreen.HideBlackScreen();
    }

    private void SetInteractableAllUI(bool action)
    {
        SetInteractibleButton(btnChooseAmmunition.gameObject, action);
        SetInteractibleButton(btnShoot.gameObject, action);
    }

    private void AddItemToPlayer(string ID, int count)
    {
        // Looks the item up by ID, adds it by its _SysIndex and selects ammunition index 0.
        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == ID);
        SavesManager.Profile.AddTovarUNIVERSAL(t._SysIndex, count);
        NewControlling.singletone.SetAmunition(0);
    }

    private void SetEnemyShipHP(Ship ship)
    {
        // Enemy hull HP is the rounded _damage_case of the player's first artefact slot; for
        // example, 120.6 becomes 121.
        var hp = Mathf.RoundToInt((float)T_Core.MyShip.ArtefactTovar[0]._damage_case);
        ship.case_HP.Set(hp);
        ship.EnableShipMarker();
    }

    IEnumerator WaitTime(float time, States nextState)
    {
        state = States.None;
        // Real-time wait, so it still ends when the time scale is zero.
        yield return new WaitForSecondsRealtime(time);
        state = nextState;
    }

    IEnumerator WaitTime(float time, H_Core.H_delegate LoadingMoment)
    {
        state = States.None;
        // Scaled wait. After the callback, it unlocks the buttons that were locked when the fight
        // ended.
        yield return new WaitForSeconds(time);
        LoadingMoment();
        SetInteractableAllUIButtons(true);
    }

    public void SetInteractableAllUIButtons(bool status)
    {
        for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++)
        {
            SetInteractibleButton(ConfigPanel.Singleton.buttonsCONFIG[i], status);
        }

        SetInteractibleButton(btnFractionChange.gameObject, status);
        SetInteractibleButton(btnSwitchToMap.gameObject, status);
        SetInteractibleButton(btnJournal.gameObject, status);
        SetInteractibleButton(btnSails.gameObject, status);
        SetInteractibleButton(btnSwitchToWorld.gameObject, status);
        SetInteractibleButton(btnChooseAmmunition.gameObject, status);
        SetInteractibleButton(btnFractionChange.gameObject, status);
        SetInteractibleButtonSpeedUP(status);

        SetInteractibleButton(btnBack.gameObject, status);
        SetInteractibleButton(btnBackMobile.gameObject, status);
    }

    private void SetInteractibleButtonSpeedUP(bool status)
    {
        // Skipped when btnSpeedUP is unset; the icon is updated only if a ButtonSpeedUpDown
        // component is present.
        if (btnSpeedUP != null)
        {
            if (btnSpeedUP.GetComponent<ButtonSpeedUpDown>() != null)
            {
                btnSpeedUP.GetComponent<ButtonSpeedUpDown>().DisableIcon(status);
            }
            SetInteractibleButton(btnSpeedUP.gameObject, status);
        }
    }
}
