/*
 * Serialized title text, localization key and in-app id for a DLC offer button, plus a hidden
 * state and a scale starting at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPMobileDlcOfferButton : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private string localization_key;

    [SerializeField]
    private string inappId;

    private bool isHidden;

    private float seaScale = 1f;
}
