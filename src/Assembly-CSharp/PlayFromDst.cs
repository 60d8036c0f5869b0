/*
 * Once the player ship is within squared distance 26, activates the first child and removes this
 * component.
 */
using UnityEngine;

public class PlayFromDst : MonoBehaviour
{
  private void Update()
  {
    if ((this.transform.position - T_Core.MyShip.transform.position).sqrMagnitude >= 26.0)
      return;
    this.transform.GetChild(0).gameObject.SetActive(true);
    Object.Destroy(this);
  }
}
