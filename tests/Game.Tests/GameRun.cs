// Starts the game as a player does: the built host as a child process, fed typed commands, in its own persistent-data folder.
using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameRun
{
    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string ProfilePath(string saveFolder) { return Path.Combine(saveFolder, "default", "profile.json"); }

    public static JObject Profile(string saveFolder) { return JObject.Parse(File.ReadAllText(ProfilePath(saveFolder))); }

    // No run calls an address that the game's code names: each address setting a test leaves unset points at a closed local port.
    public static void CloseAddresses(Action<string, string> set)
    {
        foreach (string setting in new[] { "ANALYTICS_COUNTRY_URL", "IP_API_COUNTRY_URL", "YMONEY_COUNTRY_URL", "YMONEY_API_URL", "HCS_DB_URL" })
            if (Environment.GetEnvironmentVariable(setting) == null) set(setting, "http://127.0.0.1:9/");
        if (Environment.GetEnvironmentVariable("NTP_SERVER") == null)
        {
            set("NTP_SERVER", "127.0.0.1");
            set("NTP_PORT", "9");
        }
    }

    // A saved game to start from: the new game's profile, changed as the test needs.
    public static string SavedGame(Action<JObject> change)
    {
        string folder = NewSaveFolder();
        Run(folder, "frames 600", "click H_Core.SaveOnNextFrame", "frames 2", "quit");
        JObject profile = Profile(folder);
        change(profile);
        File.WriteAllText(ProfilePath(folder), profile.ToString());
        return folder;
    }

    // How many of an item the profile keeps in the hold (where 0) or a town's warehouse.
    public static int Count(JObject profile, int item, int where = 0)
    {
        var products = (JArray)profile["itemProduct"];
        int count = 0;
        for (int i = 0; i < products.Count; i++)
            if ((int)products[i] == item && (int)profile["itemWhere"][i] == where) count += (int)profile["itemCount"][i];
        return count;
    }

    public static string Run(string saveFolder, params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = saveFolder;
        CloseAddresses((setting, value) => info.Environment[setting] = value);
        using (Process p = Process.Start(info))
        {
            var error = p.StandardError.ReadToEndAsync();
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the game did not stop");
            Assert.True(p.ExitCode == 0, "exit code " + p.ExitCode + "\n" + output + error.Result);
            return output;
        }
    }
}
