/*
 * Serializable saved state of one quest event: its flags and counters, plus a command array with
 * one entry per step.
 */
using System;

[Serializable]
public class SaveDataEvent
{
    public string ID;
    public bool enabled;
    public int EXE;
    public int DaysTo_Block;
    public int DaysTo_Unblock;
    public bool NewQwestInJournal;
    public bool ShowOnMap;
    // One per step of NewEvent.SCR.
    public SaveDataCommand[] commands = new SaveDataCommand[0];

    /// <summary>
    /// Sets every field except commands, which keeps its empty array until steps are stored.
    /// </summary>
    public SaveDataEvent(string ID, bool enabled, int EXE, int DaysTo_Block, int DaysTo_Unblock, bool NewQwestInJournal, bool ShowOnMap)
    {
        this.ID = ID;
        this.enabled = enabled;
        this.EXE = EXE;
        this.DaysTo_Block = DaysTo_Block;
        this.DaysTo_Unblock = DaysTo_Unblock;
        this.NewQwestInJournal = NewQwestInJournal;
        this.ShowOnMap = ShowOnMap;
    }
}
