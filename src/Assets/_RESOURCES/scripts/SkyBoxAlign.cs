/*
 * Each late frame, keeps this object just below the current camera.
 */
using UnityEngine;

public class SkyBoxAlign : MonoBehaviour
{
    private void LateUpdate()
    {
        if (H_camera.CurCamera == null) return;

        transform.position = H_camera.CurCamera.transform.position - Vector3.up * 0.07f;
    }
}
