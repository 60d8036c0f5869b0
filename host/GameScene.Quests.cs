// The quest screens of the game scene: the journal and the faction office.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // The journal: Journal is read while it is closed (reputation on loading, a day passing), so it stays awake and its window
    // child UI_Journal is what Call_Journal / Close_Journal open and close. Tabs: tasks, legends, goods, factions, statistics.
    static void WireJournal(NEW_UI_aditional ui)
    {
        Journal journal = Find<Journal>();
        GameObject window = UiWindow(journal.gameObject, "UI_Journal");
        ui.UI_Journal = window;
        journal.SelectorDownMenu = Scenes.Child(window, "SelectorDownMenu").transform;
        journal.Btn_Task = UiButton(window, "Btn_Task", journal.Task_refresh).transform;
        journal.Btn_Lege = UiButton(window, "Btn_Lege", journal.Legend_refresh).transform;
        journal.Btn_Immu = UiButton(window, "Btn_Immu", journal.Goods_refresh).transform;
        journal.Btn_Frac = UiButton(window, "Btn_Frac", journal.Status_Refresh).transform;
        journal.Btn_Stat = UiButton(window, "Btn_Stat", journal.Statistic_Refresh).transform;
        UiButton(window, "Close", journal.Close_Journal);

        journal.Task = Scenes.Child(window, "Task");
        journal.Task_describe = UiWindow(journal.Task, "Task_describe");
        journal.Task_ev_desc = UiText(journal.Task_describe, "Description");
        journal.Task_ev_choose = UiText(journal.Task_describe, "Choose");
        SceneFile.Set(journal, "taskDescribeScroll", journal.Task_describe.AddComponent<ScrollRect>());
        // The chosen task's button shows its place on the map; its "go to" label shows while the map is open.
        SceneFile.Set(journal, "linkToQuestText", UiText(UiButton(journal.Task_describe, "ShowQuestOnMap", journal.ShowQuestOnMap).gameObject, "LinkToQuest"));
        journal.Task_show_on_map = Scenes.Child(journal.Task_describe, "ShowOnMap", typeof(Toggle)).GetComponent<Toggle>();
        journal.Task_show_on_map.onValueChanged.AddPersistentListener(journal.OnTaskShowOnMapValueChanged);
        journal.SelectorLINE_task = UiWindow(journal.Task, "SelectorLINE_task").GetComponent<RectTransform>();
        journal.Task_next = UiButton(journal.Task, "Next", journal.Task_next_ACT);
        journal.Task_prev = UiButton(journal.Task, "Prev", journal.Task_prev_ACT);
        journal.Task_pages_out = UiText(journal.Task, "Pages");
        journal.Task_List = new GameObject[10];
        var toggles = new Toggle[10];
        // A task's line shows the task; its toggle shows it on the map.
        for (int i = 0; i < 10; i++)
        {
            int index = i;
            GameObject line = Scenes.Child(journal.Task, "Task" + i, typeof(Text), typeof(Toggle), typeof(Button));
            line.GetComponent<Button>().onClick.AddPersistentListener<int>(journal.Task_List_Click, i);
            line.GetComponent<Toggle>().onValueChanged.AddPersistentListener(isOn => journal.OnTaskShowOnMapLine(index));
            Scenes.Child(line, "Flag", typeof(Image));
            Scenes.Child(line, "New", typeof(Image));
            Scenes.Child(line, "Mark", typeof(Image));
            journal.Task_List[i] = line;
            toggles[i] = line.GetComponent<Toggle>();
            line.SetActive(false);
        }
        SceneFile.Set(journal, "taskListToggles", toggles);

        journal.Legend = UiWindow(window, "Legend");
        journal.SelectorLINE_legend = UiWindow(journal.Legend, "SelectorLINE_legend").GetComponent<RectTransform>();
        journal.Legend_next = UiButton(journal.Legend, "Next", journal.Legend_next_act);
        journal.Legend_prev = UiButton(journal.Legend, "Prev", journal.Legend_prev_act);
        journal.Legend_pages_out = UiText(journal.Legend, "Pages");
        journal.Legend_Image = Scenes.Child(journal.Legend, "Image", typeof(Image)).GetComponent<Image>();
        journal.Legend_Describe = UiText(Scenes.Child(journal.Legend, "DescribeScroll", typeof(ScrollRect)), "Describe");
        journal.Legend_List = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            journal.Legend_List[i] = UiText(journal.Legend, "Legend" + i).gameObject;
            journal.Legend_List[i].AddComponent<Button>().onClick.AddPersistentListener<int>(journal.LegendClick, i);
        }

        journal.Goods = UiWindow(window, "Goods");
        journal.SelectorLINE_goods = UiWindow(journal.Goods, "SelectorLINE_goods").GetComponent<RectTransform>();
        journal.Goods_next = UiButton(journal.Goods, "Next", journal.Goods_next_act);
        journal.Goods_prev = UiButton(journal.Goods, "Prev", journal.Goods_prev_act);
        journal.Goods_pages_out = UiText(journal.Goods, "Pages");
        journal.Goods_List = new GameObject[3];
        for (int i = 0; i < 3; i++)
            journal.Goods_List[i] = UiButton(journal.Goods, "GoodsList" + i, journal.Goods_category, i).gameObject;
        journal.Goods_Tovars = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            GameObject tovar = UiButton(journal.Goods, "Tovar" + i, journal.Goods_Show_Descr, i).gameObject;
            UiText(tovar, "Name");
            Scenes.Child(tovar, "Icon", typeof(Image));
            journal.Goods_Tovars[i] = tovar;
            tovar.SetActive(false);
        }

        journal.Status = UiWindow(window, "Status");
        journal.Status_StatePoints = new Text[Fractions];
        journal.Status_StateName = new Text[Fractions];
        journal.Status_Flags = new Image[Fractions];
        journal.Status_Progress = new Slider[Fractions];
        for (int i = 0; i < Fractions; i++)
        {
            GameObject line = Scenes.Child(journal.Status, "Fraction" + i);
            journal.Status_StatePoints[i] = UiText(line, "Points");
            journal.Status_StateName[i] = UiText(line, "Name");
            journal.Status_Flags[i] = Scenes.Child(line, "Flag", typeof(Image)).GetComponent<Image>();
            GameObject progress = Scenes.Child(line, "Progress", typeof(Slider));
            Scenes.Child(progress, "Background", typeof(Image));
            Scenes.Child(Scenes.Child(progress, "FillArea"), "Fill", typeof(Image));
            journal.Status_Progress[i] = progress.GetComponent<Slider>();
        }

        journal.Statistic = UiWindow(window, "Statistic");
        journal.Statistic_Text = Many<Text>(journal.Statistic, "Stat", 15);

        journal.ReputationICONS = new Button[5];
        journal.Reputation_Percent = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            journal.ReputationICONS[i] = UiButton(window, "Reputation" + i);
            journal.Reputation_Percent[i] = UiText(journal.ReputationICONS[i].gameObject, "Percent");
        }
        journal.Reputation_Desc = UiText(window, "Reputation_Desc");

        // The map button's hint (child 1), shown for a while by the journal's "show on map" when the map is not open.
        Scenes.Child(ui.UI_SwitchToMap, "Icon", typeof(Image));
        UiText(UiWindow(ui.UI_SwitchToMap, "OpenMapHint"), "Text", "Open the map to see the place.");

        WireEvents(ui, journal);
    }

    // The event engine's own parts: the fight bar (three slots for the fights met on the map, each with its skip timer,
    // the two fleets' flags, the title, the icon to start the fight and the auto button to settle it at once), its
    // shadow, the event icons, and the "new task" badges on the journal's HUD button and on its tasks tab.
    static void WireEvents(NEW_UI_aditional ui, Journal journal)
    {
        Events events = Find<Events>();
        GameObject owner = events.gameObject;
        events.FightBAR_shadow = Scenes.Child(owner, "FightBarShadow", typeof(Image)).GetComponent<Image>();
        events.FightBAR_shadow.gameObject.SetActive(false);
        events.FightBAR = new GameObject[3];
        events.FightBAR_rect = new RectTransform[3];
        events.FightBAR_skip1 = new Image[3];
        events.FightBAR_skip2 = new Image[3];
        events.FightBAR_skip3 = new Image[3];
        events.FightBAR_auto = new GameObject[3];
        events.FightBAR_f1 = new Image[3];
        events.FightBAR_f2 = new Image[3];
        events.FightBAR_title = new Text[3];
        events.FightBAR_icon = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject bar = Scenes.Child(owner, "FightBar" + i);
            events.FightBAR[i] = bar;
            events.FightBAR_rect[i] = bar.GetComponent<RectTransform>();
            events.FightBAR_skip1[i] = Scenes.Child(bar, "Skip1", typeof(Image)).GetComponent<Image>();
            events.FightBAR_skip2[i] = Scenes.Child(bar, "Skip2", typeof(Image)).GetComponent<Image>();
            events.FightBAR_skip3[i] = Scenes.Child(bar, "Skip3", typeof(Image)).GetComponent<Image>();
            events.FightBAR_auto[i] = UiButton(bar, "Auto", events.FightBarActAuto, i).gameObject;
            events.FightBAR_f1[i] = Scenes.Child(bar, "Flag1", typeof(Image)).GetComponent<Image>();
            events.FightBAR_f2[i] = Scenes.Child(bar, "Flag2", typeof(Image)).GetComponent<Image>();
            events.FightBAR_title[i] = UiText(bar, "Title");
            events.FightBAR_icon[i] = UiButton(bar, "Icon", events.FightBarAct, i).GetComponent<Image>();
            bar.SetActive(false);
        }
        events.FightBAR_skipSpeed = new float[3];
        events.FightBAR_skipValue = new float[3];
        events.FightBarEXE = new int[3];
        events.FightBAR_appearCURR = new float[3];
        events.FightBAR_appearTARG = new float[3];
        events.FightBAR_slide_CURR = new float[3];
        events.FightBAR_slide_TARG = new float[3];
        events.EventsIcons = Assets<Sprite>("EventIcon", 7);
        events.skipEnem1 = new Color(0.8f, 0.1f, 0.1f, 1f);
        events.skipEnem2 = new Color(0.6f, 0.05f, 0.05f, 1f);
        events.skipEnem3 = new Color(1f, 0.3f, 0.3f, 1f);
        events.skipAllay1 = new Color(0.1f, 0.7f, 0.2f, 1f);
        events.skipAllay2 = new Color(0.05f, 0.5f, 0.1f, 1f);
        events.skipAllay3 = new Color(0.3f, 0.9f, 0.4f, 1f);
        events.NewTask_main_btn = Scenes.Child(ui.UI_journBtn, "NewTask", typeof(Image));
        events.NewTask_journ_btn = Scenes.Child(journal.Btn_Task.gameObject, "NewTask", typeof(Image));

        WireMicroEvents();
    }

    // The sea micro-events (MicroEvent on a location an IfVisitLocationInOpenWorld step loads at sea): the star compass
    // (children 1..16 of the night sky's stars, one a direction, lit towards the spot to reach) and the location pieces it
    // looks for: the spot (a "StarsTarget" child), gates that open when it is reached, targets to sink, and the points where
    // enemies (index 100) or allies (101) spawn when the ship comes near.
    const int MicroTowerIndex = 58, MicroTargetIndex = 90, MicroGatesIndex = 91, EnemySpawnIndex = 100, AllySpawnIndex = 101;

    static void WireMicroEvents()
    {
        Transform stars = Find<WeatherController>().starsTransform;
        Scenes.Child(stars.gameObject, "Sky", typeof(MeshRenderer));
        for (int i = 0; i < 16; i++) Scenes.Child(stars.gameObject, "Compass" + i, typeof(MeshRenderer)).SetActive(false);

        Resources.Provide("LocationsPrefabs/Location" + MicroTargetIndex, new GameObject("StarsTarget", typeof(MeshRenderer)));
        var gates = new GameObject("Gates", typeof(Gates));
        gates.GetComponent<Gates>().ClosedGate = Scenes.Child(gates, "Closed", typeof(MeshRenderer));
        gates.GetComponent<Gates>().OpenedGate = Scenes.Child(gates, "Opened", typeof(MeshRenderer));
        gates.GetComponent<Gates>().OpenedGate.SetActive(false);
        Resources.Provide("LocationsPrefabs/Location" + MicroGatesIndex, gates);
        // A quest's target to sink: a tower with one shoot point (it does not shoot) and its own ship parameters (ShipList: SYS_target).
        GameObject tower = ShipPrefab(1);
        tower.name = "Target";
        Ship towerShip = tower.GetComponent<Ship>();
        towerShip.IsTower = true;
        towerShip.Sys_config = "SYS_target";
        while (towerShip.MyShootPoints.childCount > 1) Object.DestroyImmediate(towerShip.MyShootPoints.GetChild(0).gameObject);
        Resources.Provide("LocationsPrefabs/Location" + MicroTowerIndex, tower);
        Resources.Provide("LocationsPrefabs/Location" + EnemySpawnIndex, new GameObject("ShipSpoun", typeof(ShipSpoun)));
        var allies = new GameObject("ShipSpounAllay", typeof(ShipSpoun));
        allies.GetComponent<ShipSpoun>().Allay = true;
        Resources.Provide("LocationsPrefabs/Location" + AllySpawnIndex, allies);
    }

    // The fraction's quests in a town (QWEST_window, closed at start: its OnEnable/OnDisable act on the open window); the town's
    // quest button calls its CallWindow, which opens MyWindow, the window itself (UI_conf_qwest).
    static void WireQuests(NEW_UI_aditional ui)
    {
        QWEST_window quests = Find<QWEST_window>();
        GameObject window = quests.gameObject;
        window.transform.SetParent(ui.transform, false);
        quests.MyWindow = window;
        ui.UI_conf_qwest = window;
        quests.Frac_describe = UiText(window, "Frac_describe");
        quests.Frac_specialization = UiText(window, "Frac_specialization");
        quests.FlagOnTop = Scenes.Child(window, "FlagOnTop", typeof(Image)).GetComponent<Image>();
        quests.ReputatoionText = UiText(window, "ReputationText");
        quests.ReputatoionPoints = UiText(window, "ReputationPoints");
        GameObject bar = Scenes.Child(window, "ReputationBar", typeof(Slider));
        Scenes.Children(bar, "Part", 3);
        Scenes.Child(Scenes.Child(bar, "Fill"), "Image", typeof(Image));
        quests.ReputatoionBar = bar.GetComponent<Slider>();
        quests.qwests_titles = new Text[10];
        quests.qwests_buttons = new Button[10];
        quests.qwests_available = new Text[10];
        for (int i = 0; i < 10; i++)
        {
            quests.qwests_buttons[i] = UiButton(window, "Qwest" + i, quests.Run_QWEST, i);
            quests.qwests_titles[i] = UiText(quests.qwests_buttons[i].gameObject, "Title");
            quests.qwests_available[i] = UiText(quests.qwests_buttons[i].gameObject, "Available");
        }
        quests.Fraction_spec_panel = Scenes.Child(window, "Fraction_spec_panel").GetComponent<RectTransform>();
        quests.Fraction_spec_button = new GameObject[Fractions];
        for (int i = 0; i < Fractions; i++)
        {
            quests.Fraction_spec_button[i] = UiButton(quests.Fraction_spec_panel.gameObject, "Spec" + i, quests.CALL_SPEC, i).gameObject;
            quests.Fraction_spec_button[i].SetActive(false);
        }
        quests.OrdenDLC = UiWindow(window, "OrdenDLC");
        SceneFile.Set(quests, "FRAC_reputation_FLAG", Scenes.Child(window, "FRAC_reputation_FLAG", typeof(Image)));
        SceneFile.Set(quests, "FRAC_reputation_Shadow", Scenes.Child(window, "FRAC_reputation_Shadow", typeof(Image)));
        quests.Artef_energy = Scenes.Child(window, "Artef_energy", typeof(Slider)).GetComponent<Slider>();
        quests.Bank_output = UiText(window, "Bank_output");
        SceneFile.Set(quests, "adTimerPrefab", UiPrefab("QwestAdvertisingTimer", typeof(AdvertisingTimer)).GetComponent<AdvertisingTimer>());
        window.SetActive(false);
    }
}
