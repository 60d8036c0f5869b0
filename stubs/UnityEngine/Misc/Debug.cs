// Stand-in for Unity's Debug: log messages go to standard output and to Application.logMessageReceived; drawing does nothing.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, Text(message), "");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), "");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Text(message), "");
        public static void LogError(object message, Object context) => LogError(message);

        public static void LogFormat(string format, params object[] args) => Log(string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(CultureInfo.InvariantCulture, format, args));

        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition)
        {
            if (!condition)
                Write(LogType.Assert, "Assertion failed", "");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write(LogType.Assert, Text(message), "");
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        private static void Write(LogType type, string condition, string stackTrace)
        {
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(condition);
                    break;
                case LogType.Exception:
                    Console.Out.WriteLine(condition + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
                    break;
                default:
                    Console.Out.WriteLine(type + ": " + condition);
                    break;
            }
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
