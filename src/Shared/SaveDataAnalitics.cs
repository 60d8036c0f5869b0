/*
 * Serializable gameplay counters used to enrich analytics events. StandartEvent copies the event's
 * parameters and appends a fixed set of player stats under the item limit.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveDataAnalitics
{
    public int sessionNumber;
    public int battlesLost;
    public int battlesStarted;
    public int battlesAutoCount;
    public int battlesWithGhost;
    public int artefactsCount;
    public int resetsMade;
    public int timesPurchased;
    public int questsCount;
    public int questsDoneCount;
    public float purchaseSum;
    public float mainGameplayTime;
    // Seconds of play.
    public double absGameplayTime;
    public double lastTimeOnAcademyQuest1;
    public double lastTimeOnAcademyQuest6;
    public bool isShipOverloaded;
    public DateTime FirstGameStartTime;

    public void SetFirstGameStartTime()
    {
        // Set only once: the default DateTime means it has never been set.
        if (FirstGameStartTime == default(DateTime))
            FirstGameStartTime = DateTime.UtcNow;
    }

    public int GetBattleWinCount()
    {
        // Wins are derived as started minus lost, floored at 0: 10 started and 3 lost gives 7.
        return Math.Max(0, battlesStarted - battlesLost);
    }

    // The event's parameters plus the player's common stats, at most maxCount entries in all (-1: no limit).
    public Dictionary<string, object> StandartEvent(Dictionary<string, object> parameters, int maxCount)
    {
        // The parameters are copied, so the caller's dictionary is never changed.
        Dictionary<string, object> result = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
        AddStat(result, maxCount, "session_number", sessionNumber);
        // Gameplay time is truncated to whole units.
        AddStat(result, maxCount, "gameplay_time", (int)mainGameplayTime);
        AddStat(result, maxCount, "battles_started", battlesStarted);
        AddStat(result, maxCount, "battles_won", GetBattleWinCount());
        AddStat(result, maxCount, "battles_lost", battlesLost);
        AddStat(result, maxCount, "battles_auto", battlesAutoCount);
        AddStat(result, maxCount, "artefacts", artefactsCount);
        AddStat(result, maxCount, "quests_done", questsDoneCount);
        AddStat(result, maxCount, "resets", resetsMade);
        AddStat(result, maxCount, "purchases", timesPurchased);
        return result;
    }

    private static void AddStat(Dictionary<string, object> result, int maxCount, string key, object value)
    {
        // The limit counts the caller's parameters too: with 8 parameters and a maxCount of 10,
        // only session_number and gameplay_time are added. Any negative maxCount means no limit,
        // and keys the caller already supplied keep the caller's values.
        if (maxCount >= 0 && result.Count >= maxCount)
            return;
        if (!result.ContainsKey(key))
            result.Add(key, value);
    }
}
