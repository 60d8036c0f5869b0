using System;

// The player's own town ("Our Town" DLC).
[Serializable]
public class SaveDataTown
{
    // 0-3.
    public int_z TownLevel = new int_z(0);

    public void CheckValues()
    {
        if (TownLevel is null) TownLevel = new int_z(0);
    }
}
