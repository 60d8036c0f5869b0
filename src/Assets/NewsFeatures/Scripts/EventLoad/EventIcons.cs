/// <summary>
/// Two icon kinds, Map and Fort, with the values 0 and 1.
/// </summary>
public enum EventIcons
{
    Map,
    Fort
}
