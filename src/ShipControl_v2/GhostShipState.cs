/// <summary>
/// Two-value state enum: Alive is pinned to 0, so Dead is 1.
/// </summary>
public enum GhostShipState
{
    Alive = 0,
    Dead
}
