/// <summary>
/// Kinds of condition a WaterFightTasks option holds, each paired with a value.
/// </summary>
public enum WaterFightCondiotonType
{
    ShipsDestroid,
    ShotsMade,
    WaitForSec
}
