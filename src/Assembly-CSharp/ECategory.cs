/// <summary>
/// Bundle category with no named values; the shop passes its default.
/// </summary>
public enum ECategory
{
}
