/*
 * Serializable step of a water fight script: type gives its kind, nextStep a follow-on index, and
 * the typed param lists its values. Each option holds conditions, a kind plus a value each, with a
 * next quest and step; shipParams exists only at run time.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WaterFightTasks
{
    [Serializable]
    public class Condition
    {
        public WaterFightCondiotonType conditionType;
        public int value;
    }

    [Serializable]
    public class Option
    {
        public List<Condition> conditions = new List<Condition>();
        public string nextQuest = string.Empty;
        public int nextStep;
    }

    public WaterFightTasksType type;
    public int nextStep;
    public List<int> paramInt = new List<int>();
    public List<float> paramFloat = new List<float>();
    public List<string> paramString = new List<string>();
    public List<bool> paramBool = new List<bool>();
    public List<Option> options = new List<Option>();

    [NonSerialized]
    public ShipParams shipParams;
}
