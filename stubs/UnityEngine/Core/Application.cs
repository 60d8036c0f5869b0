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

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.talrinix.game.tempest"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static event Action<string, string, LogType> logMessageReceived;
        public static event Action lowMemory;
        public static event Action quitting;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static void Quit()
        {
            quitting?.Invoke();
            PlayerLoop.Quit();
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
}
