/// <summary>
/// Single-member enum whose only value, ON, is pinned to 1.
/// </summary>
public enum EventEnableness
{
    ON = 1
}
