/*
 * Scene-persistent helper that exposes a static Singletone for coroutine work, plus static
 * utilities for culture-tolerant number parsing and hierarchy paths. In the blacklist flow,
 * InitDownloadingBlacklistFile compares the remote-settings URL and filename with the pair saved
 * in PlayerPrefs. If either differs or the file is missing, it starts GetZipFile, which unpacks
 * the archive into persistentDataPath and then saves the pair. IsDevicesInDevicesBlacklist later
 * reads that unpacked file, while IsDevicesInApplovineBlacklist reads only a remote-settings
 * string.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class CommonUtils : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance wins, and callers of the instance
    /// methods need a CommonUtils present in a scene first.
    /// </summary>
    public static CommonUtils Singletone;
    public GameObject tapjoyHolder;

    /// <summary>
    /// Hard-wired to false; no check of the device is made.
    /// </summary>
    public static bool isGooglePlayInstalled() => false;

    private void Awake()
    {
        Singletone = this;
        // Keeps the object alive across scene loads, so coroutines started by the download methods
        // are not stopped by a scene change.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Преобразует строку в число, не важно, разделены ли числа точкой или запятой
    /// </summary>
    public static float ParseFloat(string value)
    {
        string decimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
        // Both separators become the current UI culture's separator: with a comma culture, "3.5"
        // and "3,5" both become "3,5" and parse to 3.5. A null value throws from Replace, and text
        // that still isn't a number throws from Parse.
        value = value.Replace(",", decimalSeparator).Replace(".", decimalSeparator);
        return float.Parse(value, CultureInfo.CurrentUICulture);
    }

    /// <summary>
    /// Преобразует строку в число, не важно, разделены ли числа точкой или запятой
    /// </summary>
    public static double ParseDouble(string value)
    {
        string decimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
        // Same conversion as ParseFloat, returning a double.
        value = value.Replace(",", decimalSeparator).Replace(".", decimalSeparator);
        return double.Parse(value, CultureInfo.CurrentUICulture);
    }

    public static string GetFullName(Transform obj)
    {
        string result = obj.name;

        // Walks up to the root, prepending each parent's name, so a Button under Panel under
        // Canvas yields "Canvas/Panel/Button".
        for (Transform parent = obj.transform.parent; parent != null; parent = parent.parent)
        {
            result = parent.name + "/" + result;
        }

        return result;
    }

    public void LoadFileFromURL(string URL, string fileName) => StartCoroutine(GetFile(URL, fileName));

    private IEnumerator GetFile(string url, string filename)
    {
        // Fire-and-forget: a failure is only logged and the caller gets no result; on success an
        // existing file with that name is overwritten.
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.result != UnityWebRequest.Result.Success)
            {
                Log.OutDebugError("CommonUtils::LoadFileFromURL - ConnectionError");
            }
            else
            {
                File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), www.downloadHandler.data);
                Log.OutDebug("CommonUtils LoadFileFromURL - File Loaded");
            }
        }
    }

    public void InitDownloadingBlacklistFile()
    {
        string url = UnityRemoteSettings.enabledDevicesBlacklistURL;
        string name = UnityRemoteSettings.enabledDevicesBlacklistFilename;
        Log.OutDebug("url: " + url);
        Log.OutDebug("name: " + name);

        if (!String.IsNullOrEmpty(url) && !String.IsNullOrEmpty(name))
        {
            // GetString returns an empty string when a key was never set, so the first run always
            // downloads.
            string lastUrl = PlayerPrefs.GetString("blacklistUrl");
            string lastName = PlayerPrefs.GetString("blacklistFilename");
            Log.OutDebug("lastUrl: " + lastUrl);
            Log.OutDebug("lastName: " + lastName);
            string path = Path.Combine(Application.persistentDataPath, name);

            // Downloads again when the remote settings name a different URL or filename than the
            // last successful unpack, or when the unpacked file has been deleted.
            if (lastName != name || lastUrl != url || !File.Exists(path))
            {
                Log.OutDebug("needUpdate");
                LoadZipFileFromURL(url, name);
            }
        }
    }

    /// <summary>
    /// The coroutine takes the filename first and the URL second, the reverse of this method's
    /// parameters.
    /// </summary>
    public void LoadZipFileFromURL(string URL, string filename) => StartCoroutine(GetZipFile(filename, URL));

    private IEnumerator GetZipFile(string filename, string url)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.result != UnityWebRequest.Result.Success)
            {
                Log.OutDebug("CommonUtils::LoadZipFileFromURL - connection Error");
            }
            else
            {
                string path = Path.Combine(Application.persistentDataPath, filename);

                using (MemoryStream zipFileStream = new MemoryStream(www.downloadHandler.data))
                {
                    using (ZipArchive zip = new ZipArchive(zipFileStream))
                    {
                        // Every entry is written to the same path, so the file ends up with the
                        // last entry's contents. An archive with no entries writes nothing and
                        // leaves the PlayerPrefs pair unchanged, so the next
                        // InitDownloadingBlacklistFile tries again.
                        foreach (ZipArchiveEntry entry in zip.Entries)
                        {
                            using (Stream file = entry.Open())
                            {
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    file.CopyTo(stream);
                                    File.WriteAllBytes(path, stream.ToArray());

                                    // The pair is recorded only after a write, which is what lets
                                    // InitDownloadingBlacklistFile skip the download next time.
                                    PlayerPrefs.SetString("blacklistUrl", url);
                                    PlayerPrefs.SetString("blacklistFilename", filename);
                                    PlayerPrefs.Save();
                                }
                            }
                        }
                    }

                    Log.OutDebug("CommonUtils LoadZipFileFromURL - File Loaded");
                }
            }
        }
    }

    public static bool IsDevicesInApplovineBlacklist(int androidAPI)
    {
        // The expected form is a flag followed by API levels. With "true,21,22" and androidAPI 22
        // the loop matches index 2 and returns true, while "false,22" returns false without
        // reading the levels. A non-numeric level throws from int.Parse, which is not caught here.
        string[] devicesApi = UnityRemoteSettings.enabledApplovinApiBlacklist.Split(',');
        int lenght = devicesApi.Length;

        if (devicesApi[0].ToLower().Equals("true"))
        {
            for (int i = 1; i < lenght; i++)
            {
                if (int.Parse(devicesApi[i]) == androidAPI)
                    return true;
            }
        }

        return false;
    }

    public static string IsDevicesInDevicesBlacklist(string model, int androidAPI)
    {
        if (String.IsNullOrEmpty(UnityRemoteSettings.enabledDevicesBlacklistFilename))
            return string.Empty;

        string path = Path.Combine(Application.persistentDataPath, UnityRemoteSettings.enabledDevicesBlacklistFilename);
        string data = string.Empty;

        if (File.Exists(path))
            data = File.ReadAllText(path, Encoding.UTF8);

        if (String.IsNullOrEmpty(data))
            return string.Empty;

        // Each line holds a model, an API level and a name separated by tabs, e.g.
        // "ModelX\t23\tName". Extra columns are ignored and lines with fewer than three are
        // skipped.
        string[] devices = data.Split('\n');
        int lenght = devices.Length;

        // Any exception, such as a non-numeric API field, ends the whole scan and falls through to
        // the empty result, so lines after the bad one are never checked.
        try
        {
            for (int i = 0; i < lenght; i++)
            {
                // Trimming '\r' lets files with Windows line endings split cleanly.
                string[] devicesInfo = devices[i].Trim('\r').Split('\t');

                if (devicesInfo.Length >= 3)
                {
                    string modelBlacklist = devicesInfo[0];
                    string apiBlacklist = devicesInfo[1];
                    string name = devicesInfo[2];

                    // The model comparison is exact and case-sensitive, and the first matching
                    // line wins.
                    if (int.Parse(apiBlacklist) == androidAPI && modelBlacklist.Equals(model))
                    {
                        Log.OutDebug("IsDevicesInDevicesBlacklist: " + name);
                        return name;
                    }
                }
            }
        }
        catch (Exception) { }

        return string.Empty;
    }
}
