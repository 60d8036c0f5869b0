using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;

public static class Log
{
    /// <summary>
    /// enum_count must stay last: both flag arrays are sized from it and every loop stops at it, so
    /// new categories go before it.
    /// </summary>
    public enum Lvl
    {
        std,
        ExceptionHandler,
        Logo,
        H_Core,
        GamePlayEvent,
        ADs,
        MaxSdkHolder,
        UnityADs,
        Purchases,
        Analytics,
        UTCTime,
        CheckQuestsActivation,
        UnityRemoteSettings,
        Notification,
        ShopDialogNew,
        Sales,
        Tapjoy,
        StarterPack,
        RateMe,
        Firebase,
        FullVersionSales,
        FreeGoldAds,
        WaitLocker,
        HCSClient,
        enum_count
    };

    static bool[] logEnable = new bool[(byte)Lvl.enum_count];
    static bool[] dbgEnable = new bool[(byte)Lvl.enum_count];


    /// <summary>
    /// Only turns flags on; passing false for one kind leaves that array as it was.
    /// </summary>
    public static void SetupLoggerFullEnable(bool fLogEnable, bool fDbgEnable)
    {
        for (Lvl i = 0; i < Lvl.enum_count; ++i)
        {
            if (fLogEnable) logEnable[(byte)i] = true;
            if (fDbgEnable) dbgEnable[(byte)i] = true;
        }
    }

    /// <summary>
    /// If either string contains FullLogEnable anywhere, every category of that kind is enabled;
    /// otherwise the string is read as a list. Example: log "Purchases;HCSClient" clears the normal
    /// flags and then sets just those two. A null argument throws at Contains.
    /// </summary>
    public static void SetupLogger(string log, string dbg)
    {
        bool bl = log.Contains("FullLogEnable");
        bool bd = dbg.Contains("FullLogEnable");
        if (bl || bd) SetupLoggerFullEnable(bl, bd);
        if (!bl) setup(log, logEnable);
        if (!bd) setup(dbg, dbgEnable);
    }

    private static void setup(string log, bool[] arr , bool clean = true)
    {
        if (clean)
        {
            for (Lvl i = 0; i < Lvl.enum_count; ++i)
            {
                arr[(byte)i] = false;
            }
        }
        // Each piece must match a Lvl member name exactly, including case and spacing: "HCSClient"
        // works, while " HCSClient" or "hcsclient" is ignored, and an empty piece matches nothing.
        string[] sp = log.Split(new[] { ';' });
        for (int i = 0, n = sp.Length; i < n; ++i)
        {
            string v = sp[i];
            for (Lvl j = 0; j < Lvl.enum_count; ++j)
            {
                if (v == j.ToString())
                {
                    arr[(byte)j] = true;
                    break;
                }
            }
        }
    }

    public static bool needLogged(Lvl lvl)
    {
        // Out-of-range values log nothing instead of throwing.
        return (byte)lvl < logEnable.Length && logEnable[(byte)lvl];
    }

    public static bool needDebugLogged(Lvl lvl)
    {
        // There is no range check here, so a value at or beyond enum_count throws
        // IndexOutOfRangeException.
        return dbgEnable[(byte)lvl];
    }

    public static void Out(string log)
    {
        Out(Lvl.std, log);
    }

    public static void OutError(string log)
    {
        OutError(Lvl.std, log);
    }

    public static void OutDebug(string log)
    {
       
    }

    public static void OutDebugError(string log)
    {
        
    }

    public static void Out(Lvl lvl, string log)
    {
        if (needLogged(lvl))
        {
            log = "[" + lvl.ToString() + "]" + "I " + log;
            UnityEngine.Debug.Log(log);
            OutToFile(log);
        }
    }

    public static void OutError(Lvl lvl, string log)
    {
        if (needLogged(lvl))
        {
            log = "[" + lvl.ToString() + "]" + "E " + log;
            UnityEngine.Debug.LogError(log);
            OutToFile(log, true);
        }
    }

    public static void OutDebug(Lvl lvl, string log)
    {
        
    }

    public static void OutDebugError(Lvl lvl, string log)
    {
        
    }

    const string endl = "\r\n";

    public static void OutToFile(string s, bool outStackTrace = false)
    {
    }

    /// <summary>
    /// StackTrace(false) gives one line per frame, innermost first and without file info. The first
    /// add_from_line lines (4 by default) are dropped, starting with this method's own frame. Each
    /// kept line ends with CRLF, and skipping past the end yields an empty string.
    /// </summary>
    public static string GetStackTraceString(int add_from_line=4)
    {
        StringBuilder sb = new StringBuilder(4096);
        StackTrace st = new StackTrace(false);
        string[] sp = st.ToString().Split(new [] { '\n' });
        for (int i = add_from_line, n = sp.Length; i < n; ++i)
        {
            sb.Append(sp[i].TrimEnd(new[] {'\r'}));
            sb.Append(endl);
        }
        return sb.ToString();
    }

    /// <summary>
    /// The device header is always kept whole; only the log part is cut. With useLast8k and 10,000
    /// log characters, characters 2,000 to 9,999 are kept behind a ~ that marks the cut; a log of
    /// 8,000 characters or fewer is kept as it is.
    /// </summary>
    public static string GetLogStrings(bool addSysInfo = true, bool useLast8k = false)
    {
        string sp = "";
        if (addSysInfo)
        {
        	StringBuilder sbSysTmp = new StringBuilder(4000);

            sbSysTmp.Append("support@talrinix.example");
            sbSysTmp.Append("\n---\ncountry: ");
            sbSysTmp.Append(Analytics.country);
            sbSysTmp.Append("\n");
            sbSysTmp.Append(SavesManager.Profile.analitics.FirstGameStartTime);
            sbSysTmp.Append("\ndevId: ");
            sbSysTmp.Append(SystemInfo.deviceUniqueIdentifier);
            sbSysTmp.Append("\nmodel: ");
            sbSysTmp.Append(SystemInfo.deviceModel);
            sbSysTmp.Append("\nname: ");
            sbSysTmp.Append(SystemInfo.deviceName);
            sbSysTmp.Append("\ntype: ");
            sbSysTmp.Append(SystemInfo.deviceType);
            sbSysTmp.Append("\nos: ");
            sbSysTmp.Append(SystemInfo.operatingSystem);
            sbSysTmp.Append("\ncpu: ");
            sbSysTmp.Append(SystemInfo.processorType);
            sbSysTmp.Append("\n");
            sbSysTmp.Append(SystemInfo.processorFrequency);
            sbSysTmp.Append("MHz x");
            sbSysTmp.Append(SystemInfo.processorCount);
            sbSysTmp.Append("\nmem: ");
            sbSysTmp.Append(SystemInfo.systemMemorySize);
            sbSysTmp.Append("\n");
            sbSysTmp.Append("\n");
            sbSysTmp.Append("gfx\n");
            sbSysTmp.Append("name: ");
            sbSysTmp.Append(SystemInfo.graphicsDeviceName);
            sbSysTmp.Append("\ntype: ");
            sbSysTmp.Append(SystemInfo.graphicsDeviceType);
            sbSysTmp.Append("\nvendor: ");
            sbSysTmp.Append(SystemInfo.graphicsDeviceVendor);
            sbSysTmp.Append("\nversion: ");
            sbSysTmp.Append(SystemInfo.graphicsDeviceVersion);
            sbSysTmp.Append("\nmem: ");
            sbSysTmp.Append(SystemInfo.graphicsMemorySize);
            sbSysTmp.Append("\n---\n");

            sp = sbSysTmp.ToString();
            sbSysTmp.Clear();
        }

        StringBuilder sb = new StringBuilder(1024 * 64);

        foreach (var log in logStrings)
        {
            sb.Append((log));
        }

        if(useLast8k && sb.Length > 8000)
        {
            sp += "~" + sb.ToString(sb.Length-8000, 8000);
        }
        else
        {
            sp += sb.ToString();
        }
        return sp;
    }

    static List<string> logStrings = new List<string>();
}
