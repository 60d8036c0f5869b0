/*
 * Fades a full-screen Image to opaque, runs a callback once the screen is fully black, then either
 * fades straight back out or stays black until HideBlackScreen. The static entry points all act on
 * the one instance stored in Awake; with no instance, the callback runs at once and nothing is
 * drawn. Update drives a phase machine FadeIn → Peak → Hold → FadeOut → Idle on unscaled time, so
 * fades keep running while Time.timeScale is 0. Callbacks requested during a fade-in are chained
 * and run together at the peak. The auto-hide survives only if every caller asked for it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class H_blackScreen : MonoBehaviour
{
    public static H_blackScreen singletone;
    // True while the screen is fully black: what changes now is not seen.
    public static bool ShowingPeek;

    public float FadeTime = 0.3f;

    private enum Phase { Idle, FadeIn, Peak, Hold, FadeOut }

    private Phase phase = Phase.Idle;
    private float alpha;
    private Action onBlack;
    private bool hideAfterPeak;
    private Image image;

    private void Awake()
    {
        singletone = this;
        image = GetComponent<Image>();
    }

    public static void CallBlackScreen(H_Core.H_delegate onBlack)
    {
        // Passing true makes the screen fade out right after the callback at the peak;
        // ShowBlackScreen passes false and stays black until HideBlackScreen is called.
        Begin(onBlack == null ? null : () => onBlack(), true);
    }

    public static void ShowBlackScreen(Action onBlack)
    {
        Begin(onBlack, false);
    }

    public static void HideBlackScreen()
    {
        if (singletone == null)
            return;
        // A hide during the fade-in cannot fade out yet, so it is only flagged; the Peak case
        // checks the flag after running the callback. In Idle or FadeOut this does nothing.
        if (singletone.phase == Phase.FadeIn || singletone.phase == Phase.Peak)
            singletone.hideAfterPeak = true;
        else if (singletone.phase == Phase.Hold)
            singletone.phase = Phase.FadeOut;
    }

    private static void Begin(Action onBlack, bool hideAfterPeak)
    {
        if (singletone == null)
        {
            if (onBlack != null)
                onBlack();
            return;
        }
        H_blackScreen screen = singletone;
        if (screen.phase == Phase.Hold)
        {
            // Already black: what is to change behind it changes now.
            if (onBlack != null)
                onBlack();
            // The phase is checked again because the callback may already have started a fade-out,
            // for example by calling HideBlackScreen.
            if (hideAfterPeak && screen.phase == Phase.Hold)
                screen.phase = Phase.FadeOut;
            return;
        }
        if (screen.phase == Phase.FadeIn || screen.phase == Phase.Peak)
        {
            Action previous = screen.onBlack;
            screen.onBlack = previous == null ? onBlack : previous + onBlack;
            // Merging with &= keeps auto-hide only when both the pending request and this one want
            // it, so a ShowBlackScreen caller is never faded out by an earlier CallBlackScreen.
            screen.hideAfterPeak &= hideAfterPeak;
            return;
        }
        screen.onBlack = onBlack;
        screen.hideAfterPeak = hideAfterPeak;
        screen.phase = screen.phase == Phase.Hold ? Phase.Peak : Phase.FadeIn;
        // Both are switched on because Update only runs on an enabled component of an active
        // object, and FadeOut deactivates the object.
        screen.enabled = true;
        screen.gameObject.SetActive(true);
    }

    private void Update()
    {
        // Fraction of a full fade done this frame: with FadeTime 0.3 and a 0.016 s frame the step
        // is about 0.053, so a fade takes about 19 frames. A FadeTime of 0 or less completes the
        // fade in one frame.
        float step = FadeTime > 0f ? Time.unscaledDeltaTime / FadeTime : 1f;
        switch (phase)
        {
            case Phase.FadeIn:
                alpha = Mathf.Min(1f, alpha + step);
                if (alpha >= 1f)
                    phase = Phase.Peak;
                break;
            case Phase.Peak:
                ShowingPeek = true;
                // The callback is taken and the phase set to Hold before the callback runs. A
                // Begin from inside the callback then sees Hold and runs its own callback at once,
                // instead of appending to one that has already been consumed.
                Action action = onBlack;
                onBlack = null;
                phase = Phase.Hold;
                if (action != null)
                    action();
                if (phase == Phase.Hold && hideAfterPeak)
                    phase = Phase.FadeOut;
                break;
            case Phase.FadeOut:
                ShowingPeek = false;
                alpha = Mathf.Max(0f, alpha - step);
                if (alpha <= 0f)
                {
                    phase = Phase.Idle;
                    // Deactivating the object stops Update until the next Begin switches it back
                    // on; alpha stays at 0 for the next fade-in.
                    gameObject.SetActive(false);
                }
                break;
            default:
                // Idle and Hold return here, so the colour is only written while alpha is changing
                // or at the peak.
                return;
        }
        SetAlpha(alpha);
    }

    private void SetAlpha(float value)
    {
        if (image == null)
            return;
        Color color = image.color;
        color.a = value;
        image.color = color;
    }
}
