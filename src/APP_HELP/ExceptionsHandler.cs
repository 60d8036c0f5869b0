/*
 * Hooks Unity's log callback once and, while the flag is not set, writes an extra error with the
 * stack trace for each logged exception. DisableCrashOnException and RestoreCrashOnException
 * toggle that flag and log who called them.
 */
using UnityEngine;

// Logs unhandled exceptions reported through Unity's log.
public class ExceptionsHandler
{
    private static bool isInited;
    /// <summary>
    /// A plain bool, not a counter, so two Disable calls are undone by a single Restore.
    /// </summary>
    private static bool isCrashOnExceptionDisabled;

    private static void HandleExceptions(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception && !isCrashOnExceptionDisabled)
        {
            Log.OutError("Exception has been thrown. This can cause saving problems, so game will now exit!");
            Log.OutError(condition + "\n" + stackTrace);
        }
    }

    public static void DisableCrashOnException()
    {
        isCrashOnExceptionDisabled = true;

        string message = "DisableCrashOnException\n" + Log.GetStackTraceString(1);
        Log.Out(Log.Lvl.ExceptionHandler, message);
    }

    public static void RestoreCrashOnException()
    {
        isCrashOnExceptionDisabled = false;

        string message = "RestoreCrashOnException\n" + Log.GetStackTraceString(1);
        Log.Out(Log.Lvl.ExceptionHandler, message);
    }

    internal static void Init()
    {
        // Guards against subscribing HandleExceptions twice, which would log each exception twice.
        if (isInited)
        {
            return;
        }

        string message = "Initialized\n" + Log.GetStackTraceString(1);
        Log.Out(Log.Lvl.ExceptionHandler, message);

        isInited = true;

        Application.logMessageReceived += HandleExceptions;
    }
}
