/*
 * Drives the first academy tutorial as a state machine that advances one step per frame. Launch
 * locks controls and UI and fades to black. Under the black screen the map ship marker is moved,
 * and a coroutine unloads the academy, forces daytime and loads the additional sea scene
 * additively before entering QuestPreparation. LateUpdate runs QuestLogic every frame. There, each
 * state either does one-off setup and advances, or polls a condition: wind alignment, sail speed,
 * distance to a spawned area or a speed-up click. Text windows park the machine in None, and their
 * close callback sets the next state, while black-screen callbacks chain the scene swaps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialQuest1 : AbstractQuest
{
    [SerializeField] private Sprite[] questSprites;
    [SerializeField] private GameObject areaPrefab;

    /// <summary>
    /// Current step. None halts QuestLogic because no case handles it, and it is set from
    /// QuestLogic, the coroutines and window-close callbacks.
    /// </summary>
    private States state;
    /// <summary>
    /// State seen on the previous frame, compared with state so each finished step is reported to
    /// analytics once.
    /// </summary>
    private States lastState;

    private HighlightInterface highlight;
    private TaskWindow task_wnd;

    /// <summary>
    /// Raised by the OnSpeedUpToogle handler and reset before each subscription, so the click from
    /// the sea step cannot satisfy the map step.
    /// </summary>
    private bool isSpeedUpClicked;

    /// <summary>
    /// Blue target area currently in play, destroyed once reached and replaced by the next one.
    /// </summary>
    private GameObject targetArea;

    /// <summary>
    /// Time of day captured by SetTimeToDay before the sea scene and handed back to RestoreTime at
    /// the end.
    /// </summary>
    private float savedTime;
    private int currentShipDirection;

    public enum States
    {
        None,               // 0 ничего не делать
        QuestPreparation,
        ShipRotate,

        ClosedInstructionForSails,
        WaitForPlayerSetSail,

        WaitForPlayerReachFirstArea,

        ClosedInstructionForSpeedUPSea,
        ClickSpeedUPSea,

        WaitingForPlayerReachSecondArea,

        ClosedInstructionForSpeedUPGlobalMap,
        ClickSpeedUPSeaGlobalMap,

        WaitingForTownMode,

        GiveRewards,            //Дать награду
    }

    public override void Launch()
    {
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);
        highlight = NEW_UI_aditional.singletne.highlightInterface;
        task_wnd = NEW_UI_aditional.singletne.taskWindow;
        task_wnd.SetSizeInTheSea();

        if (Events.FightBAR_cnt != 0)
        {
            Events.Singletone.DisableAllFightBars();
        }

        // Locks controls, UI buttons and world systems for the whole sea section; later steps
        // unlock single buttons one at a time and relock with this call.
        SetQuestParametrsState(true);

        // The rest of setup runs from the fade callback, so the ship is moved and the scene
        // swapped while the screen is black.
        H_blackScreen.ShowBlackScreen(СloseMap);
    }

    private void СloseMap()
    {
        NewGlobalMap map = NewGlobalMap.singletone;
        Vector3 pos = new Vector3(6.4f, 0, -153.6f);
        map.ShipPoint.position = pos;
        map.ShipPointVirtual = pos;
        NewGlobalMap.OFFSET = new Vector3(8.3f, 0, -153.6f);
        T_Core.MyShip.transform.position = Vector3.zero;
        StartCoroutine(OpenSea());
    }
    private IEnumerator OpenSea()
    {
        // Single-frame yields spread the academy unload, the time change and the scene load over
        // separate frames.
        yield return null;
        UnloadAcademy();
        yield return null;
        SetTimeToDay(out savedTime);
        yield return null;
        yield return SceneManager.LoadSceneAsync(additionalScene, LoadSceneMode.Additive);
        // State stays None until here, so QuestLogic does nothing until the sea scene has finished
        // loading.
        state = States.QuestPreparation;
        H_blackScreen.HideBlackScreen();
    }

    private void LateUpdate()
    {
        QuestLogic();
    }
    private void QuestLogic()
    {
        // A step is reported when it is left. None is never reported: leaving for None reports the
        // prior step, and lastState None on the next change suppresses the report. Example:
        // ShipRotate (2) gives stepID "02_ShipRotate" and the saved step "01_02_ShipRotate".
        if (lastState != state && lastState != States.None)
        {
            string st = ((int)lastState).ToString();
            while (st.Length < 2) st = "0" + st;
            string stepID = st + '_' + lastState.ToString();
            Analytics.singletone.EventQuestStepComplete("t_quest_1", stepID);

            PlayerPrefs.SetString("_current_academy_quest", "t_quest_1");
            PlayerPrefs.SetString("_current_academy_quest_step", "01_" + stepID);
            PlayerPrefs.Save();
        }
        lastState = state;
        switch (state)
        {
            // Runs once, because ShowWindInformation sets state to None immediately and the
            // window's close callback moves on to ShipRotate.
            case States.QuestPreparation:
                SetQuestParametrsState(true);
                SpawnShip();
                isDisabledShipRotation = false;
                ShowWindInformation(States.ShipRotate);
                break;
            case States.ShipRotate:
                // Task text is set whenever the task window is hidden, using the names of the keys
                // bound at settings indexes 2 and 3.
                if (!task_wnd.gameObject.activeInHierarchy)
                {
                    string forward = ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[2]).ToString();
                    string back = ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[3]).ToString();
                    task_wnd.SetCurrentTask("t_quest_1_wind_task", forward, back);
                }
                // Succeeds once the heading is within 1.8 degrees of the opposite of
                // GetWindDirection; rotation is then locked before the sails instruction.
                if (IsShipDirectedByTheWind())
                {
                    isDisabledShipRotation = true;
                    task_wnd.SetCurrentTask(null);
                    highlight.gameObject.SetActive(false);
                    StopShipRotation();
                    ShowInformationWindow("t_quest_1_set_sail", States.ClosedInstructionForSails);
                }
                break;
            case States.ClosedInstructionForSails:
                isDisabledShipSails = false;
                SetInteractibleButton(btnSails.gameObject, true);
                highlight.Set(true, btnSails.transform.GetChild(0).transform, true, 1);
                // Area spawned 4.5 units out. A null result sets None, which freezes the tutorial
                // since no case handles it.
                targetArea = SpawnAreaInFrontOfShip(4.5f);
                if (targetArea == null)
                {
                    Debug.LogError($"QUEST 1: First blue area didn't spawned");
                    state = States.None;
                    return;
                }

                state = States.WaitForPlayerSetSail;
                break;
            case States.WaitForPlayerSetSail:
                // Target speed above 0.4 counts as sails set; Toggle_Speed is called and all
                // controls are locked again.
                if(T_Core.MyShip.Ship_TargetSpeed > 0.4d)
                {
                    NewControlling.singletone.Toggle_Speed();
                    SetQuestParametrsState(true);
                    highlight.gameObject.SetActive(false);
                    state = States.WaitForPlayerReachFirstArea;
                }
                break;
            case States.WaitForPlayerReachFirstArea:
                // Reached means within 0.9 units, checked as squared distance under 0.81.
                if(IsPlayerReachedArea(T_Core.MyShip.transform.position, targetArea.transform.position))
                {
                    Destroy(targetArea);
                    ShowInformationWindow("t_quest_1_sea_speedUP", States.ClosedInstructionForSpeedUPSea);
                }
                break;
            case States.ClosedInstructionForSpeedUPSea:
                isIgnoreDisableSpeedUpInRoom = true;
                // The game is paused while the speed-up button is explained, and ClickSpeedUPSea
                // reasserts the pause every frame until the click arrives.
                H_Core.Pause = true;
                NewControlling.singletone.Set_spd_Icon(100);
                NewControlling.singletone.SetParusSpeed(1);
                highlight.Set(true, btnSpeedUP.transform, true, 1);
                SetQuestParametrsState(true);
                SetInteractibleButtonSpeedUP(true);
                NEW_UI_aditional.singletne.speedUpHighLight.SetActive(true);
                // The second area is 7 units out, farther than the first.
                targetArea = SpawnAreaInFrontOfShip(7f);
                if(targetArea == null)
                {
                    Debug.LogError($"QUEST 1: Second blue area didn't spawned");
                    state = States.None;
                    return;
                }
                isSpeedUpClicked = false;
                // The handler lives only for this step; ClickSpeedUPSea unsubscribes it right
                // after the click.
                InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                state = States.ClickSpeedUPSea;
                break;
            case States.ClickSpeedUPSea:
                H_Core.Pause = true;
                if (isSpeedUpClicked)
                {
                    InGameEventManager.Unsubsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                    H_Core.Pause = false;
                    SetQuestParametrsState(true);
                    highlight.gameObject.SetActive(false);
                    state = States.WaitingForPlayerReachSecondArea;
                }
                break;
            case States.WaitingForPlayerReachSecondArea:
                if (IsPlayerReachedArea(T_Core.MyShip.transform.position, targetArea.transform.position))
                {
                    Destroy(targetArea);
                    // None stops polling during the fade; CloseSea then swaps to the map, and its
                    // window callback resumes the machine.
                    state = States.None;
                    H_blackScreen.ShowBlackScreen(CloseSea);
                }
                break;
            case States.ClosedInstructionForSpeedUPGlobalMap:
                highlight.Set(true, btnSpeedUP.transform, true, 1);
                SetQuestParametrsState(true);
                SetInteractibleButtonSpeedUP(true);
                isSpeedUpClicked = false;
                NEW_UI_aditional.singletne.speedUpHighLight.SetActive(true);
                InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                state = States.ClickSpeedUPSeaGlobalMap;
                break;
            case States.ClickSpeedUPSeaGlobalMap:
                // The map click ends the lockdown: the speed-up exception is cleared, all
                // restrictions lifted, the global load run and the saved time of day restored.
                if (isSpeedUpClicked)
                {
                    InGameEventManager.Unsubsribe(InGameEvents.OnSpeedUpToogle, SpeedUpClicked);
                    isIgnoreDisableSpeedUpInRoom = false;
                    isLockedIntestitialTimerReset = true;
                    highlight.Set(false, null, false, 1);
                    SetQuestParametrsState(false);
                    H_Core.GLOBAL_LOAD(false, true);
                    RestoreTime(savedTime);
                    task_wnd.SetSizeInTown();
                    state = States.WaitingForTownMode;
                    SavesManager.Profile.analitics.lastTimeOnAcademyQuest1 = SavesManager.Profile.analitics.absGameplayTime; //(analytics) записываем время когда игрок закончил 1 квест
                    // Rewards wait for Ship_Map_TimeGoStop to call back; until then state stays
                    // WaitingForTownMode, which has no case.
                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(() => { state = States.GiveRewards; });
                }
                break;
            case States.GiveRewards:
                GiveReward();

                // Setting None after GiveReward makes the reward run only once.
                state = States.None;
                break;
        }
    }

    protected override void OnResetProgress(object obj)
    {
        EndQuest();
    }

    /// <summary>
    /// Clears the two ad-related flags this quest sets, so they do not outlive it.
    /// </summary>
    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
        isLockedIntestitialTimerReset = false;
        isLockedIntestitialAdsInTutorial = false;
    }

    /// <summary>
    /// Passing true means restricted: every isDisabled flag follows active and the UI buttons get
    /// the opposite. The quest passes true many times to relock after single-button exceptions, and
    /// false once at the end.
    /// </summary>
    private void SetQuestParametrsState(bool active)
    {
        DisableAllControl(active);
        DisableAllUIButtons(!active);
        isLockedIntestitialAdsInTutorial = active;
        isDisabledArtefact = active;
        isDisabledBackButton = active;
        isDisabledMenuSettings = active;
        isDisableFirstPersonMode = active;
        isDisabledWindChanging = active;
        isDisabledOpenWorldResourcesLoading = active;
        isDisabledLiteVersionVerification = active;
        isDisabledRainAndWind = active;
        isDisabledTornado = active;
        isDisabledSave = active;
        isDisabledAnalytics = active;  
        isDisabledHintHP = active;
        isDisabledHintMorale = active;
        isDisabledEnemyShipSpawning = active;
    }
    private void DisableAllControl(bool action)
    {
        isDisabledPointToSwim = action;
        isDisabledShipRotation = action;
        isDisabledShipSails = action;
        isDisabledSpyGlass = action;
        isDisabledJournalCall = action;
        isDisabledMapMovement = action;
    }
    /// <summary>
    /// status is interactability, so passing true enables every listed button.
    /// </summary>
    public void DisableAllUIButtons(bool status)
    {
        for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++)
        {
            SetInteractibleButton(ConfigPanel.Singleton.buttonsCONFIG[i], status);
        }
        SetInteractibleButton(btnHelpMobile.gameObject, status);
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
        SetInteractibleButton(btnPause.gameObject, status);
        SetInteractibleButton(btnNetwork.gameObject, status);
        SetInteractibleButton(btnNetworkRegion.gameObject, status);
    }
    /// <summary>
    /// Does nothing without a speed-up button; when the ButtonSpeedUpDown component exists, its
    /// icon is toggled along with interactability.
    /// </summary>
    private void SetInteractibleButtonSpeedUP(bool status)
    {
        if (btnSpeedUP != null)
        {
            if (btnSpeedUP.GetComponent<ButtonSpeedUpDown>() != null)
            {
                btnSpeedUP.GetComponent<ButtonSpeedUpDown>().DisableIcon(status);
            }
            SetInteractibleButton(btnSpeedUP.gameObject, status);
        }
    }

    private bool IsShipDirectedByTheWind()
    {
        // Example: heading 10 and wind 189 give a delta of 179 and a multiplier of about 0.0056,
        // so true; a delta of 170 gives 0.056, so false.
        float deltaAngle = Mathf.DeltaAngle(T_Core.MyShip.Ship_RotationCurr360, T_Core.MyShip.GetWindDirection());
        float valueMultipler = 1 - Mathf.Abs(deltaAngle) / 180;
        return valueMultipler < 0.01f;
    }
    /// <summary>
    /// Returns -1 when the signed shortest angle from heading to wind is positive, otherwise 1,
    /// zero included.
    /// </summary>
    private int NeedShipDirectionByTheWind()
    {
        float deltaAngle = Mathf.DeltaAngle(T_Core.MyShip.Ship_RotationCurr360, T_Core.MyShip.GetWindDirection());
        if (deltaAngle > 0) return -1;
        return 1;
    }

    /// <summary>
    /// Parks the machine in None while the window is open; the close callback sets nextState, so
    /// that step runs on a later LateUpdate.
    /// </summary>
    public void ShowWindInformation(States nextState)
    {
        state = States.None;
        string[] conditions = new string[] { "t_quest_1_wind" };
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_quest_1_wind_marker", conditions, null, "", currentEvent.NAME, () =>
        {
            this.state = nextState;
        });
    }
    public void ShowInformationWindow(string text ,States nextState)
    {
        state = States.None;
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(text, null,null, "", currentEvent.NAME, () =>
        {
            this.state = nextState;
        });
    }
    private void SpawnShip()
    {
        ResetShipTransform();

        T_Core.MyShip.Ship_CurrentSpeed = T_Core.MyShip.Ship_TargetSpeed = 0;

        // Turns the ship 145 to 160 degrees from the wind, on a random side. Example: wind 90,
        // sign 1 and offset 150 give -60, so ShipRotate needs about 18 to 33 more degrees of turn.
        int sign = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        float resRotation = T_Core.MyShip.GetWindDirection() - UnityEngine.Random.Range(145f, 160f) * sign;

        T_Core.MyShip.transform.rotation = Quaternion.Euler(0, resRotation, 0);
        T_Core.MyShip.Ship_RotationCurr360 = resRotation;

        // Camera yaw follows the new heading with a fixed 165 degree offset.
        H_camera.CurCamera.Rot_Z = T_Core.MyShip.Ship_RotationCurr360 - 165f;
    }
    private bool IsPlayerReachedArea(Vector3 player, Vector3 target)
    {
        return (player- target).sqrMagnitude < 0.81f;   //0.9fd^2
    }
    private void CloseSea()
    {
        StartCoroutine(OpenMap());
    }
    private IEnumerator OpenMap()
    {
        // The map is shown before the sea scene unloads, and the instruction window opens only
        // after the unload completes and the screen is revealed.
        NewGlobalMap.singletone.ShowMap(true, null, false);
        yield return SceneManager.UnloadSceneAsync(additionalScene);
        H_blackScreen.HideBlackScreen();
        ShowInformationWindow("t_quest_1_map_speedUP", States.ClosedInstructionForSpeedUPGlobalMap);
    }
    /// <summary>
    /// Only flags the click; QuestLogic reacts on its next frame.
    /// </summary>
    private void SpeedUpClicked(object obj)
    {
        isSpeedUpClicked = true;
    }

    private GameObject SpawnAreaInFrontOfShip(float distance)
    {
        // Places the area distance units along the ship's negative forward axis, at the ship's
        // height and unrotated.
        Vector3 result = T_Core.MyShip.transform.forward * -distance + T_Core.MyShip.transform.position;
        result.y = T_Core.MyShip.transform.position.y;
        return Instantiate(areaPrefab, result, Quaternion.identity);
    }
}
