// The sea battle and what surrounds it: a fight from a fight marker of the map, broadsides, sinking and loot, defeat, healing,
// weather, hazards and the controls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

public class BattleTests
{
    // Item indexes of ItemsList.txt (column - 1).
    const int Rum = 0, Spices = 4, XpPoint = 10;

    // The player opens the map from the sea and the sea is loaded; sails to the pirates' fight marker (Pirates_1) and sets sail
    // there: the map closes on the sea and the fight begins.
    static readonly string[] OnTheMap = { "frames 600", "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0", "frames 5" };
    static readonly string[] ToSea = { "press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 120" };
    static readonly string[] ToThePirates = OnTheMap.Concat(new[] { "click NewGlobalMap.ShipGotoCoords 0.016 0.325", "frames 850" }).Concat(ToSea).ToArray();
    static readonly string[] Save = { "frames 70", "click H_Core.SaveOnNextFrame", "frames 2" };
    const string MapButton = "Canvas/NEW_UI_aditional/UI_SwitchToMap";

    static int Stat(JObject profile, string name) { return (int)profile["statistics"][name]; }

    static JObject Settings(string folder) { return JObject.Parse(File.ReadAllText(Path.Combine(folder, "default", "settings.json"))); }

    const string ReloadLeft = "Canvas/NEW_UI_aditional/UI_fight_controll/ReloadLeft/Time";
    const string ReloadRight = "Canvas/NEW_UI_aditional/UI_fight_controll/ReloadRight/Time";

    [Fact]
    public void SettingSailAtAFightMarkerStartsTheFightAtSea()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, ToThePirates, Save);
        Assert.Contains(ReloadLeft, screen);
        Assert.DoesNotContain("Canvas/NewGlobalMap/DateOutput", screen);
        Assert.True((int)GameRun.Profile(folder)["analitics"]["battlesStarted"] >= 1, "the fight screen was not shown");
    }

    [Fact]
    public void TheBroadsidesFireAtTheEnemyFourBallsAtATimeAndReload()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, ToThePirates, Do("frames 1300", "screen", "frames 60", "screen"), Save);
        JObject profile = GameRun.Profile(folder);
        int shots = Stat(profile, "canonballsShoot");
        Assert.True(shots > 0 && shots % 4 == 0, "shots " + shots);
        Assert.InRange(Stat(profile, "canonballsMiss"), 0, shots - 1);
        // A side that fired counts its reload down a second a second (the cannons' 8 seconds, dry weather).
        string[] reload = Lines(screen, ReloadLeft).Concat(Lines(screen, ReloadRight)).Where(t => t != "").ToArray();
        Assert.NotEmpty(reload);
        Assert.All(reload, t => Assert.InRange(int.Parse(t), 1, 8));
    }

    [Fact]
    public void ASunkEnemyCountsAsAKillWithXpAndReputationAndItsLootIsPickedUp()
    {
        string before = GameRun.NewSaveFolder();
        Play(before, ToThePirates, Save);
        JObject start = GameRun.Profile(before);

        string folder = GameRun.NewSaveFolder();
        string screen = Play(folder, ToThePirates, Do("frames 4000", "press Canvas/NEW_UI_aditional/UI_fight_pickup", "frames 2", "press " + MapButton, "frames 60"), Save);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1, Stat(profile, "kills"));
        // The pirate brig (ShipList: Пират_2, faction 3, 30 XP): pirates -10, the player's own faction (0) +5.
        Assert.Equal(Count(start, XpPoint) + 30, Count(profile, XpPoint));
        Assert.Equal((int)start["fractions"]["fractionToPlayer"][3] - 10, (int)profile["fractions"]["fractionToPlayer"][3]);
        Assert.Equal((int)start["fractions"]["fractionToPlayer"][0] + 5, (int)profile["fractions"]["fractionToPlayer"][0]);
        // Its loot table (Pirate_small): a chest of 100-300 piastres always, rum and sugar by chance.
        Assert.InRange((int)profile["piastresAmount"] - (int)start["piastresAmount"], 100, 300);
        Assert.Contains("Canvas/NewGlobalMap/DateOutput: ", screen);
    }

    [Fact]
    public void ASunkPlayerLosesTheGoodsLostOnDefeatAndMoraleAndIsBackOnTheMap()
    {
        string folder = GameRun.SavedGame(p =>
        {
            p["shipCaseHP"][0] = 60;
            ((JArray)p["itemProduct"]).Add(Spices);
            ((JArray)p["itemCount"]).Add(5);
            ((JArray)p["itemWhere"]).Add(0);
        });
        int rum = Count(GameRun.Profile(folder), Rum);
        // The colossus strikes the weak hull (400): the ship sinks and after a while the map comes back.
        string screen = Play(folder, OnTheMap, ToSea, Do("click ColossusAttack.StartAtack", "frames 1200"), Save);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1, Stat(profile, "lose"));
        // Normal difficulty: morale -28; the goods lost even without the premium (spices) go, the others (rum) stay.
        Assert.Equal(72, (int)profile["morale"]);
        Assert.Equal(0, Count(profile, Spices));
        Assert.Equal(rum, Count(profile, Rum));
        // Back on the map the hull is patched up to a fifth (HEAL_SHIP).
        Assert.Contains("Canvas/NewGlobalMap/DateOutput", screen);
        Assert.Equal(260, (int)profile["shipCaseHP"][0]);
    }

    // At the pirates' the player sets full sail (A twice) and steers with the turn buttons onto the pirate brig, which meets the bow
    // some 12 frames later.
    static readonly string[] SteerAtThePirate =
    {
        "key A", "key A", "click NewControlling.setLeft_touch true", "frames 45", "click NewControlling.setLeft_touch false", "frames 350",
        "click NewControlling.setLeft_touch true", "frames 60", "click NewControlling.setLeft_touch false", "frames 100",
    };

    [Fact]
    public void RammingThePirateTakesHullFromTheRammingShip()
    {
        string before = GameRun.NewSaveFolder();
        Play(before, ToThePirates, SteerAtThePirate, Do("click H_Core.SaveOnNextFrame", "frames 2"));
        string folder = GameRun.NewSaveFolder();
        Play(folder, ToThePirates, SteerAtThePirate, Do("frames 20", "click H_Core.SaveOnNextFrame", "frames 2"));
        JObject start = GameRun.Profile(before), profile = GameRun.Profile(folder);
        Assert.Equal(0, Stat(start, "RAM_hits"));
        Assert.Equal(1, Stat(profile, "RAM_hits"));
        // Each ship's own collision takes 7% of its most hull, at most 60 (1300: 60); no screen shows the brig's hull.
        Assert.Equal((int)start["shipCaseHP"][0] - 60, (int)profile["shipCaseHP"][0]);
    }

    [Fact]
    public void TheColossusStrikesTheShipThroughItsDefences()
    {
        string folder = GameRun.NewSaveFolder();
        Play(folder, OnTheMap, ToSea, Do("click ColossusAttack.StartAtack", "frames 200", "click T_Core.HEAL_SHIP true"), Save);
        JObject profile = GameRun.Profile(folder);
        // Colossus: 400 hull, 200 sails, whatever the hull's armour (Hull01: 2).
        Assert.Equal(1300 - 400, (int)profile["shipCaseHP"][0]);
        Assert.Equal(1000 - 200, (int)profile["shipSailsHP"][0]);
    }

    [Fact]
    public void TheHourlyWeatherRollBringsRainThatSlowsTheReload()
    {
        // Each time at sea the guns stand 85% loaded (1.2 of the cannons' 8 seconds to go); right after the hour's roll,
        // 70 frames (1.4 s) later they are loaded in dry weather and still loading in the rain (half the pace).
        var commands = new List<string>(OnTheMap);
        for (int roll = 0; roll < 6; roll++)
            commands.AddRange(new[] { "press Canvas/NEW_UI_aditional/UI_map/SetSail", "frames 16", "click WeatherController.SetWeather true",
                "frames 70", "screen", "press " + MapButton, "frames 60" });
        string screen = Play(GameRun.NewSaveFolder(), commands);
        string[] reload = Lines(screen, ReloadLeft);
        Assert.Equal(6, reload.Length);
        Assert.All(reload, t => Assert.Contains(t, new[] { "", "1" }));
        Assert.Contains("", reload);
        Assert.Contains("1", reload);
    }

    [Fact]
    public void WithoutAutoshootTheFireKeysAndTheGamepadFireEachBroadsideOnce()
    {
        string folder = GameRun.SavedGame(p => { });
        JObject settings = Settings(folder);
        settings["autoshoot"] = false;
        File.WriteAllText(Path.Combine(folder, "default", "settings.json"), settings.ToString());
        // E fires the right side, the Xbox preset's left shoulder (JoystickButton4, gamepadMap[10]) the left.
        Play(folder, ToThePirates, Do("key E", "key JoystickButton4", "frames 1500"), Save);
        Assert.Contains(Stat(GameRun.Profile(folder), "canonballsShoot"), new[] { 4, 8 });
    }

    [Fact]
    public void GamepadPresetsAndAListenedButtonAreKeptInTheSettings()
    {
        string folder = GameRun.NewSaveFolder();
        const string Page = "Canvas/H_input/GamepadPage/";
        string screen = GameRun.Run(folder, "frames 600", "press Canvas/NEW_UI_aditional/PauseBt", "frames 2", "press Canvas/H_Menu/Menu/Settings",
            "press Canvas/H_Settings/SettingsWindow/Gamepad", "screen", "press " + Page + "PresetPS4", "screen",
            "press " + Page + "GamepadKey11", "key Escape", "frames 2",
            "press " + Page + "GamepadKey10", "key JoystickButton7", "frames 2",
            "press " + Page + "Close", "press Canvas/H_Settings/SettingsWindow/Close", "frames 2", "quit");
        int[] map = Settings(folder)["gamepadMap"].Select(v => (int)v).ToArray();
        int[] ps4 = { 2, 9, 8, 1, 1, 0, 27, 41, 40, 26, 4, 5, 3, 10, 11, 0, 35, 21, 34, 20, 6, 7, 10, 11 };
        // The page shows each action's key: the saved (Xbox) one, then the preset's.
        Assert.Equal(new[] { "1", "2" }, Lines(screen, Page + "GamepadKey0/Title"));
        Assert.Equal(7, map[10]);
        map[10] = ps4[10];
        Assert.Equal(ps4, map);
    }

    [Fact]
    public void EscPressesTheBackButtonOfTheConfigWindows()
    {
        string screen = GameRun.Run(GameRun.NewSaveFolder(), "frames 600", "click ConfigPanel.CallEquipment", "frames 2", "screen", "key Escape", "frames 2", "screen", "quit");
        // The ship's info shows beside the open window, and is gone once Esc closed it.
        Assert.Single(Lines(screen, "Canvas/NEW_UI_aditional/Info_ship/HP"));
    }
}
