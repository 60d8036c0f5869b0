/*
 * Shows a localized hint popup and re-renders it when the language changes, using the key and
 * position flag remembered from SetExplanation. DisableExplanation clears them so later language
 * events do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskExplanationWindow : MonoBehaviour
{
    private string currentText;
    private bool currentUpped;

    [SerializeField] private Text explanationText;
    [SerializeField] private GameObject explanationWindow;
    [SerializeField] private RectTransform explanationRT;

    public bool IsActive => explanationWindow.activeInHierarchy;

    public void SetExplanation(string text, bool upped = false)
    {
        currentText = text;
        currentUpped = upped;
        string str = H_Localization.GetTextLang(text).Replace('#', '\n');
        // Localized text uses '#' for line breaks and braces for highlighted spans, so "Sink {3}
        // ships" renders the 3 in dark red.
        str = str.Replace("{", "<color=#B21200FF>");
        str = str.Replace("}", "</color>");
        explanationText.text = str;
        explanationWindow.SetActive(true);

        // upped places the window at y 115 instead of 45 and keeps its x.
        float value = upped ? 115 : 45;
        explanationRT.anchoredPosition = new Vector2(explanationRT.anchoredPosition.x, value);
    }

    public void DisableExplanation()
    {
        currentText = null;
        currentUpped = false;
        explanationWindow.SetActive(false);
    }

    void UpdateTextToNewLanguage()
    {
        if (currentText != null)
        {
            SetExplanation(currentText, currentUpped);
        }
    }

    #region MonoBehaviour Callbacks

    private void OnEnable()
    {
        // Subscribed only while enabled, so a language change while disabled does not re-render
        // the text.
        H_Localization.LanguageChanged += UpdateTextToNewLanguage;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= UpdateTextToNewLanguage;
    }

    #endregion MonoBehaviour Callbacks
}
