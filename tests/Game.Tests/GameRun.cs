// Starts the game as a player does: the built host as a child process, fed typed commands, in its own persistent-data folder.
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each run starts the built host as a child process with its own save folder, so no run sees
/// another's saves.
/// </summary>
public static class GameRun
{
    public static string NewSaveFolder()
    {
        // The "N" format gives 32 hex digits with no hyphens, so every call makes a new folder.
        // Folders are not deleted here.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string ProfilePath(string saveFolder) { return Path.Combine(saveFolder, "default", "profile.json"); }

    public static JObject Profile(string saveFolder) { return JObject.Parse(File.ReadAllText(ProfilePath(saveFolder))); }

    // No run calls an address that the game's code names: each address setting a test leaves unset points at a closed local port.
    public static void CloseAddresses(Action<string, string> set)
    {
        // A setting already set in this process's environment is kept and passes to the child as
        // it is. Only unset ones are pointed at the closed port.
        foreach (string setting in new[] { "ANALYTICS_COUNTRY_URL", "IP_API_COUNTRY_URL", "YMONEY_COUNTRY_URL", "YMONEY_API_URL", "HCS_DB_URL" })
            if (Environment.GetEnvironmentVariable(setting) == null) set(setting, "http://127.0.0.1:9/");
        // The port is set only together with the server, so a server given by the environment
        // keeps its own port.
        if (Environment.GetEnvironmentVariable("NTP_SERVER") == null)
        {
            set("NTP_SERVER", "127.0.0.1");
            set("NTP_PORT", "9");
        }
    }

    // A saved game to start from: the new game's profile, and its quests, changed as the test needs.
    public static string SavedGame(Action<JObject> change, Action<JObject> changeEvents = null)
    {
        string folder = NewSaveFolder();
        // This creates profile.json and events.json for a new game. The save is asked for, then 2
        // frames let it be written before quit.
        Run(folder, "frames 600", "click H_Core.SaveOnNextFrame", "frames 2", "quit");
        JObject profile = Profile(folder);
        change(profile);
        // The changed profile goes back to disk before any later run reads it.
        File.WriteAllText(ProfilePath(folder), profile.ToString());
        if (changeEvents != null)
        {
            // events.json must already exist from the save above. It is read only when
            // changeEvents is given.
            string path = Path.Combine(folder, "default", "events.json");
            JObject events = JObject.Parse(File.ReadAllText(path));
            changeEvents(events);
            File.WriteAllText(path, events.ToString());
        }
        return folder;
    }

    // A saved quest or event of events.json.
    public static JObject Event(string folder, string id)
    {
        JObject events = JObject.Parse(File.ReadAllText(Path.Combine(folder, "default", "events.json")));
        // First throws when no event has this ID.
        return (JObject)events["events"].First(e => (string)e["ID"] == id);
    }

    public static JObject Prefs(string folder) { return JObject.Parse(File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"))); }

    public static int Gold(JObject profile) { return (int)profile["piastresAmount"]; }

    // How many of an item the profile keeps in the hold (where 0) or a town's warehouse.
    public static int Count(JObject profile, int item, int where = 0)
    {
        // itemProduct, itemWhere and itemCount are parallel arrays, and index i is one stack.
        // Stacks of the same item in the same place are summed, and an item not there gives 0.
        var products = (JArray)profile["itemProduct"];
        int count = 0;
        for (int i = 0; i < products.Count; i++)
            if ((int)products[i] == item && (int)profile["itemWhere"][i] == where) count += (int)profile["itemCount"][i];
        return count;
    }

    // Sets the count of an item in the hold.
    public static void SetCount(JObject profile, int item, int count)
    {
        var products = (JArray)profile["itemProduct"];
        // Every hold stack of the item is set to count. An item with no hold stack gets none
        // added.
        for (int i = 0; i < products.Count; i++)
            if ((int)products[i] == item && (int)profile["itemWhere"][i] == 0) profile["itemCount"][i] = count;
    }

    // The game played on the parts' commands, then the screen read.
    public static string Play(string folder, params IEnumerable<string>[] parts)
    {
        // The parts run in order. One "screen" at the end reads the screen, then "quit" ends the
        // run.
        return Run(folder, parts.SelectMany(p => p).Concat(new[] { "screen", "quit" }).ToArray());
    }

    public static string[] Do(params string[] commands) { return commands; }

    // What the screen showed at that path, each time it was read; Line: the last.
    public static string[] Lines(string screen, string path)
    {
        // Lines are "path: value". The ": " keeps "A/B" from matching "A/BC…". '\r' is trimmed in
        // case the output has CRLF endings.
        return screen.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2)).ToArray();
    }

    /// <summary>
    /// This is null when the path was never shown.
    /// </summary>
    public static string Line(string screen, string path) { return Lines(screen, path).LastOrDefault(); }

    public static string Run(string saveFolder, params string[] commands) { return Run(null, saveFolder, commands); }

    // settings: environment settings of this run (the local stand-ins' addresses).
    public static string Run(Dictionary<string, string> settings, string saveFolder, params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        // The game reads and writes its saves under this folder.
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = saveFolder;
        // The closed addresses go in first and the test's settings after, so a test's setting
        // wins.
        CloseAddresses((setting, value) => info.Environment[setting] = value);
        if (settings != null)
            foreach (var s in settings) info.Environment[s.Key] = s.Value;
        using (Process p = Process.Start(info))
        {
            // stderr is read asynchronously while stdout is read to its end. Reading both pipes in
            // turn could stall once the unread one's buffer fills.
            var error = p.StandardError.ReadToEndAsync();
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            // Closing stdin tells the host there are no more commands.
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            // The host has 120000 ms, two minutes, to exit.
            Assert.True(p.WaitForExit(120000), "the game did not stop");
            Assert.True(p.ExitCode == 0, "exit code " + p.ExitCode + "\n" + output + error.Result);
            return output;
        }
    }
}
