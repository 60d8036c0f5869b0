/*
 * Drives the player ship's cloth sails. Each frame, unless the global map is shown, Update passes
 * a wind vector to Rank13Ship. SetSails switches the sail setting from its argument and the ship's
 * target speed. The shipSpeed field remembers the last applied state, so repeated calls do not
 * re-trigger a change.
 */
using UnityEngine;

public class Sails_GrimReaper : SailsController
{
    #region Поля
    // Каркасы
    [SerializeField] Ship ship;
    [SerializeField] Rank13Ship shipSails;
    Vector3 windAcceleretion = Vector3.zero;

    // Текущие настройки парусов
    private ShipSpeed shipSpeed;
    #endregion

    #region Внутренние методы и трансоверы.
    private void Update()
    {
        if (NewGlobalMap.MapShowed) return;

        float windDirection = ship.GetWindDirection();
        // The heading-to-wind angle is mapped to 0..1, and values below 0.4 are scaled by 0.2.
        // Example: 36° gives 0.2, then 0.04, and Lerp to 3 yields 0.12.
        float windDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(ship.Ship_RotationCurr360, windDirection) / 180f);
        if (windDeltaAngle < 0.4f)
        {
            windDeltaAngle *= 0.2f;
        }
        float value = Mathf.Lerp(0, 3, windDeltaAngle);
        // The vector uses the wind direction minus 15, times 10 and the strength above.
        windAcceleretion.x = H_math.GRADsin(windDirection - 15) * 10 * value;
        windAcceleretion.z = H_math.GRADcos(windDirection - 15) * 10 * value;
        shipSails.UpdateCloth(windAcceleretion);
    }
    #endregion

    #region Внешние методы
    public void ForceFurlAllSails()
    {
        shipSails.ImmediatelyFurlAllSails();
    }
    /// <summary>
    /// Устанавливает состояние парусов.
    /// </summary>
    /// <param name="value">Устанавливаемое состояние парусов.</param>
    public override void SetSails(float value)
    {
        windAllowed = true;
        // A value of exactly 0 or 1 forces an immediate furl or full set. Other values go straight
        // to the target-speed checks.
        if (value == 0)
        {
            if (shipSpeed != ShipSpeed.Stop && shipSails.CurrentSailSetting != SailSetting.Furled)
            {
                shipSails.ImmediatelyFurlAllSails();
                shipSpeed = ShipSpeed.Stop;
            }
        }
        else if (value == 1)
        {
            if (shipSpeed != ShipSpeed.Full && shipSails.CurrentSailSetting != SailSetting.Full)
            {
                shipSails.ImmediatelySetAllSails();
                shipSpeed = ShipSpeed.Full;
            }
        }

        // A Ship_TargetSpeed of exactly 0, 0.5 or 1 selects a gradual furl, battle sails or all
        // sails. Any other speed leaves the sails unchanged.
        if (ship.Ship_TargetSpeed == 0)
        {
            if (shipSpeed != ShipSpeed.Stop)
            {
                shipSails.FurlAllSails();
                shipSpeed = ShipSpeed.Stop;
            }
        }
        else if (ship.Ship_TargetSpeed == 0.5f)
        {
            if (shipSpeed != ShipSpeed.Half)
            {
                shipSails.SetBattleSails();
                shipSpeed = ShipSpeed.Half;
            }
        }
        else if (ship.Ship_TargetSpeed == 1)
        {
            if (shipSpeed != ShipSpeed.Full)
            {
                shipSails.SetAllSails();
                shipSpeed = ShipSpeed.Full;
            }
        }
    }
    #endregion
    /// <summary>
    /// None is the default value of the field, so it matches no target state before the first call.
    /// </summary>
    private enum ShipSpeed
    {
        None,
        Stop,
        Half,
        Full
    }
}
