/*
 * Drives the quest board window for the town the player is in, plus the perk buttons shown beside
 * it. CallWindow toggles the window: when it is open, it closes it through the config panel. When
 * it is closed, it stores the town's faction in the fraction field and fills the header. It then
 * sets each quest slot's title and state by matching built string IDs against
 * Events.Singletone.NewEventsList. The player's own town and the academy (fraction -2) are laid
 * out by LoadSpecialTown instead. Run_QWEST later reads the stored fraction to rebuild the same ID
 * and start that event, and CALL_SPEC changes profile data according to an integer code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static ConfigPanel;
using static Events;

public class QWEST_window : MonoBehaviour
{

    public static QWEST_window singletone = null;

    /// <summary>
    /// Starts at -1 and is set from Events.InTownFortFraction each time CallWindow opens the
    /// window; -2 selects the academy layout. Run_QWEST and OnLanguageChanged read it to build
    /// quest IDs and to index fractionToPlayer and Status_Flags, so CallWindow has to run before
    /// either of them.
    /// </summary>
    int fraction = -1;


    int numOfQuestADShowed = 0;

    public GameObject MyWindow;

    public Text Frac_describe;
    public Text Frac_specialization;
    public Image FlagOnTop;
    public Text ReputatoionText;
    public Text ReputatoionPoints;
    public Slider ReputatoionBar;

    /// <summary>
    /// The three quest arrays run in parallel by slot index. Loops take their length from
    /// qwests_titles or qwests_buttons and index the others with the same i, so all three need the
    /// same number of slots.
    /// </summary>
    public Text[] qwests_titles;
    public Button[] qwests_buttons;
    public Text[] qwests_available;


    public RectTransform Fraction_spec_panel;
    /// <summary>
    /// Indexed directly by faction number from 0 to Fractions.count - 1, so the array needs at
    /// least that many entries; null entries are skipped.
    /// </summary>
    public GameObject[] Fraction_spec_button;
    public GameObject OrdenDLC;

    [SerializeField] private GameObject FRAC_reputation_FLAG;
    [SerializeField] private GameObject FRAC_reputation_Shadow;
    [SerializeField] private Sprite fraction_spec_button_mobile_img;

    [SerializeField] private HelpContentData HelpData;
    [SerializeField] private HelpContentData HelpDataSpecial;

    [SerializeField] private AdvertisingTimer adTimerPrefab;
    /// <summary>
    /// When true, LoadSpecialTown skips the check that locks an academy slot until the previous
    /// academy quest is available.
    /// </summary>
    [HideInInspector] public static bool cheatUnlockAcademyQuests = false;
    
    private static readonly Vector2 fracTextBigSize = new Vector2(1600, 270); // size for town quest labels
    /// <summary>
    /// Restored in OnDisable to undo the wide layout that LoadSpecialTown applies in the player's
    /// own town.
    /// </summary>
    private static readonly Vector2 fracTextSmallSize = new Vector2(700, 270);
    /// <summary>
    /// Captured by CallWindow before LoadSpecialTown may move the label to x = 0, and written back
    /// in OnDisable.
    /// </summary>
    private Vector3 fracSpecializationPos;

    /// <summary>
    /// Holds artefact power as a 0..1 fraction of __ArtefMagicMax; CallWindow sets it and perk 2
    /// fills it to 1.
    /// </summary>
    public Slider Artef_energy;
    public Text Bank_output;


    public void InitForFreeVersion()
    {
    }

    /// <summary>
    /// Number is the zero-based slot index, while event IDs use Number + 1. Map 3 takes priority
    /// over the player's own town, and the own town takes priority over the academy. The branch
    /// order therefore decides which ID family is searched.
    /// </summary>
    public void Run_QWEST(int Number)
    {
        // Example: fraction 3 and Number 0 give "Frac_3_1"; on map 3 this becomes "DLCFrac_3_1",
        // in the own town "DLC_Town_Quest_1", and for fraction -2 "t_quest_1".
        string searchID = "Frac_" + this.fraction.ToString() + "_" + (Number + 1).ToString();
        if (SavesManager.Profile.map.currentMapNumber == 3)
        {
            searchID = "DLC" + searchID;
        }
        else if (OurTownScript.Singleton.InOurTown()) // town quest?
        {
            searchID = "DLC_Town_Quest_" + (Number + 1).ToString();
        }
        else if (this.fraction == -2) // academy quest
        {
            searchID = "t_quest_" + (Number + 1).ToString();
        }
        bool state = false;
        Events events = Events.Singletone;

        // Only the first event with a matching ID is started; the loop stops at it.
        for (int i = 0; i < events.NewEventsList.Count; i++)
        {
            if (events.NewEventsList[i].ID == searchID)
            {
                // The window is hidden before the event runs. The NPC camera switch happens only
                // when a PirateAnimation instance exists.
                this.MyWindow.SetActive(false);
                if (PirateAnimation.singletone != null)
                {
                    PirateAnimation.singletone.gameObject.SetActive(true);
                    H_camera.ChangeCamera("CameraNPC");
                }
                // The event is enabled and its execution counters are reset to zero before
                // NEW_DisablingEnablingEventsPoint processes it. A quest taken earlier therefore
                // starts again from its first run.
                events.NewEventsList[i].ENABLE.Set(1);
                events.NewEventsList[i].EXE.Set(0);
                events.NewEventsList[i].debug_EXE = 0;
                // This static flag is raised before the event is processed and is not cleared in
                // this method.
                SaveLoadUtils.isDisabledSavePreviewQuest = true;
                events.NEW_DisablingEnablingEventsPoint(events.NewEventsList[i], false, true, "", "");
                state = true;
                break;
            }
        }
        // On success only this slot is updated, to a disabled button with the "Taken" label. The
        // rest of the window is not rebuilt, and the config panel recounts its available quests.
        if (state)
        {
            this.qwests_buttons[Number].interactable = false;
            this.qwests_available[Number].text = H_Localization.GetTextLang("Taken");
            ConfigPanel.Singleton.CountAvailableQwests();
            return;
        }
        // When no event matches, the window stays open and the message shows the exact ID that was
        // searched, which helps trace a naming mismatch.
        H_Message.ShowMessage("No such qwest in events list:\n" + searchID, "ok", null, null);
    }


    /// <summary>
    /// Acts on the perk code func. Code 0 repairs the ship and refills pirate ammo, code 1 trades
    /// veteran crew for a chance at an artefact, and code 2 fills artefact power. Code 3 promotes
    /// low-rank crew, 5 and 55 deposit and withdraw, 6 refills dominion ammo, 7 buys reputation and
    /// 8 heals wounded crew. Any other value changes nothing and only reaches the log line at the
    /// end.
    /// </summary>
    public void CALL_SPEC(int func)
    {
        SaveDataProfile profile = SavesManager.Profile;
        if (func == 0)
        {
            // Hull and sails are raised to 70% of their maximum but never lowered. Example: max
            // hull 500 and current 200 gives RoundToInt(350) = 350, while a current 400 is left as
            // it is.
            if (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() * 0.7f)
            {
                T_Core.MyShip.case_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.7f));
            }
            if (T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.7f)
            {
                T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.7f));
            }

            // The repaired values are written back into the profile arrays at CaseIndex - 1, so
            // CaseIndex is treated as 1-based and must be at least 1.
            profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
            // Ship parameters are recalculated before the repair progress bar is refreshed, so the
            // bar reads the updated values.
            CalculateShipParametrs(true, true);
            Services_Repair.singletone.ProgerssbarChanging();

            // The ammo count adds main storage to the storage under Town_Event.SaveIndex, and the
            // result is brought toward 200. Example: 150 + 20 held gives ammoToAdd 30 and a "+30"
            // notification.
            int freeAmmo = profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex);
            freeAmmo += profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, Events.Town_Event.SaveIndex);
            int ammoToAdd = 200 - freeAmmo;
            if (ammoToAdd != 0)
            {
                H_Notify.AddNotify(GetIconTovar(TowarListLoad.Free_ammo_pirates), 5f, false, "+" + ammoToAdd.ToString() + " ", false, false, true, -1, false);
                profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, ammoToAdd);
            }

            // Raised after the repair and the ammo top-up, so listeners see the updated state.
            InGameEventManager.SendEvent(InGameEvents.OnFracPiratePerkClicked);
        }
        else if (func != 1)
        {
            if (func == 2)
            {
                // The perk fills artefact power to the maximum, sets the slider to full and then
                // re-checks whether the artefact can be used.
                profile.currentArtefactPower = (int)__ArtefMagicMax;
                this.Artef_energy.value = 1f;
                NewControlling.singletone.CheckArtefactEnabing();
            }
            else if (func == 3)
            {
                // Every rank-1 and rank-2 crew member of the A, C and P kinds becomes rank 3 of
                // the same kind. Example: 4 A1 and 2 C2 become 4 A3 and 2 C3, with a single "+6"
                // notification. When none are found, the "no_slabak" message is shown instead.
                int promotedCount = 0;
                int rankCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
                if (rankCount > 0)
                {
                    promotedCount += rankCount;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, rankCount);
                    profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, rankCount, 0, false, true);
                }
                rankCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
                if (rankCount > 0)
                {
                    promotedCount += rankCount;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, rankCount);
                    profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, rankCount, 0, false, true);
                }
                rankCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
                if (rankCount > 0)
                {
                    promotedCount += rankCount;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, rankCount);
                    profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, rankCount, 0, false, true);
                }
                rankCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
                if (rankCount > 0)
                {
                    promotedCount += rankCount;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, rankCount);
                    profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, rankCount, 0, false, true);
                }
                rankCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
                if (rankCount > 0)
                {
                    promotedCount += rankCount;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, rankCount);
                    profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, rankCount, 0, false, true);
                }
                rankCount = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
                if (rankCount > 0)
                {
                    promotedCount += rankCount;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, rankCount);
                    profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, rankCount, 0, false, true);
                }
                if (promotedCount == 0)
                {
                    H_Message.ShowMessage("no_slabak", "ok", null, null);
                }
                else
                {
                    // The promotion notification always uses the sprite of team_case[2], whatever
                    // kinds were promoted.
                    H_Notify.AddNotify(Team_managment_new.singletone.team_case[2].sprite, 3f, false, "+" + promotedCount.ToString(), false, false, true, -1, false);
                    Team_managment_new.singletone.Refresh();
                }
            }
            else if (func == 5)
            {
                // The deposit takes at most 1000 per click and keeps the stored total at or below
                // 15000. Example: with 2500 piastres and 14500 already stored, 1000 is taken and
                // then cut to 500.
                int depositSum = (int)SavesManager.Profile.piastresAmount;
                if (depositSum > 1000)
                {
                    depositSum = 1000;
                }
                if (SavesManager.Profile.depositAmount + depositSum > 15000)
                {
                    depositSum = 15000 - SavesManager.Profile.depositAmount;
                }
                // Piastres are removed, the transfer is logged to analytics, the deposit is
                // increased and the label is refreshed, in that order; nothing happens when the
                // sum is zero.
                if (depositSum != 0)
                {
                    profile.ChangePiastres(-depositSum, false, false);
                    Analytics.singletone.EventPiastrOut("OnDeposit", depositSum.ToString());
                    profile.depositAmount += depositSum;
                    Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
                }
            }
            else if (func == 55)
            {
                // Withdraws at most 1000 of the stored amount per click. There is no zero check
                // here, so an empty deposit runs the same calls with 0.
                int withdrawSum = (int)SavesManager.Profile.depositAmount;
                if (withdrawSum > 1000)
                {
                    withdrawSum = 1000;
                }
                profile.ChangePiastres(withdrawSum, false, false);
                Analytics.singletone.EventPiastrIn("FromDeposit", withdrawSum.ToString());
                profile.depositAmount -= withdrawSum;
                Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
            }
            else if (func == 6)
            {
                // Dominion ammo is counted in main storage plus the storage of every event whose
                // first script command is a Town command. This reads SCR[0], so every listed event
                // needs at least one command. The refill happens only when the total is below 30,
                // for example 30 - 12 = +18.
                int dominionAmmo = profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex);
                foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
                {
                    if (newEvent.SCR[0].type == CommandTypes.Town)
                    {
                        dominionAmmo += profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, newEvent.SaveIndex);
                    }
                }
                dominionAmmo = 30 - dominionAmmo;
                if (dominionAmmo > 0)
                {
                    H_Notify.AddNotify(GetIconTovar(TowarListLoad.Free_ammo_dominion), 5f, false, "+" + dominionAmmo.ToString() + " ", false, false, true, -1, false);
                    profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, dominionAmmo);
                }
            }
            else
            {
                if (func == 7)
                {
                    // Draws random faction indices until one is found that is not 1, 7 or 9 and
                    // has a rating below 950.
                    int targetFraction = -1;
                    for (; ; )
                    {
                        targetFraction = UnityEngine.Random.Range(0, SavesManager.Fractions.count);
                        if (targetFraction != 1 && targetFraction != 7 && targetFraction != 9 && SavesManager.Fractions.fractionToPlayer[targetFraction].Get() < 950)
                        {
                            break;
                        }
                        // After each miss, every faction is checked. If no faction meets the rule,
                        // targetFraction becomes -1 and the loop ends instead of drawing forever.
                        bool allMaxed = true;
                        for (int j = 0; j < SavesManager.Fractions.count; j++)
                        {
                            if (j != 1 && j != 7 && j != 9 && SavesManager.Fractions.fractionToPlayer[j].Get() < 950)
                            {
                                allMaxed = false;
                                break;
                            }
                        }
                        if (allMaxed)
                        {
                            targetFraction = -1;
                            break;
                        }
                    }
                    // The change applies only when a faction was found and 500 piastres are
                    // available. The target gains Random.Range(15, 75), which is 15 to 74 because
                    // the integer upper bound is exclusive, and faction 7 loses 5.
                    if (targetFraction != -1 && profile.IsEnoughPiastres(500, true))
                    {
                        profile.fractions.ChangeFrac2Player(targetFraction, UnityEngine.Random.Range(15, 75));
                        profile.fractions.ChangeFrac2Player(7, -5);
                        profile.ChangePiastres(-500, true, false);
                        Analytics.singletone.EventPiastrOut("OnRateFaction", 500.ToString());
                    }
                    // With the window open, the first call closes it through Call_BACK and the
                    // second reopens it, so the header and the slot states are rebuilt from the
                    // changed ratings.
                    this.CallWindow();
                    this.CallWindow();
                }
                else if (func == 8)
                {
                    // For each rank from 1 to 5, all wounded crew of that rank are moved into one
                    // crew kind of the same rank, chosen again for each rank.
                    int healedCount = 0;
                    for (int rank = 1; rank <= 5; rank++)
                    {
                        int woundedCount = 0;
                        int woundedIndex = -1;
                        if (rank == 1)
                        {
                            woundedIndex = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                        }
                        else if (rank == 2)
                        {
                            woundedIndex = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                        }
                        else if (rank == 3)
                        {
                            woundedIndex = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                        }
                        else if (rank == 4)
                        {
                            woundedIndex = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                        }
                        else if (rank == 5)
                        {
                            woundedIndex = TowarListLoad.TEAM_rank_Wund5._SysIndex;
                        }
                        if (woundedIndex != -1)
                        {
                            woundedCount = profile.GetTowarCountUNIVERSAL(woundedIndex, 0);
                        }
                        if (woundedCount != 0)
                        {
                            Tovar tovar = null;
                            bool toAbordage = false;
                            // Hull is the default, so when neither efficiency is at least 0.01 and
                            // there is no boarding crew, minEfficiency stays 1000, no branch
                            // matches, and the wounded go to the C kind.
                            bool toCase = true;
                            bool toParus = false;
                            // The lowest value among Efective_Parus and Efective_Case that is at
                            // least 0.01 wins. When the boarding crew count is from 1 to 4,
                            // minEfficiency is forced to 70. The sails check comes first, then the
                            // hull check, then boarding. Example: sails 40, hull 60 and 3 boarders
                            // give min 70 and boarding. Sails 40, hull 60 and 0 boarders give
                            // sails.
                            float minEfficiency = 1000f;
                            int abordageCount = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
                            if (Efective_Parus < minEfficiency && Efective_Parus >= 0.01f)
                            {
                                minEfficiency = Efective_Parus;
                            }
                            if (Efective_Case < minEfficiency && Efective_Case >= 0.01f)
                            {
                                minEfficiency = Efective_Case;
                            }
                            if (abordageCount < 5 && abordageCount >= 1)
                            {
                                minEfficiency = 70f;
                            }
                            if (Efective_Parus == minEfficiency)
                            {
                                toParus = true;
                                toCase = false;
                                toAbordage = false;
                            }
                            else if (Efective_Case == minEfficiency)
                            {
                                toParus = false;
                                toCase = true;
                                toAbordage = false;
                            }
                            else if (70f == minEfficiency)
                            {
                                toParus = false;
                                toCase = false;
                                toAbordage = true;
                            }
                            if (toAbordage)
                            {
                                if (rank == 1)
                                {
                                    tovar = TowarListLoad.TEAM_rank_A1;
                                }
                                if (rank == 2)
                                {
                                    tovar = TowarListLoad.TEAM_rank_A2;
                                }
                                if (rank == 3)
                                {
                                    tovar = TowarListLoad.TEAM_rank_A3;
                                }
                                if (rank == 4)
                                {
                                    tovar = TowarListLoad.TEAM_rank_A4;
                                }
                                if (rank == 5)
                                {
                                    tovar = TowarListLoad.TEAM_rank_A5;
                                }
                            }
                            else if (toParus)
                            {
                                if (rank == 1)
                                {
                                    tovar = TowarListLoad.TEAM_rank_P1;
                                }
                                if (rank == 2)
                                {
                                    tovar = TowarListLoad.TEAM_rank_P2;
                                }
                                if (rank == 3)
                                {
                                    tovar = TowarListLoad.TEAM_rank_P3;
                                }
                                if (rank == 4)
                                {
                                    tovar = TowarListLoad.TEAM_rank_P4;
                                }
                                if (rank == 5)
                                {
                                    tovar = TowarListLoad.TEAM_rank_P5;
                                }
                            }
                            else if (toCase)
                            {
                                if (rank == 1)
                                {
                                    tovar = TowarListLoad.TEAM_rank_C1;
                                }
                                if (rank == 2)
                                {
                                    tovar = TowarListLoad.TEAM_rank_C2;
                                }
                                if (rank == 3)
                                {
                                    tovar = TowarListLoad.TEAM_rank_C3;
                                }
                                if (rank == 4)
                                {
                                    tovar = TowarListLoad.TEAM_rank_C4;
                                }
                                if (rank == 5)
                                {
                                    tovar = TowarListLoad.TEAM_rank_C5;
                                }
                            }
                            if (tovar != null)
                            {
                                // healedCount counts ranks that had wounded crew, not individual
                                // crew members. It only decides between refreshing the team view
                                // and showing "no_wunded".
                                healedCount++;
                                profile.AddTovarUNIVERSAL(tovar._SysIndex, woundedCount);
                                profile.DecTowarUNIVERSAL(woundedIndex, woundedCount);
                                H_Notify.AddNotify(tovar.spriteIcon, 3.7f, false, "+" + woundedCount.ToString(), false, false, true, -1, false);
                            }
                        }
                    }
                    if (healedCount != 0)
                    {
                        Team_managment_new.singletone.Refresh();
                    }
                    else
                    {
                        H_Message.ShowMessage("no_wunded", "ok", null, null);
                    }
                }
            }
        }
        else
        {
            // Reached for func == 1. It counts rank 2 to 5 crew of the A, C and P kinds, and at
            // least 12 in total are required before anything is removed.
            int countA2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
            int countA3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
            int countA4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
            int countA5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
            int countC2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
            int countC3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
            int countC4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
            int countC5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
            int countP2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
            int countP3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
            int countP4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
            int countP5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);
            if (countA2 + countA3 + countA4 + countA5 + countC2 + countC3 + countC4 + countC5 + countP2 + countP3 + countP4 + countP5 < 12)
            {
                H_Message.ShowMessage("no_xp_team", "ok", null, null);
            }
            else
            {
                int lostRank2 = 0;
                int lostRank3 = 0;
                int lostRank4 = 0;
                int lostRank5 = 0;
                // Up to 9 crew are removed, highest rank first, in the order A5, C5, P5, A4, C4,
                // P4 and so on down to P2. Each step takes min(count, toRemove). Example: A5 = 3
                // and C4 = 10 remove 3 A5 and then 6 C4, giving lostRank5 = 3 and lostRank4 = 6.
                int toRemove = 9;
                if (countA5 != 0 && toRemove != 0)
                {
                    if (countA5 > toRemove)
                    {
                        countA5 = toRemove;
                    }
                    lostRank5 += countA5;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, countA5);
                    toRemove -= countA5;
                }
                if (countC5 != 0 && toRemove != 0)
                {
                    if (countC5 > toRemove)
                    {
                        countC5 = toRemove;
                    }
                    lostRank5 += countC5;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, countC5);
                    toRemove -= countC5;
                }
                if (countP5 != 0 && toRemove != 0)
                {
                    if (countP5 > toRemove)
                    {
                        countP5 = toRemove;
                    }
                    lostRank5 += countP5;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, countP5);
                    toRemove -= countP5;
                }
                if (countA4 != 0 && toRemove != 0)
                {
                    if (countA4 > toRemove)
                    {
                        countA4 = toRemove;
                    }
                    lostRank4 += countA4;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, countA4);
                    toRemove -= countA4;
                }
                if (countC4 != 0 && toRemove != 0)
                {
                    if (countC4 > toRemove)
                    {
                        countC4 = toRemove;
                    }
                    lostRank4 += countC4;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, countC4);
                    toRemove -= countC4;
                }
                if (countP4 != 0 && toRemove != 0)
                {
                    if (countP4 > toRemove)
                    {
                        countP4 = toRemove;
                    }
                    lostRank4 += countP4;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, countP4);
                    toRemove -= countP4;
                }
                if (countA3 != 0 && toRemove != 0)
                {
                    if (countA3 > toRemove)
                    {
                        countA3 = toRemove;
                    }
                    lostRank3 += countA3;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, countA3);
                    toRemove -= countA3;
                }
                if (countC3 != 0 && toRemove != 0)
                {
                    if (countC3 > toRemove)
                    {
                        countC3 = toRemove;
                    }
                    lostRank3 += countC3;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, countC3);
                    toRemove -= countC3;
                }
                if (countP3 != 0 && toRemove != 0)
                {
                    if (countP3 > toRemove)
                    {
                        countP3 = toRemove;
                    }
                    lostRank3 += countP3;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, countP3);
                    toRemove -= countP3;
                }
                if (countA2 != 0 && toRemove != 0)
                {
                    if (countA2 > toRemove)
                    {
                        countA2 = toRemove;
                    }
                    lostRank2 += countA2;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, countA2);
                    toRemove -= countA2;
                }
                if (countC2 != 0 && toRemove != 0)
                {
                    if (countC2 > toRemove)
                    {
                        countC2 = toRemove;
                    }
                    lostRank2 += countC2;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, countC2);
                    toRemove -= countC2;
                }
                if (countP2 != 0 && toRemove != 0)
                {
                    if (countP2 > toRemove)
                    {
                        countP2 = toRemove;
                    }
                    lostRank2 += countP2;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, countP2);
                    toRemove -= countP2;
                }
                // One notification is shown per rank lost, always with the A-kind icon of that
                // rank, whichever kinds were removed.
                if (lostRank2 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + lostRank2.ToString(), false, true, false, -1, false);
                }
                if (lostRank3 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + lostRank3.ToString(), false, true, false, -1, false);
                }
                if (lostRank4 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + lostRank4.ToString(), false, true, false, -1, false);
                }
                if (lostRank5 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + lostRank5.ToString(), false, true, false, -1, false);
                }
                // Random.Range(1, 100) with integers returns 1 to 99, so the find happens on 10 of
                // the 99 possible values.
                if (UnityEngine.Random.Range(1, 100) <= 10)
                {
                    H_Message.ShowMessage("found_something", "ok", null, null);
                    Tovar artefact = null;
                    // The loop ends only once it draws an Artefact-type Tovar. The exclusive bound
                    // Count - 1 never picks the last list entry, so at least one Artefact must sit
                    // before the last index.
                    for (; ; )
                    {
                        int index = UnityEngine.Random.Range(0, ConfigPanel.Singleton.TowarListLoad.Tovars.Count - 1);
                        Tovar candidate = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
                        if (candidate._Type == AWE_global.SlotType.Artefact)
                        {
                            artefact = candidate;
                        }
                        if (artefact != null)
                        {
                            break;
                        }
                    }
                    if (artefact != null)
                    {
                        profile.AddTovarUNIVERSAL(artefact._SysIndex, 1);
                        H_Notify.AddNotify(artefact.spriteIcon, 7f, false, "+1", false, false, true, -1, false);
                    }
                }
                else
                {
                    H_Message.ShowMessage("nothing_found", "ok", null, null);
                }
            }
        }
        // This log line runs for every func value, including codes that change nothing.
        Log.Out(Log.Lvl.GamePlayEvent, "Call Fraction Special Button");
    }


    /// <summary>
    /// Toggles the window open or closed. Toggle_Speed_Stop runs before any check, so it happens
    /// even when the tournament or town checks then refuse to open the window.
    /// </summary>
    public void CallWindow()
    {
        NewControlling.singletone.Toggle_Speed_Stop();
        ConfigPanel configPanel = ConfigPanel.Singleton;
        SaveDataProfile profile = SavesManager.Profile;
        Journal journal = Journal.singletone;
        if (H_Network.TournamentMode)
        {
            H_Message.ShowMessage("Exit_tournament_to_qwest", "ok", null, null);
            return;
        }

        // The window opens only while Town_Event is set and the town UI is active; otherwise the
        // "InTownElseJourn" message is shown.
        if (Town_Event != null && NEW_UI_aditional.singletne.UI_town.activeSelf)
        {
            if (!this.MyWindow.activeSelf)
            {
                configPanel.EnterSubWindow();
                configPanel.SelectorCONFIG.SetActive(true);
                // Moves the config selector onto the third config button, marking the quest entry
                // as selected.
                configPanel.SelectorCONFIG.transform.position = configPanel.buttonsCONFIG[2].transform.position;
                this.Artef_energy.value = (float)profile.currentArtefactPower / __ArtefMagicMax;
                this.Bank_output.text = profile.depositAmount.Get().ToString();
                this.fraction = Events.InTownFortFraction;
                // Only the perk button of the current faction is shown, and none are shown on map
                // 3. For the academy (-2), no index matches, so button 0 is turned on explicitly
                // afterwards.
                for (int i = 0; i < SavesManager.Fractions.count; i++)
                {
                    if (this.Fraction_spec_button[i] != null)
                    {
                        this.Fraction_spec_button[i].SetActive(i == this.fraction && profile.map.currentMapNumber != 3);
                    }
                }
                if (this.fraction == -2)
                {
                    Fraction_spec_button[0].SetActive(true);
                }

                OrdenDLC.SetActive(profile.map.currentMapNumber == 3);
                journal.Status_Refresh();

                // The label position is saved before LoadSpecialTown can move it, so OnDisable can
                // put it back.
                this.fracSpecializationPos = Frac_specialization.gameObject.transform.localPosition;

                // The own-town layout needs both the DLC_TOWN flag and being in the own town, and
                // it is checked before the academy case.
                if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown()) // town quest in DLC?
                {
                    this.LoadSpecialTown(true);
                }
                else if (this.fraction == -2) // academy quest
                {
                    this.LoadSpecialTown(false);
                }
                else
                {
                    FRAC_reputation_FLAG.SetActive(true);
                    FRAC_reputation_Shadow.SetActive(true);

                    Color reputationColor = Color.white;
                    // An invalid faction index is logged and the method returns. By then the
                    // sub-window and the selector are already entered, but MyWindow is not
                    // activated.
                    if (fraction < 0 || fraction >= SavesManager.Fractions.fractionToPlayer.Length)
                    {
                        Debug.LogError("Faction is out of range: " +
                        "fraction=" + fraction + ", array.length="+ SavesManager.Fractions.fractionToPlayer.Length);
                        return;
                    }
                    int rating = SavesManager.Fractions.fractionToPlayer[this.fraction].Get();
                    reputationColor = ColorFromRating(rating);

                    if (profile.map.currentMapNumber == 3)
                    {
                        this.Frac_describe.text = H_Localization.GetTextLang("frac_descDLC");
                        this.Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC");
                    }
                    else
                    {
                        this.Frac_describe.text = H_Localization.GetTextLang("frac_desc" + this.fraction.ToString());
                        this.Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + this.fraction.ToString());
                    }
                    this.FlagOnTop.sprite = journal.Status_Flags[this.fraction].sprite;
                    // Reputation text uses eight bands, each 250 wide. Example: -600 gives
                    // frac_rate2, 300 gives frac_rate6, and 750 or more gives frac_rate8.
                    if (rating < -750)
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate1");
                    }
                    else if (rating < -500)
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate2");
                    }
                    else if (rating < -250)
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate3");
                    }
                    else if (rating < 0)
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate4");
                    }
                    else if (rating < 250)
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate5");
                    }
                    else if (rating < 500)
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate6");
                    }
                    else if (rating < 750)
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate7");
                    }
                    else
                    {
                        this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate8");
                    }
                    for (int i = 0; i < this.qwests_buttons.Length; i++)
                    {
                        // Quest buttons are hidden for faction 1 and shown for every other
                        // faction.
                        this.qwests_buttons[i].gameObject.SetActive(fraction != 1);
                    }
                    if (rating > 0)
                    {
                        this.ReputatoionPoints.text = "+" + rating.ToString();
                    }
                    else
                    {
                        this.ReputatoionPoints.text = rating.ToString();
                    }
                    this.ReputatoionBar.value = (float)rating;
                    // The bar colour is found by child path: the Image on the first child of the
                    // bar's fourth child, so that hierarchy has to stay in place.
                    this.ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = reputationColor;
                    for (int i = 0; i < this.qwests_titles.Length; i++)
                    {
                        if (profile.map.currentMapNumber == 3)
                        {
                            this.qwests_titles[i].text = H_Localization.GetTextLang("DLCFrac_" + this.fraction.ToString() + "_" + (i + 1).ToString());
                        }
                        else
                        {
                            this.qwests_titles[i].text = H_Localization.GetTextLang("Frac_" + this.fraction.ToString() + "_" + (i + 1).ToString());
                        }
                        bool available = true;
                        // The required rating rises every two slots. Slots 0–1 need -1000, 2–3
                        // need 0, 4–5 need 250, 6–7 need 500 and 8–9 need 750; later slots are
                        // always available. Example: a rating of 300 unlocks slots 0 to 5.
                        if (i <= 1)
                        {
                            available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= -1000);
                        }
                        else if (i <= 3)
                        {
                            available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 0);
                        }
                        else if (i <= 5)
                        {
                            available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 250);
                        }
                        else if (i <= 7)
                        {
                            available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 500);
                        }
                        else if (i <= 9)
                        {
                            available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 750);
                        }
                        bool taken = false;
                        // Built the same way as in Run_QWEST but without the academy case, which
                        // LoadSpecialTown handles.
                        string searchID = "Frac_" + this.fraction.ToString() + "_" + (i + 1).ToString();
                        if (profile.map.currentMapNumber == 3)
                        {
                            searchID = "DLC" + searchID;
                        }
                        else if (OurTownScript.Singleton.InOurTown()) // town quest?
                        {
                            searchID = "DLC_Town_Quest_" + (i + 1).ToString();
                        }
                        // The cooldown event uses the "_culldown" suffix, and on map 3 it is named
                        // with the "Drac_" prefix instead of "DLCFrac_".
                        string searchID2 = searchID + "_culldown";
                        if (profile.map.currentMapNumber == 3)
                        {
                            searchID2 = "Drac_" + this.fraction.ToString() + "_" + (i + 1).ToString() + "_culldown";
                        }
                        int daysLeft = -1;
                        // A slot counts as taken when either the quest event or its cooldown event
                        // is enabled. Only the cooldown scan supplies the days left.
                        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
                        {
                            if (newEvent.ID == searchID && newEvent.ENABLE.Get() == 1)
                            {
                                taken = true;
                                break;
                            }
                        }
                        foreach (NewEvent newEvent2 in Events.Singletone.NewEventsList)
                        {
                            if (newEvent2.ID == searchID2 && newEvent2.ENABLE.Get() == 1)
                            {
                                taken = true;
                                daysLeft = newEvent2.DaysTo_Block.Get();
                                break;
                            }
                        }
                        if (taken)
                        {
                            this.qwests_buttons[i].interactable = false;
                            this.qwests_available[i].text = H_Localization.GetTextLang("Taken");
                            if (daysLeft >= 1)
                            {
                                string text = H_Localization.GetTextLang("BecomeIn");
                                // In the "BecomeIn" text, "#" becomes a line break and every "7"
                                // character is replaced by the day count. Example: a cooldown of 3
                                // turns the 7 into 3.
                                text = text.Replace("#", "\n");
                                text = text.Replace("7", daysLeft.ToString());
                                this.qwests_available[i].text = text;
                            }
                        }
                        else
                        {
                            this.qwests_buttons[i].interactable = available;
                            if (available)
                            {
                                this.qwests_available[i].text = H_Localization.GetTextLang("Available");
                            }
                            else if (i <= 3)
                            {
                                this.qwests_available[i].text = H_Localization.GetTextLang("ForNeutral");
                            }
                            else if (i <= 5)
                            {
                                this.qwests_available[i].text = H_Localization.GetTextLang("ForBlago");
                            }
                            else if (i <= 7)
                            {
                                this.qwests_available[i].text = H_Localization.GetTextLang("ForDover");
                            }
                            else if (i <= 9)
                            {
                                this.qwests_available[i].text = H_Localization.GetTextLang("ForAllay");
                            }
                        }
                    }
                    this.MyWindow.SetActive(true);
                }
            }
            else
            {
                configPanel.Call_BACK();
                return;
            }
        }
        else
        {
            H_Message.ShowMessage("InTownElseJourn", "ok", null, null);
        }
    }


    /// <summary>
    /// Maps a rating to one of five journal colours. Below -750 gives Col_WARS, -750 to -251 gives
    /// Col_ENEM, -250 to -1 gives Col_NEUT, 0 to 499 gives Col_FRND, and 500 or more gives
    /// Col_ALAY. Example: -300 is Col_ENEM and 250 is Col_FRND.
    /// </summary>
    Color ColorFromRating(int value)
    {
        Journal journal = Journal.singletone;
        if (value < -750)
        {
            return journal.Col_WARS;
        }
        if (value >= -250)
        {
            if (value < 0)
            {
                return journal.Col_NEUT;
            }
            if (value < 500)
            {
                return journal.Col_FRND;
            }
            return journal.Col_ALAY;
        }
        return journal.Col_ENEM;
    }


    /// <summary>
    /// Fills the window for the player's own town (true) or the academy (false). The own town hides
    /// the reputation flag and shadow. The academy shows faction 0's rating and flag, and its slots
    /// unlock in a chain.
    /// </summary>
    private void LoadSpecialTown(bool isOurTown)
    {
        Journal journal = Journal.singletone;

        if (isOurTown)
        {
            FRAC_reputation_FLAG.SetActive(false);
            FRAC_reputation_Shadow.SetActive(false);
        }
        else
        {
            int rating = SavesManager.Fractions.fractionToPlayer[0].Get();
            if (rating > 0)
            {
                this.ReputatoionPoints.text = "+" + rating.ToString();
            }
            else
            {
                this.ReputatoionPoints.text = rating.ToString();
                this.ReputatoionBar.value = (float)rating;
                this.ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = ColorFromRating(rating);
            }
            this.FlagOnTop.sprite = journal.Status_Flags[0].sprite;
        }

        Color color1 = journal.Col_ALAY;
        this.Frac_describe.text = "";
        if (isOurTown)
        {
            this.Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC_Town");
        }
        else
        {
            this.Frac_specialization.text = H_Localization.GetTextLang("frac_spec0");
            this.Frac_describe.text = H_Localization.GetTextLang("t_academy_quests_desc");
        }


        if (isOurTown)
        {
            // Own-town layout widens the label, centres it and sets its world x to 0. OnDisable
            // undoes this with fracTextSmallSize, the saved local position and right alignment.
            this.Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextBigSize;
            this.Frac_specialization.alignment = TextAnchor.MiddleCenter;
            var p = Frac_specialization.gameObject.transform.position;
            p.x = 0;
            Frac_specialization.gameObject.transform.position = p;
        }

        // All quest buttons are shown here, unlike the faction path, which hides them for faction
        // 1.
        for (int i = 0; i < this.qwests_buttons.Length; i++)
        {
            this.qwests_buttons[i].gameObject.SetActive(true);
        }

        var lockQuest = false;
        for (int i = 0; i < this.qwests_titles.Length; i++)
        {
            if (i > 0)
            {
                // Every slot after the first hides the button's fourth child and takes its normal
                // colour from the first button.
                qwests_buttons[i].gameObject.transform.GetChild(3).gameObject.SetActive(false);
                var b = qwests_buttons[i].colors;
                var b0 = qwests_buttons[0].colors;
                b.normalColor = b0.normalColor;
                qwests_buttons[i].colors = b;
            }

            string searchID;
            string searchIDSpecial;
            string checkID = null;


            // Quest IDs are 1-based, and the cooldown IDs here use the "_cooldown" suffix. checkID
            // is the previous academy quest. Example: i = 2 gives "t_quest_3", with cooldown
            // "t_quest_3_cooldown" and checkID "t_quest_2".
            string s = (i + 1).ToString();
            if (isOurTown) // town quest
            {
                searchID = "DLC_Town_Quest_" + s;
                searchIDSpecial = "DLC_Town_Quest_" + s;
                searchID += "_cooldown";
            }
            else
            {
                searchID = "t_quest_" + s;
                searchIDSpecial = "t_quest_" + s;
                searchID += "_cooldown";
                if (i > 0)
                {
                    checkID = "t_quest_" + i;
                }
            }

            qwests_titles[i].text = H_Localization.GetTextLang(searchIDSpecial);
            
            // For the own town, slots 0–2 are always open, 3–5 need TownLevel above 0, 6–7 above
            // 1, 8–9 above 2, and later slots are open. Academy slots never have this gate.
            bool downgrade;
            if (isOurTown)
            {
                if (i < 3)
                {
                    downgrade = true;
                }
                else if (i < 6)
                {
                    downgrade = SavesManager.Profile.town.TownLevel > 0;
                }
                else if (i < 8)
                {
                    downgrade = SavesManager.Profile.town.TownLevel > 1;
                }
                else if (i < 10)
                {
                    downgrade = SavesManager.Profile.town.TownLevel > 2;
                }
                else
                {
                    downgrade = true;
                }
            }
            else // academy quest
            {
                downgrade = true;
            }

            bool locked = false;
            bool lockedSpecial = false;
            int timeQuest = -1;

            foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
            {
                if (newEvent.ID == searchIDSpecial && newEvent.ENABLE.Get() == 1)
                {
                    locked = true;
                    break;
                }
            }
            foreach (NewEvent newEvent2 in Events.Singletone.NewEventsList)
            {
                if (newEvent2.ID == searchID && newEvent2.ENABLE.Get() == 1)
                {
                    locked = true;
                    timeQuest = newEvent2.DaysTo_Block.Get();
                    break;
                }
            }

            // `&` binds tighter than `&&`, so the check runs for academy slots after the first
            // that are not already locked, unless cheatUnlockAcademyQuests is set.
            if (cheatUnlockAcademyQuests == false & !isOurTown && i > 0 && !locked)
            {
                foreach (NewEvent n in Events.Singletone.NewEventsList)
                {
                    // `|` binds tighter than `&&`, so the test is ID match && (previous quest not
                    // available | lockQuest). Once one slot is chain-locked, lockQuest stays true
                    // and every later slot whose previous event exists is locked too. When no
                    // event has checkID, the slot is not chain-locked.
                    if (n.ID == checkID && !IsTutorialQuestIsAvailable(n) | lockQuest)
                    {
                        lockQuest = true;
                        locked = true;
                        lockedSpecial = true;
                        break;
                    }
                }
            }


            if (locked)
            {
                this.qwests_buttons[i].interactable = false;
                this.qwests_available[i].text = H_Localization.GetTextLang("Taken");
                // A running cooldown's day count takes priority over the "previous quest required"
                // label.
                if (timeQuest >= 1)
                {
                    string text = H_Localization.GetTextLang("BecomeIn");
                    text = text.Replace("#", "\n");
                    text = text.Replace("7", timeQuest.ToString());
                    this.qwests_available[i].text = text;
                }
                else if (lockedSpecial)
                {
                    this.qwests_available[i].text = H_Localization.GetTextLang("t_required_prev_quest");
                }
            }
            else
            {
                this.qwests_buttons[i].interactable = downgrade;
                if (downgrade)
                {
                    this.qwests_available[i].text = H_Localization.GetTextLang("Available");
                }
                else if (isOurTown) // town quest
                {
                    if (i < 6)
                    {
                        this.qwests_available[i].text = H_Localization.GetTextLang("RequiredLevel1");
                    }
                    else if (i < 8)
                    {
                        this.qwests_available[i].text = H_Localization.GetTextLang("RequiredLevel2");
                    }
                    else if (i < 10)
                    {
                        this.qwests_available[i].text = H_Localization.GetTextLang("RequiredLevel3");
                    }
                }
            }
        }

        this.MyWindow.SetActive(true);
    }


    private void Start()
    {
    }


    /// <summary>
    /// Hides the top alert and restores the label layout changed by the own-town view. It also
    /// unsubscribes, which pairs with OnEnable so one handler is attached while the component is
    /// enabled.
    /// </summary>
    private void OnDisable()
    {
        NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(false);

        Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextSmallSize;
        Frac_specialization.gameObject.transform.localPosition = fracSpecializationPos;
        Frac_specialization.alignment = TextAnchor.MiddleRight;
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    private void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// Re-applies the localised texts for the current layout. The own-town and academy cases
    /// rebuild fully through LoadSpecialTown and return.
    /// </summary>
    private void OnLanguageChanged()
    {
        if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown()) // town quest in DLC?
        {
            this.LoadSpecialTown(true);
            return;
        }
        if (this.fraction == -2) // academy quest
        {
            this.LoadSpecialTown(false);
            return;
        }

        if (SavesManager.Profile.map.currentMapNumber == 3)
        {
            this.Frac_describe.text = H_Localization.GetTextLang("frac_descDLC");
            this.Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC");
        }
        else
        {
            this.Frac_describe.text = H_Localization.GetTextLang("frac_desc" + this.fraction.ToString());
            this.Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + this.fraction.ToString());
        }

        
        // The reputation text is skipped while fraction is -1 or -2.
        if (this.fraction != -1 && this.fraction != -2)
        {
            int rating = SavesManager.Fractions.fractionToPlayer[this.fraction].Get();
            if (rating < -750)
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate1");
            }
            else if (rating < -500)
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate2");
            }
            else if (rating < -250)
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate3");
            }
            else if (rating < 0)
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate4");
            }
            else if (rating < 250)
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate5");
            }
            else if (rating < 500)
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate6");
            }
            else if (rating < 750)
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate7");
            }
            else
            {
                this.ReputatoionText.text = H_Localization.GetTextLang("frac_rate8");
            }
        }

        
        for (int i = 0; i < this.qwests_titles.Length; i++)
        {
            if (SavesManager.Profile.map.currentMapNumber == 3)
            {
                this.qwests_titles[i].text = H_Localization.GetTextLang("DLCFrac_" + this.fraction.ToString() + "_" + (i + 1).ToString());
            }
            else
            {
                this.qwests_titles[i].text = H_Localization.GetTextLang("Frac_" + this.fraction.ToString() + "_" + (i + 1).ToString());
            }
            bool available = true;
            if (i <= 1)
            {
                available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= -1000);
            }
            else if (i <= 3)
            {
                available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 0);
            }
            else if (i <= 5)
            {
                available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 250);
            }
            else if (i <= 7)
            {
                available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 500);
            }
            else if (i <= 9)
            {
                available = (SavesManager.Fractions.fractionToPlayer[this.fraction].Get() >= 750);
            }
            bool taken = false;
            string searchID = "Frac_" + this.fraction.ToString() + "_" + (i + 1).ToString();
            if (SavesManager.Profile.map.currentMapNumber == 3)
            {
                searchID = "DLC" + searchID;
            }
            // Unlike CallWindow, this is a separate if. In the own town it replaces even the map-3
            // ID, and the cooldown ID then switches to the "_cooldown" suffix.
            if (OurTownScript.Singleton.InOurTown()) // town quest?
            {
                searchID = "DLC_Town_Quest_" + (i + 1).ToString();
            }
            string searchID2 = searchID + "_culldown";
            if (SavesManager.Profile.map.currentMapNumber == 3)
            {
                searchID2 = "Drac_" + this.fraction.ToString() + "_" + (i + 1).ToString() + "_culldown";
            }
            if (OurTownScript.Singleton.InOurTown()) // town quest?
            {
                searchID2 = searchID + "_cooldown";

            }
            int daysLeft = -1;
            for (int j = 0; j < Events.Singletone.NewEventsList.Count; j++)
            {
                if (Events.Singletone.NewEventsList[j].ID == searchID && Events.Singletone.NewEventsList[j].ENABLE.Get() == 1)
                {
                    taken = true;
                    break;
                }
            }
            for (int j = 0; j < Events.Singletone.NewEventsList.Count; j++)
            {
                if (Events.Singletone.NewEventsList[j].ID == searchID2 && Events.Singletone.NewEventsList[j].ENABLE.Get() == 1)
                {
                    taken = true;
                    daysLeft = Events.Singletone.NewEventsList[j].DaysTo_Block.Get();
                    break;
                }
            }
            if (taken)
            {
                this.qwests_buttons[i].interactable = false;
                this.qwests_available[i].text = H_Localization.GetTextLang("Taken");
                if (daysLeft >= 1)
                {
                    string text = H_Localization.GetTextLang("BecomeIn");
                    text = text.Replace("#", "\n");
                    text = text.Replace("7", daysLeft.ToString());
                    this.qwests_available[i].text = text;
                }
            }
            else
            {
                this.qwests_buttons[i].interactable = available;
                if (available)
                {
                    this.qwests_available[i].text = H_Localization.GetTextLang("Available");
                }
                else if (i <= 3)
                {
                    this.qwests_available[i].text = H_Localization.GetTextLang("ForNeutral");
                }
                else if (i <= 5)
                {
                    this.qwests_available[i].text = H_Localization.GetTextLang("ForBlago");
                }
                else if (i <= 7)
                {
                    this.qwests_available[i].text = H_Localization.GetTextLang("ForDover");
                }
                else if (i <= 9)
                {
                    this.qwests_available[i].text = H_Localization.GetTextLang("ForAllay");
                }
            }

            this.MyWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the first CreateQuestPrefab command in the event's script, or null when the script
    /// has none.
    /// </summary>
    public static CMD GetQuestCMD(NewEvent ev) {
        var size = ev.SCR.Count;
        for (var i = 0; i < size; i++)
        {
            var cmd = ev.SCR[i];
            if (cmd.type == CommandTypes.CreateQuestPrefab)
            {
                return cmd;
            }
        }

        return null;
    }

    /// <summary>
    /// An event counts as available only when it has a CreateQuestPrefab command whose saved
    /// integer is above -1. A missing command or a value of -1 keeps the next academy slot locked.
    /// </summary>
    public static bool IsTutorialQuestIsAvailable(NewEvent event_prev)
    {
        var cmdCreateQuestPrefab = GetQuestCMD(event_prev);
        return cmdCreateQuestPrefab != null && cmdCreateQuestPrefab.param_int_save.Get() > -1;
    }
}
