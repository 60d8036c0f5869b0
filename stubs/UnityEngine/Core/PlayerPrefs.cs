// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        /// <summary>
        /// Each Set, like each DeleteKey that removes a key, writes the whole file at once, whereas
        /// Unity keeps changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && (v is long || v is int) ? System.Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && (v is double || v is float) ? System.Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void Save()
        {
            if (values != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }
}
