/*
 * Close hides the settings window when one is set and always saves settings through SavesManager.
 */
using UnityEngine;

public class Settings_mobile : MonoBehaviour
{
    public static Settings_mobile singletone;

    public GameObject Window;
    public GameObject Close_btn;

    private void Awake()
    {
        singletone = this;
    }

    public void Close()
    {
        if (Window != null)
            Window.SetActive(false);
        SavesManager.Instance.SaveSettings();
    }
}
