/*
 * Scales each sail's height between FurledScale and full size according to one of three settings.
 * The public calls choose the setting: the Immediately versions apply it at once, while the others
 * let Update ease each sail's openness toward its target at SailSpeed per second. The openness
 * array must match Sails in length; SetSetting rebuilds it and applies the setting instantly when
 * it does not, and Update does nothing until then.
 */
using UnityEngine;

public class Rank13Ship : MonoBehaviour
{
    public Transform[] Sails = new Transform[0];
    public Transform[] BattleSails = new Transform[0];
    public float FurledScale = 0.1f;
    public float SailSpeed = 1f;

    public SailSetting CurrentSailSetting { get; private set; } = SailSetting.Full;

    private float[] openness = new float[0];

    public void UpdateCloth(Vector3 windAcceleration)
    {
    }

    public void ImmediatelyFurlAllSails()
    {
        SetSetting(SailSetting.Furled, true);
    }

    public void ImmediatelySetAllSails()
    {
        SetSetting(SailSetting.Full, true);
    }

    public void FurlAllSails()
    {
        SetSetting(SailSetting.Furled, false);
    }

    public void SetBattleSails()
    {
        SetSetting(SailSetting.Battle, false);
    }

    public void SetAllSails()
    {
        SetSetting(SailSetting.Full, false);
    }

    private void SetSetting(SailSetting setting, bool immediately)
    {
        CurrentSailSetting = setting;
        if (openness.Length != Sails.Length)
        {
            openness = new float[Sails.Length];
            // A fresh array starts at zero, so it is filled instantly rather than animated open
            // from furled.
            immediately = true;
        }
        if (immediately)
        {
            for (int i = 0; i < Sails.Length; i++)
            {
                openness[i] = TargetOpenness(Sails[i]);
                ApplySail(i);
            }
        }
    }

    private float TargetOpenness(Transform sail)
    {
        switch (CurrentSailSetting)
        {
            case SailSetting.Full:
                return 1f;
            case SailSetting.Battle:
                // Under Battle, only sails that are also listed in BattleSails stay open.
                return System.Array.IndexOf(BattleSails, sail) >= 0 ? 1f : 0f;
            default:
                return 0f;
        }
    }

    private void ApplySail(int i)
    {
        if (Sails[i] == null)
            return;
        Vector3 scale = Sails[i].localScale;
        // For example, FurledScale 0.1 and openness 0.5 give a y scale of 0.55.
        scale.y = Mathf.Lerp(FurledScale, 1f, openness[i]);
        Sails[i].localScale = scale;
    }

    void Update()
    {
        if (openness.Length != Sails.Length)
            return;
        for (int i = 0; i < Sails.Length; i++)
        {
            float target = TargetOpenness(Sails[i]);
            if (openness[i] == target)
                continue;
            openness[i] = Mathf.MoveTowards(openness[i], target, SailSpeed * Time.deltaTime);
            ApplySail(i);
        }
    }
}
