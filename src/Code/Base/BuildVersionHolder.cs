/*
 * Reads the build version once, lazily, from a trimmed Resources text asset, falling back to
 * Application.version when the asset is absent. Either accessor triggers the load, so IsLoaded is
 * true after its first call.
 */
using UnityEngine;

public static class BuildVersionHolder
{
    private const string BuildVersionFile = "BuildVersion";

    private static bool loaded;
    private static string buildVersion;

    public static bool IsLoaded()
    {
        if (!loaded)
            Load();
        return loaded;
    }

    public static string GetBuildVersion()
    {
        if (!loaded)
            Load();
        return buildVersion;
    }

    private static void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>(BuildVersionFile);
        buildVersion = asset != null ? asset.text.Trim() : Application.version;
        loaded = true;
    }
}
