using UnityEngine;

public class Playground : MonoBehaviour
{
  private void Start()
  {
    if (!((Object) Ocean.Singleton != (Object) null))
      return;
    Ocean.Singleton.Initialize(false);
  }
}
