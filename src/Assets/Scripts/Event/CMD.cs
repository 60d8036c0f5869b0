/*
 * A serializable command for the event system: a CommandTypes value, the WAIT, DO, IF and
 * PassThisIF flags, and parameter lists of several kinds. Events, tovars, ships and loot appear
 * both as lists of string IDs and as lists of objects. The object lists, the visual component, the
 * micro location and the last town shown are all marked NonSerialized. Nested types hold the
 * options of a multiple choice and the tasks and statistics of a water fight phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CMD
{
    [Serializable]
    public class MultiChoiceOption
    {
        public string nextQuest = string.Empty;
        public List<TaskCondition> conditions = new List<TaskCondition>();
    }

    [Serializable]
    public class WaterMultiPhase
    {
        public int stepNumber;
        public List<WaterFightTasks> tasks = new List<WaterFightTasks>();
        public Dictionary<WaterFightCondiotonType, int> statistics = new Dictionary<WaterFightCondiotonType, int>();
        public string nextQuest = string.Empty;

        public void FillEmptyStatistics()
        {
            // Adds a 0 entry for every WaterFightCondiotonType value not yet present and keeps
            // existing counts, so afterwards a lookup by any value finds a key.
            foreach (WaterFightCondiotonType condition in Enum.GetValues(typeof(WaterFightCondiotonType)))
            {
                if (!statistics.ContainsKey(condition))
                    statistics.Add(condition, 0);
            }
        }
    }

    public CommandTypes type;

    /// <summary>
    /// The command type as its integer value, read-only.
    /// </summary>
    public int cmd
    {
        get { return (int)type; }
    }

    public bool WAIT;
    public bool DO;
    public bool IF;
    public bool PassThisIF;

    public List<int> param_int = new List<int>();
    public List<int> param_int_extra1 = new List<int>();
    public List<float> param_flo = new List<float>();
    public List<string> param_str = new List<string>();
    public string param_strLOC = string.Empty;
    public List<bool> param_bool = new List<bool>();
    public List<Vector3> param_vec3 = new List<Vector3>();

    public List<string> param_event_ids = new List<string>();
    public List<string> param_tovar_ids = new List<string>();
    public List<string> param_ship_ids = new List<string>();
    public List<string> param_loot_ids = new List<string>();

    [NonSerialized]
    public List<NewEvent> param_event = new List<NewEvent>();
    [NonSerialized]
    public List<Tovar> param_tovar = new List<Tovar>();
    [NonSerialized]
    public List<ShipParams> param_ship = new List<ShipParams>();
    [NonSerialized]
    public List<Loot> param_loot = new List<Loot>();

    public int_z param_int_save = new int_z(-1);
    public int_z param_journ_save = new int_z(-1);

    public List<MultiChoiceOption> multiChoice = new List<MultiChoiceOption>();
    public WaterMultiPhase waterMultiPhase = new WaterMultiPhase();

    [NonSerialized]
    public GameObject visualComponent;
    [NonSerialized]
    public GameObject microLocation;
    [NonSerialized]
    public string lastTownShown;
}
