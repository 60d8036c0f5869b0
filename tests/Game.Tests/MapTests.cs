// The world map: opening and closing it, sailing a course around the islands, time passing at sea, changing seas, the markers.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

/// <summary>
/// Each test sails in its own new save folder and reads back the profile or the screen.
/// </summary>
public class MapTests
{
    // Item indexes of ItemsList.txt (column - 1): rum, crew of rank 1 (gunners, sailors, boarders) and the wounded.
    const int Rum = 0, Gunners1 = 34, Sailors1 = 39, Boarders1 = 44, Wounded1 = 49;

    // The player opens the map from the sea (the map button, ConfigPanel.Call_Exit) and the sea's grid is loaded.
    static readonly string[] OnTheMap = { "frames 600", "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0", "frames 5" };
    static readonly string[] ToSea = { "press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 120" };
    // The ship's place on the map written into the profile (NewGlobalMap.SaveRespawnParameters), then saved after the save cooldown.
    static readonly string[] SavePosition = { "frames 70", "click NewGlobalMap.SaveRespawnParameters", "click H_Core.SaveOnNextFrame", "frames 2" };

    /// <summary>
    /// The invariant culture keeps a '.' decimal point in the command whatever the machine's
    /// culture.
    /// </summary>
    static string[] SailTo(float x, float z, int frames)
    {
        return new[] { "click NewGlobalMap.ShipGotoCoords " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + z.ToString(System.Globalization.CultureInfo.InvariantCulture), "frames " + frames };
    }

    static float X(JObject profile) { return (float)profile["respawnPosX"]; }
    /// <summary>
    /// The map's z coordinate is kept in the profile as respawnPosY.
    /// </summary>
    static float Z(JObject profile) { return (float)profile["respawnPosY"]; }

    [Fact]
    public void TheMapOpensFromTheSeaShowingTheDateAndClosesBackToTheSea()
    {
        // A new game starts on 01.01.1700 at 12:00.
        string map = Play(GameRun.NewSaveFolder(), OnTheMap);
        Assert.Equal("01.01.1700", Line(map, "Canvas/NewGlobalMap/DateOutput"));
        Assert.Equal("12:00", Line(map, "Canvas/NewGlobalMap/Timer"));
        Assert.DoesNotContain("UI_fight_controll", map);

        string sea = Play(GameRun.NewSaveFolder(), OnTheMap, ToSea);
        Assert.Null(Line(sea, "Canvas/NewGlobalMap/DateOutput"));
        Assert.Contains("Canvas/NEW_UI_aditional/UI_fight_controll/", sea);
    }

    // The place names written letter by letter (MapText) under a sea's signature, each read from its letters' texts.
    static string[] PlaceNames(string screen, int sea)
    {
        string prefix = "Canvas/NewGlobalMap/MapSignature" + sea + "/";
        // Each letter is on its own line, "MapSignatureN/<place>/…/Text: letter". Lines are
        // grouped by the segment after the prefix, and GroupBy keeps first-seen order, so the
        // names come out as the screen listed them.
        return screen.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(prefix) && l.Contains("/Text: "))
            .GroupBy(l => l.Substring(prefix.Length, l.IndexOf('/', prefix.Length) - prefix.Length))
            .Select(g => string.Concat(g.Select(l => l.Substring(l.IndexOf(": ") + 2)))).ToArray();
    }

    [Fact]
    public void TheMapShowsThePlaceNamesOfItsSeaInThePlayersLanguage()
    {
        Assert.Equal(new[] { "Sea of Storms", "Port Aurora", "San Lorca" }, PlaceNames(Play(GameRun.NewSaveFolder(), OnTheMap), 0));

        // The language is switched first, then map 1 is loaded. After that, sea 0's signature
        // holds no names.
        string russian = Play(GameRun.NewSaveFolder(), OnTheMap, Do("click H_Localization.SetLang Russian", "click MapLoader.LOAD_MAP 1", "frames 5"));
        Assert.Equal(new[] { "Изумрудное море" }, PlaceNames(russian, 1));
        Assert.Empty(PlaceNames(russian, 0));
    }

    [Fact]
    public void TheShipSailsAroundAnIslandToThePointTappedAndTimePasses()
    {
        // West of the western island (grid x 28-45): the straight line from the start crosses it.
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, OnTheMap, SailTo(-1.733f, 0.015f, 2300), SavePosition);
        JObject profile = GameRun.Profile(folder);
        // These are ranges, since where the ship stops depends on the frames sailed.
        Assert.InRange(X(profile), -1.78f, -1.69f);
        Assert.InRange(Z(profile), -0.03f, 0.06f);
        Assert.Equal(0, (int)profile["respawnMap"]);
        // Three days at sea, from noon of the first to morning of the fourth.
        Assert.Equal(4, (int)profile["map"]["day"]);
        Assert.InRange((float)profile["map"]["time"], 8f, 9f);
        // The timer shows the whole hour: for example, a time of 8.6 shows "8:00".
        Assert.Equal(((int)(float)profile["map"]["time"]).ToString() + ":00", Line(screen, "Canvas/NewGlobalMap/Timer"));
    }

    [Fact]
    public void APointOnLandOrOffTheMapIsNotSailedTo()
    {
        // The middle of the eastern island (grid x 94-112, y 18-40): the ship stops at its western shore.
        string land = GameRun.NewSaveFolder();
        Play(land, OnTheMap, SailTo(1.065f, -0.171f, 1100), SavePosition);
        JObject stopped = GameRun.Profile(land);
        Assert.InRange(X(stopped), 0.3f, 0.78f);
        Assert.InRange(Z(stopped), -0.4f, 0.1f);

        // Far off the north-east corner: the course ends in the corner, on the map.
        string off = GameRun.NewSaveFolder();
        Play(off, OnTheMap, SailTo(5f, 5f, 3400), SavePosition);
        JObject corner = GameRun.Profile(off);
        Assert.InRange(X(corner), 2.0f, 2.25f);
        Assert.InRange(Z(corner), 0.9f, 1.09f);
    }

    [Fact]
    public void AnOverloadedShipDoesNotSail()
    {
        // 1000 rum in the hold overloads the ship.
        string folder = GameRun.SavedGame(p => SetCount(p, Rum, 1000));
        // A course to Port Aurora, reached in 400 frames by a ship in trim (TownTests' AFriendlyPort...): the ship stays where it was.
        Play(folder, OnTheMap, SailTo(-0.7154f, 0.015f, 400), SavePosition);
        JObject profile = GameRun.Profile(folder);
        Assert.InRange(X(profile), -0.1f, 0.01f);
        Assert.InRange(Z(profile), -0.38f, 0.01f);
    }

    [Fact]
    public void DaysPassAtSeaTheCrewEarnsItsPayTheWoundedHealAndTheGameSavesEachDay()
    {
        string folder = GameRun.SavedGame(p =>
        {
            // At 23.5 the first day ends half an hour after the ship sets out.
            p["map"]["time"] = 23.5f;
            p["skills"]["healAuto"] = 5;
        });
        JObject before = GameRun.Profile(folder);
        int healthy = Count(before, Gunners1) + Count(before, Sailors1) + Count(before, Boarders1);
        Assert.Equal(2, Count(before, Wounded1));

        // About 29 hours at sea: into the third day; the game saved itself on the 24th hour at sea, late on the second.
        string screen = Play(folder, OnTheMap, SailTo(-2.1f, 0.9f, 300), SailTo(2.1f, 0.9f, 600));
        Assert.Equal("03.01.1700", Line(screen, "Canvas/NewGlobalMap/DateOutput"));
        JObject after = GameRun.Profile(folder);
        // This run asks for no save, so the profile is the game's own save on the second day,
        // while the screen shows the third.
        Assert.Equal(2, (int)after["map"]["day"]);
        Assert.InRange((float)after["map"]["time"], 22.5f, 24f);
        int pay = (int)after["teamPay"];
        Assert.True(pay > 0, "no pay owed after a day");
        // The screen, read after that save, shows twice the pay the save holds.
        Assert.Equal((2 * pay).ToString(), Line(screen, "Canvas/NewControlling/TeamPayment"));
        // The gold stays at 1000, so the pay is owed and not taken.
        Assert.Equal(1000, (int)after["piastresAmount"]);
        Assert.Equal(1, Count(after, Wounded1));
        // The one healed wounded man returns as one more healthy crew member.
        Assert.Equal(healthy + 1, Count(after, Gunners1) + Count(after, Sailors1) + Count(after, Boarders1));
    }

    // The sea gate east of map 0 (event SeaGate_0: IfVisitArea, LoadMap 1): the next sea's name is shown over the map.
    [Fact]
    public void SailingThroughTheSeaGateLoadsTheNextSeaWithTheShipAtItsStart()
    {
        string folder = GameRun.NewSaveFolder();
        // No SavePosition here: the gate itself moves the ship, and only the save is asked for.
        string screen = Play(folder, OnTheMap, SailTo(1.924f, 0.015f, 2300), Do("frames 70", "click H_Core.SaveOnNextFrame", "frames 2"));
        Assert.Contains("Canvas/NEW_UI_aditional/Map_title/Text: Emerald Sea", screen);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1, (int)profile["map"]["currentMapNumber"]);
        Assert.Equal(1, (int)profile["respawnMap"]);
        // Compared to 3 decimal places.
        Assert.Equal(-2.07f, X(profile), 3);
        Assert.Equal(-0.36f, Z(profile), 3);
    }

    [Fact]
    public void ACourseIsSetToTheTownWhereGoodsAreDearerOrCheaper()
    {
        const string Title = "Canvas/NEW_UI_aditional/UI_top_title/Text";
        // San Lorca's prices are 110%: the dearer town, to sell.
        string dear = Play(GameRun.NewSaveFolder(), OnTheMap, Do("click H_Core.SetSlowMo_nonstatc 4", "click NewGlobalMap.FindDiscountAndMove False", "frames 600"));
        Assert.Equal("San Lorca", Line(dear, Title));

        // Port Aurora's prices made 90%: the cheaper town, to buy.
        string folder = GameRun.SavedGame(p => { }, events => events["events"].First(e => (string)e["ID"] == "Town_1")["commands"][0]["param_int_save"] = 90);
        string cheap = Play(folder, OnTheMap, Do("click H_Core.SetSlowMo_nonstatc 4", "click NewGlobalMap.FindDiscountAndMove True", "frames 600"));
        Assert.Equal("Port Aurora", Line(cheap, Title));
    }
}
