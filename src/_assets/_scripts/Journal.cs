/*
 * Drives a paged journal screen with five panels: tasks, legends, goods, faction status and
 * statistics, plus a reputation block. Each refresh method hides the other panels, moves the tab
 * marker, scans Events.Singletone.NewEventsList or the saved profile, and fills fixed slot arrays
 * of ten (tasks, legends) or nine (goods) entries for the current page. The task and legend
 * refreshes record the events they show in the shared static OnThisPage array, and the click
 * handlers later index into it by slot number. The profile and statistics references arrive
 * through a SavesManager subscription made in Awake, so the goods, statistic and reputation views
 * need that callback to have run first. ShowQuestOnMap uses the selected task to pick a highlight
 * object: the quest target on the current map, or the exit towards the map that holds it. It then
 * closes the journal, shows that object for five seconds and pans the camera to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SimpleFogOfWar;

/// <summary>
/// Update also handles swipe paging, and the FindHighLightComponent family resolves quest steps to
/// map objects.
/// </summary>
public class Journal : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static Journal singletone;
    /// <summary>
    /// Set by Goods_Show_Descr to the item whose details were last opened from the goods panel.
    /// </summary>
    public static Tovar selectedTovar;
    
    /// <summary>
    /// Moved onto the position of the active tab button by each refresh method, so it marks the
    /// open tab.
    /// </summary>
    public Transform SelectorDownMenu;

    public Transform Btn_Task, Btn_Lege, Btn_Immu, Btn_Frac, Btn_Stat;
    public Transform Btn2_Task, Btn2_Lege, Btn2_Immu, Btn2_Frac, Btn2_Stat;

    /// <summary>
    /// Highlight bars placed beside the selected row; each is positioned at the row's local y minus
    /// 8.
    /// </summary>
    public RectTransform SelectorLINE_task, SelectorLINE_legend, SelectorLINE_goods;

    public GameObject Task;
    public GameObject Task_describe;
    [SerializeField]
    private ScrollRect taskDescribeScroll;
    /// <summary>
    /// Ten row objects for the task page. Child 0 is a faction flag, child 1 a "new" marker and
    /// child 2 is switched on for every filled row.
    /// </summary>
    public GameObject[] Task_List;
    /// <summary>
    /// One "show on map" toggle per task row, indexed like Task_List and OnThisPage.
    /// </summary>
    [SerializeField]
    private Toggle[] taskListToggles;
    [SerializeField]
    private Text linkToQuestText;

    public Button Task_next, Task_prev;
    public Text Task_pages_out, Task_ev_desc, Task_ev_choose;
    public Button[] Task_ev_ChoseBG;
    /// <summary>
    /// Static, so the page survives closing and reopening the journal; Task_refresh resets it to 0
    /// only when the task panel was hidden.
    /// </summary>
    public static int Task_Page = 0;

    public Toggle Task_show_on_map;

    private NewEvent Legend_Event;
    public GameObject Legend;
    public GameObject[] Legend_List;
    public Button Legend_next, Legend_prev;
    public Text Legend_pages_out;
    public Image Legend_Image;
    private Sprite Legend_Image_sprite;
    private Texture2D texArt;
    public Text Legend_Describe;
    public static int Legend_Page = 0;
    /// <summary>
    /// Built fresh by each LegendClick, newest dated entry first.
    /// </summary>
    private static String Legend_Text = "";

    public GameObject Goods;
    public GameObject[] Goods_List;
    public Button Goods_next, Goods_prev;
    public Text Goods_pages_out;
    public GameObject[] Goods_Tovars;
    /// <summary>
    /// 0 and 1 list owned items split by whether profile.itemWhere is zero or positive; 2 lists the
    /// catalog of goods sold in visited towns.
    /// </summary>
    public int Goods_ShowType;
    /// <summary>
    /// Page index over nine goods slots, reset by Goods_category and read by Goods_Show_Descr to
    /// turn a slot back into a FullList index.
    /// </summary>
    public static int Goods_Page = 0;

    public GameObject Status;
    public Text[] Status_StatePoints, Status_StateName;
    public Image[] Status_Flags;
    public Slider[] Status_Progress;
    /// <summary>
    /// Relation band colours, chosen in Status_Refresh by reputation thresholds.
    /// </summary>
    public Color Col_ALAY, Col_FRND, Col_NEUT, Col_ENEM, Col_WARS;

    public GameObject Statistic;
    public Text[] Statistic_Text;
    
    /// <summary>
    /// Both filled by OnProfileLoaded; methods that read them depend on the profile load having
    /// happened.
    /// </summary>
    private SaveDataStatistics stats;
    private SaveDataProfile profile;

    public Button[] ReputationICONS;
    public Text[] Reputation_Percent;
    public Text Reputation_Desc;
    /// <summary>
    /// Reputation scores from 0 to 100, recomputed by Recalc_Reputation.
    /// </summary>
    public static int hawk = 0, ram = 0, spider = 0, rabbit = 0, snake = 0;

    public static NewEvent EveCurr;
    public HelpContentData HelpData;
    /// <summary>
    /// The two flags are private: swiped blocks repeated page turns until the next press, and
    /// block_legends has no reader in this class.
    /// </summary>
    private bool block_legends;
    private bool swiped;
    /// <summary>
    /// Set by CheckVisitArea when a target has a visual object but no highlight child;
    /// ActivateHighlightComponentOnMap uses it once to centre the camera and then clears it.
    /// </summary>
    private GameObject justCenterCamera;

    /// <summary>
    /// Slot of the task whose description is open; -1 means no task is selected.
    /// </summary>
    private static int currentTaskIndex = -1;
    /// <summary>
    /// Shared by the task and legend panels, so a legend refresh overwrites the events behind the
    /// task rows. Slots not filled on the current page keep events from an earlier refresh.
    /// </summary>
    private static NewEvent[] OnThisPage = new NewEvent[10];
    /// <summary>
    /// The goods catalog grows by Array.Resize when an unseen item ID is met; nothing in this class
    /// removes entries, so items keep their first-seen order across refreshes.
    /// </summary>
    private static Tovar[] FullList = new Tovar[0];
    /// <summary>
    /// Parallel to FullList: per item, a localized header followed by the names of the visited
    /// towns that sell it.
    /// </summary>
    private static string[] FullListTownList = new string[0];
    public static int[] town_indexes = new int[0];
    /// <summary>
    /// Per goods slot: in catalog mode an item _SysIndex, in owned modes an index into the profile
    /// item arrays. Goods_Show_Descr decodes it according to Goods_ShowType.
    /// </summary>
    private static int[] TovarList = new int[9];
    private static int[] TownList = new int[9];

    /// <summary>
    /// Percentage of the fog-of-war map that has been opened, rounded for display in
    /// Statistic_Refresh.
    /// </summary>
    public float AreaDiscovered
    {
        get { return SimpleFogOfWar.FogOfWarSystem.Instance.CalculateOpennedPercentage(); }
    }

    /// <summary>
    /// Handles a click on reward button loca in a result window. It walks the commands that follow
    /// the current ShowText step of Events.ShowText_Event and counts consecutive ChangeItemAmount /
    /// ChangeItemAmountForWarehouse commands to find the loca-th reward. When a choice is required,
    /// the first click only selects the trophy and a second click on the same one opens its
    /// details.
    /// </summary>
    public void Choose_Btn_Act(int loca)
    {
        Tovar tovar = null;
        int tovarIndex = -1;
        int count = 0;
        int rewardIndex = 0;
        // Starts right after the command being shown, so rewards are expected to follow it
        // directly.
        for (int cmdIndex = Events.ShowText_EXE + 1; cmdIndex < Events.ShowText_Event.SCR.Count; cmdIndex++)
        {
            if (Events.ShowText_Event.SCR[cmdIndex].type == CommandTypes.ChangeItemAmount || Events.ShowText_Event.SCR[cmdIndex].type == CommandTypes.ChangeItemAmountForWarehouse)
            {
                if (rewardIndex == loca)
                {
                    // A negative item parameter ends the search with no item, except -201 and
                    // -202. Those continue, and they resolve to an item only when the reward
                    // window supplies its chosen items.
                    if (Events.ShowText_Event.SCR[cmdIndex].param_int[0] < 0 && Events.ShowText_Event.SCR[cmdIndex].param_int[0] != -201 && Events.ShowText_Event.SCR[cmdIndex].param_int[0] != -202)
                    {
                        break;
                    }
                    // While the reward UI is active, the item and count come from
                    // M_Event_ResultWin's chosen arrays at the same index rather than from the
                    // script parameters.
                    if (NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf)
                    {
                        tovarIndex = M_Event_ResultWin.ChooseTov[loca]._SysIndex;
                        count = M_Event_ResultWin.ChooseCOUNT[loca];
                        break;
                    }
                    tovarIndex = Events.ShowText_Event.SCR[cmdIndex].param_int[0];
                    count = Events.ShowText_Event.SCR[cmdIndex].param_int[1];
                    break;
                }
                else
                {
                    // A reward command before the wanted one: advance the reward counter and keep
                    // scanning.
                    rewardIndex++;
                }
            }
            else
            {
                // Any other command type ends the run, so rewards must be contiguous after the
                // ShowText step.
                break;
            }
        }

        // tovarIndex stays -1 when nothing matched, leaving tovar null and making the later
        // branches do nothing except trophy selection.
        if (tovarIndex >= 0)
        {
            tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[tovarIndex];
        }

        // Two-click flow: the first click on a trophy records it as selected, and clicking the
        // selected one again opens the item view.
        if (M_Event_ResultWin.RequireChoose)
        {
            if (M_Event_ResultWin.singletone.SelectedTrophy == loca)
            {
                if (tovar != null)
                {
                    // Opens ConfigPanel's shared equipment view for this item, with the reward
                    // count as the final argument.
                    ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, count);
                }
            }
            else
            {
                M_Event_ResultWin.singletone.SelectedTrophy = loca;
            }
        }
        else
        {
            if (tovar != null)
            {
                ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, count);
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame so the layout has grown to fit the new text; a normalized
    /// position of 0 then scrolls to the bottom, where the latest note is.
    /// </summary>
    private IEnumerator SetScrollToBottom()
    {
        yield return new WaitForEndOfFrame();
        taskDescribeScroll.verticalNormalizedPosition = 0f;
    }
    
    /// <summary>
    /// Shows the journal notes of task slot local (0..9) or clears the description for -1. Notes
    /// come from MakeNoteInJournal commands the event has already passed (index below EXE).
    /// Task_refresh lists only events whose last such journal command is MakeNoteInJournal, so a
    /// listed task has at least one note.
    /// </summary>
    public void Task_List_Click(int local)
    {
        this.linkToQuestText.text = H_Localization.GetTextLang("go_to", "");
        currentTaskIndex = local;
        // -1 is also used by Task_refresh to clear the selection after rebuilding the rows.
        if (local == -1) // сброс описания
        {
            Task_describe.SetActive(false);
            SelectorLINE_task.gameObject.SetActive(false);
        }
        else
        {
            List<string> notes = new List<string>();
            for (int i = 0; i < OnThisPage[local].EXE.Get(); i++)
            {
                if (OnThisPage[local].SCR[i].type == CommandTypes.MakeNoteInJournal)
                {
                    notes.Add(OnThisPage[local].SCR[i].param_str[0]);
                }
            }

            string collected = "";

            // Older notes are greyed and the newest sits below a separator. Example: notes A, B, C
            // give a grey "A\n\nB", then "\n --- \n", then C followed by a blank line.
            if (notes.Count > 1)
            {
                collected = "<color=#909090FF>";
                for (int i = 0; i < notes.Count - 1; i++)
                {
                    if (i != 0)
                    {
                        collected += "\n\n";
                    }
                    // A '#' in localized note text stands for a line break.
                    collected += H_Localization.GetTextLang(notes[i], "").Replace('#', '\n');
                }
                collected += "</color>";
                collected += "\n --- \n";
                collected = collected + H_Localization.GetTextLang(notes[notes.Count - 1], "").Replace('#', '\n') + "\n\n";
            }
            else
            {
                collected = H_Localization.GetTextLang(notes[0], "").Replace('#', '\n');
            }

            Task_ev_desc.text = collected;
            // Started after the text is set so the scroll happens once the new content has been
            // laid out.
            StartCoroutine(SetScrollToBottom());
            
            // Opening a task clears its "new" flag and hides the row's marker (child 1). Events
            // then re-evaluates whether any unread journal message remains.
            if (OnThisPage[local].NewQwestInJournal)
            {
                OnThisPage[local].NewQwestInJournal = false;
                Task_List[local].transform.GetChild(1).gameObject.SetActive(false);
                Events.Singletone.CheckNewJournalMessage();
            }
            Task_describe.SetActive(true);
            Task_describe.SetActive(true);
            
            // Adds a remaining-days line only while the counter is positive.
            if (OnThisPage[local].DaysTo_Block.Get() > 0)
            {
                Task_ev_desc.text += "\n" + H_Localization.GetTextLang("days_remain", "") + ": " + OnThisPage[local].DaysTo_Block.Get().ToString();
            }
            SelectorLINE_task.gameObject.SetActive(true);
            // Aligns the selection bar with the clicked row, 8 units below its local y.
            SelectorLINE_task.localPosition = new Vector3(27, Task_List[local].GetComponent<RectTransform>().localPosition.y - 8, 0);
        }
    }
    /// <summary>
    /// Hides the journal and turns the map camera back on. The tab marker is nudged by a fixed
    /// offset here, and each refresh later places it back on a tab button.
    /// </summary>
    public void Close_Journal()
    {
        NEW_UI_aditional.singletne.UI_Journal.SetActive(false);
        FightBarPickupHiderUI.Show();
        H_camera.CurCamera.GetComponent<Camera>().enabled = true;
        SelectorDownMenu.transform.position += new Vector3(0.1f, 0.2f, 0.2f);
    }
    /// <summary>
    /// Rebuilds the task list for Task_Page. A task is listed when HAVE_QWEST is set, ENABLE is 1,
    /// and the last journal command it has passed is a MakeNoteInJournal rather than a
    /// RemoveAnyNoteFromJournal. Entries are counted with j, and the one with number j lands in
    /// slot j - Task_Page * 10 when that is 0..9.
    /// </summary>
    public void Task_refresh()
    {
        // Quest state is updated first so the ENABLE and EXE values read below are current.
        NewGlobalMap.ProcessQuests(true);
        SelectorDownMenu.transform.position = Btn_Task.transform.position;
        SelectorLINE_task.gameObject.SetActive(false);

        // Switching in from another tab starts at page 0; paging within the tab keeps Task_Page.
        if (Task.activeSelf == false)
        {
            Task_Page = 0;
            Task.SetActive(true);
            Legend.SetActive(false);
            Goods.SetActive(false);
            Status.SetActive(false);
            Statistic.SetActive(false);
            Task_describe.SetActive(false);
        }
        for (int i = 0; i < Task_List.Length; i++)
        {
            Task_List[i].gameObject.SetActive(false);
        }
        Task_next.gameObject.SetActive(false);
        // Previous and the page label appear on pages after the first; Next is switched on below
        // only if more entries exist.
        Task_pages_out.gameObject.SetActive(Task_Page > 0);
        Task_prev.gameObject.SetActive(Task_Page > 0);

        int j = 0;
        foreach (NewEvent eve in Events.Singletone.NewEventsList)
        {
            if (eve.HAVE_QWEST && eve.ENABLE.Get() == 1)
            {
                bool visual = false;
                CommandTypes adding = CommandTypes.None;
                for (int i = 0; i < eve.EXE.Get(); i++)
                {
                    // Only the type of the last note or removal command passed matters, because
                    // later matches overwrite adding.
                    if (eve.SCR[i].type == CommandTypes.MakeNoteInJournal || eve.SCR[i].type == CommandTypes.RemoveAnyNoteFromJournal)
                    {
                        adding = eve.SCR[i].type;
                        visual = true;
                    }
                }
                // A removal that comes after the last note hides the task from the journal.
                if (visual && adding == CommandTypes.RemoveAnyNoteFromJournal)
                {
                    visual = false;
                }
                if (visual)
                {
                    // Example: on page 1, entries j = 10..19 map to slots 0..9, and the rest are
                    // counted but not drawn.
                    if (j - Task_Page * 10 >= 0 && j - Task_Page * 10 < 10)
                    {
                        int localI = j - Task_Page * 10;
                        Task_List[localI].SetActive(true);
                        Task_List[localI].transform.GetChild(2).gameObject.SetActive(true);
                        Task_List[localI].transform.GetChild(0).gameObject.SetActive(false);
                        // For faction quests the character at index 5 is read as a digit.
                        // "Frac_3..." yields 3; a non-digit leaves numPoint at -1 and no flag is
                        // shown.
                        if (eve.ID.StartsWith("Frac_") || eve.ID.StartsWith("DLCFrac_"))
                        {
                            int tv = 0; int numPoint = -1;
                            if (int.TryParse(eve.ID[5].ToString(), out tv))
                            {
                                numPoint = tv;
                            }
                            // Flags exist for index 0 and 2..8; index 1 is not given a flag here,
                            // and Status_Refresh also skips faction 1.
                            if (numPoint == 0 || (numPoint >= 2 && numPoint <= 8))
                            {
                                Task_List[localI].transform.GetChild(0).GetComponent<Image>().sprite = Status_Flags[numPoint].sprite;
                                Task_List[localI].transform.GetChild(0).gameObject.SetActive(true);
                            }
                        }
                        
                        Task_List[localI].transform.GetChild(1).gameObject.SetActive(eve.NewQwestInJournal);
                        Task_List[localI].GetComponent<Text>().text = H_Localization.GetTextLang(eve.NAME, "");
                        OnThisPage[localI] = eve;
                        
                        // Persistent listeners are muted so setting isOn from saved state does not
                        // fire OnTaskShowOnMapLine and write back into the event.
                        Mute(taskListToggles[localI].onValueChanged);
                        taskListToggles[localI].isOn = eve.ShowOnMap;
                        Unmute(taskListToggles[localI].onValueChanged);
                    }
                    j++;
                    // After counting entry j, a value above Task_Page * 10 + 10 means at least one
                    // entry lies past this page. Example: on page 0 the 11th entry makes j = 11
                    // and shows Next.
                    if(j - Task_Page * 10 > 10) {
                        Task_pages_out.gameObject.SetActive(true);
                        Task_next.gameObject.SetActive(true);
                    }
                }
            }
        }
        // Clears any open description, since the rows and OnThisPage slots may now refer to
        // different events.
        Task_List_Click(-1);
        // Total pages is ceil(j / 10) by integer division: j = 23 gives 32 / 10 = 3, and j = 0
        // gives 9 / 10 = 0.
        Task_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Task_Page + 1).ToString() + "/" + (((j - 1) + 10) / 10).ToString();
    }
    /// <summary>
    /// No bounds check; the Next button and swipe are enabled only when a further page exists.
    /// </summary>
    public void Task_next_ACT()
    {
        Task_Page++;
        Task_refresh();
    }
    public void Task_prev_ACT()
    {
        Task_Page--;
        Task_refresh();
    }

    /// <summary>
    /// Opens legend slot local, which must have been filled by Legend_refresh in OnThisPage. It
    /// shows an optional image loaded from Resources under the event NAME. The text is built from
    /// ShowWindow commands walked backwards from EXE, so the most recent entry comes first.
    /// </summary>
    public void LegendClick(int local)
    {
        Legend_Event = OnThisPage[local];
        Legend_Image.gameObject.SetActive(false);
        Legend_Image_sprite = null;
        texArt = null;
        // Resources.Load returns null when no texture exists under that name, which keeps the
        // image hidden.
        texArt = Resources.Load<Texture2D>(Legend_Event.NAME);
        if(texArt != null)
        {
            // Sprite covers the whole texture with a centred pivot.
            Legend_Image_sprite = Sprite.Create(texArt, new Rect(0, 0, texArt.width, texArt.height), new Vector2(0.5f, 0.5f));
            Legend_Image.sprite = Legend_Image_sprite;
            Legend_Image.gameObject.SetActive(true);
        }
        SelectorLINE_legend.gameObject.SetActive(true);
        SelectorLINE_legend.localPosition = new Vector3(0, Legend_List[local].GetComponent<RectTransform>().localPosition.y - 8, 0);
        Legend_Text = "";
        for (int i = Legend_Event.EXE.Get(); i >= 0; i--)
        {
            // The walk starts at EXE itself, which can be the last command of a finished legend,
            // so the index is checked against SCR.Count.
            if(i < OnThisPage[local].SCR.Count && OnThisPage[local].SCR[i].type == CommandTypes.ShowWindow) {
                // A non-zero save value encodes a date as year * 10000 + month * 100 + day.
                // Example: 17230415 gives year 1723, month 4, day 15. A zero month becomes 1 and a
                // zero day becomes 30.
                int bigParam = OnThisPage[local].SCR[i].param_journ_save.Get();
                if (bigParam != 0)
                {
                    int year = bigParam / 10000;
                    int month = ((bigParam - year * 10000)/100);
                    if (month == 0) { month = 1; }
                    int day = ((bigParam - year * 10000) % 100);
                    if (day == 0) { day = 30; }
                    // The month name is looked up by the localization key "month" plus its number,
                    // and '#' in the entry text becomes a line break.
                    Legend_Text = Legend_Text + day.ToString() + " " + H_Localization.GetTextLang("month" + month.ToString(), "") + " " + year.ToString() + ":\n" + H_Localization.GetTextLang(Legend_Event.SCR[i].param_str[0], "").Replace('#', '\n') + "\n\n";
                }
            }
        }
        Legend_Describe.text = Legend_Text;
        // Text in curly braces is turned into red rich-text spans, the same markup ShowDescribe
        // uses.
        string replaced = Legend_Describe.text.Replace("{", "<color=#c90000>");
        replaced = replaced.Replace("}", "</color>");
        Legend_Describe.text = replaced;
        // Resets the scroll view and text offset to fixed values before the new text is shown,
        // matching Legend_refresh.
        Legend_Describe.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = -6;
        Legend_Describe.GetComponent<RectTransform>().anchoredPosition = new Vector2(Legend_Describe.GetComponent<RectTransform>().anchoredPosition.x, -1000);
    }
    /// <summary>
    /// Rebuilds the legend list for Legend_Page in slots of ten, writing the shown events into the
    /// shared OnThisPage. It then opens the first slot when it is filled. Switching in from another
    /// tab resets the page to 0.
    /// </summary>
    public void Legend_refresh()
    {
        SelectorDownMenu.transform.position = Btn_Lege.transform.position;
        SelectorLINE_legend.gameObject.SetActive(false);

        Legend_Describe.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = -6;
        Legend_Describe.GetComponent<RectTransform>().anchoredPosition = new Vector2(Legend_Describe.GetComponent<RectTransform>().anchoredPosition.x, -1000);

        if (Legend.activeSelf == false)
        {
            Legend_Page = 0;
            Task.SetActive(false);
            Legend.SetActive(true);
            Goods.SetActive(false);
            Status.SetActive(false);
            Statistic.SetActive(false);
        }

        Legend_next.gameObject.SetActive(false);
        Legend_pages_out.gameObject.SetActive(Legend_Page > 0);
        Legend_prev.gameObject.SetActive(Legend_Page > 0);
        Legend_Image.gameObject.SetActive(false);
        for (int i = 0; i < Legend_List.Length; i++)
        {
            Legend_List[i].gameObject.SetActive(false);
        }
        int j = 0;
        foreach (NewEvent eve in Events.Singletone.NewEventsList)
        {
            // A legend is listed when it is disabled and EXE sits on its last command (finished),
            // or when it is enabled and has passed a ShowWindow whose journal save value is not
            // -1. Example: a disabled legend with 5 commands and EXE 4 counts as finished.
            if (eve.IS_LEGEND)
            {
                bool enabled = (eve.ENABLE.Get() != 0);
                bool visual = eve.ENABLE.Get() == 0 && eve.EXE.Get() == eve.SCR.Count - 1;
                if (enabled)
                {
                    for (int i = 0; i < eve.EXE.Get(); i++)
                    {
                        if (eve.SCR[i].type == CommandTypes.ShowWindow  && (int)eve.SCR[i].param_journ_save != -1)
                        {
                            visual = true;
                            break;
                        }
                    }
                }
                if (visual)
                {
                    if (j - Legend_Page * 10 >= 0 && j - Legend_Page * 10 < 10)
                    {
                        Legend_List[j - Legend_Page * 10].SetActive(true);
                        Legend_List[j - Legend_Page * 10].GetComponent<Text>().text = H_Localization.GetTextLang(eve.NAME, "");
                        OnThisPage[j - Legend_Page * 10] = eve;
                    }
                    j++;
                    // Same look-ahead as the task list: Next appears once an entry beyond this
                    // page's ten has been counted.
                    if (j - Legend_Page * 10 > 10)
                    {
                        Legend_next.gameObject.SetActive(true);
                        Legend_pages_out.gameObject.SetActive(true);
                    }
                }
            }
        }
        // Page total is ceil(j / 10), computed as in Task_refresh.
        Legend_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Legend_Page + 1).ToString() + "/" + (((j - 1) + 10) / 10).ToString();
        // Selects the first row automatically so the description area is not left empty.
        if (Legend_List[0].activeSelf){
            LegendClick(0);
        }
    }
    public void Legend_next_act()
    {
        Legend_Page++;
        Legend_refresh();
    }
    public void Legend_prev_act()
    {
        Legend_Page--;
        Legend_refresh();
    }


    /// <summary>
    /// The paging, category and swipe handlers all come through here, and this uses the PC layout
    /// routine.
    /// </summary>
    public void Goods_refresh()
    {
        Goods_refresh_pc();
    }

    /// <summary>
    /// Variant layout that rebuilds the catalog of goods sold in visited towns on every call, then
    /// lists catalog entries for category 2 and owned items for categories 0 and 1. For category 1
    /// it also stores each owned item's location in town_indexes and TownList.
    /// </summary>
    public void Goods_refresh_mob()
    {
        SelectorDownMenu.transform.position = Btn_Immu.transform.position;

        Goods_next.gameObject.SetActive(false);
        Goods_prev.gameObject.SetActive(Goods_Page > 0);
        Goods_pages_out.gameObject.SetActive(Goods_Page > 0);
        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(true);
        Status.SetActive(false);
        Statistic.SetActive(false);
        Task_describe.SetActive(false);
        for (int i = 0; i < Goods_Tovars.Length; i++)
        {
            Goods_Tovars[i].gameObject.SetActive(false);
        }
        
        SelectorLINE_goods.gameObject.SetActive(true);
        SelectorLINE_goods.localPosition = new Vector3(0, Goods_List[Goods_ShowType].GetComponent<RectTransform>().localPosition.y - 8, 0);
        int j = 0;
        for (int i = 0; i < FullListTownList.Length; i++)
            FullListTownList[i] = "";
        foreach (NewEvent eve in Events.Singletone.NewEventsList)
        {
            // An event counts as a visited place when its SaveIndex lies in 500..6000 and the
            // profile holds a positive count of TowarListLoad.I_was_Here under that index. Its
            // first command's param_tovar lists what it sells.
            if (eve.SaveIndex >= 500 && eve.SaveIndex <= 6000 && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, eve.SaveIndex) > 0)
            {
                for (int i = 0; i < eve.SCR[0].param_tovar.Count; i++)
                {
                    // Crew goods (boarding, cannon and sail teams) are left out of the catalog.
                    if (eve.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Abordage &&
                        eve.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Canon &&
                        eve.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Parus)
                    {
                        int local = -1;
                        // Linear search by _ID; local stays -1 when the item is not yet in
                        // FullList.
                        for (int h = 0; h < FullList.Length; h++)
                        {
                            if (FullList[h]._ID == eve.SCR[0].param_tovar[i]._ID)
                            {
                                local = h;
                                break;
                            }
                            else
                            {
                                local = -1;
                            }
                        }
                        if (local >= 0)
                        {
                            FullListTownList[local] += H_Localization.GetTextLang(eve.NAME, "") + "\n";
                        }
                        else
                        {
                            // Appends a new catalog item and starts its town text with the
                            // "YouCanBuyHere" header and the first town's name.
                            int long_is_the_end = FullList.Length;
                            Array.Resize(ref FullList, long_is_the_end + 1);
                            Array.Resize(ref FullListTownList, long_is_the_end + 1);
                            FullList[long_is_the_end] = eve.SCR[0].param_tovar[i];
                            FullListTownList[long_is_the_end] = H_Localization.GetTextLang("YouCanBuyHere", "") + "\n";
                            FullListTownList[long_is_the_end] += H_Localization.GetTextLang(eve.NAME, "") + ",";
                        }

                    }
                }
            }
        }
        if (Goods_ShowType == 2)
        {
            for (int i = 0; i < FullList.Length; i++)
            {
                if (i - Goods_Page * 9 >= 0 && i - Goods_Page * 9 < 9)
                {
                    TovarList[j - Goods_Page * 9] = FullList[i]._SysIndex;
                    Goods_Tovars[j - Goods_Page * 9].gameObject.SetActive(true);
                    ConfigPanel.SetIconTovar(FullList[i], Goods_Tovars[j - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                    Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(FullList[i]._ID, "");
                    if (Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Length > 16)
                    {
                        Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Remove(16) + "...";
                    }
                }
                j++;
                if (j - Goods_Page * 9 > 9)
                {
                    Goods_next.gameObject.SetActive(true);
                    Goods_pages_out.gameObject.SetActive(true);
                }
            }
        }
        for (int i = 0; i < profile.itemProduct.Length; i++)
        {
            if (profile.itemCount[i].Get() > 0)
            {
                if (profile.itemProduct[i].Get() >= 0)
                {
                    if ((Goods_ShowType == 0 && profile.itemWhere[i].Get() == 0) || (Goods_ShowType == 1 && profile.itemWhere[i].Get() > 0))
                    {
                        Tovar TT = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i].Get()];
                        // Only items flagged IsTownAll with a valid icon are shown in this
                        // variant.
                        if (TT.IsTownAll && TT._IconID >= 0)
                        {
                            if (j - Goods_Page * 9 >= 0 && j - Goods_Page * 9 < 9)
                            {
                                // Finds the catalog position of this owned item by _ID to record
                                // its town index; items missing from FullList leave TownList
                                // unchanged for this slot.
                                for (int q = 0; q < FullList.Length; q++)
                                {
                                    if (TT._ID == FullList[q]._ID)
                                    {
                                        if (Goods_ShowType == 1 && profile.itemWhere[i].Get() > 0)
                                            town_indexes[q] = profile.itemWhere[i].Get();
                                        TownList[j - Goods_Page * 9] = town_indexes[q];
                                        break;
                                    }
                                }
                                TovarList[j - Goods_Page * 9] = i;
                                Goods_Tovars[j - Goods_Page * 9].gameObject.SetActive(true);
                                ConfigPanel.SetIconTovar(TT, Goods_Tovars[j - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                                Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = profile.itemCount[i].Get().ToString();
                            }
                            j++;
                            if (j - Goods_Page * 9 > 9)
                            {
                                Goods_next.gameObject.SetActive(true);
                                Goods_pages_out.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        Goods_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Goods_Page + 1).ToString() + "/" + (((j - 1) + 9) / 9).ToString();
    }
    
    /// <summary>
    /// Fills the goods panel for Goods_ShowType. Category 2 rebuilds the per-item town lists and
    /// pages through FullList. Categories 0 and 1 page through the profile's owned items whose
    /// itemWhere is zero or positive respectively, skipping cosmetic, crew, officer, ship and
    /// similar types. Nine slots per page.
    /// </summary>
    public void Goods_refresh_pc()
    {
        SelectorDownMenu.transform.position = Btn_Immu.transform.position;

        Goods_next.gameObject.SetActive(false);
        Goods_prev.gameObject.SetActive(Goods_Page > 0);
        Goods_pages_out.gameObject.SetActive(Goods_Page > 0);
        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(true);
        Status.SetActive(false);
        Statistic.SetActive(false);
        Task_describe.SetActive(false);
        for (int i = 0; i < Goods_Tovars.Length; i++)
        {
            Goods_Tovars[i].gameObject.SetActive(false);
        }

        SelectorLINE_goods.gameObject.SetActive(true);
        SelectorLINE_goods.localPosition = new Vector3(0, Goods_List[Goods_ShowType].GetComponent<RectTransform>().localPosition.y - 8, 0);
        int j = 0;
        if (Goods_ShowType == 2)
        {
            // Town texts are cleared but FullList is kept, so catalog order stays that of first
            // discovery while the town names are rebuilt.
            for (int i = 0; i < FullListTownList.Length; i++)
                FullListTownList[i] = "";
            foreach (NewEvent eve in Events.Singletone.NewEventsList)
            {
                if (eve.SaveIndex >= 500 && eve.SaveIndex <= 6000 && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, eve.SaveIndex) > 0)
                {
                    for (int i = 0; i < eve.SCR[0].param_tovar.Count; i++)
                    {
                        if (eve.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Abordage &&
                            eve.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Canon &&
                            eve.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Parus)
                        {
                            
                            int local = -1;
                            for (int h = 0; h < FullList.Length; h++)
                            {
                                if (FullList[h]._ID == eve.SCR[0].param_tovar[i]._ID)
                                {
                                    local = h;
                                    break;
                                }
                                else
                                {
                                    local = -1;
                                }
                            }
                            if (local >= 0)
                            {
                                // Writes the header when the text is empty after the clear above,
                                // or null for a freshly resized slot; any text under 5 characters
                                // counts as empty.
                                if (FullListTownList[local] == null || FullListTownList[local].Length < 5)
                                {
                                    FullListTownList[local] = H_Localization.GetTextLang("YouCanBuyHere", "") + "\n";
                                }
                                // Town names are joined with ", ", and Goods_Show_Descr strips the
                                // trailing separator.
                                FullListTownList[local] += H_Localization.GetTextLang(eve.NAME, "") + ", ";
                            }
                            else
                            {
                                int long_is_the_end = FullList.Length;
                                Array.Resize(ref FullList, long_is_the_end + 1);
                                Array.Resize(ref FullListTownList, long_is_the_end + 1);
                                FullList[long_is_the_end] = eve.SCR[0].param_tovar[i];
                                if (FullListTownList[long_is_the_end] == null || FullListTownList[long_is_the_end].Length < 5)
                                {
                                    FullListTownList[long_is_the_end] = H_Localization.GetTextLang("YouCanBuyHere", "") + "\n";
                                }
                                FullListTownList[long_is_the_end] += H_Localization.GetTextLang(eve.NAME, "") + ", ";
                            }

                        }
                    }
                }
            }
            // Here j advances with i, so both slot expressions agree. Example: on page 2, catalog
            // entries 18..26 fill slots 0..8.
            for (int i = 0; i < FullList.Length; i++) //цикл по всей книге
            {
                if (i - Goods_Page * 9 >= 0 && i - Goods_Page * 9 < 9)
                {
                    // In catalog mode the slot stores the item's _SysIndex.
                    TovarList[j - Goods_Page * 9] = FullList[i]._SysIndex;
                    Goods_Tovars[j - Goods_Page * 9].gameObject.SetActive(true);
                    ConfigPanel.SetIconTovar(FullList[i], Goods_Tovars[j - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                    Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(FullList[i]._ID, "");
                    // Names longer than 16 characters are cut to 16 plus "...". Example: a
                    // 20-character name shows its first 16 characters and the dots.
                    if (Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Length > 16)
                    {
                        Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text.Remove(16) + "...";
                    }
                }
                j++;
                if (j - Goods_Page * 9 > 9)
                {
                    Goods_next.gameObject.SetActive(true);
                    Goods_pages_out.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Walks the profile's parallel arrays itemProduct, itemCount and itemWhere; empty
            // counts and negative product indexes are skipped.
            for (int i = 0; i < profile.itemProduct.Length; i++)
            {
                if (profile.itemCount[i].Get() > 0)
                {
                    if (profile.itemProduct[i].Get() >= 0)
                    {
                        if ((Goods_ShowType == 0 && profile.itemWhere[i].Get() == 0) || (Goods_ShowType == 1 && profile.itemWhere[i].Get() > 0))
                        {
                            Tovar TT = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i].Get()];
                            // The long type test guards the icon check under it, so filtered types
                            // never reach the slot code.
                            if (TT._Type != AWE_global.SlotType.Case_color &&
                                    TT._Type != AWE_global.SlotType.decor_aura &&
                                    TT._Type != AWE_global.SlotType.decor_bort &&
                                    TT._Type != AWE_global.SlotType.decor_nose &&
                                    TT._Type != AWE_global.SlotType.decor_patch &&
                                    TT._Type != AWE_global.SlotType.decor_water &&
                                    TT._Type != AWE_global.SlotType.XP_poin &&
                                    TT._Type != AWE_global.SlotType.SHIP &&
                                    TT._Type != AWE_global.SlotType.Team_Abordage &&
                                    TT._Type != AWE_global.SlotType.Team_Canon &&
                                    TT._Type != AWE_global.SlotType.Team_Parus &&
                                    TT._Type != AWE_global.SlotType.Team_wunded &&
                                    TT._Type != AWE_global.SlotType.Officer_Abordage &&
                                    TT._Type != AWE_global.SlotType.Officer_Canon &&
                                    TT._Type != AWE_global.SlotType.Officer_Parus &&
                                    TT._Type != AWE_global.SlotType.Herb &&
                                    TT._Type != AWE_global.SlotType.Flag &&
                                    TT._Type != AWE_global.SlotType.Fraction)
                            if (TT._IconID >= 0)
                            {
                                if (j - Goods_Page * 9 >= 0 && j - Goods_Page * 9 < 9)
                                {
                                    // In owned modes the slot stores the profile array index, not
                                    // the catalog index.
                                    TovarList[j - Goods_Page * 9] = i;
                                    Goods_Tovars[j - Goods_Page * 9].gameObject.SetActive(true);
                                    ConfigPanel.SetIconTovar(TT, Goods_Tovars[j - Goods_Page * 9].transform.GetChild(1).GetComponent<Image>());
                                    // Owned slots show the quantity instead of a name.
                                    Goods_Tovars[j - Goods_Page * 9].transform.GetChild(0).GetComponent<Text>().text = profile.itemCount[i].Get().ToString();
                                }
                                j++;
                                if (j - Goods_Page * 9 > 9)
                                {
                                    Goods_next.gameObject.SetActive(true);
                                    Goods_pages_out.gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Page total is ceil(j / 9): 10 entries give 18 / 9 = 2 pages.
        Goods_pages_out.text = H_Localization.GetTextLang("page", "") + " " + (Goods_Page + 1).ToString() + "/" + (((j - 1) + 9) / 9).ToString();
    }
    
    /// <summary>
    /// Registered as the mobile back action by Goods_Show_Descr: closes the equipment dialog and
    /// refreshes slot icons.
    /// </summary>
    private void Push_Goods_Show_Descr()
    {
        ConfigPanel.Singleton.HideEquipmentDialog();
        ConfigPanel.Singleton.RefreshAllSlotsIcons();
    }

    public void Pop_Goods_Show_Descr()
    {
    }

    /// <summary>
    /// Opens details for goods slot localTT (0..8) using the data the last Goods_refresh_pc stored
    /// for that slot. Catalog mode reads FullList at Goods_Page * 9 + localTT and replaces the
    /// description with the item's town list. Owned modes resolve the slot through TovarList to a
    /// profile entry and pass its quantity.
    /// </summary>
    public void Goods_Show_Descr(int localTT)
    {
        ConfigPanel.Singleton.PushBackActionMobile(Push_Goods_Show_Descr);
        
        if (Goods_ShowType == 2) // новая книга
        {
            Tovar TTT = FullList[Goods_Page * 9 + localTT];
            selectedTovar = TTT;
            Log.OutDebug("Journal.cs selected tovar " + TTT._SysIndex);
            
            // The catalog branch passes 0 in the position where the owned branch passes the item
            // count.
            var slot = 0;
            ConfigPanel.TowIndex = TovarList[localTT];
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, TTT, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, TTT._Type, false, false, false, slot, showFindOnMap: false);
            // The parameter and title lines are blanked so only the "where to buy" text remains.
            ConfigPanel.Singleton.DescribeParam_1.text = "";
            ConfigPanel.Singleton.DescribeParam_title.text = "";
            ConfigPanel.Singleton.Describe.text = FullListTownList[Goods_Page * 9 + localTT];
            // Drops the ", " left after the last town name.
            if (ConfigPanel.Singleton.Describe.text.EndsWith(", "))
                ConfigPanel.Singleton.Describe.text = ConfigPanel.Singleton.Describe.text.Remove(ConfigPanel.Singleton.Describe.text.Length - 2);
        }
        else
        {
            Tovar TTT = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[TovarList[localTT]].Get()];
            selectedTovar = TTT;
            Log.OutDebug("Journal.cs selected tovar " + TTT._SysIndex);
            // Quantity from the same profile entry, passed as the last positional argument of the
            // equipment view.
            int slot = profile.itemCount[TovarList[localTT]].Get();
            ConfigPanel.TowIndex = TovarList[localTT];
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, TTT, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, TTT._Type, false, false, false, slot, showFindOnMap: false);
        }
    }

    /// <summary>
    /// Next and previous paging do not check bounds; button visibility and Update's swipe check
    /// limit when they can run.
    /// </summary>
    public void Goods_next_act()
    {
        Goods_Page++;
        Goods_refresh();
    }
    public void Goods_prev_act()
    {
        Goods_Page--;
        Goods_refresh();
    }
    /// <summary>
    /// A category change starts from page 0 so an old page index cannot point past the new list.
    /// </summary>
    public void Goods_category(int choose)
    {
        Goods_ShowType = choose;
        Goods_Page = 0;
        Goods_refresh();
    }
    /// <summary>
    /// Lists factions by reputation, highest first, skipping faction 1. Row i receives the i-th
    /// best faction, and that faction's flag is moved beside the row. The bar fill and name colour
    /// follow bands at -750, -250, 0 and 500, and the rank text follows eight bands 250 apart.
    /// Example: -300 gives Col_ENEM and "frac_rate3".
    /// </summary>
    public void Status_Refresh()
    {
        SelectorDownMenu.transform.position = Btn_Frac.transform.position;
        int max = -100000;
        int max_r = -1;

        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(false);
        Status.SetActive(true);
        Statistic.SetActive(false);
        Task_describe.SetActive(false);

        // Marks factions already placed; faction 1 is left out of both loops, so row 1 is not
        // filled here.
        bool[] used = new bool[SavesManager.Fractions.count];
        for (int i = 0; i < SavesManager.Fractions.count; i++)
        {
            if (i != 1)
            {
                used[i] = false;
            }
        }

        for (int i = 0; i < SavesManager.Fractions.count; i++)
        {
            if (i != 1)
            {
                max = -800000;
                max_r = -1;
                // Selection pass: the comparison uses >=, so among equal reputations the later
                // index is taken first. Example: factions 0 and 2 both at 100 put faction 2 first.
                for (int j = 0; j < SavesManager.Fractions.count; j++)
                {
                    if (j != 1 && SavesManager.Fractions.fractionToPlayer[j].Get() >= max && !used[j])
                    {
                        max = SavesManager.Fractions.fractionToPlayer[j].Get();
                        max_r = j;
                    }
                }
                used[max_r] = true;
                if (max_r == -1)
                {
                    max_r = i;

                }
                int read = SavesManager.Fractions.fractionToPlayer[max_r].Get();
                // Positive values get an explicit plus sign; zero and negatives print as they are.
                if (SavesManager.Fractions.fractionToPlayer[max_r].Get() > 0)
                {
                    Status_StatePoints[i].text = "+" + read.ToString();
                }
                else
                {
                    Status_StatePoints[i].text = read.ToString();
                }
                // The slider shows the raw reputation, so its configured range decides how much of
                // the bar fills.
                Status_Progress[i].value = read;
                // The flag is placed at the row's score label with a fixed x and small downward y
                // offsets.
                Vector3 posT = Status_StatePoints[i].transform.localPosition;
                posT.x = -118.3f;
                posT.y -= 2E-03f;
                Status_Flags[max_r].transform.localPosition = posT + new Vector3(0f, -21E-03f, 0f);
                if (read < -750)
                {
                    // Adding Color.black * 2 raises only alpha by 2, and scaling by 0.334 leaves
                    // the RGB at about a third. Example: alpha 1 becomes 3 * 0.334 = 1.002, so the
                    // name is a darker, opaque shade of the band colour.
                    Status_StateName[i].color = (Col_WARS + Color.black * 2) * 33.4E-02f;
                }
                else if (read < -250)
                {
                    Status_StateName[i].color = (Col_ENEM + Color.black * 2) * 33.4E-02f;
                }
                else if (read < 0)
                {
                    Status_StateName[i].color = (Col_NEUT + Color.black * 2) * 33.4E-02f;
                }
                else if (read < 500)
                {
                    Status_StateName[i].color = (Col_FRND + Color.black * 2) * 33.4E-02f;
                }
                else
                {
                    Status_StateName[i].color = (Col_ALAY + Color.black * 2) * 33.4E-02f;
                }

                Color colorT = Color.white;
                if (read < -750)
                {
                    colorT = Col_WARS;
                }
                else if (read < -250)
                {
                    colorT = Col_ENEM;
                }
                else if (read < 0)
                {
                    colorT = Col_NEUT;
                }
                else if (read < 500)
                {
                    colorT = Col_FRND;
                }
                else
                {
                    colorT = Col_ALAY;
                }
                // Tints the slider fill image, found as the first child of the slider's second
                // child.
                Status_Progress[i].transform.GetChild(1).GetChild(0).GetComponent<Image>().color = colorT;

                SaveDataFractions FF = SavesManager.Fractions;
                // Eight rank texts: below -750 is rate1, then each 250 step up to 750 and above,
                // which is rate8.
                if (FF.fractionToPlayer[max_r].Get() < -750)
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate1", "");
                }
                else if (FF.fractionToPlayer[max_r].Get() < -500)
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate2", "");
                }
                else if (FF.fractionToPlayer[max_r].Get() < -250)
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate3", "");
                }
                else if (FF.fractionToPlayer[max_r].Get() < 0)
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate4", "");
                }
                else if (FF.fractionToPlayer[max_r].Get() < 250)
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate5", "");
                }
                else if (FF.fractionToPlayer[max_r].Get() < 500)
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate6", "");
                }
                else if (FF.fractionToPlayer[max_r].Get() < 750)
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate7", "");
                }
                else
                {
                    Status_StateName[i].text = H_Localization.GetTextLang("frac_rate8", "");
                }
            }
        }
    }

    /// <summary>
    /// Shows the saved statistics in the fixed order of Statistic_Text (15 entries). It needs stats
    /// to be loaded, and it does not hide Task_describe as the other tabs do.
    /// </summary>
    public void Statistic_Refresh()
    {
        SelectorDownMenu.transform.position = Btn_Stat.transform.position;

        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(false);
        Status.SetActive(false);
        Statistic.SetActive(true);

        Statistic_Text[0].text = stats.distancePassed.Get().ToString();
        // Area discovered is rounded to a whole percent.
        Statistic_Text[1].text = Mathf.RoundToInt(AreaDiscovered).ToString() + "%";
        Statistic_Text[2].text = stats.questsDone.Get().ToString();
        Statistic_Text[3].text = stats.legendsDone.Get().ToString();
        Statistic_Text[4].text = stats.totalGold.Get().ToString();
        Statistic_Text[5].text = stats.totalTrade.Get().ToString();
        Statistic_Text[6].text = stats.canonballsShoot.Get().ToString();
        Statistic_Text[7].text = stats.CalculateStatMiss().ToString() + "%";
        Statistic_Text[8].text = stats.kills.Get().ToString();
        Statistic_Text[9].text = stats.lose.Get().ToString();
        Statistic_Text[10].text = stats.abordagesTotal.Get().ToString();
        Statistic_Text[11].text = stats.abordagesFailed.Get().ToString();
        Statistic_Text[12].text = stats.timesEscaped.Get().ToString();
        Statistic_Text[13].text = stats.towersDestroyed.Get().ToString();
        Statistic_Text[14].text = stats.monstersKilled.Get().ToString();
    }
    /// <summary>
    /// Subscribing here means profile and stats are filled once SavesManager reports a loaded
    /// profile; the global show-on-map toggle starts hidden.
    /// </summary>
    void Awake()
    {
        SavesManager.Subscribe(OnProfileLoaded);
        Task_show_on_map.gameObject.SetActive(false);
        singletone = this;
    }

    /// <summary>
    /// Reputation help text for icon num: a title line from "Rep_&lt;num&gt;_title", then the body
    /// from "Rep_&lt;num&gt;", with braces turned into red spans.
    /// </summary>
    public void ShowDescribe(int num)
    {
        Reputation_Desc.text = H_Localization.GetTextLang("Rep_" + num.ToString() + "_title", "") + "\n" + H_Localization.GetTextLang("Rep_" + num.ToString(), "");
        string replaced = Reputation_Desc.text.Replace("{", "<color=#c90000>");
        replaced = replaced.Replace("}", "</color>");
        Reputation_Desc.text = replaced;
    }

    /// <summary>
    /// Turns statistic ratios into 0..100 scores. Each score is a count times a weight, divided by
    /// shots or kills, times 100 and rounded; a zero divisor gives 0, and results are capped at
    /// 100. Example: 20 long-range hits over 400 shots gives 20 * 4 / 400 * 100 = 20%. An icon
    /// becomes clickable only at 100.
    /// </summary>
    public void Recalc_Reputation()
    {
        hawk = (int)stats.canonballsShoot != 0 ? Mathf.RoundToInt(((int)stats.HAWK_far_shoot * 4f / (int)stats.canonballsShoot) * 100) : 0;
        hawk = hawk > 100 ? 100 : hawk;

        ram = (int)stats.kills != 0 ? Mathf.RoundToInt(((int)stats.RAM_hits * 3f / (int)stats.kills) * 100) : 0;
        ram = ram > 100 ? 100 : ram;

        spider = (int)stats.canonballsShoot != 0 ? Mathf.RoundToInt(((int)stats.SPIDER_knipp_canonb * 3f / (int)stats.canonballsShoot) * 100) : 0;
        spider = spider > 100 ? 100 : spider;

        // Escapes are weighted 3 and then halved. Example: 5 escapes over 10 kills gives 5 * 3 /
        // 10 * 0.5 * 100 = 75.
        rabbit = (int)stats.kills != 0 ? Mathf.RoundToInt(((int)stats.timesEscaped * 3f / (int)stats.kills * 0.5f) * 100) : 0;
        rabbit = rabbit > 100 ? 100 : rabbit;

        snake = (int)stats.canonballsShoot != 0 ? Mathf.RoundToInt((int)stats.SNAKE_pois_canonb * 3f / (int)stats.canonballsShoot * 100) : 0;
        snake = snake > 100 ? 100 : snake;

        Reputation_Percent[0].text = hawk.ToString() + "%";
        Reputation_Percent[1].text = ram.ToString() + "%";
        Reputation_Percent[2].text = spider.ToString() + "%";
        Reputation_Percent[3].text = rabbit.ToString() + "%";
        Reputation_Percent[4].text = snake.ToString() + "%";

        ReputationICONS[0].interactable = hawk >= 100;
        ReputationICONS[1].interactable = ram >= 100;
        ReputationICONS[2].interactable = spider >= 100;
        ReputationICONS[3].interactable = rabbit >= 100;
        ReputationICONS[4].interactable = snake >= 100;
    }

    /// <summary>
    /// Caches the profile and statistics objects when SavesManager reports a load, replacing any
    /// earlier ones.
    /// </summary>
    private void OnProfileLoaded(object obj)
    {
        profile = SavesManager.Profile;
        stats = SavesManager.Statictics;
    }

    /// <summary>
    /// Activates the global map object when the journal starts.
    /// </summary>
    void Start()
    {
        NewGlobalMap.singletone.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the load callback so SavesManager stops calling into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    /// <summary>
    /// The "go to" link is visible only while a map target is shown. While the journal is open, a
    /// horizontal drag turns one page per press: the x delta must exceed 0.12 either way with the y
    /// delta under 0.05. Only the visible panel whose matching button is active reacts.
    /// </summary>
    void Update()
    {
        linkToQuestText.gameObject.SetActive(NewGlobalMap.MapTargetShowed);
        
        if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
        {
            if (H_input.Down[0])
            {
                // A new press re-arms swiping, so holding a drag cannot turn several pages.
                swiped = false;
            }

            if (H_input.delta[0].x > 0.12f && Mathf.Abs(H_input.delta[0].y) < 0.05f && !swiped)
            {
                if (Task.activeSelf && Task_next.gameObject.activeSelf)
                {
                    Task_next_ACT();
                }
                if (Legend.activeSelf && Legend_next.gameObject.activeSelf)
                {
                    Legend_next_act();
                }
                if (Goods.activeSelf && Goods_next.gameObject.activeSelf)
                {
                    Goods_next_act();
                }

                swiped = true;
            }

            if (H_input.delta[0].x < -0.12f && Mathf.Abs(H_input.delta[0].y) < 0.05f && !swiped)
            {
                if (Task.activeSelf && Task_prev.gameObject.activeSelf)
                {
                    Task_prev_ACT();
                }
                if (Legend.activeSelf && Legend_prev.gameObject.activeSelf)
                {
                    Legend_prev_act();
                }
                if (Goods.activeSelf && Goods_prev.gameObject.activeSelf)
                {
                    Goods_prev_act();
                }

                swiped = true;
            }
        }
    }

    /// <summary>
    /// Called from the global show-on-map toggle: stores the choice on the selected task and
    /// mirrors it to that task's row toggle with listeners muted, so the row handler does not run
    /// again.
    /// </summary>
    public void OnTaskShowOnMapValueChanged(bool isOn)
    {
        if (currentTaskIndex != -1)
        {
            OnThisPage[currentTaskIndex].ShowOnMap = isOn;
            Mute(taskListToggles[currentTaskIndex].onValueChanged);
            taskListToggles[currentTaskIndex].isOn = isOn;
            Unmute(taskListToggles[currentTaskIndex].onValueChanged);
        }
    }

    /// <summary>
    /// Called from a row toggle with its slot: stores the choice on the event in that slot and
    /// mirrors it to the global toggle when that row's description is open. Slots outside 0..9 are
    /// ignored.
    /// </summary>
    public void OnTaskShowOnMapLine(int position)
    {
        if (position >= 0 && position < 10)
        {
            bool isOn = taskListToggles[position].isOn;
            OnThisPage[position].ShowOnMap = isOn;
            if (currentTaskIndex == position)
            {
                Mute(Task_show_on_map.onValueChanged);
                Task_show_on_map.isOn = isOn;
                Unmute(Task_show_on_map.onValueChanged);
            }
        }
    }
    
    /// <summary>
    /// Switches off only persistent (inspector-assigned) listeners; listeners added from code with
    /// AddListener still fire.
    /// </summary>
    public static void Mute(UnityEventBase ev)
    {
        int count = ev.GetPersistentEventCount();
        for (int i = 0; i < count; i++)
        {
            ev.SetPersistentListenerState(i, UnityEventCallState.Off);
        }
    }

    /// <summary>
    /// Re-enables persistent listeners as RuntimeOnly, so any that were set to also run in the
    /// editor are left in RuntimeOnly.
    /// </summary>
    public static void Unmute(UnityEventBase ev)
    {
        int count = ev.GetPersistentEventCount();
        for (int i = 0; i < count; i++)
        {
            ev.SetPersistentListenerState(i, UnityEventCallState.RuntimeOnly);
        }
    }
    
    /// <summary>
    /// Needs a task to be selected, since it indexes OnThisPage with currentTaskIndex. When the map
    /// is not open, it shows the switch-to-map dialog for five seconds and closes the journal
    /// instead. Otherwise it finds the highlight before closing the journal, then stops ship
    /// following and clears the track so the camera can move to the target.
    /// </summary>
    public void ShowQuestOnMap()
    {
        if (!NewGlobalMap.MapShowed) //полезли в журнал не из карты, а экипаж, - будем телепортировать на нее
        {
            GameObject dialog = NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(1).gameObject;
            dialog.SetActive(true);
            StartCoroutine(DisableGameObjectSeconds(dialog, 5));
            Close_Journal();
            return;
        }

        NewEvent currentQuest = OnThisPage[currentTaskIndex];
        // Debug output of the quest ID, current step and that step's command type.
        Log.OutDebug(currentQuest.ID + " step " + currentQuest.EXE + "-" + currentQuest.SCR[currentQuest.EXE].type);
        
        GameObject hightLightComponent = FindHighLightComponent(currentQuest);
        Close_Journal();
        
        NewGlobalMap.FallowShip = false;
        NewGlobalMap.ClearMapTrack();
        ActivateHighlightComponentOnMap(hightLightComponent);
    }

    //после перелетания карты - если таковое было; мы дожны подсветить нужный локейшн для квеста
    public void ActivateHighlightComponentOnMap(GameObject highLightComponent)
    {
        if (highLightComponent != null)
        {
            StartCoroutine(ShowHighLightSeconds(highLightComponent, 5)); //просто добавляем корутину, на ее показ и скриптотам отключатся простоя
            if (H_camera.CurCamera != null)
            {
                float x = H_camera.CurCamera.PaningX = highLightComponent.transform.position.x;
                float z = H_camera.CurCamera.PaningZ = highLightComponent.transform.position.z;
                H_camera.CurCamera.PaningX_targ = x;
                H_camera.CurCamera.PaningZ_targ = z;
                NewGlobalMap.PointToShow = new Vector2(x, z);
            }
        }
        else
        {
            if (justCenterCamera != null)
            {
                if (H_camera.CurCamera != null)
                {
                    float x = H_camera.CurCamera.PaningX = justCenterCamera.transform.position.x;
                    float z = H_camera.CurCamera.PaningZ = justCenterCamera.transform.position.z;
                    H_camera.CurCamera.PaningX_targ = x;
                    H_camera.CurCamera.PaningZ_targ = z;
                    NewGlobalMap.PointToShow = new Vector2(x, z);
                }

                justCenterCamera = null;
            }
        }
        
    }

    /// <summary>
    /// The map object's Map_HL_autohide script is paused while the object is shown for the given
    /// real-time seconds, unaffected by Time.timeScale. It is then hidden and the script resumed.
    /// Objects without that script are not shown at all.
    /// </summary>
    IEnumerator ShowHighLightSeconds(GameObject gameObject, int seconds)
    {
        
        //на гейм обжект мы навесили скрипт, который отключает локейшн через определенное время
        //будем отключать его тут, чтобы активировать корутину...
        Map_HL_autohide hideScript = gameObject.GetComponent<Map_HL_autohide>();
        if (hideScript == null) //если скрипт не обнаружен, то уходим...
            yield break;

        hideScript.SetEnable(false);
        gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(seconds);
        gameObject.SetActive(false);
        hideScript.SetEnable(true);
    }

    /// <summary>
    /// Hides the object after the given real-time seconds; ShowQuestOnMap uses it for the
    /// switch-to-map dialog.
    /// </summary>
    IEnumerator DisableGameObjectSeconds(GameObject gameObject, int seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        gameObject.SetActive(false);
    }

    //тут ищем любой локейшн, чтобы его подсветить при перелете на карту
    GameObject FindHighLightComponent(NewEvent eve)
    {
        //если подсвечен пиратский квест - идем по его следу
        if (eve.ID.Contains("DLC_Town_Quest"))
        {
            Log.OutDebug("Search Pirate Town Quest..." + eve.ID);
            foreach (var ev in Events.Singletone.NewEventsList)
            {
                if (ev.ID != eve.ID && ev.ID.Contains(eve.ID))
                {
                    if (ev.ENABLE == (int)EventEnableness.ON)
                    {
                        Log.OutDebug("Pirate Town Quest Finded: " + ev.ID + " step: " + ev.EXE + " type: " + ev.SCR[ev.EXE].type);
                        if (ValidEventType(ev.SCR[ev.EXE].type))
                        {
                            eve = ev;
                            break; //если нашли энвент для подсвета - прекращаем поиск...!
                        }
                    }
                }
            }
        }
        
        //считаем, что квесты, которые ведут в открытый мир находятся на том конце, где лежат его паратетры (времени прошло достаточно => решили поступить логичнее)
        if (eve.ID == "DLC_Land_INTO")
        {
            return CheckLandDLCLocations();
        }

        //арена максимуса - необходимо чтобы показать в нужном месте и в новую игру
        if (eve.ID == "DLC_Town_Arena")
        {
            return CheckMaximus();
        }

        // Condition commands at the current step are skipped to reach the next command with a map
        // target. Example: EXE 3 is IfHasItem and SCR[4] is Fight, so index 4 goes to
        // CheckVisitArea. Running past the last command returns null.
        int index = eve.EXE.Get();
        //Пропуск тех квестов, которые выполняются прет-факто
        while      (eve.SCR[index].type == CommandTypes.IfHasItem
            || eve.SCR[index].type == CommandTypes.IfFactionReputationInInterval
            || eve.SCR[index].type == CommandTypes.MultiChice)
        {
            index++;
            if (index + 1 > eve.SCR.Count)
                return null;
        }
        
        // Command types without a case give no highlight, and the camera is not moved.
        switch (eve.SCR[index].type)
        {
            case CommandTypes.IfVisitSomeTowns:
                return CheckVisitSomeTowns(eve, index);
            case CommandTypes.IfVisitAnyFractionTown:
                return CheckVisitAnyFractionTown(eve, index);
            case CommandTypes.IfVisitOneTown:
                return CheckVisitOneTown(eve, index);
            case CommandTypes.IfVisitArea:
            case CommandTypes.Fight:
            case CommandTypes.IfVisitLocationInOpenWorld:
            case CommandTypes.MultiPhaseSeaBattle:
            case CommandTypes.PlayerFight:
                return CheckVisitArea(eve, index);
            case CommandTypes.IfVisitAnyTown:
                return CheckVisitAnyTown(eve, index);
            case CommandTypes.IfDestroyedForts:
                return CheckFortDestruction(eve, index);
            case CommandTypes.IfVisitLandLocation:
                return CheckVisitLandLocation(eve, index);
            case CommandTypes.GhostPlayerFight:
                return CheckGhostPlayerFight(eve, index);
        }

        return null;
    }

    /// <summary>
    /// Only the first ghost controller whose event ID matches is examined. Among its ships, the one
    /// closest to the player's virtual ship position is chosen by straight-line distance, comparing
    /// the player's x and z with the ship's mypos x and y. Its PointOnMap MapHighlight is returned.
    /// </summary>
    private GameObject CheckGhostPlayerFight(NewEvent eve, int ex)
    {
        foreach (GhostShipsEventController ship in Events.Singletone.ghostControllers)
        {
            if (ship != null && ship.Eve.ID == eve.ID)
            {
                //dist check
                float distance = 100000000;
                float playerX = NewGlobalMap.singletone.ShipPointVirtual.x;
                float playerY = NewGlobalMap.singletone.ShipPointVirtual.z;
                MapShipGhost theMostCloseShip = null;
                foreach (GameObject ghostShip in ship.Ships)
                {
                    //calc dist
                    PointOnMap po = ghostShip.GetComponent<PointOnMap>();
                    float shipPosX = po.mypos.x;
                    float shipPosY = po.mypos.y;
                    
                    float calcDist = Mathf.Sqrt(Mathf.Pow(playerX - shipPosX, 2) + Mathf.Pow(playerY - shipPosY, 2));
                    
                    //is close
                    if (calcDist < distance)
                    {
                        distance = calcDist;
                        theMostCloseShip = ghostShip.GetComponent<MapShipGhost>();
                    }
                }

                if (theMostCloseShip != null)
                    return theMostCloseShip.GetComponent<PointOnMap>().MapHighlight;
                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the map point for the two quest families it knows, by ID and step. It returns the
    /// point's highlight when the point's current command names the current map in param_int[0];
    /// otherwise it returns the exit towards that map. No point, or no map number, gives null.
    /// </summary>
    private GameObject CheckVisitLandLocation(NewEvent eve, int ex)
    {
        PointOnMap po = null;
        if (eve.ID == "LegPrinc")
        {
            po = FindLegPrincLocations(ex);
        }

        if (eve.ID.Contains("DLCFrac_7"))
        {
            po = FindDLCFrac7Locations(eve, ex);
        }
        
        if (po == null)
            return null;

        int myEx = (int)po.MyEvent.EXE;
        NewEvent mapEvent = po.MyEvent;
        if (mapEvent.SCR[myEx].param_int.Count == 0)
            return null;
        
        if (mapEvent.SCR[myEx].param_int[0] == SavesManager.Profile.map.currentMapNumber)
        {
            return po.MapHighlight;
        }

        return FindMapExitLocation(mapEvent.SCR[myEx].param_int[0]);
    }

    /// <summary>
    /// Maps DLCFrac_7 quest IDs, and for two of them the step index, to the ID of a location event
    /// among the map points. Unlisted steps of the stepped quests return null.
    /// </summary>
    private PointOnMap FindDLCFrac7Locations(NewEvent eve, int ex)
    {
        string ifVisitLocationID = "";
        if (eve.ID == "DLCFrac_7_3")
        {
            switch (ex)
            {
                case 2:
                    ifVisitLocationID = "IslOskolok__DLCFrac_7_3";
                    break;
                case 5:
                    ifVisitLocationID = "IslLost__DLCFrac_7_3";
                    break;
                default:
                    return null;
            }
        }
        else if (eve.ID == "DLCFrac_7_6")
        {
            ifVisitLocationID = "IslLost__DLCFrac_7_6";
        } 
        else if (eve.ID == "DLCFrac_7_7")
        {
            ifVisitLocationID = "IslForgotten__DLCFrac_7_7";
        }
        else if (eve.ID == "DLCFrac_7_9")
        {
            switch (ex)
            {
                case 2:
                    ifVisitLocationID = "IslOskolok__DLCFrac_7_9";
                    break;
                case 5:
                    ifVisitLocationID = "IslForgotten__DLCFrac_7_9";
                    break;
                default:
                    return null;
            }
        }
        
        foreach (var points in NewGlobalMap.singletone.PointsOnMap)
        {
            if (points.MyEvent.ID == ifVisitLocationID)
            {
                return points;
            }
        }

        return null;
    }

    /// <summary>
    /// LegPrinc steps 18 and 24 lead to IslOskolok, 21 to Land_Title_1 and 55 to IslForgotten;
    /// other steps return null. The map point whose event has that ID is returned.
    /// </summary>
    private PointOnMap FindLegPrincLocations(int ex)
    {
        string landTitleID = "";
        switch (ex)
        {
            case 18:
            case 24:
                landTitleID = "IslOskolok";
                break;
            case 21:
                landTitleID = "Land_Title_1";
                break;
            case 55:
                landTitleID = "IslForgotten";
                break;
            default:
                return null;
        }
        
        foreach (var points in NewGlobalMap.singletone.PointsOnMap)
        {
            if (points.MyEvent.ID == landTitleID)
            {
                return points;
            }
        }

        return null;
    }

    /// <summary>
    /// The quest's param_int[0] is matched against param_int[1] of events whose current command is
    /// Fort. If any match lies on the current map, the nearest of those gives its highlight child
    /// (index 8). Otherwise the exit towards the first match's map is returned.
    /// </summary>
    GameObject CheckFortDestruction(NewEvent eve, int ex)
    {
        int searchIndex = eve.SCR[ex].param_int[0];
        List<NewEvent> tempEventList = new List<NewEvent>();

        foreach (NewEvent ev in Events.Singletone.NewEventsList)
        {
            CMD curCMD = ev.SCR[ev.EXE];
            if (curCMD.type == CommandTypes.Fort)
            {
                if (curCMD.param_int[1] == searchIndex)
                {
                    tempEventList.Add(ev);
                }
            }
        }
        
        if (tempEventList.Count == 0)
            return null;

        bool someEventsOnCurrentMap = false;
        
        foreach (NewEvent ev in tempEventList)
        {
            // Each candidate's current command keeps its map number in param_int[0]; one match on
            // the current map is enough.
            someEventsOnCurrentMap = someEventsOnCurrentMap || (ev.SCR[ev.EXE].param_int[0] == SavesManager.Profile.map.currentMapNumber);
        }

        if (someEventsOnCurrentMap)
        {
            tempEventList = ExcludeEventsFromOtherMaps(tempEventList);
            var nearestEvent = FindNearestVisualEvent(tempEventList);
            
            return nearestEvent.SCR[nearestEvent.EXE].visualComponent.transform.GetChild(8).gameObject;
        }

        return FindMapExitLocation(tempEventList[0].SCR[tempEventList[0].EXE].param_int[0]);
    }
    
    /// <summary>
    /// Filter for pirate town sub-events. IfHasItem is accepted because the skip loop in
    /// FindHighLightComponent moves past it to the next command.
    /// </summary>
    private bool ValidEventType(CommandTypes type)
    {
        return type == CommandTypes.IfVisitAnyFractionTown ||
               type == CommandTypes.IfVisitSomeTowns ||
               type == CommandTypes.IfVisitOneTown ||
               type == CommandTypes.Fight ||
               type == CommandTypes.MultiPhaseSeaBattle ||
               type == CommandTypes.IfVisitLocationInOpenWorld ||
               type == CommandTypes.IfVisitLandLocation ||
               type == CommandTypes.IfVisitArea ||
               type == CommandTypes.IfVisitAnyTown ||
               type == CommandTypes.IfHasItem;
    }

    /// <summary>
    /// Same as CheckVisitSomeTowns, but every listed town is a candidate, whatever its visited
    /// flag.
    /// </summary>
    GameObject CheckVisitAnyTown(NewEvent eve, int ex)
    {
        return CheckVisitSomeTowns(eve, ex, checkAny: true);
    }
    /// <summary>
    /// Uses the first linked event of the command. Its current command holds the map number; on the
    /// current map, the visual's ninth child (index 8) is the highlight when it exists. On another
    /// map, the exit towards it is returned.
    /// </summary>
    GameObject CheckVisitOneTown(NewEvent eve, int ex) //зайти в один город (Стамбул, например)
    {
        if (eve.SCR[ex].param_event.Count == 0)
            return null;

        NewEvent mapEventData = eve.SCR[ex].param_event[0];

        int en = mapEventData.EXE.Get();

        if (mapEventData.SCR[en].param_int.Count == 0)
            return null;

        if (mapEventData.SCR[en].param_int[0] == SavesManager.Profile.map.currentMapNumber)
        {
            var comp = mapEventData.SCR[en].visualComponent;
            if (comp != null && comp.transform.childCount > 8)
                return comp.transform.GetChild(8).gameObject;
        }
        else
        {
            return FindMapExitLocation(mapEventData.SCR[en].param_int[0]);
        }
        
        return null;
    }

    /// <summary>
    /// Here the map number is param_int[0] of the quest command itself. On the current map, a
    /// visual with a ninth child returns that child; a visual without one is stored for plain
    /// camera centring and null is returned. On another map, the exit is returned.
    /// </summary>
    GameObject CheckVisitArea(NewEvent eve, int ex)
    {
        var comp = eve.SCR[ex].visualComponent; //не null только когда IfVisitLocationInOpenWorld в any
        
        if (eve.SCR[ex].param_int.Count == 0)
            return null;
        
        if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
        {
            if (comp != null)
            {
                if (comp.transform.childCount > 8)
                {
                    var arrow = comp.transform.GetChild(8);
                    if (arrow != null)
                        return arrow.gameObject;
                }
                else
                {
                    justCenterCamera = comp;
                }
            }
        }
        else
        {
            return FindMapExitLocation(eve.SCR[ex].param_int[0]);
        }

        return null;
    }

    /// <summary>
    /// The loop does not stop at a match, so the last event with the arena battle ID is the one
    /// used; its current command supplies the map number and visual.
    /// </summary>
    GameObject CheckMaximus()
    {
        NewEvent maximusArena = null;
        foreach (var ev in Events.Singletone.NewEventsList)
        {
            if (ev.ID == "DLC_Town_Arena_battle")
            {
                maximusArena = ev;
            }
        }
        
        if (maximusArena != null)
        {
            if (maximusArena.SCR[maximusArena.EXE.Get()].param_int.Count == 0)
                return null;
            
            int mapNumber = maximusArena.SCR[maximusArena.EXE.Get()].param_int[0];

            if (mapNumber == SavesManager.Profile.map.currentMapNumber)
            {
                var comp = maximusArena.SCR[maximusArena.EXE.Get()].visualComponent;
                
                if (comp != null && comp.transform.childCount > 8)
                {
                    var arrow = comp.transform.GetChild(8);
                    if (arrow != null)
                        return arrow.gameObject;
                }
            }
            else
            {
                return FindMapExitLocation(mapNumber);
            }
        }

        return null;
    }

    /// <summary>
    /// Candidates are DLC_Land_ events, other than the entry quest, whose current command is
    /// IfVisitLocationInOpenWorld. The nearest one on the current map is preferred; otherwise the
    /// first candidate's map exit is returned.
    /// </summary>
    GameObject CheckLandDLCLocations()
    {
        List<NewEvent> tempEventList = new List<NewEvent>();
        foreach (var ev in Events.Singletone.NewEventsList)
        {
            if (ev.ID != "DLC_Land_INTO" && ev.ID.Contains("DLC_Land_"))
            {
                if(ev.SCR[ev.EXE.Get()].type == CommandTypes.IfVisitLocationInOpenWorld)
                    tempEventList.Add(ev);
            }
        }

        if (tempEventList.Count == 0)
            return null;
        
        bool someEventsOnCurrentMap = false;

        foreach (NewEvent ev in tempEventList)
        {
            someEventsOnCurrentMap = someEventsOnCurrentMap || (ev.SCR[ev.EXE.Get()].param_int[0] == SavesManager.Profile.map.currentMapNumber);
        }

        if (someEventsOnCurrentMap)
        {
            tempEventList = ExcludeEventsFromOtherMaps(tempEventList);
            var nearestEvent = FindNearestVisualEvent(tempEventList);
            
            return nearestEvent.SCR[nearestEvent.EXE.Get()].visualComponent.transform.GetChild(8).gameObject;
        }

        return FindMapExitLocation(tempEventList[0].SCR[tempEventList[0].EXE.Get()].param_int[0]);
    }

    /// <summary>
    /// Candidates are events whose current command is Town with param_int[1] equal to the quest's
    /// param_int[0]. The nearest on the current map wins; otherwise the first candidate's map exit
    /// is returned.
    /// </summary>
    GameObject CheckVisitAnyFractionTown(NewEvent eve, int ex)
    {
        List<NewEvent> tempEventList = new List<NewEvent>();

        CMD learn = eve.SCR[ex];

        foreach (NewEvent ev in Events.Singletone.NewEventsList)
        {
            CMD curCMD = ev.SCR[ev.EXE];
            if (curCMD.type == CommandTypes.Town)
            {
                if (curCMD.param_int[1] == learn.param_int[0])
                {
                    tempEventList.Add(ev);
                }
            }
        }
        
        if (tempEventList.Count == 0)
            return null;

        bool someEventsOnCurrentMap = false;
        
        foreach (NewEvent ev in tempEventList)
        {
            someEventsOnCurrentMap = someEventsOnCurrentMap || (ev.SCR[ev.EXE].param_int[0] == SavesManager.Profile.map.currentMapNumber);
        }

        if (someEventsOnCurrentMap)
        {
            tempEventList = ExcludeEventsFromOtherMaps(tempEventList);
            NewEvent nearestEvent = FindNearestVisualEvent(tempEventList);
            return nearestEvent.SCR[nearestEvent.EXE].visualComponent.transform.GetChild(8).gameObject;
        }

        return FindMapExitLocation(tempEventList[0].SCR[tempEventList[0].EXE].param_int[0]);
    }

    /// <summary>
    /// Keeps, in their original order, the events whose current command's param_int[0] equals the
    /// current map number.
    /// </summary>
    public List<NewEvent> ExcludeEventsFromOtherMaps(List<NewEvent> tempEventList)
    {
        List<NewEvent> eventsOnCurrentMap = new List<NewEvent>();
        
        foreach (NewEvent ev in tempEventList)
        {
            if (ev.SCR[ev.EXE].param_int[0] == SavesManager.Profile.map.currentMapNumber)
            {
                eventsOnCurrentMap.Add(ev);
            }
        }

        return eventsOnCurrentMap;
    }

    /// <summary>
    /// learn.param_event_ids and learn.param_bool are read as parallel lists, and towns whose flag
    /// is false become candidates unless checkAny is set. The nearest candidate on the current map
    /// wins; otherwise the first candidate's map exit is returned.
    /// </summary>
    GameObject CheckVisitSomeTowns(NewEvent eve, int ex, bool checkAny = false) // зайти в любой город из 4ёх
    {
        List<NewEvent> tempEventList = new List<NewEvent>(); 

        CMD learn = eve.SCR[ex];

        //фильруется ли город, который был посещен - те, которые еще не посещены включаются
        for (int i = 0; i < learn.param_event_ids.Count; i++)
        {
            string vv = learn.param_event_ids[i];
            foreach (var ev in Events.Singletone.NewEventsList)
            {
                if (ev.ID == vv)
                {
                    if (checkAny == true)
                        tempEventList.Add(ev);
                    else if (learn.param_bool[i] == false)
                        tempEventList.Add(ev);
                }
            }
        }
        
        if (tempEventList.Count == 0)
            return null;

        bool someEventsOnCurrentMap = false;
        
        foreach (NewEvent ev in tempEventList)
        {
            someEventsOnCurrentMap = someEventsOnCurrentMap || (ev.SCR[ev.EXE].param_int[0] == SavesManager.Profile.map.currentMapNumber);
        }

        if (someEventsOnCurrentMap)
        {
            tempEventList = ExcludeEventsFromOtherMaps(tempEventList);
            NewEvent nearestEvent = FindNearestVisualEvent(tempEventList);
            return nearestEvent.SCR[nearestEvent.EXE].visualComponent.transform.GetChild(8).gameObject;
        }

        return FindMapExitLocation(tempEventList[0].SCR[tempEventList[0].EXE].param_int[0]);
    }

    /// <summary>
    /// Returns the event whose current command position (param_flo[0], param_flo[1]) is closest to
    /// the player's virtual ship x and z, keeping the earlier one on ties. Open-world coordinates
    /// are divided by SCALE_COORD first. The callers pass lists already reduced to the current map
    /// and known to be non-empty.
    /// </summary>
    public NewEvent FindNearestVisualEvent(List<NewEvent> tempEventList)
    {
        float dist = 100000000;
        NewEvent nearest = null;
        //Это коорды игрока
        float playerX = NewGlobalMap.singletone.ShipPointVirtual.x;
        float playerY = NewGlobalMap.singletone.ShipPointVirtual.z;
        
        foreach (NewEvent ev in tempEventList)
        {
            CMD curCMD = ev.SCR[ev.EXE];

            float coorsX = curCMD.param_flo[0];
            float coorsY = curCMD.param_flo[1];

            //конверт в координаты карты...
            if (curCMD.type == CommandTypes.IfVisitLocationInOpenWorld)
            {
                coorsX = coorsX / NewGlobalMap.SCALE_COORD;
                coorsY = coorsY / NewGlobalMap.SCALE_COORD;
            }
            
            float calcDist = Mathf.Sqrt(Mathf.Pow(playerX - coorsX, 2) + Mathf.Pow(playerY - coorsY, 2));

            if (calcDist < dist)
            {
                dist = calcDist;
                nearest = ev;
            }
        }

        return nearest;
    }

    /// <summary>
    /// Exit choice depends on the map the player is on. EasternWaters, GhostlySeas and NewWorld
    /// each have a single exit, used whatever the target. CalmWaters picks the exit by target map,
    /// for example GhostlySeas gives "map_GoTo_2". Other combinations return null.
    /// </summary>
    public GameObject FindMapExitLocation(int mapNumber)
    {
        //find Exit
        MapTypes curMap = Int32Extensions.ToEnum<MapTypes>(SavesManager.Profile.map.currentMapNumber);
        MapTypes nextMap = Int32Extensions.ToEnum<MapTypes>(mapNumber);
        switch (curMap)
        {
            case MapTypes.EasternWaters:
                return FindVisualHighLightByName("map_GoTo_0");
            case MapTypes.GhostlySeas:
                return FindVisualHighLightByName("map_GoTo_0_from_2");
            case MapTypes.NewWorld:
                return FindVisualHighLightByName("DLC_Chine_Portal_back");
            case MapTypes.CalmWaters:

                switch (nextMap)
                {
                    case MapTypes.EasternWaters:
                        return FindVisualHighLightByName("map_GoTo_1");
                    case MapTypes.GhostlySeas:
                        return FindVisualHighLightByName("map_GoTo_2");
                    case MapTypes.NewWorld:
                        return FindVisualHighLightByName("DLC_Chine_Portal");
                    default:
                        return null;
                }
        }

        return null;
    }

    /// <summary>
    /// Returns the ninth child (index 8) of the current visual of the first event with this ID that
    /// has one; null when none qualifies.
    /// </summary>
    private GameObject FindVisualHighLightByName(string eventID)
    {
        foreach (var ev in Events.Singletone.NewEventsList)
        {
            if (ev.ID == eventID)
            {
                var comp = ev.SCR[ev.EXE.Get()].visualComponent;
                if (comp != null && comp.transform.childCount > 8)
                    return comp.transform.GetChild(8).gameObject;
            }
        }

        return null;
    }
}
