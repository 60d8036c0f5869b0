/*
 * Shows the localized text of the current task, with # as line breaks and the tokens 777 and 888
 * replaced by the optional parameters; a null or empty key hides the window instead. The two
 * SetSize methods only move the window to anchored positions set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskWindow : MonoBehaviour
{
    public Text TaskText;
    public Vector2 SeaPosition;
    public Vector2 TownPosition;

    public void SetCurrentTask(string localizationKey, string param1 = null, string param2 = null)
    {
        if (string.IsNullOrEmpty(localizationKey))
        {
            gameObject.SetActive(false);
            return;
        }
        string text = H_Localization.GetTextLang(localizationKey).Replace("#", "\n");
        // A null parameter leaves its token in the text as it is.
        if (param1 != null)
            text = text.Replace("777", param1);
        if (param2 != null)
            text = text.Replace("888", param2);
        if (TaskText != null)
            TaskText.text = text;
        gameObject.SetActive(true);
    }

    public void SetSizeInTheSea()
    {
        SetPosition(SeaPosition);
    }

    public void SetSizeInTown()
    {
        SetPosition(TownPosition);
    }

    private void SetPosition(Vector2 position)
    {
        RectTransform rect = GetComponent<RectTransform>();
        if (rect != null)
            rect.anchoredPosition = position;
    }
}
