// The game's outside services: its servers' local stand-ins (stubs/Servers) named by the address settings, remote settings,
// network time, the blacklist download, the ghost-ship data and the support log.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

// The stand-in servers, started for one test and stopped after; Run starts the game with every address setting pointed at them.
public sealed class LocalServers : IDisposable
{
    readonly Process process;
    /// <summary>
    /// Base address taken from the first line the server prints, after its "http=" prefix. Paths
    /// are appended to it with no separator added, as in Http + "country" and Http +
    /// "files/blacklist.zip".
    /// </summary>
    public readonly string Http;
    /// <summary>
    /// A fresh folder handed to the server as --files. The tests write zips and remote.json into
    /// it, and the game then fetches those zips under files/, as the byte-for-byte comparison of
    /// seremudat.zip in the ghost-ship test shows.
    /// </summary>
    public readonly string Files = GameRun.NewSaveFolder();
    /// <summary>
    /// The address settings for GameRun.Run. Tests that need an extra key copy this into a new
    /// dictionary first, so that later calls to this instance's Run still start the game without a
    /// remote config file.
    /// </summary>
    public readonly Dictionary<string, string> Settings;

    /// <summary>
    /// Starts the server, blocks until it prints its ports, then builds Settings from them; extra
    /// options such as "--country", "PT" or "--ntp-silent", "true" go through to the server
    /// unchanged.
    /// </summary>
    public LocalServers(params string[] options)
    {
        // Both streams are redirected: stdout to read the ports, stdin so Dispose can close it.
        // Redirection in .NET requires UseShellExecute to be false.
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Servers.dll"));
        // "--files" and its folder always come first, followed by the caller's options in the
        // order given.
        foreach (string option in new[] { "--files", Files }.Concat(options)) info.ArgumentList.Add(option);
        process = Process.Start(info);
        // ReadLine waits for the server's first line. That line is split on spaces, with the HTTP
        // part first and the NTP port second.
        string[] ports = process.StandardOutput.ReadLine().Split(' ');
        Http = ports[0].Substring("http=".Length);
        // The country lookups share one endpoint and differ only in their "from" query, so the
        // request log keeps them apart: the country test counts "GET /country" and "GET
        // /country?from=ip-api" separately. NTP goes to the loopback address on the port the
        // server printed.
        Settings = new Dictionary<string, string>
        {
            { "ANALYTICS_COUNTRY_URL", Http + "country" },
            { "UNITY_ANALYTICS_URL", Http + "analytics" },
            { "IP_API_COUNTRY_URL", Http + "country?from=ip-api" },
            { "YMONEY_COUNTRY_URL", Http + "country?from=ymoney" },
            { "YMONEY_API_URL", Http + "ymoney" },
            { "HCS_DB_URL", Http + "files/seremudat.zip" },
            { "NTP_SERVER", "127.0.0.1" },
            { "NTP_PORT", ports[1].Substring("ntp=".Length) },
        };
    }

    /// <summary>
    /// A synchronous GET through a new HttpClient for each call; GetStringAsync throws on a
    /// non-success status. The tests use it for the server's test/ control paths, such as
    /// test/requests and test/pay.
    /// </summary>
    public string Get(string path)
    {
        using (var client = new HttpClient()) return client.GetStringAsync(Http + path).Result;
    }

    /// <summary>
    /// The server's request log, one entry per '\n'-separated line. Examples are "GET /country",
    /// "POST /analytics {json}" and "NTP 48 bytes". The assertions only count or search for
    /// matching entries.
    /// </summary>
    public string[] Requests() { return Get("test/requests").Split('\n'); }

    // The game server's player database (what HCSClient downloads): an entry a captain, named by the id, holding the ship's JSON.
    public void PlayerDatabase(Func<string, string> ship, params string[] names)
    {
        // Builds seremudat.zip in Files with one entry per name. The entry name is lower-cased and
        // its text comes from the ship callback: "Anna" becomes the entry "anna" holding Anna's
        // ship JSON.
        using (ZipArchive zip = ZipFile.Open(Path.Combine(Files, "seremudat.zip"), ZipArchiveMode.Create))
            foreach (string name in names)
                using (var writer = new StreamWriter(zip.CreateEntry(name.ToLower()).Open()))
                    writer.Write(ship(name));
    }

    /// <summary>
    /// Starts the game with this instance's unmodified Settings and the given save folder and
    /// commands.
    /// </summary>
    public string Run(string folder, params string[] commands) { return GameRun.Run(Settings, folder, commands); }

    /// <summary>
    /// Stops the server by closing its standard input, waits up to five seconds for it to exit,
    /// kills it if it has not, then releases the process.
    /// </summary>
    public void Dispose()
    {
        process.StandardInput.Close();
        if (!process.WaitForExit(5000)) process.Kill();
        process.Dispose();
    }
}

/// <summary>
/// Each test starts its own LocalServers inside a using block, so every server's port, file folder
/// and request log belong to one test only.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// Writes the values as remote.json in the folder and returns the path, for the
    /// UNITY_REMOTE_CONFIG_FILE setting. A second call for the same folder replaces the first file,
    /// which ShopTests relies on when it switches the sale rule partway through.
    /// </summary>
    internal static string RemoteConfig(string folder, JObject values)
    {
        string path = Path.Combine(folder, "remote.json");
        File.WriteAllText(path, values.ToString());
        return path;
    }

    /// <summary>
    /// Two starts on one save folder. The stats server's country is looked up once, while the
    /// ip-api lookup happens on each start.
    /// </summary>
    [Fact]
    public void TheCountryComesFromTheStatsServerOnceAndIsKeptInPlayerPrefs()
    {
        using (var servers = new LocalServers("--country", "PT"))
        {
            string folder = GameRun.NewSaveFolder();
            servers.Run(folder, "frames 600", "quit");
            Assert.Equal("PT", (string)Prefs(folder)["detected_country"]);
            servers.Run(folder, "frames 600", "quit");
            // Across both starts, a single "GET /country" request: the second start has the
            // country from the prefs and does not ask again.
            Assert.Single(servers.Requests(), r => r == "GET /country");
            // The ip-api lookup is asked on both starts, two requests in all.
            Assert.Equal(2, servers.Requests().Count(r => r == "GET /country?from=ip-api"));
        }
    }

    /// <summary>
    /// Sails a saved game with teamPay 200 to Port Aurora at speed 4 and answers Yes to the crew's
    /// demand. The payment must show up as a Gold_Spend analytics event with target TeamPay.
    /// </summary>
    [Fact]
    public void TheCrewsPayIsSentAsAnAnalyticsEventOnceTheProfileIsLoaded()
    {
        using (var servers = new LocalServers())
        {
            // The saved game starts with 200 owed to the crew.
            string folder = GameRun.SavedGame(p => p["teamPay"] = 200);
            // The same course to Port Aurora as TownTests' ToPortAurora, then Yes on the crew
            // message so the pay is spent.
            servers.Run(folder, "frames 600", "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0", "frames 5",
                "click H_Core.SetSlowMo_nonstatc 4", "click NewGlobalMap.ShipGotoCoords -0.7154 0.015", "frames 400", "press Canvas/H_Message/MsgWin/Yes", "frames 2", "quit");
            // Only the analytics POSTs; each entry carries its JSON body after the path.
            string[] events = servers.Requests().Where(r => r.StartsWith("POST /analytics ")).ToArray();
            // The 200 and the day's pay of the night at sea.
            Assert.Contains("POST /analytics {\"event\":\"Gold_Spend\",\"params\":{\"target\":\"TeamPay\",\"sum\":\"216\"}}", events);
        }
    }

    /// <summary>
    /// One start with a remote config file and one without. Only the configured run logs lines
    /// tagged [Analytics] and switches on the ghost-ship event.
    /// </summary>
    [Fact]
    public void RemoteSettingsFromTheConfigFileTurnOnLogLevelsAndGhostShips()
    {
        using (var servers = new LocalServers())
        {
            string folder = GameRun.NewSaveFolder();
            // One captain in the player database, so the ghost event has data to use.
            servers.PlayerDatabase(name => new PlayerShipConfig { playerID = name.ToLower(), playerName = name, shipTovarIndex = 1 }.SaveToJsonString(), "Anna");
            // A copy of the settings, so the plain run later in this test still starts without the
            // config file.
            var settings = new Dictionary<string, string>(servers.Settings)
            {
                { "UNITY_REMOTE_CONFIG_FILE", RemoteConfig(servers.Files, new JObject { ["enabledLogLvl"] = "std;Analytics", ["ghotsShipsStartAfterWins"] = -1 }) }
            };
            // SaveOnNextFrame plus two frames writes events.json before quitting, which
            // GhostEventEnabled then reads.
            string remote = GameRun.Run(settings, folder, "frames 600", "click H_Core.SaveOnNextFrame", "frames 2", "quit");
            Assert.Contains("[Analytics]I GetCountryByIP country: DE", remote);
            // A threshold of -1 wins is already passed with zero wins, so the event is on after
            // this start.
            Assert.True(GhostEventEnabled(folder), "the ghost ships did not start after -1 wins");

            // The instance's own Settings have no UNITY_REMOTE_CONFIG_FILE, and the save folder is
            // fresh.
            string plain = servers.Run(GameRun.NewSaveFolder(), "frames 600", "quit");
            Assert.Contains("No settings loaded this session; using default values.", plain);
            Assert.DoesNotContain("[Analytics]I", plain);
        }
    }

    /// <summary>
    /// Reads default/events.json in the save folder and returns the enabled flag of the event whose
    /// ID is GhostShips_1. First throws if there is no such event.
    /// </summary>
    static bool GhostEventEnabled(string folder)
    {
        JObject events = JObject.Parse(File.ReadAllText(Path.Combine(folder, "default", "events.json")));
        return (bool)events["events"].First(e => (string)e["ID"] == "GhostShips_1")["enabled"];
    }

    // A sale from the third day after the first start: the network time, years after it, shows the sale.
    [Fact]
    public void TheShopsSaleFollowsTheNetworkTimeAndTheTimeIsAskedAgainAMinuteLaterWhenNoneAnswers()
    {
        using (var answering = new LocalServers("--ntp-time", "2031-05-06T00:00:00Z"))
        using (var silent = new LocalServers("--ntp-silent", "true"))
        {
            // The sale rule applies only from the third day after the first start, so it can show
            // on a fresh save only if the game's day count follows the network time rather than
            // the local clock.
            var settings = new Dictionary<string, string>(answering.Settings)
            {
                { "UNITY_REMOTE_CONFIG_FILE", RemoteConfig(answering.Files, new JObject { ["useSalesInShop"] = "DaysAfterInstall_From,3;com.talrinix.game.tempest.full:com.talrinix.game.tempest.full.sale1:30%" }) }
            };
            // The money Plus button opens the shop; "screen" dumps its text lines.
            string screen = GameRun.Run(settings, GameRun.NewSaveFolder(), "frames 600", "press Canvas/NEW_UI_aditional/MoneyOut/Plus", "frames 10", "screen", "quit");
            Assert.Contains("Offers/FullVersion/SaleStar/SaleStarText: 30%", screen);
            silent.Run(GameRun.NewSaveFolder(), "frames 3500", "quit");
            // Exactly two NTP requests of 48 bytes, the size of an NTP request packet: one at the
            // start and one repeat, with no third within this run.
            Assert.Equal(2, silent.Requests().Count(r => r == "NTP 48 bytes"));
        }
    }

    /// <summary>
    /// The list is tab-separated lines of device, number and name. The game downloads it once from
    /// the URL in the remote settings, saves it under the configured file name, and answers lookups
    /// by device and number.
    /// </summary>
    [Fact]
    public void TheDeviceBlacklistIsDownloadedOnceUnzippedAndTheDeviceCheckedAgainstIt()
    {
        using (var servers = new LocalServers())
        {
            // The archive's entry is named list.txt, but the game must store its text under the
            // name from the remote settings, devices.txt.
            using (ZipArchive zip = ZipFile.Open(Path.Combine(servers.Files, "blacklist.zip"), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("list.txt").Open()))
                writer.Write("PC\t0\tOld office PC\r\nPhone7\t28\tPhone 7\r\n");
            var settings = new Dictionary<string, string>(servers.Settings)
            {
                { "UNITY_REMOTE_CONFIG_FILE", RemoteConfig(servers.Files, new JObject { ["enabledDevicesBlacklistURL"] = servers.Http + "files/blacklist.zip", ["enabledDevicesBlacklistFilename"] = "devices.txt" }) }
            };
            string folder = GameRun.NewSaveFolder();
            // The download is started twice with the same URL. Between the two, "PC 0" and "PC 28"
            // are looked up.
            string output = GameRun.Run(settings, folder, "frames 600", "click CommonUtils.InitDownloadingBlacklistFile", "frames 200",
                "click CommonUtils.IsDevicesInDevicesBlacklist PC 0", "click CommonUtils.IsDevicesInDevicesBlacklist PC 28",
                "click CommonUtils.InitDownloadingBlacklistFile", "frames 200", "quit");
            // "PC 0" matches the first line and returns its name.
            Assert.Contains("CommonUtils.IsDevicesInDevicesBlacklist => Old office PC", output);
            // "PC 28" matches no line: the answer after "=> " is empty. Carriage returns are
            // dropped so the check holds on either line ending.
            Assert.Contains("CommonUtils.IsDevicesInDevicesBlacklist => \n", output.Replace("\r", ""));
            // The saved file starts with the archive's text in its original order.
            Assert.StartsWith("PC\t0", File.ReadAllText(Path.Combine(folder, "devices.txt")));
            // The URL downloaded last is kept in the player prefs.
            Assert.Equal(servers.Http + "files/blacklist.zip", (string)Prefs(folder)["blacklistUrl"]);
            // One download for the two calls: the second call with the kept URL does not fetch
            // again.
            Assert.Single(servers.Requests(), r => r == "GET /files/blacklist.zip");
        }
    }

    // Ghost ships start after -1 wins (remote settings); the course takes the ship out to sea, where the event asks HCSClient for them.
    static readonly string[] SailWithGhosts = { "frames 600", "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0", "frames 5",
        "click NewGlobalMap.ShipGotoCoords 0.3 0.1", "frames 900", "click H_Core.SaveOnNextFrame", "frames 2", "quit" };

    /// <summary>
    /// Runs the ghost-ship event against a database of Anna and Bart, with the network time fixed.
    /// It checks the saved ghost list and update time, that the beaten state survives a second
    /// voyage without a new download, and that the event stays off when the database cannot be
    /// fetched or the server answers with an error.
    /// </summary>
    [Fact]
    public void GhostShipsComeFromTheDownloadedPlayerDatabaseAndWhichAreBeatenIsKeptInTheirFile()
    {
        using (var servers = new LocalServers("--ntp-time", "2031-05-06T00:00:00Z"))
        {
            servers.PlayerDatabase(name => new PlayerShipConfig { playerID = name.ToLower(), playerName = name, shipTovarIndex = 1 }.SaveToJsonString(), "Anna", "Bart");
            var settings = new Dictionary<string, string>(servers.Settings)
            {
                { "UNITY_REMOTE_CONFIG_FILE", RemoteConfig(servers.Files, new JObject { ["ghotsShipsStartAfterWins"] = -1 }) }
            };
            // The ghost list lives in the profile subfolder "default" as GhostShips_1.ghost.
            string folder = GameRun.NewSaveFolder(), ghosts = Path.Combine(folder, "default", "GhostShips_1.ghost");
            // Sails the SailWithGhosts course with the remote config file in place.
            GameRun.Run(settings, folder, SailWithGhosts);
            JObject list = JObject.Parse(File.ReadAllText(ghosts));
            // Each shipsJsonList entry is a JSON string holding one ship. The names are sorted
            // because the order of the list is not fixed.
            Assert.Equal(new[] { "Anna", "Bart" }, list["shipsJsonList"].Select(j => (string)JObject.Parse((string)j)["playerName"]).OrderBy(n => n));
            // Every ship starts in state 0.
            Assert.Equal(new[] { 0, 0 }, list["shipsStateList"].Values<int>());
            Assert.Equal("2031-05-07T00:00:00Z", GameRun.Profile(folder)["nextGhostShipsUpdateTime"].ToString(Newtonsoft.Json.Formatting.None).Trim('"'));
            // The downloaded database is kept in the save folder as an exact copy of the served
            // file.
            Assert.Equal(File.ReadAllBytes(Path.Combine(servers.Files, "seremudat.zip")), File.ReadAllBytes(Path.Combine(folder, "seremudat.zip")));

            // Marks whichever ship is first in the list as state 1, then writes the list back in
            // compact form.
            list["shipsStateList"][0] = 1;
            File.WriteAllText(ghosts, list.ToString(Newtonsoft.Json.Formatting.None));
            // The same save folder sails again. The edited state must be kept, not reset by a
            // fresh list.
            GameRun.Run(settings, folder, SailWithGhosts);
            Assert.Equal(new[] { 1, 0 }, JObject.Parse(File.ReadAllText(ghosts))["shipsStateList"].Values<int>());
            // Still a single download of the database across both voyages.
            Assert.Single(servers.Requests(), r => r == "GET /files/seremudat.zip");

            // A loopback address on port 9, where the ghost-ship test expects no server to answer.
            // The fresh folder has no kept copy to fall back on.
            settings["HCS_DB_URL"] = "http://127.0.0.1:9/seremudat.zip";
            string without = GameRun.NewSaveFolder();
            GameRun.Run(settings, without, SailWithGhosts);
            // With no database there is no ghost list file, and the event is off even though the
            // remote settings turn it on.
            Assert.False(File.Exists(Path.Combine(without, "default", "GhostShips_1.ghost")));
            Assert.False(GhostEventEnabled(without), "the ghost ships stayed without their server");

            // A server that answers the download with an error: its answer is not kept as the database.
            settings["HCS_DB_URL"] = servers.Http + "files/missing.zip";
            // A fresh folder for the error case, so there is no copy from the earlier voyages.
            string notFound = GameRun.NewSaveFolder();
            GameRun.Run(settings, notFound, SailWithGhosts);
            // The error answer is not saved as seremudat.zip.
            Assert.False(File.Exists(Path.Combine(notFound, "seremudat.zip")));
            Assert.False(GhostEventEnabled(notFound), "the ghost ships started on an error page");
        }
    }

    // The Android side's message (UnitySendMessage to DataFromKotlin.GetMessage) is logged with its text.
    [Fact]
    public void AMessageFromTheAndroidSideIsLogged()
    {
        string output = GameRun.Run(GameRun.NewSaveFolder(), "frames 600", "message DataFromKotlin GetMessage payment ok", "quit");
        Assert.Contains("YANDEX_Unity_DataFromKotlin_payment ok", output);
    }

    [Fact]
    public void TheSupportDumpNamesTheSupportAddressTheCountryAndTheDevice()
    {
        using (var servers = new LocalServers("--country", "NO"))
        {
            string output = servers.Run(GameRun.NewSaveFolder(), "frames 600", "click Log.GetLogStrings True False", "quit");
            Assert.Contains("Log.GetLogStrings => support@talrinix.example", output);
            Assert.Contains("country: NO", output);
            Assert.Contains("model: PC", output);
        }
    }
}
