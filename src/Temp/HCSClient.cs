/*
 * Emulates a remote user server from a zip archive kept in the persistent data folder: each
 * archive entry name acts as a user id, and the entry's text is that user's data. Start launches
 * InitServerEmu, which downloads the archive if it is absent, and hooks the OnUser handlers to the
 * static events. After a caller starts GetRandomUserIds, Update drives TaskState one request at a
 * time. Each request method sets clientState, a coroutine fires an Ok or Fail event after a random
 * delay, and the handler stores lastResponse and resets clientState to None; Update waits for that
 * reset before taking its next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class HCSClient : SingletonMonoBehaviour<HCSClient>
{
    /// <summary>
    /// The coroutines in this class raise these events. Each starts with an empty handler, so it
    /// can be invoked without a null check. Start adds this instance's handlers, which copy the
    /// reply into lastResponse.
    /// </summary>
    public static event Action<string> OnActionUserIdOk = (string _) => { };
    public static event Action<string> OnActionUserIdFail = (string _) => { };
    public static event Action<string> OnActionUserDataOk = (string _) => { };
    public static event Action<string> OnActionUserDataFail = (string _) => { };
    public static event Action OnActionTaskComplete = () => { };

    /// <summary>
    /// The single request now in flight; None means the next request may start.
    /// </summary>
    enum HCSClientState { None, UserID, UserData }

    /// <summary>
    /// Steps of the Update state machine; each _wait state holds until clientState is back to None.
    /// </summary>
    public enum TaskState
    {
        None,
        GetRndUIDs_start,
        GetRndUIDs_wait,
        GetRndUIDs_end,
        FillVal_start,
        FillVal_wait,
        FillVal_end,
    };

    string serverAddress = "192.168.1.130";
    int serverPort = 50000;

    const string serverTestSring = "tmpstTestServer";
    const string serverGetUserbyIdString = "tmpstGetUserById";
    const string serverGetRandomUsers = "tmpstGetRandomUsers";


    string dbURL = "http://res.talrinix.example/res/games/tempest/seremudat.zip";
    string dbPath = "seremudat.zip";
    string dbFile = "seremudat.zip";

    /// <summary>
    /// Set only by InitServerEmu, once the archive file exists; Update does nothing while it is
    /// false.
    /// </summary>
    bool isServerEmuInitialized = false;
    public bool IsServerEmuInitialized { get { return isServerEmuInitialized; } }

    void Start()
    {
        Log.OutDebug(Log.Lvl.HCSClient, "Start");
        StartCoroutine(InitServerEmu());

        OnActionUserIdOk += OnUserIdOk;
        OnActionUserIdFail += OnUserIdFail;
        OnActionUserDataOk += OnUserDataOk;
        OnActionUserDataFail += OnUserDataFail;
        OnActionTaskComplete += OnTaskComplete;
    }

    IEnumerator InitServerEmu()
    {
        if (SingletonMonoBehaviour<HCSClient>.Instance != null)
        {
            // The file name is resolved against persistentDataPath, the same folder GetFile writes
            // to, so the existence check after a download sees the new file.
            dbPath = Path.Combine(Application.persistentDataPath, dbFile);
            Log.OutDebug(Log.Lvl.HCSClient, "dbPath: " + dbPath);
            
            if (File.Exists(dbPath))
            {
                isServerEmuInitialized = true;                
                Log.OutDebug(Log.Lvl.HCSClient, "initialized dbPath: " + dbPath);
            }
            else
            {
                Log.OutDebugError(Log.Lvl.HCSClient, "file not found... dbPath: " + dbPath);
                // When the HCS_DB_URL environment variable is set, it replaces the built-in URL.
                // GetFile reports nothing back, so success is judged by checking the file again.
                // If the file is still missing, the flag stays false and this code makes no
                // further attempt.
                yield return GetFile(Environment.GetEnvironmentVariable("HCS_DB_URL") ?? dbURL, dbFile);

                if (File.Exists(dbPath))
                {
                    isServerEmuInitialized = true;
                    Log.OutDebug(Log.Lvl.HCSClient, "downloaded dbPath: " + dbPath);
                }
                else
                {
                    Log.OutDebug(Log.Lvl.HCSClient, "dbFile not found... dbPath: " + dbPath);
                }
            }
        }
        else
        {
            Log.OutDebug(Log.Lvl.HCSClient, "Instance is null...");
        }       
    }

    /// <summary>
    /// Downloads url and writes the whole response body to persistentDataPath/filename, overwriting
    /// any existing file; a failed request is only logged and nothing is written.
    /// </summary>
    IEnumerator GetFile(string url, string filename)
    {
        using (var www = UnityWebRequest.Get(url))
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

    bool GetRandomUsers(int userCount = 1, bool isPlayer = false)
    {
        return false;
    }

    bool AddShip(string text, string userId)
    {
        return false;
    }
    /// <summary>
    /// Returns false without starting anything while another request is in flight. Otherwise it
    /// marks a user-id request and starts the coroutine, whose event handler later resets
    /// clientState.
    /// </summary>
    bool GetRandomUserId()
    {
        if (clientState != HCSClientState.None) { return false; }// false if not ready
        clientState = HCSClientState.UserID;

        StartCoroutine(GetRandomUserIdCoroutine());

        return true;
    }

    IEnumerator GetRandomUserIdCoroutine()
    {
        bool returnFail = true;
        // Each reply arrives after a random wait of 0.5 to 3 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 3.0f));
        if (IsServerEmuInitialized)
        {
            Log.OutDebug(dbPath);

            using (var archive = ZipFile.OpenRead(dbPath))
            {
                // Integer Random.Range excludes its upper bound, so with 5 entries idx is 0..4 and
                // the loop reports that entry's Name. An empty archive gives 0 with no entries, so
                // nothing matches and the fail event fires.
                int idx = UnityEngine.Random.Range(0, archive.Entries.Count);
                int i = 0;
                foreach (var entry in archive.Entries)
                {
                    if (idx == i)
                    {
                        OnActionUserIdOk(entry.Name);
                        returnFail = false;
                        break;
                    }
                    i++;
                }
            }
        }

        // The fail event is raised one frame later, and its message text becomes lastResponse just
        // like a normal reply.
        if (returnFail)
        {
            yield return null;
            OnActionUserIdFail("getting userId Server error");
        }
    }

    /// <summary>
    /// Same gating as GetRandomUserId, but for reading one entry's text.
    /// </summary>
    bool GetUserData(string userId)
    {
        if (clientState != HCSClientState.None) { return false; }// false if not ready
        clientState = HCSClientState.UserData;

        StartCoroutine(GetUserDataCoroutine(userId));

        return true;
    }

    IEnumerator GetUserDataCoroutine(string userId)
    {        
        bool returnFail = true;
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 3.0f));
        if (IsServerEmuInitialized)
        {
            using (var archive = ZipFile.OpenRead(dbPath))
            {
                // Matches on the entry's Name, the bare file name without any folder part, so the
                // first entry with that name is used; an unknown id leaves returnFail set.
                foreach (var entry in archive.Entries)
                {
                    if (entry.Name == userId)
                    {
                        using (Stream stream = entry.Open())
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            string text = streamReader.ReadToEnd();                                    
                            OnActionUserDataOk(text);
                            returnFail = false;                            
                            break;
                        }
                    }
                }
            }
        }

        if (returnFail)
        {
            yield return null;
            OnActionUserDataFail("getting userData Server error");
        }
    }

    private string lastResponse = "";
    private Dictionary<string, string> usrDatDict = new Dictionary<string, string>();
    

    public TaskState GetTaskState()
    {
        return taskState;
    }

    /// <summary>
    /// Returns a shallow copy, so callers cannot add or remove keys in the working dictionary.
    /// </summary>
    public Dictionary<string, string> GetUsrDataDict()
    {
        return new Dictionary<string, string>(usrDatDict);
    }

    /// <summary>
    /// Returns false while a task is running. Otherwise it clears earlier results and arms the
    /// state machine; Update does the work on later frames, and OnActionTaskComplete fires at the
    /// end. Because Update checks the size only after the first insert, a count of 0 or less still
    /// collects one id.
    /// </summary>
    public bool GetRandomUserIds(int count = 1)
    {
        if (taskState != TaskState.None) { return false; }
        usrDatDict.Clear();

        taskState = TaskState.GetRndUIDs_start;
        dictFinalSize = count;
        return true;
    }

    HCSClientState clientState = HCSClientState.None;
    TaskState taskState = TaskState.None;

    /// <summary>
    /// Number of distinct ids that GetRandomUserIds asked for.
    /// </summary>
    int dictFinalSize = 0;

    void Update()
    {
        // Tasks requested before the archive is ready wait here.
        if (!IsServerEmuInitialized) { return; }

        switch (taskState)
        {
            case TaskState.None: break;     
            case TaskState.GetRndUIDs_start:
                taskState = TaskState.GetRndUIDs_wait;
                if(GetRandomUserId()) { taskState = TaskState.GetRndUIDs_wait; }
                break;

            case TaskState.GetRndUIDs_wait:
                if (clientState != HCSClientState.None) { break; }// false if not ready            
                
                // A repeated id is not added, and the state returns to start to draw again, so the
                // final keys are distinct. Example with count 2: draws a, a, b give a (added), a
                // (drawn again), then b (added; 2 keys reached, so end).
                if (usrDatDict.ContainsKey(lastResponse))
                {
                    taskState = TaskState.GetRndUIDs_start;
                    break;
                }
                // A null value marks the id as not yet filled for the FillVal steps.
                usrDatDict.Add(lastResponse, null);                                

                if (usrDatDict.Keys.Count >= dictFinalSize)
                {
                    taskState = TaskState.GetRndUIDs_end;
                }
                else
                {
                    taskState = TaskState.GetRndUIDs_start;
                }
                break;

            case TaskState.GetRndUIDs_end:                
                taskState = TaskState.FillVal_start;                
                break;

            case TaskState.FillVal_start:
                // Requests data for the first key that has no text yet, then waits. When every key
                // is filled, the state is still FillVal_start and the task moves to its end.
                foreach (var key in usrDatDict.Keys)
                {
                    if (string.IsNullOrEmpty(usrDatDict[key]))
                    {
                        GetUserData(key);
                        taskState = TaskState.FillVal_wait;
                        break;
                    }
                }
                if (taskState == TaskState.FillVal_start)
                {
                    taskState = TaskState.FillVal_end;
                }
                break;

            case TaskState.FillVal_wait:
                if (clientState != HCSClientState.None) { break; }// false if not ready
                
                // The dictionary has not changed since FillVal_start, so this scan finds the same
                // first empty key that was requested and stores the reply text under it.
                foreach (var key in usrDatDict.Keys)
                {
                    if (string.IsNullOrEmpty(usrDatDict[key]))
                    {
                        usrDatDict[key] = lastResponse;
                        taskState = TaskState.FillVal_start;
                        break;
                    }
                }
                if (taskState == TaskState.FillVal_wait)
                {
                    taskState = TaskState.FillVal_end;
                }
                break;

            // The state returns to None before the event is raised, so a handler may start a new
            // task at once.
            case TaskState.FillVal_end:
                taskState = TaskState.None;
                OnActionTaskComplete();
                break;
        }

    }

    /// <summary>
    /// Each handler stores the reply, whether success or error text, and frees clientState; the
    /// Update wait states depend on this reset.
    /// </summary>
    public void OnUserIdOk(string text)
    {
        Log.OutDebug(Log.Lvl.HCSClient, "OnUserIdOk(..):: response: " + text);
        lastResponse = text;
        clientState = HCSClientState.None;
    }
    public void OnUserIdFail(string text)
    {
        Log.OutDebug(Log.Lvl.HCSClient, "OnUserIdFail(..):: response: " + text);
        lastResponse = text;
        clientState = HCSClientState.None;
    }
    public void OnUserDataOk(string text)
    {
        Log.OutDebug(Log.Lvl.HCSClient, "OnUserDataOk(..):: response: " + text);
        lastResponse = text;
        clientState = HCSClientState.None;
    }
    public void OnUserDataFail(string text)
    {
        Log.OutDebug(Log.Lvl.HCSClient, "OnUserDataFail(..):: response: " + text);
        lastResponse = text;
        clientState = HCSClientState.None;
    }

    public void OnTaskComplete()
    {
        Log.OutDebug(Log.Lvl.HCSClient, "OnTaskComplete(..)!!!");
    }

    /// <summary>
    /// Hashes twice. First SHA-256 of the UTF-8 bytes, written as 64 lowercase hex characters; then
    /// MD5 of that hex text's ASCII bytes, returned as 32 lowercase hex characters. Equal inputs
    /// always give equal strings.
    /// </summary>
    public static string GetHash(string shipText)
    {
        var HashTool = new SHA256Managed();
        byte[] Hash = HashTool.ComputeHash(System.Text.Encoding.UTF8.GetBytes(shipText), 0, System.Text.Encoding.UTF8.GetByteCount(shipText));
        string HashedShip = "";
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < Hash.Length; i++)
        {
            sb.Append(Hash[i].ToString("x2"));
        }
        HashedShip = sb.ToString();

        MD5 md5 = MD5.Create();
        byte[] HashCrunch = Encoding.ASCII.GetBytes(HashedShip);
        byte[] md5hash = md5.ComputeHash(HashCrunch);

        StringBuilder s_md5hash = new StringBuilder();
        for (int i = 0; i < md5hash.Length; i++)
        {
            s_md5hash.Append(md5hash[i].ToString("x2"));
        }

        return s_md5hash.ToString();
    }
}
