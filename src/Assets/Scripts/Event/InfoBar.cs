/*
 * Counts AlertAF down in unscaled seconds each frame and keeps Alert active only while time
 * remains, so setting a positive AlertAF shows it.
 */
using UnityEngine;

public class InfoBar : MonoBehaviour
{
    public static InfoBar Singleton;

    public float AlertAF;
    public GameObject Alert;

    private void Awake()
    {
        Singleton = this;
    }

    private void Update()
    {
        if (AlertAF > 0f)
        {
            AlertAF -= Time.unscaledDeltaTime;
            if (Alert != null)
                Alert.SetActive(AlertAF > 0f);
        }
    }
}
