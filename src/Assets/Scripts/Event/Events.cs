/*
 * Runs the game's scripted events. Each event is a list of commands (SCR) with a cursor (EXE).
 * NEW_DisablingEnablingEventsPoint walks every enabled event: it moves past IF commands that
 * PassIF accepts and DO commands that Do_it completes, and it stops at WAIT commands, which
 * CheckWait turns into map markers, dialogs, landings or fights. A fight found while the global
 * map is open goes into one of three animated fight bars, whose stored delegates spawn or
 * auto-resolve it. Update animates those bars, follows the RequestEscape escape counter, settles
 * ghost-ship fights and steps the multi-phase sea battle while the map is hidden. Much of the
 * state is static (ShowText_Event, FightBarEventCurrent, InTown), so dialog buttons and town
 * buttons can re-enter the runner with a focus event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity.Services.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene component that owns the event runner. Awake publishes the instance through Singletone, and
/// the static helpers and stored delegates reach instance data through it.
/// </summary>
public class Events : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. GhostPlayerFightInitPrefab, the fight delegates and EnableQuest go
    /// through this instead of `this`.
    /// </summary>
    public static Events Singletone;

    /// <summary>
    /// Escape tracking state. The fight delegates set it to 1. Update moves it to 2 once an enemy
    /// is in aggression range, and back to 0 when that target is lost (after settling the fight) or
    /// when the player's ship is defeated.
    /// </summary>
    public static int RequestEscape = 0;        //  ES

    /// <summary>
    /// Holds one controller per event ID. GhostPlayerFight looks it up by Eve.ID,
    /// GhostPlayerFightInitPrefab adds to it and GhostPlayerFightDeletePrefab removes from it.
    /// </summary>
    public List<GhostShipsEventController> ghostControllers = new List<GhostShipsEventController>();

    /// <summary>
    /// Number of visible fight bars. CheckWait sets it to the count of already active bars plus
    /// one, Update decrements it (never below 0) when a bar finishes hiding, and
    /// DisableAllFightBars zeroes it. Any non-zero value fades in the shadow behind the bars.
    /// </summary>
    public static int FightBAR_cnt = 0;

    /// <summary>
    /// Event whose fight was last launched. Update reads it when the target is lost, to answer the
    /// event forward or to settle ghost ships, and clears it once no enemy is in aggression or
    /// vision range.
    /// </summary>
    public static NewEvent FightBarEventCurrent = null;

    /// <summary>
    /// Checked before Refresh_small_icons starts the TeamInTaver coroutine; the coroutine sets it
    /// back to false when it ends.
    /// </summary>
    private bool teamInTavernStarted;

    /// <summary>
    /// The event shown in each of the three bar slots. Awake allocates it with three entries, and
    /// CheckWait compares against it so the same event is not queued twice.
    /// </summary>
    public NewEvent[] FightBar_event { get; private set; }

    /// <summary>
    /// Manual action for each bar slot. FightBarAct runs it after hiding the bars; a null entry
    /// means the press only hides the bars.
    /// </summary>
    public H_Core.H_delegate[] FightBAR_Delegate = new H_Core.H_delegate[3];
    /// <summary>
    /// Auto-resolve action for each bar slot. FightBarActAuto calls it without a null check, so the
    /// auto button must only be shown for slots that have one.
    /// </summary>
    public H_Core.H_delegate[] FightBAR_DelegateAuto = new H_Core.H_delegate[3];

    public ShipParams[] init_param = new ShipParams[12];
    public Loot[] init_loot = new Loot[12];

    public static int init_count = -1;

    /// <summary>
    /// While this is above 0.1 and the map is hidden, the runner does not start fights. Update
    /// fades it toward 0 whenever neither the fight UI nor the boarding result is open.
    /// </summary>
    public static float LockFightInOpenWorld = 0f;

    public static bool State_Have_EnterEvent_Highlight = false;
    public static float EnemyAgressiveArea_SQR = 120.0f;

    public static int FortRespounMinDays = 15;
    public static int FortRespounMaxDays = 20;

    /// <summary>
    /// When true, GhostPlayerFight commands do nothing at all, so their events stay waiting.
    /// </summary>
    public bool ghostDataFail;

    public const float mobileDecreaseParamsTime = 30 * 60f;

    /// <summary>
    /// Set after ChangeFightPosition has chosen a random map position. From then on it keeps the
    /// stored coordinates instead of drawing new ones.
    /// </summary>
    private bool playerFightPlaced;

    /// <summary>
    /// Reset at the start of every runner pass. A fight case sets it when it commits to queuing or
    /// launching a fight, so at most one fight starts per pass.
    /// </summary>
    private bool DoneOneFightPerCheck;

    /// <summary>
    /// Colours for the three fill layers of a bar. SetFightBarColor crosses the indexes (layer 2
    /// gets colour 3 and layer 3 gets colour 2), and CheckWait compares layer 1 with skipAllay1 to
    /// pick the allied icon.
    /// </summary>
    public Color skipEnem1;
    public Color skipEnem2;
    public Color skipEnem3;
    public Color skipAllay1;
    public Color skipAllay2;
    public Color skipAllay3;

    /// <summary>
    /// Darkening behind the bars. Its alpha fades toward 0.7 while bars are shown on the map and
    /// toward 0 otherwise; the object is deactivated once alpha reaches exactly 0.
    /// </summary>
    public Image FightBAR_shadow;
    public static float FightBAR_shadowAlpha;
    public GameObject[] FightBAR;
    public RectTransform[] FightBAR_rect;
    public Image[] FightBAR_skip1;
    /// <summary>
    /// Set to 1 divided by the command's param_int[1], or 0 when that value is not positive. Only a
    /// positive speed allows the auto button.
    /// </summary>
    public float[] FightBAR_skipSpeed;
    /// <summary>
    /// Drives the fill target in Update, 0.14 + value * 0.7; CheckWait sets it to 1.0, which gives
    /// a fill of 0.84.
    /// </summary>
    public float[] FightBAR_skipValue;
    public Image[] FightBAR_skip2;
    public Image[] FightBAR_skip3;
    public GameObject[] FightBAR_auto;
    public Image[] FightBAR_f1;
    public Text[] FightBAR_title;
    public Image[] FightBAR_f2;
    public Image[] FightBAR_icon;
    /// <summary>
    /// Index of the command in FightBar_event whose fight the slot shows. UpdateAllFightBarsColor
    /// reads the faction parameters back from it.
    /// </summary>
    public int[] FightBarEXE;
    /// <summary>
    /// Vertical anchored position. -145 is off screen and 50 is shown. Update hides the slot once
    /// the target is negative and the current value drops below -143.
    /// </summary>
    public float[] FightBAR_appearCURR;
    public float[] FightBAR_appearTARG;
    /// <summary>
    /// Horizontal anchored position. Slots sit at 0, ±103 or ±206 depending on how many are open,
    /// and a removal shifts the rest by 103 toward the centre.
    /// </summary>
    public float[] FightBAR_slide_CURR;
    public float[] FightBAR_slide_TARG;

    /// <summary>
    /// New-task indicators. CheckNewJournalMessage and MakeNoteInJournal switch both on or off
    /// together.
    /// </summary>
    public GameObject NewTask_main_btn;
    public GameObject NewTask_journ_btn;

    /// <summary>
    /// True while the player is in a town view. It changes the dialog slide offset (-164), blocks
    /// fights unless a town was clicked on the map, and gates the town-visit IF commands.
    /// </summary>
    public static bool InTown = false;

    public static bool InTown_serv_repair = false;
    public static bool InTown_serv_reconfig = false;
    public static bool InTown_serv_storage = false;
    public static bool InTown_serv_market = false;
    /// <summary>
    /// Price factor of the current town. IfVisitTownWithOffer compares it with 1.0 to tell cheaper
    /// towns from dearer ones.
    /// </summary>
    public static float InTown_serv_OFFER = 1.0f;
    public static int InTown_SAVEINDEX = -1;
    public static Tovar[] InTown_sale_list;

    public static bool InTown_serv_tabern = false;

    public static bool InFortBatllt = false;
    /// <summary>
    /// Faction of the fort town being visited. IfVisitAnyFractionTown compares it with
    /// param_int[0].
    /// </summary>
    public static int InTownFortFraction = -1;

    /// <summary>
    /// Event and command whose dialog is open. The dialog cases only open a new window while this
    /// is null, and the choice button handlers read the strings and cursor through it.
    /// </summary>
    public static NewEvent ShowText_Event = null;
    public static int ShowText_EXE = -1;
    /// <summary>
    /// Town event the player is currently in. IfVisitOneTown, IfVisitSomeTowns and IfVisitAnyTown
    /// compare it or its ID with their referenced towns.
    /// </summary>
    public static NewEvent Town_Event = null;
    public static int Town_EXE = -1;

    /// <summary>
    /// Gathers frame time. It is reset to 0 once past 0.5 seconds, and the enemy search runs only
    /// on that frame, so it runs about twice a second.
    /// </summary>
    private static float Freq_halfsec = 0f;
    /// <summary>
    /// When true, dialogs and the area-visit checks are suppressed.
    /// </summary>
    public static bool isDisabledEvents = false;

    /// <summary>
    /// Event of the running multi-phase sea battle or of the last player or ghost fight. The battle
    /// task methods read the current command's waterMultiPhase through it, and clearMTSF sets it to
    /// null.
    /// </summary>
    public NewEvent initEventThis { get; private set; }

    /// <summary>
    /// Write-only public setter used by the fight delegates through Singletone; reading goes
    /// through initEventThis.
    /// </summary>
    public NewEvent InitEventThis
    {
        set
        {
            initEventThis = value;
        }
    }

    /// <summary>
    /// Ship configuration that the PlayerFight delegate spawns as the opponent.
    /// </summary>
    public static PlayerShipConfig playerShipConfig;

    /// <summary>
    /// Loaded from Resources in ResetEvents; NewEventsList exposes its Events list.
    /// </summary>
    private EventsScriptableObject eventsScrObj;

    /// <summary>
    /// Maps event ID to position in NewEventsList. ResetEvents rebuilds it with Dictionary.Add,
    /// which throws if two events share an ID.
    /// </summary>
    private Dictionary<string, int> eventIndexes = new Dictionary<string, int>();

    /// <summary>
    /// Hides every bar before running the slot's manual action, so the bars are gone before the
    /// fight starts.
    /// </summary>
    public void FightBarAct(int index)
    {
        DisableAllFightBars();
        if (FightBAR_Delegate[index] != null)
            FightBAR_Delegate[index]();
    }

    /// <summary>
    /// While the player's ship has the reload debuff, pressing auto only flashes the InfoBar alert
    /// and leaves the bars open.
    /// </summary>
    public void FightBarActAuto(int index)
    {
        if (T_Core.MyShip.debuf_C_reload == true)
        {
            InfoBar.Singleton.AlertAF = 0.1f;
            return;
        }

        // Hides every bar, runs the auto action and counts the auto battle in the profile
        // analytics.
        DisableAllFightBars();
        FightBAR_DelegateAuto[index]();
        SavesManager.Profile.analitics.battlesAutoCount++;
    }


    /// <summary>
    /// Deactivates all three bars at once, so none of them plays Update's slide-out animation. It
    /// also sets their targets to the hidden height and makes the icons non-interactive.
    /// </summary>
    public void DisableAllFightBars()
    {
        FightBAR_cnt = 0;

        for (int a = 0; a < 3; ++a)
        {
            FightBAR_icon[a].GetComponent<Button>().interactable = false;
            FightBAR_auto[a].SetActive(false);
            FightBAR_appearTARG[a] = -145.0f;
            FightBAR[a].SetActive(false);
        }
    }

    /// <summary>
    /// The order of this list is the order in which the runner, Refresh_small_icons and
    /// eventIndexes visit events.
    /// </summary>
    public List<NewEvent> NewEventsList
    {
        get
        {
            return eventsScrObj.Events;
        }
    }

    /// <summary>
    /// Handles the WAIT command at the event's cursor. It runs on every runner pass while the event
    /// waits, so each case checks its conditions again and is written to be repeated: markers are
    /// shown or hidden, and dialogs open only while no other dialog is recorded. CanExecuteFight
    /// false prevents fights, and the other arguments are passed to the text windows.
    /// </summary>
    public void CheckWait(NewEvent eve, int ex, CommandTypes itType, bool CanExecuteFight, bool Allowdecline, string OverrideTextAccept = "", string OverrideTextTitle = "")
    {
        switch (itType)
        {
            // Marker pattern shared by the map commands: on the command's own map, earlier
            // commands' markers are hidden and this one follows the event's ShowOnMap; on another
            // map it is hidden.
            case CommandTypes.IfVisitLocationInOpenWorld:          // Visit
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        for (int b = ex - 1; b >= 0; b--)
                        {
                            if (eve.SCR[b].visualComponent != null)
                                eve.SCR[b].visualComponent.SetActive(false);
                        }

                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }
                break;

            // Only hides the markers of earlier commands; the event moves on when something
            // answers it forward or back.
            case CommandTypes.WaitForNextScriptStep:                        // WaitTimer
                        for (int b = ex - 1; b >= 0; b--)
                        {
                            if (eve.SCR[b].visualComponent != null)
                                eve.SCR[b].visualComponent.SetActive(false);
                        }
                break;

            // Same marker handling as a location visit. Refresh_small_icons is then called with
            // this event to update the price, warehouse and quest overlays on the town marker.
            case CommandTypes.Town:                            // Port
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        for (int b = ex - 1; b >= 0; b--)
                        {
                            if (eve.SCR[b].visualComponent != null)
                                eve.SCR[b].visualComponent.SetActive(false);
                        }
                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);

                        Refresh_small_icons(eve);
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }
                break;

            // Opens only when no result window is up, no dialog event is recorded, events are
            // enabled and tournament mode is off. Recording the event and command lets the
            // window's answer find them.
            case CommandTypes.ShowWindow:            // WinText
                if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && !H_Network.TournamentMode)
                {
                    ShowText_Event = eve;
                    ShowText_EXE = ex;
                    float anim = 0;
                    // In a town view with the map hidden, and outside free exploration, the window
                    // uses a -164 slide offset.
                    if (Events.InTown && !NewGlobalMap.MapShowed && !Explore.Singletone.FREE_EXPLORE)
                        anim = -164;
                    M_Event_ResultWin.singletone.SHOW_TEXT_WIN(anim, Allowdecline, OverrideTextAccept, OverrideTextTitle, true, true, false, 1.5f);
                    // Outside free exploration, a town view also shows the pirate animation with
                    // the NPC camera, and sea content is always destroyed.
                    if (!Explore.Singletone.FREE_EXPLORE)
                    {
                        if (Events.InTown && !NewGlobalMap.MapShowed)
                            if (PirateAnimation.singletone != null)
                            {
                                PirateAnimation.singletone.gameObject.SetActive(true);
                                H_camera.ChangeCamera("CameraNPC");
                            }
                        Explore.DestroySeaContent();
                    }
                }
                break;

            // If the map is open or the player has just left a location, the event is answered
            // back so the next pass steps its cursor back. Otherwise Explore is signalled to start
            // the landing. The exit flag is consumed here in either case.
            case CommandTypes.TreasureLandGameplay:        // TreasureLand
                if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
                    eve.Answer_BACK = true;
                if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
                {
                    Explore.ExploreAnsver = eve;
                    Explore.ExploreSignal = true;
                }
                if (Explore.PlayerExitFromLocation)
                    Explore.PlayerExitFromLocation = false;
                break;

            case CommandTypes.Fort:                   // Fort
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        for (int b = ex - 1; b >= 0; b--)
                        {
                            if (eve.SCR[b].visualComponent != null)
                                eve.SCR[b].visualComponent.SetActive(false);
                        }

                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
                        Refresh_small_icons(eve);
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }
                break;

            // Fights are never prepared while the ship is in a map town.
            case CommandTypes.Fight:            // Fight
                if (T_Core.MyShip.InMapTown)
                    break;
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        for (int b = ex - 1; b >= 0; b--)
                        {
                            if (eve.SCR[b].visualComponent != null)
                                eve.SCR[b].visualComponent.SetActive(false);
                        }

                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
                        Refresh_small_icons(eve);
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }

                // Stops here in two cases. First, the event has a marker and the map is open, the
                // marker is on another map, or the ship is 0.21 map units or more from it on
                // either axis (world position shifted by OFFSET and divided by SCALE_COORD).
                // Second, the event is shown on the map and fights are blocked, already used this
                // pass, or the command's map is another. For example, with the marker at (1.00,
                // 0.50), a ship at map (1.15, 0.40) is within 0.21 on both axes and goes on. Only
                // events without a marker reach the map-open bar branch.
                if (eve.SCR[ex].visualComponent != null
                    && (NewGlobalMap.MapShowed || eve.SCR[ex].param_int[0] != SavesManager.Profile.map.currentMapNumber || Mathf.Abs(((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[0]) >= 0.21f || Mathf.Abs(((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[1]) >= 0.21f)
                    || (CanExecuteFight == false || DoneOneFightPerCheck == true || eve.SCR[ex].param_int[0] != SavesManager.Profile.map.currentMapNumber) && eve.ShowOnMap)
                {
                    break;
                }


                // If this event already fills an active bar it is not queued again. If it has
                // meanwhile been hidden from the map, that bar is closed.
                bool fightInBar = false;
                for (int y = 0; y < 3; y++)
                {
                    if (FightBAR[y].activeSelf == true && FightBar_event[y] == eve)
                    {
                        fightInBar = true;

                        if (eve.ShowOnMap == true)
                            break;
                        else
                        {
                            FightBAR[y].SetActive(false);
                            break;
                        }
                    }
                }

                if (fightInBar == true || eve.ShowOnMap == false)
                    break;

                // Uses up the single fight this pass may start.
                DoneOneFightPerCheck = true;

                // Copies for the closures. The GhostPlayerFight and PlayerFight sections reassign
                // localEVE and MapOpenedPass, because every switch section shares one scope.
                var localEVE = eve;
                var localEx = ex;

                bool MapOpenedPass = NewGlobalMap.MapShowed;

                // Spawns the enemy for this command. MapOpenedPass records whether the map was
                // open when the fight was prepared.
                H_Core.H_delegate Fight = delegate
                {
                    EventShipSpawner.SpawnEnemyShip(localEVE, localEx, MapOpenedPass);
                };

                // With the map open the fight goes into a bar and waits for a press; with the map
                // hidden it spawns at once.
                if (NewGlobalMap.MapShowed)
                {
                    int free_pl = (-1);
                    int activeBarCount = 0;

                    if (FightBAR[0].activeSelf == true)
                        activeBarCount++;
                    if (FightBAR[1].activeSelf == true)
                        activeBarCount++;
                    if (FightBAR[2].activeSelf == true)
                        activeBarCount++;

                    // Admission rule: a bar is always added when none is open, with one open only
                    // when Random.Range(0, 100) gives 91–99 (9 in 100), with two open only for
                    // 96–99 (4 in 100), and never when all three are open.
                    if (!(activeBarCount == 0 || (activeBarCount == 1 && UnityEngine.Random.Range(0, 100) > 90) || (activeBarCount >= 2 && UnityEngine.Random.Range(0, 100) > 95)) || (FightBAR[0].activeSelf == true && FightBAR[1].activeSelf == true && FightBAR[2].activeSelf == true))
                        break;

                    // The first inactive slot; one exists because the full case returned above.
                    for (int b = 0; b < 3; b++)
                        if (FightBAR[b].activeSelf == false)
                        {
                            free_pl = b;
                            break;
                        }

                    // Replaces the slot's previous actions. A press runs Fight through
                    // Ship_Map_TimeGoStop, and auto resolves through EventShipSpawner.AutoFight.
                    FightBAR_Delegate[free_pl] = null;
                    FightBAR_DelegateAuto[free_pl] = null;
                    FightBAR_Delegate[free_pl] = delegate
                    {
                        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(Fight);
                    };
                    FightBAR_DelegateAuto[free_pl] = delegate
                    {
                        EventShipSpawner.AutoFight(localEVE, localEx);
                    };

                    // Side encoding: the first side is param_int[3] + 100 and the second, when
                    // param_int[4] is not -1, is param_int[4] + 200. type_for_frac_value is 1, so
                    // case 1 is the one taken.
                    int frac1 = -1;     //FActions
                    int frac2 = -1;

                    int type_for_frac_value = 1;

                    switch (type_for_frac_value)
                    {
                        case 1:
                            frac1 = eve.SCR[ex].param_int[3] + 100;
                            if (eve.SCR[ex].param_int[4] != -1)
                                frac2 = eve.SCR[ex].param_int[4] + 200;
                            break;
                    }

                    // With two sides, a side equal to the player's faction is replaced by the bare
                    // faction index (below 100). For example, player faction 2 with param_int[3] =
                    // 2 gives frac1 = 102, and 102 - 100 = 2, so frac1 becomes 2.
                    if (frac2 != -1)
                    {
                        if (frac1 - 100 == T_Core.MyShip.FracIndex || frac1 - 200 == T_Core.MyShip.FracIndex)
                            frac1 = T_Core.MyShip.FracIndex;
                        if (frac2 - 100 == T_Core.MyShip.FracIndex || frac2 - 200 == T_Core.MyShip.FracIndex)
                            frac2 = T_Core.MyShip.FracIndex;
                    }

                    FightBAR_skip1[free_pl].fillAmount = 1.0f;
                    FightBAR_skip2[free_pl].fillAmount = 1.0f;
                    FightBAR_skip3[free_pl].fillAmount = 1.0f;

                    FightBAR_f1[free_pl].gameObject.SetActive(true);
                    // Strips the 100 or 200 offset to index FractionFlags.
                    if (frac1 < 100)
                        FightBAR_f1[free_pl].sprite = NewGlobalMap.singletone.FractionFlags[frac1];
                    else if (frac1 < 200)
                        FightBAR_f1[free_pl].sprite = NewGlobalMap.singletone.FractionFlags[frac1 - 100];
                    else if (frac1 < 300)
                        FightBAR_f1[free_pl].sprite = NewGlobalMap.singletone.FractionFlags[frac1 - 200];

                    // Starts the fill at full value, which Update turns into a 0.84 fill.
                    FightBAR_skipValue[free_pl] = 1.0f;

                    FightBar_event[free_pl] = eve;
                    FightBarEXE[free_pl] = ex;

                    // FightBar_event for the slot is set first, because SetFightBarColor reads
                    // HAVE_QWEST and IS_LEGEND from that slot.
                    SetFightBarColor(frac1, frac2, free_pl);

                    // For example, param_int[1] = 4 gives a speed of 0.25; 0 or a negative value
                    // gives 0.
                    if (eve.SCR[ex].param_int[1] > 0)
                        FightBAR_skipSpeed[free_pl] = 1.0f / eve.SCR[ex].param_int[1];
                    else
                        FightBAR_skipSpeed[free_pl] = 0.0f;

                    // Auto resolve is offered only for ordinary events with a positive speed,
                    // never for legends or quest events.
                    if (FightBAR_skipSpeed[free_pl] > 0 && !FightBar_event[free_pl].IS_LEGEND && !FightBar_event[free_pl].HAVE_QWEST)
                        FightBAR_auto[free_pl].SetActive(true);
                    else
                        FightBAR_auto[free_pl].SetActive(false);

                    // The second flag is shown only when a second side exists, with the same
                    // offset stripping.
                    if (eve.SCR[ex].param_int[4] != -1)
                    {
                        FightBAR_f2[free_pl].gameObject.SetActive(true);
                        if (frac2 < 100)
                            FightBAR_f2[free_pl].sprite = NewGlobalMap.singletone.FractionFlags[frac2];
                        else if (frac2 < 200)
                            FightBAR_f2[free_pl].sprite = NewGlobalMap.singletone.FractionFlags[frac2 - 100];
                        else if (frac2 < 300)
                            FightBAR_f2[free_pl].sprite = NewGlobalMap.singletone.FractionFlags[frac2 - 200];
                    }
                    else
                        FightBAR_f2[free_pl].gameObject.SetActive(false);

                    // The title is localised from the event name, which is also the fallback text.
                    FightBAR_title[free_pl].text = H_Localization.GetTextLang(eve.NAME, eve.NAME);
                    FightBAR_icon[free_pl].sprite = EventsIcons[UnityEngine.Random.Range(0, 7)];
                    // Icon choice, read after SetFightBarColor: faction 4 in any encoding gives
                    // icon 5; two sides give 6 when the bar took the allied colour and 0
                    // otherwise; one side gives 3 before map hour 6 and 4 from then on.
                    if (frac1 == 4 || frac2 == 4 || frac1 == (4 + 100) || frac2 == (4 + 100) || frac1 == (4 + 200) || frac2 == (4 + 200))
                        FightBAR_icon[free_pl].sprite = EventsIcons[5];
                    else if (frac2 != -1)  //FActions
                    {
                        if (FightBAR_skip1[free_pl].color == skipAllay1)
                            FightBAR_icon[free_pl].sprite = EventsIcons[6];
                        else
                            FightBAR_icon[free_pl].sprite = EventsIcons[0];
                    }
                    else if (frac2 == -1)
                    {
                        if (SavesManager.Profile.map.time < 6) //FActions
                            FightBAR_icon[free_pl].sprite = EventsIcons[3];
                        else
                            FightBAR_icon[free_pl].sprite = EventsIcons[4];
                    }

                    // Counts the bars active before this one is switched on, so FightBAR_cnt ends
                    // as that count plus one.
                    int width = 0;
                    for (int i2 = 0; i2 < 3; i2++)
                        if (FightBAR[i2].activeSelf == true)
                            width++;

                    FightBAR_cnt = width + 1;

                    // The new bar rises from off screen (-145) to 50.
                    FightBAR_appearCURR[free_pl] = -145.0f;
                    FightBAR_appearTARG[free_pl] = 50;

                    // Layout: a lone bar sits at x 0. Adding a second shifts the open one 103 left
                    // and places the new one at 103. Adding a third shifts the open ones another
                    // 103 left and places the new one at 206. Three bars therefore end at -206, 0
                    // and 206. The new bar starts at its target, so only the older bars slide.
                    if (FightBAR_cnt == 1)
                    {
                        FightBAR_slide_CURR[free_pl] = 0.0f;
                        FightBAR_slide_TARG[free_pl] = 0.0f;
                    }
                    else if (FightBAR_cnt == 2)
                    {
                        for (int i2 = 0; i2 < 3; i2++)
                            if (FightBAR[i2].activeSelf == true && i2 != free_pl)
                                FightBAR_slide_TARG[i2] += -103.0f;

                        FightBAR_slide_CURR[free_pl] = 103.0f;
                        FightBAR_slide_TARG[free_pl] = 103.0f;
                    }
                    else if (FightBAR_cnt == 3)
                    {
                        for (int i2 = 0; i2 < 3; i2++)
                            if (FightBAR[i2].activeSelf == true && i2 != free_pl)
                                FightBAR_slide_TARG[i2] += -103.0f;

                        FightBAR_slide_CURR[free_pl] = 206.0f;
                        FightBAR_slide_TARG[free_pl] = 206.0f;
                    }

                    // The starting position is applied before activation, so the bar never draws
                    // at a stale position.
                    FightBAR_rect[free_pl].anchoredPosition = new Vector2(FightBAR_slide_CURR[free_pl], FightBAR_appearCURR[free_pl]);

                    FightBAR[free_pl].SetActive(true);
                    FightBAR_icon[free_pl].GetComponent<Button>().interactable = true;
                }
                else
                    Fight();
                break;

            // Ghost fights use a controller prefab per event instead of a map marker.
            case CommandTypes.GhostPlayerFight:
                if (ghostDataFail)
                    break;

                var controller = ghostControllers.Where(
                    c => c.Eve.ID == eve.ID
                ).ToArray();

                GhostShipsEventController cont = null;

                if (controller.Length > 0)
                {
                    cont = controller[0];
                }

                // A newly created controller is not picked up in this pass (cont stays null), so
                // showing and fighting wait for the next pass.
                if (cont == null)
                {
                    Log.Out(Log.Lvl.GamePlayEvent, "Ghost Ships Prefab not found!!! Creating");
                    GhostPlayerFightInitPrefab(eve);
                }
                else
                {
                    if (!cont.gameObject.activeSelf)
                        cont.gameObject.SetActive(true);

                    // Positions are randomised only once per controller.
                    if (!cont.Randomized)
                        cont.RandomizePosition();
                }

                // The ghost ships are shown or hidden with the event and the overlays are
                // refreshed. Ghost fights never go into bars: with the map open the case stops
                // here.
                if (!T_Core.MyShip.InMapTown && cont != null)
                {
                    cont.ShowShips(eve.ShowOnMap);
                    Refresh_small_icons(eve);

                    if (NewGlobalMap.MapShowed)
                        break;

                    // -1 means the ship is not at any ghost's position, so no fight yet.
                    cont.currentFightIndex = cont.TestOpenWorldPosition();

                    if (cont.currentFightIndex == -1)
                    {
                        break;
                    }

                    // Same one-fight-per-pass and duplicate-bar rules as ordinary fights.
                    if ((CanExecuteFight == false || DoneOneFightPerCheck == true) && eve.ShowOnMap)
                    {
                        break;
                    }

                    bool ghostFightInBar = false;
                    for (int y = 0; y < 3; y++)
                    {
                        if (FightBAR[y].activeSelf == true && FightBar_event[y] == eve)
                        {
                            ghostFightInBar = true;
                            if (eve.ShowOnMap == true)
                            {
                                break;
                            }
                            else
                            {
                                FightBAR[y].SetActive(false);
                                break;
                            }
                        }
                    }

                    if (ghostFightInBar == true || eve.ShowOnMap == false)
                        break;

                    DoneOneFightPerCheck = true;

                    localEVE = eve;

                    MapOpenedPass = NewGlobalMap.MapShowed;

                    // Shows the localised ghost info window, then spawns the ghost ship chosen by
                    // currentFightIndex next to the player.
                    H_Core.H_delegate GhostFight = delegate
                    {
                        Log.Out(Log.Lvl.GamePlayEvent, "GhostPlayerFight Try To Launch");
                        string ghostTitle = H_Localization.GetTextLang("GhostShips", "");
                        string ghostText = H_Localization.GetTextLang("GhostsShips_info3", "");
                        M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(ghostText, null, null, "", ghostTitle, null, null, null);

                        PlayerShipConfig ghostConfig = cont.ShipConfigs[cont.currentFightIndex];
                        // Spawn search: three points at angle - 13, angle and angle + 13 at radius
                        // 20 + extra are each tested with a 12-unit downward raycast from height
                        // 10. The angle is accepted when none of the three hits anything;
                        // otherwise 7 is added and the test repeats, for up to 21 tries.
                        float spawnAngle = UnityEngine.Random.value * 2f * Mathf.PI;
                        float spawnX = T_Core.MyShip.transform.position.x;
                        float spawnZ = T_Core.MyShip.transform.position.z;
                        // The radius is 23 when the map was open at preparation, and 32 (3 + 9)
                        // otherwise.
                        float spawnExtraDist = 3f;
                        if (!MapOpenedPass)
                            spawnExtraDist += 9f;

                        int tries = 0;
                        do
                        {
                            tries++;
                            Vector3 left = new Vector3(spawnX + H_math.GRADsin(spawnAngle - 13f) * (20f + spawnExtraDist), 10f, spawnZ + H_math.GRADcos(spawnAngle - 13f) * (20f + spawnExtraDist));
                            Vector3 center = new Vector3(spawnX + H_math.GRADsin(spawnAngle) * (20f + spawnExtraDist), 10f, spawnZ + H_math.GRADcos(spawnAngle) * (20f + spawnExtraDist));
                            Vector3 right = new Vector3(spawnX + H_math.GRADsin(spawnAngle + 13f) * (20f + spawnExtraDist), 10f, spawnZ + H_math.GRADcos(spawnAngle + 13f) * (20f + spawnExtraDist));

                            if (!Physics.Raycast(center, Vector3.down, 12f)
                                && !Physics.Raycast(left, Vector3.down, 12f)
                                && !Physics.Raycast(right, Vector3.down, 12f))
                            {
                                break;
                            }
                            spawnAngle += 7f;
                        }
                        while (tries <= 20);

                        // If all 21 tries hit something, the loop ends and the angle as it then
                        // stands is used.
                        spawnX += H_math.GRADsin(spawnAngle) * (20f + spawnExtraDist);
                        spawnZ += H_math.GRADcos(spawnAngle) * (20f + spawnExtraDist);

                        // Links the spawned ship to the event and makes it the aggression and
                        // vision target. It records the event as current, hides the map target and
                        // sets RequestEscape to 1 so Update can follow the fight's end.
                        T_Core.LastSpounedShip = T_Core.MySelf.SpawnPlayerShipFromConfig(ghostConfig, localEVE, spawnX, spawnZ, true, spawnAngle);
                        T_Core.LastSpounedShip.InitedFromHere = localEVE;
                        NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                        NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                        FightBarEventCurrent = localEVE;
                        Singletone.InitEventThis = localEVE;
                        NewGlobalMap.MapTargetShowed = false;
                        RequestEscape = 1;
                    };

                    if (NewGlobalMap.MapShowed)
                    {
                        break;
                    }
                    else
                    {
                        Log.OutDebug("GhostPlayerFight Launch");
                        GhostFight.Invoke();
                    }
                }
                break;
                
            // PlayerFight may first move its map marker to a random free place
            // (ChangeFightPosition), then follows the Fight rules but spawns from
            // Events.playerShipConfig.
            case CommandTypes.PlayerFight:

                ChangeFightPosition(eve, ex);

                if (T_Core.MyShip.InMapTown)
                    break;
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        for (int b = ex - 1; b >= 0; b--)
                        {
                            if (eve.SCR[b].visualComponent != null)
                                eve.SCR[b].visualComponent.SetActive(false);
                        }

                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
                        Refresh_small_icons(eve);
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }

                if (eve.SCR[ex].visualComponent != null
                    && (NewGlobalMap.MapShowed || eve.SCR[ex].param_int[0] != SavesManager.Profile.map.currentMapNumber || Mathf.Abs(((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[0]) >= 0.21f || Mathf.Abs(((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[1]) >= 0.21f)
                    || (CanExecuteFight == false || DoneOneFightPerCheck == true || eve.SCR[ex].param_int[0] != SavesManager.Profile.map.currentMapNumber) && eve.ShowOnMap)
                {
                    break;
                }


                bool playerFightInBar = false;
                for (int y = 0; y < 3; y++)
                {
                    if (FightBAR[y].activeSelf == true && FightBar_event[y] == eve)
                    {
                        playerFightInBar = true;

                        if (eve.ShowOnMap == true)
                            break;
                        else
                        {
                            FightBAR[y].SetActive(false);
                            break;
                        }
                    }
                }

                if (playerFightInBar == true || eve.ShowOnMap == false)
                    break;


                DoneOneFightPerCheck = true;

                localEVE = eve;

                MapOpenedPass = NewGlobalMap.MapShowed;

                // Same spawn search and bookkeeping as the ghost delegate, without the info
                // window.
                H_Core.H_delegate PlayerFight = delegate {
                    Log.OutDebug("PlayerFight Try To Launch");
                    PlayerShipConfig fightConfig = Events.playerShipConfig;
                    float spawnAngle = UnityEngine.Random.value * 2f * Mathf.PI;
                    float spawnX = T_Core.MyShip.transform.position.x;
                    float spawnZ = T_Core.MyShip.transform.position.z;
                    float spawnExtraDist = 3f;
                    if (!MapOpenedPass)
                        spawnExtraDist += 9f;

                    int tries = 0;
                    do
                    {
                        tries++;
                        Vector3 left = new Vector3(spawnX + H_math.GRADsin(spawnAngle - 13f) * (20f + spawnExtraDist), 10f, spawnZ + H_math.GRADcos(spawnAngle - 13f) * (20f + spawnExtraDist));
                        Vector3 center = new Vector3(spawnX + H_math.GRADsin(spawnAngle) * (20f + spawnExtraDist), 10f, spawnZ + H_math.GRADcos(spawnAngle) * (20f + spawnExtraDist));
                        Vector3 right = new Vector3(spawnX + H_math.GRADsin(spawnAngle + 13f) * (20f + spawnExtraDist), 10f, spawnZ + H_math.GRADcos(spawnAngle + 13f) * (20f + spawnExtraDist));

                        if (!Physics.Raycast(center, Vector3.down, 12f)
                            && !Physics.Raycast(left, Vector3.down, 12f)
                            && !Physics.Raycast(right, Vector3.down, 12f))
                        {
                            break;
                        }
                        spawnAngle += 7f;
                    }
                    while (tries <= 20);

                    spawnX += H_math.GRADsin(spawnAngle) * (20f + spawnExtraDist);
                    spawnZ += H_math.GRADcos(spawnAngle) * (20f + spawnExtraDist);

                    T_Core.LastSpounedShip = T_Core.MySelf.SpawnPlayerShipFromConfig(fightConfig, localEVE, spawnX, spawnZ, true, spawnAngle);
                    T_Core.LastSpounedShip.InitedFromHere = localEVE;
                    NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                    NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                    FightBarEventCurrent = localEVE;
                    Singletone.InitEventThis = localEVE;
                    NewGlobalMap.MapTargetShowed = false;
                    RequestEscape = 1;
                };

                if (NewGlobalMap.MapShowed)
                {
                    break;
                }
                else
                {
                    Log.OutDebug("PlayerFight Launch");
                    PlayerFight.Invoke();
                }

                break;
            // Each of the three handlers is attached only when its param_bool is set. The strings
            // at 0, 2, 4 (and 6 when not empty, which selects the three-button form) are shown,
            // while 1, 3 and 5 hold quest IDs that the handlers enable.
            case CommandTypes.ShowChoiceWindow:       // IFWinBtn
                if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && !H_Network.TournamentMode)
                {
                    ShowText_Event = eve;
                    ShowText_EXE = ex;
                    Action event1 = eve.SCR[ex].param_bool[0] ? OnMultiChoiceFirstChoiceBtn : (Action)null;
                    Action event2 = eve.SCR[ex].param_bool[1] ? OnMultiChoiceSecondChioceBtn : (Action)null;
                    Action event3 = eve.SCR[ex].param_bool[2] ? OnMultiChoiceThirdChioceBtn : (Action)null;
                    if (eve.SCR[ex].param_str[6] != string.Empty)
                        H_Message.ShowMessageChoice(
                            eve.SCR[ex].param_str[0],
                            eve.SCR[ex].param_str[2],
                            eve.SCR[ex].param_str[4],
                            eve.SCR[ex].param_str[6],
                            event1, event2, event3);
                    else
                        H_Message.ShowMessageChoice(
                            eve.SCR[ex].param_str[0],
                            eve.SCR[ex].param_str[2],
                            eve.SCR[ex].param_str[4],
                            event1, event2);
                    if (!Explore.Singletone.FREE_EXPLORE)
                    {
                        if (Events.InTown && !NewGlobalMap.MapShowed)
                            if (PirateAnimation.singletone != null)
                            {
                                PirateAnimation.singletone.gameObject.SetActive(true);
                                H_camera.ChangeCamera("CameraNPC");
                            }
                        Explore.DestroySeaContent();
                    }
                }
                break;

            // Appends each param_str entry, localised and followed by a newline, to the accept
            // text before opening the window.
            case CommandTypes.ShowWindowWithMultipleStrings:
                if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && !H_Network.TournamentMode)
                {
                    ShowText_Event = eve;
                    ShowText_EXE = ex;
                    float anim = 0;
                    if (Events.InTown && !NewGlobalMap.MapShowed)
                        anim = -164;
                    foreach (string alternativeMessage in eve.SCR[ex].param_str)
                    {
                        OverrideTextAccept += H_Localization.GetTextLang(alternativeMessage, "") + "\n";
                    }
                    M_Event_ResultWin.singletone.SHOW_TEXT_WIN(anim, Allowdecline, OverrideTextAccept, OverrideTextTitle, true, true, false);
                    if (!Explore.Singletone.FREE_EXPLORE)
                    {
                        if (Events.InTown && !NewGlobalMap.MapShowed)
                            if (PirateAnimation.singletone != null)
                            {
                                PirateAnimation.singletone.gameObject.SetActive(true);
                                H_camera.ChangeCamera("CameraNPC");
                            }
                        Explore.DestroySeaContent();
                    }
                }
                break;

            // Shows the text of the first option whose conditions pass; while none passes, the
            // event keeps waiting.
            case CommandTypes.ShowMultiOptionalWindow:
                if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && !H_Network.TournamentMode)
                {
                    var choiceIndex = CheckMultChoice(eve, ex);
                    if (choiceIndex == -1)
                        break;
                    
                    // An empty text for the chosen option skips the command: the cursor advances
                    // and a nested runner pass continues the event. The outer pass stops once
                    // CheckWait returns.
                    if (eve.SCR[ex].param_str[choiceIndex] == string.Empty)
                    {
                        eve.EXE++;
                        eve.debug_EXE++;
                        Singletone.NEW_DisablingEnablingEventsPoint();
                        break;
                    }
                    
                    ShowText_Event = eve;
                    ShowText_EXE = ex;


                    float anim = 0;
                    if (Events.InTown && !NewGlobalMap.MapShowed)
                        anim = -164;

                    foreach (string alternativeMessage in eve.SCR[ex].param_str)
                    {
                        OverrideTextAccept += alternativeMessage + "\n";
                    }

                    // Only the chosen option's text and its param_bool flag are passed to the
                    // window.
                    M_Event_ResultWin.singletone.SHOW_TEXT_WIN(anim, Allowdecline, eve.SCR[ex].param_str[choiceIndex], OverrideTextTitle, eve.SCR[ex].param_bool[choiceIndex]);

                    if (!Explore.Singletone.FREE_EXPLORE)
                    {
                        if (Events.InTown && !NewGlobalMap.MapShowed)
                            if (PirateAnimation.singletone != null)
                            {
                                PirateAnimation.singletone.gameObject.SetActive(true);
                                H_camera.ChangeCamera("CameraNPC");
                            }
                        Explore.DestroySeaContent();
                    }
                }
                break;

            // Same answer-back and signal pattern as the treasure landing, using the quest landing
            // fields.
            case CommandTypes.GoQuestLanding:            // QuestLand
                if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
                    eve.Answer_BACK = true;
                if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
                {
                    Explore.QuestExploreAnsver = eve;
                    Explore.QuestExploreSignal = true;
                }
                if (Explore.PlayerExitFromLocation)
                    Explore.PlayerExitFromLocation = false;
                break;
            // A battle starts only with the map hidden, while no battle is running, and, for
            // events with a marker, on the marker's map within 0.21 map units. Starting resets the
            // step to 0, fills missing statistics and sets mtsfStarted so Update drives
            // mtsfChecker.
            case CommandTypes.MultiPhaseSeaBattle:
                if (T_Core.MyShip.InMapTown)
                    break;
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    if (eve.SCR[ex].visualComponent != null)
                    {
                        for (int b = ex - 1; b >= 0; b--)
                        {
                            if (eve.SCR[b].visualComponent != null)
                                eve.SCR[b].visualComponent.SetActive(false);
                        }

                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
                        Refresh_small_icons(eve);
                    }
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }

                if (eve.SCR[ex].visualComponent != null
                    && (NewGlobalMap.MapShowed
                    || eve.SCR[ex].param_int[0] != SavesManager.Profile.map.currentMapNumber
                    || (Mathf.Abs(((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[0]) >= 0.21f
                    || Mathf.Abs(((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD) - eve.SCR[ex].param_flo[1]) >= 0.21f))
                    || (NewGlobalMap.MapShowed || mtsfStarted))
                    break;

                initEventThis = eve;
                // The runner calls CheckWait with the event's own cursor, so initEventThis.EXE
                // equals ex here.
                initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = 0;
                mtsfStarted = true;
                eve.SCR[ex].waterMultiPhase.FillEmptyStatistics();
                break;

            // Two-listener choice window: the listeners come from param_bool 0 and 1, param_str 2
            // and 4 are passed first, and param_str 0 is the accept text.
            case CommandTypes.ShowChoiceWinMessage:

                if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && !H_Network.TournamentMode)
                {
                    ShowText_Event = eve;
                    ShowText_EXE = ex;
                    float anim = 0;
                    if (Events.InTown && !NewGlobalMap.MapShowed)
                        anim = -164;

                    H_Core.H_delegate Listener1 = eve.SCR[ex].param_bool[0] ? (H_Core.H_delegate)OnMultiChoiceFirstChoiceBtn : null;
                    H_Core.H_delegate Listener2 = eve.SCR[ex].param_bool[1] ? (H_Core.H_delegate)OnMultiChoiceSecondChioceBtn : null;
             
                    M_Event_ResultWin.singletone.SHOW_TEXT_WIN_CHOICE(
                            eve.SCR[ex].param_str[2],
                            eve.SCR[ex].param_str[4],
                            anim, Allowdecline, eve.SCR[ex].param_str[0], OverrideTextTitle, false, Listener1, Listener2);

                    if (!Explore.Singletone.FREE_EXPLORE)
                    {
                        if (Events.InTown && !NewGlobalMap.MapShowed)
                            if (PirateAnimation.singletone != null)
                            {
                                PirateAnimation.singletone.gameObject.SetActive(true);
                                H_camera.ChangeCamera("CameraNPC");
                            }
                        Explore.DestroySeaContent();
                    }
                }
                break;

            // Same as the quest landing, and also calls PrepareOFFSET before the arena is
            // signalled.
            case CommandTypes.GoLandingArena: // QuestLandArena

                if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
                    eve.Answer_BACK = true;

                if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
                {
                    Explore.ArenaAnsver = eve;
                    Explore.ArenaSignal = true;
                    NewGlobalMap.singletone.PrepareOFFSET();
                }
                if (Explore.PlayerExitFromLocation)
                    Explore.PlayerExitFromLocation = false;
                break;
        }
    }

    /// <summary>
    /// Moves a PlayerFight marker to a random free spot once. It only acts on the event's current
    /// map and when param_bool[1] is set.
    /// </summary>
    void ChangeFightPosition(NewEvent eve, int ex)
    {
        if (eve.SCR[eve.EXE].param_int[0] != SavesManager.Profile.map.currentMapNumber) // we open another map
            return;
        
        if (eve.SCR[ex].param_bool[1] == true && !playerFightPlaced)
        {
            bool pathValid = false;
            bool freeSpace = false;
            float mX = 0;
            float mY = 0;
            // Draws points in x -2.1..2.1 and y -1..1 until both tests hold: the path from the
            // grid cell of (0, 0) must end within 0.03 of the point on both axes (x against path
            // x, y against path z), and no active map point of an event on the same map may lie
            // within 0.2.
            while (!pathValid || !freeSpace)
            {
                mX = UnityEngine.Random.Range(-2.1f, 2.1f);
                mY = UnityEngine.Random.Range(-1.0f, 1.0f);

                int startX = NewGlobalMap.WrldToGridX(0);
                int startY = NewGlobalMap.WrldToGridY(0);
                int endX = NewGlobalMap.WrldToGridX(mX);
                int endY = NewGlobalMap.WrldToGridY(mY);
                var path = NewGlobalMap.singletone.FindPath(startX, startY, endX, endY);
                if (Mathf.Abs((path[path.Count - 1].x) - mX) > 0.03f || Mathf.Abs((path[path.Count - 1].z) - mY) > 0.03f)
                {
                    pathValid = false;
                    Log.OutDebug("PlayerFight - !!!! not free place. findAgain");
                    Log.OutDebug("PlayerFight ------- mX = " + mX.ToString() + " mY = " + mY.ToString());
                    Log.OutDebug("PlayerFight -------" + path[path.Count - 1].ToString());
                }
                else
                    pathValid = true;

                freeSpace = true;
                foreach (PointOnMap p in NewGlobalMap.singletone.PointsOnMap)
                {
                    if (p.gameObject.activeSelf == false)
                        continue;

                    if ((p.mypos - new Vector2(mX, mY)).magnitude <= 0.2f && eve.SCR[ex].param_int[0] == p.MyEvent.SCR[p.MyEvent.EXE].param_int[0])
                    {
                        freeSpace = false;
                        Log.OutDebug("PlayerFight - !!!! Other Event Place. findAgain");
                        Log.OutDebug("PlayerFight ------- mX = " + mX.ToString() + " mY = " + mY.ToString());
                        Log.OutDebug("PlayerFight ------- " + p.mypos.ToString());
                    }
                }
            }

            // The chosen point is stored in the command, applied to the marker and copied to the
            // first PointOnMap of the same event ID, so later distance checks and map icons agree.
            eve.SCR[ex].param_flo[0] = mX;
            eve.SCR[ex].param_flo[1] = mY;
            eve.SCR[ex].visualComponent.transform.position = new Vector3(mX, 0, mY);

            foreach (PointOnMap p in NewGlobalMap.singletone.PointsOnMap)
            {
                if (p.MyEvent.ID == eve.ID)
                {
                    p.mypos = new Vector2(mX, mY);
                    break;
                }
            }

            playerFightPlaced = true;
            Log.OutDebug("PlayerFight Placed -> " + mX.ToString() + " : " + mY.ToString());
        }
    }

    /// <summary>
    /// True from the start of a multi-phase battle until mtsfCheckForComlite. While the map is
    /// hidden Update calls mtsfChecker every frame; opening the map ends the battle at once,
    /// completed if the current task is End and reset otherwise.
    /// </summary>
    private bool mtsfStarted;

    /// <summary>
    /// Spawns paramInt[0] ships in the same frame, then follows the task's nextStep.
    /// </summary>
    private void mtsbSpounEnemy(WaterFightTasks task)
    {
        for (int i = 0; i < task.paramInt[0]; ++i)
        {
            SpawnShipForTask(task);
        }

        mtsbNextStep();
    }

    /// <summary>
    /// Places one ship or creature in front of the map ship marker. The heading is the negative of
    /// ShipPoint's local z rotation plus 90.
    /// </summary>
    private void SpawnShipForTask(WaterFightTasks task)
    {
        float xPos = T_Core.MyShip.transform.position.x;
        float zPos = T_Core.MyShip.transform.position.z;
        float angle = T_Core.MyShip.Ship_RotationCurr360 + 180.0f;
        angle = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90f;
        // These seven creature IDs spawn close (5 + 3 = 8 units) from a prefab; every other ID
        // spawns as a ship at 23 units.
        bool dist = task.shipParams.ID == "SYS_kraken"
            || task.shipParams.ID == "SYS_crab"
            || task.shipParams.ID == "SYS_unicorn"
            || task.shipParams.ID == "SYS_kraken_qween"
            || task.shipParams.ID == "SYS_crab_small"
            || task.shipParams.ID == "SYS_kraken_small"
            || task.shipParams.ID == "SYS_kraken_child";
        float extraDist = 3.0f;

        int count = 0;
        // Probe search like the fight delegates, but with a ±8 spread and 65 added per failed try,
        // up to 21 tries.
        do
        {
            count++;
            float distShip = dist ? 5f : 20f;
            Vector3 source_center = new Vector3(
                xPos + H_math.GRADsin(angle - 8.0f) * (distShip + extraDist),
                10.0f,
                zPos + H_math.GRADcos(angle - 8.0f) * (distShip + extraDist)
            );
            Vector3 source_center2 = new Vector3(
                xPos + H_math.GRADsin(angle + 0.0f) * (distShip + extraDist),
                10.0f,
                zPos + H_math.GRADcos(angle + 0.0f) * (distShip + extraDist)
            );
            Vector3 source_center3 = new Vector3(
                xPos + H_math.GRADsin(angle + 8.0f) * (distShip + extraDist),
                10.0f,
                zPos + H_math.GRADcos(angle + 8.0f) * (distShip + extraDist)

            );

            if (!Physics.Raycast(source_center2, Vector3.down, 12.0f)
                     && !Physics.Raycast(source_center, Vector3.down, 12.0f)
                     && !Physics.Raycast(source_center3, Vector3.down, 12.0f))
            {
                break;
            }
            angle += 65.0f;
        }
        while (count <= 20);

        // paramBool[0] puts the spawn on the +200 side and otherwise the +100 side, the same
        // offsets the fight bars use.
        int fraction = task.shipParams.Fraction;
        if (task.paramBool[0])
        {
            fraction += 200;
        }
        else
        {
            fraction += 100;
        }

        if (dist)
        {
            int localSlotIndex = 0;
            Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
           
            // Each creature ID picks a Location_Load prefab slot and a uniform scale, 1 unless
            // listed.
            switch (task.shipParams.ID)
            {
                case "SYS_kraken":
                    localSlotIndex = 88;
                    break;
                case "SYS_kraken_child":
                    localSlotIndex = 88;
                    localScale = new Vector3(0.72f, 0.72f, 0.72f);
                    break;
                case "SYS_kraken_small":
                    localSlotIndex = 88;
                    localScale = new Vector3(0.82f, 0.82f, 0.82f);
                    break;
                case "SYS_kraken_qween":
                    localSlotIndex = 88;
                    localScale = new Vector3(1.16f, 1.16f, 1.16f);
                    break;
                case "SYS_crab":
                    localSlotIndex = 55;
                    break;
                case "SYS_crab_small":
                    localSlotIndex = 55;
                    localScale = new Vector3(0.82f, 0.82f, 0.82f);
                    break;
                case "SYS_unicorn":
                    localSlotIndex = 87;
                    break;
            }

            // Creatures are placed at the player's height at 8 units along the heading.
            float xPosS = xPos + H_math.GRADsin(angle + 0.0f) * (5f + extraDist);
            float yPosS = T_Core.MyShip.transform.position.y;
            float zPosS = zPos + H_math.GRADcos(angle + 0.0f) * (5f + extraDist);

            GameObject shipObject = GameObject.Instantiate(SingletonMonoBehaviour<Location_Load>.Instance.LoadPrefab(localSlotIndex), new Vector3(xPosS, yPosS, zPosS), Quaternion.identity);
            shipObject.GetComponent<Ship>().Sys_config = task.shipParams.ID;
            shipObject.GetComponent<Ship>().InitedFromHere = initEventThis;
            shipObject.transform.localScale = localScale;
        }
        else
        {
            // Ships are created by InitShipAsPlayer at 23 units, facing heading + 20. The quest or
            // legend state of the battle event is passed along.
            float xPosS = xPos + H_math.GRADsin(angle + 0.0f) * (20f + extraDist);
            float zPosS = zPos + H_math.GRADcos(angle + 0.0f) * (20f + extraDist);

            T_Core.MySelf.InitShipAsPlayer(task.shipParams, 0, fraction, xPosS, zPosS, angle + 20.0f, false, true, 0.7f, initEventThis.HAVE_QWEST || initEventThis.IS_LEGEND, false, fraction);
        }
        // Links T_Core.LastSpounedShip to the battle event.
        T_Core.LastSpounedShip.InitedFromHere = initEventThis;
    }

    /// <summary>
    /// Runs every frame with a 400-unit search and moves to the next step once no enemy is found.
    /// </summary>
    private void mtsbWaitForDestroingEnemies(WaterFightTasks task)
    {
        T_Core.MyShip.FindNearesShip(true, 400.0f);
        if (T_Core.MyShip.NearestEnemyShip == null)
            mtsbNextStep();
    }
    /// <summary>
    /// paramFloat[0] is the duration. On the first call a countdown copy is appended at [1]; when
    /// that copy goes below 0 it is removed, leaving one entry so the task can run again. For
    /// example, [3] becomes [3, 3], counts down over 3 seconds, and returns to [3].
    /// </summary>
    private void mtsbWaitTime(WaterFightTasks task)
    {
        if (task.paramFloat.Count == 1)
            task.paramFloat.Add(task.paramFloat[0]);
        task.paramFloat[1] -= Time.deltaTime;
        if (task.paramFloat[1] < 0)
        {
            task.paramFloat.Remove(task.paramFloat[1]);
            mtsbNextStep();
        }
    }

    /// <summary>
    /// Opens the message once and pauses the game. The OK callback unpauses and advances, and
    /// nothing happens on the frames while the message is open.
    /// </summary>
    private void mtsbShowMessage(WaterFightTasks task)
    {
        if (!H_Message.singletone.IsOpened())
        {
            H_Message.ShowMessage(task.paramString[0], "ok", OnAcceptBtnMessageClick);
            H_Core.Pause = true;
        }
    }

    /// <summary>
    /// Takes the first option whose conditions all hold, stores its nextQuest if given and jumps to
    /// its nextStep; if none holds, the task is tried again next frame.
    /// </summary>
    private void mtsbBranshing(WaterFightTasks task)
    {
        foreach (var option in task.options)
        {
            bool branchTrigger = true;
            var statistics = initEventThis.SCR[initEventThis.EXE].waterMultiPhase.statistics;
            foreach (var conditions in option.conditions)
            {
                WaterFightCondiotonType type = conditions.conditionType;
                switch (type)
                {
                    // ShipsDestroid passes when the count is at least the value. ShotsMade with
                    // value 0 needs no shots; any other value needs at least one.
                    case WaterFightCondiotonType.ShipsDestroid:
                        branchTrigger &= statistics[conditions.conditionType] >= conditions.value;
                        break;
                    case WaterFightCondiotonType.ShotsMade:
                        if (conditions.value == 0)
                        {
                            branchTrigger &= statistics[conditions.conditionType] == 0;
                        }
                        else
                        {
                            branchTrigger &= statistics[conditions.conditionType] > 0;
                        }
                        break;
                    // Adds this frame's time in whole milliseconds to the statistic (0.0167 s adds
                    // 16) and passes once it reaches value * 1000. It only grows while this
                    // condition is evaluated: an earlier failing condition in the same option
                    // skips it.
                    case WaterFightCondiotonType.WaitForSec:
                        statistics[conditions.conditionType] += (int)(Time.deltaTime * 1000);
                        branchTrigger &= statistics[conditions.conditionType] >= conditions.value * 1000;
                        break;
                }
                if (branchTrigger == false) break;
            }
            if (branchTrigger == true)
            {
                if (option.nextQuest != string.Empty)
                    initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest = option.nextQuest;

                mtsbNextStep(option.nextStep);
                break;
            }
        }
    }

    /// <summary>
    /// Ends the battle: completed if the current task is End, otherwise reset. mtsfStarted is
    /// cleared either way.
    /// </summary>
    private void mtsfCheckForComlite()
    {
        if (initEventThis == null)
            return;

        if (initEventThis.SCR[initEventThis.EXE].waterMultiPhase.tasks[initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber].type == WaterFightTasksType.End)
            mtsfCompleteMTSF();
        else
            clearMTSF(); 
        mtsfStarted = false;
    }
    /// <summary>
    /// Resets the battle data of the current command, drops initEventThis and destroys every
    /// non-player ship. It must run before initEventThis is used elsewhere, because it leaves it
    /// null.
    /// </summary>
    void clearMTSF()
    {
        initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = 0;
        initEventThis.SCR[initEventThis.EXE].waterMultiPhase.statistics.Clear();
        initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest = string.Empty;
        initEventThis = null;
        mtsbClearField();
    }
    /// <summary>
    /// The follow-up quest is enabled before clearMTSF empties nextQuest, and the event is kept in
    /// a local because clearMTSF nulls initEventThis. The marker is then hidden and the cursor
    /// moved past the battle command.
    /// </summary>
    void mtsfCompleteMTSF()
    {
        if (initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest != string.Empty)
            Singletone.EnableQuest(initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest);

        var event_value = initEventThis;
        clearMTSF();

        event_value.SCR[event_value.EXE].visualComponent.SetActive(false);
        event_value.EXE++;
        event_value.debug_EXE++;
    }
    /// <summary>
    /// Destroys every object tagged Ship whose Ship component is not the player's.
    /// </summary>
    void mtsbClearField()
    {
        var array = GameObject.FindGameObjectsWithTag("Ship");

        foreach (var item in array)
        {
            if (item.GetComponent<Ship>().is_Me == false)
                Destroy(item);
        }
    }

    /// <summary>
    /// Hides all markers of the event and zeroes every saved counter that is not -1 (-1 counters
    /// are left untouched). For commands with cmd code 37 it also clears all param_bool flags.
    /// </summary>
    public void ResetEventParams(NewEvent eve)
    {
        for (int j = 0; j < eve.SCR.Count; j++)
            if (eve.SCR[j].visualComponent != null)
                eve.SCR[j].visualComponent.SetActive(false);

        for (int j = 0; j < eve.SCR.Count; j++)
        {
            if (eve.SCR[j].param_int_save != -1)
            {
                eve.SCR[j].param_int_save.Set(0);
            }
            if (eve.SCR[j].cmd == 37)
            {
                for (int b = 0; b < eve.SCR[j].param_bool.Count; b++)
                    eve.SCR[j].param_bool[b] = false;
            }
        }
    }

    /// <summary>
    /// Runs the current task of the battle once per frame. The null checks log and return, so a
    /// broken step stops the battle without throwing.
    /// </summary>
    private void mtsfChecker()
    {
        if (initEventThis == null)
        {
            Log.OutError("Events.mtsfChecker() initEventThis is null");
            return;
        }

        CMD scr = initEventThis.SCR[initEventThis.EXE];
        if (scr == null)
        {
            Log.OutError("Events.mtsfChecker() initEventThis.SCR[initEventThis.EXE] is null");
            return;
        }

        WaterFightTasks task = scr.waterMultiPhase.tasks[scr.waterMultiPhase.stepNumber];
        if (task == null)
        {
            Log.OutError("Events.mtsfChecker() scr.waterMultiPhase.tasks[scr.waterMultiPhase.stepNumber] is null");
            return;
        }
        
        switch (task.type)
        {
            case WaterFightTasksType.ShowMessage:
                mtsbShowMessage(task);
                break;
            case WaterFightTasksType.WaitTime:
                mtsbWaitTime(task);
                break;
            case WaterFightTasksType.WaitForDestroingEnemies:
                mtsbWaitForDestroingEnemies(task);
                break;
            case WaterFightTasksType.SpounEnemy:
                mtsbSpounEnemy(task);
                break;
            case WaterFightTasksType.Branching:
                mtsbBranshing(task);
                break;
            case WaterFightTasksType.ClearField:
                mtsbClearField();
                mtsbNextStep();
                break;
            case WaterFightTasksType.End:
                mtsfCheckForComlite();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Jumps straight to a step index; Branching uses this for its chosen option.
    /// </summary>
    void mtsbNextStep(int step)
    {
        initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = step;
    }
    /// <summary>
    /// Follows the current task's nextStep, so the tasks form a chain through their nextStep
    /// indexes.
    /// </summary>
    void mtsbNextStep()
    {
        var multiPhase = initEventThis.SCR[initEventThis.EXE].waterMultiPhase;
        int iter = multiPhase.stepNumber;
        var next = multiPhase.tasks[iter].nextStep;
        mtsbNextStep(next);
    }

    /// <summary>
    /// Callback of the battle message: unpauses the game and advances past the message task.
    /// </summary>
    void OnAcceptBtnMessageClick()
    {
        H_Core.Pause = false;
        mtsbNextStep();
    }

    /// <summary>
    /// Each getter builds a new five-element array of rank 1–5 entries from TowarListLoad, and the
    /// Index properties below map them to _SysIndex.
    /// </summary>
    public Tovar[] ParuTovars
    {
        get
        {
            return new Tovar[5] { TowarListLoad.TEAM_rank_P1, TowarListLoad.TEAM_rank_P2, TowarListLoad.TEAM_rank_P3, TowarListLoad.TEAM_rank_P4, TowarListLoad.TEAM_rank_P5 };
        }
    }
    public Tovar[] AboardTovars
    {
        get
        {
            return new Tovar[5] { TowarListLoad.TEAM_rank_A1, TowarListLoad.TEAM_rank_A2, TowarListLoad.TEAM_rank_A3, TowarListLoad.TEAM_rank_A4, TowarListLoad.TEAM_rank_A5 };
        }
    }
    public Tovar[] CanonTovars
    {
        get
        {
            return new Tovar[5] { TowarListLoad.TEAM_rank_C1, TowarListLoad.TEAM_rank_C2, TowarListLoad.TEAM_rank_C3, TowarListLoad.TEAM_rank_C4, TowarListLoad.TEAM_rank_C5 };
        }
    }

    public Tovar[] WoundedTovars
    {
        get
        {
            return new Tovar[5] { TowarListLoad.TEAM_rank_Wund1, TowarListLoad.TEAM_rank_Wund2, TowarListLoad.TEAM_rank_Wund3, TowarListLoad.TEAM_rank_Wund4, TowarListLoad.TEAM_rank_Wund5 };
        }
    }
    public int[] ParuIndexes { get { return ParuTovars.Select(i => i._SysIndex).ToArray(); } }
    public int[] AboardIndexes { get { return AboardTovars.Select(i => i._SysIndex).ToArray(); } }
    public int[] CanonIndexes { get { return CanonTovars.Select(i => i._SysIndex).ToArray(); } }
    public int[] WoundedIndexes { get { return WoundedTovars.Select(i => i._SysIndex).ToArray(); } }
    /// <summary>
    /// Waits 5 seconds, then checks whether the town's storage (ico.SaveIndex) holds any crew of
    /// ranks 2–5 (i starts at 1) in the three crew kinds, and sets child 9 of the marker to match.
    /// </summary>
    public IEnumerator TeamInTaver(CMD scr, NewEvent ico)
    {
        yield return new WaitForSeconds(5f);
        bool result = false;
        for (int i = 1; i < 5; i++)
        {
            int NumberOfPiarates = SavesManager.Profile.GetTowarCountUNIVERSAL(ParuIndexes[i], ico.SaveIndex);
            int NumberOfAboard = SavesManager.Profile.GetTowarCountUNIVERSAL(AboardIndexes[i], ico.SaveIndex);
            int NumberOfCanon = SavesManager.Profile.GetTowarCountUNIVERSAL(CanonIndexes[i], ico.SaveIndex);

            if (NumberOfPiarates + NumberOfAboard + NumberOfCanon > 0)
            {
                result = true;
                break;
            }
        }
        scr.visualComponent.transform.GetChild(9).gameObject.SetActive(result);   // MainMenuMessageHave
        teamInTavernStarted = false;
    }

    /// <summary>
    /// Refreshing small icons with damping animation on gamepoints
    /// </summary>
    /// /// <param name="concret_check">If specified, only this point will refresh</param>
    public void Refresh_small_icons(NewEvent concret_check = null)
    {
        // Computed once per call; for the academy town it decides whether the question mark is
        // forced on.
        var questionMarrksEvent = IsTutorialQuest10Completed();

        // With concret_check the first iteration processes that event and returns at the end, so
        // only one event is refreshed. With an empty list nothing is refreshed at all.
        foreach (NewEvent ico in NewEventsList)
        {
            NewEvent NICO = ico;
            if (concret_check != null)
                NICO = concret_check;

            CommandTypes type = CommandTypes.None;  //  get the current Exe point of this event
            // The type stays None unless the event is enabled and its cursor is inside its command
            // list, which keeps disabled or finished events out of the marker logic.
            if (NICO.ENABLE.Get() == 1 && NICO.EXE < NICO.SCR.Count)
                type = NICO.SCR[NICO.EXE].type;

            if (type == CommandTypes.Town || type == CommandTypes.Fight || type == CommandTypes.IfVisitLocationInOpenWorld || type == CommandTypes.PlayerFight || type == CommandTypes.MultiPhaseSeaBattle)
            {
                bool Show1 = false;
                bool Show2 = false;

                int myExe = NICO.EXE;
                CMD SCR = NICO.SCR[myExe];
                bool MM = false;

                if (SCR.visualComponent != null)
                {
                    // The town price shows child 5 above 100 and child 6 below 100; exactly 100
                    // shows neither. Child 1 shows when any of the first eight slot types has
                    // stock in this town's storage.
                    if (SCR.type == CommandTypes.Town)
                    {
                        int price = SCR.param_int_save;
                        SCR.visualComponent.transform.GetChild(5).gameObject.SetActive(price > 100);
                        SCR.visualComponent.transform.GetChild(6).gameObject.SetActive(price < 100);

                        bool anyAmount = false;
                        for (int c = 0; c < 8; c++)
                        {
                            var valtype = SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)c, NICO.SaveIndex);
                            if (valtype > 0)
                            {
                                anyAmount = true;
                                break;
                            }
                        }
                        SCR.visualComponent.transform.GetChild(1).gameObject.SetActive(anyAmount);
                        if (teamInTavernStarted == false)
                        {
                            StartCoroutine(TeamInTaver(SCR, NICO));
                        }
                    }

                    bool dataFight = SCR.type == CommandTypes.Fight || SCR.type == CommandTypes.MultiPhaseSeaBattle || SCR.type == CommandTypes.PlayerFight;
                    if (dataFight)
                    {
                        SCR.visualComponent.transform.GetChild(2).gameObject.SetActive(dataFight);   // MainMenuMessageAtackIcon
                    }


                    // Check Legends and Quests points that will be next!!! (Ahead on 1 point)

                    if (myExe + 1 < NICO.SCR.Count - 1 && NICO.SCR[myExe + 1].type == CommandTypes.IfVisitLocationInOpenWorld)
                    {
                        if (NICO.IS_LEGEND == true)
                            Show2 = true;
                        else
                            Show1 = true;
                        MM = NICO.ShowOnMap;
                    }

                    if (SCR.type == CommandTypes.IfVisitLocationInOpenWorld && (EventIcons)SCR.param_int[2] == EventIcons.Fort)
                    {
                        Show1 = true;
                        MM = NICO.ShowOnMap;
                    }

                    // Scans every enabled event for a pending command that targets this one. The
                    // scan ends as soon as a mark is decided.
                    foreach (NewEvent find in NewEventsList)
                    {
                        if (Show1 || Show2)
                            break;

                        if (find.ENABLE.Get() == 1)
                        {
                            int xm = find.EXE;
                            // Walks from the event's cursor and stops at the first later command
                            // that is WAIT or DO. IfVisitLandLocation commands never stop the
                            // walk.
                            for (int c = xm; c < find.SCR.Count; c++)
                            {
                                CommandTypes issCMD = find.SCR[c].type;
                                if (issCMD != CommandTypes.IfVisitLandLocation)
                                {
                                    if (c > xm && (find.SCR[c].WAIT == true || find.SCR[c].DO == true))
                                    {
                                        break;
                                    }
                                }

                                if (issCMD == CommandTypes.IfVisitOneTown || issCMD == CommandTypes.IfVisitLandLocation)
                                {
                                    if (find.SCR[c].param_event.Count > 0 && find.SCR[c].param_event[0] == NICO)
                                    {
                                        // A match counts only at the cursor itself or when the
                                        // command just before it passed its IF, so commands
                                        // further along the chain do not mark towns early.
                                        if (c == xm || (c > xm && find.SCR[c - 1].PassThisIF))
                                        {
                                            if (find.IS_LEGEND == true)
                                                Show2 = true;
                                            else
                                                Show1 = true;
                                        }

                                        // The academy town gets a question mark while tutorial
                                        // quest 10 is not completed.
                                        if (NICO.NAME == "t_academy_name" && !questionMarrksEvent)
                                        {
                                            Show1 = true;
                                        }

                                        if (find.ShowOnMap)
                                            MM = true;
                                        break;
                                    }
                                }
                                else if (issCMD == CommandTypes.IfVisitSomeTowns)
                                {
                                    if (c == xm || (c > xm && find.SCR[c - 1].PassThisIF))
                                    {
                                        for (int cc = 0; cc < find.SCR[c].param_event.Count; cc++)
                                        {
                                            if (find.SCR[c].param_event[cc] == NICO)
                                            {
                                                if (find.SCR[c].param_bool[cc] == false)
                                                {
                                                    if (find.IS_LEGEND == true)
                                                        Show2 = true;
                                                    else
                                                        Show1 = true;
                                                    if (find.ShowOnMap)
                                                        MM = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (!Show1 && !Show2)
                                            continue;
                                        else
                                            break;
                                    }
                                }
                                else if (issCMD == CommandTypes.IfVisitAnyTown)
                                {
                                    // Applies only when param_bool is empty or its first flag is
                                    // false.
                                    if ((find.SCR[c].param_bool.Count > 0 && find.SCR[c].param_bool[0] == false) || find.SCR[c].param_bool.Count <= 0)
                                    {
                                        if (c == xm || (c > xm && find.SCR[c - 1].PassThisIF))
                                        {
                                            for (int cc = 0; cc < find.SCR[c].param_event.Count; cc++)
                                            {
                                                if (find.SCR[c].param_event[cc] == NICO)
                                                {
                                                    if (find.IS_LEGEND == true)
                                                        Show2 = true;
                                                    else
                                                        Show1 = true;
                                                    if (find.ShowOnMap)
                                                        MM = true;
                                                    break;
                                                }
                                            }

                                            if (Show1 || Show2)
                                                break;
                                        }
                                    }
                                }
                                else if (issCMD == CommandTypes.IfVisitAnyFractionTown)
                                {
                                    // Matches when the command's faction equals param_int[1] of
                                    // this event's current command, and always uses the ordinary
                                    // help mark.
                                    if (find.SCR[c].param_int[0] == NICO.SCR[myExe].param_int[1])
                                    {
                                        Show1 = true;
                                        if (find.ShowOnMap)
                                            MM = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Tournament mode hides both help marks. Otherwise child 3 (highlight,
                    // legends) and child 4 (help) also require the event that produced the mark to
                    // be shown on the map.
                    if (H_Network.TournamentMode == true)
                    {
                        SCR.visualComponent.transform.GetChild(3).gameObject.SetActive(false);
                        SCR.visualComponent.transform.GetChild(4).gameObject.SetActive(false);
                    }
                    else
                    {
                        SCR.visualComponent.transform.GetChild(3).gameObject.SetActive(Show2 && MM);   // MainMenuMessageHelpHighlight
                        SCR.visualComponent.transform.GetChild(4).gameObject.SetActive(Show1 && MM);   // MainMenuMessageHelp
                    }
                }
            }

            // A single-event refresh stops before the island marker pass; a full refresh runs it
            // for each event.
            if (concret_check != null)
                return;

            CheckLegPrincQuestMarkers(NICO);
        }
    }
    /// <summary>
    /// Returns true when ico has the given ID, the quest's cursor is at step, and that command is a
    /// waiting cmd-44 command for locationId. ico's first command must also have a marker on the
    /// current map. It can also show that marker and its highlight child 3.
    /// </summary>
    bool CheckConditionVisitLandLocationWait(NewEvent ico, NewEvent quest, string id, int step, int locationId, bool activateComponent = true, bool isLegend = false)
    {
        bool result = false;
        if (ico.ID == id
            && quest.debug_EXE == step
            && quest.SCR[quest.debug_EXE].param_int[0] == locationId
            && quest.SCR[quest.debug_EXE].cmd == 44
            && quest.SCR[quest.debug_EXE].WAIT == true
            && ico.SCR[0].visualComponent != null
            && ico.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
        {
            result = true;
            if (activateComponent)
                ico.SCR[0].visualComponent.SetActive(true);
            if (isLegend)
                ico.SCR[0].visualComponent.transform.GetChild(3).gameObject.SetActive(true);
        }
        return result;
    }

    /// <summary>
    /// Only the listed island events are handled here. All of them except plain IslOskolok have
    /// their marker hidden first and shown again only while the matching quest is at its step.
    /// </summary>
    void CheckLegPrincQuestMarkers(NewEvent ico)
    {
        if (ico.ID != "IslOskolok" && ico.ID != "Land_Title_1" && ico.ID != "IslForgotten" && ico.ID != "IslOskolok__DLCFrac_7_3" && ico.ID != "IslLost__DLCFrac_7_3" && ico.ID != "IslOskolok__DLCFrac_7_5" && ico.ID != "IslForgotten__DLCFrac_7_5" && ico.ID != "IslForgotten__DLCFrac_7_7" && ico.ID != "IslOskolok__DLCFrac_7_9" && ico.ID != "IslForgotten__DLCFrac_7_9" && ico.ID != "IslLost__DLCFrac_7_6")
            return;

        if (ico.SCR[0].visualComponent == null)
            return;

        if (ico.ID == "Land_Title_1" || ico.ID == "IslForgotten" || ico.ID == "IslOskolok__DLCFrac_7_3" || ico.ID == "IslLost__DLCFrac_7_3" || ico.ID == "IslOskolok__DLCFrac_7_5" || ico.ID == "IslForgotten__DLCFrac_7_5" || ico.ID == "IslForgotten__DLCFrac_7_7" || ico.ID == "IslOskolok__DLCFrac_7_9" || ico.ID == "IslForgotten__DLCFrac_7_9" ||  ico.ID == "IslLost__DLCFrac_7_6")
        {
            ico.SCR[0].visualComponent.SetActive(false);
        }
        NewEvent quest;

        quest = NewEventsList.Find(e => e.ID == "LegPrinc");
        if (quest != null && quest.ENABLE.Get() == 1)
        {
            // Plain IslOskolok passes activateComponent false, so only its highlight changes. For
            // example, LegPrinc at step 21 waiting for location 58 shows Land_Title_1 with its
            // highlight.
            CheckConditionVisitLandLocationWait(ico, quest, "IslOskolok", 18, 20, false, true);
            CheckConditionVisitLandLocationWait(ico, quest, "Land_Title_1", 21, 58, true, true);
            CheckConditionVisitLandLocationWait(ico, quest, "IslOskolok", 24, 20, false, true);
            CheckConditionVisitLandLocationWait(ico, quest, "IslForgotten", 55, 29, true, true);
        }

        quest = NewEventsList.Find(e => e.ID == "DLCFrac_7_3");
        if (quest != null && quest.ENABLE.Get() == 1)
        {
            CheckConditionVisitLandLocationWait(ico, quest, "IslOskolok__DLCFrac_7_3", 2, 6); 
            CheckConditionVisitLandLocationWait(ico, quest, "IslLost__DLCFrac_7_3", 5, 72);
        }

        quest = NewEventsList.Find(e => e.ID == "DLCFrac_7_5");
        if (quest != null && quest.ENABLE.Get() == 1)
        {
            CheckConditionVisitLandLocationWait(ico, quest, "IslOskolok__DLCFrac_7_5", 2, 5);
            CheckConditionVisitLandLocationWait(ico, quest, "IslForgotten__DLCFrac_7_5", 5, 45);
        }

        quest = NewEventsList.Find(e => e.ID == "DLCFrac_7_7");
        if (quest != null && quest.ENABLE.Get() == 1)
        {
            CheckConditionVisitLandLocationWait(ico, quest, "IslForgotten__DLCFrac_7_7", 2, 39);
        }

        quest = NewEventsList.Find(e => e.ID == "DLCFrac_7_9");
        if (quest != null && quest.ENABLE.Get() == 1)
        {
            CheckConditionVisitLandLocationWait(ico, quest, "IslOskolok__DLCFrac_7_9", 2, 0);
            CheckConditionVisitLandLocationWait(ico, quest, "IslForgotten__DLCFrac_7_9", 5, 24);
        }

        quest = NewEventsList.Find(e => e.ID == "DLCFrac_7_6");
        if (quest != null && quest.ENABLE.Get() == 1)
        {
            CheckConditionVisitLandLocationWait(ico, quest, "IslLost__DLCFrac_7_6", 10, 70);
        }


    }

    /// <summary>
    /// Walks backward from EXE - 1 over consecutive IF commands, zeroing WaitHours and
    /// IfVisitAnyTown counters on the way, and moves the cursor to the earliest IF of that run. For
    /// example, with commands [DO, IF, IF, WAIT] and EXE 3 the cursor goes to 1. It returns false
    /// when the command before EXE is not an IF or EXE is 0.
    /// </summary>
    public bool Back_TO_First_IF(NewEvent eve, int EXE)
    {
        int last_normal_IF = -1;
        for (int i = EXE - 1; i >= 0; i--)
        {
            if (eve.SCR[i].IF == false)
                break;
            else
            {
                last_normal_IF = i;

                if (eve.SCR[i].type == CommandTypes.WaitHours || eve.SCR[i].type == CommandTypes.IfVisitAnyTown)
                    eve.SCR[i].param_int_save.Set(0);
            }
        }
        if (last_normal_IF != -1 && last_normal_IF != EXE)
        {
            eve.EXE.Set(last_normal_IF);
            eve.debug_EXE = last_normal_IF;
            if (eve.SCR[last_normal_IF].visualComponent != null)
                eve.SCR[last_normal_IF].visualComponent.SetActive(eve.ShowOnMap);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Main runner. It walks every enabled event, or only Focus when given, and moves each event's
    /// cursor as far as it can in this call. Dialog buttons, town mail buttons, map loads and fight
    /// results call it again to continue events.
    /// </summary>
    public void NEW_DisablingEnablingEventsPoint(NewEvent Focus = null, bool CanExecuteFight = true, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "")
    {
        // Running Events Commands (change runtime global variables and tracking state of the game)!!! 

        if (T_Core.MyShip.DEFEATED == false)
        {
            // Fights are blocked while a message is open, in a town view (unless a town was
            // clicked on the map), during the post-fight lock with the map hidden, in tournament
            // mode, and in exploration or boarding.
            if (H_Message.singletone.MsgWin.activeSelf || (InTown && !NewGlobalMap.MapShowed && !PointOnMap.ClickedTown) || (LockFightInOpenWorld > 0.1f && !NewGlobalMap.MapShowed) || H_Network.TournamentMode == true || Explore.ExploreMode == true || Explore.AbordageMode == true)     // no enter in battle, when tutorials or ports is open
                CanExecuteFight = false;

            DoneOneFightPerCheck = false;

            // Runs when no result window is open, or when the open window belongs to the focused
            // event; this also holds when both ShowText_Event and Focus are null.
            if (!M_Event_ResultWin.singletone.MySelf.activeSelf || ShowText_Event == Focus)  // no enter in event, when tutorials is open
            {
                foreach (NewEvent eve in NewEventsList)       //  Check Events in Queue 
                {
                    if (Focus != null && eve != Focus)
                        continue;

                    if (eve.ENABLE.Get() == 1)
                    {
                        // In developer mode SET_EXE jumps the cursor once and is then cleared.
                        if (H_Core.DEV_MODE == true && eve.SET_EXE != (-1))
                        {
                            eve.EXE.Set(eve.SET_EXE);
                            eve.debug_EXE = eve.SET_EXE;
                            eve.SET_EXE = (-1);
                        }

                        // Quest and legend events referenced by the remaining commands take over
                        // this event's map visibility.
                        for (int gex = eve.EXE; gex < eve.SCR.Count; gex++)
                            foreach (NewEvent att in eve.SCR[gex].param_event)
                                if (att.HAVE_QWEST == true || att.IS_LEGEND == true)
                                    att.ShowOnMap = eve.ShowOnMap;

                        // Step counter for this event. After more than 1000 steps a message is
                        // shown and the event stops for this call.
                        int k = 0;

                        while (true)
                        {
                            int exe = eve.EXE;

                            if (exe >= eve.SCR.Count)
                                break;

                            CommandTypes type = eve.SCR[exe].type;

                            // WAIT: a forward answer hides the markers up to this command and
                            // advances or completes the event. A back answer steps back. With no
                            // answer CheckWait shows the command and the event stops here.
                            if (eve.SCR[exe].WAIT == true)     // commands executed one after another   (will complete just after key press)
                            {
                                if (eve.Answer_FORVARD == true)
                                {
                                    eve.Answer_FORVARD = false;
                                    eve.Answer_BACK = false;

                                    if (eve.SCR[exe].visualComponent != null)
                                        eve.SCR[exe].visualComponent.SetActive(false);
                                    for (int i = exe - 1; i >= 0; i--)
                                    {
                                        if (eve.SCR[i].visualComponent != null)
                                            eve.SCR[i].visualComponent.SetActive(false);
                                    }

                                    if (eve.EXE < (eve.SCR.Count - 1))
                                    {
                                        eve.EXE += 1;
                                        eve.debug_EXE += 1;

                                        k++;
                                        if (k > 1000)
                                        {
                                            H_Message.ShowMessage("INFINITY BREAKED in" + eve.NAME, "OK");
                                            break;
                                        }

                                        continue; // go to next command in event
                                    }
                                    else // event  COMPLETE !
                                    {
                                        // Completion through a WAIT: disables the event, updates
                                        // statistics and analytics, clears ShowText_Event for
                                        // non-legend events, resets all counters with
                                        // ResetEventParams and saves everything.
                                        eve.ENABLE.Set(0); // Disable current completed event

                                        if (eve.IS_LEGEND == true)
                                        {
                                            SavesManager.Statictics.legendsDone++;
                                        }
                                        else
                                        {
                                            if(ShowText_Event != null && eve.ID.Equals(ShowText_Event.ID))
                                            {
                                                ShowText_Event = null;
                                            }
                                            if (eve.HAVE_QWEST == true)
                                            {
                                                SavesManager.Statictics.questsDone++;
                                                if(eve.IS_LEGEND == false)
                                                {
                                                    Analytics.singletone.EventQuestEnded(eve);
                                                }
                                                if (H_Core.DLC_TOWN == true)
                                                    OurTownScript.Singleton.CheckQuest(eve.ID);
                                            }
                                        }  

                                        ResetEventParams(eve);

                                        if (eve.NewQwestInJournal == true)
                                        {
                                            eve.NewQwestInJournal = false;
                                            CheckNewJournalMessage();
                                        }

                                        H_Core.GLOBAL_SAVE(true, true, true, true);
                                        break;
                                    }
                                }

                                if (eve.Answer_BACK == true)
                                {
                                    eve.Answer_FORVARD = false;
                                    eve.Answer_BACK = false;

                                    if (eve.SCR[exe].visualComponent != null)
                                        eve.SCR[exe].visualComponent.SetActive(false);

                                    // A back answer returns to the start of the IF run before this
                                    // command, or otherwise one command back. A cursor that falls
                                    // below 0 is set to 0.
                                    if (!Back_TO_First_IF(eve, exe))
                                    {
                                        eve.EXE -= 1;
                                        eve.debug_EXE -= 1;
                                    }
                                    if (eve.EXE >= 0)
                                    {
                                        k++;
                                        if (k > 1000)
                                        {
                                            H_Message.ShowMessage("INFINITY BREAKED in" + eve.NAME, "OK");
                                            break;
                                        }

                                        continue; // go to next command in event
                                    }
                                    else
                                    {
                                        eve.EXE.Set(0);
                                        eve.debug_EXE = 0;

                                        k++;
                                        if (k > 1000)
                                        {
                                            H_Message.ShowMessage("INFINITY BREAKED in" + eve.NAME, "OK");
                                            break;
                                        }

                                        continue; // go to next command in event
                                    }
                                }

                                CheckWait(eve, exe, type, CanExecuteFight, AllowDecline, OverrideTextAccept, OverrideTextTitle);            // Will show graphics for points on the map ect.

                                break;          // stop execution
                            }

                            // IF: a passing condition advances, or completes on the last command.
                            // A failing one sends the cursor back to the start of the preceding IF
                            // run, so every condition in a run is checked again on the next pass.
                            if (eve.SCR[exe].IF == true)      // condition  =>   if TRUE - comand will complete,   if FALSE -  comand will be repeated  (checked throug a script with DO)
                            {
                                if (PassIF(eve, exe, type) == true)
                                {
                                    // condition is OK  // perform Action
                                    if (eve.EXE < (eve.SCR.Count - 1))
                                    {
                                        eve.EXE += 1; // set next command in event to EXE
                                        eve.debug_EXE += 1;

                                        k++;
                                        if (k > 1000)
                                        {
                                            H_Message.ShowMessage("INFINITY BREAKED in" + eve.NAME, "OK");
                                            break;
                                        }

                                        continue; // go to next command in event
                                    }
                                    else // event  COMPLETE !
                                    {
                                        eve.ENABLE.Set(0); // Disable current completed event

                                        if (eve.IS_LEGEND == true)
                                        {
                                            SavesManager.Statictics.legendsDone++;
                                        }
                                        else
                                        {
                                            if (ShowText_Event != null && eve.ID.Equals(ShowText_Event.ID))
                                            {
                                                ShowText_Event = null;
                                            }
                                            if (eve.HAVE_QWEST == true)
                                            {
                                                SavesManager.Statictics.questsDone++;
                                                if (eve.IS_LEGEND == false)
                                                {
                                                    Analytics.singletone.EventQuestEnded(eve);
                                                }
                                                if (H_Core.DLC_TOWN == true)
                                                    OurTownScript.Singleton.CheckQuest(eve.ID);
                                            }
                                        }

                                        for (int i = 0; i < eve.SCR.Count; i++)
                                            if (eve.SCR[i].visualComponent != null)
                                                eve.SCR[i].visualComponent.SetActive(false);

                                        // Completion through an IF keeps the counters of the
                                        // fight, boarding and fort IF commands; every other
                                        // counter not at -1 is zeroed and the town-visit flags are
                                        // cleared.
                                        for (int j = 0; j < eve.SCR.Count; j++)
                                        {
                                            if (eve.SCR[j].param_int_save != -1 && eve.SCR[j].type != CommandTypes.IfEnemyDestroyedInPreviousFight && eve.SCR[j].type != CommandTypes.IfBoardedInPreviousFight && eve.SCR[j].type != CommandTypes.IfDoneBoardings && eve.SCR[j].type != CommandTypes.IfDoneEnemyDestructions && eve.SCR[j].type != CommandTypes.IfDestroyedForts)
                                            {
                                                eve.SCR[j].param_int_save.Set(0);
                                            }
                                            if (eve.SCR[j].type == CommandTypes.IfVisitSomeTowns)
                                            {
                                                for (int b = 0; b < eve.SCR[j].param_bool.Count; b++)
                                                    eve.SCR[j].param_bool[b] = false;
                                            }
                                        }

                                        if (eve.NewQwestInJournal == true)
                                        {
                                            eve.NewQwestInJournal = false;
                                            CheckNewJournalMessage();
                                        }

                                        break;
                                    }
                                }
                                else // condition is FALSE
                                {
                                    if (exe > 0)
                                    {
                                        Back_TO_First_IF(eve, exe);
                                    }

                                    break;  // stop execution
                                }
                            }

                            // DO: the action runs, and on success the cursor advances and the loop
                            // goes on. A false result keeps the cursor and stops, so the action is
                            // retried on the next pass.
                            if (eve.SCR[exe].DO == true)
                            {
                                // commands executed one after another  (performs the work and switches to the next)  
                                if (Do_it(eve, exe, type))
                                {
                                    if (eve.EXE < (eve.SCR.Count - 1))
                                    {
                                        eve.EXE += 1;
                                        eve.debug_EXE += 1;
                                    }
                                    else // event  COMPLETE !
                                    {
                                        eve.ENABLE.Set(0); // Disable current completed event

                                        if (eve.IS_LEGEND == true)
                                        {
                                            SavesManager.Statictics.legendsDone++;
                                        }
                                        else
                                        {
                                            if (ShowText_Event != null && eve.ID.Equals(ShowText_Event.ID))
                                            {
                                                ShowText_Event = null;
                                            }
                                            if (eve.HAVE_QWEST == true)
                                            {
                                                SavesManager.Statictics.questsDone++;
                                                if (eve.IS_LEGEND == false)
                                                {
                                                    Analytics.singletone.EventQuestEnded(eve);
                                                }
                                                if (H_Core.DLC_TOWN == true)
                                                    OurTownScript.Singleton.CheckQuest(eve.ID);
                                            }
                                        }

                                        for (int i = 0; i < eve.SCR.Count; i++)
                                            if (eve.SCR[i].visualComponent != null)
                                                eve.SCR[i].visualComponent.SetActive(false);

                                        // Completion through a DO resets every counter not at -1
                                        // and clears the town-visit flags, without saving.
                                        for (int j = 0; j < eve.SCR.Count; j++)
                                        {
                                            if (eve.SCR[j].param_int_save != -1)
                                            {
                                                eve.SCR[j].param_int_save.Set(0);
                                            }
                                            if (eve.SCR[j].type == CommandTypes.IfVisitSomeTowns)
                                            {
                                                for (int b = 0; b < eve.SCR[j].param_bool.Count; b++)
                                                    eve.SCR[j].param_bool[b] = false;
                                            }
                                        }

                                        if (eve.NewQwestInJournal == true)
                                        {
                                            eve.NewQwestInJournal = false;
                                            CheckNewJournalMessage();
                                        }

                                        break;
                                    }
                                }
                                else
                                    break; // stop execution
                            }

                            k++;

                            if (k > 1000)
                            {
                                H_Message.ShowMessage("INFINITY BREAKED in" + eve.NAME, "OK");
                                break;
                            }
                        }
                    }
                }
            }
        }

        // In tournament mode ghost ships are hidden, and location and fight markers are hidden
        // unless the next command is LoadMap, Town or Fort.
        if (H_Network.TournamentMode == true)
        {
            foreach (NewEvent eve in Singletone.NewEventsList)       //  Check Events in Queue + Disabling Map Points in Tournament Mode
            {
                if (eve.ENABLE.Get() == 1)
                {
                    for (int i = eve.EXE; i < eve.SCR.Count; i++)
                    {
                        var next_type = CommandTypes.None;


                        if (eve.SCR[i].type == CommandTypes.GhostPlayerFight)
                            foreach (var c in ghostControllers)
                            {
                                if (c.Eve.ID == eve.ID)
                                {
                                    if (c.gameObject.activeSelf)
                                        c.ShowShips(false);
                                }
                            }

                        if ((eve.SCR[i].type == CommandTypes.IfVisitLocationInOpenWorld && i + 2 < eve.SCR.Count || eve.SCR[i].type == CommandTypes.Fight ||  eve.SCR[i].type == CommandTypes.PlayerFight) && i + 1 < eve.SCR.Count)
                        {
                            next_type = eve.SCR[i + 1].type;

                            if (eve.SCR[i].visualComponent != null)
                                if (next_type != CommandTypes.LoadMap && next_type != CommandTypes.Town && next_type != CommandTypes.Fort)
                                    eve.SCR[i].visualComponent.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    #region IfScript_Checker

    /// <summary>
    /// Checks an IF command; commands not listed here pass. The result is stored in PassThisIF,
    /// which Refresh_small_icons reads; IfHasItem with -1 returns early and leaves it unchanged.
    /// </summary>
    public bool PassIF(NewEvent eve, int ex, CommandTypes itType)
    {
        bool DoIT = true;

        switch (itType)
        {
            case (CommandTypes.GhostPlayerFightWaitHours):
                // Fails until the remote-configured hour interval has passed since the last ghost
                // generation. For example, a 24-hour interval with generation 10 hours ago fails.
                var timeHoursAgo2 = UTCTime.CurrentUTCTime().AddHours(-UnityRemoteSettings.ghostShipsHoursInterval);

                DateTime time = SavesManager.Profile.lastTimeGhostShipsGenerate;
                if (time > timeHoursAgo2)
                {
                    DoIT = false;
                }
                break;

            case (CommandTypes.WaitHours):             //    WaitTimer = 3
            case (CommandTypes.IfEnemyDestroyedInPreviousFight):  // IfEnemyDestroyedInPreviousFight
            case (CommandTypes.IfBoardedInPreviousFight):  // IfBoardedInPreviousFight
                // Passes once the saved counter reaches param_int[0].
                if (eve.SCR[ex].param_int_save < eve.SCR[ex].param_int[0])
                    DoIT = false;
                if (eve.ID.Contains("Weapon"))
                    Debug.Log(">>>>>>>>>>>>>>>>>" + eve.ID);
                break;

            case (CommandTypes.IfEventDisabled):      //  IfEventDisabled = 20
                // Passes once the referenced event is disabled.
                if (eve.SCR[ex].param_event[0].ENABLE.Get() == 1)
                    DoIT = false;
                break;

            case (CommandTypes.IfHourInInterval):           //  IfHourInInterval = 25
                // The map hour is rounded (13.6 becomes 14) and both ends of the interval are
                // included.
                int hour = Mathf.RoundToInt(SavesManager.Profile.map.time);
                if (hour < eve.SCR[ex].param_int[0] || hour > eve.SCR[ex].param_int[1])
                    DoIT = false;
                break;

            case (CommandTypes.IfDayInInterval):            //  IfDayInInterval = 26
                int day = (int)SavesManager.Profile.map.day;
                int month = (int)SavesManager.Profile.map.month;
                // Also requires a month with remainder 1 when divided by 3 (1, 4, 7, 10 ...).
                if (day < eve.SCR[ex].param_int[0] || day > eve.SCR[ex].param_int[1] || month % 3 != 1)
                    DoIT = false;
                break;

            case (CommandTypes.IfMonthInInterval):          //  IfMonthInInterval = 27
                int month_f = (int)SavesManager.Profile.map.month;
                if (month_f < eve.SCR[ex].param_int[0] || month_f > eve.SCR[ex].param_int[1])
                    DoIT = false;
                break;

            case (CommandTypes.IfFactionReputationInInterval):  //  IfFactionReputationInInterval = 28
                int current_Rep = (int)SavesManager.Fractions.fractionToPlayer[eve.SCR[ex].param_int[0]];
                if (current_Rep < eve.SCR[ex].param_int[1] || current_Rep > eve.SCR[ex].param_int[2])
                    DoIT = false;
                break;

            case (CommandTypes.IfItemEquipped):             //  IfItemEquipped = 29
                bool item_equiped = false;

                // Passes when any equipped slot holds the same Tovar object as param_tovar[0];
                // empty slots (-1 or negative product) give null.
                for (int i = 0; i < SavesManager.Profile.allSlotsEqIndx.Length; i++)
                {
                    Tovar ITEM_EQUIPED_SCRIPT = null;
                    int indx = SavesManager.Profile.allSlotsEqIndx[i]; // Access CurrentHull, CurrentMast, CurrentOrud, CurrentFlag, CurrentGarpun
                    if (indx != -1 && SavesManager.Profile.itemProduct[indx] >= 0)
                        ITEM_EQUIPED_SCRIPT = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[indx]];

                    if (eve.SCR[ex].param_tovar[0] == ITEM_EQUIPED_SCRIPT)
                    {
                        item_equiped = true;
                        break;
                    }
                }

                if (item_equiped == false)
                    DoIT = false;
                break;

            case (CommandTypes.IfStatisticsReached):         //  IfStatisticsReached = 30
                // Every statistic listed in param_int must reach the threshold at the same index
                // of param_int_extra1; an empty list passes.
                for (int i = 0; i < eve.SCR[ex].param_int.Count; i++)
                {
                    if (SavesManager.Statictics.GetStatisticValue(eve.SCR[ex].param_int[i].ToEnum<StatisticParameters>()) < eve.SCR[ex].param_int_extra1[i])
                    {
                        DoIT = false;
                        break;
                    }
                }
                break;

            case (CommandTypes.IfSkillLevelReached):         //  IfSkillLevelReached = 31
                for (int i = 0; i < eve.SCR[ex].param_int.Count; i++)
                {
                    if (SavesManager.Profile.skills.GetSkillLevel(eve.SCR[ex].param_int[i].ToEnum<SkillTypes>()) < eve.SCR[ex].param_int_extra1[i])
                    {
                        DoIT = false;
                        break;
                    }
                }
                break;
            case (CommandTypes.IfDoneBoardings):             //  IfDoneBoardings = 32
                if (eve.SCR[ex].param_int_save < eve.SCR[ex].param_int[1])
                    DoIT = false;
                break;
            case (CommandTypes.IfDoneEnemyDestructions):     //  IfDoneEnemyDestructions = 34
                if (eve.SCR[ex].param_int_save < eve.SCR[ex].param_int[1])
                    DoIT = false;
                break;

            case (CommandTypes.IfDestroyedForts):     //  IfDestroyedForts = 51
                if (eve.SCR[ex].param_int_save < eve.SCR[ex].param_int[1])
                    DoIT = false;
                break;

            case (CommandTypes.IfHasItem):     //  IfHasItem = 37
                int HasItem = eve.SCR[ex].param_int[0];
                int value = eve.SCR[ex].param_int[1];
                // -2 checks piastres, -1 always passes, and any other value is an item index
                // checked against the count param_int[1].
                if (HasItem == -2)
                {
                    if (SavesManager.Profile.piastresAmount < value)
                        DoIT = false;
                }
                else if (HasItem == -1)
                {
                    return true;
                }
                else
                {
                    if (SavesManager.Profile.GetTowarCountUNIVERSAL(HasItem) < value)
                        DoIT = false;
                }
                break;

            case (CommandTypes.IfShipCaseHPisLower):     //  IfShipCaseHPisLower = 38
                // Never passes while the fight UI is open. Otherwise it passes when hull HP is at
                // most the given percent of the maximum; for example, a maximum of 1000 and 30
                // passes at 300 or below.
                if (NEW_UI_aditional.singletne.UI_fight.activeSelf)
                    DoIT = false;
                else
                {
                    if (T_Core.MyShip.case_HP > T_Core.MyShip.Max_HP_case * (eve.SCR[ex].param_flo[0] / 100.0f))    // compare Ship HP with HP parametr value
                        DoIT = false;
                }
                break;

            case (CommandTypes.IfTownWarehouseHasItems):     //  IfTownWarehouseHasItems = 39
                int itemIndex = eve.SCR[ex].param_tovar[0]._SysIndex;
                int amount = eve.SCR[ex].param_int[0];
                // Counts the item in the storage of the referenced town event.
                if (SavesManager.Profile.GetTowarCountUNIVERSAL(itemIndex, eve.SCR[ex].param_event[0].SaveIndex) < amount)
                    DoIT = false;
                break;

            case (CommandTypes.IfVisitArea):     //  IfVisitArea = 41
                // Works only on the command's map with events enabled and outside tournaments;
                // elsewhere the marker is hidden and the check fails. Events whose ID starts with
                // t_quest_ are checked only with the map open.
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && isDisabledEvents == false && H_Network.TournamentMode == false)
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);

                    if (eve.ID.StartsWith("t_quest_") && !NewGlobalMap.MapShowed)
                    {
                        DoIT = false;
                        break;
                    }

                    bool OK = false;
                    // Each param_vec3 is a circle, with x and y as centre and z as radius, tested
                    // against the map ship point's x and z.
                    for (int i = 0; i < eve.SCR[ex].param_vec3.Count; i++)
                    {
                        Vector2 map_pos = new Vector2(eve.SCR[ex].param_vec3[i].x, eve.SCR[ex].param_vec3[i].y);

                        if (H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), map_pos) <= eve.SCR[ex].param_vec3[i].z)
                        {
                            OK = true;
                            break;
                        }
                    }

                    // Dwell rule: each check inside a circle adds 1 to the counter, or 2 with the
                    // map hidden, until it reaches param_int[1]; the next check then passes and
                    // resets it to 0. With 4 and the map hidden the counter goes 0→2→4, and the
                    // third check passes.
                    if (OK == true)
                    {
                        if (eve.SCR[ex].param_int_save < eve.SCR[ex].param_int[1])
                        {
                            OK = false;
                            eve.SCR[ex].param_int_save += 1;
                            if (!NewGlobalMap.MapShowed)
                                eve.SCR[ex].param_int_save += 1;
                        }
                        else
                            eve.SCR[ex].param_int_save.Set(0);
                    }

                    if (OK == false)
                        DoIT = false;
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                    DoIT = false;
                }
                break;

            case (CommandTypes.IfLeaveArea):     //  IfLeaveArea = 42
                // Passes while the ship is outside every circle. On another map the marker is
                // hidden and the check passes.
                if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && isDisabledEvents == false && H_Network.TournamentMode == false)
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
                    bool shipInArea = false;
                    for (int i = 0; i < eve.SCR[ex].param_vec3.Count; i++)
                    {
                        Vector2 map_pos = new Vector2(eve.SCR[ex].param_vec3[i].x, eve.SCR[ex].param_vec3[i].y);

                        if (H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), map_pos) <= eve.SCR[ex].param_vec3[i].z)
                        {
                            shipInArea = true;
                            break;
                        }
                    }

                    if (shipInArea == true)
                        DoIT = false;
                }
                else
                {
                    if (eve.SCR[ex].visualComponent != null)
                        eve.SCR[ex].visualComponent.SetActive(false);
                }
                break;

            case (CommandTypes.IfVisitOneTown):     //  IfVisitOneTown = 44
                // Fails while the counter is 0. In the target town it shows the mail button, and
                // the button's delegate sets the counter to 1 and runs the runner focused on this
                // event, where the check then passes.
                if (eve.SCR[ex].param_int_save == 0)
                {
                    if (H_Network.TournamentMode == false)
                    {
                        if (InTown == true && DoIT == true && Town_Event == eve.SCR[ex].param_event[0])
                        {
                            if (ConfigPanel.Singleton.AnyBackButtonsActive == false)
                                ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);
                            ConfigPanel.Twn_Btn_MAIL_delegate = delegate
                            {
                                eve.SCR[ex].param_int_save.Set(1);

                                NEW_DisablingEnablingEventsPoint(eve);
                            };
                        }
                    }
                    else
                        ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(false);
                    DoIT = false;
                }
                break;

            case (CommandTypes.IfVisitAnyFractionTown):     //  IfVisitAnyFractionTown = 59
                // While the counter is not positive, passes only inside a town of faction
                // param_int[0]; t_quest events fail during free exploration.
                if (eve.SCR[ex].param_int_save <= 0)
                {
                    if (InTown == true && DoIT == true)
                    {
                        if (Explore.Singletone.FREE_EXPLORE && eve.ID.Contains("t_quest"))
                        {
                            DoIT = false;
                        }
                        if (InTownFortFraction != eve.SCR[ex].param_int[0])
                        {
                            DoIT = false;
                        }
                    }
                    else
                    {
                        DoIT = false;
                    }
                }
                break;
            case (CommandTypes.IfVisitTownWithOffer):
                // Lower needs an offer below 1.0 and Higher one above 1.0; any other offer type
                // passes whenever the player is in a town.
                if (InTown == true && DoIT == true)
                {
                    switch ((TownOfferType)eve.SCR[ex].param_int[0])
                    {
                        case TownOfferType.Lower:
                            if (Events.InTown_serv_OFFER >= 1.0f)
                            {
                                DoIT = false;
                            }
                            break;
                        case TownOfferType.Higher:
                            if (Events.InTown_serv_OFFER <= 1.0f)
                            {
                                DoIT = false;
                            }
                            break;
                    }
                }
                else
                {
                    DoIT = false;
                }
                break;
            case (CommandTypes.IfVisitSomeTowns):     //  IfVisitSomeTowns = 45
                // The counter is the number of listed towns visited, and the check fails until it
                // reaches param_int[0]. In an unvisited listed town the visit button marks it and
                // counts it. The last needed visit runs the runner so the check can pass; earlier
                // ones only show the town-visit window. With 3 needed, visits one and two show the
                // window and the third continues the event.
                if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
                {
                    if (InTown == true && DoIT == true && H_Network.TournamentMode == false)
                    {
                        int town_passed = -1;
                        for (int i = 0; i < eve.SCR[ex].param_event.Count; i++)
                            if (Town_Event == eve.SCR[ex].param_event[i])
                            {
                                town_passed = i;
                                break;
                            }

                        if (town_passed != -1 && eve.SCR[ex].param_bool[town_passed] == false && ConfigPanel.Singleton.AnyBackButtonsActive == false)
                        {
                            ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(true);
                            string Pass_title = eve.NAME;
                            string Pass_text = eve.SCR[ex].param_str[town_passed];

                            if (eve.SCR[ex].param_int_save.Get() == eve.SCR[ex].param_int[0] - 1)
                                ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate
                                {
                                    eve.SCR[ex].param_bool[town_passed] = true;
                                    eve.SCR[ex].param_int_save += 1;

                                    NEW_DisablingEnablingEventsPoint(eve);
                                };
                            else
                                ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate
                                {
                                    eve.SCR[ex].param_bool[town_passed] = true;
                                    eve.SCR[ex].param_int_save += 1;

                                    M_Event_ResultWin.singletone.SYS_RUN_WIN_as_townVisit(Pass_title, Pass_text);
                                };
                        }
                    }
                    else
                    {
                        if (H_Network.TournamentMode == true)
                            ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
                    }

                    DoIT = false;
                }
                break;

            case (CommandTypes.MultiChice):
                // Passes when any option's conditions hold, enabling that option's follow-up quest
                // if it names one.
                var optionIndex = CheckMultChoice(eve, ex);
                if (optionIndex != -1)
                {
                    if(eve.SCR[ex].multiChoice[optionIndex].nextQuest != string.Empty)
                        EnableQuest(eve.SCR[ex].multiChoice[optionIndex].nextQuest);
                }
                else
                    DoIT = optionIndex != -1;
                break;

            case (CommandTypes.IfVisitAnyTown):     //  IfVisitAnyTown = 46
                // lastTownShown keeps the button from being re-armed on every pass in the same
                // town, and leaving town clears it. Towns are matched by ID against
                // param_event_ids, and the delegate sets the counter to 1 and runs the runner
                // focused on this event.
                if (eve.SCR[ex].param_int_save.Get() <= 0)
                {
                    if (InTown == true && DoIT == true && H_Network.TournamentMode == false && !string.Equals(eve.SCR[ex].lastTownShown, Town_Event.ID))
                    {
                        eve.SCR[ex].lastTownShown = Town_Event.ID;
                        int town_passed = -1;
                        for (int i = 0; i < eve.SCR[ex].param_event_ids.Count; i++)
                            if (Town_Event.ID == eve.SCR[ex].param_event_ids[i])
                            {
                                town_passed = i;
                                break;
                            }

                        if (town_passed != -1)
                        {
                            ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);

                            ConfigPanel.Twn_Btn_MAIL_delegate = delegate
                            {
                                eve.SCR[ex].param_int_save.Set(1);

                                NEW_DisablingEnablingEventsPoint(eve);
                            };
                        }
                    }
                    else
                    {
                        if (H_Network.TournamentMode == true)
                            ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
                    }

                    if(InTown == false)
                    {
                        eve.SCR[ex].lastTownShown = string.Empty;
                    }
                    DoIT = false;
                }
                break;

            case (CommandTypes.IfSpecialShipBoarded):     //  IfSpecialShipBoarded = 48
                // Passes once the saved counter is positive.
                if ((int)eve.SCR[ex].param_int_save <= 0)
                    DoIT = false;
                break;

            case (CommandTypes.CheckAllInAllAmmount):
                // param_int[0] is the total needed and the rest are item indexes whose counts are
                // subtracted. For example, needing 10 while holding 4 and 7 leaves -1 and passes.
                var totalCount = eve.SCR[ex].param_int[0];
                for (int i=1;i< eve.SCR[ex].param_int.Count;i ++)
                {
                   totalCount -= SavesManager.Profile.GetTowarCountUNIVERSAL(eve.SCR[ex].param_int[i]);
                }
                if (totalCount > 0)
                {
                    DoIT = false;
                }
                break;
        }

        eve.SCR[ex].PassThisIF = DoIT;
        return DoIT;
    }

    /// <summary>
    /// Returns the index of the first option whose conditions all hold, or -1. An option without
    /// conditions passes, and an empty option list returns 0 because taskOK starts true.
    /// </summary>
    private int CheckMultChoice(NewEvent eve, int index)
    {
        var taskOK = true;
        int i = 0;
        for (; i < eve.SCR[index].multiChoice.Count; i++)
        {
            taskOK = true;
            var conditions = eve.SCR[index].multiChoice[i].conditions;
            for (int j = 0; j < conditions.Count; j++)
            {
                TaskTypes type = conditions[j].type;
                switch (type)
                {
                    case TaskTypes.IfHasItem:
                        if (SavesManager.Profile.GetTowarCountUNIVERSAL(conditions[j].valueName) < conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfHasPiastrs:
                        if (SavesManager.Profile.piastresAmount < conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    // Reputation checks are strict: more than or less than valueCount, for the
                    // faction index parsed from valueName.
                    case TaskTypes.IfFactionReputationMoreThan:
                        if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(conditions[j].valueName)] <= conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfFactionReputationLessThan:
                        if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(conditions[j].valueName)] >= conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfItemEquipped:
                        bool item_equiped = false;

                        for (int zza = 0; zza < SavesManager.Profile.allSlotsEqIndx.Length; zza++)
                        {
                            Tovar ITEM_EQUIPED_SCRIPT = null;
                            int indx = SavesManager.Profile.allSlotsEqIndx[zza]; // Access CurrentHull, CurrentMast, CurrentOrud, CurrentFlag, CurrentGarpun
                            if (indx != -1 && SavesManager.Profile.itemProduct[indx] >= 0)
                                ITEM_EQUIPED_SCRIPT = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[indx]];

                            // Equipment here is matched by _ID against valueName, not by object.
                            if (ITEM_EQUIPED_SCRIPT != null && conditions[j].valueName == ITEM_EQUIPED_SCRIPT._ID)
                            {
                                item_equiped = true;
                                break;
                            }
                        }

                        if (item_equiped == false)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfSkillLevelReached:
                        int value = conditions[j].valueCount;
                        if (SavesManager.Profile.skills.GetSkillLevel(int.Parse(conditions[j].valueName).ToEnum<SkillTypes>()) < value)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfStatisticsReached:
                        value = conditions[j].valueCount;
                        if (SavesManager.Statictics.GetStatisticValue(int.Parse(conditions[j].valueName).ToEnum<StatisticParameters>()) < value)
                        {
                            taskOK = false;
                        }
                        break;
                    // The map hour is rounded before comparing.
                    case TaskTypes.IfTimeIsLessThan:
                        if (Mathf.RoundToInt(SavesManager.Profile.map.time) > conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfTimeIsMoreThan:
                        if (Mathf.RoundToInt(SavesManager.Profile.map.time) < conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfDestroyedInPreviousFight:
                    case TaskTypes.IfBoardedInPreviousFight:
                        if (conditions[j].counterForTask < conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    case TaskTypes.IfBoardedSpecialShipInPreviousFight:
                    case TaskTypes.IfDestroyedSpecialShipInPreviousFight:
                        if (conditions[j].counterForTask <= 0)
                        {
                            taskOK = false;
                        }
                        break;
                    // Adds up the counts of TW_1 to TW_5.
                    case TaskTypes.IfHaveInjuredSailsmens:
                        value = 0;
                        for (int k = 0; k < 5; k++)
                        {
                            value += SavesManager.Profile.GetTowarCountUNIVERSAL("TW_" + (k + 1).ToString());
                        }

                        if (value < conditions[j].valueCount)
                        {
                            taskOK = false;
                        }
                        break;
                    // The counts of all listed items together must reach valueCount.
                    case TaskTypes.IfHaveAmmountOfDifferntItems:
                        value = conditions[j].valueCount;
                        foreach (string itemSysTovar in conditions[j].paramsString)
                        {
                            value -= SavesManager.Profile.GetTowarCountUNIVERSAL(itemSysTovar);
                        }

                        if (value > 0)
                        {
                            taskOK = false;
                        }
                        break;
                }

                if (taskOK == false)
                    break;
            }
            if (taskOK == true)
                break;
        }

        return taskOK ? i : -1;
    }

    #endregion
    #region EXEscripts

    /// <summary>
    /// First choice button: enables the quest named in param_str[1], then, if the choice command is
    /// not the event's last, advances the cursor and runs the runner. Fights are allowed only with
    /// no enemy in range, no reward window and no micro event (unless the map is open).
    /// </summary>
    private void OnMultiChoiceFirstChoiceBtn()
    {
        if (ShowText_Event == null)
        {
            Debug.LogError("ShowText_Event == null");
            return;
        }

        if (ShowText_Event.SCR[ShowText_EXE].param_str[1] != string.Empty)
            EnableQuest(ShowText_Event.SCR[ShowText_EXE].param_str[1]);

        if (ShowText_Event.EXE < (ShowText_Event.SCR.Count - 1))
        {
            ShowText_Event.EXE++;
            ShowText_Event.debug_EXE++;

            NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed));
        }
    }

    /// <summary>
    /// Second choice button; same as the first but uses param_str[3].
    /// </summary>
    private void OnMultiChoiceSecondChioceBtn()
    {
        if (ShowText_Event == null)
        {
            Debug.LogError("ShowText_Event == null");
            return;
        }

        if (ShowText_Event.SCR[ShowText_EXE].param_str[3] != string.Empty)
            EnableQuest(ShowText_Event.SCR[ShowText_EXE].param_str[3]);

        if (ShowText_Event.EXE < (ShowText_Event.SCR.Count - 1))
        {
            ShowText_Event.EXE++;
            ShowText_Event.debug_EXE++;
            NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed));
        }
    }

    /// <summary>
    /// Third choice button; same as the first but uses param_str[5].
    /// </summary>
    private void OnMultiChoiceThirdChioceBtn()
    {
        if (ShowText_Event == null)
        {
            Debug.LogError("ShowText_Event == null");
            return;
        }

        if (ShowText_Event.SCR[ShowText_EXE].param_str[5] != string.Empty)
            EnableQuest(ShowText_Event.SCR[ShowText_EXE].param_str[5]);

        if (ShowText_Event.EXE < (ShowText_Event.SCR.Count - 1))
        {
            ShowText_Event.EXE++;
            ShowText_Event.debug_EXE++;
            NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed));
        }
    }

    /// <summary>
    /// Restarts the first event with this ID from command 0, clears its block days, hides its
    /// markers and runs a focused pass. Counters and visit flags of events with SaveIndex -1 are
    /// reset after that pass.
    /// </summary>
    public void EnableQuest(string nextQuest)
    {
        foreach (NewEvent eve in Singletone.NewEventsList)      
        {
            if (eve.ID == nextQuest)
            {
                eve.ENABLE.Set(1);
                eve.EXE.Set(0);
                eve.debug_EXE = 0;
                eve.DaysTo_Block.Set(0);

                for (int i = 0; i < eve.SCR.Count; i++)
                    if (eve.SCR[i].visualComponent != null)
                        eve.SCR[i].visualComponent.SetActive(false);

                Singletone.NEW_DisablingEnablingEventsPoint(eve, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf);

                for (int j = 0; j < eve.SCR.Count; j++)
                    if (eve.SaveIndex == -1)
                    {
                        if (eve.SCR[j].param_int_save != -1)
                        {
                            eve.SCR[j].param_int_save.Set(0);
                        }
                        if (eve.SCR[j].type == CommandTypes.IfVisitSomeTowns)
                        {
                            for (int b = 0; b < eve.SCR[j].param_bool.Count; b++)
                                eve.SCR[j].param_bool[b] = false;
                        }
                    }

                if (eve.NewQwestInJournal == true)
                {
                    eve.NewQwestInJournal = false;
                    Singletone.CheckNewJournalMessage();
                }
                break;
            }
        }
    }

    #endregion
    #region HandlingMethods
    /// <summary>
    /// Runs a DO command and returns true when the cursor may advance. Returning false (no quest
    /// factory, undefined achievement, unknown type) makes the runner stop and try again next pass.
    /// </summary>
    public bool Do_it(NewEvent eve, int ex, CommandTypes itType)
    {
        bool result = false;

        switch (itType)
        {
            case CommandTypes.SetPriceInTown:                  // IfVisitTownSetPrice = 43
                // Writes the price into the referenced event's first Town command and sets its
                // price children the same way Refresh_small_icons does.
                for (int i = 0; i < eve.SCR[ex].param_event[0].SCR.Count; i++)
                    if (eve.SCR[ex].param_event[0].SCR[i].type == CommandTypes.Town)
                    {
                        eve.SCR[ex].param_event[0].SCR[i].param_int_save.Set(eve.SCR[ex].param_int[0]);
                        int priceCofigPort = eve.SCR[ex].param_int[0];
                        eve.SCR[ex].param_event[0].SCR[i].visualComponent.transform.GetChild(5).gameObject.SetActive(priceCofigPort > 100);
                        eve.SCR[ex].param_event[0].SCR[i].visualComponent.transform.GetChild(6).gameObject.SetActive(priceCofigPort < 100);
                        break;
                    }

                result = true;
                break;

            case CommandTypes.ChangeFactionReputation:       // ChangeFactionReputation = 40
                SavesManager.Fractions.ChangeFrac2Player(eve.SCR[ex].param_int[0], eve.SCR[ex].param_int[1]);
                result = true;
                break;

            case CommandTypes.CreateQuestPrefab:         // CreateQuestPrefab = 50
                // Instantiates the quest prefab named by param_str[0], binds it to this event and
                // launches it.
                ResourcesFactory loader = RecourcesFactoriesManager.GetTutorialQuestsFactory();

                if (loader != null)
                {
                    GameObject tutorialQuestOBJECT = GameObject.Instantiate(loader.GetAsset(eve.SCR[ex].param_str[0]));
                    tutorialQuestOBJECT.SetActive(true);
                    tutorialQuestOBJECT.GetComponent<AbstractQuest>().SetEvent(eve);
                    tutorialQuestOBJECT.GetComponent<AbstractQuest>().Launch();
                    result = true;
                }
                break;

            case (CommandTypes.GhostPlayerFightInitPrefab):
                GhostPlayerFightInitPrefab(eve);
                result = true;
                break;

            case (CommandTypes.GhostPlayerFightDeletePrefab):
                // Leaving the loop right after RemoveAt matters, because continuing a foreach over
                // a modified List throws. The controller's persistent <ID>.ghost file is deleted
                // too.
                foreach (var controller in ghostControllers)
                {
                    if (controller.Eve.ID == eve.ID)
                    {
                        Destroy(controller.gameObject);

                        ghostControllers.RemoveAt(ghostControllers.IndexOf(controller));
                        Log.OutDebug("GhostShipEventController delete self");

                        string eventFilePath = SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost");
                        if (File.Exists(eventFilePath))
                        {
                            File.Delete(eventFilePath);
                        }
                        break;
                    }
                }

                result = true;
                break;

            case CommandTypes.EnableEvent:                   // EnableEvent = 4
            case CommandTypes.EnableEventRandom:            // EnableEventRandom = 5                    

                // For the random form, param_str[0] is a semicolon list; "A;B;C" draws index 0–2.
                // An unknown ID enables nothing, but the command still completes.
                string id;
                if(itType == CommandTypes.EnableEventRandom)
                {
                    var options = eve.SCR[ex].param_str[0].Split(';');
                    id = options[UnityEngine.Random.Range(0, options.Length)];
                    Log.OutDebug("EnableEventRandom: " + id);
                }
                else
                {
                    id = eve.SCR[ex].param_str[0];
                }


                foreach (NewEvent set in Singletone.NewEventsList)
                    if (set.ID == id)
                    {
                        set.ENABLE.Set(1);
                        set.EXE.Set(0);
                        set.debug_EXE = 0;


                        // Block days default to 0 and take param_int[0] when the command has one.
                        set.DaysTo_Block.Set(0);
                        if (eve.SCR[ex].param_int.Count > 0)
                        {
                            set.DaysTo_Block.Set(eve.SCR[ex].param_int[0]);
                        }

                        for (int i = 0; i < set.SCR.Count; i++)
                            if (set.SCR[i].visualComponent != null)
                                set.SCR[i].visualComponent.SetActive(false);

                        NEW_DisablingEnablingEventsPoint(set, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf);

                        for (int j = 0; j < set.SCR.Count; j++)
                            if (set.SaveIndex == -1)
                            {
                                if (set.SCR[j].param_int_save != -1)
                                {
                                    set.SCR[j].param_int_save.Set(0);
                                }
                                if (set.SCR[j].type == CommandTypes.IfVisitSomeTowns)
                                {
                                    for (int b = 0; b < set.SCR[j].param_bool.Count; b++)
                                        set.SCR[j].param_bool[b] = false;
                                }
                            }

                        if (set.NewQwestInJournal == true)
                        {
                            set.NewQwestInJournal = false;
                            CheckNewJournalMessage();
                        }
                        break;
                    }

                result = true;

                break;

            case CommandTypes.DisableEvent:                   // DisableEvent = 6
                // Disables the named event, resets its markers and counters, and sets its unblock
                // days from param_int[0] when present.
                foreach (NewEvent ev in Singletone.NewEventsList)
                    if (ev.ID == eve.SCR[ex].param_str[0])
                    {
                        ev.ENABLE.Set(0);
                        ResetEventParams(ev);
                        if (eve.SCR[ex].param_int.Count > 0)
                        {
                            ev.DaysTo_Unblock.Set(eve.SCR[ex].param_int[0]);
                        }
                        break;
                    }

                result = true;
                break;

            case CommandTypes.LoadMap:                   // LoadMap = 7

                int passLmapIndex = eve.SCR[ex].param_int[0];
                // The map switch runs after the black screen, or after the map is shown when it is
                // hidden. The command returns true at once, so the cursor advances before the load
                // runs. The delegate clears the open world, saves, loads, saves again, restores
                // the map UI and title, and runs the runner on the new map.
                H_Core.H_delegate passLmap_AfterBlack_delegate = delegate
                {
                    NewGlobalMap.ClearMapTrack();
                    NewGlobalMap.singletone.ClearOpenWorld();

                    H_Core.GLOBAL_SAVE(false, false, true, false);
                    MapLoader.singletone.LOAD_MAP(passLmapIndex);

                    H_Core.GLOBAL_SAVE(true, true, true, true);
                    NEW_UI_aditional.singletne.UI_map.SetActive(true);
                    NEW_UI_aditional.singletne.UI_journBtn.SetActive(true);
                    NEW_UI_aditional.singletne.UI_base_down.SetActive(true);
                    NEW_UI_aditional.singletne.UI_base_MENU_HELP.SetActive(true);
                    NEW_UI_aditional.singletne.Map_title_text.text = H_Localization.GetTextLang("mapname_" + passLmapIndex, string.Empty);
                    NEW_UI_aditional.singletne.Map_title.SetActive(true);
                    NEW_UI_aditional.singletne.Map_title_text.color = new Color32(231, 222, 156, 255);
                    NEW_UI_aditional.singletne.Map_title_bg.color = new Color32(0, 17, 24, 230);

                    NEW_DisablingEnablingEventsPoint();

                    NewGlobalMap.singletone.SaveRespawnParameters();

                };

                if (NewGlobalMap.MapShowed)
                    H_blackScreen.CallBlackScreen(passLmap_AfterBlack_delegate);
                else
                    NewGlobalMap.singletone.ShowMap(true, passLmap_AfterBlack_delegate, true);
                result = true;

                break;

            case CommandTypes.MakeNoteInJournal:     // MakeNoteInJournal = 8
                // Only on the first note: reports the quest start and, for legends, the nearest
                // earlier ShowWindow text as step "00_<text>". It then lights the new-task
                // buttons.
                if (eve.NewQwestInJournal == false)
                {
                    Analytics.singletone.EventQuestStarted(eve);
                    if (eve.IS_LEGEND == true)
                    {
                        for (int i = ex; i >= 0; i--)
                        {
                            var cmd = eve.SCR[i];
                            if (cmd.type == CommandTypes.ShowWindow)
                            {
                                var Step = "00";
                                Analytics.singletone.EventQuestStepComplete(eve.ID, Step + "_" + cmd.param_str[0]);
                                break;
                            }
                        }
                        
                    }
                    Singletone.NewTask_journ_btn.SetActive(true);
                    Singletone.NewTask_main_btn.SetActive(true);
                    eve.NewQwestInJournal = true;
                }
                result = true;
                break;

            case CommandTypes.RemoveAnyNoteFromJournal:                   // RemoveAnyNoteFromJournal = 9
                if (eve.NewQwestInJournal == true)
                {
                    eve.NewQwestInJournal = false;
                    CheckNewJournalMessage();
                }
                result = true;
                break;

            case CommandTypes.GoToBeginning:             // GoToBeginning = 10
                // Restart: hides markers, zeroes counters except those of Town commands, clears
                // visit and journal flags and sets the cursor to -1. The runner's +1 after this
                // command then brings it to 0.
                for (int i = 0; i < eve.SCR.Count; i++)
                    if (eve.SCR[i].visualComponent != null)
                        eve.SCR[i].visualComponent.SetActive(false);

                for (int j = 0; j < eve.SCR.Count; j++)
                {
                    if (eve.SCR[j].type != CommandTypes.Town && eve.SCR[j].param_int_save != -1)
                    {
                        eve.SCR[j].param_int_save.Set(0);
                    }
                    if (eve.SCR[j].type == CommandTypes.IfVisitSomeTowns)
                    {
                        for (int b = 0; b < eve.SCR[j].param_bool.Count; b++)
                            eve.SCR[j].param_bool[b] = false;
                    }
                }

                if (eve.NewQwestInJournal == true)
                {
                    eve.NewQwestInJournal = false;
                    CheckNewJournalMessage();
                }

                eve.EXE.Set(-1);
                eve.debug_EXE = -1;
                result = true;
                break;

            case CommandTypes.ChangeItemAmount:                   // ChangeItemAmount = 12
                // Skipped while WillReciveGlobal is set, though the command still completes.
                if (!M_Event_ResultWin.WillReciveGlobal)
                {
                    int currentEvent = 0;
                    // currentEvent is this command's position in the run of ChangeItemAmount
                    // commands before it. With the run at 4, 5 and 6 and ex 6, it is 6 - 3 - 1 =
                    // 2. When the run reaches index 0, it stays 0.
                    for(int i = ex - 1; i >= 0; --i)
                    {
                        if(eve.SCR[i].type != CommandTypes.ChangeItemAmount)
                        {
                            currentEvent = ex - i - 1;
                            break;
                        }
                    }
                    // When the reward window requires a choice, only the command matching the
                    // selected trophy applies.
                    if (!M_Event_ResultWin.RequireChoose || currentEvent == M_Event_ResultWin.singletone.SelectedTrophy)
                    {
                        int MarkIndx = eve.SCR[ex].param_int[0];
                        int MarkValue = eve.SCR[ex].param_int[1];

                        // -200 uses the window's amount as piastres, -2 uses param_int[1] as
                        // piastres, -201 and below take both item and amount from the window, 0
                        // and above index the item list, and the remaining negative values do
                        // nothing.
                        if (MarkIndx == -200)
                        {
                            int delta = M_Event_ResultWin.singletone.GetTovarCountByIndex(currentEvent);
                            SavesManager.Profile.ChangePiastres(delta);
                            if (delta > 0)
                            {
                                Analytics.singletone.EventPiastrIn("QuestScript", delta.ToString());
                            }
                            else
                            {
                                Analytics.singletone.EventPiastrOut("QuestScript", (-delta).ToString());
                            }
                        }
                        else if (MarkIndx == -2)
                        {
                            SavesManager.Profile.ChangePiastres(MarkValue);
                            if (MarkValue > 0)
                            {
                                Analytics.singletone.EventPiastrIn("QuestScript", MarkValue.ToString());
                            }
                            else
                            {
                                Analytics.singletone.EventPiastrOut("QuestScript", (-MarkValue).ToString());
                            }
                        }
                        else // TOVARS!!!
                        {
                            Tovar cur_tovar = null;

                            if (MarkIndx <= -201)
                            {
                                cur_tovar = M_Event_ResultWin.singletone.GetTovarByIndex(currentEvent);
                                MarkValue = M_Event_ResultWin.singletone.GetTovarCountByIndex(currentEvent);
                            }
                            else if (MarkIndx >= 0)
                            {
                                cur_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[MarkIndx];
                            }

                            if (cur_tovar != null)
                            {
                                if (MarkValue > 0)
                                {
                                    bool cond000 = false;

                                    SavesManager.Profile.AddTovarUNIVERSAL(cur_tovar._SysIndex, MarkValue, 0, cond000);
                                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(cur_tovar), 5.0f, false, "+" + MarkValue.ToString() + " ", (cur_tovar._Type == AWE_global.SlotType.Flag || cur_tovar._Type == AWE_global.SlotType.Fraction), false, true);
                                }
                                else
                                {
                                    SavesManager.Profile.DecTowarUNIVERSAL(cur_tovar._SysIndex, -MarkValue);
                                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(cur_tovar), 5.0f, false, MarkValue.ToString() + " ", (cur_tovar._Type == AWE_global.SlotType.Flag || cur_tovar._Type == AWE_global.SlotType.Fraction), true, false);
                                }
                            }
                        }
                    }
                }

                result = true;
                break;
            case CommandTypes.ChangeItemAmountForWarehouse:
                // Adds or removes param_int[1] of item param_int[0] in the storage of the
                // referenced event; skipped while a reward choice is pending.
                if (!M_Event_ResultWin.RequireChoose)
                {
                    var linkMarkIndx = eve.SCR[ex].param_int[0];
                    var linkMarkValue = eve.SCR[ex].param_int[1];

                    int towarID = eve.SCR[ex].param_event[0].SaveIndex;

                    if (linkMarkValue>0)
                    {
                        SavesManager.Profile.AddTovarUNIVERSAL(linkMarkIndx, linkMarkValue, towarID);
                    }
                    else
                    {
                        SavesManager.Profile.DecTowarUNIVERSAL(linkMarkIndx, -linkMarkValue, towarID);
                    }
                }

                result = true;
                break;

            case CommandTypes.EndQuest:
                // Puts the named event's cursor on its last command; it finishes when the runner
                // next processes that command.
                foreach (NewEvent evecomplete in Singletone.NewEventsList)
                    if (evecomplete.ID == eve.SCR[ex].param_str[0])
                    {
                        evecomplete.EXE = evecomplete.SCR.Count - 1;
                        evecomplete.debug_EXE = evecomplete.SCR.Count - 1;
                        break;
                    }
                result = true;
                break;

            case CommandTypes.RemoveSailsmans:                // RemoveSailsmans = 52
                #region Removing Sailsmans
                int countForPiasts = eve.SCR[ex].param_int[0];
                int countForSoldiers = eve.SCR[ex].param_int[1];

                // -1 removes every TA, TP and TC crew of ranks 1–5. Otherwise random ranks are
                // drawn and removed until the count is used up or no such crew is left.
                if (countForPiasts == -1)   //-1 is ALL
                {
                    for (int i = 0; i < 5; i++)
                    {
                        RemoveAllSailsmans("TA_" + (i + 1).ToString());
                        RemoveAllSailsmans("TP_" + (i + 1).ToString());
                        RemoveAllSailsmans("TC_" + (i + 1).ToString());
                    }
                }
                else
                {
                    while (countForPiasts > 0 && Enumerable.Range(1, 5).Any(r => SavesManager.Profile.GetTowarCountUNIVERSAL("TA_" + r) + SavesManager.Profile.GetTowarCountUNIVERSAL("TP_" + r) + SavesManager.Profile.GetTowarCountUNIVERSAL("TC_" + r) > 0))
                    {
                        int piastRank = UnityEngine.Random.Range(0, 5);
                        RemoveSomeSailsmans("TA_" + (piastRank + 1).ToString(), ref countForPiasts);
                        RemoveSomeSailsmans("TP_" + (piastRank + 1).ToString(), ref countForPiasts);
                        RemoveSomeSailsmans("TC_" + (piastRank + 1).ToString(), ref countForPiasts);
                    }
                }

                // The same rule for the TW ranks, using the second count.
                if (countForSoldiers == -1)   //-1 is ALL
                {
                    for (int i = 0; i < 5; i++)
                    {
                        RemoveAllSailsmans("TW_" + (i + 1).ToString());
                    }
                }
                else
                {
                    while (countForSoldiers > 0 && Enumerable.Range(1, 5).Any(r => SavesManager.Profile.GetTowarCountUNIVERSAL("TW_" + r) > 0))
                    {
                        int soldiersRank = UnityEngine.Random.Range(0, 5);
                        RemoveSomeSailsmans("TW_" + (soldiersRank + 1).ToString(), ref countForSoldiers);
                    }
                }
                #endregion

                result = true;
                break;

            case CommandTypes.GetAchievement:             // GetAchievement = 54 
                // An undefined achievement logs an error and returns false, so the runner stops at
                // this command on every pass.
                if (!Enum.IsDefined(typeof(Achievement), eve.SCR[ex].param_int[0]))
                {
                    Debug.LogError("Achievement not defined: " + eve.SCR[ex].param_int[0]);
                    break;
                }
                Achievement type = eve.SCR[ex].param_int[0].ToEnum<Achievement>();
                int value = eve.SCR[ex].param_int[1];

                SavesManager.Profile.achievements.UpdateAchievement(type, value);

                result = true;
                break;

            case CommandTypes.ChangeMoral:
                // Morale is capped at 100 when raised; a decrease is applied without a lower
                // limit.
                if (NewControlling.singletone.CurrentMorale + eve.SCR[ex].param_int[0] >= 100)
                    NewControlling.singletone.CurrentMorale = 100;
                else
                    NewControlling.singletone.CurrentMorale += eve.SCR[ex].param_int[0];           
                NewControlling.singletone.ChangeMorale();
                result = true;
                break;

        }
        return result;
    }

    /// <summary>
    /// Creates a ghost controller from the UI prefab, binds the event and registers it in the
    /// shared list.
    /// </summary>
    private static void GhostPlayerFightInitPrefab(NewEvent eve)
    {
        Log.OutDebug("GhostPlayerFight Prefab Init");
        GhostShipsEventController controller = GameObject.Instantiate(NEW_UI_aditional.singletne.GhostShipsControllerPrefab).GetComponent<GhostShipsEventController>();
        controller.Eve = eve;
        Events.Singletone.ghostControllers.Add(controller);
    }

    /// <summary>
    /// Removes min(count, held) of the named crew and subtracts that from count. For example, count
    /// 7 with 3 held removes 3 and leaves count at 4.
    /// </summary>
    private void RemoveSomeSailsmans(string name, ref int count)
    {
        Tovar towarSailsman = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == name);
        int count2 = Mathf.Min(count, SavesManager.Profile.GetTowarCountUNIVERSAL(towarSailsman._SysIndex));
        count -= count2;
        if (count2 != 0)
        {
            SavesManager.Profile.AddTovarUNIVERSAL(towarSailsman._SysIndex, -count2, 0);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(towarSailsman), 5.0f, false, "-" + count2.ToString() + " ", (towarSailsman._Type == AWE_global.SlotType.Flag || towarSailsman._Type == AWE_global.SlotType.Fraction), true, false);
        }
    }
    /// <summary>
    /// Removes the whole held amount of the named crew and shows the change.
    /// </summary>
    private void RemoveAllSailsmans(string name)
    {
        Tovar towarSailsman = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == name);
        int tovarCount = SavesManager.Profile.GetTowarCountUNIVERSAL(towarSailsman._SysIndex);
        if (tovarCount != 0)
        {
            SavesManager.Profile.AddTovarUNIVERSAL(towarSailsman._SysIndex, -tovarCount, 0);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(towarSailsman), 5.0f, false, "-" + tovarCount.ToString() + " ", (towarSailsman._Type == AWE_global.SlotType.Flag || towarSailsman._Type == AWE_global.SlotType.Fraction), true, false);
        }
    }

    /// <summary>
    /// True when the first CreateQuestPrefab command of an event named t_quest_10 has a saved
    /// counter above -1. An event with that name but no such command is skipped, and no match gives
    /// false.
    /// </summary>
    bool IsTutorialQuest10Completed()
    {
        foreach(NewEvent quest in NewEventsList)
        {
            if(quest.NAME == "t_quest_10")
            {
                CMD scr = null;
                for(int j = 0; j < quest.SCR.Count; ++j)
                {
                    if(quest.SCR[j].type == CommandTypes.CreateQuestPrefab)
                    {
                        scr = quest.SCR[j];
                        break;
                    }
                }
                if(scr!=null)
                {
                    if(scr.param_int_save.Get() > -1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        return false;
    }

    #endregion

    public bool[] init_as_quest;
    public bool[] init_as_questChangeTeam;
    public int[] init_frac;
    public float[] init_angle;
    public Vector2[] init_coord;
    public int[] init_initial_frac;

    public bool[] init_boarding_reward_repair;
    public bool[] init_boarding_reward_recruitment;

    /// <summary>
    /// Must run before any other component uses Singletone or FightBar_event.
    /// </summary>
    void Awake()
    {
        Singletone = this;
        FightBar_event = new NewEvent[3];
    }

    /// <summary>
    /// Returns -1 for unknown IDs.
    /// </summary>
    public int GetEventIndex(string id)
    {
        if (eventIndexes.ContainsKey(id))
        {
            return eventIndexes[id];
        }
        return -1;
    }

    /// <summary>
    /// Switches both indicators off, then back on if any enabled event still has an unread journal
    /// note.
    /// </summary>
    public void CheckNewJournalMessage()    // Checking New messages in journal
    {
        Singletone.NewTask_journ_btn.SetActive(false);
        Singletone.NewTask_main_btn.SetActive(false);

        foreach (NewEvent next in NewEventsList)      // Check Events in Queue 
        {
            if (next.ENABLE.Get() == 1 && next.NewQwestInJournal == true)
            {
                Singletone.NewTask_journ_btn.SetActive(true);
                Singletone.NewTask_main_btn.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Events are loaded before the journal check, which reads NewEventsList.
    /// </summary>
    void Start()
    {
        ResetEvents();
        CheckNewJournalMessage();
        WeatherController.SetWeather(false);
    }

    
    /// <summary>
    /// With the map open it animates the fight bars. With the map hidden it runs the battle tasks
    /// and, in main gameplay, the sky, the escape tracking, slow motion and the pickup button.
    /// </summary>
    void Update()
    {
        if (NewGlobalMap.MapShowed)
        {
            // Opening the map ends a running multi-phase battle.
            if(mtsfStarted)
            {
                mtsfCheckForComlite();
            }

            if (FightBAR_cnt != 0)
            {
                H_math.Fade(ref FightBAR_shadowAlpha, 0.7f, 0.5f);
                FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
                if (FightBAR_shadow.gameObject.activeSelf == false)
                    FightBAR_shadow.gameObject.SetActive(true);
            }

            for (int a = 0; a < 3; ++a)
                if (FightBAR[a].activeSelf == true)
                {
                    // All three fill layers flow toward 0.14 + skipValue * 0.7.
                    float controllerBar = FightBAR_skip2[a].fillAmount;


                    H_math.Flow(ref controllerBar, 0.14f + FightBAR_skipValue[a] * 0.7f, 3);
                    FightBAR_skip1[a].fillAmount = controllerBar;
                    FightBAR_skip2[a].fillAmount = controllerBar;
                    FightBAR_skip3[a].fillAmount = controllerBar;

                    bool Changed = false;
                    if (FightBAR_appearCURR[a] != FightBAR_appearTARG[a])
                    {
                        Changed = true;
                        H_math.Fade(ref FightBAR_appearCURR[a], FightBAR_appearTARG[a], 4.0f);
                        H_math.Flow(ref FightBAR_appearCURR[a], FightBAR_appearTARG[a], 1);

                        // When a hidden bar drops below -143 it is deactivated and the rest
                        // re-centre. Bars on the left move 103 right and bars on the right 103
                        // left; other slots move toward whichever side had bars. For example, bars
                        // at -206, 0 and 206 losing the right one end at -103 and 103.
                        if (FightBAR_appearTARG[a] < 0.0f && FightBAR_appearCURR[a] < -143)
                        {
                            FightBAR_cnt--;
                            if (FightBAR_cnt < 0)
                                FightBAR_cnt = 0;
                            FightBAR[a].SetActive(false);

                            bool IfLeftPanel = false;
                            bool IfRightPanel = false;
                            for (int c = 0; c < 3; c++)
                                if (FightBAR[c].activeSelf == true && FightBAR_slide_TARG[c] <= -50.0f)
                                {
                                    IfLeftPanel = true;
                                    break;
                                }
                            for (int c = 0; c < 3; c++)
                                if (FightBAR[c].activeSelf == true && FightBAR_slide_TARG[c] >= 50.0f)
                                {
                                    IfRightPanel = true;
                                    break;
                                }

                            for (int c = 0; c < 3; c++)
                                if (FightBAR[c].activeSelf == true && FightBAR_slide_TARG[c] <= -50.0f)
                                {
                                    FightBAR_slide_TARG[c] += 103.0f;
                                }
                                else if (FightBAR[c].activeSelf == true && FightBAR_slide_TARG[c] >= 50.0f)
                                {
                                    FightBAR_slide_TARG[c] += -103.0f;
                                }
                                else if (IfLeftPanel == true)
                                    FightBAR_slide_TARG[c] += 103.0f;
                                else if (IfRightPanel == true)
                                    FightBAR_slide_TARG[c] -= 103.0f;
                        }
                    }

                    if (FightBAR_slide_CURR[a] != FightBAR_slide_TARG[a])
                    {
                        Changed = true;
                        H_math.Fade(ref FightBAR_slide_CURR[a], FightBAR_slide_TARG[a], 4.0f);
                        H_math.Flow(ref FightBAR_slide_CURR[a], FightBAR_slide_TARG[a], 1);
                    }

                    if (Changed == true)
                        FightBAR_rect[a].anchoredPosition = new Vector2(FightBAR_slide_CURR[a], FightBAR_appearCURR[a]);
                }
        }
        else
        {
            // The fight lock counts down only outside the fight UI and the boarding result.
            if (NEW_UI_aditional.singletne.UI_fight.activeSelf == false && NewControlling.singletone.BoardingResult.activeSelf == false)
                H_math.Fade(ref LockFightInOpenWorld, 0.0f, 1.0f);

            if(mtsfStarted)
            {
                mtsfChecker();
            }
        }

        // The shadow fades out when no bars are open, the map is hidden, or every bar is below 40
        // (sliding out).
        if ((FightBAR_cnt == 0 || !NewGlobalMap.MapShowed || (FightBAR_appearCURR[0] < 40.0f && FightBAR_appearCURR[1] < 40.0f && FightBAR_appearCURR[2] < 40.0f)) && FightBAR_shadow.gameObject.activeSelf == true)
        {
            H_math.Fade(ref FightBAR_shadowAlpha, 0.0f, 0.6f);
            FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
            if (FightBAR_shadowAlpha == 0.0f)
                FightBAR_shadow.gameObject.SetActive(false);
        }


        if (!NewGlobalMap.MapShowed && H_Core.Main_Gameplay)
        {
            WeatherController.Singleton.skyBoxTransform.Rotate(0, 0, -Time.deltaTime * 0.5f);
            WeatherController.Singleton.skyBoxTransform.GetChild(0).Rotate(0, Time.deltaTime * 0.5f, 0);
            WeatherController.Singleton.starsTransform.Rotate(0, 0, Time.deltaTime * 0.5f);
            // On defeat the escape tracking stops, and an event whose ID contains Grim is answered
            // forward and continued.
            if ( T_Core.MyShip.DEFEATED == true)
            {
                RequestEscape = 0;
                if (FightBarEventCurrent != null && FightBarEventCurrent.ID.Contains("Grim"))
                {
                    FightBarEventCurrent.Answer_FORVARD = true;
                    NEW_DisablingEnablingEventsPoint(FightBarEventCurrent, true);
                    FightBarEventCurrent = null;
                }
            }

            Freq_halfsec += Time.deltaTime;

            if (Freq_halfsec > 0.5)
            {
                Freq_halfsec = 0.0f;
            }

            // Aggression target search, about twice a second, skipped while the map target is
            // shown.
            if (Freq_halfsec == 0.0f && !NewGlobalMap.MapTargetShowed)
            {
                T_Core.MyShip.FindNearesShip(true, Ship.searchRadius);      // make 2 times per sec
                NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                // 1 → 2 when an enemy first comes in range; 2 with no enemy in range means the
                // fight has ended.
                if (RequestEscape == 1 && NewControlling.EnemyInAGR != null) // detect target  ES
                { 
                    RequestEscape = 2; 
                } 
                else if (RequestEscape == 2 && NewControlling.EnemyInAGR == null) //  target lost   ES
                {
                    // If the player is not defeated and any AI ship of side 100+ is still
                    // undefeated and not surrendered, the fight counts as an escape.
                    bool IsEscapedReward = false;
                    if (T_Core.MyShip.DEFEATED == false)    // if player ship is not defected
                        for (int i = 0, l = Ship.ShipsArray.Length; i < l; ++i)
                        {
                            Ship NextShip = Ship.ShipsArray[i];
                            if (NextShip.is_Me == false && NextShip.IsTower == false && NextShip.is_AI == true && NextShip.FracIndex >= 100 && NextShip.DEFEATED == false && NextShip.ESC_SURREND == false) // if found unDEFEATED ship
                            {
                                SavesManager.Statictics.timesEscaped++;
                                IsEscapedReward = true;
                                Debug.Log("------------++++ ESCAPE");
                                break;
                            }
                        }

                    if (FightBarEventCurrent != null)
                    {
                        // Applies when there is no colossus attack, or when the fight is a ghost
                        // fight. A ghost win outside town takes the ship and gives the reward, and
                        // a ghost escape only reports it. Other events are answered forward and
                        // continued. An escaped Experimental_Weapon event only gets an unfocused
                        // pass.
                        if(ColossusAttack.AttackCount == 0 || FightBarEventCurrent.SCR[FightBarEventCurrent.EXE].type == CommandTypes.GhostPlayerFight)
                        {
                            if (!(FightBarEventCurrent.ID.Contains("Experimental_Weapon") && IsEscapedReward))
                            {
                                if (FightBarEventCurrent.SCR[FightBarEventCurrent.EXE].type == CommandTypes.GhostPlayerFight)
                                {
                                    if (!IsEscapedReward)
                                    {
                                        if (!Events.InTown)
                                        {
                                            SavesManager.Profile.analitics.battlesWithGhost++;

                                            Analytics.singletone.EventBattleWithGhost(GetCurrentGhostShipID(), "win");
                                            ProcessGhostShips();
                                        }
                                    }
                                    else
                                    {
                                        SavesManager.Profile.analitics.battlesWithGhost++;
                                        Analytics.singletone.EventBattleWithGhost(GetCurrentGhostShipID(), "escape");
                                    }
                                }
                                else
                                {
                                    FightBarEventCurrent.Answer_FORVARD = true;
                                    Events.Singletone.NEW_DisablingEnablingEventsPoint(FightBarEventCurrent, true);
                                    FightBarEventCurrent = null;
                                }
                            }
                            else
                            {
                                Events.Singletone.NEW_DisablingEnablingEventsPoint();
                            }
                        }
                    }

                    if (FightBarEventCurrent != null && NewControlling.EnemyInAGR == null && NewControlling.EnemyInVISION == null)
                    {
                        FightBarEventCurrent = null;
                    }

                    Journal.singletone.Recalc_Reputation();
                    RequestEscape = 0;
                }

                // Slow motion above 1 is reset to 1 when zoomed in, when an enemy is in range,
                // during a colossus attack or in town.
                if (!(!NewControlling.zoom && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount == 0 && !InTown))
                    if (H_Core.UserSlowMo > 1)
                        H_Core.SetSlowMo(1);
            }

            NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(NewControlling.AnyLootAround && !NewControlling.zoom && NewControlling.EnemyInAGR == null && !Explore.ExploreMode && !Explore.AbordageMode && !NEW_UI_aditional.singletne.hidePickUp);

        }
    }

    /// <summary>
    /// Returns the player ID of the ghost currently fought, or null when no controller matches;
    /// FightBarEventCurrent must be set.
    /// </summary>
    public string GetCurrentGhostShipID()
    {
        foreach (var controller in ghostControllers)
        {
            if (controller.Eve.ID == FightBarEventCurrent.ID)
            {
                return controller.ShipConfigs[controller.currentFightIndex].playerID;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the defeated ghost and shows the reward window. The reward is given only from the
    /// window's callback.
    /// </summary>
    private void ProcessGhostShips()
    {
        foreach (GhostShipsEventController controller in ghostControllers)
        {
            if (controller.Eve.ID == FightBarEventCurrent.ID)
            {
                controller.deleteShip(controller.currentFightIndex);

                Loot loot = T_Core.MySelf.TowarLootLoad.LootList.Find(l => l.ID == "GhostShip");
                int[] rewardCount = null;
                if (loot != null)
                {
                    rewardCount = new int[loot.TowarIndex.Length];
                    for (int i = 0; i < rewardCount.Length; i++)
                    {
                        // -1 entries of the shared loot are rewritten to -2, so the change stays
                        // in the loot list. -2 rolls coins from the remote range, and other
                        // entries roll from their min and max (max exclusive).
                        if (loot.TowarIndex[i] == -1)
                            loot.TowarIndex[i] = -2;
                        if (loot.TowarIndex[i] == -2)
                        {
                            rewardCount[i] = UnityEngine.Random.Range(UnityRemoteSettings.ghostShipsCoinRewardMin, UnityRemoteSettings.ghostShipsCoinRewardMax);
                        }
                        else
                        {
                            rewardCount[i] = UnityEngine.Random.Range(loot.TowarMin[i], loot.TowarMax[i]);
                        }
                    }
                    M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("GhostsShips_info2", null, null, "", controller.Eve.NAME, delegate
                    {
                        GiveGhostShipsReward(loot.TowarIndex, rewardCount);
                        return;
                    }, loot.TowarIndex, rewardCount);
                }
                controller.currentFightIndex = -1;
                // When the last ghost is gone the event is answered forward and the generation
                // time is stored, which restarts the GhostPlayerFightWaitHours interval.
                if (controller.Ships.Count == 0)
                {
                    Log.OutDebug("Ghost Player Attack cmd complete!");
                    FightBarEventCurrent.Answer_FORVARD = true;
                    Events.Singletone.NEW_DisablingEnablingEventsPoint(FightBarEventCurrent, true);
                    SavesManager.Profile.lastTimeGhostShipsGenerate = UTCTime.CurrentUTCTime();
                }
                FightBarEventCurrent = null;
                return;
            }
        }
    }

    /// <summary>
    /// -2 entries pay piastres and others add the item at that list index, with a notification.
    /// </summary>
    private void GiveGhostShipsReward(int[] towarIndex, int[] rewardCount)
    {
        for (int i = 0; i < towarIndex.Length; ++i)
        {
            if (towarIndex[i] == -2)
            {
                SavesManager.Profile.ChangePiastres(rewardCount[i]);
            }
            else
            {
                Tovar cur_tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[towarIndex[i]];
                SavesManager.Profile.AddTovarUNIVERSAL(cur_tovar._SysIndex, rewardCount[i], 0);
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(cur_tovar), 5.0f, false, "+" + rewardCount[i].ToString() + " ", (cur_tovar._Type == AWE_global.SlotType.Flag || cur_tovar._Type == AWE_global.SlotType.Fraction), false, true);
            }
        }
    }

    /// <summary>
    /// Hides the marker at the cursor of every enabled event whose cursor is in range.
    /// </summary>
    public void HideCurrentExeVisual()
    {
        for (int j = 0; j < NewEventsList.Count; j++)
            if (NewEventsList[j].ENABLE.Get() == 1)
            {
                int exe = NewEventsList[j].EXE.Get();

                if (exe < NewEventsList[j].SCR.Count && NewEventsList[j].SCR[exe].visualComponent)
                    NewEventsList[j].SCR[exe].visualComponent.SetActive(false);
            }
    }

    void OnApplicationQuit()
    {
        Resources.UnloadAsset(eventsScrObj);
    }

    /// <summary>
    /// Unloads any previous asset, loads the event list again, rebuilds the ID index in list order
    /// and lets New_Event_Loader process the events.
    /// </summary>
    public void ResetEvents()
    {
        if (eventsScrObj != null)
        {
            Resources.UnloadAsset(eventsScrObj);
        }
        eventsScrObj = Resources.Load<EventsScriptableObject>("StarterSave/EventsScriptableObject");

        int index = 0;
        eventIndexes.Clear();
        foreach(NewEvent next in NewEventsList)
        {
            eventIndexes.Add(next.ID, index);
            ++index;
        }
        New_Event_Loader.Singleton.ProcessEvents();
    }

    //FActions
    public Sprite[] EventsIcons;

    /// <summary>
    /// Strips up to two 100 offsets (204 → 104 → 4). A single side gets the allied colours only
    /// when it is the player's faction, reputation is at least -250 and the event is neither a
    /// quest nor a legend; two sides always get enemy colours.
    /// </summary>
    private void SetFightBarColor(int _frac1,int _frac2, int index)
    {
        int frac1 = _frac1;
        if (frac1 >= 100)
        {
            frac1 -= 100;
        }
        if (frac1 >= 100)
        {
            frac1 -= 100;
        }
        if (_frac2 == -1)
        {
            if (frac1 != T_Core.MyShip.FracIndex || SavesManager.Fractions.fractionToPlayer[frac1] < -250)
            {
                FightBAR_skip1[index].color = skipEnem1;
                FightBAR_skip2[index].color = skipEnem3;
                FightBAR_skip3[index].color = skipEnem2;
            }
            else
            {
                if (FightBar_event[index].HAVE_QWEST == true || FightBar_event[index].IS_LEGEND == true)                                                                      
                {
                    FightBAR_skip1[index].color = skipEnem1;
                    FightBAR_skip2[index].color = skipEnem3;
                    FightBAR_skip3[index].color = skipEnem2;
                }
                else
                {
                    FightBAR_skip1[index].color = skipAllay1;
                    FightBAR_skip2[index].color = skipAllay3;
                    FightBAR_skip3[index].color = skipAllay2;
                }
            }
        }
        else
        {
            FightBAR_skip1[index].color = skipEnem1;
            FightBAR_skip2[index].color = skipEnem3;
            FightBAR_skip3[index].color = skipEnem2;
        }
    }

    /// <summary>
    /// Recalculates ship parameters, then rebuilds each active bar's side encoding as CheckWait
    /// does and recolours the bar.
    /// </summary>
    public void UpdateAllFightBarsColor()
    {
        ConfigPanel.CalculateShipParametrs(false, true);
        for (int i = 0; i < FightBAR.Length; i++)
        {
            if (FightBAR[i].activeSelf == true)
            {
                int frac1 = -1;
                int frac2 = -1;
                CMD SCr = FightBar_event[i].SCR[FightBarEXE[i]];

                frac1 = SCr.param_int[3] + 100;
                if (SCr.param_int[4] != -1)
                    frac2 = SCr.param_int[4] + 200;

                if (frac2 != -1)
                {
                    if (frac1 - 100 == T_Core.MyShip.FracIndex || frac1 - 200 == T_Core.MyShip.FracIndex)
                        frac1 = T_Core.MyShip.FracIndex;
                    if (frac2 - 100 == T_Core.MyShip.FracIndex || frac2 - 200 == T_Core.MyShip.FracIndex)
                        frac2 = T_Core.MyShip.FracIndex;
                }

                SetFightBarColor(frac1, frac2, i);
            }
        }
    }
}
