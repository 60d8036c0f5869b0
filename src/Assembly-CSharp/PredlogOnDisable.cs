using UnityEngine;

public class PredlogOnDisable : MonoBehaviour
{
  private void Start()
  {
  }

  private void OnDisable()
  {
    if (!((Object) T_Core.MyShip != (Object) null) || !((Object) ConfigPanel.Singleton != (Object) null))
      return;
    ConfigPanel.CalculateShipParametrs(false, true);
    ConfigPanel.Singleton.RefreshAvailableSkillPoint();
  }
}
