/// <summary>
/// Empty value type with no fields or members.
/// </summary>
public struct appAttributes
{
}
