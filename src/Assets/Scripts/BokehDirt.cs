/*
 * After each frame's updates, sets this object's local z rotation to the shared angle
 * Light_RotZ_For_Bokeh.
 */
using UnityEngine;

public class BokehDirt : MonoBehaviour
{
    public static float Light_RotZ_For_Bokeh;

    private void LateUpdate()
    {
        transform.localRotation = Quaternion.Euler(0f, 0f, Light_RotZ_For_Bokeh);
    }
}
