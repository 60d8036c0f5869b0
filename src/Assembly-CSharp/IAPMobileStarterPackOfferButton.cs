/*
 * Serialized title text, regular and last-chance localization keys, and in-app id for a starter
 * pack offer button, plus a hidden state and a scale starting at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPMobileStarterPackOfferButton : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private string localization_key;

    [SerializeField]
    private string localization_key_last_chance;

    [SerializeField]
    private string inappId;

    private bool isHidden;

    private float seaScale = 1f;
}
