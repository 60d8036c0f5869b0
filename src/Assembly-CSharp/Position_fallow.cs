/*
 * Each LateUpdate, moves this object to align_to's world position.
 */
using UnityEngine;

public class Position_fallow : MonoBehaviour
{
  public Transform align_to;

  private void Start()
  {
  }

  private void LateUpdate() => this.transform.position = this.align_to.position;
}
