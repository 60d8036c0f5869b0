// Stand-in for LeanTween: alpha tweens of UI objects, run each frame by a hidden "~LeanTween" object kept across scenes.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    private static GameObject tweenEmpty;

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Init();
        LTDescr tween = new LTDescr(rectTrans, to, time);
        tweens.Add(tween);
        return tween;
    }

    public static void cancelAll()
    {
        foreach (LTDescr tween in tweens)
        {
            tween.removed = true;
        }
        tweens.Clear();
    }

    private static void Init()
    {
        if (tweenEmpty == null)
        {
            tweenEmpty = new GameObject("~LeanTween");
            tweenEmpty.AddComponent<LeanTween>();
            DontDestroyOnLoad(tweenEmpty);
        }
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.removed)
            {
                continue;
            }
            if (tween.rectTransform == null)
            {
                Remove(tween);
                continue;
            }
            if (tween.Advance(dt))
            {
                Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    private static void Remove(LTDescr tween)
    {
        tween.removed = true;
        tweens.Remove(tween);
    }
}
