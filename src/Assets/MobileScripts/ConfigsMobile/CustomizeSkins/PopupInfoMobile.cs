/*
 * A click on this element opens the info popup with its localization keys, but only while the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PopupInfoMobile : MonoBehaviour, IPointerClickHandler
{
    public string[] TextLocalizationKeys = new string[0];

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enabled)
            return;
        PopupInfoViewMobile.Show(TextLocalizationKeys);
    }
}
