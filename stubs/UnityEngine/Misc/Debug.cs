// Stand-in for Unity's Debug: log messages go to standard output and to Application.logMessageReceived; drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, Text(message), "");
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), "");
        public static void LogError(object message) => Write(LogType.Error, Text(message), "");

        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        public static void DrawLine(Vector3 start, Vector3 end)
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
