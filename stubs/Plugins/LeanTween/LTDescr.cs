// Stand-in for LeanTween's LTDescr: one running alpha tween (linear), with its delay and completion callback.
using System;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    internal readonly RectTransform rectTransform;
    internal Action onComplete;
    internal bool removed;

    private readonly float to;
    private readonly float time;
    private float delay;
    private float passed;
    private bool started;
    private float from;
    private Graphic graphic;

    internal LTDescr(RectTransform rectTransform, float to, float time)
    {
        this.rectTransform = rectTransform;
        this.to = to;
        this.time = time;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    // Advances the tween by dt seconds; true when it has reached its end.
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            graphic = rectTransform.GetComponent<Graphic>();
            from = graphic != null ? graphic.color.a : 1f;
        }
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        SetAlpha(from + (to - from) * ratio);
        return ratio >= 1f;
    }

    private void SetAlpha(float value)
    {
        if (graphic != null)
        {
            Color color = graphic.color;
            color.a = value;
            graphic.color = color;
        }
    }
}
