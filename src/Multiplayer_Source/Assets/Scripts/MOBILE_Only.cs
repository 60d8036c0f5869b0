/*
 * On Awake, removes only this component from objects named with Paruses or Sail_mobile; otherwise
 * destroys the whole object.
 */
using UnityEngine;

public class MOBILE_Only : MonoBehaviour
{
    void Awake()
    {
        if (gameObject.name.Contains("Paruses") || gameObject.name.Contains("Sail_mobile"))
            Destroy(this);
        else Destroy(gameObject);
    }
}
