/// <summary>
/// Kinds of step a WaterFightTasks entry can have.
/// </summary>
public enum WaterFightTasksType
{
    ShowMessage,
    WaitTime,
    WaitForDestroingEnemies,
    SpounEnemy,
    Branching,
    ClearField,
    End
}
