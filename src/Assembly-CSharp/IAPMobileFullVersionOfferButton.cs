/*
 * Serialized fields for the full-version offer button: title and percent texts, four localization
 * keys for the 30 and 50 sale stages and their last-chance forms, the in-app id and the promo card
 * prefab, plus a hidden state and a scale starting at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPMobileFullVersionOfferButton : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text procentText;

    [SerializeField]
    private string keySale30;

    [SerializeField]
    private string keySale30LastChance;

    [SerializeField]
    private string keySale50;

    [SerializeField]
    private string keySale50LastChance;

    [SerializeField]
    private string inappId;

    [SerializeField]
    private FullVersionBundleWindowPromo fvWinPrefab;

    private bool isHidden;

    private float seaScale = 1f;
}
