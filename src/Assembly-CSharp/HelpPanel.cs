/*
 * Exposes a help row's image, its layout element and its text read-only, for HelpContentMobile to
 * fill and size.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpPanel : RectTransformMonoBehaviour
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private LayoutElement imageLE;

    [SerializeField]
    private Text text;

    public Image Image => image;

    public LayoutElement ImageLE => imageLE;

    public Text Text => text;
}
