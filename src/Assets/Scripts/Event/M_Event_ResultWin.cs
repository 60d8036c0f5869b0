using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class M_Event_ResultWin : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last instance awakened.
    /// </summary>
    public static M_Event_ResultWin singletone;

    // Rewards of the shown event window, one per ChangeItemAmount step after it (null = piastres).
    public static Tovar[] ChooseTov = new Tovar[0];
    public static int[] ChooseCOUNT = new int[0];
    public static bool RequireChoose = false;
    public static bool WillReciveGlobal = false;

    public GameObject MySelf;
    public RectTransform WindowRect;
    public Text TitleText;
    public Text MainText;
    public GameObject CloseWinText;

    public Button AcceptButton;
    public Text AcceptButtonText;
    public Button DeclineButton;
    public Button ChoiceButton1;
    public Text ChoiceButton1Text;
    public Button ChoiceButton2;
    public Text ChoiceButton2Text;

    public Image[] LineImages = new Image[0];
    public RewardInMessageBox[] Rewards = new RewardInMessageBox[0];

    public int SelectedTrophy = -1;

    private bool eventWindow;
    private bool offer;
    private Action onAccept;
    private H_Core.H_delegate onChoice1;
    private H_Core.H_delegate onChoice2;
    private float acceptTime;
    private string defaultAcceptText = string.Empty;

    void Awake()
    {
        singletone = this;
        if (AcceptButtonText != null)
            defaultAcceptText = AcceptButtonText.text;
        // The window starts hidden until one of the show methods opens it.
        if (MySelf != null)
            MySelf.SetActive(false);
    }

    void Update()
    {
        // Re-checked every frame, so accept unlocks once the delay has passed and, if required, a
        // trophy has been picked.
        if (MySelf != null && MySelf.activeSelf && AcceptButton != null)
            AcceptButton.interactable = CanAccept();
    }

    public static string GetAmmountChangeString(int count)
    {
        // For example, 5 becomes "+5" while 0 and negatives keep their plain form.
        return count > 0 ? "+" + count.ToString() : count.ToString();
    }

    public int GetTovarCountByIndex(int index)
    {
        if (index < 0 || index >= ChooseCOUNT.Length)
            return 0;
        return ChooseCOUNT[index];
    }

    public Tovar GetTovarByIndex(int index)
    {
        if (index < 0 || index >= ChooseTov.Length)
            return null;
        return ChooseTov[index];
    }

    // Event step window: the text of Events.ShowText_Event's current step (or the override), its rewards, accept/decline.
    public void SHOW_TEXT_WIN(float anim, bool allowDecline, string textOverride, string titleOverride, bool showRewards, bool showCloseText = true, bool requireChoose = false, float acceptDelay = 0f)
    {
        OpenEventWindow(anim, textOverride, titleOverride, showRewards, showCloseText, requireChoose, acceptDelay);
        // This is set after OpenEventWindow because that call resets offer to false.
        offer = allowDecline;
        SetButton(AcceptButton, AcceptButtonText, true, defaultAcceptText);
        SetButton(DeclineButton, null, allowDecline, null);
        SetButton(ChoiceButton1, null, false, null);
        SetButton(ChoiceButton2, null, false, null);
    }

    public void SHOW_TEXT_WIN_CHOICE(string choice1, string choice2, float anim, bool allowDecline, string textOverride, string titleOverride, bool showRewards, H_Core.H_delegate first, H_Core.H_delegate second)
    {
        OpenEventWindow(anim, textOverride, titleOverride, showRewards, false, false, 0f);
        onChoice1 = first;
        onChoice2 = second;
        SetButton(AcceptButton, AcceptButtonText, false, null);
        SetButton(DeclineButton, null, allowDecline, null);
        SetButton(ChoiceButton1, ChoiceButton1Text, !string.IsNullOrEmpty(choice1), Localize(choice1));
        SetButton(ChoiceButton2, ChoiceButton2Text, !string.IsNullOrEmpty(choice2), Localize(choice2));
    }

    // Information window: text, extra lines with pictures, optional rewards; accept calls onClose.
    public void ShowTutorialTextWindowMobile(string text, string[] lines, Sprite[] sprites, string accept, string title, Action onClose, int[] items = null, int[] counts = null)
    {
        eventWindow = false;
        onAccept = onClose;
        onChoice1 = onChoice2 = null;
        RequireChoose = false;
        SelectedTrophy = -1;
        acceptTime = 0f;

        string body = Localize(text);
        if (lines != null)
        {
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                    continue;
                if (body.Length > 0)
                    body += "\n\n";
                body += Localize(line);
            }
        }

        for (int i = 0; i < LineImages.Length; i++)
        {
            Sprite sprite = sprites != null && i < sprites.Length ? sprites[i] : null;
            LineImages[i].sprite = sprite;
            LineImages[i].gameObject.SetActive(sprite != null);
        }

        for (int i = 0; i < Rewards.Length; i++)
        {
            bool given = items != null && counts != null && i < items.Length && i < counts.Length;
            // Only item indexes 0 and up, -2 and -200 get a reward button. Every other slot is
            // disabled.
            if (given && (items[i] >= 0 || items[i] == -2 || items[i] == -200))
                Rewards[i].SetupButton(items[i], counts[i]);
            else
                Rewards[i].DisableReward();
        }

        SetButton(AcceptButton, AcceptButtonText, true, string.IsNullOrEmpty(accept) ? defaultAcceptText : Localize(accept));
        SetButton(DeclineButton, null, false, null);
        SetButton(ChoiceButton1, null, false, null);
        SetButton(ChoiceButton2, null, false, null);
        Open(0f, Localize(title), body, false);
    }

    // Letter read in a town visited for a quest (IfVisitSomeTowns); closing it changes nothing else.
    public void SYS_RUN_WIN_as_townVisit(string title, string text)
    {
        ShowTutorialTextWindowMobile(text, null, null, "", title, null);
    }

    public void HideCloseWinText()
    {
        if (CloseWinText != null)
            CloseWinText.SetActive(false);
    }

    // UI: accept button.
    public void OnAcceptClick()
    {
        // Re-checks CanAccept, so a click cannot get past the delay or a missing trophy pick.
        if (!MySelf.activeSelf || !CanAccept())
            return;

        if (eventWindow)
        {
            AnswerEvent(true);
            return;
        }

        // The callback is copied first because Hide clears onAccept. It runs after the window is
        // hidden, so it may open the window again.
        Action action = onAccept;
        Hide();
        if (action != null)
            action();
    }

    // UI: decline button.
    public void OnDeclineClick()
    {
        if (!MySelf.activeSelf)
            return;

        if (eventWindow)
        {
            AnswerEvent(false);
            return;
        }
        Hide();
    }

    // UI: first choice button.
    public void OnChoice1Click()
    {
        Choose(onChoice1);
    }

    // UI: second choice button.
    public void OnChoice2Click()
    {
        Choose(onChoice2);
    }

    private void Choose(H_Core.H_delegate choice)
    {
        if (!MySelf.activeSelf)
            return;

        // A choice button without a handler acts as a decline.
        if (choice == null)
        {
            AnswerEvent(false);
            return;
        }

        // The event is captured before the choice runs. It is advanced only if the choice left the
        // same event on display, so a window opened by the choice is not cleared.
        NewEvent eve = Events.ShowText_Event;
        Hide();
        choice();
        if (eve != null && Events.ShowText_Event == eve)
        {
            Events.ShowText_Event = null;
            Events.Singletone.NEW_DisablingEnablingEventsPoint(eve, CanExecuteFight());
        }
    }

    // A quest offered in the faction office (QWEST_window.Run_QWEST: shown with decline, saving held back while it is
    // previewed) is taken by accepting it; declined, it is not taken and stays on offer.
    private void AnswerEvent(bool forward)
    {
        NewEvent eve = Events.ShowText_Event;
        // A decline counts as refusing an offer only for windows opened with allowDecline.
        bool declinedOffer = offer && !forward;
        // Saving is re-enabled on any answer, including when no event is shown.
        SaveLoadUtils.isDisabledSavePreviewQuest = false;
        Hide();
        if (eve == null)
            return;

        if (declinedOffer)
        {
            // A refused offer returns to an untaken state: disabled, at step 0, with its params
            // reset.
            eve.ENABLE.Set(0);
            eve.EXE.Set(0);
            eve.debug_EXE = 0;
            Events.Singletone.ResetEventParams(eve);
            Events.ShowText_Event = null;
            ConfigPanel.Singleton.CountAvailableQwests();
            return;
        }

        if (forward)
            eve.Answer_FORVARD = true;
        else
            eve.Answer_BACK = true;
        Events.ShowText_Event = null;

        Events.Singletone.NEW_DisablingEnablingEventsPoint(eve, CanExecuteFight());
        RequireChoose = false;
    }

    private static bool CanExecuteFight()
    {
        // Fight steps may run only when no enemy is engaged, the reward panel is hidden, and no
        // micro event is active unless the map is shown.
        return NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed);
    }

    private bool CanAccept()
    {
        // An acceptTime of 0 never blocks.
        if (Time.realtimeSinceStartup < acceptTime)
            return false;
        return !RequireChoose || SelectedTrophy >= 0;
    }

    private void OpenEventWindow(float anim, string textOverride, string titleOverride, bool showRewards, bool showCloseText, bool requireChoose, float acceptDelay)
    {
        eventWindow = true;
        offer = false;
        onAccept = null;
        onChoice1 = onChoice2 = null;
        SelectedTrophy = -1;
        // Real time is used, so the delay still runs out while game time is scaled or paused.
        acceptTime = acceptDelay > 0f ? Time.realtimeSinceStartup + acceptDelay : 0f;

        NewEvent eve = Events.ShowText_Event;
        int ex = Events.ShowText_EXE;

        string text = textOverride;
        if (string.IsNullOrEmpty(text) && eve != null && ex >= 0 && ex < eve.SCR.Count && eve.SCR[ex].param_str.Count > 0)
            text = eve.SCR[ex].param_str[0];
        string title = titleOverride;
        if (string.IsNullOrEmpty(title) && eve != null)
            title = eve.NAME;

        if (showRewards && eve != null)
            CollectRewards(eve, ex);
        else
        {
            ChooseTov = new Tovar[0];
            ChooseCOUNT = new int[0];
            for (int i = 0; i < Rewards.Length; i++)
                Rewards[i].DisableReward();
        }
        // A pick is demanded only when there are at least two rewards to choose from.
        RequireChoose = requireChoose && ChooseTov.Length > 1;

        for (int i = 0; i < LineImages.Length; i++)
            LineImages[i].gameObject.SetActive(false);

        Open(anim, Localize(title), Localize(text), showCloseText);
    }

    // The reward steps that follow the window step: ChangeItemAmount(ForWarehouse) with param_int [0] = item index
    // (-2 piastres, -200 random piastres up to the value, -201/-202 a random rewardable item) and [1] = count.
    private void CollectRewards(NewEvent eve, int ex)
    {
        List<Tovar> tovars = new List<Tovar>();
        List<int> counts = new List<int>();
        List<int> indexes = new List<int>();

        // Rewards are the unbroken run of item steps right after the window step. The first other
        // step ends the run.
        for (int i = ex + 1; i < eve.SCR.Count; i++)
        {
            CMD step = eve.SCR[i];
            if (step.type != CommandTypes.ChangeItemAmount && step.type != CommandTypes.ChangeItemAmountForWarehouse)
                break;

            int itemCode = step.param_int.Count > 0 ? step.param_int[0] : -1;
            int value = step.param_int.Count > 1 ? step.param_int[1] : 0;
            Tovar tovar = null;
            // int.MinValue marks a reward with no button, for example code -1 or a random pick
            // that found no item.
            int index = int.MinValue;

            if (itemCode >= 0)
            {
                tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[itemCode];
                index = itemCode;
            }
            else if (itemCode == -2)
            {
                index = -2;
            }
            else if (itemCode == -200)
            {
                // Random piastres fall between half and the full value, inclusive. For example,
                // 100 gives 50–100. Min and Max keep the range valid for negative values.
                value = UnityEngine.Random.Range(Mathf.Min(value / 2, value), Mathf.Max(value / 2, value) + 1);
                index = -200;
            }
            else if (itemCode <= -201)
            {
                tovar = RandomRewardTovar();
                // A random item is always given at least once.
                if (value <= 0)
                    value = 1;
                if (tovar != null)
                    index = tovar._SysIndex;
            }

            tovars.Add(tovar);
            counts.Add(value);
            indexes.Add(index);
        }

        ChooseTov = tovars.ToArray();
        ChooseCOUNT = counts.ToArray();

        for (int i = 0; i < Rewards.Length; i++)
        {
            if (i < indexes.Count && indexes[i] != int.MinValue)
                Rewards[i].SetupButton(indexes[i], counts[i]);
            else
                Rewards[i].DisableReward();
        }
    }

    private static Tovar RandomRewardTovar()
    {
        List<Tovar> all = ConfigPanel.Singleton.TowarListLoad.Tovars;
        List<Tovar> pool = all.FindAll(t => t._CanBeRewarded);
        // If no item is flagged as rewardable, any item may be picked. An empty list yields null.
        if (pool.Count == 0)
            pool = all;
        if (pool.Count == 0)
            return null;
        return pool[UnityEngine.Random.Range(0, pool.Count)];
    }

    private void Open(float anim, string title, string text, bool showCloseText)
    {
        // anim sets the window's horizontal anchored position.
        if (WindowRect != null)
            WindowRect.anchoredPosition = new Vector2(anim, WindowRect.anchoredPosition.y);
        if (TitleText != null)
            TitleText.text = title;
        if (MainText != null)
            MainText.text = text;
        if (CloseWinText != null)
            CloseWinText.SetActive(showCloseText);
        MySelf.SetActive(true);
        if (AcceptButton != null)
            AcceptButton.interactable = CanAccept();
    }

    private void Hide()
    {
        onAccept = null;
        onChoice1 = onChoice2 = null;
        MySelf.SetActive(false);
    }

    private static void SetButton(Button button, Text label, bool visible, string text)
    {
        if (button == null)
            return;
        button.gameObject.SetActive(visible);
        // A null text or a hidden button keeps its previous label.
        if (visible && label != null && text != null)
            label.text = text;
    }

    private static string Localize(string key)
    {
        if (string.IsNullOrEmpty(key))
            return string.Empty;
        // The key is its own fallback when no translation exists, and '#' becomes a line break.
        return H_Localization.GetTextLang(key, key).Replace('#', '\n');
    }
}
