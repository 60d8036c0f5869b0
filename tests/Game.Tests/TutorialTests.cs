// The academy tutorials: lessons taken in the academy's office and played through as the player does, a lesson left halfway,
// and the first tutorial started again.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

public class TutorialTests
{
    // Item indexes of ItemsList.txt (column - 1).
    const int SkillPoint = 9, XpPoint = 10, AcademyCargo = 7;

    // From the map the player sails to the academy (south-west of the start), goes ashore and opens the academy's office.
    static readonly string[] ToAcademy = { "frames 600", "click NewGlobalMap.ShipGotoCoords -0.938 -0.822", "frames 1250" };
    static readonly string[] ToAcademyOffice = ToAcademy.Concat(new[] { "press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 5" }).ToArray();
    const string Accept = "press Canvas/M_Event_ResultWin/MySelf/Window/Accept";
    const string Window = "Canvas/M_Event_ResultWin/MySelf/Window/Text";
    const string Task = "Canvas/NEW_UI_aditional/TaskWindow/Text";
    const string Gold = "Canvas/NEW_UI_aditional/MoneyOut/Piastres";
    const string SpeedUp = "press Canvas/NEW_UI_aditional/ButtonSpeedUpDown";
    static readonly string[] Save = { "frames 70", "click H_Core.SaveOnNextFrame", "frames 2" };

    // The wind lesson up to its first task: the lesson's sea, the wind's window read.
    static readonly string[] WindLessonBegun = { "press Canvas/NEW_UI_aditional/QWEST_window/Qwest0", "frames 20", "screen", Accept, "frames 5", "screen" };

    /// <summary>
    /// The lessons are numbered from 1 and their buttons from 0: Lesson(9) presses Qwest8.
    /// </summary>
    static string[] Lesson(int number) { return new[] { "press Canvas/NEW_UI_aditional/QWEST_window/Qwest" + (number - 1), "frames 20" }; }

    /// <summary>
    /// A key is held by repeating it, one command each time.
    /// </summary>
    static string[] Hold(string key, int frames) { return Enumerable.Repeat("key " + key, frames).ToArray(); }

    [Fact]
    public void TheWindLessonTurnsTheShipSetsSailSpeedsUpAtSeaAndOnTheMap()
    {
        string folder = GameRun.NewSaveFolder();
        // Turning: W turns left, S right; the lesson stops the turn as soon as the stern is to the wind, whichever side it comes from.
        string screen = Play(folder, ToAcademyOffice, Do("screen"), WindLessonBegun, Hold("W", 80), Hold("S", 200), Do("frames 60", "screen", Accept, "frames 5",
            "key A", "frames 160", "screen", Accept, "frames 5", SpeedUp, "frames 250", "screen", Accept, "frames 5",
            SpeedUp, "frames 60", "screen", "click ConfigPanel.Call_Exit", "frames 100"), Save);

        Assert.Equal(new[] { "Wind and sails", "The second sea fight", "Buy low, sell high", "The captain's skills" },
            new[] { 0, 7, 8, 9 }.Select(i => Line(screen, "Canvas/NEW_UI_aditional/QWEST_window/Qwest" + i + "/Title")));
        // Line ends are normalised, and each window's text runs until the next Canvas/ line, so
        // multi-line texts stay whole.
        Assert.Equal(new[]
        {
            "The arrow on the sea shows where the wind blows.\n\nA ship sails fastest with the wind at her stern.",
            "Now set sail and reach the blue circle.",
            "Time runs faster with the speed-up button.",
            "The speed-up button works on the map too.",
        }, string.Join("\n", screen.Split('\n').Select(l => l.TrimEnd('\r'))).Split(Window + ": ").Skip(1).Select(w => w.Split("\nCanvas/")[0]).Distinct());
        Assert.Equal("Turn the ship with the wind: hold W or S.", Line(screen, Task));
        // The lesson is over: its task and windows are gone, the academy's step is cleared, the lesson's 100 paid when the
        // player leaves the town, its event done with.
        string last = screen.Substring(screen.LastIndexOf("Canvas/NewGlobalMap/Timer"));
        Assert.DoesNotContain(Window, last);
        Assert.DoesNotContain(Task, last);
        Assert.Equal("", (string)Prefs(folder)["_current_academy_quest"]);
        // 1000 + 100 for the lesson.
        Assert.Equal(1100, (int)GameRun.Profile(folder)["piastresAmount"]);
        Assert.False((bool)Event(folder, "t_quest_1")["enabled"]);
    }

    [Fact]
    public void ALessonLeftHalfwayKeepsNothingAndIsReportedAndClearedOnTheNextStart()
    {
        string folder = GameRun.NewSaveFolder();
        // The game is saved before and during the lesson, then quits without finishing it.
        GameRun.Run(folder, ToAcademyOffice.Concat(Save).Concat(WindLessonBegun).Concat(Save).Concat(new[] { "quit" }).ToArray());
        JObject prefs = Prefs(folder);
        Assert.Equal("t_quest_1", (string)prefs["_current_academy_quest"]);
        Assert.Equal("01_01_QuestPreparation", (string)prefs["_current_academy_quest_step"]);
        // The lesson's noon was not saved, nor its sea: the profile is the one saved in the academy.
        Assert.NotEqual(12f, (float)GameRun.Profile(folder)["map"]["time"]);

        // A new start, with nothing but waiting.
        string again = GameRun.Run(folder, "frames 600", "screen", "quit");
        Assert.Contains("Canvas/NewGlobalMap/DateOutput", again);
        Assert.Equal("", (string)Prefs(folder)["_current_academy_quest"]);
        Assert.Equal("", (string)Prefs(folder)["_current_academy_quest_step"]);
    }

    [Fact]
    public void TheTradeLessonBuysTheCargoCheapInTheAcademyAndSellsItDearInSanLorca()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, ToAcademyOffice, Lesson(9), Do("frames 40", "screen", Accept, "frames 10",
            // The cheap town is the academy itself: the player goes ashore again, opens the market's goods and buys the cargo.
            "press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 120", "screen",
            "press Canvas/NEW_UI_aditional/UI_conf/Trum", "frames 2", "click ConfigPanel.Show_MARKET_TOWAR NONE", "frames 2",
            "press Canvas/NEW_UI_aditional/UI_slot_predlog/ItemsPredlog_LIST/ItemPredlog(Clone)", "frames 2",
            "screen", "press Canvas/NEW_UI_aditional/FF_PANEL/FF_BuySimple", "frames 5", "screen",
            // Out at sea the lesson shows the dear town and sails there.
            "click ConfigPanel.Call_Exit", "frames 200", "screen", Accept, "frames 1000", "screen",
            "press Canvas/NEW_UI_aditional/UI_conf/Trum", "frames 2", "press Canvas/NEW_UI_aditional/Trum_managment_new/Trum0", "frames 2", "press Canvas/NEW_UI_aditional/UI_Hold/Category5", "frames 2",
            "press Canvas/NEW_UI_aditional/UI_Hold/ItemsPanel/Scroll/ItemList/Item3", "frames 2", "screen", "press Canvas/NEW_UI_aditional/FF_PANEL/FF_Sell", "frames 5",
            "screen", Accept, "frames 5", "click ConfigPanel.Call_Exit", "frames 100"), Save);

        string[] windows = string.Join("\n", screen.Split('\n').Select(l => l.TrimEnd('\r'))).Split(Window + ": ").Skip(1).Select(w => w.Split("\nCanvas/")[0]).Distinct().ToArray();
        Assert.Equal(new[]
        {
            "A town on the map sells the academy's cargo cheap.\n\nBuy the cargo there.",
            "Another town pays well for this cargo.\n\nSell the cargo there.",
            "The lesson is learnt. Here is your reward.",
        }, windows);
        Assert.Equal(new[] { "-50%", "+50%" }, Lines(screen, "Canvas/NEW_UI_aditional/TownPanel/Offers/Output").Distinct());
        // Bought at 50 with the academy's -50%, sold at 42 with San Lorca's +50%, then the lesson's 300.
        Assert.Equal("25", Line(screen, "Canvas/NEW_UI_aditional/FF_PANEL/FF_BuySimple/PriceAll"));
        // 42 x 150% = 63.
        Assert.Equal("63", Line(screen, "Canvas/NEW_UI_aditional/FF_PANEL/FF_Sell/PriceAll"));
        // 1000 - 25 = 975; 975 + 63 = 1038; 1038 + 300 = 1338.
        Assert.Equal(new[] { "1000", "975", "1038", "1338" }, Lines(screen, Gold).Distinct());
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1338, (int)profile["piastresAmount"]);
        Assert.Equal(0, Count(profile, AcademyCargo));
        JObject lesson = Event(folder, "t_quest_9");
        Assert.False((bool)lesson["enabled"]);
        // The towns' prices are back to normal.
        Assert.Equal(100, (int)Event(folder, "Town_2")["commands"][0]["param_int_save"]);
        Assert.Equal(100, (int)Event(folder, "Town_Academy")["commands"][0]["param_int_save"]);
    }

    [Fact]
    public void LeavingTheCheapTownWithoutBuyingTakesTheTradeLessonBackToTheVisit()
    {
        string folder = GameRun.NewSaveFolder();
        string[] market = { "press Canvas/NEW_UI_aditional/UI_conf/Trum", "frames 2", "click ConfigPanel.Show_MARKET_TOWAR NONE", "frames 2",
            "press Canvas/NEW_UI_aditional/UI_slot_predlog/ItemsPredlog_LIST/ItemPredlog(Clone)", "frames 2", "screen", "press Canvas/NEW_UI_aditional/BackBtn/Button", "frames 2" };
        string screen = Play(folder, ToAcademyOffice, Lesson(9), Do("frames 40", Accept, "frames 10", "press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 120"),
            market, Do("click ConfigPanel.Call_Exit", "frames 60"), Save, Do("press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 120"), market);

        // Left unbought, the cargo goes off the market and the lesson waits for the visit again; the next visit offers it again.
        Assert.Equal(3, (int)Event(folder, "t_quest_9")["EXE"]);
        // The cargo is offered once on each of the two visits.
        Assert.Equal(2, Lines(screen, "Canvas/NEW_UI_aditional/UI_slot_details/DescName").Count(n => n == "Academy cargo"));
        Assert.Equal("1000", Line(screen, Gold));
    }

    [Fact]
    public void TheSkillsLessonTeachesOnALessonProfileThenGivesTheRealOneBackWithTheTutorAchievement()
    {
        string folder = GameRun.NewSaveFolder();
        // The captain's skill book read once before the office (the book's Skills is awake from then on).
        string[] office = ToAcademy.Concat(new[] { "click ConfigPanel.CallHeroXP", "frames 2", "press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 5" }).ToArray();
        string screen = Play(folder, office, Lesson(10), Do("screen", "press Canvas/NEW_UI_aditional/UI_conf/HeroXP", "frames 5", "screen", Accept, "frames 5",
            "press Canvas/NEW_UI_aditional/Skills/Skill5", "frames 5", "screen", "press Canvas/NEW_UI_aditional/Skills/LearnBtn(Clone)", "frames 10", "screen", Accept, "frames 10",
            "click ConfigPanel.Call_Exit", "frames 100"), Save);

        // The lesson's profile has two skill points; the real captain has one and keeps it.
        Assert.Contains("Canvas/NEW_UI_aditional/Skills/BookPanel/BooksHave: 2", screen);
        Assert.Equal("Skill points teach the captain new skills. Choose a skill and learn it.", Line(screen, Task));
        Assert.Contains("Canvas/NEW_UI_aditional/Skills/Desription: Sharpshooter: the cannons hit more often.", screen);
        Assert.Equal("The lesson is learnt. Here is your reward.", Line(screen, Window));
        Assert.Equal(1, (int)Prefs(folder)["Achievement_Tutor"]);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1, Count(profile, SkillPoint));
        // The skill learnt during the lesson belongs to the lesson's profile and is not kept.
        Assert.Equal(0, (int)profile["skills"]["shootPrecision"]);
        // 1000 + 200 for the lesson.
        Assert.Equal(1200, (int)profile["piastresAmount"]);
        Assert.False((bool)Event(folder, "t_quest_10")["enabled"]);
    }

    [Fact]
    public void RunTutorialOrThePauseMenuStartsTheFirstTutorialAgainFromTheStart()
    {
        // Both ways of starting the tutorial again are checked with the same steps.
        foreach (string[] replay in new[] { new[] { "click H_Core.RunTutorial" }, new[] { "press Canvas/NEW_UI_aditional/PauseBt", "frames 2", "press Canvas/H_Menu/Menu/PlayTutorial" } })
        {
            string folder = GameRun.NewSaveFolder();
            // The respawn point is saved on purpose before the save, so that the tutorial's start
            // is what gets written.
            GameRun.Run(folder, ToAcademy.Concat(replay).Concat(new[] { "frames 60", "click NewGlobalMap.SaveRespawnParameters" }).Concat(Save)
                .Concat(new[] { "quit" }).ToArray());
            JObject profile = GameRun.Profile(folder);
            // The town entered before counted as the tutorial's end; started again, it is not finished, the ship is back at the
            // tutorial's start and the experience points are gone.
            Assert.False((bool)profile["tutorialFinished"]);
            // Compared to three decimal places.
            Assert.Equal(0.13f, (float)profile["respawnPosX"], 3);
            Assert.Equal(0.13f, (float)profile["respawnPosY"], 3);
            Assert.Equal(0, Count(profile, XpPoint));
        }
    }
}
