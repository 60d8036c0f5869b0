/*
 * Free-gold-ads offer card. Its Price setter discards prices, its WindowUpdate only checks the
 * remote freeGoldAdsCount, and its enable and disable hooks have empty bodies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FreeGoldAdsBundleWindow : BundleWindow
{
    [SerializeField]
    protected GameObject showContentButton;

    [SerializeField]
    protected Text showContentButtonText;

    [SerializeField]
    protected Text showContentButtonTextShadow;

    [SerializeField]
    protected Text showContentButtonTextGold;

    [SerializeField]
    protected Text showContentButtonTextGoldShadow;

    private bool isCooldown;

    public override string Price
    {
        set
        {
        }
    }

    protected override void WindowUpdate()
    {
        // A count of zero or less logs that the bundle is disabled; both branches leave
        // isInitialized false.
        if (UnityRemoteSettings.freeGoldAdsCount <= 0)
        {
            Log.OutDebugError(Log.Lvl.FreeGoldAds, "FreeGoldBundle disable by unity remote settings...");
            isInitialized = false;
        }
        else
        {
            UTCTime.CurrentUTCTime();
            isInitialized = false;
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }
}
