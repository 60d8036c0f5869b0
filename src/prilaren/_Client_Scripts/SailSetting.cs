/// <summary>
/// Three sail states: furled, battle and fully set.
/// </summary>
public enum SailSetting
{
    Furled,
    Battle,
    Full
}
