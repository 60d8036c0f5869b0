/*
 * Persistent singleton that turns game happenings into named analytics events, logs them, and
 * forwards them to Unity Analytics. Each public Event method builds a parameter dictionary and
 * calls SendEvent. SendEvent drops the event until both the gameplay scene flag and the
 * profile-loaded flag are set, logs it when analytics debug logging is on, and then passes it to
 * SendUnityEvent unless told to stop after logging. Counters and quest timers live in the
 * profile's analytics data, which is assigned when SavesManager reports a loaded profile. Gold
 * events can be buffered and merged by source or target, then flushed on focus changes, while a
 * coroutine resolves the player's country once and caches it in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;

public class Analytics : MonoBehaviour
{
    private bool battleGoing = false;
    private bool moralAlreadyDown = false;

    private bool dataLoaded = false;
    /// <summary>
    /// Static switch checked only by the gold, ship, artefact and battle-counter paths; every other
    /// event ignores it.
    /// </summary>
    public static bool isDisabledAnalytics = false;

    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static Analytics singletone;
    /// <summary>
    /// Stays null until OnProfileLoaded runs; methods that read it directly need a profile to have
    /// been loaded first.
    /// </summary>
    private SaveDataAnalitics data;
    /// <summary>
    /// Set from outside; SendEvent drops events until this is true as well as the profile being
    /// loaded.
    /// </summary>
    public bool gamePlaySceneLoaded = false;
    public bool firstUpdate = true;
    private bool lastFrameStateIsBattle = false;
    private float fb_lastTimeScale = 1f;
    /// <summary>
    /// While true, gold earned and spent events go to the transactions list instead of being sent;
    /// PushTransactionList turns it off again.
    /// </summary>
    private bool useTransactionBuffer = false;
    /// <summary>
    /// Buffered gold events, at most one per event name and source or target pair, because
    /// AddToTransactionEvent merges duplicates.
    /// </summary>
    private List<GoldTransaction> transactions = new List<GoldTransaction>();

    /// <summary>
    /// Empty means not yet detected; GetCountryByIP fills it from the cache or the network.
    /// </summary>
    public static string country = "";

    private void Awake ()
    {
        singletone = this;
        // Keeps the object across scene loads so the gold buffer and the country coroutine survive
        // scene changes.
        DontDestroyOnLoad (this);
        dataLoaded = false;
        // Profile data arrives later through this callback; OnDestroy removes the subscription
        // again.
        SavesManager.Subscribe (OnProfileLoaded);

        StartCoroutine (GetCountryByIP ());
    }

    private void LateUpdate ()
    {
    }

    private void OnProfileLoaded(object obj)
    {
        // SavesManager.Profile must already be set when the callback fires; DataLoad then marks
        // the data as usable for SendEvent.
        data = SavesManager.Profile.analitics;
        DataLoad();
    }

    private void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
    }    

    /// <summary>
    /// True only when both the gameplay scene flag and the profile-loaded flag are set.
    /// </summary>
    private bool IsDataLoaded()
    {
        if (!gamePlaySceneLoaded)
        {
            return false;
        }

        if (!dataLoaded)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Formats parameters for the debug log, e.g. {a: 1, b: x} becomes [[a: 1], [b: x]]; null and
    /// an empty dictionary both give [].
    /// </summary>
    private string ParametersToString (Dictionary<string, object> parameters = null)
    {
        if (parameters != null)
        {
            string result = "";
            bool firstElement = true;

            foreach (string key in parameters.Keys)
            {
                if (firstElement)
                {
                    firstElement = false;
                }
                else
                {
                    result += ", ";
                }

                result += "[" + key + ": " + parameters[key] + "]";
            }

            return "[" + result + "]";
        }
        else
        {
            return "[]";
        }
    }

    /// <summary>
    /// Every event passes through here: unless ignoreDataLoaded is set, the event is dropped
    /// silently while IsDataLoaded is false. The log line is built only at the analytics debug
    /// level, and sendToAmplitudeOnly returns right after it, so such events never reach Unity
    /// Analytics.
    /// </summary>
    public void SendEvent(string eventName, Dictionary<string, object> parameters = null, bool sendCommonStats = true, bool sendToAmplitudeOnly = false, bool ignoreDataLoaded = false)
    {
        if (!ignoreDataLoaded)
        {
            if (!IsDataLoaded())
            {
                return;
            }
        }

        if (Log.needDebugLogged(Log.Lvl.Analytics))
        {
            string eventLog = eventName + ": " + ParametersToString(parameters);

            if (sendCommonStats)
            {
                // Reads data, so it needs a loaded profile; callers that skip the loaded check
                // pass sendCommonStats false.
                string commonStatLog = sendCommonStats ? ParametersToString(data.StandartEvent(null, -1)) : "[]";

                eventLog += "    commonStats: " + commonStatLog;
            }

            Log.OutDebug(Log.Lvl.Analytics, eventLog);
        }

        if (sendToAmplitudeOnly) {
            return;
        }

        // Common stats are not attached on this path, whatever the caller passed.
        SendUnityEvent(eventName, parameters, false/*sendCommonStats*/);
    }

    /// <summary>
    /// Wraps Unity Analytics CustomEvent; with sendCommonStats the data's standard fields are
    /// merged in first. A result other than Ok is only logged as an error, with no retry.
    /// </summary>
    private void SendUnityEvent(string eventName, Dictionary<string, object> parameters, bool sendCommonStats)
    {
        if (sendCommonStats)
        {
            parameters = data.StandartEvent(parameters, 10);
        }

        AnalyticsResult result;

        if (parameters != null)
        {
            result = UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
        }
        else
        {
            result = UnityEngine.Analytics.Analytics.CustomEvent(eventName);
        }

        Log.OutDebug(Log.Lvl.Analytics, "Sent unity analytics event " + eventName + ", result=" + result);

        if (result != AnalyticsResult.Ok)
        {
            Log.OutError(Log.Lvl.Analytics, "Unable to send unity analytics event: " + result);
        }
    }

    public void EventAppFirstStart ()
    {
        // Skips the loaded check and common stats so it works before any profile exists, and stops
        // after logging.
        SendEvent("App_First_Start", null, /*sendCommonStats*/false, /*sendToAmplitudeOnly*/true, /*ignoreDataLoaded*/true);
    }

    public void EventLongTimeInGame()
    {
    }

    public void EventPermision (string param_value)
    {
        var dict = new Dictionary<string, object>();
        dict["action"] = param_value;
        SendEvent("Permissions", dict, false, true, true);
    }

    public void EventTutorial(string step_name)
    {
        // Null or empty step names are ignored.
        if (string.IsNullOrEmpty(step_name)) {
            return;
        }

        var dict = new Dictionary<string, object>();
        dict["step"] = step_name;

        SendEvent("Tutorial", dict);
    }

    public void EventQuestStarted(NewEvent quest)
    {
        // Не трекаем старт квеста, если в нём встречается флаг "сообщение в журнале игрока"
        for(var i=0; i<quest.debug_EXE; i++) {
            // Only the first debug_EXE commands of the script are scanned.
            if (quest.SCR[i].type == CommandTypes.MakeNoteInJournal) {
                return;
            }
        }

        // Counted even when SendEvent later drops the event because data is not loaded yet.
        SavesManager.Profile.analitics.questsCount++;

        var dict = new Dictionary<string, object>();
        dict["quest_id"] = quest.ID;

        SendEvent("Quest_Started", dict);

        // Начинаем отсчёт времени для таймера в первом и шестом квестах Академии
        if (quest.ID == "t_quest_1") {
            // Start mark that EventQuestTimingUpdate subtracts from when the first step is
            // reported.
            data.lastTimeOnAcademyQuest1 = data.absGameplayTime;
        }
        else if (quest.ID == "t_quest_6") {
            data.lastTimeOnAcademyQuest6 = data.absGameplayTime;
        }
    }

    /// <summary>
    /// Counts ShowWindow commands up to and including index curr_exe, starting from -1, so the
    /// first window is step 0. Example: commands [Talk, ShowWindow, Talk, ShowWindow] with curr_exe
    /// 3 give 1; an index past the end gives -1.
    /// </summary>
    private int GetQuestStepNum(NewEvent ev, int curr_exe)
    {
        int commandIndex = 0;
        int step = -1;
        foreach (var cmd in ev.SCR) {
            // Смена окна
            if (cmd.type == CommandTypes.ShowWindow) {
                step++;
            }

            // Дошли до команды, которая сейчас выполняется
            if (commandIndex++ == curr_exe) {
                return step;
            }
        }

        return -1;
    }    

    /// <summary>
    /// Reports the window step the quest is currently on; ignoge_enable_flag lets callers report a
    /// quest that is no longer enabled.
    /// </summary>
    public void EventQuestStepComplete(NewEvent ev, bool ignoge_enable_flag = false)
    {
        if (ev == null) {
            return;
        }

        if (!ignoge_enable_flag) {
            // Событие уже закончено - не трекаем шаг
            if (ev.ENABLE.Get() != 1) {
                return;
            }
        }

        // EXE is the index of the command being executed; index 0 and indexes past the script are
        // skipped below.
        var exec = ev.EXE.Get();

        // Квест закончен - не трекаем шаг
        if (exec <= 0 || exec >= ev.SCR.Count) {
            return;
        }

        var cmd = ev.SCR[exec];

        // Одна команда в квесте может выполняться несколько шагов, например диалог
        var step = GetQuestStepNum(ev, exec);
        // Квест не начат - не трекаем шаг
        if (step <= 0) {
            return;
        }

        // For commands other than ShowWindow only quest_id is sent.
        var dict = new Dictionary<string, object>();
        dict["quest_id"] = ev.ID;
        //Форматируется нолики чтобы правильно сортировалось в амплиутуде (в ней тупо сортировка по алфавиту и цифры вырезают! например t_quest_19_1_start - формат 19_1_start если будет 28_1_start то сообщения например 28_1765 будут в конце а не между 28_16_ и 28_18_
        //Если событие с окном
        if (cmd.type == CommandTypes.ShowWindow) {
            //Короткий ID квеста для добавления 
            string quest_id = "";
            // Prefix from the quest number, zero-padded to three chars: t_quest_6 gives 06_,
            // t_quest_19 gives 19_; ids without the t_quest_ prefix get none.
            if (ev.ID.StartsWith("t_quest_")) {
                quest_id = ev.ID.Substring(8) + "_";
                while(quest_id.Length < 3) {
                    quest_id = "0" + quest_id;
                }
            }
            //Если это команда с окном
            string step_id = step.ToString();
            // Step padded to two digits, so step 3 of t_quest_6 with first string parameter X
            // gives 06_03_X.
            while(step_id.Length < 2) {
                step_id = "0" + step_id;
            }
            // hard-code fixes for quests
            string resultAmpliLabel = quest_id + step_id + "_" + cmd.param_str[0];
            if (resultAmpliLabel == "06_2_t_quest_6_repair") {
                resultAmpliLabel = "06_01_t_quest_6_repair";
            }

            dict["step_id"] = resultAmpliLabel;
        }

        SendEvent("Quest_Step_Completed", dict);

        if (ev.ID == "t_quest_1" || ev.ID == "t_quest_6") {
            // Feeds the same label into the academy timer, or an empty string when no window label
            // was built.
            EventQuestTimingUpdate(ev.ID, dict.ContainsKey("step_id") ? (dict["step_id"] ?? "").ToString() : "");
        }
    }

    /// <summary>
    /// Overload for callers that already have a step label; only the quest prefix is added, e.g.
    /// t_quest_1 with label start gives 01_start.
    /// </summary>
    public void EventQuestStepComplete(string ev_id, string ev_step_id)
    {
        var dict = new Dictionary<string, object>();
        dict["quest_id"] = ev_id;
        string quest_id = "";
        if (ev_id.StartsWith("t_quest_")) {
            quest_id = ev_id.Substring(8) + "_";
            while(quest_id.Length < 3) {
                quest_id = "0" + quest_id;
            }
        }

        dict["step_id"] = quest_id + ev_step_id;

        SendEvent("Quest_Step_Completed", dict);

        if (ev_id == "t_quest_1" || ev_id == "t_quest_6") {
            EventQuestTimingUpdate(ev_id, ev_step_id);
        }
    }

    /// <summary>
    /// Sends the time since the previous mark of one of the two academy quests, divided by 60, then
    /// moves the mark to now so each event measures one step. Example: absGameplayTime 500 with a
    /// mark of 380 sends timer 2. Other quest ids send nothing.
    /// </summary>
    public void EventQuestTimingUpdate(string ev_id, string ev_step_id) {
        string eventName = "";
        float diff = -1f;
        if (ev_id == "t_quest_1") {
            diff = (float)((data.absGameplayTime - data.lastTimeOnAcademyQuest1)/60f);
            data.lastTimeOnAcademyQuest1 = data.absGameplayTime;
            eventName = "Academy_First_Quest";
        }
        else if (ev_id == "t_quest_6") {
            diff = (float)((data.absGameplayTime - data.lastTimeOnAcademyQuest6)/60f);
            data.lastTimeOnAcademyQuest6 = data.absGameplayTime;
            eventName = "Academy_Six_Quest";
        }
        else {
            return;
        }

        var dict = new Dictionary<string, object>();
        dict["step_id"] = ev_step_id;
        dict["timer"] = diff;

        SendEvent(eventName, dict);
    }

    public void EventQuestInterrupted(string ev_id, string ev_step_id)
    {
        var dict = new Dictionary<string, object>();
        dict["quest_id"] = ev_id;
        dict["step_id"] = ev_step_id;

        SendEvent("Quest_Interrupted", dict);
    }

    /// <summary>
    /// Increments the profile's completed-quest counter through SavesManager.Profile, so a profile
    /// must exist, then reports completion.
    /// </summary>
    public void EventQuestEnded(NewEvent ev)
    {
        var dict = new Dictionary<string, object>();

        SavesManager.Profile.analitics.questsDoneCount++;

        dict["quest_id"] = ev.ID;

        SendEvent("Quest_Completed", dict);
    }

    public void EventShipAchieved(string ship_id)
    {
        if (isDisabledAnalytics) {
            return;
        }

        var dict = new Dictionary<string, object>();
        dict["ship_id"] = ship_id;

        SendEvent("Ship_Achieved", dict);
    }

    /// <summary>
    /// Fires only on the change into overload: with max 100, weight 120 sends once, later
    /// overloaded calls stay silent, and a call with weight 90 re-arms it by clearing the flag.
    /// </summary>
    public void EventShipOverload(float max_weight, float weight)
    {
        if (!data.isShipOverloaded && max_weight < weight)
        {
            var dict = new Dictionary<string, object>();
            dict["max_weight"] = max_weight;
            dict["weight"] = weight;

            SendEvent("Ship_Overloaded", dict);
        }

        data.isShipOverloaded = (max_weight < weight);
    }

    public void EventFirstBattle()
    {
        SendEvent("First_Battle_Gets");
    }

    public void EventFirstBattleResult(bool is_win)
    {
        var dict = new Dictionary<string, object>();
        dict["result"] = is_win ? "win" : "lose";

        SendEvent("First_Battle_Result", dict);
    }

    public void EventBattleWithGhost(string ghostID, string result)
    {
        var dict = new Dictionary<string, object>();
        // The ghost battle count is only read here, not incremented.
        dict["count"] = SavesManager.Profile.analitics.battlesWithGhost;
        dict["result"] = result;
        dict["ghostID"] = ghostID;

        SendEvent("BattleWithGhost", dict);
    }

    public void EventPiastrIn (string source, string sum)
    {
        if (isDisabledAnalytics) {
            return;
        }

        var dict = new Dictionary<string, object>();
        dict["source"] = source;
        dict["sum"] = sum;

        // In buffer mode earnings are merged per source until PushTransactionList sends them.
        if (useTransactionBuffer)
        {
            AddToTransactionEvent("Gold_Earned", dict);
        }
        else
        {
            SendEvent("Gold_Earned", dict);
        }
    }

    public void EventPiastrOut(string target, string sum)
    {
        if (isDisabledAnalytics) {
            return;
        }

        var dict = new Dictionary<string, object>();
        dict["target"] = target;
        dict["sum"] = sum;

        if (useTransactionBuffer)
        {
            AddToTransactionEvent("Gold_Spend", dict);
        }
        else
        {
            SendEvent("Gold_Spend", dict);
        }
    }

    public void EventHelpFirstTap(string source)
    {
        var dict = new Dictionary<string, object>();
        dict["source"] = source;

        SendEvent("Question_First_Tap", dict);
    }

    public void EventJournalFirstTap()
    {
        SendEvent("First_Open_Book");
    }

    public void EventArtefactGet(string artefact_id)
    {
    }

    /// <summary>
    /// Sends the event before the counters are zeroed; does nothing before a profile is loaded, and
    /// any exception is swallowed.
    /// </summary>
    public void EventProgressReset()
    {
        try
        {
            if (data != null)
            {
                // integer variable usage analytic: for ex. count of Progress_Reset made by player
                SendEvent("Progress_Reset");

                battleGoing = false;
                moralAlreadyDown = false;

                // resetsMade is kept and incremented, while the other counters start over.
                data.resetsMade++;
                data.artefactsCount = 0;
                data.battlesStarted = 0;
                data.battlesAutoCount = 0;
                data.battlesLost = 0;
            }
        }
        catch (Exception)
        {
        }
    }

    public void EventShopFrom(string opened_from)
    {
        var dict = new Dictionary<string, object>();
        dict["opened_from"] = opened_from;

        SendEvent("Shop_Open", dict);
    }

    public void EventRateMe(string placement, string state, int rate, int cnt_showed, int cnt_star_clicked, int cnt_btn_clicked)
    {
        var dict = new Dictionary<string, object>();
        dict["placement"] = placement;
        dict["state"] = state;
        dict["rate"] = rate;
        dict["cnt_showed"] = cnt_showed;
        dict["cnt_star_clicked"] = cnt_star_clicked;
        dict["cnt_btn_clicked"] = cnt_btn_clicked;

        SendEvent("RateMe_Dialog", dict);
    }
    
    /// <summary>
    /// All ad events share the Watch_Ad name and differ only in source.
    /// </summary>
    public void EventWatchVideoPerc ()
    {
        var dict = new Dictionary<string, object>();
        dict["source"] = "Perc";

        SendEvent("Watch_Ad", dict);
    }

    public void EventWatchVideoSpeedUp()
    {
        var dict = new Dictionary<string, object>();
        dict["source"] = "SpeedUp";

        SendEvent("Watch_Ad", dict);
    }

    public void EventWatchVideoTakeQuest ()
    {
        var dict = new Dictionary<string, object>();
        dict["source"] = "TakeQuest";

        SendEvent("Watch_Ad", dict);
    }

    public void EventWatchVideoBonusGold ()
    {
        var dict = new Dictionary<string, object>();
        dict["source"] = "BonusGold";

        SendEvent("Watch_Ad", dict);
    }

    public void EventWatchVideoFreeGoldAd ()
    {
        var dict = new Dictionary<string, object>();
        dict["source"] = "FreeGoldAd";

        SendEvent("Watch_Ad", dict);
    }

    public void EventWatchVideoDecorInShop ()
    {
        var dict = new Dictionary<string, object>();
        dict["source"] = "DecorInShop";

        SendEvent("Watch_Ad", dict);
    }

    public void EventADInterstitialPlayed ()
    {
        SendEvent("AD_played");
    }

    public void EventADBlockOffer (string answer)
    {
        var dict = new Dictionary<string, object>();
        dict["action"] = answer;

        SendEvent("Remove_AD_offer", dict);
    }

    public void EventFullVerVideoClick (string type)
    {
        var dict = new Dictionary<string, object>();
        dict["type"] = type;

        SendEvent("FullVerVideo_Click", dict);
    }

    public void EventFullVerVideoFinished (string type, bool endReached, bool error)
    {
        var dict = new Dictionary<string, object>();
        dict["type"] = type;
        dict["end_reached"] = endReached;
        dict["error"] = error;

        SendEvent("FullVerVideo_Finished", dict);
    }


    private void AmplitudeTestGroup()
    {
    }

    /// <summary>
    /// Counts the artefact in the profile data; EventArtefactGet sends nothing.
    /// </summary>
    public void IncArtefacts(string artefact_id)
    {
        if (isDisabledAnalytics) {
            return;
        }

        data.artefactsCount++;

        EventArtefactGet(artefact_id);
    }

    /// <summary>
    /// Called from OnProfileLoaded; together with gamePlaySceneLoaded this lets SendEvent through.
    /// </summary>
    public void DataLoad ()
    {
        dataLoaded = true;
    }

    /// <summary>
    /// Edge detector fed with the current battle state: only a false-to-true change counts a battle
    /// start and only a true-to-false change records the outcome, so repeated calls with the same
    /// value add nothing.
    /// </summary>
    public void CheckForGoingBattle (bool battleNow)
    {
        if (battleNow)
        {
            if (battleGoing)
            {
                return;
            }

            battleGoing = true;

            if (!isDisabledAnalytics) {
                data.battlesStarted++;
                // First_Battle_Gets fires when the counter reaches 1, while the result event below
                // fires only when a battle ends with the counter at 2.
                if (data.battlesStarted == 1) {
                    EventFirstBattle ();
                }

                Log.OutDebug(Log.Lvl.std, "start battle[" + data.battlesStarted +"]...");
            }
        }
        else
        {
            if (battleGoing) {
                if (!isDisabledAnalytics) {
                    // The loss is read from the player's ship DEFEATED flag at the moment the
                    // battle ends.
                    if (T_Core.MyShip.DEFEATED) {
                        data.battlesLost++;
                        if (data.battlesStarted == 2) {
                            EventFirstBattleResult(false);
                        }
                    } else {
                        if (data.battlesStarted == 2) {
                            EventFirstBattleResult(true);
                        }
                    }
                }
            }

            battleGoing = false;
        }
    }

    /// <summary>
    /// Switches gold events into buffer mode until the next successful PushTransactionList.
    /// </summary>
    public void UseTransactionBuffer()
    {
        Log.OutDebug(Log.Lvl.Analytics, "UseTransactionBuffer()...");

        useTransactionBuffer = true;
    }

    private class GoldTransaction
    {
        public string eventName;
        public Dictionary<string, object> parameters;
    }

    /// <summary>
    /// Merges with an entry of the same event name and key, where the key is target for Gold_Spend
    /// and source otherwise. Sums are decimal strings parsed with int.Parse, so a non-numeric sum
    /// throws. Example: Gold_Earned from quest with 50, then 30, leaves one entry with 80.
    /// </summary>
    private void AddToTransactionEvent(string eventName, Dictionary<string, object> parameters = null)
    {
        GoldTransaction found = null;

        foreach (var existing in transactions)
        {
            var keyParam = (existing.eventName == "Gold_Spend") ? "target" : "source";

            if (existing.eventName == eventName && (string)existing.parameters[keyParam] == (string)parameters[keyParam])
            {
                found = existing;
                break;
            }
        }

        if (found != null)
        {
            int sum_new = int.Parse((string)parameters["sum"]);
            int sum_old = int.Parse((string)found.parameters["sum"]);
            int sum_total = sum_new + sum_old;

            // The incoming dictionary is updated and stored and the old entry removed, so the
            // merged entry moves to the end of the list.
            parameters["sum"] = sum_total.ToString();

            transactions.Remove(found);
        }

        GoldTransaction transaction = new GoldTransaction();
        transaction.eventName = eventName;
        transaction.parameters = parameters;

        transactions.Add(transaction);

        LogTransactionList("after add ...");
    }

    /// <summary>
    /// Writes each buffered entry as index, name, key value and sum to the debug log.
    /// </summary>
    public void LogTransactionList(string logId)
    {
        string res = logId + "  transactions.Count: " + transactions.Count + "\n";

        int i = 0;

        foreach (var transaction in transactions)
        {
            var keyParam = (transaction.eventName == "Gold_Spend") ? "target" : "source";

            res += i + "  " + transaction.eventName + "  " + transaction.parameters[keyParam] + "  " + transaction.parameters["sum"] + "\n";

            i++;
        }

        Log.OutDebug(Log.Lvl.Analytics, res);
    }

    /// <summary>
    /// Flushes only while ConfigPanel.Singleton exists; otherwise the buffer and buffer mode stay
    /// as they are. Entries go through SendEvent and its loaded check, and the list is cleared
    /// after the loop either way.
    /// </summary>
    public void PushTransactionList()
    {
        if (ConfigPanel.Singleton != null)
        {
            Log.OutDebug(Log.Lvl.Analytics, "Push analytics about gold transactions... count: " + transactions.Count);

            foreach (GoldTransaction transaction in transactions)
            {
                SendEvent(transaction.eventName, transaction.parameters, true);
            }

            transactions.Clear();

            useTransactionBuffer = false;
        }
        else
        {
            Log.OutDebug(Log.Lvl.Analytics, "Push analytics about gold transactions... ignore");
        }
    }

    /// <summary>
    /// Unity calls this both on gaining and on losing focus, so either one flushes the buffer.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        PushTransactionList();
    }

    /// <summary>
    /// Starts from the PlayerPrefs cache and queries the network only while the country is empty,
    /// using the ANALYTICS_COUNTRY_URL environment variable when it is set. A 200 response without
    /// a network error is stored as-is and cached; any other outcome waits 300 seconds and tries
    /// again, with no limit.
    /// </summary>
    private IEnumerator GetCountryByIP ()
    {
        string url = Environment.GetEnvironmentVariable("ANALYTICS_COUNTRY_URL") ?? "http://stats.example/game/api/common/country_code_by_ip/";

        country = PlayerPrefs.GetString("detected_country", country);            

        while(country == "")
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();

                try
                {
                    if (!www.isNetworkError && www.responseCode == 200)
                    {
                        country = www.downloadHandler.text;

                        PlayerPrefs.SetString("detected_country", country);
                        PlayerPrefs.Save();

                        // Leaves the loop even when the response body was empty.
                        break;
                    }
                }
                catch (Exception e)
                {
                    Log.OutError(Log.Lvl.Analytics, "GetCountryByIP(...) Error\n" + e);
                }
            }

            if (country == "")
            {
                Log.OutDebug(Log.Lvl.Analytics, "GetCountryByIP waitfor300sec");
                yield return new WaitForSeconds(300.0f);
            }
        }

        Log.Out(Log.Lvl.Analytics, "GetCountryByIP country: " + country);
    }
}
