// The player's profile: the captain's name, old saves and an old cloud save coming in, the item database, the settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProfileTests
{
    /// <summary>
    /// Prefix of the line the screen prints for the captain-name window's text. A test that finds
    /// it knows the window is open, and cutting it off leaves the typed name.
    /// </summary>
    const string NameWindow = "Canvas/H_Menu/H_profile/PlayerName/Text: ";

    /// <summary>
    /// Every save file of these tests lives in the "default" subfolder of the save folder, beside
    /// profile.json and events.json.
    /// </summary>
    static string SaveFile(string folder, string name) { return Path.Combine(folder, "default", name); }

    /// <summary>
    /// Reads a game resource copied into the test output folder, so the tests compare against the
    /// same data the game loads.
    /// </summary>
    static string Resource(string name) { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name)); }

    // An item's _SysIndex: its column in the ID row of ItemsList, less one.
    static int ItemIndex(string id) { return Array.IndexOf(Resource("ItemsList.txt").Split('\n')[0].TrimEnd('\r').Split('\t'), id) - 1; }

    /// <summary>
    /// Parses the starter events file again on each call and returns one event of its "Events"
    /// array. Index 0 is the first quest, whose first command lists a town's goods.
    /// </summary>
    static JObject StarterEvent(int index) { return (JObject)JObject.Parse(Resource("StarterSave/EventsScriptableObject.json"))["Events"][index]; }

    // The profile part of an old save (nw_save0.save, and the base part of an old cloud save): respawn point, date, gold,
    // statistics, the equipped slots (each perk sub-slot outside the officers' followed by its "bought" flag, slot 1 bought) and the items.
    static List<string> OldProfile(int gold, int distance, int kills, params (int product, int count, int where)[] items)
    {
        // The first two values are the respawn point that the import test later expects in
        // respawnPosX and respawnPosY.
        var lines = new List<string> { "0.25", "-0.4", "0" };
        lines.AddRange(Enumerable.Repeat("0", 13));
        lines.Add("Town_1");
        lines.AddRange(Enumerable.Repeat("0", 10));
        // Year, month and day come first, read back as the map date 17.05.1703. The gold is the
        // last value of this group.
        lines.AddRange(new[] { "1703", "5", "17", "0", "14", "0", "0", gold.ToString() });
        lines.AddRange(Enumerable.Repeat("10000", 20));
        // Eighteen statistics: the distance goes in at index 4 and the kills at index 11. The
        // journal shows them as Stat0 and Stat8.
        for (int i = 0; i < 18; i++) lines.Add(i == 4 ? distance.ToString() : i == 11 ? kills.ToString() : "0");
        lines.AddRange(Enumerable.Repeat("0", 39));
        var perkSlots = new HashSet<int>();
        // Each main perk slot is followed by its two sub-slots, for example 0 → 1, 2 and 60 → 61,
        // 62. That makes 30 sub-slots, and each adds a "bought" line, so the equipped part is 64 +
        // 30 = 94 lines.
        foreach (int main in new[] { 0, 3, 6, 9, 12, 15, 18, 21, 24, 27, 30, 33, 36, 39, 60 }) { perkSlots.Add(main + 1); perkSlots.Add(main + 2); }
        // Slot 59 holds item 0 and slot 0 holds item 1, the same pair the journal test writes into
        // allSlotsEqIndx.
        var equipped = new Dictionary<int, int> { { 59, 0 }, { 0, 1 } };
        for (int n = 0; n < 64; n++)
        {
            lines.Add(equipped.TryGetValue(n, out int item) ? item.ToString() : "-1");
            // Only sub-slot 1 is marked bought, which the import tests check as buyedPerkSlots[1].
            if (perkSlots.Contains(n)) lines.Add(n == 1 ? "True" : "False");
        }
        // The file always holds 1200 item records of three lines each, written in the order count,
        // product, where. Unused records get count 0 and product -1.
        for (int n = 0; n < 1200; n++)
        {
            if (n < items.Length) lines.AddRange(new[] { items[n].count.ToString(), items[n].product.ToString(), items[n].where.ToString() });
            else lines.AddRange(new[] { "0", "-1", "0" });
        }
        return lines;
    }

    /// <summary>
    /// All three items are in the hold (where 0). Rum is third, so the tests look for it at index 2
    /// of itemProduct.
    /// </summary>
    static (int, int, int)[] OldItems() { return new[] { (ItemIndex("ShipS1"), 1, 0), (ItemIndex("Sails01"), 1, 0), (ItemIndex("Rum"), 30, 0) }; }

    // The first quest as an old nw_save2.save holds it: its state, then per command the saved values it has.
    static List<string> OldFirstQuest(int daysToBlock, int saved)
    {
        // The third value is the quest's days to block, which the test reads back as DaysTo_Block.
        var lines = new List<string> { "0", "1", daysToBlock.ToString(), "0", "False", "True" };
        // Walks the quest's commands in order. Every saved int or journal value that is not -1
        // gets the same number, and every bool parameter gets False, so the line count follows the
        // starter file.
        foreach (JObject cmd in StarterEvent(0)["SCR"])
        {
            if (cmd["param_int_save"] != null && (int)cmd["param_int_save"] != -1) lines.Add(saved.ToString());
            if (cmd["param_journ_save"] != null && (int)cmd["param_journ_save"] != -1) lines.Add(saved.ToString());
            if (cmd["param_bool"] != null) lines.AddRange(cmd["param_bool"].Select(b => "False"));
        }
        return lines;
    }

    // An old settings file: name, language, camera, volumes (music 0.3, sound 0.6), controls, water quality 1, 40 keys, 3D, network.
    static List<string> OldSettings(string name)
    {
        // Index 6 is the music volume (0.3) and index 7 the sound volume (0.6), read back as
        // musicVolume 0.3.
        var lines = new List<string> { name, "0", "0.7", "3", "False", "0.5", "0.3", "0.6", "True", "True", "True", "1.4", "False", "True",
            "False", "False", "False", "1", "0", "True", "True", "True" };
        // Forty key codes, 97 to 136.
        lines.AddRange(Enumerable.Range(97, 40).Select(k => k.ToString()));
        lines.AddRange(new[] { "False", "0.06", "0", "2", "True", "True", "False", "1" });
        return lines;
    }

    // A map file of the oldest format: the ship's map position, then 32x16 fog cells (1 hidden), the first half of the map seen.
    static List<string> OldMap()
    {
        var lines = new List<string> { "0.25", "-0.4" };
        // 32 × 16 = 512 cells. The first 256 are "0", that is, not hidden.
        lines.AddRange(Enumerable.Range(0, 512).Select(i => i < 256 ? "0" : "1"));
        return lines;
    }

    static void WriteLines(string folder, string name, List<string> lines)
    {
        Directory.CreateDirectory(Path.Combine(folder, "default"));
        // Lines are joined with "\n" and the file ends in a newline.
        File.WriteAllText(SaveFile(folder, name), string.Join("\n", lines) + "\n");
    }

    [Fact]
    public void ANewCaptainTypesANameThatIsKeptFromThreeCharacters()
    {
        string folder = GameRun.NewSaveFolder();
        // Typing B, O, X and then Backspace leaves "bo". Close with only two letters keeps the
        // window open. One more B and Close then keeps the name "bob".
        string first = GameRun.Run(folder, "frames 600", "screen", "key B", "key O", "key X", "key Backspace", "screen",
            "press Canvas/H_Menu/H_profile/Close", "frames 1", "screen", "key B", "press Canvas/H_Menu/H_profile/Close", "frames 1", "screen",
            "click H_Core.SaveOnNextFrame", "frames 2", "quit");
        string[] nameWindows = first.Split('\n').Where(l => l.StartsWith(NameWindow)).Select(l => l.Substring(NameWindow.Length)).ToArray();
        // Three reads show the window and the fourth does not, because the window closed once the
        // name had three letters.
        Assert.Equal(new[] { "", "bo", "bo" }, nameWindows);
        Assert.Equal("bob", (string)GameRun.Profile(folder)["playerName"]);

        // A second start with the saved profile shows no name window and the new game's 1000 gold.
        string again = GameRun.Run(folder, "frames 600", "screen", "quit");
        Assert.Contains("MoneyOut/Piastres: 1000", again);
        Assert.DoesNotContain(NameWindow, again);
    }

    [Fact]
    public void OldSaveFilesComeInAsAProfileAndTheOldMapOnLoading()
    {
        string folder = GameRun.NewSaveFolder();
        WriteLines(folder, "nw_settings.save", OldSettings("Drake"));
        WriteLines(folder, "nw_save0.save", OldProfile(2500, 420, 7, OldItems()));
        WriteLines(folder, "nw_save2.save", OldFirstQuest(7, 123));
        // Holds only "chptd1", which both import tests expect to come in as purchases.dlc_unlock
        // 1.
        WriteLines(folder, "nw_p1.save", new List<string> { "chptd1" });
        WriteLines(folder, "nw_save10.save", OldMap());

        // The journal's statistics tab is opened before the second screen read, so the Stat lines
        // come from the imported profile.
        string screen = GameRun.Run(folder, "frames 600", "screen", "click H_Core.STRICT_LOAD False False True", "frames 100",
            "press Canvas/NEW_UI_aditional/UI_journBtn", "press Canvas/Journal/UI_Journal/Btn_Stat", "frames 1", "screen",
            "click H_Core.SaveOnNextFrame", "frames 2", "quit");
        Assert.Contains("MoneyOut/Piastres: 2500", screen);
        Assert.Contains("NewGlobalMap/DateOutput: 17.05.1703", screen);
        Assert.DoesNotContain(NameWindow, screen);
        Assert.Contains("Statistic/Stat0: 420", screen);
        // The same screen read also shows the imported map's 256 of 512 cells as Stat1 50%.
        Assert.Contains("Statistic/Stat1: 50%", screen);
        Assert.Contains("Statistic/Stat8: 7", screen);

        JObject profile = GameRun.Profile(folder);
        Assert.Equal("Drake", (string)profile["playerName"]);
        Assert.Equal(0.25f, (float)profile["respawnPosX"]);
        Assert.Equal(-0.4f, (float)profile["respawnPosY"]);
        Assert.Equal(ItemIndex("Rum"), (int)profile["itemProduct"][2]);
        Assert.Equal(30, (int)profile["itemCount"][2]);
        Assert.Equal(1, (int)profile["purchases"]["dlc_unlock"]);
        Assert.True((bool)profile["buyedPerkSlots"][1]);
        Assert.True((bool)profile["tutorialFinished"]);
        JObject settings = JObject.Parse(File.ReadAllText(SaveFile(folder, "settings.json")));
        Assert.Equal(0.3f, (float)settings["musicVolume"]);
        Assert.Equal(1, (int)settings["GraphicsQuality"]);
        JObject quest = GameRun.Event(folder, (string)StarterEvent(0)["ID"]);
        Assert.Equal(7, (int)quest["DaysTo_Block"]);
        Assert.Equal(123, (int)quest["commands"][0]["param_int_save"]);
        // Each imported old file is deleted, so a later start does not import it a second time.
        Assert.False(File.Exists(SaveFile(folder, "nw_save0.save")));
        Assert.False(File.Exists(SaveFile(folder, "nw_settings.save")));
        Assert.False(File.Exists(SaveFile(folder, "nw_save2.save")));
    }

    [Fact]
    public void ABrokenOldFileDoesNotStopTheOthers()
    {
        string folder = GameRun.NewSaveFolder();
        // The settings file breaks on its second line. The test checks that the profile import
        // still runs.
        WriteLines(folder, "nw_settings.save", new List<string> { "Drake", "not a language" });
        WriteLines(folder, "nw_save0.save", OldProfile(2500, 0, 0, OldItems()));

        string screen = GameRun.Run(folder, "frames 600", "screen", "click H_Core.SaveOnNextFrame", "frames 2", "quit");
        Assert.Contains("MoneyOut/Piastres: 2500", screen);
        Assert.Equal(ItemIndex("Rum"), (int)GameRun.Profile(folder)["itemProduct"][2]);
    }

    // Nothing in the game calls the old cloud import any more: it is called here as the cloud sync did, with the cloud's text
    // split at ';' (play time; -; profile fields split at '/'; -; quests; the map files in Base64), in the game started in this process.
    [Fact]
    public void AnOldCloudSaveNewerThanTheLocalOneComesInAsAProfile()
    {
        string folder = GameRun.NewSaveFolder();
        var map = new MemoryStream();
        using (var writer = new BinaryWriter(map))
        {
            // Binary map: an int, two floats, two ints, then 32 bytes with the first 8 at 255. The
            // expected Stat1 of 25% matches 8 of 32, as 256 of 512 matched 50% in the file import.
            writer.Write(1);
            writer.Write(0.1f);
            writer.Write(0.2f);
            writer.Write(8);
            writer.Write(32);
            for (int i = 0; i < 32; i++) writer.Write((byte)(i < 8 ? 255 : 0));
        }
        var profile = OldProfile(7777, 0, 0, OldItems());
        // The old team pay, later read back as teamPay 35.
        profile.Add("35");
        profile.AddRange(Enumerable.Repeat("0", 20).Concat(Enumerable.Repeat("10000", 20)));
        profile.Add("chptd1");
        // The cloud text has six fields split at ';': play time, an empty field, the profile
        // joined with '/', an empty field, empty quests and the Base64 map.
        Func<string, string> cloud = time => string.Join(";", time, "", string.Join("/", profile), "", "", Convert.ToBase64String(map.ToArray()));

        var output = new StringWriter();
        // The game runs inside this test process, so its settings go into the process environment.
        // Test parallelization is disabled for this assembly, so no other test runs meanwhile.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        GameRun.CloseAddresses(Environment.SetEnvironmentVariable);
        Scenes.Register();
        SceneManager.LoadScene(0);
        // One frame after loading scene 0 is needed before commands can run against the scene.
        PlayerLoop.Frame();
        Commands.Run("frames 600", output);
        // The cloud play time of 00:00:01 is not newer than the local save, so it is rejected. The
        // 10:00:00 one is accepted.
        bool older = OldCloudSaves.LoadCloudData(cloud("00:00:01").Split(';'));
        Commands.Run("frames 2", output);
        bool newer = OldCloudSaves.LoadCloudData(cloud("10:00:00").Split(';'));
        foreach (string command in new[] { "frames 2", "press Canvas/NEW_UI_aditional/UI_journBtn", "press Canvas/Journal/UI_Journal/Btn_Stat", "frames 1", "screen" })
            Commands.Run(command, output);
        // Quit runs before the asserts, so a failing assertion does not leave the in-process game
        // loop running.
        PlayerLoop.Quit();
        Assert.False(older);
        Assert.True(newer);
        Assert.Contains("MoneyOut/Piastres: 7777", output.ToString());
        Assert.Contains("Statistic/Stat1: 25%", output.ToString());

        // A separate child process reads the profile that the cloud import wrote to disk.
        string again = GameRun.Run(folder, "frames 600", "screen", "quit");
        Assert.Contains("MoneyOut/Piastres: 7777", again);
        Assert.Contains("NewGlobalMap/DateOutput: 17.05.1703", again);
        JObject saved = GameRun.Profile(folder);
        Assert.Equal(35, (int)saved["teamPay"]);
        Assert.Equal(-0.4f, (float)saved["respawnPosY"]);
        Assert.True((bool)saved["buyedPerkSlots"][1]);
        Assert.Equal(1, (int)saved["purchases"]["dlc_unlock"]);
    }

    /// <summary>
    /// Localization.txt has the key in column 0 and the English text in column 1. An unknown key
    /// comes back unchanged.
    /// </summary>
    static string English(string key)
    {
        foreach (string line in Resource("Localization.txt").Split('\n'))
        {
            string[] columns = line.TrimEnd('\r').Split('\t');
            if (columns[0] == key) return columns[1];
        }
        return key;
    }

    [Fact]
    public void TheJournalShowsTheHoldAndAVisitedTownsGoodsFromTheItemDatabase()
    {
        string folder = GameRun.NewSaveFolder();
        JObject town = StarterEvent(0);
        var slots = Enumerable.Repeat(-1, 64).ToArray();
        slots[59] = 0;
        slots[0] = 1;
        // The profile is written directly as JSON. The iwasHere item, stored at the town's
        // SaveIndex, marks that town as visited, which the journal's third goods list needs.
        var profile = new JObject
        {
            ["piastresAmount"] = 1000,
            ["playerName"] = "Drake",
            ["itemProduct"] = new JArray(ItemIndex("ShipS1"), ItemIndex("Sails01"), ItemIndex("Rum"), ItemIndex("iwasHere")),
            ["itemCount"] = new JArray(1, 1, 30, 1),
            ["itemWhere"] = new JArray(0, 0, 0, (int)town["SaveIndex"]),
            ["allSlotsEqIndx"] = new JArray(slots),
        };
        Directory.CreateDirectory(Path.Combine(folder, "default"));
        File.WriteAllText(GameRun.ProfilePath(folder), profile.ToString());

        string screen = GameRun.Run(folder, "frames 600", "press Canvas/NEW_UI_aditional/UI_journBtn", "press Canvas/Journal/UI_Journal/Btn_Immu", "press Canvas/Journal/UI_Journal/Goods/GoodsList0",
            "press Canvas/Journal/UI_Journal/Goods/Tovar1", "frames 1", "screen", "press Canvas/NEW_UI_aditional/UI_slot_details/Close_In_describe", "frames 1", "screen",
            "press Canvas/Journal/UI_Journal/Btn_Immu", "press Canvas/Journal/UI_Journal/Goods/GoodsList2", "press Canvas/Journal/UI_Journal/Goods/Tovar0",
            "frames 1", "screen", "quit");
        // In the hold list a good's name line shows its count, so "30" identifies the rum entry.
        Assert.Contains("Goods/Tovar0/Name: 1\n", screen);
        Assert.Contains("Goods/Tovar1/Name: 30\n", screen);
        Assert.Contains("UI_slot_details/DescName: " + English("Rum") + "\n", screen);
        Assert.Contains("UI_slot_details/Describe: " + English("Rum_desc") + "\n", screen);
        string firstGood = (string)town["SCR"][0]["param_tovar_ids"][0];
        Assert.Contains("Goods/Tovar0/Name: " + English(firstGood) + "\n", screen);
        // A town good's description is "YouCanBuyHere" followed by the town's name on the next
        // line.
        Assert.Contains("UI_slot_details/Describe: " + English("YouCanBuyHere") + "\n" + English((string)town["NAME"]) + "\n", screen);
        // The details' close button hides them between the two.
        Assert.Equal(new[] { English("Rum"), English(firstGood) }, GameRun.Lines(screen, "Canvas/NEW_UI_aditional/UI_slot_details/DescName"));
    }

    // The pause button opens the menu, whose settings button opens the settings window.
    const string OpenSettings = "press Canvas/NEW_UI_aditional/PauseBt", Window = "Canvas/H_Settings/SettingsWindow/";

    [Fact]
    public void WaterQualityAndVolumesAreSavedWithTheSettingsAndReadBack()
    {
        string folder = GameRun.NewSaveFolder();
        // Water quality 1 is saved as GraphicsQuality 1. The pause menu needs two frames before
        // its Settings button is pressed.
        GameRun.Run(folder, "frames 600", OpenSettings, "frames 2", "press Canvas/H_Menu/Menu/Settings", "choose " + Window + "WaterQuality 1",
            "slide " + Window + "MusicVolume 0.25", "slide " + Window + "SoundVolume 0.5", "press " + Window + "Close", "quit");
        JObject settings = JObject.Parse(File.ReadAllText(SaveFile(folder, "settings.json")));
        Assert.Equal(1, (int)settings["GraphicsQuality"]);
        Assert.Equal(0.25f, (float)settings["musicVolume"]);
        Assert.Equal(0.5f, (float)settings["soundVolume"]);

        // After a restart the window shows what was saved.
        string screen = GameRun.Run(folder, "frames 600", OpenSettings, "frames 2", "press Canvas/H_Menu/Menu/Settings", "screen", "choose " + Window + "WaterQuality 2", "press " + Window + "Close", "quit");
        // After the restart the saved GraphicsQuality 1 is shown as "medium", and the volumes are
        // shown as saved.
        Assert.Equal(new[] { "medium", "0.25", "0.5" }, new[] { "WaterQuality", "MusicVolume", "SoundVolume" }.Select(c => GameRun.Line(screen, Window + c)));
        settings = JObject.Parse(File.ReadAllText(SaveFile(folder, "settings.json")));
        Assert.Equal(2, (int)settings["GraphicsQuality"]);
        Assert.Equal(0.25f, (float)settings["musicVolume"]);
        Assert.Equal(0.5f, (float)settings["soundVolume"]);
    }
}
