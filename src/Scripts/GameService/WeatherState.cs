/// <summary>
/// Four weather kinds: neither rain nor wind, rain alone, wind alone, or both.
/// </summary>
public enum WeatherState
{
    Sunny,
    Rainy,
    Windy,
    RainyAndWindy
}
