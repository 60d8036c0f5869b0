// Town and trade: entering and leaving a port, the market, hold and storage, comparing items, the shipyard, the faction office, the tavern.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

/// <summary>
/// Town tests drive the game through command lists that sail to a port and open its windows, then
/// check the screen dump and the saved profile. Item indexes are ItemsList.txt columns minus one,
/// and a warehouse is a slot place such as AuroraStore.
/// </summary>
public class TownTests
{
    // Item indexes of ItemsList.txt (column - 1).
    const int Rum = 0, Tobacco = 2, IWasHere = 11, FreeCannonballs = 22, FirstCrew = 34, GunCrew2 = 35, Wounded1 = 49;
    // The starting ship's room for crew (ItemsList: ShipS1, Макс_команда_чел).
    const int ShipS1Room = 40;
    // The towns' warehouses (SaveIndex): Port Aurora (Crown, no mark-up) and San Lorca (Republic, +10%).
    const int AuroraStore = 500;

    // The player opens the map from the sea and the sea is loaded; with the speed-up button on, a tap on a port's marker sails the ship
    // there and it goes ashore.
    static readonly string[] OnTheMap = { "frames 600", "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0", "frames 5" };
    /// <summary>
    /// Speed 4 is switched on before tapping Port Aurora's map coordinates, and 400 frames cover
    /// the voyage and going ashore.
    /// </summary>
    static readonly string[] ToPortAurora = OnTheMap.Concat(new[] { "click H_Core.SetSlowMo_nonstatc 4", "click NewGlobalMap.ShipGotoCoords -0.7154 0.015", "frames 400" }).ToArray();
    /// <summary>
    /// San Lorca is tapped at its own coordinates and given 450 frames.
    /// </summary>
    static readonly string[] ToSanLorca = OnTheMap.Concat(new[] { "click H_Core.SetSlowMo_nonstatc 4", "click NewGlobalMap.ShipGotoCoords 0.7156 -0.171", "frames 450" }).ToArray();
    // After a second the game may save again (SaveLoadUtils' cooldown).
    static readonly string[] Save = { "frames 70", "click H_Core.SaveOnNextFrame", "frames 2" };
    // The trade window: a tap on its hold part (a category of the hold), its market or its storage opens that window.
    const string Trade = "press Canvas/NEW_UI_aditional/UI_conf/Trum", TradeWindow = "press Canvas/NEW_UI_aditional/Trum_managment_new/";
    /// <summary>
    /// The trade button, then the market part of the trade window, with two frames after each press
    /// for the windows to open.
    /// </summary>
    static readonly string[] OpenMarket = { Trade, "frames 2", TradeWindow + "Market", "frames 2" };
    /// <summary>
    /// The same, opening the first hold part (Trum0).
    /// </summary>
    static readonly string[] OpenHold = { Trade, "frames 2", TradeWindow + "Trum0", "frames 2" };
    /// <summary>
    /// The same, opening the town's storage.
    /// </summary>
    static readonly string[] OpenStorage = { Trade, "frames 2", TradeWindow + "Storage", "frames 2" };
    /// <summary>
    /// Path prefix of the hold window, which also lists market and storage goods.
    /// </summary>
    const string Hold = "Canvas/NEW_UI_aditional/UI_Hold/";
    /// <summary>
    /// The goods category tab, where rum and tobacco are listed.
    /// </summary>
    const string GoodsTab = "press " + Hold + "Category5";
    /// <summary>
    /// The same two buttons buy in the market, sell from the hold in port and throw away at sea;
    /// the title changes, for example "SELL 1" or "THROW AWAY 1".
    /// </summary>
    const string SellOne = "press " + Hold + "SellWindow/SellOnePanel/SellOne", SellTen = "press " + Hold + "SellWindow/SellTenPanel/SellTen";
    /// <summary>
    /// Left, centre and right amount buttons. In the market, with SellOne, they buy 1, 10 and 50
    /// units.
    /// </summary>
    static readonly string[] Amount = { "press " + Hold + "SellWindow/AmountLeft", "press " + Hold + "SellWindow/AmountCenter", "press " + Hold + "SellWindow/AmountRight" };
    /// <summary>
    /// Carries out the repair for the amount set on the repair slider.
    /// </summary>
    const string Repair = "press Canvas/Services_Repair/UI_RepairServ/Repair";
    /// <summary>
    /// Stock count of each market offer; the always-stocked items show 1000.
    /// </summary>
    const string MarketCount = "Canvas/NEW_UI_aditional/UI_slot_predlog/ItemsPredlog_LIST/ItemPredlog(Clone)/Count";

    // The crew aboard: gun crew, sailors, boarders and wounded of ranks 1 to 5 (TC_1 .. TW_5).
    static int Crew(JObject profile) { return Enumerable.Range(FirstCrew, 20).Sum(crew => GameRun.Count(profile, crew)); }

    // The same saved game in a second folder, to play it another way.
    static string Copy(string folder)
    {
        // Copies every file under the folder into a fresh save folder, keeping the relative paths.
        string copy = GameRun.NewSaveFolder();
        foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(folder, file));
            // Creates subfolders such as "default" before copying into them.
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return copy;
    }

    // "52 / 101" -> 52
    static int Cargo(string capacity) { return int.Parse(capacity.Split(' ')[0]); }

    /// <summary>
    /// Enters Port Aurora, checks its title, faction and market, and that the visit is saved. In a
    /// second game it leaves the port and returns to the map.
    /// </summary>
    [Fact]
    public void AFriendlyPortLetsTheShipInAndLeavingPutsItBackOnTheMap()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, ToPortAurora, Do("screen"), OpenMarket, Save);
        // The top title shows the port's name only while ashore.
        Assert.Equal("Port Aurora", Line(screen, "Canvas/NEW_UI_aditional/UI_top_title/Text"));
        // The town's goods and what is always in stock: its cannonballs and AmmoB01 (counted by the thousand).
        Assert.Equal(2, Lines(screen, MarketCount).Count(c => c == "1000"));
        Assert.Equal("Crown", Line(screen, "Canvas/NEW_UI_aditional/UI_fraction/Text"));
        // A friendly town shows no mark-up line; San Lorca shows +10%.
        Assert.Null(Line(screen, "Canvas/NEW_UI_aditional/TownPanel/Offers/Output"));
        // The port's own save comes too soon after the map's (SaveLoadUtils' cooldown): the next one keeps the visit.
        JObject entered = GameRun.Profile(folder);
        Assert.Equal("Town_1", (string)entered["lastVisitedTown"]);
        // The respawn point lies close to the port's map coordinates (-0.7154, 0.015).
        Assert.InRange((float)entered["respawnPosX"], -0.82f, -0.61f);
        Assert.InRange((float)entered["respawnPosY"], -0.09f, 0.12f);
        // One IWasHere item in Aurora's warehouse marks the visit.
        Assert.Equal(1, GameRun.Count(entered, IWasHere, AuroraStore));

        // A fresh game that leaves the port with the map switch: no town title, and the map's date
        // is back.
        string left = Play(GameRun.NewSaveFolder(), ToPortAurora, Do("press Canvas/NEW_UI_aditional/UI_SwitchToMap", "frames 120"));
        Assert.Null(Line(left, "Canvas/NEW_UI_aditional/UI_top_title/Text"));
        Assert.NotNull(Line(left, "Canvas/NewGlobalMap/DateOutput"));
    }

    /// <summary>
    /// San Lorca with reputation -300 at index 2 first turns the ship away and then offers entry
    /// for 500 gold. No keeps the gold and leaves the ship outside; Yes enters the port and takes
    /// the 500.
    /// </summary>
    [Fact]
    public void AHostilePortAsksAnEntryFeeThatIsPaidFromTheGoldOrRefused()
    {
        string folder = GameRun.SavedGame(p => p["fractions"]["fractionToPlayer"][2] = -300);
        // Yes on the "closed" message leads to the fee question; No refuses it.
        string asked = Play(folder, ToSanLorca, Do("screen", "press Canvas/H_Message/MsgWin/Yes", "frames 2", "screen", "press Canvas/H_Message/MsgWin/No", "frames 120"));
        Assert.Contains("H_Message/MsgWin/Text: This town does not trust you. The port is closed.", asked);
        Assert.Contains("H_Message/MsgWin/Text: Pay 500 gold to enter the port?", asked);
        Assert.Null(Line(asked, "Canvas/NEW_UI_aditional/UI_top_title/Text"));
        // The refused run was not saved, so the paid run below starts from the same saved game.
        Assert.Equal("1000", Line(asked, "Canvas/NEW_UI_aditional/MoneyOut/Piastres"));

        string paid = Play(folder, ToSanLorca, Do("press Canvas/H_Message/MsgWin/Yes", "frames 2", "press Canvas/H_Message/MsgWin/Yes", "frames 120", "screen"), OpenMarket);
        Assert.Equal("San Lorca", Line(paid, "Canvas/NEW_UI_aditional/UI_top_title/Text"));
        Assert.Equal("Republic", Line(paid, "Canvas/NEW_UI_aditional/UI_fraction/Text"));
        Assert.Equal("+10%", Line(paid, "Canvas/NEW_UI_aditional/TownPanel/Offers/Output"));
        // San Lorca has one offer at 1000, Aurora two.
        Assert.Equal(1, Lines(paid, MarketCount).Count(c => c == "1000"));
        Assert.Equal(500, Gold(GameRun.Profile(folder)));
    }

    /// <summary>
    /// On entering Aurora the crew asks for 216 gold. Paying clears the debt; refusing keeps the
    /// gold but halves the debt, lowers one reputation and loses a quarter of the crew.
    /// </summary>
    [Fact]
    public void TheCrewAskForTheirPayOnEnteringAPortAndLeaveWhenItIsRefused()
    {
        JObject start = null;
        // The starting profile is cloned inside the setup callback so the crew can be counted
        // before the voyage.
        string folder = GameRun.SavedGame(p => { p["teamPay"] = 200; start = (JObject)p.DeepClone(); });
        // Copied before either voyage, so both runs start from the same saved game.
        string other = Copy(folder);
        string paid = Play(folder, ToPortAurora, Do("screen", "press Canvas/H_Message/MsgWin/Yes"), Save);
        // The 200 and the day's pay of the night at sea.
        Assert.Contains("H_Message/MsgWin/Text: The crew is owed 216 gold and wants to leave.", paid);
        JObject profile = GameRun.Profile(folder);
        // 1000 - 216 = 784.
        Assert.Equal(784, Gold(profile));
        Assert.Equal(0, (int)profile["teamPay"]);

        Play(other, ToPortAurora, Do("press Canvas/H_Message/MsgWin/No"), Save);
        JObject refused = GameRun.Profile(other);
        Assert.Equal(1000, Gold(refused));
        // Half of the 216 owed stays as debt.
        Assert.Equal(108, (int)refused["teamPay"]);
        // The refusal costs 100 reputation at index 4.
        Assert.Equal(-100, (int)refused["fractions"]["fractionToPlayer"][4]);
        // A quarter of the crew leaves.
        Assert.Equal(Crew(start) - Crew(start) / 4, Crew(refused));
    }

    /// <summary>
    /// Buys 10 rum and 1 tobacco in San Lorca at its +10% mark-up; the hold's load grows by one per
    /// unit.
    /// </summary>
    [Fact]
    public void TheMarketSellsTheTownsGoodsAtItsMarkUpAndTheHoldGetsHeavier()
    {
        string folder = GameRun.NewSaveFolder();
        // Item2 is the second goods entry, tobacco, bought with the left amount.
        string screen = Play(folder, ToSanLorca, OpenMarket, Do(GoodsTab, "frames 2", "screen", Amount[1], SellOne, "frames 2", "screen",
            "press Canvas/NEW_UI_aditional/UI_Hold/ItemsPanel/Scroll/ItemList/Item2", Amount[0], SellOne, "frames 2"), Save);
        // The names come from several dumps, so Distinct leaves each once.
        Assert.Equal(new[] { "Rum", "Tobacco" }, Lines(screen, "Canvas/NEW_UI_aditional/UI_Hold/ItemName").Distinct());
        // 10 rum at 30 and 1 tobacco at 45, +10%.
        Assert.Equal(new[] { "-330", "-50" }, Lines(screen, "Canvas/NEW_UI_aditional/UI_Hold/SellWindow/SellOnePanel/Price").Where(p => p != "").Distinct());
        // The first and last dumps give the load before and after buying.
        string[] capacity = Lines(screen, "Canvas/NEW_UI_aditional/UI_Hold/Capacity");
        // 11 units bought, one load point each.
        Assert.Equal(Cargo(capacity[0]) + 11, Cargo(capacity[capacity.Length - 1]));
        JObject profile = GameRun.Profile(folder);
        // 1000 - 330 - 50 = 620.
        Assert.Equal(1000 - 330 - 50, Gold(profile));
        // The starting 5 rum plus the 10 bought.
        Assert.Equal(15, GameRun.Count(profile, Rum));
        Assert.Equal(1, GameRun.Count(profile, Tobacco));
    }

    /// <summary>
    /// Sells one rum from the hold, then uses the offer panel's counter to sell three more; the
    /// price is 24 each.
    /// </summary>
    [Fact]
    public void GoodsAreSoldFromTheHold()
    {
        // Path prefix of the offer panel's counter.
        const string Counter = "Canvas/NEW_UI_aditional/FF_PANEL/FF_Progressbar/";
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, ToPortAurora, OpenHold, Do(GoodsTab, "frames 2", Amount[0], SellOne, "frames 2",
            "press " + Counter + "Minus", "press " + Counter + "Minus", "press " + Counter + "Plus", "frames 2", "screen", "click ConfigPanel.SELL_Selected", "frames 2"), Save);
        Assert.Equal("SELL 1", Line(screen, "Canvas/NEW_UI_aditional/UI_Hold/SellWindow/SellOnePanel/Title"));
        // The offer panel's counter starts at the 4 left, then - - +: 3 sold at 24.
        Assert.Contains("3", Lines(screen, Counter + "Text"));
        JObject sold = GameRun.Profile(folder);
        // 24 for the first rum plus 3 × 24 = 1096.
        Assert.Equal(1000 + 24 + 3 * 24, Gold(sold));
        // 5 - 1 - 3 = 1 rum left aboard.
        Assert.Equal(1, GameRun.Count(sold, Rum));
    }

    /// <summary>
    /// All rum goes to Aurora's warehouse, then one comes back aboard; no gold changes hands. A
    /// second game moves everything to storage and back.
    /// </summary>
    [Fact]
    public void GoodsAreMovedToTheWarehouseAndBack()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, ToPortAurora, OpenHold, Do(GoodsTab, "frames 2", Amount[0], SellTen, "frames 2",
            "press " + Hold + "Close", TradeWindow + "AllToStorage", TradeWindow + "Storage", GoodsTab, "frames 2", "screen",
            Amount[0], SellTen, "frames 2", "screen"), Save);
        // The stored amount before and after one is taken back: 5, then 4.
        Assert.Equal(new[] { "5", "4" }, Lines(screen, "Canvas/NEW_UI_aditional/UI_Hold/ItemAmountParam").Distinct());
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1, GameRun.Count(profile, Rum));
        // Rum in Aurora's warehouse, counted by its place.
        Assert.Equal(4, GameRun.Count(profile, Rum, AuroraStore));
        Assert.Equal(1000, Gold(profile));

        string back = GameRun.NewSaveFolder();
        // All to storage, then all to the ship.
        Play(back, ToPortAurora, Do(Trade, "frames 2", TradeWindow + "AllToStorage", TradeWindow + "AllToShip"), Save);
        JObject returned = GameRun.Profile(back);
        Assert.Equal(5, GameRun.Count(returned, Rum));
        // The rum returns to 5 aboard and the warehouse is empty of it.
        Assert.Equal(0, GameRun.Count(returned, Rum, AuroraStore));
        // The IWasHere marker stays in the warehouse after AllToShip.
        Assert.Equal(1, GameRun.Count(returned, IWasHere, AuroraStore));
    }

    /// <summary>
    /// With 20 gold a buy is refused and nothing changes. With 3000 gold a 50-rum buy that
    /// overloads the hold is asked first, then goes ahead at 30 each.
    /// </summary>
    [Fact]
    public void BuyingWithoutEnoughGoldIsRefusedAndAnOverloadingBuyIsAskedFirst()
    {
        string poor = GameRun.SavedGame(p => p["piastresAmount"] = 20);
        // One rum is chosen, then the simple buy is pressed.
        Play(poor, ToPortAurora, OpenMarket, Do(GoodsTab, "frames 2", SellOne, "frames 2", "press Canvas/NEW_UI_aditional/FF_PANEL/FF_BuySimple"), Save);
        JObject refused = GameRun.Profile(poor);
        Assert.Equal(20, Gold(refused));
        // Still the starting 5 rum.
        Assert.Equal(5, GameRun.Count(refused, Rum));

        string rich = GameRun.SavedGame(p => p["piastresAmount"] = 3000);
        // The right amount (50), then Yes on the overload question.
        string screen = Play(rich, ToPortAurora, OpenMarket, Do(GoodsTab, "frames 2", Amount[2], SellOne, "frames 2", "screen",
            "press Canvas/H_Message/MsgWin/Yes", "frames 2"), Save);
        Assert.Contains("H_Message/MsgWin/Text: The hold is overloaded.", screen);
        // The overload notice may appear in any numbered notify slot.
        Assert.Matches("Canvas/H_Notify/Notify[0-9]/Text: Overload!", screen);
        string[] capacity = Lines(screen, "Canvas/NEW_UI_aditional/UI_Hold/Capacity");
        // The load grows by the 50 bought and ends past 101, the hold's room as in "52 / 101".
        Assert.Equal(Cargo(capacity[0]) + 50, Cargo(capacity[capacity.Length - 1]));
        Assert.True(Cargo(capacity[capacity.Length - 1]) > 101);
        JObject overloaded = GameRun.Profile(rich);
        // 50 × 30 = 1500 spent, with no mark-up in Aurora.
        Assert.Equal(1500, Gold(overloaded));
        // 5 + 50 = 55.
        Assert.Equal(55, GameRun.Count(overloaded, Rum));
    }

    /// <summary>
    /// At sea the hold's button throws goods away: one rum leaves the hold for no gold.
    /// </summary>
    [Fact]
    public void AtSeaGoodsAreThrownOverboard()
    {
        string folder = GameRun.NewSaveFolder();
        // On the map at the start the config bar is hidden: the hold is opened by its method.
        string screen = Play(folder, Do("frames 600", "click ConfigPanel.Call_Trum_Store_Storage", "frames 2", TradeWindow + "Trum0", "frames 2",
            GoodsTab, "frames 2", "screen", Amount[0], SellOne, "frames 2"), Save);
        // The same button is titled THROW AWAY rather than SELL.
        Assert.Equal("THROW AWAY 1", Line(screen, "Canvas/NEW_UI_aditional/UI_Hold/SellWindow/SellOnePanel/Title"));
        string[] capacity = Lines(screen, "Canvas/NEW_UI_aditional/UI_Hold/Capacity");
        // One rum thrown away lowers the load by one.
        Assert.Equal(Cargo(capacity[0]) - 1, Cargo(capacity[capacity.Length - 1]));
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(4, GameRun.Count(profile, Rum));
        Assert.Equal(1000, Gold(profile));
    }

    /// <summary>
    /// Every shipCaseHP entry is set to 400. With 1000 gold the full repair costs 450 and restores
    /// 1300; with 100 gold it is refused and the hull stays at 400.
    /// </summary>
    [Fact]
    public void TheShipyardRepairsTheHullForGoldOrRefusesWithoutIt()
    {
        // A saved game whose hull is down to 400 of 1300 (ShipS1 1000 + Hull01 300).
        System.Action<JObject> damaged = p => p["shipCaseHP"] = new JArray(Enumerable.Repeat(400, ((JArray)p["shipCaseHP"]).Count));
        // SavedGame applies the damage before the first start.
        string folder = GameRun.SavedGame(damaged);
        string screen = Play(folder, ToPortAurora, Do(Trade, "frames 2", "screen", Repair, "frames 2"), Save);
        // The repair slider starts at 100%.
        Assert.Equal("100%", Line(screen, "Canvas/Services_Repair/UI_RepairServ/Pricing_Perc"));
        // 900 points missing x AdvCnfg.MulPriceRepair 0.5 x the difficulty.
        Assert.Equal("450", Line(screen, "Canvas/Services_Repair/UI_RepairServ/Pricing_Piastr"));
        JObject repaired = GameRun.Profile(folder);
        Assert.Equal(550, Gold(repaired));
        Assert.Equal(1300, repaired["shipCaseHP"].Max(hp => (int)hp));

        // The same damage with only 100 gold.
        string poor = GameRun.SavedGame(p => { damaged(p); p["piastresAmount"] = 100; });
        Play(poor, ToPortAurora, Do(Trade, "frames 2", Repair, "frames 2"), Save);
        JObject refused = GameRun.Profile(poor);
        Assert.Equal(100, Gold(refused));
        // The highest entry is still 400: nothing was mended.
        Assert.Equal(400, refused["shipCaseHP"].Max(hp => (int)hp));
    }

    /// <summary>
    /// At 50% on the slider the repair costs 225 and mends 450 of the 900 missing points. The
    /// window then shows the next 50% at 112.
    /// </summary>
    [Fact]
    public void HalfTheRepairSetOnTheSliderCostsHalfAndMendsHalf()
    {
        // Every shipCaseHP entry is set to 400.
        string folder = GameRun.SavedGame(p => p["shipCaseHP"] = new JArray(Enumerable.Repeat(400, ((JArray)p["shipCaseHP"]).Count)));
        string screen = Play(folder, ToPortAurora, Do(Trade, "frames 2", "slide Canvas/Services_Repair/UI_RepairServ/RepairVal 50",
            "frames 1", "screen", Repair, "frames 2"), Save);
        // The dump is taken before the repair; the window is read again after it.
        Assert.Equal(new[] { "50%", "50%" }, Lines(screen, "Canvas/Services_Repair/UI_RepairServ/Pricing_Perc"));
        // Half of the 900 points missing, then half of the 450 left.
        Assert.Equal(new[] { "225", "112" }, Lines(screen, "Canvas/Services_Repair/UI_RepairServ/Pricing_Piastr"));
        // 1000 - 225 = 775.
        JObject repaired = GameRun.Profile(folder);
        Assert.Equal(775, Gold(repaired));
        // 400 + 450 = 850.
        Assert.Equal(850, repaired["shipCaseHP"].Max(hp => (int)hp));
    }

    /// <summary>
    /// Holding the press for 40 frames on Port Aurora's map coordinates opens its goods panel; the
    /// dump before the hold has no caption.
    /// </summary>
    [Fact]
    public void APressHeldOnATownOfTheMapShowsItsGoods()
    {
        string screen = Play(GameRun.NewSaveFolder(), OnTheMap, Do("screen", "hold -0.7154 0.015 40", "screen",
            "press Canvas/NEW_UI_aditional/TownInfoItems/Bg", "frames 2"));
        // A tap on its background closes it.
        Assert.Equal(new[] { "Port Aurora" }, Lines(screen, "Canvas/NEW_UI_aditional/TownInfoItems/Caption"));
    }

    /// <summary>
    /// Eleven Hire presses hire crew at 100 gold each until the ship's room of 40 is full; then the
    /// game says the crew is full.
    /// </summary>
    [Fact]
    public void TheTavernHiresCrewForGoldUpToTheShipsRoom()
    {
        string folder = GameRun.NewSaveFolder();
        // More presses than the free room, so the limit is reached.
        var hires = Enumerable.Repeat("press Canvas/NEW_UI_aditional/Team_managment_new/TabernBG/Hire", 11).ToArray();
        string screen = Play(folder, ToPortAurora, Do("press Canvas/NEW_UI_aditional/UI_conf/Team", "frames 2"), hires, Do("frames 2"), Save);
        Assert.Contains("H_Message/MsgWin/Text: The crew is full.", screen);
        JObject profile = GameRun.Profile(folder);
        int hired = GameRun.Count(profile, GunCrew2);
        // At least one was hired and fewer than ten.
        Assert.True(hired > 0 && hired < 10);
        // The gold fell by exactly 100 per crew member hired.
        Assert.Equal(1000 - 100 * hired, Gold(profile));
        // The crew now fills ShipS1's room.
        Assert.Equal(ShipS1Room, Crew(profile));
    }

    /// <summary>
    /// Path prefix of the faction office window.
    /// </summary>
    const string Office = "Canvas/NEW_UI_aditional/QWEST_window/";

    /// <summary>
    /// The office starts at Neutral with 0 points. Taking Qwest0 marks it Taken and enables its
    /// event, Frac_0_1; Qwest1 stays Available.
    /// </summary>
    [Fact]
    public void TheFactionOfficeShowsTheTownsReputationAndGivesItsQuests()
    {
        string folder = GameRun.NewSaveFolder();
        // The quest button again after taking the quest.
        string screen = Play(folder, ToPortAurora, Do("press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 2", "screen", "press " + Office + "Qwest0", "frames 2",
            "press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 2"), Save);
        Assert.Equal("Neutral", Line(screen, Office + "ReputationText"));
        Assert.Equal("0", Line(screen, Office + "ReputationPoints"));
        Assert.Equal("A letter to San Lorca", Line(screen, Office + "Qwest0/Title"));
        Assert.Equal(new[] { "Available", "Taken" }, Lines(screen, Office + "Qwest0/Available").Distinct());
        Assert.Equal("Available", Line(screen, Office + "Qwest1/Available"));
        // Reads the quest event from the saved events.
        JObject quest = Event(folder, "Frac_0_1");
        Assert.True((bool)quest["enabled"]);
    }

    /// <summary>
    /// Runs the office services by code: rating (7), bank deposit (5) and withdrawal (55), healing
    /// (8), promotion (3) and the free cannonballs. With 100 gold the rating and the expedition (1)
    /// are refused and nothing changes.
    /// </summary>
    [Fact]
    public void TheFactionsServicesChargeOrRefuseAsTheirCodeSays()
    {
        // A saved game with three more wounded (TW_1) aboard.
        JObject start = null;
        // Three TW_1 wounded are put into the first free slot of the starting profile.
        string folder = GameRun.SavedGame(p =>
        {
            // The first slot whose itemProduct is -1 is free.
            int free = ((JArray)p["itemProduct"]).Select(i => (int)i).ToList().IndexOf(-1);
            // itemProduct, itemCount and itemWhere are parallel arrays: one index holds a slot's
            // item, count and place.
            p["itemProduct"][free] = Wounded1;
            p["itemCount"][free] = 3;
            p["itemWhere"][free] = 0;
            start = (JObject)p.DeepClone();
        });
        // Copied after the wounded are added, so the refused run starts from the same game.
        string poor = Copy(folder);
        // The office opened from the config bar's quest button.
        string screen = Play(folder, ToPortAurora, Do("press Canvas/NEW_UI_aditional/UI_conf/Qwest", "frames 2", "click QWEST_window.CALL_SPEC 7", "frames 2",
            "click QWEST_window.CALL_SPEC 5", "frames 2", "screen", "click QWEST_window.CALL_SPEC 55",
            "click QWEST_window.CALL_SPEC 8", "click QWEST_window.CALL_SPEC 3", "press " + Office + "Fraction_spec_panel/Spec0", "frames 2"), Save);
        // Rating (7) costs 500; the bank takes up to 1000 (5) and gives back up to 1000 (55).
        Assert.Equal(new[] { "500", "0" }, Lines(screen, Office + "Bank_output"));
        // After the 500 rating fee; the 500 deposited is given back, leaving no deposit.
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(500, Gold(profile));
        Assert.Equal(0, (int)profile["depositAmount"]);
        // Reputation per faction index after the rating.
        int[] reputation = profile["fractions"]["fractionToPlayer"].Select(r => (int)r).ToArray();
        // The rating puts -5 at index 7.
        Assert.Equal(-5, reputation[7]);
        // Allowing for that -5, the rest of the rating raises the total by between 15 and 75.
        Assert.InRange(reputation.Sum(), 15 - 5, 75 - 5);
        // Healing (8) puts the wounded back on a deck; promotion (3) makes the gun crew (TC), sailors (TP) and boarders (TA) of
        // ranks 1 and 2 rank 3; the free cannonballs (0) are filled up to 200.
        int[] decks = { FirstCrew, FirstCrew + 5, FirstCrew + 10 };
        // No wounded remain.
        Assert.Equal(0, GameRun.Count(profile, Wounded1));
        // Ranks 1 and 2 of gun crew, sailors and boarders are empty after promotion.
        Assert.Equal(0, decks.Sum(d => GameRun.Count(profile, d) + GameRun.Count(profile, d + 1)));
        // Rank 3 holds everyone who was of ranks 1 to 3 before, plus the healed wounded. With 10
        // TC_1 and 2 TC_3 and no others of those ranks, and 3 wounded who become rank 1, all 15
        // would be rank 3.
        Assert.Equal(decks.Sum(d => GameRun.Count(start, d) + GameRun.Count(start, d + 1) + GameRun.Count(start, d + 2)) + GameRun.Count(start, Wounded1), decks.Sum(d => GameRun.Count(profile, d + 2)));
        // The free cannonballs are filled up to 200.
        Assert.Equal(200, GameRun.Count(profile, FreeCannonballs));

        // The copy's gold is set to 100 in the profile file before its voyage.
        JObject before = GameRun.Profile(poor);
        before["piastresAmount"] = 100;
        File.WriteAllText(GameRun.ProfilePath(poor), before.ToString());
        // Opened from the town panel this time; rating (7), then expedition (1).
        string refused = Play(poor, ToPortAurora, Do("press Canvas/NEW_UI_aditional/TownPanel/QwestButton", "frames 2", "click QWEST_window.CALL_SPEC 7", "click QWEST_window.CALL_SPEC 1", "frames 2"), Save);
        // The expedition is refused for the crew's experience.
        Assert.Contains("H_Message/MsgWin/Text: The crew is not experienced enough for an expedition.", refused);
        JObject kept = GameRun.Profile(poor);
        Assert.Equal(100, Gold(kept));
        // The refused rating left every reputation at 0.
        Assert.All(kept["fractions"]["fractionToPlayer"], r => Assert.Equal(0, (int)r));
    }

    /// <summary>
    /// In San Lorca's sails tab, Compare shows a market item beside the equipped one. The better
    /// Speed value is coloured green.
    /// </summary>
    [Fact]
    public void TheComparePanelShowsAMarketItemBesideTheEquippedOne()
    {
        const string panel = "Canvas/NEW_UI_aditional/UI_Hold/ComparePanel/";
        // Category2 is the sails tab; the first CompareItem is pressed after the compare list has
        // had 30 frames.
        string screen = Play(GameRun.NewSaveFolder(), ToSanLorca, OpenMarket, Do("press " + Hold + "Category2", "frames 2",
            "press Canvas/NEW_UI_aditional/UI_Hold/Compare", "frames 30", "press " + panel + "CompareList/CompareItem(Clone)", "frames 2"));
        // The market item.
        Assert.Equal("Silk sails", Line(screen, panel + "item1Name"));
        Assert.Equal("(MARKETPLACE)", Line(screen, panel + "item1Hold"));
        // The equipped item.
        Assert.Equal("Canvas sails", Line(screen, panel + "item2Name"));
        Assert.Equal("(Equipment)", Line(screen, panel + "item2Hold"));
        // Speed: 8 against 5, the better one green.
        Assert.Equal("Speed", Line(screen, panel + "item1ParamsTitle"));
        // The rich-text colour tag is matched exactly, including the space before its closing tag;
        // Trim removes only the surrounding whitespace.
        Assert.Equal("<color=#44FF00FF>+8 </color>", Line(screen, panel + "item1Params").Trim());
        Assert.Equal("<color=white>+5 </color>", Line(screen, panel + "item2Params").Trim());
    }
}
