/*
 * Stores a bool in PlayerPrefs as 1 or 0 and saves immediately.
 */
using UnityEngine;

public static class PlayerPrefsExtra
{
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
