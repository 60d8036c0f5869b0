/*
 * Shows one shared info popup, created on first use under the UI root and then reused. Show joins
 * the localized texts of the given keys one per line, with # turned into line breaks. Close only
 * hides the popup, so the next Show reuses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupInfoViewMobile : MonoBehaviour
{
    private static PopupInfoViewMobile current;

    public Text InfoText;

    public static void Show(string[] localizationKeys)
    {
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        if (ui == null || ui.PopupInfoViewMobilePrefab == null)
            return;
        if (current == null)
            current = Instantiate(ui.PopupInfoViewMobilePrefab, ui.transform);
        string text = "";
        foreach (string key in localizationKeys)
        {
            if (text.Length > 0)
                text += "\n";
            text += H_Localization.GetTextLang(key).Replace("#", "\n");
        }
        if (current.InfoText != null)
            current.InfoText.text = text;
        current.gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
