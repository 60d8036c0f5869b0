/*
 * Shared toolkit for academy lessons. It provides static lock flags that a lesson sets to narrow
 * what the player may do. Some flags are owned here; others forward to other classes' statics.
 * EndQuest lifts every lock, re-enables the serialized buttons, blanks the stored lesson progress
 * and destroys the tutorial. Helpers advance the linked event, show the reward window, unload the
 * lesson's scene, and pin the time of day and the ship's pose.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Base of the academy tutorials. A tutorial is made from its prefab by a CreateQuestPrefab step
// of its event (or H_Core.RunTutorial), gets the event by SetEvent and starts with Launch.
// The event waits on its next step (WaitForNextScriptStep) until the tutorial moves it on.
public abstract class AbstractQuest : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the current academy lesson and its step. EndQuest blanks both, so no
    /// progress stays stored after a lesson ends.
    /// </summary>
    private const string AcademyQuestKey = "_current_academy_quest";
    private const string AcademyQuestStepKey = "_current_academy_quest_step";
    private const string RewardTextKey = "t_quest_reward";
    /// <summary>
    /// The hour that SetTimeToDay writes into the profile's map time.
    /// </summary>
    private const float DayTime = 12f;

    public Button btnSails;
    public Button btnSpeedUP;
    public Button btnHelpMobile;
    public Button btnFractionChange;
    public Button btnSwitchToMap;
    public Button btnSwitchToWorld;
    public Button btnJournal;
    public Button btnChooseAmmunition;
    public Button btnBack;
    public Button btnBackMobile;
    public Button btnPause;
    public Button btnNetwork;
    public Button btnNetworkRegion;
    public Button btnXP_captain;
    public Button btnArtefact0;
    public Button btnShoot;

    // Scene loaded additively for the tutorial's own sea.
    [SerializeField] protected string additionalScene;

    /// <summary>
    /// Set by SetEvent. It stays null for a tutorial started without an event, and every helper
    /// here that reads it checks for null.
    /// </summary>
    protected NewEvent currentEvent;

    /// <summary>
    /// These locks are static, so they stay set after the tutorial object is gone unless EndQuest
    /// clears them.
    /// </summary>
    public static bool isDisableFirstPersonMode;
    public static bool isDisabledAdditionalCannons;
    public static bool isDisabledArtefact;
    public static bool isDisabledBackButton;
    public static bool isDisabledEnemyShipSpawning;
    public static bool isDisabledHintHP;
    public static bool isDisabledHintMorale;
    public static bool isDisabledJournalCall;
    public static bool isDisabledLiteVersionVerification;
    public static bool isDisabledMenuSettings;
    public static bool isDisabledPointToSwim;
    public static bool isDisabledShipSails;
    public static bool isDisabledShooting;
    public static bool isDisabledTornado;
    public static bool isLockedEnemyShipParusHP;
    public static bool isLockedIntestitialAdsInTutorial;
    public static bool isLockedIntestitialTimerReset;

    /// <summary>
    /// These properties hold no state of their own: each reads and writes another class's static
    /// flag, so a lesson's lock takes effect there directly.
    /// </summary>
    public static bool isDisabledSave
    {
        get { return SaveLoadUtils.isDisabledSave; }
        set { SaveLoadUtils.isDisabledSave = value; }
    }

    public static bool isDisabledAnalytics
    {
        get { return Analytics.isDisabledAnalytics; }
        set { Analytics.isDisabledAnalytics = value; }
    }

    public static bool isDisabledRainAndWind
    {
        get { return WeatherController.isDisabledRainAndWind; }
        set { WeatherController.isDisabledRainAndWind = value; }
    }

    public static bool isDisabledMapMovement
    {
        get { return NewGlobalMap.isDisabledMapMovement; }
        set { NewGlobalMap.isDisabledMapMovement = value; }
    }

    public static bool isDisabledOpenWorldResourcesLoading
    {
        get { return NewGlobalMap.isDisabledOpenWorldResourcesLoading; }
        set { NewGlobalMap.isDisabledOpenWorldResourcesLoading = value; }
    }

    public static bool isDisabledAutoShoot
    {
        get { return Ship.isDisabledAutoShoot; }
        set { Ship.isDisabledAutoShoot = value; }
    }

    public static bool isDisabledEnemyFiring
    {
        get { return Ship.isDisabledEnemyFiring; }
        set { Ship.isDisabledEnemyFiring = value; }
    }

    public static bool isDisabledShipRam
    {
        get { return Ship.isDisabledShipRam; }
        set { Ship.isDisabledShipRam = value; }
    }

    public static bool isDisabledWindChanging
    {
        get { return Ship.isDisabledWindChanging; }
        set { Ship.isDisabledWindChanging = value; }
    }

    public static bool isSearchAreaIncreased
    {
        get { return Ship.isSearchAreaIncreased; }
        set { Ship.isSearchAreaIncreased = value; }
    }

    public static bool isDisabledShipRotation
    {
        get { return NewControlling.isDisabledShipRotation; }
        set { NewControlling.isDisabledShipRotation = value; }
    }

    public static bool isDisabledSpyGlass
    {
        get { return NewControlling.isDisabledSpyGlass; }
        set { NewControlling.isDisabledSpyGlass = value; }
    }

    public static bool isIgnoreDisableSpeedUpInRoom
    {
        get { return NewControlling.isIgnoreDisableSpeedUpInRoom; }
        set { NewControlling.isIgnoreDisableSpeedUpInRoom = value; }
    }

    /// <summary>
    /// Each tutorial starts its lesson here, after SetEvent has linked its event.
    /// </summary>
    public abstract void Launch();

    public void SetEvent(NewEvent eve)
    {
        currentEvent = eve;
    }

    /// <summary>
    /// The signature matches an InGameEventManager listener, Action&lt;object&gt;. The base version
    /// ignores the argument and ends the lesson.
    /// </summary>
    protected virtual void OnResetProgress(object obj)
    {
        EndQuest();
    }

    // The tutorial is over (or waits for its event's next step): every lock it set is lifted and it goes away.
    protected void EndQuest()
    {
        // Locks are lifted and buttons re-enabled before destruction, so nothing a lesson turned
        // off stays off afterward.
        ResetQuestLocks();
        SetActiveAllQuestButtons(true);
        // Save writes the blanked keys to disk now, rather than at Unity's next automatic write.
        PlayerPrefs.SetString(AcademyQuestKey, "");
        PlayerPrefs.SetString(AcademyQuestStepKey, "");
        PlayerPrefs.Save();
        // Destroy takes effect at the end of the frame, so code after EndQuest in the same call
        // still runs on this object.
        Destroy(gameObject);
    }

    private static void ResetQuestLocks()
    {
        // Chained assignments. The later groups go through the forwarding properties, which resets
        // the other classes' flags too.
        isDisableFirstPersonMode = isDisabledAdditionalCannons = isDisabledArtefact = isDisabledBackButton = false;
        isDisabledEnemyShipSpawning = isDisabledHintHP = isDisabledHintMorale = isDisabledJournalCall = false;
        isDisabledLiteVersionVerification = isDisabledMenuSettings = isDisabledPointToSwim = isDisabledShipSails = false;
        isDisabledShooting = isDisabledTornado = isLockedEnemyShipParusHP = false;
        isLockedIntestitialAdsInTutorial = isLockedIntestitialTimerReset = false;
        isDisabledSave = isDisabledAnalytics = isDisabledRainAndWind = isDisabledMapMovement = false;
        isDisabledOpenWorldResourcesLoading = isDisabledAutoShoot = isDisabledEnemyFiring = false;
        isDisabledShipRam = isDisabledWindChanging = isSearchAreaIncreased = false;
        isDisabledShipRotation = isDisabledSpyGlass = isIgnoreDisableSpeedUpInRoom = false;
    }

    // Moves the event on from the step that waits for this tutorial.
    protected void IncreaseEventStep()
    {
        if (currentEvent == null)
            return;
        // Adding one moves past the waiting step; debug_EXE mirrors the new value.
        currentEvent.EXE += 1;
        currentEvent.debug_EXE = currentEvent.EXE;
    }

    protected void ShowRewardWindow(Action onClosed = null)
    {
        // The event's name titles the window; without an event the title is empty.
        string title = currentEvent != null ? currentEvent.NAME : "";
        // The reward is granted only when the window closes. onClosed runs after EndQuest, on an
        // object already scheduled for destruction.
        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(RewardTextKey, null, null, "", title, () =>
        {
            GiveReward();
            if (onClosed != null)
                onClosed();
        });
    }

    // The reward is given by the event's steps after the one that waits for this tutorial. A tutorial that loaded
    // the save again finds its event as it was before the lesson (off, at its start): it is put back on that step.
    protected void GiveReward()
    {
        if (currentEvent != null && currentEvent.ENABLE == 0)
        {
            currentEvent.ENABLE.Set(1);
            // With the waiting step at index 4, EXE is set to 4 and the following
            // IncreaseEventStep makes it 5, the step right after. If no such step exists,
            // FindIndex gives -1, which then becomes 0.
            currentEvent.EXE.Set(currentEvent.SCR.FindIndex(c => c.type == CommandTypes.WaitForNextScriptStep));
        }
        IncreaseEventStep();
        EndQuest();
    }

    protected void UnloadAcademy()
    {
        NewGlobalMap.singletone.ClearOpenWorld();
        // The open world is cleared even when no extra scene was set.
        if (string.IsNullOrEmpty(additionalScene))
            return;
        // Checked first, so only a loaded scene is unloaded.
        if (SceneManager.GetSceneByName(additionalScene).isLoaded)
            SceneManager.UnloadSceneAsync(additionalScene);
    }

    /// <summary>
    /// The caller keeps the returned value and passes it to RestoreTime: 20 is saved, 12 is set,
    /// then 20 is put back.
    /// </summary>
    protected void SetTimeToDay(out float savedTime)
    {
        savedTime = SavesManager.Profile.map.time;
        SavesManager.Profile.map.time = DayTime;
    }

    protected void RestoreTime(float savedTime)
    {
        SavesManager.Profile.map.time = savedTime;
    }

    protected void ResetShipTransform()
    {
        Ship ship = T_Core.MyShip;
        if (ship == null)
            return;
        // Height is kept while x and z return to the origin. Both the transform and the Ship's own
        // rotation fields are zeroed so they agree.
        ship.transform.position = new Vector3(0f, ship.transform.position.y, 0f);
        ship.transform.rotation = Quaternion.identity;
        ship.Ship_RotationCurr = 0f;
        ship.Ship_RotationCurr360 = 0f;
        ship.Ship_RotationChange = 0f;
    }

    protected void StopShipRotation()
    {
        // Clears the controller timers and the ship's pending turn together, so no turn carries on
        // afterward.
        NewControlling.ResetTimers();
        if (T_Core.MyShip != null)
            T_Core.MyShip.Ship_RotationChange = 0f;
    }

    protected void SetInteractibleButton(GameObject button, bool interactable)
    {
        if (button == null)
            return;
        Button component = button.GetComponent<Button>();
        if (component != null)
            component.interactable = interactable;
    }

    protected void SetActiveAllQuestButtons(bool active)
    {
        // The array is rebuilt on each call from the current field values, and null entries are
        // skipped below.
        Button[] buttons = { btnSails, btnSpeedUP, btnHelpMobile, btnFractionChange, btnSwitchToMap, btnSwitchToWorld, btnJournal,
            btnChooseAmmunition, btnBack, btnBackMobile, btnPause, btnNetwork, btnNetworkRegion, btnXP_captain, btnArtefact0, btnShoot };
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i] != null)
                SetInteractibleButton(buttons[i].gameObject, active);
        }
    }
}
