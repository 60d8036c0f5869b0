/*
 * Serializable record of one scripted event: its ID, name, command list and counters held as
 * int_z, plus flags and indexes. The NonSerialized fields, the two answer flags and the loaded
 * location, exist only at run time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NewEvent
{
    public string ID = string.Empty;
    public string NAME = string.Empty;
    public List<CMD> SCR = new List<CMD>();

    public int_z EXE = new int_z(0);
    public int_z ENABLE = new int_z(0);
    public int_z DaysTo_Block = new int_z(0);
    public int_z DaysTo_Unblock = new int_z(0);

    public int debug_EXE;
    public int SET_EXE = -1;
    public int SaveIndex = -1;

    public bool ShowOnMap = true;
    public bool IS_LEGEND;
    public bool HAVE_QWEST;
    public bool NewQwestInJournal;

    [NonSerialized]
    public bool Answer_FORVARD;
    [NonSerialized]
    public bool Answer_BACK;
    [NonSerialized]
    public GameObject loadedLocation;
}
