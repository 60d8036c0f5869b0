/*
 * Serialized title text and in-app id for a free-gold-ads offer button, plus a hidden state and a
 * scale starting at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPMobileFreeGoldAdsOfferButton : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private string inappId;

    private bool isHidden;

    private float seaScale = 1f;
}
