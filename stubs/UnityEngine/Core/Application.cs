// Stand-in for Unity's Application: paths, version and quitting; the persistent data path is UNITY_PERSISTENT_DATA_PATH or saves/ beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "saves");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.talrinix.game.tempest"; } }
        /// <summary>
        /// Always English here, whereas Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isMobilePlatform { get { return false; } }

        public static event Action<string, string, LogType> logMessageReceived;
        public static event Action lowMemory;
        public static event Action quitting;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static void Quit()
        {
            quitting?.Invoke();
            PlayerLoop.Quit();
        }

        /// <summary>
        /// Only logs the URL here; Unity opens it in the default browser or app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
}
