/*
 * On Start, initializes the ocean singleton with false, if one exists.
 */
using UnityEngine;

public class Playground : MonoBehaviour
{
  private void Start()
  {
    if (!(Ocean.Singleton != null))
      return;
    Ocean.Singleton.Initialize(false);
  }
}
