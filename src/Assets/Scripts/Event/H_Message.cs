/*
 * Shows one shared modal message window with up to three localized buttons and runs the callback
 * of the button pressed. Every ShowMessage and ShowMessageChoice overload forwards to Show, which
 * stores the callbacks on the instance set in Awake, fills the text and labels, and opens the
 * window. A click goes through Close, which clears all stored callbacks and hides the window
 * before running the chosen callback and then the close callback. A new Show replaces the
 * callbacks of any message still open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class H_Message : MonoBehaviour
{
    /// <summary>
    /// Show reads this and returns null, opening nothing, when no instance has woken yet.
    /// </summary>
    public static H_Message singletone;

    public GameObject MsgWin;
    public Text MsgText;
    public GameObject YesBtn;
    public Text YesText;
    public GameObject NoBtn;
    public Text NoText;
    public GameObject ThirdBtn;
    public Text ThirdText;
    public GameObject BackBtn;

    private Action yesFunc;
    private Action noFunc;
    private Action thirdFunc;
    private Action closeFunc;

    private void Awake()
    {
        singletone = this;
    }

    public bool IsOpened()
    {
        return MsgWin != null && MsgWin.activeSelf;
    }

    public static H_Message ShowMessage(string dependOnLanguage, string lang_Yes)
    {
        return Show(dependOnLanguage, lang_Yes, null, null, null, null, null, null);
    }

    public static H_Message ShowMessage(string dependOnLanguage, string lang_Yes, Action YesFunc)
    {
        return Show(dependOnLanguage, lang_Yes, null, null, YesFunc, null, null, null);
    }

    public static H_Message ShowMessage(string dependOnLanguage, string lang_Yes, string lang_No, Action onAccept)
    {
        return Show(dependOnLanguage, lang_Yes, lang_No, null, onAccept, null, null, null);
    }

    public static H_Message ShowMessage(string dependOnLanguage, string lang_Yes, string lang_No, Action YesFunc, Action NoFunc = null, Action CloseFunc = null)
    {
        return Show(dependOnLanguage, lang_Yes, lang_No, null, YesFunc, NoFunc, null, CloseFunc);
    }

    public static H_Message ShowMessageChoice(string dependOnLanguage, string lang_First, string lang_Second, Action FirstFunc, Action SecondFunc)
    {
        return Show(dependOnLanguage, lang_First, lang_Second, null, FirstFunc, SecondFunc, null, null);
    }

    public static H_Message ShowMessageChoice(string dependOnLanguage, string lang_First, string lang_Second, string lang_Third, Action FirstFunc, Action SecondFunc, Action ThirdFunc)
    {
        return Show(dependOnLanguage, lang_First, lang_Second, lang_Third, FirstFunc, SecondFunc, ThirdFunc, null);
    }

    private static H_Message Show(string text, string yes, string no, string third, Action yesFunc, Action noFunc, Action thirdFunc, Action closeFunc)
    {
        H_Message box = singletone;
        // The text is localized and logged before the null check, so it is logged even when no
        // window exists.
        string message = H_Localization.GetTextLang(text);
        Debug.Log("Message: " + message);
        if (box == null)
            return null;
        box.yesFunc = yesFunc;
        box.noFunc = noFunc;
        box.thirdFunc = thirdFunc;
        box.closeFunc = closeFunc;
        box.MsgText.text = message;
        SetButton(box.YesBtn, box.YesText, yes);
        SetButton(box.NoBtn, box.NoText, no);
        SetButton(box.ThirdBtn, box.ThirdText, third);
        // Back is shown again on every Show, so DisableBackButtonOnce affects the current message
        // only.
        if (box.BackBtn != null)
            box.BackBtn.SetActive(true);
        box.MsgWin.SetActive(true);
        return box;
    }

    private static void SetButton(GameObject button, Text label, string langKey)
    {
        // A null or empty key hides the button and leaves its old label text in place.
        bool visible = !string.IsNullOrEmpty(langKey);
        if (button != null)
            button.SetActive(visible);
        if (label != null && visible)
            label.text = H_Localization.GetTextLang(langKey);
    }

    // The message can be closed only by its own buttons, not by "back".
    public void DisableBackButtonOnce()
    {
        if (BackBtn != null)
            BackBtn.SetActive(false);
    }

    public void Yes_Click()
    {
        Close(yesFunc);
    }

    public void No_Click()
    {
        Close(noFunc);
    }

    public void Third_Click()
    {
        Close(thirdFunc);
    }

    public void Back_Click()
    {
        // While Back is hidden the back action is ignored; otherwise it runs the No callback.
        if (BackBtn != null && !BackBtn.activeSelf)
            return;
        Close(noFunc);
    }

    private void Close(Action action)
    {
        // Callbacks are taken and cleared before any of them runs, so a callback that opens a new
        // message keeps that message's callbacks and its window open.
        Action onClose = closeFunc;
        yesFunc = noFunc = thirdFunc = closeFunc = null;
        MsgWin.SetActive(false);
        if (action != null)
            action();
        if (onClose != null)
            onClose();
    }
}
