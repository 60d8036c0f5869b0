using System;
using System.Collections.Generic;

// The saved values of one step (CMD) of a quest.
[Serializable]
public class SaveDataCommand
{
    public int param_int_save;
    public int param_journ_save;
    public List<bool> param_bool;

    public SaveDataCommand(int param_int_save, int param_journ_save, List<bool> param_bool)
    {
        this.param_int_save = param_int_save;
        this.param_journ_save = param_journ_save;
        this.param_bool = param_bool != null ? new List<bool>(param_bool) : new List<bool>();
    }
}
