/*
 * Adds a Text to its own object and shows frames per second from a moving average of unscaled
 * frame time, shifted 10% toward each new frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    private Text label;
    private float smoothDelta;

    private void Awake()
    {
        label = gameObject.AddComponent<Text>();
    }

    private void Update()
    {
        smoothDelta += (Time.unscaledDeltaTime - smoothDelta) * 0.1f;
        if (smoothDelta > 0f)
            label.text = "FPS: " + Mathf.RoundToInt(1f / smoothDelta);
    }
}
