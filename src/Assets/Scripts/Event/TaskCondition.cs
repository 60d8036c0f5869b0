using System;
using System.Collections.Generic;

[Serializable]
public class TaskCondition
{
    public TaskTypes type;
    public string valueName = string.Empty;
    public int valueCount;
    public int counterForTask;
    public List<string> paramsString = new List<string>();
}
