/// <summary>
/// Two town offer kinds, Lower and Higher.
/// </summary>
public enum TownOfferType
{
    Lower,
    Higher
}
