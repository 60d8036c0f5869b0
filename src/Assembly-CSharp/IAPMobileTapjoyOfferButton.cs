/*
 * Serialized title text and in-app id for a Tapjoy offer button, plus a hidden state, a scale and
 * a shared next-show time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IAPMobileTapjoyOfferButton : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private string inappId;

    private bool isHidden;

    private float seaScale = 1f;

    /// <summary>
    /// Static, so one next-show time is shared by all instances; it starts at DateTime.MinValue,
    /// earlier than any real time.
    /// </summary>
    private static DateTime nextTimeShowed = DateTime.MinValue;
}
