/*
 * Raises the player's town level once every quest listed for the current level is done, or at once
 * after DisableRequirementsForUpgrade. CheckQuest records only IDs with the town-quest prefix and
 * retries the upgrade; each try raises the level by at most one, and a level at or past the
 * table's length stays as it is.
 */
using System.Collections.Generic;
using UnityEngine;

public class OurTownScript : MonoBehaviour
{
    public static OurTownScript Singleton;

    public string townEventID = "OurTown";

    private static readonly string[][] questsForLevel = {
        new[] { "DLC_Town_Quest_1", "DLC_Town_Quest_2", "DLC_Town_Quest_3" },
        new[] { "DLC_Town_Quest_4", "DLC_Town_Quest_5", "DLC_Town_Quest_6" },
        new[] { "DLC_Town_Quest_7", "DLC_Town_Quest_8" } };

    private readonly HashSet<string> doneQuests = new HashSet<string>();
    private bool requirementsDisabled;

    void Awake()
    {
        Singleton = this;
    }

    public bool InOurTown()
    {
        return Events.InTown && Events.Town_Event != null && Events.Town_Event.ID == townEventID;
    }

    public void CheckQuest(string questID)
    {
        if (!questID.StartsWith("DLC_Town_Quest_"))
            return;
        doneQuests.Add(questID);
        TryUpgradeTown();
    }

    public void DisableRequirementsForUpgrade()
    {
        requirementsDisabled = true;
        TryUpgradeTown();
    }

    private void TryUpgradeTown()
    {
        SaveDataProfile profile = SavesManager.Profile;
        int level = profile.town.TownLevel.Get();
        if (level >= questsForLevel.Length)
            return;
        // Example: at level 1 the level becomes 2 only after quests 4, 5 and 6 have all been
        // recorded.
        if (!requirementsDisabled)
        {
            foreach (string id in questsForLevel[level])
            {
                if (!doneQuests.Contains(id))
                    return;
            }
        }
        profile.town.TownLevel.Set(level + 1);
    }
}
