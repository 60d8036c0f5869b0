/*
 * Drives the game-speed button. A press toggles H_Core's user time scale between 1 and 2. While
 * the object is enabled, the icon follows H_Core.UserSlowMoChanged. The static singletone holds
 * the last instance that ran Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpeedUpDown : MonoBehaviour
{
    public static ButtonSpeedUpDown singletone;

    public Image Icon;
    public Sprite NormalSpeedSprite;
    public Sprite SpeedUpSprite;
    public Color DisabledColor = Color.gray;

    void Awake()
    {
        singletone = this;
    }

    void OnEnable()
    {
        // Unsubscribing in OnDisable stops a hidden button from being refreshed. The immediate
        // RefreshIcon picks up any change made while it was off.
        H_Core.UserSlowMoChanged += RefreshIcon;
        RefreshIcon();
    }

    void OnDisable()
    {
        H_Core.UserSlowMoChanged -= RefreshIcon;
    }

    public void SetSlowMo_nonstatc(float targetTimeScale)
    {
        H_Core.SetSlowMo(targetTimeScale);
    }

    // The button: time runs twice as fast, pressed again it is back to normal.
    public void SwitchSpeed()
    {
        SetSlowMo_nonstatc(H_Core.UserSlowMo > 1f ? 1f : 2f);
    }

    public void DisableIcon(bool interactable)
    {
        if (Icon != null)
            Icon.color = interactable ? Color.white : DisabledColor;
    }

    private void RefreshIcon()
    {
        if (Icon == null)
            return;
        // Any scale above 1 counts as sped up: 2 shows SpeedUpSprite, while 1 or a slower 0.5
        // shows NormalSpeedSprite.
        Sprite sprite = H_Core.UserSlowMo > 1f ? SpeedUpSprite : NormalSpeedSprite;
        if (sprite != null)
            Icon.sprite = sprite;
    }
}
