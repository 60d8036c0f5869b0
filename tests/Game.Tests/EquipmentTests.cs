// Ship configuration: equipment, crew by deck, officers, the captain's skills.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

/// <summary>
/// Each test scripts a game run as a list of commands, plays it on a save folder, then checks the
/// text the run gives back and, where the script ends with Save, the profile written to that
/// folder. A folder can be played more than once: a run without Save leaves the profile as it was,
/// so the next run starts from the same state.
/// </summary>
public class EquipmentTests
{
    // Item indexes of ItemsList.txt (column - 1), and entries of the starter profile's items.
    const int SkillPoint = 9, XpPoint = 10, Sailor1 = 39, Sailor2 = 40;
    /// <summary>
    /// Slot 42's saved value after a sail officer is assigned, as the officer test checks.
    /// </summary>
    const int SailOfficerEntry = 11;

    /// <summary>
    /// Lets the game run 600 frames before any scripted press.
    /// </summary>
    static readonly string[] Start = { "frames 600" };
    /// <summary>
    /// Waits, asks the game to save on the next frame and gives it two frames to do so. It must
    /// come before the quit that Play appends, or nothing is written to the profile.
    /// </summary>
    static readonly string[] Save = { "frames 70", "click H_Core.SaveOnNextFrame", "frames 2" };
    // The game starts on the map; the map closed, the ship is in Port Aurora and the config bar shows.
    const string Bar = "Canvas/NEW_UI_aditional/UI_conf/";
    /// <summary>
    /// The 120 frames after SetSail let the scene settle before the config bar is pressed.
    /// </summary>
    static readonly string[] Ashore = { "press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 120" };
    // The equipment window first: the crew window that the start leaves open is closed by it.
    static readonly string[] OpenCrew = Ashore.Concat(new[] { "press " + Bar + "Equipment", "frames 1", "press " + Bar + "Team", "frames 2" }).ToArray();
    /// <summary>
    /// Opens the skill book from the config bar once the ship is out.
    /// </summary>
    static readonly string[] OpenSkills = Ashore.Concat(new[] { "press " + Bar + "HeroXP", "frames 2" }).ToArray();
    const string Info = "Canvas/NEW_UI_aditional/Info_ship/";
    const string Book = "Canvas/NEW_UI_aditional/Skills/";
    const string Decks = "Canvas/NEW_UI_aditional/Team_managment_new/Decks/";
    const string Officers = Decks + "OfficersWindow/";
    const string Window = "Canvas/NEW_UI_aditional/UI_Equip/";
    const string Details = "Canvas/NEW_UI_aditional/UI_slot_details/";
    const string OfferItem = "Canvas/NEW_UI_aditional/UI_slot_predlog/ItemsPredlog_LIST/ItemPredlog(Clone)";

    /// <summary>
    /// Flattens the command groups in their given order and appends quit, so every run ends on its
    /// own. A group that is empty adds nothing.
    /// </summary>
    static string Play(string folder, params IEnumerable<string>[] parts)
    {
        return GameRun.Run(folder, parts.SelectMany(p => p).Concat(new[] { "quit" }).ToArray());
    }

    [Fact]
    public void ASkillIsLearntForAPointAndTheShipSailsFaster()
    {
        string folder = GameRun.NewSaveFolder();
        // This run has no Save, so the run below starts from the same profile: one skill point and
        // speed 15.
        string before = Play(folder, Start, OpenSkills, Do("press " + Book + "Skill9", "frames 1", "screen"));
        Assert.Equal("Navigator: the ship sails faster.", Line(before, Book + "Desription"));
        Assert.Equal("+1 speed", Line(before, Book + "Level0"));
        Assert.Equal("Learn", Line(before, Book + "LearnBtn/Text"));
        Assert.Equal("15", Line(before, Info + "Speed"));

        // Learnt, the last point is spent: Learn is pressed again in vain.
        string after = Play(folder, Start, OpenSkills, Do("press " + Book + "Skill9", "frames 1", "press " + Book + "LearnBtn", "frames 2", "screen",
            "press " + Book + "LearnBtn", "frames 2"), Save);
        // The only point went on Navigator, so the book count is 0 and the Learn button is gone.
        // The profile confirms the second press spent nothing and the skill is at level 1.
        Assert.Equal("0", Line(after, Book + "BookPanel/BooksHave"));
        Assert.Null(Line(after, Book + "LearnBtn/Text"));
        Assert.Equal("16", Line(after, Info + "Speed"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1, (int)profile["skills"]["sailsSpeed"]);
        Assert.Equal(0, Count(profile, SkillPoint));
    }

    [Fact]
    public void WritingTheBookTurnsFiftyXpIntoAPointAndIsRefusedBelowFifty()
    {
        string folder = GameRun.NewSaveFolder();
        // The book is written twice. The first time turns 50 of the starting 60 XP into a point,
        // taking the points from 1 to 2. The second time finds 10 XP and is refused, so the
        // profile ends with 2 points and 10 XP.
        string screen = Play(folder, Start, OpenSkills, Do("press " + Book + "BookPanel/WriteBook", "frames 1", "screen", "press Canvas/H_Message/MsgWin/Yes", "frames 2", "screen",
            "press " + Book + "BookPanel/WriteBook", "frames 1", "screen", "press Canvas/H_Message/MsgWin/Yes", "frames 1"), Save);
        Assert.Contains("H_Message/MsgWin/Text: Write down 50 experience points as a skill point?", screen);
        Assert.Contains(Book + "BookPanel/BooksHave: 2", screen);
        Assert.Equal("Not enough experience: 50 points are needed.", Line(screen, "Canvas/H_Message/MsgWin/Text"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(2, Count(profile, SkillPoint));
        Assert.Equal(10, Count(profile, XpPoint));
    }

    [Fact]
    public void LearningOneSkillOfAPairLocksTheOtherAndNoPointOffersNoLearning()
    {
        // The trace runs as follows: learning Skill9 spends the point and writing the book brings
        // one back. Then three dumps are taken: Skill8 (the other of Skill9's pair), Skill4, and
        // Skill0 after Skill4 is learnt with that point.
        string screen = Play(GameRun.NewSaveFolder(), Start, OpenSkills, Do("press " + Book + "Skill9", "press " + Book + "LearnBtn", "frames 1",
            "press " + Book + "BookPanel/WriteBook", "press Canvas/H_Message/MsgWin/Yes", "frames 2", "press " + Book + "Skill8", "frames 1", "screen",
            "press " + Book + "Skill4", "frames 1", "screen", "press " + Book + "LearnBtn", "press " + Book + "Skill0", "frames 1", "screen"));
        // Each dump holds one BooksHave line, so splitting on it gives the text before the first
        // dump plus one part per dump: 4 parts for 3 dumps. parts[1] is Skill8, parts[2] is
        // Skill4, and parts[3] starts with the count of 0 left after learning.
        string[] parts = screen.Split(new[] { Book + "BookPanel/BooksHave: " }, System.StringSplitOptions.None);
        Assert.Equal(4, parts.Length);
        Assert.DoesNotContain("LearnBtn/Text", parts[1]);
        Assert.Contains("LearnBtn/Text: Learn", parts[2]);
        Assert.StartsWith("0", parts[3]);
        Assert.DoesNotContain("LearnBtn/Text", parts[3]);
    }

    [Fact]
    public void ResettingTheSkillsGivesThePointsBackButTwoAndIsOfferedFromThreeLevels()
    {
        // With no skill learnt, the book offers no Reset.
        string fresh = Play(GameRun.NewSaveFolder(), Start, OpenSkills, Do("screen"));
        Assert.Null(Line(fresh, Book + "ResetBtn/Text"));

        // Two skills at level 2 make four levels, enough for Reset to be offered. With the one
        // starting point, 1 + 4 − 2 leaves the 3 points checked below.
        string folder = GameRun.SavedGame(p =>
        {
            p["skills"]["sailsSpeed"] = 2;
            p["skills"]["shootDistance"] = 2;
        });
        string screen = Play(folder, Start, OpenSkills, Do("screen", "press " + Book + "ResetBtn", "frames 1", "screen", "press Canvas/H_Message/MsgWin/Yes", "frames 2", "screen"), Save);
        Assert.Contains(Book + "ResetBtn/Text: Reset", screen);
        Assert.Contains("H_Message/MsgWin/Text: Reset the skills? The skill points spent come back.", screen);
        Assert.Equal("3", Line(screen, Book + "BookPanel/BooksHave"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(0, (int)profile["skills"]["sailsSpeed"]);
        Assert.Equal(0, (int)profile["skills"]["shootDistance"]);
        Assert.Equal(3, Count(profile, SkillPoint));
    }

    [Fact]
    public void TheCrewWindowListsTheCrewByDeckAndOpensACrewmansCard()
    {
        // The first dump is taken before the crewman is pressed and the card is closed after the
        // second. So the card's title shows in exactly one dump.
        string screen = Play(GameRun.NewSaveFolder(), Start, OpenCrew, Do("screen", "press " + Decks + "ShipDecks/ParuDeck/Crew/Crewman1(Clone)", "frames 1", "screen",
            "press " + Decks + "CrewmanInfo/Close", "frames 1"));
        Assert.Equal("X 10", Line(screen, Decks + "ShipDecks/ParuDeck/Crew/Crewman1(Clone)/Count/Text"));
        Assert.Equal("X 10", Line(screen, Decks + "ShipDecks/AboardDeck/Crew/Crewman1(Clone)/Count/Text"));
        Assert.Equal("X 10", Line(screen, Decks + "ShipDecks/CanonDeck/Crew/Crewman1(Clone)/Count/Text"));
        Assert.Equal("X 2", Line(screen, Decks + "ShipDecks/WoundedDeck/Crew/Crewman1(Clone)/Count/Text"));
        // His body opens his card; its Close hides it.
        Assert.Equal(new[] { "Sailor, rank 1" }, Lines(screen, Decks + "CrewmanInfo/Title"));
        Assert.Equal("10", Line(screen, Decks + "CrewmanInfo/Count"));
        Assert.Contains(Decks + "CrewmanInfo/Stats/CrewmanStat(Clone)/Title: Sail efficiency", screen);
        Assert.Contains(Decks + "CrewmanInfo/Stats/CrewmanStat(Clone)/Value: +10%", screen);
    }

    [Fact]
    public void UpgradingACrewmanCostsHisRankPlusOneXpAndIsNotOfferedWithout()
    {
        string folder = GameRun.NewSaveFolder();
        // The Action button on a rank 1 sailor upgrades one of the ten to rank 2 for rank + 1 = 2
        // XP, taking XP from 60 to 58.
        string screen = Play(folder, Start, OpenCrew, Do("press " + Decks + "ShipDecks/ParuDeck/Crew/Crewman1(Clone)/Action", "frames 2", "screen"), Save);
        Assert.Equal("X 9", Line(screen, Decks + "ShipDecks/ParuDeck/Crew/Crewman1(Clone)/Count/Text"));
        Assert.Equal("X 1", Line(screen, Decks + "ShipDecks/ParuDeck/Crew/Crewman2(Clone)/Count/Text"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(9, Count(profile, Sailor1));
        Assert.Equal(1, Count(profile, Sailor2));
        Assert.Equal(58, Count(profile, XpPoint));

        // Every XP stack in the profile is cut to 1, below the 2 the upgrade needs.
        string poor = GameRun.SavedGame(p =>
        {
            var products = (JArray)p["itemProduct"];
            for (int i = 0; i < products.Count; i++)
                if ((int)products[i] == XpPoint) p["itemCount"][i] = 1;
        });
        // With too little XP the Action button shows no text and the press changes nothing.
        string refused = Play(poor, Start, OpenCrew, Do("screen", "press " + Decks + "ShipDecks/ParuDeck/Crew/Crewman1(Clone)/Action", "frames 2"), Save);
        Assert.DoesNotContain("/Action/Text", refused);
        profile = GameRun.Profile(poor);
        Assert.Equal(10, Count(profile, Sailor1));
        Assert.Equal(1, Count(profile, XpPoint));
    }

    [Fact]
    public void ASailOfficerIsAssignedToHisDeckThenRemovedAndTheShipFollows()
    {
        string folder = GameRun.NewSaveFolder();
        // Save sits between assigning and removing the officer, so the profile keeps him in slot
        // 42 while the last dump shows him removed. Contains checks read the dump taken while he
        // is assigned: speed 15 + 2 = 17. The equality checks expect the values after removal.
        string screen = Play(folder, Start, OpenCrew, Do("press " + Decks + "ShipDecks/ParuDeck/ParuOfficers/Officer0", "frames 1", "screen",
            "press " + Officers + "Action", "frames 2", "screen"), Save, Do("press " + Officers + "Action", "frames 2", "screen"));
        Assert.Equal("Sail officers", Line(screen, Officers + "Title"));
        Assert.Equal("Boatswain", Line(screen, Officers + "OfficerTitle"));
        Assert.Contains(Officers + "Stats/OfficerStat(Clone)/Value: +2", screen);
        Assert.Contains(Officers + "Action/Text: Unequip", screen);
        Assert.Contains(Info + "Speed: 17", screen);
        Assert.Contains(Info + "DefenceSails: 2", screen);
        Assert.Equal("Assign", Line(screen, Officers + "Action/Text"));
        Assert.Equal("15", Line(screen, Info + "Speed"));
        Assert.Equal(SailOfficerEntry, (int)GameRun.Profile(folder)["allSlotsEqIndx"][42]);
    }

    [Fact]
    public void TheEquipmentWindowListsSpareItemsMarksTheSailSlotAndComparesWithTheEquippedSail()
    {
        // Actions is declared further down the class. A constant's place in the class does not
        // matter to its use here.
        string screen = Play(GameRun.NewSaveFolder(), Start, Ashore, Do("press " + Bar + "Equipment", "frames 2",
            "click UI_Equip.SelectCategory Parus", "press " + Window + "Compare", "press " + Window + "SlotsPanel/Slot0",
            "frames 1", "screen", "press " + Details + "MainSlot", "frames 1",
            // At sea the spare sail offered is not fitted: the equip button is not there.
            "press " + OfferItem, "frames 1", "press " + Actions + "FF_Equip", "frames 2", "press " + Details + "MainSlot", "frames 1", "screen"));
        // Counts across both dumps of the run, not per dump.
        Assert.Equal(4, screen.Split('\n').Count(l => l.StartsWith(Window + "ItemList/Item(Clone)/Amount: 1")));
        Assert.Contains(Window + "SlotsPanel/EquipSlotSelector_Slot0/Text", screen);
        // Only slot 0 carries the sail selector mark; no mark for slot 3 exists on this ship.
        Assert.DoesNotContain("EquipSlotSelector_Slot3", screen);
        Assert.Equal("Silk sails", Line(screen, Window + "ComparePanel/item1Name"));
        Assert.Equal("(CARGO HOLD)", Line(screen, Window + "ComparePanel/item1Hold"));
        Assert.Equal("Canvas sails", Line(screen, Window + "ComparePanel/item2Name"));
        // The second dump, taken after Equip was pressed at sea, still describes the canvas sails
        // in the main slot.
        Assert.Equal("Canvas sails", Line(screen, Details + "DescName"));
        Assert.Equal("Plain sails.", Line(screen, Details + "Describe"));
        Assert.Equal("Only a port's shipyard refits the ship", Line(screen, "Canvas/NEW_UI_aditional/FF_PANEL/FF_NoReconfig/Text"));
    }

    /// <summary>
    /// FlagEntry and SpareSailEntry are values stored in allSlotsEqIndx, which holds for each slot
    /// an index into the profile's item lists (as the slot 59 lookup further down uses it), or −1
    /// for an empty slot. Sails02 is an item index counted in the profile.
    /// </summary>
    const int FlagEntry = 12, SpareSailEntry = 9, Sails02 = 15;

    [Fact]
    public void AFlagIsHoistedFromTheDecorWindowAndComesBackWithTheProfile()
    {
        string folder = GameRun.NewSaveFolder();
        // The same route to the flag slot is played twice. The second run has no Save and only
        // reads the flag that the first run saved in slot 51.
        string[] flagSlot = Ashore.Concat(new[] { "press " + Bar + "Decor", "frames 2", "click EquipSlot_new.ClickME", "frames 1" }).ToArray();
        string screen = Play(folder, Start, flagSlot, Do("screen", "press " + OfferItem, "frames 2"), Save);
        Assert.Contains("UI_slot_predlog/ItemsPredlog_LIST/ItemPredlog(Clone)", screen);
        Assert.Equal(FlagEntry, (int)GameRun.Profile(folder)["allSlotsEqIndx"][51]);

        string again = Play(folder, Start, flagSlot, Do("screen"));
        Assert.Equal("Black flag", Line(again, Details + "DescName"));
    }

    /// <summary>
    /// Leaves the config screen, loads the map, sets the slow motion and sails to the given map
    /// coordinates, then waits 400 frames. Unlike Ashore it presses no SetSail. The totem test
    /// counts this trip as 30 hours at sea.
    /// </summary>
    static readonly string[] ToPortAurora = { "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0", "frames 5", "click H_Core.SetSlowMo_nonstatc 4", "click NewGlobalMap.ShipGotoCoords -0.7154 0.015", "frames 400" };

    [Fact]
    public void InPortASpareSailIsEquippedInPlaceOfTheOldAndTheShipSailsFaster()
    {
        string folder = GameRun.NewSaveFolder();
        // In port the offered spare sail can be fitted: the first dump shows the Equip button and
        // speed 15, and the second shows speed 18.
        string screen = Play(folder, Start, ToPortAurora, Do("press " + Bar + "Equipment", "frames 2", "click EquipSlot_new.ClickME", "frames 1",
            "press " + OfferItem, "frames 1", "screen", "press " + Actions + "FF_Equip", "frames 2", "screen"), Save);
        Assert.Contains("Canvas/NEW_UI_aditional/FF_PANEL/FF_Equip/Text: Equip", screen);
        Assert.Contains(Info + "Speed: 15", screen);
        Assert.Equal("18", Line(screen, Info + "Speed"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(SpareSailEntry, (int)profile["allSlotsEqIndx"][0]);
        Assert.Equal(1, GameRun.Count(profile, Sails02));
    }

    [Fact]
    public void ALockedPerkSlotIsBoughtForItsPriceAndRefusedWithoutTheGold()
    {
        // The dump before Yes shows the slot's price on the confirm button.
        string[] buySlot = { "click ConfigPanel.CallEquipment", "frames 2", "click EquipSlot_new@Slot1.ClickME", "frames 1", "screen", "press Canvas/H_Message/MsgWin/Yes", "frames 2" };
        string poor = GameRun.NewSaveFolder();
        // A new profile holds 1000, under the 5000 price, so Yes buys nothing and the purse stays
        // at 1000.
        string screen = Play(poor, Start, buySlot, Save);
        Assert.Equal("Open for 5000", Line(screen, "Canvas/H_Message/MsgWin/Yes/Text"));
        JObject profile = GameRun.Profile(poor);
        Assert.False((bool)profile["buyedPerkSlots"][1]);
        Assert.Equal(1000, (int)profile["piastresAmount"]);

        // With 6000 the slot is bought and 6000 − 5000 leaves 1000. Only slot 1 is bought; slot 2
        // stays locked.
        string rich = GameRun.SavedGame(p => p["piastresAmount"] = 6000);
        Play(rich, Start, buySlot, Save);
        profile = GameRun.Profile(rich);
        Assert.True((bool)profile["buyedPerkSlots"][1]);
        Assert.False((bool)profile["buyedPerkSlots"][2]);
        Assert.Equal(1000, (int)profile["piastresAmount"]);
    }

    const int Boarder1 = 44;

    [Fact]
    public void ACrewmanDraggedOntoAnotherDeckServesThere()
    {
        string folder = GameRun.NewSaveFolder();
        // One sailor moves from the sail deck to the boarding deck, 10 → 9 and 10 → 11. In the
        // profile he changes item, so there are 9 Sailor1 and 11 Boarder1.
        string screen = Play(folder, Start, OpenCrew, Do("drag " + Decks + "ShipDecks/ParuDeck/Crew/Crewman1(Clone) " + Decks + "ShipDecks/AboardDeck", "frames 2", "screen"), Save);
        Assert.Equal("X 9", Line(screen, Decks + "ShipDecks/ParuDeck/Crew/Crewman1(Clone)/Count/Text"));
        Assert.Equal("X 11", Line(screen, Decks + "ShipDecks/AboardDeck/Crew/Crewman1(Clone)/Count/Text"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(9, Count(profile, Sailor1));
        Assert.Equal(11, Count(profile, Boarder1));
    }

    [Fact]
    public void InPortTheSailDraggedOffItsSlotGoesToTheHoldAndAtSeaItStays()
    {
        // Drags the sail in slot 0 out to the item list. The same script runs at sea and in port.
        string[] dragSail = { "click ConfigPanel.CallEquipment", "frames 2", "drag " + Window + "SlotsPanel/Slot0 " + Window + "ItemList", "frames 2", "screen" };
        string atSea = GameRun.NewSaveFolder();
        // At sea the drag is refused: speed stays 15 and slot 0 keeps entry 1.
        Assert.Equal("15", Line(Play(atSea, Start, dragSail, Save), Info + "Speed"));
        Assert.Equal(1, (int)GameRun.Profile(atSea)["allSlotsEqIndx"][0]);

        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, Start, ToPortAurora, dragSail, Save);
        // In port slot 0 is emptied (−1) and, with no sail, speed drops from 15 to 10.
        Assert.Equal("10", Line(screen, Info + "Speed"));
        Assert.Equal(-1, (int)GameRun.Profile(folder)["allSlotsEqIndx"][0]);
    }

    const int ShipS3 = 13;

    [Fact]
    public void InPortASailDraggedOntoTheOtherSailSlotMovesThere()
    {
        string folder = GameRun.SavedGame(p => p["itemProduct"][(int)p["allSlotsEqIndx"][59]] = ShipS3);
        // The entry in slot 0 is read before the run so the test can check that the same entry
        // arrives in slot 3.
        int sail = (int)GameRun.Profile(folder)["allSlotsEqIndx"][0];
        Play(folder, Start, ToPortAurora, Do("frames 200", "press " + Bar + "Equipment", "frames 2",
            "drag " + Window + "SlotsPanel/Slot0 " + Window + "SlotsPanel/Slot3", "frames 2"), Save);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(-1, (int)profile["allSlotsEqIndx"][0]);
        Assert.Equal(sail, (int)profile["allSlotsEqIndx"][3]);
    }

    const string Customize = "Canvas/NEW_UI_aditional/UI_conf_decor_mobile/";
    const string FactionWindow = "Canvas/NEW_UI_aditional/UI_faction_change_mobile/";

    [Fact]
    public void AFlagDroppedOnTheCustomisationFlagSlotIsHoistedAndTakenOffAfterARestart()
    {
        string folder = GameRun.NewSaveFolder();
        string[] open = { "press Canvas/NEW_UI_aditional/CustomizeBtn", "frames 1" };
        // Dropping the customisation list's item on the flag slot hoists it. The second run is a
        // new start on the saved profile, and pressing the filled slot empties it.
        Play(folder, Start, open, Do("drag " + Customize + "Items/Content/CustomizeItem(Clone) " + Customize + "Slot51", "frames 2"), Save);
        Assert.Equal(FlagEntry, (int)GameRun.Profile(folder)["allSlotsEqIndx"][51]);

        Play(folder, Start, open, Do("press " + Customize + "Slot51", "frames 2"), Save);
        Assert.Equal(-1, (int)GameRun.Profile(folder)["allSlotsEqIndx"][51]);
    }

    [Fact]
    public void AFactionChosenInTheFactionWindowIsShownAndKept()
    {
        // Item entries 16 and 17 are given items 32 and 31, one of each, so the faction window has
        // something to list.
        string folder = GameRun.SavedGame(p =>
        {
            p["itemProduct"][16] = 32;
            p["itemCount"][16] = 1;
            p["itemProduct"][17] = 31;
            p["itemCount"][17] = 1;
        });
        // The Republic, not the ship's faction: its flag goes on the ship and on her mark on the map.
        string[] open = { "press Canvas/NEW_UI_aditional/FactionChangeBtn", "frames 1" };
        string screen = Play(folder, Start, open, Do("toggle " + FactionWindow + "Factions/FactionItem(Clone)", "frames 1", "screen"), Save);
        Assert.Equal("Banner of the Republic", Line(screen, FactionWindow + "Title"));
        // Slot 52 then holds entry 16, the item 32 written above.
        Assert.Equal(16, (int)GameRun.Profile(folder)["allSlotsEqIndx"][52]);

        // Its Close button closes it.
        string again = Play(folder, Start, open, Do("screen", "press " + FactionWindow + "Close", "frames 1", "screen"));
        // The title appears in the first dump only, because Close hid the window before the
        // second. The purse is still the profile's 1000, so choosing a faction charged nothing.
        Assert.Equal(new[] { "Banner of the Republic" }, Lines(again, FactionWindow + "Title"));
        Assert.Equal("1000", Line(again, "Canvas/NEW_UI_aditional/MoneyOut/Piastres"));
    }

    const int Sails01 = 14, SparkCharm = 57;
    const string Actions = "Canvas/NEW_UI_aditional/FF_PANEL/";
    const string Offer = "Canvas/NEW_UI_aditional/UI_slot_predlog/ItemsPredlog_LIST/ItemPredlog(Clone)/Count";

    [Fact]
    public void InPortTheUnequipButtonTakesTheSailOffIntoTheHoldAndTheShipSlows()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, Start, ToPortAurora, Do("press " + Bar + "Equipment", "frames 2", "press " + Window + "SlotsPanel/Slot0", "frames 1",
            "press " + Actions + "FF_Unequip", "frames 2", "screen"), Save);
        Assert.Equal("10", Line(screen, Info + "Speed"));
        // After Unequip the window offers items for the empty slot: two Count lines in the single
        // dump, and the Equip button.
        Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith(Offer)));
        Assert.Equal("Equip", Line(screen, Actions + "FF_Equip/Text"));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(-1, (int)profile["allSlotsEqIndx"][0]);
        Assert.Equal(1, Count(profile, Sails01));
    }

    [Fact]
    public void ATotemBuffIsToldByItsButtonActsOnTheShipAndEndsWithItsHours()
    {
        // Buff 0 is given 35 hours and buff 4 is given 1.
        string folder = GameRun.SavedGame(p =>
        {
            p["totemBuffs"][0] = 35;
            p["totemBuffs"][4] = 1;
        });
        // Dumps the buff's message, closes it with Yes, then opens the equipment window so the
        // ship's info is dumped too.
        string[] close = { "frames 1", "screen", "press Canvas/H_Message/MsgWin/Yes", "click ConfigPanel.CallEquipment", "frames 2", "screen" };
        // This run has no Save, so the port run below starts with the same hours.
        string start = Play(folder, Start, Do("press Canvas/NEW_UI_aditional/Buffs/Buff1"), close);
        Assert.Contains("H_Message/MsgWin/Text: Totem buff: defence of the hull, sails and crew +2.", start);
        // The hull defence buff gives 2 + 2 = 4. Once the buff has run out, the port run shows 2.
        Assert.Equal("4", Line(start, Info + "DefenceHull"));
        Assert.Equal("25%", Line(start, Info + "Precision"));

        string later = Play(folder, Start, ToPortAurora, Do("press Canvas/NEW_UI_aditional/Buffs/Buff0"), close, Save);
        Assert.Contains("H_Message/MsgWin/Text: Totem buff: accuracy +15%.", later);
        Assert.Equal("2", Line(later, Info + "DefenceHull"));
        Assert.Equal("25%", Line(later, Info + "Precision"));
        JObject profile = GameRun.Profile(folder);
        // 30 hours at sea to the port.
        Assert.Equal(5, (int)profile["totemBuffs"][0]);
        Assert.Equal(0, (int)profile["totemBuffs"][4]);
    }

    [Fact]
    public void AnArtefactOwnedIsOfferedInTheArtefactWindowAndEquippedShowsOnTheFightBar()
    {
        string folder = GameRun.SavedGame(p =>
        {
            p["itemProduct"][16] = SparkCharm;
            p["itemCount"][16] = 1;
        });
        // Slot 24 is the artefact slot. The dump before Equip has one offered item and no artefact
        // on the fight bar; the dump after has both.
        string screen = Play(folder, Start, ToPortAurora, Do("press Canvas/NEW_UI_aditional/UI_conf/Artefact", "frames 2",
            "press Canvas/NEW_UI_aditional/UI_conf_artef/Slot24", "frames 1", "screen",
            "press " + OfferItem, "frames 1", "press " + Actions + "FF_Equip", "frames 2", "screen"), Save);
        // Each screen ends with the ship's compass.
        string[] parts = screen.Split(new[] { "Compass/Side3: E" }, System.StringSplitOptions.None);
        // parts[0] is the first dump and parts[1] the second.
        Assert.Equal(1, parts[0].Split('\n').Count(l => l.StartsWith(Offer)));
        Assert.DoesNotContain("Canvas/NewControlling/Artefact0/Power", parts[0]);
        Assert.Equal("Spark charm", Line(parts[1], Details + "DescName"));
        Assert.Equal("100%", Line(parts[1], "Canvas/NewControlling/Artefact0/Power"));
        Assert.Equal("-20", Line(parts[1], "Canvas/NewControlling/Artefact0/EnergyCost"));
        // Entry 16, which the profile edit above made a Spark charm, is saved in slot 24.
        Assert.Equal(16, (int)GameRun.Profile(folder)["allSlotsEqIndx"][24]);

        // A third run with no config screen opened still shows the artefact at full power on the
        // fight bar.
        Assert.Equal("100%", Line(Play(folder, Start, Do("screen")), "Canvas/NewControlling/Artefact0/Power"));
    }
}
