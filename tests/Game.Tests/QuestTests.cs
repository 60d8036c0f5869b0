// Quests, events and the journal: faction quests offered in a town, taken, waited on and rewarded, their progress saved;
// the town mail; the fight bar; the journal; the rules the quest steps rest on.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

/// <summary>
/// Each test plays a new or edited save through GameRun's scripts of presses, clicks and frame
/// counts, then checks the screens the script dumped and the saved profile and events.json.
/// </summary>
public class QuestTests
{
    // Item indexes of ItemsList.txt (column - 1).
    const int Rum = 0, Cloth = 3, GrimReaper = 8, XpPoint = 10, Gunners1 = 34, Sailors1 = 39, Boarders1 = 44;
    const string Window = "Canvas/M_Event_ResultWin/MySelf/Window/";
    const string Journal = "Canvas/Journal/UI_Journal/";

    // The player opens the map from the sea and the sea is loaded: the ship stands at the sea's start.
    static readonly string[] OnTheMap = { "frames 600", "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0", "frames 5" };
    // From the start, and from the other town (or the place the ship was saved at).
    static readonly string[] ToPortAurora = SailTo(-0.7154f, 0.015f, 400);
    static readonly string[] ToSanLorca = SailTo(0.7156f, -0.171f, 450);
    /// <summary>
    /// From the other town, the crossing takes 620 frames, against 400 or 450 from the start. With
    /// too few, the next step would run while the ship is still sailing.
    /// </summary>
    static readonly string[] OverToPortAurora = SailTo(-0.7154f, 0.015f, 620);
    static readonly string[] OverToSanLorca = SailTo(0.7156f, -0.171f, 620);
    static readonly string[] LeaveTown = { "click ConfigPanel.Call_Exit", "frames 120" };
    // An event window's accept button answers after a second and a half.
    static readonly string[] Accept = { "press Canvas/M_Event_ResultWin/MySelf/Window/Accept", "frames 80" };
    /// <summary>
    /// The save is asked for on the next frame, so two more frames run before anything reads the
    /// files.
    /// </summary>
    static readonly string[] Save = { "frames 70", "click H_Core.SaveOnNextFrame", "frames 2" };

    // The speed-up button, then a tap on the map: the ship sails there while the frames run.
    static string[] SailTo(float x, float z, int frames)
    {
        // Coordinates are written with InvariantCulture so the command text is the same on every
        // machine. Under a decimal-comma culture, -0.7154f would otherwise print as "-0,7154".
        return new[] { "click H_Core.SetSlowMo_nonstatc 4", "click NewGlobalMap.ShipGotoCoords " + x.ToString(CultureInfo.InvariantCulture) + " " + z.ToString(CultureInfo.InvariantCulture), "frames " + frames };
    }

    // The town's faction office and its quest number i (0-based), whose first window opens.
    static string[] TakeQuest(int i) { return new[] { "press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 5", "press Canvas/NEW_UI_aditional/QWEST_window/Qwest" + i, "frames 80" }; }

    /// <summary>
    /// fractionToPlayer holds one standing per faction index. In these tests 0 is the Crown, 1 the
    /// pirates and 2 the Republic, as each quest's rewards show.
    /// </summary>
    static int Reputation(JObject profile, int faction) { return (int)profile["fractions"]["fractionToPlayer"][faction]; }

    // Job 1: the governor of Port Aurora offers "A letter to San Lorca"; taken, five rolls of cloth are in the hold and the
    // quest waits for San Lorca; saved and started again, the quest goes on: at San Lorca's mail the cloth is handed over for
    // gold, experience, two boarders and the Crown's favour, and the quest ends (EndQuest) with its cooldown started.
    [Fact]
    public void AQuestTakenInTheFactionOfficeIsSavedThenDeliveredForItsRewards()
    {
        string folder = GameRun.NewSaveFolder();
        // The screen is taken with the quest's first window open, before the three Accepts walk
        // through its windows.
        string taken = Play(folder, OnTheMap, ToPortAurora, TakeQuest(0), Do("screen"), Accept, Accept, Accept, Save);
        Assert.Equal("A letter to San Lorca", Lines(taken, Window + "Title")[0]);
        Assert.StartsWith("The governor asks you", Lines(taken, Window + "Text")[0]);
        JObject before = GameRun.Profile(folder);
        Assert.Equal(5, GameRun.Count(before, Cloth));
        JObject quest = Event(folder, "Frac_0_1");
        Assert.True((bool)quest["enabled"]);
        // Step 4 is where the quest waits for San Lorca. The goods-less test starts from this same
        // step.
        Assert.Equal(4, (int)quest["EXE"]);

        string delivered = Play(folder, OnTheMap, OverToSanLorca, Do("press Canvas/NEW_UI_aditional/TownPanel/Twn_Btn_MAIL", "frames 80", "screen", "press " + Window + "Reward0", "frames 2"), Accept, Save);
        Assert.Equal("The letter and the cloth are delivered. The Crown thanks you.", Line(delivered, Window + "Text"));
        // Rewards in the window's order: the five rolls of cloth taken, then gold, experience and
        // boarders.
        Assert.Equal(new[] { "-5", "+500", "+50", "+2" }, new[] { 0, 1, 2, 3 }.Select(i => Line(delivered, Window + "Reward" + i + "/Count")));
        Assert.Equal("A roll of fine cloth.", Line(delivered, "Canvas/NEW_UI_aditional/UI_slot_details/Describe"));
        // MoneyOut is read with the delivery window open and again after Accept, so the 500 is
        // paid on Accept, not when the window opens.
        int[] money = Lines(delivered, "Canvas/NEW_UI_aditional/MoneyOut/Piastres").Select(int.Parse).ToArray();
        Assert.Equal(money[0] + 500, money[1]);

        JObject after = GameRun.Profile(folder);
        Assert.Equal(0, GameRun.Count(after, Cloth));
        Assert.Equal(GameRun.Count(before, XpPoint) + 50, GameRun.Count(after, XpPoint));
        Assert.Equal(GameRun.Count(before, Boarders1) + 2, GameRun.Count(after, Boarders1));
        Assert.Equal(50, Reputation(after, 0));
        Assert.Equal(1, (int)after["statistics"]["questsDone"]);
        Assert.False((bool)Event(folder, "Frac_0_1")["enabled"]);
        // Ending starts the cooldown quest, which keeps the office's quest "Taken", as in the
        // time-limits test.
        Assert.True((bool)Event(folder, "Frac_0_1_culldown")["enabled"]);
    }

    // Job 2: San Lorca's office counts its quests on offer (CountAvailableQwests); "Two harbours" taken, the count drops and
    // the town's visit letter (Call_MAIL_townVisit) is read there; at Port Aurora the second letter ends the visits and the
    // Republic pays. The journal's book of goods then tells where rum is sold, and its "go to" (Button_GoTo) opens the map.
    [Fact]
    public void TownLettersCountTheVisitsOfAQuestAndTheGoodsBookLeadsToTheMap()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, OnTheMap, ToSanLorca, Do("screen"), TakeQuest(0), Accept,
            Do("press Canvas/NEW_UI_aditional/BackBtn/Button", "frames 5", "screen", "press Canvas/NEW_UI_aditional/TownPanel/Twn_Btn_MAIL_TownVisit", "frames 5", "screen"), Accept, LeaveTown,
            OverToPortAurora, Do("press Canvas/NEW_UI_aditional/TownPanel/Twn_Btn_MAIL_TownVisit", "frames 80", "screen"), Accept, Save,
            Do("press Canvas/NEW_UI_aditional/BackBtn/Button", "frames 2", "press Canvas/NEW_UI_aditional/UI_journBtn", "frames 2", "press Canvas/Journal/UI_Journal/Btn_Immu", "press Canvas/Journal/UI_Journal/Goods/GoodsList2", "frames 2", "press Canvas/Journal/UI_Journal/Goods/Tovar0", "frames 2", "screen",
                "press Canvas/NEW_UI_aditional/UI_slot_details/GoTo", "frames 60"));
        const string Counter = "Canvas/NEW_UI_aditional/TownPanel/QwestButton/AvailableQwestsCounter/Label";
        // San Lorca: two quests on offer, one once "Two harbours" is taken; Port Aurora: its three.
        Assert.Equal(new[] { "2", "1", "1", "3", "3" }, Lines(screen, Counter));
        Assert.Equal(new[] { "The harbour master of San Lorca hands you his report.", "Both reports are in. The Republic is grateful." }, Lines(screen, Window + "Text"));
        Assert.Equal(new[] { "+250", "+20" }, new[] { 0, 1 }.Select(i => Line(screen, Window + "Reward" + i + "/Count")));
        JObject profile = GameRun.Profile(folder);
        // 1250 is the new game's 1000 plus the 250 paid. A new save's 1000 is what the quest
        // without its goods leaves untouched.
        Assert.Equal(1250, Gold(profile));
        Assert.Equal(40, Reputation(profile, 2));
        Assert.False((bool)Event(folder, "Frac_2_1")["enabled"]);

        Assert.Equal("Rum", Line(screen, "Canvas/NEW_UI_aditional/UI_slot_details/DescName"));
        // Line endings are cut to \n so the expected \n text matches whether the game wrote \r\n
        // or \n.
        Assert.Contains("UI_slot_details/Describe: Sold here:\nPort Aurora, San Lorca\n", screen.Replace("\r", ""));
        // Only the last screen, after "go to", is the map's: the ports' screens have no date.
        Assert.Single(Lines(screen, "Canvas/NewGlobalMap/DateOutput"));
    }

    // Job 3: "Pirate hunt" sets a pirate sloop loose; on the map it comes up on the fight bar; its auto button settles the
    // fight at once (EventShipSpawner.AutoFight): won, the sloop's loot and the event's rewards (M_Event_ResultWin) are the
    // player's and the quest counts the kill. The next sloop's bar starts a real fight: the map closes and the ship is at sea.
    [Fact]
    public void TheFightBarShowsAnEncounterThatIsWonAtOnceOrFoughtAtSea()
    {
        string folder = GameRun.NewSaveFolder();
        // TakeQuest(1) in Port Aurora is the pirate hunt. The short sail puts the ship where the
        // sloop's bar comes up.
        string screen = Play(folder, OnTheMap, ToPortAurora, TakeQuest(1), Accept, LeaveTown, SailTo(0.1f, -0.45f, 100),
            Do("screen", "press Canvas/Events/FightBar0/Auto", "frames 80", "screen", "press " + Window + "Reward1", "frames 1", "screen"), Accept, Do("press Canvas/Events/FightBar0/Icon", "frames 120"), Save);
        Assert.Equal("Pirate sloop", Lines(screen, "Canvas/Events/FightBar0/Title")[0]);
        Assert.Equal("The pirate sloop is beaten. Its hold is yours.", Line(screen, Window + "Text"));
        Assert.Equal(new[] { "+150", "+3" }, new[] { 0, 1 }.Select(i => Line(screen, Window + "Reward" + i + "/Count")));
        // A reward's button shows the item's details (RewardInMessageBox).
        Assert.Equal("Rum", Line(screen, "Canvas/NEW_UI_aditional/UI_slot_details/DescName"));
        Assert.Equal("3", Line(screen, "Canvas/NEW_UI_aditional/UI_slot_details/Tov_Count"));
        int[] money = Lines(screen, "Canvas/NEW_UI_aditional/MoneyOut/Piastres").Select(int.Parse).ToArray();
        // The sloop's loot gold is not fixed, so only its range is checked. The loot is already in
        // the purse while the window is open, which is why the second screen is compared with the
        // first.
        Assert.InRange(money[1] - money[0], 100, 300);
        JObject profile = GameRun.Profile(folder);
        // The event's +150 is paid on Accept, on top of the purse seen with the window open.
        Assert.Equal(money[1] + 150, Gold(profile));
        Assert.Equal(8, GameRun.Count(profile, Rum));
        Assert.Equal(1, (int)profile["statistics"]["kills"]);
        Assert.Equal(5, (int)Event(folder, "Frac_0_2")["EXE"]);

        // Only the three screens taken on the map show the date. After the bar's Icon, the ship is
        // at sea.
        Assert.Equal(3, Lines(screen, "Canvas/NewGlobalMap/DateOutput").Length);
        Assert.Contains("Canvas/NEW_UI_aditional/UI_fight_controll/", screen);
        // Only the Auto fight counts here; the fight started from the Icon is played at sea.
        Assert.Equal(1, (int)profile["analitics"]["battlesAutoCount"]);
    }

    // Job 4: with "A letter to San Lorca" taken and the legend of the drowned bell told, the journal (Call_Journal) lists the
    // task and its note, the legend with the dates of its pages, the hold's goods and one's description, the factions'
    // standing and the statistics. "Show on map" from a port asks to open the map; on the map it closes the journal there.
    [Fact]
    public void TheJournalListsTheTasksLegendsGoodsFactionsAndStatistics()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, OnTheMap, ToPortAurora, TakeQuest(0), Accept, Accept, Accept, Do("press Canvas/NEW_UI_aditional/BackBtn/Button", "frames 5",
            "press Canvas/NEW_UI_aditional/UI_journBtn", "frames 2", "press Canvas/Journal/UI_Journal/Btn_Task", "press Canvas/Journal/UI_Journal/Task/Task0", "frames 2", "screen",
            "press Canvas/Journal/UI_Journal/Btn_Lege", "frames 2", "screen",
            "press Canvas/Journal/UI_Journal/Btn_Immu", "press Canvas/Journal/UI_Journal/Goods/GoodsList0", "frames 2", "press Canvas/Journal/UI_Journal/Goods/Tovar8", "frames 2", "screen",
            "press Canvas/Journal/UI_Journal/Btn_Frac", "frames 2", "screen",
            "press Canvas/Journal/UI_Journal/Btn_Stat", "frames 2", "screen",
            "press Canvas/Journal/UI_Journal/Btn_Task", "press Canvas/Journal/UI_Journal/Task/Task0", "press Canvas/Journal/UI_Journal/Task/Task_describe/ShowQuestOnMap", "frames 2", "screen"),
            LeaveTown, Do("press Canvas/NEW_UI_aditional/UI_journBtn", "frames 2", "screen", "press Canvas/Journal/UI_Journal/Btn_Task", "press Canvas/Journal/UI_Journal/Task/Task0",
            "press Canvas/Journal/UI_Journal/Task/Task_describe/ShowQuestOnMap", "frames 2"), Save);
        // The same \r removal, so the multi-line legend text below can be matched with \n.
        string text = screen.Replace("\r", "");
        Assert.Equal("A letter to San Lorca", Line(screen, Journal + "Task/Task0"));
        Assert.Equal("Take the governor's letter and five rolls of cloth to San Lorca and hand them over at the mail office.", Line(screen, Journal + "Task/Task_describe/Description"));
        Assert.Equal("The drowned bell", Line(screen, Journal + "Legend/Legend0"));
        // The pages run newest first: the old captain's page comes before the sailors'.
        Assert.Contains("Describe: 2 January 1700:\nAn old captain tells you the bell belonged to the first church of Port Aurora.\n\n1 January 1700:\nSailors say a bell rings", text);
        Assert.Equal("5", Line(screen, Journal + "Goods/Tovar8/Name"));
        Assert.Equal("Cloth", Line(screen, "Canvas/NEW_UI_aditional/UI_slot_details/DescName"));
        Assert.Equal("0", Line(screen, Journal + "Status/Fraction0/Points"));
        Assert.Equal("Neutral", Line(screen, Journal + "Status/Fraction0/Name"));
        Assert.Equal("1", Line(screen, Journal + "Statistic/Stat3"));
        Assert.Equal("0", Line(screen, Journal + "Statistic/Stat2"));
        Assert.Equal("Open the map to see the place.", Line(screen, "Canvas/NEW_UI_aditional/UI_SwitchToMap/OpenMapHint/Text"));
        // The journal opened twice, each time on the map's screen too; at the end it is closed over the map.
        Assert.Equal(2, GameRun.Count(GameRun.Profile(folder), GrimReaper));
        // Every screen lists the money, so its last mention starts the last screen's dump. If it
        // were missing, LastIndexOf would give -1 and Substring would throw.
        string last = text.Substring(text.LastIndexOf("Canvas/NEW_UI_aditional/MoneyOut/Piastres"));
        Assert.DoesNotContain(Journal, last);
        Assert.Contains("Canvas/NewGlobalMap/DateOutput", last);
    }

    // A told legend's pages in the journal (LegendClick) carry their saved dates (year, month, day): a page saved with only its
    // year reads the 30th of January, an undated page is left out.
    [Fact]
    public void ALegendsPagesAreDatedFromTheirSavedDays()
    {
        string folder = SavedGame(p => { }, e =>
        {
            SetQuest(e, "Legend_1", false, 1);
            JToken pages = e["events"].First(q => (string)q["ID"] == "Legend_1")["commands"];
            // Page 0 is the sailors' page and page 1 the old captain's, since the journal shows
            // them newest first. A saved day of 0 leaves page 0 undated, so it must be left out.
            pages[0]["param_journ_save"] = 0;
            // A day value carrying only its year. The assertion below reads back how the journal
            // dates such a page.
            pages[1]["param_journ_save"] = 17040000;
        });
        string screen = GameRun.Run(folder, "frames 600", "press Canvas/NEW_UI_aditional/UI_journBtn", "press Canvas/Journal/UI_Journal/Btn_Lege", "press Canvas/Journal/UI_Journal/Legend/Legend0", "frames 2", "screen", "quit");
        Assert.Equal("The drowned bell", Line(screen, Journal + "Legend/Legend0"));
        Assert.Contains("Describe: 30 January 1704:\nAn old captain tells you the bell belonged to the first church of Port Aurora.\n\n\n", screen.Replace("\r", ""));
        Assert.DoesNotContain("Sailors say a bell rings", screen);
    }

    // A quest's state in the saved quests (events.json): on or off, its step, and the saved value of one step.
    static void SetQuest(JObject events, string id, bool enabled, int exe, int step = -1, int saved = 0, int daysToBlock = 0)
    {
        // First throws InvalidOperationException when no quest has this ID, so a renamed event
        // fails the set-up instead of leaving the save unchanged.
        JObject quest = (JObject)events["events"].First(e => (string)e["ID"] == id);
        quest["enabled"] = enabled;
        quest["EXE"] = exe;
        // DaysTo_Block is always written, so a call without daysToBlock clears any days limit the
        // quest had.
        quest["DaysTo_Block"] = daysToBlock;
        // The default step of -1 leaves every command's saved value as it was.
        if (step >= 0) quest["commands"][step]["param_int_save"] = saved;
    }

    // Declined in the office, the offer is not taken: no goods, no legend, still on offer. Taken but without its goods
    // (IfHasItem), the quest does not end at San Lorca's mail: it waits at the town step for them.
    [Fact]
    public void ADeclinedOfferIsNotTakenAndAQuestWithoutItsGoodsWaitsForThem()
    {
        string declined = GameRun.NewSaveFolder();
        string screen = Play(declined, OnTheMap, ToPortAurora, TakeQuest(0), Do("screen", "press Canvas/M_Event_ResultWin/MySelf/Window/Decline", "frames 5",
            "press Canvas/NEW_UI_aditional/BackBtn/Button", "frames 5", "press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 5"), Save);
        // Only the offer's first window had a title; declining opened no further window.
        Assert.Single(Lines(screen, Window + "Title"));
        Assert.Equal("Available", Line(screen, "Canvas/NEW_UI_aditional/QWEST_window/Qwest0/Available"));
        // All three of Port Aurora's quests are still counted as on offer.
        Assert.Equal("3", Line(screen, "Canvas/NEW_UI_aditional/TownPanel/QwestButton/AvailableQwestsCounter/Label"));
        Assert.Equal(0, GameRun.Count(GameRun.Profile(declined), Cloth));
        Assert.False((bool)Event(declined, "Frac_0_1")["enabled"]);
        Assert.False((bool)Event(declined, "Legend_1")["enabled"]);

        string noGoods = SavedGame(p => { }, e => SetQuest(e, "Frac_0_1", true, 4));
        string mail = Play(noGoods, OnTheMap, ToSanLorca, Do("press Canvas/NEW_UI_aditional/TownPanel/Twn_Btn_MAIL", "frames 80"), Save);
        // No window opens at the mail while the cloth is missing.
        Assert.Null(Line(mail, Window + "Title"));
        JObject quest = Event(noGoods, "Frac_0_1");
        Assert.True((bool)quest["enabled"]);
        Assert.Equal(4, (int)quest["EXE"]);
        // Visiting the mail without the cloth writes step 4's saved value, yet the quest stays on
        // that step.
        Assert.Equal(1, (int)quest["commands"][4]["param_int_save"]);
        Assert.Equal(1000, Gold(GameRun.Profile(noGoods)));
    }

    // Time limits: a quest's cooldown (Frac_0_1_culldown, WaitHours 48) keeps it "Taken" in the office until its hours have
    // passed at sea; the pirates set loose for a number of days (EnableEvent with days, DaysTo_Block) are gone after them.
    [Fact]
    public void ACooldownAndADaysLimitRunOutAsTimePassesAtSea()
    {
        string folder = SavedGame(p => { }, e =>
        {
            SetQuest(e, "Frac_0_1_culldown", true, 0, 0, 10);
            // A limit of one day, which the crossings after the office visit must outlast for the
            // pirates to be gone.
            SetQuest(e, "Pirates_2", true, 0, daysToBlock: 1);
        });
        string screen = Play(folder, OnTheMap, ToPortAurora, Do("press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 5", "screen"), LeaveTown, OverToSanLorca, Save);
        // [0] is the office screen, taken before any hours pass at sea. The state after the
        // crossing is checked in the saved events below.
        Assert.Equal("Taken", Lines(screen, "Canvas/NEW_UI_aditional/QWEST_window/Qwest0/Available")[0]);
        Assert.Equal("2", Lines(screen, "Canvas/NEW_UI_aditional/TownPanel/QwestButton/AvailableQwestsCounter/Label")[0]);
        Assert.False((bool)Event(folder, "Frac_0_1_culldown")["enabled"]);
        Assert.False((bool)Event(folder, "Pirates_2")["enabled"]);
        Assert.Equal(0, (int)Event(folder, "Pirates_2")["DaysTo_Block"]);
    }

    // A fight on the bar has its hours (Fight's second number, 20 for the pirate sloop): left unanswered while the hours pass on
    // the map (ProcessFights), its bar goes, the crew's morale drops, and the pirates wait at their fight step to be met again.
    [Fact]
    public void AFightLeftOnTheBarRunsOutAfterItsHoursAndCostsMorale()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, OnTheMap, ToPortAurora, TakeQuest(1), Accept, LeaveTown, SailTo(0.1f, -0.45f, 100), Do("screen"), SailTo(-0.3f, 0.3f, 600), Save);
        // Exactly one screen shows the sloop on the bar: the one before the long sail. By the end,
        // its bar is gone.
        Assert.Single(Lines(screen, "Canvas/Events/FightBar0/Title"), "Pirate sloop");
        // Morale is read on the two screens: full before, and 98% once the fight ran out
        // unanswered.
        Assert.Equal(new[] { "100%", "98%" }, Lines(screen, "Canvas/NewControlling/MoraleText"));
        JObject pirates = Event(folder, "Pirates_2");
        Assert.True((bool)pirates["enabled"]);
        // The pirates are back at step 0. The hunt still waits at step 3, which a won fight moves
        // to 5, as in the fight-bar test.
        Assert.Equal(0, (int)pirates["EXE"]);
        Assert.Equal(3, (int)Event(folder, "Frac_0_2")["EXE"]);
    }

    // "Pirate hunt" after its won fight waits a day at sea (WaitHours), then pays, a sailor stays ashore (RemoveSailsmans)
    // and the pirates are called off (DisableEvent). With no crew left to remove, the quest still ends.
    [Theory]
    [InlineData(10)]
    [InlineData(0)]
    public void AfterADayAtSeaThePirateHuntPaysAndASailorStaysAshore(int crewOfEachKind)
    {
        string folder = SavedGame(p =>
        {
            foreach (int crew in new[] { Gunners1, Sailors1, Boarders1 }) SetCount(p, crew, crewOfEachKind);
        }, e =>
        {
            // The hunt stands at step 5, where a won fight leaves it, with that step's saved value
            // set.
            SetQuest(e, "Frac_0_2", true, 5, 5, 20);
            // The pirates are still on, so that DisableEvent has something to call off.
            SetQuest(e, "Pirates_2", true, 0, daysToBlock: 2);
        });
        JObject before = GameRun.Profile(folder);
        // Some hours at sea, east of the start.
        string screen = Play(folder, OnTheMap, SailTo(0.7f, -0.5f, 200), Do("frames 80", "screen"), Accept, Save);
        Assert.Equal("The sea lanes are safe again. One of your sailors stays ashore to guard the harbour.", Line(screen, Window + "Text"));
        JObject after = GameRun.Profile(folder);
        int crewBefore = new[] { Gunners1, Sailors1, Boarders1 }.Sum(c => GameRun.Count(before, c));
        int crewAfter = new[] { Gunners1, Sailors1, Boarders1 }.Sum(c => GameRun.Count(after, c));
        // Each crew kind starts at crewOfEachKind. With 10, the three kinds sum to 30 and 29
        // remain. With 0 there is nobody to put ashore, and the sum stays 0, not -1.
        Assert.Equal(System.Math.Max(0, crewBefore - 1), crewAfter);
        Assert.Equal(Gold(before) + 300, Gold(after));
        Assert.Equal(GameRun.Count(before, XpPoint) + 30, GameRun.Count(after, XpPoint));
        Assert.Equal(30, Reputation(after, 0));
        Assert.False((bool)Event(folder, "Frac_0_2")["enabled"]);
        Assert.False((bool)Event(folder, "Pirates_2")["enabled"]);
    }

    // "Rum for the cove" waits for five barrels in the hold (IfHasItem) and the ship in the cove (IfVisitArea): the journal's
    // "show on map" finds the cove behind the goods step; with the rum the cove pays, with less nothing happens there.
    [Theory]
    [InlineData(5)]
    [InlineData(3)]
    public void TheCoveQuestWantsItsRumAndItsPlace(int rum)
    {
        string folder = SavedGame(p => SetCount(p, Rum, rum));
        string screen = Play(folder, OnTheMap, ToPortAurora, TakeQuest(2), Accept, LeaveTown,
            Do("press Canvas/NEW_UI_aditional/UI_journBtn", "frames 2", "press Canvas/Journal/UI_Journal/Btn_Task", "press Canvas/Journal/UI_Journal/Task/Task0", "screen", "press Canvas/Journal/UI_Journal/Task/Task_describe/ShowQuestOnMap", "frames 2"),
            SailTo(0.1f, -0.45f, 650), Do("frames 80", "screen"), Accept, Save);
        Assert.Equal("Bring five barrels of rum to the southern cove.", Line(screen, Journal + "Task/Task_describe/Description"));
        JObject profile = GameRun.Profile(folder);
        JObject quest = Event(folder, "Frac_0_3");
        // Five barrels meet the goods step. With three, the quest stays at step 2 and the cove
        // pays nothing.
        if (rum >= 5)
        {
            Assert.Equal("The lookouts cheer your crew and pay for the rum. They tell of a passage through the reef to the south-east.", Line(screen, Window + "Text"));
            Assert.Equal(new[] { "-5", "+200" }, new[] { 0, 1 }.Select(i => Line(screen, Window + "Reward" + i + "/Count")));
            Assert.Equal(0, GameRun.Count(profile, Rum));
            // The 1000 a new game holds plus the cove's 200.
            Assert.Equal(1200, Gold(profile));
            Assert.False((bool)quest["enabled"]);
            Assert.True((bool)Event(folder, "Micro_1")["enabled"]);
        }
        else
        {
            Assert.DoesNotContain("The lookouts cheer", screen);
            Assert.Equal(rum, GameRun.Count(profile, Rum));
            Assert.True((bool)quest["enabled"]);
            Assert.Equal(2, (int)quest["EXE"]);
        }
    }

    // "Smugglers of San Lorca" ends in a choice (ShowChoiceWindow): turning them in opens a quest that raises the Republic's
    // favour, angers the pirates and lowers San Lorca's prices (SetPriceInTown); taking their money opens one that pays 400
    // piastres and costs the Republic's favour.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheSmugglersChoiceOpensTheQuestOfTheChosenWay(bool turnIn)
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, OnTheMap, ToSanLorca, TakeQuest(1), Accept, Do("screen", "press Canvas/H_Message/MsgWin/" + (turnIn ? "Yes" : "No"), "frames 5",
            "press Canvas/NEW_UI_aditional/BackBtn/Button", "frames 80", "screen"), Accept, Save);
        Assert.Equal("The smugglers' captain offers you 400 piastres to keep quiet.", Line(screen, "Canvas/H_Message/MsgWin/Text"));
        Assert.Equal("Turn them in", Line(screen, "Canvas/H_Message/MsgWin/Yes/Text"));
        Assert.Equal("Take the money", Line(screen, "Canvas/H_Message/MsgWin/No/Text"));
        JObject profile = GameRun.Profile(folder);
        // San Lorca's price level is kept as the saved value of Town_2's first command.
        int sanLorcaPrice = (int)Event(folder, "Town_2")["commands"][0]["param_int_save"];
        Assert.False((bool)Event(folder, "Frac_2_2")["enabled"]);
        if (turnIn)
        {
            Assert.Equal("The smugglers are in irons. San Lorca's merchants lower their prices for you.", Line(screen, Window + "Text"));
            Assert.Equal(new[] { 0, -100, 30 }, new[] { 0, 1, 2 }.Select(f => Reputation(profile, f)));
            // Turning the smugglers in lowers the price to 90, and the gold stays at 1000.
            Assert.Equal(90, sanLorcaPrice);
            Assert.Equal(1000, Gold(profile));
        }
        else
        {
            Assert.Equal("You pocket the smugglers' money. The Republic will hear of it.", Line(screen, Window + "Text"));
            Assert.Equal("+400", Line(screen, Window + "Reward0/Count"));
            Assert.Equal(new[] { 0, 0, -50 }, new[] { 0, 1, 2 }.Select(f => Reputation(profile, f)));
            Assert.Equal(110, sanLorcaPrice);
            // Taking the money leaves the price at 110 and adds 400 to the starting 1000.
            Assert.Equal(1400, Gold(profile));
        }
    }

    // Job 6: ghost ships. The game's server (stand-in) gives two captains' ships; on the map the player sails to one (each run's
    // ghosts stand where its seeded draws put them), the map closes on the sea and she comes at the ship and is beaten: the
    // window pays the ghost-fight reward and her own entry in GhostShips_1.ghost is marked beaten. Started again, only the other
    // is on the map; beaten too, her entry is marked (not the first one's again) and the ghosts' time is kept.
    static string GhostShip(string name)
    {
        // Each ghost is a full ship config turned into JSON. Only the name and the lower-cased ID
        // differ between them.
        return new PlayerShipConfig { playerID = name.ToLower(), playerName = name, shipTovarIndex = 1, Max_HP_case = 600, Max_HP_parus = 600, Max_HP_team = 60,
            Base_Speed = 10, Base_Parus_Open = 5, Base_Maneur = 10, Base_Reload = 8, Base_Precission = 10, Base_Width = 25, Base_Shoot_count = 4,
            Base_Abord_min = 2, Base_Abord_max = 6, Base_Abord_rel = 3, Base_Range = 30, Base_DefCase = 2, Base_DefTeam = 2, Base_DefParu = 2 }.SaveToJsonString();
    }

    [Fact]
    public void AGhostShipFromTheServerIsFoughtAtSeaPaidAndSavedAsBeaten()
    {
        using (var servers = new LocalServers("--ntp-time", "2031-05-06T00:00:00Z"))
        {
            servers.PlayerDatabase(GhostShip, "Anna", "Bart");
            var settings = new Dictionary<string, string>(servers.Settings)
            {
                { "UNITY_REMOTE_CONFIG_FILE", ServicesTests.RemoteConfig(servers.Files, new JObject { ["ghotsShipsStartAfterWins"] = -1 }) }
            };
            // GhostShips_1.ghost lies under the save folder's "default" profile.
            string folder = GameRun.NewSaveFolder(), ghosts = Path.Combine(folder, "default", "GhostShips_1.ghost");
            // Each fight takes a screen with the ghost's first window, then Accept, then 3000
            // frames for the sea fight. The paying window is then accepted and the save made.
            string[] fight = { "screen", "press Canvas/M_Event_ResultWin/MySelf/Window/Accept", "frames 3000", "screen", "press Canvas/M_Event_ResultWin/MySelf/Window/Accept", "frames 80",
                "click H_Core.SaveOnNextFrame", "frames 2", "quit" };

            // These coordinates lead to the ghost this run's seeded draws placed. The second run
            // sails to the other one.
            string first = GameRun.Run(settings, folder, OnTheMap.Concat(SailTo(-0.032f, -0.621f, 400)).Concat(fight).ToArray());
            Assert.Equal(new[] { "The ghost ship of another captain comes at you!", "The ghost ship is beaten. Her hold is yours." }, Lines(first, Window + "Text"));
            int reward = int.Parse(Line(first, Window + "Reward0/Count"));
            // The ghost's reward varies, so only its range is checked, and the same value must
            // reach the saved gold.
            Assert.InRange(reward, 500, 3000);
            JObject profile = GameRun.Profile(folder);
            Assert.Equal(1000 + reward, Gold(profile));
            Assert.Equal(1, (int)profile["analitics"]["battlesWithGhost"]);
            JObject list = JObject.Parse(File.ReadAllText(ghosts));
            // The file keeps the ghosts in its own order, not the order the database was given
            // them. The states match this list entry by entry.
            Assert.Equal(new[] { "Bart", "Anna" }, list["shipsJsonList"].Select(j => (string)JObject.Parse((string)j)["playerName"]));
            // Only the ghost fought is marked 1, and here that is the first entry.
            Assert.Equal(new[] { 1, 0 }, list["shipsStateList"].Values<int>());

            string second = GameRun.Run(settings, folder, OnTheMap.Concat(SailTo(-0.594f, 0.993f, 700)).Concat(fight).ToArray());
            Assert.Equal("The ghost ship is beaten. Her hold is yours.", Line(second, Window + "Text"));
            Assert.Equal(new[] { 1, 1 }, JObject.Parse(File.ReadAllText(ghosts))["shipsStateList"].Values<int>());
            profile = GameRun.Profile(folder);
            Assert.Equal(2, (int)profile["analitics"]["battlesWithGhost"]);
            // The date token is written out as JSON and its quotes trimmed, so it is compared in
            // its ISO form rather than in a culture's DateTime format.
            Assert.Equal("2031-05-06T00:00:00Z", profile["lastTimeGhostShipsGenerate"].ToString(Newtonsoft.Json.Formatting.None).Trim('"'));
        }
    }

    // Job 5: the reef passage (Micro_1, opened by "Rum for the cove") is a sea micro-event: at sea by the reef its location
    // loads with a MicroEvent, whose pirates spawn as the ship comes near; that step done, back on the map its window pays
    // for the chart found, and the next step, the passage the star compass leads to, is on.
    [Fact]
    public void TheReefsMicroEventSpawnsItsPiratesAndPaysForTheChart()
    {
        string folder = SavedGame(p => { }, e => SetQuest(e, "Micro_1", true, 0));
        // SetSail leaves the map for the sea by the reef. Call_Exit returns to the map, where the
        // step's window opens.
        string screen = Play(folder, OnTheMap, SailTo(0.3f, -0.6f, 320), Do("press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 200",
            "click ConfigPanel.Call_Exit", "frames 120", "screen"), Accept, Save);
        Assert.Equal("Pirates lay in wait at the reef. You slip past them and find a chart of the passage in the water.", Line(screen, Window + "Text"));
        Assert.Equal("+100", Line(screen, Window + "Reward0/Count"));
        Assert.Equal(1100, Gold(GameRun.Profile(folder)));
        JObject quest = Event(folder, "Micro_1");
        Assert.True((bool)quest["enabled"]);
        // Step 3 is the passage step the next test starts from.
        Assert.Equal(3, (int)quest["EXE"]);
    }

    // Job 5: the reef's second step, the passage: at sea by it the star compass lights the way; the player sets sail and
    // turns the ship (S) towards it, and on the spot the gates open and the window pays the cache (gold and experience).
    [Fact]
    public void TheStarCompassLeadsToThePassageWhichPaysItsCache()
    {
        string folder = SavedGame(p => { }, e => SetQuest(e, "Micro_1", true, 3));
        JObject before = GameRun.Profile(folder);
        // After A, S is pressed 82 times to turn the ship. Enumerable.Repeat's sequence is passed
        // to Play like the arrays.
        string screen = Play(folder, OnTheMap, SailTo(0.5f, -0.7f, 420), Do("press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 200", "key A"),
            Enumerable.Repeat("key S", 82), Do("frames 600", "screen"), Accept, Save);
        Assert.Equal("Following the stars, you find the passage and the old gates open before you. The pirates' cache is yours.", Line(screen, Window + "Text"));
        Assert.Equal(new[] { "+300", "+20" }, new[] { 0, 1 }.Select(i => Line(screen, Window + "Reward" + i + "/Count")));
        JObject after = GameRun.Profile(folder);
        Assert.Equal(Gold(before) + 300, Gold(after));
        Assert.Equal(GameRun.Count(before, XpPoint) + 20, GameRun.Count(after, XpPoint));
        // Step 7 is the targets step the watchtower test starts from.
        Assert.Equal(7, (int)Event(folder, "Micro_1")["EXE"]);
    }

    // Job 5: the reef's last step, the targets: in the cove the pirates' watchtower (a tower that does not shoot) stands within
    // the broadsides of the ship come from the map; sunk, the window pays and the quest is done.
    [Fact]
    public void TheCovesWatchtowerSunkByTheBroadsidesEndsTheReefQuest()
    {
        string folder = SavedGame(p => { }, e => SetQuest(e, "Micro_1", true, 7));
        string screen = Play(folder, OnTheMap, SailTo(0.46f, -0.77f, 350), Do("press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 1700", "screen"), Accept, Save);
        Assert.Equal("The pirates' watchtower in the cove is sunk. The lookouts pay you for it.", Line(screen, Window + "Text"));
        Assert.Equal("+200", Line(screen, Window + "Reward0/Count"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1200, Gold(profile));
        Assert.Equal(1, (int)profile["statistics"]["kills"]);
        JObject quest = Event(folder, "Micro_1");
        Assert.False((bool)quest["enabled"]);
        // The quest ends past its last step, at 9, and is switched off.
        Assert.Equal(9, (int)quest["EXE"]);
    }
}
