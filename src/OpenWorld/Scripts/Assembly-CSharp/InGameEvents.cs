/// <summary>
/// Keys used to subscribe to and send InGameEventManager events.
/// </summary>
public enum InGameEvents
{
    OnResetProgress,
    OnSpeedUpToogle,
    OnFracPiratePerkClicked
}
