/*
 * When disabled, recalculates ship parameters and refreshes available skill points, if the ship
 * and config panel exist.
 */
using UnityEngine;

public class PredlogOnDisable : MonoBehaviour
{
  private void Start()
  {
  }

  private void OnDisable()
  {
    if (!(T_Core.MyShip != null) || !(ConfigPanel.Singleton != null))
      return;
    ConfigPanel.CalculateShipParametrs(false, true);
    ConfigPanel.Singleton.RefreshAvailableSkillPoint();
  }
}
