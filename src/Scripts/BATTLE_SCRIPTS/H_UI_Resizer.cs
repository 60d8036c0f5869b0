/*
 * Every physics step, scales this UI object uniformly by the saved UISize setting and shrinks it
 * on screens wider than 1.7:1. CallFixedUpdate applies the scale immediately.
 */
using UnityEngine;

public class H_UI_Resizer : MonoBehaviour
{
    public static H_UI_Resizer singletone;
    public static bool DefaultCamAction = true;

    public Camera CameraUI;

    private void Awake()
    {
        singletone = this;
    }

    private void FixedUpdate()
    {
        float size = 1f;
        if (SavesManager.Instance != null && SavesManager.Instance.Settings != null)
            size = 1f + SavesManager.Instance.Settings.UISize * 0.1f;
        float aspect = (float)Screen.width / Screen.height;
        // With UISize 0 at 2560x1080, the aspect is about 2.37, so the scale becomes 1.7 / 2.37,
        // about 0.72.
        if (aspect > 1.7f)
            size *= 1.7f / aspect;
        transform.localScale = new Vector3(size, size, 1f);
    }

    public void CallFixedUpdate()
    {
        FixedUpdate();
    }
}
