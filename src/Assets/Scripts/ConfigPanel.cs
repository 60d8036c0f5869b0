/*
 * Drives the ship configuration screens: it opens and closes the sub-windows, runs the shared item
 * dialog (slot icons, item list, and buy, sell, move and throw buttons), and turns equipped items
 * into the ship's aggregate stats. Inventory lives in the profile as parallel per-record arrays
 * (itemProduct, itemCount, itemWhere), plus allSlotsEqIndx, which maps each equipment slot to a
 * record index or -1. Show_Refresh_Equipment_Universal copies its arguments into the static LAST_
 * fields. The later click handlers read that state, change the profile, then call
 * Refresh_Predlog_List, RecalcMass and CalculateShipParametrs to redraw. Awake must run first,
 * because the static helpers reach the profile, item table and UI through Singleton.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using UnityEngine.UI;

#pragma warning disable CS8632
#pragma warning disable CS8073
#pragma warning disable CS8602
#pragma warning disable CS8600
#pragma warning disable CS8625

/// <summary>
/// One instance is expected in the scene. Awake stores it in Singleton, and static members such as
/// RecalcMass, CalculateShipParametrs and SetIconTovar read the profile, the item table and the UI
/// references through that field, so they depend on Awake having run.
/// </summary>
public class ConfigPanel : MonoBehaviour
{
    /// <summary>
    /// Sorting order given to the first Canvas that SetSlotDescribeOnTop adds. Each further
    /// describe object that receives a new Canvas gets the next number up, so the objects stack in
    /// array order.
    /// </summary>
    [SerializeField] private int initialSortingLayer = 2;
    public GameObject XsollaEnabledWindow = null;
    public GameObject UpdatingWindow = null;
  
    /// <summary>
    /// Working save data. It starts as an empty new profile and is replaced by OnProfileLoaded or
    /// SetSpecialProfile. Every inventory change in this class goes through it, and the record
    /// indices stored in slots and list entries refer to its arrays.
    /// </summary>
    private SaveDataProfile profile = new SaveDataProfile();

    /// <summary>
    /// Objects that SetSlotDescribeOnTop raises above other UI by giving each an overriding Canvas
    /// and a GraphicRaycaster, and later strips of both again.
    /// </summary>
    [SerializeField] private GameObject[] describeObjects;
    /// <summary>
    /// Buff icons and their timer fills, used as parallel arrays by ShowBufsFrom. Writes stop after
    /// index 5, so both arrays need six entries.
    /// </summary>
    public Image[] TotBufsBtns;
    public Image[] TotBufsTimers;
    public GameObject SlotDescribe = null;
    [SerializeField] private HorizontalLayoutGroup ResourcePanelMobileHLG = null;
    /// <summary>
    /// Countdown in seconds read by Update. While in town with no back button and no result window
    /// showing, it falls by frame time, and on the frame it drops below zero the event points are
    /// refreshed once. CloseScreens sets it back to 0.01, so the refresh comes right after a
    /// sub-window closes.
    /// </summary>
    public float InTownRefreshQwests = 0.01f;
    /// <summary>
    /// Unscaled seconds since the last RefreshBufs. Update refreshes the buffs and zeroes this once
    /// it passes five, so a paused time scale does not stop the buff display.
    /// </summary>
    private float updateBuffsInterval;

    [SerializeField] private GameObject buyShopPartButton;
    [SerializeField] private GameObject townUpgradeBtn;
    [SerializeField] private GameObject townUpgradeBtnBack;

    private Stack<Action> backBtnMobileActions = new Stack<Action>();
    private bool backBtnInteractablePrev = true;

    /// <summary>
    /// Highlight that each Call method moves onto its button before opening a window. The methods
    /// use fixed indices into buttonsCONFIG: 0 decor, 1 skills, 3 artefacts, 4 team, 5 equipment, 6
    /// hold and market. Reordering the array changes which button gets highlighted.
    /// </summary>
    public GameObject SelectorCONFIG = null;
    public GameObject[] buttonsCONFIG = new GameObject[0];

    public AudioClip BuySound = null;
    public static int DamageAccumC = 0;
    public static int DamageAccumP = 0;
    /// <summary>
    /// Cosmetic selections. At the start of each run, CalculateShipParametrs resets them
    /// (CaseColorIndex to 2, the others to the values here). It then takes the _UnvrsalSysIndex of
    /// each equipped flag, faction, herb, case color or decor item and applies it to the ship. A
    /// value of -1 leaves that decor unset.
    /// </summary>
    public static int FlagIndex = 10;
    public static int FracIndex = -1;
    public static int HerbIndex = 0;
    public static int CaseColorIndex = 0;


    public static int Decor_Index_Nose = -1;
    public static int Decor_Index_Bort = -1;
    public static int Decor_Index_Aura = -1;
    public static int Decor_Index_Watr = -1;
    public static int Decor_Index_Patch = -1;

    /// <summary>
    /// Last slot-59 item, encoded as -(index + 1) so that item index 0 becomes -1 and the initial 0
    /// means nothing is recorded yet. CalculateShipParametrs compares against it to notice a change
    /// of that item while in town.
    /// </summary>
    public static int WasShip = 0;

    public RectTransform Money_panel = null;
    public GameObject Repair_PIASTRES = null;

    public GameObject MoneyPlusIcon = null;
    public Alert AvailableQwestsCounter = null;
    public Alert AvailableTeamProblems = null;
    public Alert AvailableSkillPoint = null;
    public Alert AvailableShipAsSlot = null;
    public GameObject Barelief1 = null;
    public GameObject Barelief2 = null;
    public GameObject bgArtefBt = null;
    public GameObject shineArtefBt1 = null;
    public GameObject shineArtefBt2 = null;
    public GameObject shineArtefBt3 = null;
    public GameObject ArtefBt = null;
    public GameObject MoneyOut = null;
    public GameObject MoneyOutMobile = null;
    public GameObject XpPointsParent = null;
    public UnityEngine.UI.Text XpPointsCount = null;

    public GameObject TeamEffectivityObject = null; // Объект приседания команды
    public HelpContentData TownButtonsHelpData = null;
    public HelpContentData ShipControllingHelpData = null;
    [SerializeField] private Button helpButtonMobile = null;
    private HelpContentData currentHelpDataMobile = null;

    public GameObject Info_ship = null;
    public InfoShipParamsMobile Info_ship_mobile = null;
    public GameObject Close_In_describe = null;

    public Sprite OpenedPerk = null;
    public Sprite ClosedPerk = null;

    public Sprite NullSprite = null;

    public Sprite NullSprite_abord = null;
    public Sprite NullSprite_zoom = null;
    public Sprite NullSprite_parus = null;
    public Sprite NullSprite_cannon = null;
    public Sprite NullSprite_case = null;
    public Sprite NullSprite_artef = null;

    public Sprite NullSprite_parus_A = null;
    public Sprite NullSprite_cannon_A = null;
    public Sprite NullSprite_case_A = null;
    public Sprite NullSprite_artef_A = null;

    /// <summary>
    /// Ship stats aggregated by CalculateShipParametrs. Each run resets them to zero or to a
    /// skill-based base, then adds every enabled slot's item. Other code reads them directly, so
    /// they are only as current as the last recalculation.
    /// </summary>
    public static int __TrumExtension = 0;
    /// <summary>
    /// Cargo mass in hundredths, as summed by RecalcMass; a value of 250 is displayed as 2.5.
    /// </summary>
    public static int __Mass = 0;
    public static int __LootSearching = 0;
    /// <summary>
    /// _UnvrsalSysIndex of the SHIP-type item among the enabled slots, 0 when none. When a run ends
    /// with a different value than it started with, the player ship object is rebuilt for the new
    /// index.
    /// </summary>
    public static int __SHIP_FROM_LIST = 0;

    public static int __TeamMAX = 0;

    public static int __PrecissionOnUs = 0;
    public static int __Speed = 0;
    public static int __Maneur = 0;
    public static int __ParusOpening = 0;
    public static int __ArtefMagicMax = 0;


    /// <summary>
    /// One entry per artefact position, up to four. __ArtefTovarLink holds the item in each main
    /// artefact slot. The Artef_perk_ arrays hold what that artefact's linked perk slots add:
    /// energy cost, power (starting at six per artefactPower skill level) and cooldown.
    /// </summary>
    public static Tovar[] __ArtefTovarLink = new Tovar[4];
    public static float[] ArtefactACTIVATION = new float[4];
    public static int[] Artef_perk_EnCost = new int[4];
    public static int[] Artef_perk_Power = new int[4];
    public static int[] Artef_perk_Culldown = new int[4];

    /// <summary>
    /// Crew experience per deck (sails and cannons) from officers and crew, and the experience each
    /// deck requires. CalculateShipParametrs turns each pair into Efective_Parus and Efective_Case.
    /// </summary>
    public static int __TeamXP_pars = 0;
    public static int __TeamXP_case = 0;

    public static int __ReqEffect_pars = 0;
    public static int __ReqEffect_case = 0;

    /// <summary>
    /// Defense values. The abordageDefence skill is the base for the team value, and an active
    /// totem buff 4 adds 2 to each of the three.
    /// </summary>
    public static int __Def_pars = 0;
    public static int __Def_team = 0;
    public static int __Def_case = 0;

    public static int __RepairCase = 0;
    public static int __RepairPars = 0;

    public static int __AbordReload = 0;
    public static int __AbordDamage_min = 0;
    public static int __AbordDamage_max = 0;

    /// <summary>
    /// Range bonus from the shootDistance skill plus items. The stat panel shows 10 plus this
    /// value.
    /// </summary>
    public static int __distance_addon = 0;
    public static int __CanonsShootCount = 0;
    
    /// <summary>
    /// Aim values. Precision starts at four times the shootPrecision skill, plus 15 while totem
    /// buff 0 is active. PrecisTime is kept in tenths of a second, so 25 displays as 2.5.
    /// </summary>
    public static int __ShootZone_Precis = 0;
    public static int __ShootZone_PrecisTime = 0;
    public static int __ShootZone_Wide = 0;
    public static int __ReloadSpeed = 0;

    public static int __Rotate_speed = 0;
    public static int __Rotate_limit = 0;

    public static int __ScanSpeed = 0;

    /// <summary>
    /// Six flag characters, copied from the last equipped item whose _ScanPARAMS is longer than two
    /// characters. ScanParamCnt counts the '1' characters, so "110001" gives 3. The six index reads
    /// need the string to hold at least six characters.
    /// </summary>
    public static string __ScanPARAMS = "000000";
    public static int ScanParamCnt = 0;

    /// <summary>
    /// Stat values from the previous colored refresh. -1000 means not yet recorded and gives the
    /// normal color. Otherwise a value that rose is drawn green and one that fell red; the
    /// comparison is reversed for reload and aim time, where the code treats lower as better.
    /// </summary>
    public static int was___info_SHIP_speed = -1000;
    public static int was___info_SHIP_maneur = -1000;
    public static int was___info_SHIP_parusOpen = -1000;
    public static int was___info_SHIP_shootCount = -1000;
    public static int was___info_SHIP_reloSpeed = -1000;
    public static int was___info_SHIP_distance = -1000;
    public static int was___info_SHIP_def_par = -1000;
    public static int was___info_SHIP_def_abo = -1000;
    public static int was___info_SHIP_def_case = -1000;
    /// <summary>
    /// Float because it stores the average of minimum and maximum boarding damage; for example, 4
    /// and 9 give 6.5.
    /// </summary>
    public static float was___info_SHIP_abordageDmg = -1000f;
    public static int was___info_SHIP_abordageRelo = -1000;
    public static int was___info_SHIP_precis = -1000;
    public static int was___info_SHIP_precisTime = -1000;
    public static int was___info_SHIP_energy = -1000;
    public static int was___info_SHIP_trumExtension = -1000;
    public static int was___info_SHIP_rotateLimit = -1000;
    public static int was___info_SHIP_rotateSpeed = -1000;
    public static int was___info_SHIP_shootZoneWide = -1000;
    public static int was___info_SHIP_paruHP = -1000;
    public static int was___info_SHIP_teamHP = -1000;
    public static int was___info_SHIP_caseHP = -1000;
    public static int was___info_SHIP_repairPars = -1000;
    public static int was___info_SHIP_repairCase = -1000;
    public static int was___info_SHIP_teamMAX = -1000;

    /// <summary>
    /// Crew effectiveness per deck. It is 0.01 when no experience is required and is capped at 1.2.
    /// Click_HIRE_BTN compares the two to pick the deck for a new hire.
    /// </summary>
    public static float Efective_Parus = 1f;
    public static float Efective_Case = 1f;

    public static bool PremiumBuy = false;
    public static bool AnyBuy = false;
    public static bool TowEnought = false;

    /// <summary>
    /// Number of filled artefact positions minus one, so -1 means none is equipped.
    /// </summary>
    public static int ActiveArtefacts = -1;

    /// <summary>
    /// Sail, hull and cannon tiers of the item in slot 59, read by RefreshAllSlotsIcons. Tier 2
    /// reveals a second group of three slots and tier 3 a third.
    /// </summary>
    public static int parsslt = 1;
    public static int caseslt = 1;
    public static int canonslt = 1;

    public Text ___info_Tov_Gruzopod;
    public Text ___info_Tov_Gruzopod_percent;

    public Text ___info_SHIP_speed;
    public Text ___info_SHIP_maneur;
    public Text ___info_SHIP_parusOpen;
    public Text ___info_SHIP_shootCount;
    public Text ___info_SHIP_reloSpeed;
    public Text ___info_SHIP_distance;
    public Text ___info_SHIP_def_par;
    public Text ___info_SHIP_def_abo;
    public Text ___info_SHIP_def_case;
    public Text ___info_SHIP_abordageDmg;
    public Text ___info_SHIP_abordageRelo;
    public Text ___info_SHIP_Precis;
    public Text ___info_SHIP_PrecisTime;
    public Text ___info_SHIP_Energy;

    /// <summary>
    /// Text color for unchanged stats. Normal_text returns only the PC value.
    /// </summary>
    [SerializeField] private Color Normal_text_PC = default;
    [SerializeField] private Color Normal_text_mobile = default;

    /// <summary>
    /// Colors CalculateShipParametrs uses for stats that improved or worsened since the last
    /// colored refresh.
    /// </summary>
    public Color Greeny_text = new Color();
    public Color Reddy_text = new Color();
    public Text ___info_SHIP_HP;

    /// <summary>
    /// Set in Awake to the scene's instance and used by every static member of this class.
    /// </summary>
    public static ConfigPanel Singleton = null;

    public Button Prev;
    public Button Next;
    public TowarListLoad TowarListLoad = null;

    public Sprite[] TowarsListSprite;
    public Texture2D[] HerbListIconsAsTextures;
    /// <summary>
    /// Load multiplier set by RecalcMass, from 0 when overloaded up to 1.
    /// </summary>
    public static float GRUZOPODJOMmul = 1;

    public Text GoldOutput;
    public Text PiastrOutputPC;
    public Text PiastrOutputMobile;

    public GameObject Unequip = null;
    public GameObject Change_or_Equip = null;

    public Text DescName;
    public Text Describe;
    public Text DescribeParam_title;
    public Text DescribeParam_1;

    public Text Tov_Count;

    public GameObject Selector;
    public GameObject Selector_M;
    public GameObject Selector_P1;
    public GameObject Selector_P2;
    public GameObject Selector_P3;

    public RectTransform ItemsPredlog_LIST;
    public GameObject ItemPredlogPrefab;

    public GameObject[] PerkSlotsAllToHideOrShow;
    public GameObject MainSlotAll;

    /// <summary>
    /// Equipment slot views, indexed like profile.allSlotsEqIndx. Several methods use fixed
    /// positions: 24 to 35 for artefacts, 3 to 8, 15 to 20, 39 to 41 and 60 to 62 for tiered
    /// groups, and 59 for the item that sets the tiers.
    /// </summary>
    public EquipSlot_new[] AllSlots_New;

    /// <summary>
    /// Item whose stats the describe panel shows. Show_Refresh_Equipment_Universal chooses it and
    /// GenerateDescription_NEW reads it.
    /// </summary>
    public static Tovar desc_CURRENT = null;

    public Text OffersOutput;

    public GameObject Twn_Btn_MAIL;
    public GameObject Twn_Btn_MAIL_TownVisit;

    /// <summary>
    /// Callbacks run by Call_MAIL and Call_MAIL_townVisit. While a callback is null, its button
    /// does nothing.
    /// </summary>
    public static H_Core.H_delegate Twn_Btn_MAIL_delegate = null;
    public static H_Core.H_delegate Twn_Btn_MAIL_TownVisit_delegate = null;

    public GameObject BackBtn;
    public Button BackBtnMobile; // Визуализация кнопки "Назад" на Android-версии
    public Image ConfigShipBtn_icon;

    public static int TowIndex = 0;
    public static int TownIndex = 0;

    //Запомненое положение окон, чтобы можно было вернуться в окно-источник (например в корабль из винта)

    public static int LAST_Con_MP123 = 0;
    /// <summary>
    /// Slot indices of the open dialog's main slot and three perk slots. LAST_Con_MP123 is the one
    /// that was clicked, or -1 when the dialog was opened without a slot.
    /// </summary>
    public static int LAST_Con_M = 0;
    public static int LAST_Con_P1 = 0;
    public static int LAST_Con_P2 = 0;
    public static int LAST_Con_P3 = -1;

    /// <summary>
    /// Items shown in those slots; LAST_InList is the item picked in the list. The move, sell, buy
    /// and throw handlers act on LAST_InList.
    /// </summary>
    public static Tovar LAST_T_MP123 = null;
    public static Tovar LAST_T_M = null;
    public static Tovar LAST_T_P1 = null;
    public static Tovar LAST_T_P2 = null;
    public static Tovar LAST_T_P3 = null;
    public static Tovar LAST_InList = null;

    /// <summary>
    /// Profile record indices of the same items. Click_Unequip matches them to find which
    /// remembered slots held the removed record, and Click_Change_or_Equip links LAST_Tindx_InList
    /// into the slot.
    /// </summary>
    public static int LAST_Tindx_MP123 = 0;
    public static int LAST_Tindx_M = 0;
    public static int LAST_Tindx_P1 = 0;
    public static int LAST_Tindx_P2 = 0;
    public static int LAST_Tindx_P3 = 0;
    public static int LAST_Tindx_InList = 0;

    /// <summary>
    /// Set once a list entry has been clicked. It gates the move, sell and throw handlers so they
    /// only act on a real pick.
    /// </summary>
    public static bool LAST_ListClicked = false;

    /// <summary>
    /// Whether each of the main and perk slots may be reopened through ClickMainSlot and
    /// ClickPerkSlot_1 to 3.
    /// </summary>
    public static bool LAST_selectable_M = false;
    public static bool LAST_selectable_P1 = false;
    public static bool LAST_selectable_P2 = false;
    public static bool LAST_selectable_P3 = false;

    /// <summary>
    /// Which of those slots the dialog shows. Refresh_Predlog_List also uses them to decide which
    /// hold items fit the clicked slot.
    /// </summary>
    public static bool LAST_vis_M = false;
    public static bool LAST_vis_P1 = false;
    public static bool LAST_vis_P2 = false;
    public static bool LAST_vis_P3 = false;

    /// <summary>
    /// Panel flags the dialog was opened with. Refresh_Predlog_List only rebuilds when
    /// LAST_ShowList is set.
    /// </summary>
    public static bool LAST_ShowDescribe = false;
    public static bool LAST_ShowList = false;
    public static bool LAST_RebuildList = false;

    /// <summary>
    /// List filter and list sources (market, hold, town storage) the dialog was opened with. They
    /// are reused whenever the list is rebuilt after a change.
    /// </summary>
    public static AWE_global.SlotType LAST_ListFilter;
    public static bool LAST_ListStore = false;
    public static bool LAST_ListTrum = false;
    public static bool LAST_ListStorage = false;

    /// <summary>
    /// Quantity that was passed as CountOutput. Click_Throw_Away resets the counter to it
    /// afterwards.
    /// </summary>
    public static int LAST_CountOutput = 0;

    /// <summary>
    /// Moved by Show_Refresh_Equipment_Universal to one of three heights, depending on which of the
    /// main and perk slots are visible.
    /// </summary>
    public Transform SlotPositionCalibration;

    /// <summary>
    /// Price labels that Click_HIRE_BTN fills with the prices of crew ranks C2, C3 and C4.
    /// </summary>
    public Text[] Hire_Price_output;
    private Text CurrentPricer;
    /// <summary>
    /// When true, Click_HIRE_BTN hires into the boarding deck instead of the weaker of the sail and
    /// gun decks.
    /// </summary>
    public bool needHireToAbordDeck;

    /// <summary>
    /// Deck a new hire goes to. Click_HIRE_BTN maps the chosen C rank onto the A (boarding), P
    /// (sail) or C (gun) rank of the same tier.
    /// </summary>
    private enum DeckType
    {
        SAIL = 0,
        BOARDING_DECK = 1,
        GUN_DECK = 2,
    }

    public Color Normal_text { get { return Normal_text_PC; } }

    /// <summary>
    /// Exposes the working profile, which may be the loaded one or one set through
    /// SetSpecialProfile.
    /// </summary>
    public SaveDataProfile Profile
    {
        get { return profile; }
    }

    //Скролл корабельных аксессуаров
    private static float PushSide = 0;

    /// <summary>
    /// Queues a scroll of the item list. Update eases PushSide toward zero and moves the list by
    /// each frame's change, so a step of 200 slides the list about 200 units right over several
    /// frames; calls made before it settles add up.
    /// </summary>
    public void Click_Prev(float step = 200)
    {
        PushSide += step;
    }

    /// <summary>
    /// Same as Click_Prev in the other direction: the negative PushSide moves the list left as it
    /// eases back to zero.
    /// </summary>
    public void Click_Next(float step = 200)
    {
        PushSide -= step;
    }

    public UnityEngine.UI.Text PiastrOutput
    {
        get { return PiastrOutputPC; }
    }

    /// <summary>
    /// Shows the message for the id-th active totem buff, counting only buffs with time left, so
    /// ids match the order in which ShowBufsFrom lays out the buttons. With remaining times [0, 30,
    /// 0, 10], id 0 opens "Buf_1" and id 1 opens "Buf_3". An id beyond the active count shows
    /// nothing.
    /// </summary>
    public void ClickBuf(int id)
    {
        int accum = 0;
        for (int i = 0; i < profile.totemBuffs.Length; i++)
        {
            if (profile.totemBuffs[i].Get() > 0)
            {
                if (accum == id)
                {
                    H_Message.ShowMessage("Buf_" + i.ToString(), "ok", null, null);
                    return;
                }
                accum += 1;
            }
        }
    }

    /// <summary>
    /// Показывает бафы начиная с позиции "BufNumber" - начальная позиция списка кнопок
    /// </summary>
    /// <param name="bufNumber"></param>
    private void ShowBufsFrom(int bufNumber)
    {
        // Every button is hidden first, so buffs that have run out disappear. Then one button per
        // buff with time left is shown, in buff order.
        if (TotBufsBtns != null)
        {
            for (int cntr = 0; cntr < TotBufsBtns.Length; cntr++)
            {
                if (TotBufsBtns[cntr] != null)
                    TotBufsBtns[cntr].gameObject.SetActive(false);
            }

            // Button position for the next active buff. It starts at bufNumber, and RefreshBufs
            // passes 0.
            int accumulator = bufNumber;

            if (profile != null && profile.totemBuffs != null)
            {
                for (int cntr_tot = 0; cntr_tot < profile.totemBuffs.Length; cntr_tot++)
                {
                    if (profile.totemBuffs[cntr_tot] != null)
                    {
                        // Seconds left for this buff; zero or less means inactive and the buff
                        // gets no button.
                        int left_sec = profile.totemBuffs[cntr_tot].Get();
                        if (left_sec > 0)
                        {
                            if (TotBufsBtns[accumulator] != null)
                            {
                                TotBufsBtns[accumulator].gameObject.SetActive(true);
                                // The icon comes from Explore.Singletone.TotPowIcons at the buff's
                                // own index, so that table has to cover every buff index in the
                                // profile.
                                TotBufsBtns[accumulator].sprite = Explore.Singletone.TotPowIcons[cntr_tot];
                            }
                            if (TotBufsTimers[accumulator] != null)
                            {
                                // 140 seconds counts as a full timer, so 70 seconds left gives a
                                // fill of 0.5. Image clamps larger values to a full fill.
                                TotBufsTimers[accumulator].fillAmount = left_sec / 140f;
                            }
                            accumulator += 1;
                            // Six buttons at most; further active buffs get no button.
                            if (accumulator == 6)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called every five seconds from Update, always starting at the first button.
    /// </summary>
    public void RefreshBufs()
    {
        ShowBufsFrom(0);
    }

    public void SetActiveMoneyPanel(bool status)
    {
        MoneyOut.SetActive(status);
    }

    public bool NeedRepair
    {
        // True when hull or sail HP is below its maximum. Team HP is not part of the check.
        get { return T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() || T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get(); }
    }

    public Button GetHelpButtonMobile => helpButtonMobile;

    public HelpContentData CurrentHelpDataMobile
    {
        get { return currentHelpDataMobile; }
        // Storing new help data also hides the mobile help button.
        set
        {
            currentHelpDataMobile = value;
            helpButtonMobile.gameObject.SetActive(false);
        }
    }

    public void HelpButtonMobileOnClick()
    {
    }

    /// <summary>
    /// Moves every stack at location 0 (the ship, as RecalcMass counts it) that no equipment slot
    /// links into the current town's storage. Items flagged _CantThrowAway are skipped, as are the
    /// kinds listed below: cosmetics, flags, factions, herbs, crew, officers, ships and XP points.
    /// Nothing happens outside a town, where InTown_SAVEINDEX is -1.
    /// </summary>
    public  void DropAllToStorage()
    {
        if (Events.InTown_SAVEINDEX != -1)
        {
            for (int cntr = 0; cntr < profile.itemWhere.Length; cntr++)
            {
                if (profile.itemWhere[cntr].Get() == 0)
                {
                    bool in_slot = false;
                    // A record linked from any slot counts as equipped and stays aboard.
                    for (int cntr2 = 0; cntr2 < profile.allSlotsEqIndx.Length; cntr2++)
                    {
                        if (profile.allSlotsEqIndx[cntr2].Get() == cntr)
                        {
                            in_slot = true;
                            break;
                        }
                    }

                    if (!in_slot)
                    {
                        // A negative product id marks an empty record.
                        if (profile.itemProduct[cntr].Get() >= 0)
                        {

                            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[cntr].Get()];
                            if (
                                !tovar._CantThrowAway &&

                                tovar._Type != AWE_global.SlotType.Case_color &&
                                tovar._Type != AWE_global.SlotType.decor_aura &&
                                tovar._Type != AWE_global.SlotType.decor_bort &&
                                tovar._Type != AWE_global.SlotType.decor_nose &&
                                tovar._Type != AWE_global.SlotType.decor_patch &&
                                tovar._Type != AWE_global.SlotType.decor_water &&
                                tovar._Type != AWE_global.SlotType.Flag &&
                                tovar._Type != AWE_global.SlotType.Fraction &&
                                tovar._Type != AWE_global.SlotType.Herb &&
                                tovar._Type != AWE_global.SlotType.Officer_Abordage &&
                                tovar._Type != AWE_global.SlotType.Officer_Canon &&
                                tovar._Type != AWE_global.SlotType.Officer_Parus &&
                                tovar._Type != AWE_global.SlotType.SHIP &&
                                tovar._Type != AWE_global.SlotType.Team_Abordage &&
                                tovar._Type != AWE_global.SlotType.Team_Canon &&
                                tovar._Type != AWE_global.SlotType.Team_Parus &&
                                tovar._Type != AWE_global.SlotType.Team_wunded &&
                                tovar._Type != AWE_global.SlotType.XP_poin
                                )
                            {
                                // The amount is the item's whole count at location 0 looked up by
                                // system index, not just this record's count, so all records of
                                // that item are moved by the first one found.
                                int amount = profile.GetTowarCountUNIVERSAL(tovar._SysIndex, 0);
                                profile.DecTowarUNIVERSAL(tovar._SysIndex, amount, 0);
                                profile.AddTovarUNIVERSAL(tovar._SysIndex, amount, Events.InTown_SAVEINDEX, false, false);
                            }
                            
                        }
                    }
                }
            }
            // After the moves, cargo mass is recomputed and both the hold and storage lists are
            // redrawn.
            RecalcMass();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
    }

    /// <summary>
    /// Reverse of DropAllToStorage: every stack in the current town's storage goes back to location
    /// 0, except crew ranks and XP points. Load can then exceed capacity, and RecalcMass raises the
    /// overload notice.
    /// </summary>
    public void DropAllToTrum()
    {
        if (Events.InTown_SAVEINDEX != -1)
        {
            for (int cntr = 0; cntr < profile.itemWhere.Length; cntr++)
            {
                if (profile.itemWhere[cntr].Get() == Events.InTown_SAVEINDEX)
                {

                    if (profile.itemProduct[cntr].Get() >= 0)
                    {
                        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[cntr].Get()];
                        if (
                            tovar._Type != AWE_global.SlotType.Team_Abordage &&
                            tovar._Type != AWE_global.SlotType.Team_Canon &&
                            tovar._Type != AWE_global.SlotType.Team_Parus &&
                            tovar._Type != AWE_global.SlotType.XP_poin
                            )
                        {
                            int amount = profile.GetTowarCountUNIVERSAL(tovar._SysIndex, Events.InTown_SAVEINDEX);
                            profile.DecTowarUNIVERSAL(tovar._SysIndex, amount, Events.InTown_SAVEINDEX);
                            profile.AddTovarUNIVERSAL(tovar._SysIndex, amount, 0, false, false);
                        }
                   
                    }
                }
            }

            RecalcMass();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
    }

    /// <summary>
    /// Counts the quests the current town could offer now and shows the number on the quest alert.
    /// The alert is hidden when the count is zero or when outside a town. For each of ten quest
    /// numbers, the quest's event must exist and be neither active nor on cooldown, and the quest
    /// must pass a reputation or town-level gate.
    /// </summary>
    public int CountAvailableQwests()
    {
        // Stays -1 when there is no town event, which selects the town-level gate below.
        int SomeFraction = -1;

        if (Events.Town_Event != null)
        {
            SomeFraction = Events.InTownFortFraction;
        }


        int AvailableQwestsCount = 0;

        // In tournament mode nothing is counted and the result is 0.
        if (!H_Network.TournamentMode && SomeFraction != -2) // Если в полигоне фракция становится -2, это значит что это полигон.
        {
            for (int i = 0; i < 10; i++)
            {
                bool availableByReputation = true;
                // Faction towns gate by reputation: quests 1-2 need at least -1000, 3-4 at least
                // 0, 5-6 at least 250, 7-8 at least 500, and 9-10 at least 750. With reputation
                // 300, quests 1 to 6 pass and 7 to 10 fail.
                if (SomeFraction >= 0)
                {
                    switch (i)
                    {
                        case 0:
                        case 1:
                            availableByReputation = SavesManager.Fractions.fractionToPlayer[SomeFraction].Get() >= -1000;
                            break;
                        case 2:
                        case 3:
                            availableByReputation = SavesManager.Fractions.fractionToPlayer[SomeFraction].Get() >= 0;
                            break;
                        case 4:
                        case 5:
                            availableByReputation = SavesManager.Fractions.fractionToPlayer[SomeFraction].Get() >= 250;
                            break;
                        case 6:
                        case 7:
                            availableByReputation = SavesManager.Fractions.fractionToPlayer[SomeFraction].Get() >= 500;
                            break;
                        case 8:
                        case 9:
                            availableByReputation = SavesManager.Fractions.fractionToPlayer[SomeFraction].Get() >= 750;
                            break;
                    }
                }
                else
                {
                    // Without a faction, the town level gates them: quests 1-3 open at level 0,
                    // 4-6 at level 1, 7-8 at level 2 and 9-10 at level 3.
                    switch (i)
                    {
                        case 0:
                        case 1:
                        case 2:
                            availableByReputation = profile.town.TownLevel.Get() >= 0;
                            break;
                        case 3:
                        case 4:
                        case 5:
                            availableByReputation = profile.town.TownLevel.Get() >= 1;
                            break;
                        case 6:
                        case 7:
                            availableByReputation = profile.town.TownLevel.Get() >= 2;
                            break;
                        case 8:
                        case 9:
                            availableByReputation = profile.town.TownLevel.Get() >= 3;
                            break;
                    }
                }

                // Default event id, e.g. "Frac_2_1" for faction 2, quest 1. Map 3 adds the "DLC"
                // prefix, the player's own town uses "DLC_Town_Quest_N", and fraction -2 uses
                // "t_quest_N".
                string event_name = "Frac_" + SomeFraction.ToString() + "_" + (i + 1).ToString();

                if (profile.map.currentMapNumber == 3)
                {
                    event_name = "DLC" + event_name;
                }
                else if (OurTownScript.Singleton.InOurTown())
                {
                    event_name = "DLC_Town_Quest_" + (i + 1);
                } 
                else if (SomeFraction == -2) // полигон
                {
                    event_name = "t_quest_" + (i + 1);
                }

                // Cooldown event id. Normally it is the quest id plus "_culldown". Map 3 builds it
                // as "Drac_<faction>_<n>_culldown". In the player's own town, "_cooldown" is
                // appended instead; this check comes last, so it wins over the map-3 form.
                string event_name_QD = event_name + "_culldown";
                if (profile.map.currentMapNumber == 3)
                {
                    event_name_QD = "Drac_" + SomeFraction.ToString() + "_" + (i + 1).ToString() + "_culldown";
                }
                if (OurTownScript.Singleton.InOurTown())
                {
                    event_name_QD = event_name + "_cooldown";
                }

                bool event_available = false;
                bool event_found = false;

                // If the quest event is found with ENABLE equal to 1, it is already running. If
                // the event is absent, event_found stays false and the quest is not counted at
                // all.
                List<NewEvent> NE_list = Events.Singletone.NewEventsList;
                int NE_len = NE_list.Count;
                for (int j = 0; j < NE_len; j++)
                {
                    NewEvent NE_item = NE_list[j];
                    if (NE_item.ID == event_name)
                    {
                        event_found = true;
                        if (NE_item.ENABLE.Get() != 1)
                        {
                            break;
                        }
                        event_available = true;
                        break;
                    }
                }

                // An enabled cooldown event blocks the quest as well.
                for (int j = 0; j < NE_len; j++)
                {
                    NewEvent NE_item = NE_list[j];
                    if (NE_item.ID == event_name_QD)
                    {
                        if (NE_item.ENABLE.Get() == 1)
                        {
                            event_available = true;
                            break;
                        }
                    }
                }

                // Counted only when the event exists, is not running, has no active cooldown and
                // passes the gate.
                if (!event_available && availableByReputation && event_found)
                {
                    AvailableQwestsCount += 1;
                }
            }
        } 
        else if (!H_Network.TournamentMode && SomeFraction == -2)
        {
            // Fraction -2 outside tournament mode reports exactly one quest.
            AvailableQwestsCount = 1;
        }

        // The alert is shown only in town with a nonzero count; the count is returned either way.
        if (AvailableQwestsCount == 0 || !Events.InTown)
        {
            AvailableQwestsCounter.gameObject.SetActive(false);
        }
        else if (Events.InTown)
        {
            AvailableQwestsCounter.gameObject.SetActive(true);
            AvailableQwestsCounter.Text = AvailableQwestsCount.ToString();
        }

        return AvailableQwestsCount;
    }

    /// <summary>
    /// Shows one message listing each trade good that LAST_InList costs, with how many of it are at
    /// location 0. Nothing is shown for items without goods in their price. LAST_InList has to be
    /// set.
    /// </summary>
    public	void ShowInfo()
    {
        if (LAST_InList._Price_TOW.Length != 0)
        {
            string msg = H_Localization.GetTextLang("Require_tow", "") + "\n";
            for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
            {
                msg += "\n";
                Tovar tovar = LAST_InList._Price_TOW[i];
                int current_count = profile.GetTowarCountUNIVERSAL(tovar._SysIndex, 0);
                msg += H_Localization.GetTextLang(tovar._ID, "");
                msg += " ( " + H_Localization.GetTextLang("have", "") + " " + current_count + " )";
            }

            H_Message.ShowMessage(msg, "ok", null, null);
        }
    }

    /// <summary>
    /// Вызмвает окно торговли с массой от 1 до max и добавлением этой массы в указанный товар
    /// </summary>
    /// <param name="Max">Верхняя граница счетчика</param>

    public void Call_Universal_Counter(int Max)
	{
		// A negative maximum becomes 0. The slider's range is then set, and its value is raised to
		// the maximum when below, so the counter opens at the full amount. Counter_On_Change
		// recomputes the prices for that amount.
		if (Max <= 0)
		{
			Max = 0;
		}

		NEW_UI_aditional.singletne.FF_ProgressbarText.text				    = Max.ToString();
		NEW_UI_aditional.singletne.FF_ProgressbarSlider.maxValue		    = Max;

		if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.value < Max)
		{
			NEW_UI_aditional.singletne.FF_ProgressbarSlider.value = Max;		
		}

		Counter_On_Change();
	}

    public void Dec_valuer()
    {
        // One step down, or five with left Shift held. The Slider keeps the value inside its
        // range, and the prices are redrawn.
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value -= 1;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value -= 4;
        }
        Counter_On_Change();
    }

    public void Inc_valuer()
    {
        // One step up, or five with left Shift held. The value is clamped by the Slider and the
        // prices are redrawn.
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value += 1;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            NEW_UI_aditional.singletne.FF_ProgressbarSlider.value += 4;
        }
        Counter_On_Change();
    }

    /// <summary>
    /// Redraws the buy and sell totals and the material needs for the slider amount of
    /// PredlogItem.CURRENT. It logs and returns early if the profile, the UI or the current item is
    /// missing.
    /// </summary>
    public void Counter_On_Change()
	{
        if (profile == null)
        {
            Debug.LogError("profile is null");
            return;
        }
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        if (ui == null)
        {
            Debug.LogError("NEW_UI_aditional.singletne is null");
            return;
        }
        Tovar pCurrent = PredlogItem.CURRENT;
        if (pCurrent == null)
        {
            Debug.LogError("PredlogItem.CURRENT is null");
            return;
        }

        int _price = pCurrent._Price.Get();
        int _price_sell = pCurrent._Price_SELL.Get();

        ui.FF_ProgressbarText.text = ui.FF_ProgressbarSlider.value.ToString();

		// The buy total is rounded once over price, amount and town offer. For example, price 100
		// with offer 1.2 and 3 units gives 360, next to the unit line "120x3=".
		ui.FF_BuySimple_price_all.text  = UnityEngine.Mathf.RoundToInt(_price * ui.FF_ProgressbarSlider.value * Events.InTown_serv_OFFER).ToString();
		ui.FF_BuySimple_price.text		= UnityEngine.Mathf.RoundToInt(_price * Events.InTown_serv_OFFER).ToString() + "x" + ui.FF_ProgressbarSlider.value.ToString() + "=";

        // Item 353 sells for a fixed 120 per unit everywhere except map 3, as in all the sell
        // methods, so 4 units show 480.
        if (pCurrent._SysIndex == 353 && profile.map.currentMapNumber != 3)
        {
            ui.FF_Sell_price_all.text = (120 * ui.FF_ProgressbarSlider.value).ToString();
            ui.FF_Sell_price.text = "120x" + ui.FF_ProgressbarSlider.value.ToString() + "=";
        }
        else
        {
            // The sell price is rounded per unit and then multiplied, the same order the sell
            // methods use, so the total shown matches what is paid out.
            ui.FF_Sell_price_all.text = (UnityEngine.Mathf.RoundToInt(_price_sell * Events.InTown_serv_OFFER) * ui.FF_ProgressbarSlider.value).ToString();
            ui.FF_Sell_price.text = UnityEngine.Mathf.RoundToInt(_price_sell * Events.InTown_serv_OFFER).ToString() + "x" + ui.FF_ProgressbarSlider.value.ToString() + "=";
        }

		// НЕОБХОДИМЫЕ РЕСУРСЫ РЕАЛИЗАЦИЯ

		for (int i = 0; i < 3; i++)
		{														
			ui.FF_BuySimple_tovar [i].SetActive(false);
		}

		// One row per trade good in the price. There are three rows, so _Price_TOW can list at
		// most three goods. Each row shows the per-unit count times the slider value.
		for (int i = 0; i < pCurrent._Price_TOW.Length; i++)
		{		
			ui.FF_BuySimple_tovar [i].SetActive (true);	
            SetIconTovar(pCurrent._Price_TOW[i], ui.FF_BuySimple_tovar_icon[i], false);
            ui.FF_BuySimple_tovar_text [i].text = (pCurrent._Price_TOW_cnt [i].Get() * ui.FF_ProgressbarSlider.value).ToString ();
		}	

		// The buy total turns red when the piastres for the whole amount are short, and a warm
		// tone otherwise.
		if (profile.IsEnoughPiastres(UnityEngine.Mathf.RoundToInt(_price * Events.InTown_serv_OFFER * ui.FF_ProgressbarSlider.value), false))
		{
			ui.FF_BuySimple_price_all.color = new Color32 (255, 208, 137, 255);
		}
		else
		{
			ui.FF_BuySimple_price_all.color = Color.red;
		}

		for (int i = 0; i < pCurrent._Price_TOW.Length; i++)
		{	
			// Each material row turns red when location 0 holds fewer than the amount needs; for
			// example, 2 per unit times 3 units needs 6.
			if (profile.GetTowarCountUNIVERSAL (pCurrent._Price_TOW[i]._SysIndex, 0) >= UnityEngine.Mathf.RoundToInt(pCurrent._Price_TOW_cnt [i].Get() * ui.FF_ProgressbarSlider.value))
			{
				ui.FF_BuySimple_tovar_text [i].color = new Color32 (255,208,137,255);
			}
			else
			{
				ui.FF_BuySimple_tovar_text [i].color = Color.red;
			}
		}			
	}

	//УНИВЕРСАЛЬНАЯ ФУНКЦИЯ ДЛЯ ДИАЛОГОВ

	public void Show_TRUMED_TOWAR(AWE_global.SlotType type) { Show_TRUMED_TOWAR((int)type); }

	/// <summary>
	/// Opens the item dialog as a bare list: no slots (-1 and null everywhere), the list shown and
	/// rebuilt, filtered by type, and sourced from location 0 through the ListTrum flag. The
	/// dialog's CanvasGroup is then made interactable and opaque. The two sibling methods differ
	/// only in their source flag.
	/// </summary>
	public void Show_TRUMED_TOWAR(int type)
    {
        Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, false, true, false, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void Show_STORED_TOWAR(AWE_global.SlotType type) { Show_STORED_TOWAR((int)type); }

    /// <summary>
    /// Same bare list, sourced from the town storage through the ListStorage flag.
    /// </summary>
    public void Show_STORED_TOWAR(int type)
    {
        Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, false, false, true, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void Show_MARKET_TOWAR(AWE_global.SlotType type) { Show_MARKET_TOWAR((int)type); }

    /// <summary>
    /// Same bare list, sourced from the town's sale list through the ListStore flag, so buy buttons
    /// can appear.
    /// </summary>
    public void Show_MARKET_TOWAR(int type)
    {
        Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, false, false, false, false, false, true, true, (AWE_global.SlotType)type, true, false, false, 0);
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Выкинуть в трюме в шторм
    /// </summary>
    public void Click_Throw_Away()
	{
		// Removes the slider amount of the picked item from location 0, then rebuilds the list
		// with the item reselected and updates the mass. The counter is reset to LAST_CountOutput
		// either way.
		if (LAST_ListClicked && LAST_InList != null)
		{
			profile.DecTowarUNIVERSAL (LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
			Refresh_Predlog_List(LAST_InList);
			RecalcMass();
		}
	
		Call_Universal_Counter(LAST_CountOutput);
	}

	public void Click_To_STORAGE()
	{
		// Moves the slider amount from location 0 into the storage of the current town event;
		// Events.Town_Event has to be set. The list is rebuilt around the same item and the mass
		// recomputed.
		if (LAST_ListClicked && LAST_InList != null)
		{
			profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
			profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex, false, true);
			Refresh_Predlog_List(LAST_InList);
			RecalcMass();
		}	
	}

	public void Click_To_STORAGE(int value)
	{
		// Same move, with an explicit amount instead of the slider value.
		if (LAST_ListClicked && LAST_InList != null)
		{
			profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, 0);
			profile.AddTovarUNIVERSAL( LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex, false, true);
			Refresh_Predlog_List(LAST_InList);
			RecalcMass();
		}	
	}

	public void Click_To_TRUM()
	{
		// Moves the slider amount from the current town event's storage to location 0, then
		// rebuilds the list and recomputes the mass, which can now exceed capacity.
		if (LAST_ListClicked && LAST_InList != null)
		{
			profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);
			profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0, false, true);
			Refresh_Predlog_List(LAST_InList);
			RecalcMass();
		}	
	}

	public void Click_To_TRUM(int value)
	{
		// Same move back to location 0, with an explicit amount.
		if (LAST_ListClicked && LAST_InList != null)
		{
			profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex);
			profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, value, 0, false, true);
			Refresh_Predlog_List(LAST_InList);
			RecalcMass();
		}	
	}

	/// <summary>
	/// СЪЕМ И БРОСЬ ВСВ
	/// </summary>
	public void Click_Unequip()
	{
        // Keeps the removed item so the list can reselect it after the slot has been cleared.
        Tovar _LAST_T_MP123 = LAST_T_MP123;
		// Clears the clicked slot's link in the profile; -1 means no slot was clicked and nothing
		// is unlinked.
		if (LAST_Con_MP123 != -1)
		{
            profile.allSlotsEqIndx[LAST_Con_MP123].Set(-1);
		}			

		// Any remembered main or perk slot holding the same record index is emptied too, so the
		// redrawn dialog shows it blank.
		if (LAST_Tindx_MP123 == LAST_Tindx_M)
		{
			LAST_T_M = null;
			LAST_Tindx_M = -1;
		}

		if (LAST_Tindx_MP123 == LAST_Tindx_P1)
		{
			LAST_T_P1 = null;
			LAST_Tindx_P1 = -1;
		}

		if (LAST_Tindx_MP123 == LAST_Tindx_P2)
		{
			LAST_T_P2 = null;
			LAST_Tindx_P2 = -1;
		}

		if (LAST_Tindx_MP123 == LAST_Tindx_P3)
		{
			LAST_T_P3 = null;
			LAST_Tindx_P3 = -1;
		}

        LAST_T_MP123 = null;
		LAST_Tindx_MP123 = -1;

        // Clicking the slot again reopens the dialog for the now empty slot.
        if (LAST_Con_MP123 != -1)
        {
            AllSlots_New[LAST_Con_MP123].ClickME();
        }

		Refresh_Predlog_List(_LAST_T_MP123);

		// Stats are recalculated with a deep refresh, and the UI_Equip alert flag is set to 2.
		CalculateShipParametrs(true);

        UI_Equip.needUpdateSlotsAlert = 2;
    }
    

	/// <summary>
	/// ПОМЕНЯТЬ ВСВ
	/// </summary>
	public void Click_Change_or_Equip()
	{
		// Runs only when a list item is picked, a slot is open, and the picked item differs from
		// what the slot shows. The picked record is placed at location 0 and linked from the slot,
		// then the slot is clicked again to redraw the dialog before the stats are recalculated.
		if (LAST_InList != null && LAST_Con_MP123 >= 0 && LAST_T_MP123 != LAST_InList)
		{
			profile.itemWhere[LAST_Tindx_InList] = 0;

            profile.allSlotsEqIndx[LAST_Con_MP123].Set(LAST_Tindx_InList);
            AllSlots_New[LAST_Con_MP123].ClickME();
            
            CalculateShipParametrs(true);
			// Equipping a ship changes the maximum HP, so the repair option is checked again.
			if (LAST_ListFilter == AWE_global.SlotType.SHIP)
			{
				ShowRepairOrNot();
			}
			UI_Equip.needUpdateSlotsAlert = 2;
		}		
	}

	/// <summary>
	/// ГЛАВНЫЙ СЛОТ - КЛИК - ПОКАЗАТЬ УНИВЕРСАЛЬНОЕ ОКНО
	/// </summary>
	public void ClickMainSlot()
	{
		// Reopens the dialog for the remembered main slot, keeping all the other remembered slots.
		// The count of that slot's item at location 0 is passed as the quantity. The perk versions
		// below differ only in which slot becomes the clicked one.
		if (LAST_selectable_M)
		{
			int amount_of_previos = 0;
			if (LAST_T_M != null)
				amount_of_previos = profile.GetTowarCountUNIVERSAL(LAST_T_M._SysIndex, 0);
            Show_Refresh_Equipment_Universal(LAST_Con_M, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_M, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_M, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, amount_of_previos);
		}		
	}

    /// <summary>
    /// НАВЫК - КЛИК - ПОКАЗАТЬ УНИВЕРСАЛЬНОЕ ОКНО
    /// </summary>
    public void ClickPerkSlot_1()
    {
        // Same as ClickMainSlot for perk slot 1, and only when that slot was marked selectable.
        if (LAST_selectable_P1)
        {
            int amount_of_previos = 0;
            if (LAST_T_P1 != null)
                amount_of_previos = profile.GetTowarCountUNIVERSAL(LAST_T_P1._SysIndex, 0);
            Show_Refresh_Equipment_Universal(LAST_Con_P1, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_P1, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_P1, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, amount_of_previos);
        }		
	}

    /// <summary>
    /// НАВЫК - КЛИК - ПОКАЗАТЬ УНИВЕРСАЛЬНОЕ ОКНО
    /// </summary>
    public void ClickPerkSlot_2()
    {
        // Same as ClickMainSlot for perk slot 2.
        if (LAST_selectable_P2)
        {
            int amount_of_previos = 0;
            if (LAST_T_P2 != null)
                amount_of_previos = profile.GetTowarCountUNIVERSAL(LAST_T_P2._SysIndex, 0);
            Show_Refresh_Equipment_Universal(LAST_Con_P2, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_P2, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_P2, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, amount_of_previos);
        }
	}

    /// <summary>
    /// НАВЫК - КЛИК - ПОКАЗАТЬ УНИВЕРСАЛЬНОЕ ОКНО
    /// </summary>
    public void ClickPerkSlot_3()
    {
        // Same as ClickMainSlot for perk slot 3.
        if (LAST_selectable_P3)
        {
            int amount_of_previos = 0;
            if (LAST_T_P3 != null)
                amount_of_previos = profile.GetTowarCountUNIVERSAL(LAST_T_P3._SysIndex, 0);
            Show_Refresh_Equipment_Universal(LAST_Con_P3, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3, LAST_T_P3, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null, LAST_Tindx_P3, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false, LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3, LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, true, true, true, LAST_ListFilter, false, true, false, amount_of_previos);
        }
	}

    /// <summary>
    /// КНОПКА КЛИКА ПО СЛОТУ В ЕГО ОКНЕ-ДИАЛОГЕ
    /// </summary>
    public void Slot_Click(int localF)
    {

        // Shows the details, their background and the item list. With the list just made active,
        // the close button inside the details gets hidden.
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(true);

        Close_In_describe.SetActive(!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
    }

    public void Call_MAIL_townVisit()
    {
        // Only acts when a callback is registered. It closes other windows, shows the pirate NPC
        // with its camera if one exists, hides this button and runs the callback. Call_MAIL does
        // the same for the other mail button, and logs when no callback is registered.
        if (Twn_Btn_MAIL_TownVisit_delegate != null)
        {
            this.EnterSubWindow();

            if (PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }

            Twn_Btn_MAIL_TownVisit.SetActive(false);
            Twn_Btn_MAIL_TownVisit_delegate();
        }
    }

    public void Call_MAIL()
    {
        if (Twn_Btn_MAIL_delegate != null)
        {

            this.EnterSubWindow();

            if (PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }

            Twn_Btn_MAIL.SetActive(false);
            Twn_Btn_MAIL_delegate();
        }
        else
        {
            Debug.Log("CallMail==null! fail!");
        }
    }

	public void ShowRepairOrNot()
	{
		// Repair is offered only in a town event that has the repair service and a ship with
		// damaged hull or sails.
		bool query = 
            Events.Town_Event != null && 
            Events.InTown && 
            Events.InTown_serv_repair;

		//Проверка на необходимость ремонта
		bool needRepair = false;
		if (query)
		{
			needRepair = T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() || T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get();
		}

		// *** Отключение ремонта при полном состоянии здоровья корабля (если необходимо - изменить) ***
		if (needRepair)
		{
			// needRepair can only be true when query is true, so both repair objects are shown in
			// this branch.
			NEW_UI_aditional.singletne.UI_RepairServ.SetActive(query);
			NEW_UI_aditional.singletne.UI_RepairServPiastr.SetActive(query);

		    if (query)
			{
				// The slider takes the size and position of the Repair_NOGOLD layout before the
				// repair progress is recomputed.
				NEW_UI_aditional.singletne.UI_RepairSlider.sizeDelta = NEW_UI_aditional.singletne.Repair_NOGOLD.sizeDelta;
				NEW_UI_aditional.singletne.UI_RepairSlider.anchoredPosition = NEW_UI_aditional.singletne.Repair_NOGOLD.anchoredPosition;
			}

			Services_Repair.singletone.ProgerssbarChanging();
		}
		else
		{
			// Only the main repair object is switched off here.
			NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
		}
	}

	public void CallEquipment()
	{
		// Toggle: opens the equipment window when it is closed, otherwise acts as Back. Opening
		// first closes every other sub-window through EnterSubWindow, then recalculates the stats
		// without a deep refresh and sets the mobile title. The other Call methods follow the same
		// toggle pattern.
		SelectorCONFIG.transform.position = buttonsCONFIG[5].transform.position;

		//Скрыть\Показать экран
		if (!NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
		{
			EnterSubWindow();			

			SelectorCONFIG.SetActive(true);

			CalculateShipParametrs(false);

			NEW_UI_aditional.singletne.UI_conf_equip.SetActive(true);
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_9", ""));
            PushBackActionMobile(Call_BACK);
            SetBackBtnInteractableMobile(false);
		}
		else
		{
			Call_BACK();
		}
	}

	/// <summary>
	/// Toggle for the artefact window; opening recalculates the stats so the artefact slots match
	/// the ship's artefact limit.
	/// </summary>
	public void CallArtefact()
	{
		SelectorCONFIG.transform.position = buttonsCONFIG[3].transform.position;
		//Скрыть\Показать экран
		if (!NEW_UI_aditional.singletne.UI_conf_artef.activeSelf)
		{
			EnterSubWindow();
			
			SelectorCONFIG.SetActive(true);

			CalculateShipParametrs(false);

			NEW_UI_aditional.singletne.UI_conf_artef.SetActive(true);
		}
		else
		{
			Call_BACK();
		}
	}

	public void CallDecor()
	{
        // Camera stacking is set up on every call, whether opening or closing. While the decor
        // window is open in town, the ship shows full sails; closing it turns that off before
        // going back.
        T_Core.MyShip.InitCameraStacking();
		SelectorCONFIG.transform.position = buttonsCONFIG[0].transform.position;
		//Скрыть\Показать экран
		if (!NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf)
		{
			EnterSubWindow();
			
			SelectorCONFIG.SetActive(true);

			if (Events.InTown)
			{
				T_Core.MyShip.AlwaysShowFullSails = true;
			}

			NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(true);
            PushBackActionMobile(Call_BACK);
            SetBackBtnInteractableMobile(false);
        }
		else
		{
            T_Core.MyShip.AlwaysShowFullSails = false;
			Call_BACK();
		}
	}

	/// <summary>
	/// Opens the skill window and refreshes it. Outside free exploration, the ship switches to its
	/// captain-skills view and the NPC ship camera; in free exploration the cursor is shown and
	/// unlocked instead.
	/// </summary>
	public void CallHeroXP()
	{
		SelectorCONFIG.transform.position = buttonsCONFIG[1].transform.position;
		//Скрыть\Показать экран
		if (!NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
		{
			EnterSubWindow();			

			SelectorCONFIG.SetActive(true);

			NEW_UI_aditional.singletne.UI_conf_skill.SetActive(true);

			SingletonMonoBehaviour<Skills>.Instance.RefreshSkillWindow();

            if (!Explore.Singletone.FREE_EXPLORE)
            {
                T_Core.MyShip.SetShipView(Ship.ViewType.CaptainSkills);
                H_camera.ChangeCamera("CameraNPCship");
            }
            else
            {
                H_input.Show_Cursor();
                Cursor.lockState = CursorLockMode.None; 
            }
		}
		else
		{
			Call_BACK();
		}
	}

	/// <summary>
	/// Flushes the analytics transaction buffer, then toggles the team window, closing the
	/// equipment, artefact and decor windows when opening.
	/// </summary>
	public void Call_TeamWindow()
	{
		Analytics.singletone.UseTransactionBuffer();

		SelectorCONFIG.transform.position = buttonsCONFIG[4].transform.position;

		var instance = NEW_UI_aditional.singletne;
		var teamManager = Team_managment_new.singletone;
		//Скрыть\Показать экран
		if (!instance.UI_conf_team_by_platform.activeSelf)
		{
			EnterSubWindow();

			SelectorCONFIG.SetActive(true);

			NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
			NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
			NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
			// This applies only to the PC team window. With a tavern, the tavern backgrounds are
			// shown. Without one, the panel is fixed at x 410 immediately, with current and target
			// offsets equal, so it does not slide.
			if (NEW_UI_aditional.singletne.UI_conf_team_by_platform == NEW_UI_aditional.singletne.UI_conf_team)
			{
				if (Events.InTown_serv_tabern)
				{
					teamManager.TabernBG.SetActive(true);
					teamManager.TabernBG_2.SetActive(true);
					teamManager.TabernBG_3.SetActive(true);
				}
				else
				{
					Team_managment_new.OffsetX = 410;
					Team_managment_new.TargOffsetX = 410;
					Vector3 teamMgRectPos = teamManager.GetComponent<RectTransform>().anchoredPosition;
					teamMgRectPos.x = 410;
					teamManager.GetComponent<RectTransform>().anchoredPosition = teamMgRectPos;
					teamManager.TabernBG.SetActive(false);
					teamManager.TabernBG_2.SetActive(false);
					teamManager.TabernBG_3.SetActive(false);
				}
			}

			NEW_UI_aditional.singletne.UI_conf_team_by_platform.SetActive(true);
			NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

			if (NEW_UI_aditional.singletne.UI_conf_team_by_platform == NEW_UI_aditional.singletne.UI_conf_team)
			{
				// The PC team window opens in ship-only mode, without the tavern.
				Team_managment_new.SetTabern		= false;
				Team_managment_new.SetShipOnly = true;
			}

			HideEquipmentDialog();
			Singleton.RefreshAllSlotsIcons();

            SetBackBtnInteractableMobile(false);
        }
		else
		{
			Call_BACK();
		}
	}

	/// <summary>
	/// Flushes the analytics buffer, then toggles the combined hold, storage and market window,
	/// recalculating stats and closing the other windows first.
	/// </summary>
	public void Call_Trum_Store_Storage()
	{
		Analytics.singletone.UseTransactionBuffer();

		SelectorCONFIG.transform.position = buttonsCONFIG[6].transform.position;
		//Скрыть\Показать экран
		if (!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
		{
			EnterSubWindow();

			SelectorCONFIG.SetActive(true);

			CalculateShipParametrs(false);

			NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
			NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
			NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
			NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);

			if (Events.Singletone != null && Events.InTown)
			{
				// The storage and market panels follow the town's services. The panel offset is 0
				// with a market, 428 with storage only and 295 with neither; outside a town it is
				// 295 with both panels hidden. Current and target offsets are set together, so the
				// position applies at once.
				Trum_managment_new.singletone.Storage.SetActive(Events.InTown_serv_storage);
				Trum_managment_new.singletone.NoStoreText.SetActive(true);
				Trum_managment_new.singletone.Market.SetActive(Events.InTown_serv_market);

				if (Events.InTown_serv_market)
				{
					Trum_managment_new.OffsetX = 0;
					Trum_managment_new.TargOffsetX = 0;
				}
				else if (Events.InTown_serv_storage)
				{
					Trum_managment_new.OffsetX = 428;
					Trum_managment_new.TargOffsetX = 428;
				}
				else
				{
					Trum_managment_new.OffsetX = 295;
					Trum_managment_new.TargOffsetX = 295;
				}

                Vector3 toogltrumRectPos = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                toogltrumRectPos.x = Trum_managment_new.TargOffsetX;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = toogltrumRectPos;

            }
			else
			{
				Trum_managment_new.OffsetX = 295;
				Trum_managment_new.TargOffsetX = 295;

                Vector3 toogltrumRectPos = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                toogltrumRectPos.x = Trum_managment_new.TargOffsetX;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = toogltrumRectPos;

                Trum_managment_new.singletone.Storage.SetActive(false);
				Trum_managment_new.singletone.NoStoreText.SetActive(false);
				Trum_managment_new.singletone.Market.SetActive(false);
			}

			NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(true);
			HideEquipmentDialog();
			RefreshAllSlotsIcons();
		}
		else
		{
			Call_BACK();
		}
	}

    /// <summary>
    /// Ignored while the boarding result is shown. Otherwise it leaves any sub-window through Back,
    /// frees unused assets, forces a garbage collection, hides every sub-window and shows the
    /// global map.
    /// </summary>
    public void Call_Exit()
    {
        if (!NewControlling.singletone.BoardingResult.activeSelf)
        {
            if (BackBtn.activeSelf)
            {
                Call_BACK();
            }
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

            NewGlobalMap.singletone.ShowMap(true, null, false); // Чтобы менюшку можно было посмотреть, якобы карту
        }
    }

    public void CallFactionChange()
    {
        NEW_UI_aditional.singletne.UI_fracBtnChange.ClickME();
    }

    /// <summary>
    /// The PC back button is the first child of BackBtn.
    /// </summary>
    public Button BackBtnSelf { get { return BackBtn.transform.GetChild(0).GetComponent<Button>(); } }

    public bool BackBtnInteractable
    {
        get { return BackBtnSelf.interactable; }
        set { BackBtnSelf.interactable = true; }
    }

    public void PushBackActionMobile(Action backAction)
    {
    }

    public Action PopBackActionMobile()
    {
        return null;
    }

    /// <summary>
    /// True while the PC back button is shown. Update uses it to hold the quest refresh countdown.
    /// </summary>
    public bool AnyBackButtonsActive
    {
        get { return BackBtn.activeSelf; }
    }

    public GameObject BuyShopPartButton
    {
        get { return buyShopPartButton; }
    }

    public GameObject TownUpgradeBtn
    {
        get { return townUpgradeBtn; }
    }

    public GameObject TownUpgradeBtnBack
    {
        get { return townUpgradeBtnBack; }
    }

    public void SetBackBtnInteractableMobile(bool interactable)
    {
    }

    public void RestoreBackBtnInteractableMobile()
    {
    }

    /// <summary>
    /// Common first step of each Call method. It runs pending back actions and closes screens,
    /// hides the item dialog, redraws the slots and closes every sub-window. It then shows the back
    /// button, hides both mail buttons and checks repair again.
    /// </summary>
    public void EnterSubWindow()
    {
        this.Call_BACK_All();
        this.HideEquipmentDialog();
        this.RefreshAllSlotsIcons();

        NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);

        // Leaving the skill window also leaves the first-person camera and recalculates stats with
        // a deep refresh, the same as CloseScreens does.
        if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            H_camera.CurCamera.Exit_firstPerson();
            CalculateShipParametrs(true);
        }

        NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

        this.BackBtn.SetActive(true);

        Twn_Btn_MAIL.SetActive(false);
        Twn_Btn_MAIL_TownVisit.SetActive(false);

        ShowRepairOrNot();
    }

    public void CallSettings()
    {
        H_Menu.singletone.MM_CallMenu();
    }

    /// <summary>
    /// Closes screens without the save step of Call_BACK, and reports false through result.
    /// </summary>
    public void Call_BACK(ref bool result)
    {
        this.CloseScreens();

        result = false;
    }

    public void Call_BACK()
    {
        // CloseScreens runs first, so the checks below see which windows are still open after it.
        this.CloseScreens();

        // The global save and the analytics transaction push happen only in town, with saving
        // allowed, once no sub-window is left open. A back press that only closed the item list
        // therefore does not save.
        if (!SaveLoadUtils.isDisabledSave && Events.InTown &&
            !SaveLoadUtils.isDisabledSavePreviewQuest &&
            !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf &&
            !NEW_UI_aditional.singletne.UI_conf_team_by_platform.activeSelf && 
            !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf &&
            !NEW_UI_aditional.singletne.UI_conf_equip.activeSelf &&
            !NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf &&
            !NEW_UI_aditional.singletne.UI_conf_artef.activeSelf
            )
        {
            Analytics.singletone.PushTransactionList();
            H_Core.GLOBAL_SAVE(true, true, true, true);
        }
		M_Event_ResultWin.singletone.HideCloseWinText();
    }

    public void Call_BACK_All()
    {
        // Runs and discards back actions until PopBackActionMobile returns null, then closes
        // screens.
        for (Action backAction = PopBackActionMobile(); backAction != null; backAction = PopBackActionMobile())
        {
            backAction.Invoke();
        }
        CloseScreens();
    }

    /// <summary>
    /// Closes the team effectiveness overlay, then the current layer of UI: the item dialog if it
    /// is open, otherwise every sub-window, with the camera, the pirate and the skill view
    /// restored.
    /// </summary>
    private void CloseScreens()
    {
        if (TeamEffectivityObject && TeamEffectivityObject.activeSelf)
        {
            TeamEffectivityObject.SetActive(false);
        }

        // Nothing below closes while H_input.Moving[0] is set.
        if (!H_input.Moving[0])
        {
            // Closing happens only when one of the back buttons is interactable.
            if (BackBtnSelf.interactable || BackBtnMobile.interactable)
            {
                this.SelectorCONFIG.SetActive(false);

                if (NEW_UI_aditional.singletne == null)
                {
                    Log.Out("ConfigPanel.CloseScreens() NEW_UI_aditional.singletne is null");
                    return;
                }

                // While the item list is open, only the dialog closes, so a second back press is
                // needed to close the sub-window.
                if (NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf)
                {
                    this.HideEquipmentDialog();
                    RefreshAllSlotsIcons();
                }
                else if (BackBtn.activeSelf || BackBtnMobile.interactable)
                {
                    if (PirateAnimation.singletone != null)
                    {
                        PirateAnimation.singletone.gameObject.SetActive(false);
                    }

                    if (NEW_UI_aditional.singletne.UI_conf_equip.activeSelf && NewControlling.singletone != null)
                    {
                        NewControlling.singletone.UpdatemainPanel();
                    }

                    if (NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf && T_Core.MyShip != null)
                    {
                        T_Core.MyShip.AlwaysShowFullSails = false;
                    }

                    BackBtn.SetActive(false);

                    NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);

                    NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
                    NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);

                    NEW_UI_aditional.singletne.UI_conf_team_by_platform.SetActive(false);

                    NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
                    NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
                    NEW_UI_aditional.singletne.UI_faction_change_mobile.SetActive(false);

                    // The main camera is restored only when neither the global map nor explore
                    // mode owns the view.
                    if (!NewGlobalMap.MapShowed && !Explore.ExploreMode)
                    {
                        H_camera.ChangeCamera("H_Camera_Main");
                    }
                    T_Core.MyShip.PirateOnShip.SetActive(false);
                    if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
                    {
                        NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
                        if (H_camera.CurCamera != null)
                            H_camera.CurCamera.Exit_firstPerson();
                        CalculateShipParametrs(true);
                    }

                    Twn_Btn_MAIL.SetActive(false);
                    Twn_Btn_MAIL_TownVisit.SetActive(false);
                    // Rearms the quest refresh countdown that Update runs in town.
                    InTownRefreshQwests = 0.01f;
                }
            }
        }

        // In free exploration, the cursor is hidden and locked unless the landing exit, the hold,
        // the team or the skill window still needs it. This runs even when the branches above did
        // nothing.
        if (Explore.Singletone.FREE_EXPLORE && 
            !Explore.Singletone.ExitToShipFromFreeLanding.activeSelf &&  
            !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && 
            !NEW_UI_aditional.singletne.UI_conf_team.activeSelf &&
            !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf
            )
        {
            H_input.Hide_Cursor();
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    /// <summary>
    /// Closes the item dialog and points to the journal's selected item on the global map. It
    /// collects the enabled events that have a Town command listing the item. If any of them is on
    /// the current map, the nearest one there is highlighted; otherwise the map exit toward the
    /// first event's map is highlighted.
    /// </summary>
    public void Button_GoTo()
    {
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
        bool b_event_found_on_current_map = false; // If event with tovar is on cur map
        List<NewEvent> event_list = new List<NewEvent>();
        if (Journal.selectedTovar == null)
        {
            return;
        }
        List<NewEvent> NewEvents_ = Events.Singletone.NewEventsList;
        int NewEvents_Len = NewEvents_.Count;
        for (int v = 0; v < NewEvents_Len; v++)
        {
            NewEvent NE = NewEvents_[v];
            if (NE.ENABLE == 1)
            {
                for (int p = 0; p < NE.SCR.Count; p++)
                {
                    CMD CM = NE.SCR[p];
                    if (CM.type == CommandTypes.Town)
                    {
                        for (int v2 = CM.param_tovar.Count, z = 0; z < v2; z++)
                        {
                            Tovar tov = CM.param_tovar[z];
                            if (tov._SysIndex == Journal.selectedTovar._SysIndex && tov._Type == Journal.selectedTovar._Type)
                            {
                                Log.OutDebug("" + tov._UnvrsalSysIndex);
                                // The first int parameter of a Town command is compared with the
                                // current map number.
                                if (NE.SCR[p].param_int[0] == profile.map.currentMapNumber)
                                {
                                    b_event_found_on_current_map = true;
                                }
                                // An event is added once per matching item entry, so the same
                                // event can appear more than once.
                                event_list.Add(NE);
                            }
                        }
                    }
                }
            }
        }
        Debug.Log("AAA " + event_list.Count);
        int c = event_list.Count;
        if (c == 0)
        {
            return;
        }

        GameObject visualEvent = null;

        if (b_event_found_on_current_map)
        {
            event_list = Journal.singletone.ExcludeEventsFromOtherMaps(event_list);
            c = event_list.Count;
            if (c == 0)
            {
                return;
            }

            // The event "SYS_TOWN_1" is swapped for the event "IslLost", and "SYS_TOWN_2" for
            // "IslOskolok", so those targets are located through the replacement events. Each swap
            // happens at most once.
            for (var r = 0; r < c; r++)
                if (event_list[r].ID == "SYS_TOWN_1")
                {
                    event_list.RemoveAt(r);
                    c = event_list.Count;

                    for (var base_i = 0; base_i < NewEvents_Len; base_i++)
                    {
                        NewEvent event_item = NewEvents_[base_i];
                        if (event_item.ID == "IslLost")
                        {
                            event_list.Add(event_item);
                            break;
                        }
                    }

                    break;
                }

            for (var u = 0; u < c; u++)
                if (event_list[u].ID == "SYS_TOWN_2")
                {
                    event_list.RemoveAt(u);
                    c = event_list.Count;

                    for (var base_i = 0; base_i < NewEvents_Len; base_i++)
                    {
                        NewEvent event_item = NewEvents_[base_i];
                        if (event_item.ID == "IslOskolok")
                        {
                            event_list.Add(event_item);
                            break;
                        }
                    }

                    break;
                }

            NewEvent nearestEvent = Journal.singletone.FindNearestVisualEvent(event_list);

            Log.OutDebug("Journal Find Item "
            + nearestEvent.ID);

            // The highlight target is child 8 of the visual component of the nearest event's
            // current command.
            visualEvent = nearestEvent.SCR[nearestEvent.EXE.Get()].visualComponent.transform.GetChild(8).gameObject;
        }
        else
        {
            // Not on this map: the first event's first Town command gives the target map, and the
            // exit location toward it is highlighted.
            for (int r = event_list[0].SCR.Count, u = 0; u < r; u++)
            {
                CMD CM = event_list[0].SCR[u];
                if (CM.type == CommandTypes.Town)
                {
                    visualEvent = Journal.singletone.FindMapExitLocation(CM.param_int[0]);
                    break;
                }
            }
        }

        // The map is opened if needed and the highlight set; the journal then closes and ship
        // following and the route track are cleared.
        if (!NewGlobalMap.MapShowed)
        {
            NewGlobalMap.singletone.ShowMap(true, null, false);
        }

        if (visualEvent != null)
        {
            Journal.singletone.ActivateHighlightComponentOnMap(visualEvent);
        }

        Journal.singletone.Close_Journal();
        NewGlobalMap.FallowShip = false;
        NewGlobalMap.ClearMapTrack();
    }

    /// <summary>
    /// Sprite priority: the XP icon for XP points, then the item's GetIconHere sprite, its own
    /// spriteIcon, and finally TowarsListSprite at _IconID. When none of these applies, the
    /// renderer keeps its previous sprite. A null item gets NullSprite.
    /// </summary>
    public static void SetIconTovar(Tovar t, SpriteRenderer where, bool SetRot = true)
    {
        if (t == null)
        {
            where.sprite = Singleton.NullSprite;
            return;
        }

        if (t._Type == AWE_global.SlotType.XP_poin)
        {
            where.sprite = H_Notify.singletone.XP_Icon;
        }
        else if (t.GetIconHere != null)
        {
            where.sprite = t.GetIconHere.spriteIcon;
        }
        else if (t.spriteIcon != null)
        {
            where.sprite = t.spriteIcon;
        }
        else if (t._IconID >= 0)
        {
            where.sprite = Singleton.TowarsListSprite[t._IconID];
        }

        // Flags and faction banners turn -90 degrees when SetRot is true. Every other case resets
        // the rotation, so a reused renderer drops an old rotation.
        int rot_angle = 0;
        if (t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
        {
            rot_angle = -90;
        }

        if (SetRot && rot_angle != 0)
        {
            where.transform.rotation = Quaternion.Euler(0f, 0f, rot_angle);
        }
        else
        {
            where.transform.rotation = H_math.ZeroAngle;
        }
    }

    /// <summary>
    /// Same priority as SetIconTovar, without touching any object. Returns null when the item is
    /// null or has no icon source.
    /// </summary>
    public static Sprite GetIconTovar(Tovar t)
    {
        if (t == null)
        {
            return null;
        }

        if (t._Type == AWE_global.SlotType.XP_poin)
        {
            return H_Notify.singletone.XP_Icon;
        }
        else if (t.GetIconHere != null)
        {
            return t.GetIconHere.spriteIcon;
        }
        else if (t.spriteIcon != null)
        {
            return t.spriteIcon;
        }
        else if (t._IconID >= 0)
        {
            return Singleton.TowarsListSprite[t._IconID];
        }

        return null;
    }

    /// <summary>
    /// Image variant. A null item sets NullSprite and hides the image; any other item shows it
    /// again. A null image is ignored.
    /// </summary>
    public static void SetIconTovar(Tovar t, Image where, bool SetRot = true)
    {
        if (t == null)
        {
            if (where != null)
            {
                where.sprite = Singleton.NullSprite;
                where.gameObject.SetActive(false);
            }
            return;
        }

        if (where != null)
        {
            where.gameObject.SetActive(true);

            if (t._Type == AWE_global.SlotType.XP_poin)
            {
                where.sprite = H_Notify.singletone.XP_Icon;
            }
            else if (t.GetIconHere != null)
            {
                where.sprite = t.GetIconHere.spriteIcon;
            }
            else if (t.spriteIcon != null)
            {
                where.sprite = t.spriteIcon;
            }
            else if (t._IconID >= 0)
            {
                where.sprite = Singleton.TowarsListSprite[t._IconID];
            }

            int rot_angle = 0;
            if (t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
            {
                rot_angle = -90;
            }

            if (SetRot && rot_angle != 0)
            {
                where.transform.rotation = Quaternion.Euler(0f, 0f, rot_angle);
            }
            else
            {
                where.transform.rotation = H_math.ZeroAngle;
            }
        }
    }

    /// <summary>
    /// Appends one formatted stat line to intout, or nothing when the value is 0. The line is an
    /// optional color tag, a '+' for positive values when havePlus is set, the number, the ending,
    /// three spaces when spaces is set, and then the localized label with a newline.
    /// </summary>
    public static void param(ref string intout, int param, string lang, string ending = "", bool havePlus = true, bool smallNumber = false, bool verySmallNumber = false, string colored = "", bool spaces = true)
    {
        string colorBegin = "";
        string colorEnd = "";

        string maybePlusValue = "";
        string reformatedAmount = "";

        if (havePlus && param > 0)
        {
            maybePlusValue = "+";
        }

        if (colored != "")
        {
            colorBegin = "<color=" + colored + ">";
            colorEnd = "</color>";
        }

        // With spaces set, the ending gets a leading space, e.g. "%" becomes " %".
        if (spaces)
        {
            ending = " " + ending;
        }

        if (param != 0)
        {
            StringBuilder tmp = new StringBuilder(30);
            tmp.Append(colorBegin);
            tmp.Append(maybePlusValue);

            // smallNumber shows tenths and verySmallNumber hundredths: 15 gives 1.5 and 20 gives
            // 2.0, while 250 with verySmallNumber gives 2.5 and 300 gives 3.0. Whole results get
            // ".0" appended, so every scaled number shows a decimal part.
            if (!smallNumber)
            {
                reformatedAmount = param.ToString();
            }
            else
            {
                if (verySmallNumber)
                {
                    if (param - (param / 100) * 100 != 0)
                    {
                        reformatedAmount = (param * 0.01f).ToString();
                    }
                    else
                    {
                        reformatedAmount = (param * 0.01f).ToString() + ".0";
                    }
                }
                else
                {
                    if (param - (param / 10) * 10 != 0)
                    {
                        reformatedAmount = (param * 0.1f).ToString();
                    }
                    else
                    {
                        reformatedAmount = (param * 0.1f).ToString() + ".0";
                    }
                }
            }

            tmp.Append(reformatedAmount);
            tmp.Append(ending);
            tmp.Append(colorEnd);

            if (spaces)
            {
                tmp.Append("   ");
            }

            tmp.Append(H_Localization.GetTextLang(lang, ""));
            tmp.Append("\n");

            intout += tmp.ToString();
            tmp.Clear();
        }
    }

    /// <summary>
    /// Two-column variant of param. The localized label goes to intout_Name and the value to
    /// intout1, one line each, so the two columns stay aligned line by line. The '+' and scaling
    /// rules are the same; the ending always gets a leading space, and no color is used.
    /// </summary>
    public static void paramDual(ref string intout_Name, ref string intout1, int param1, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        Ending = " " + Ending;

        if (param1 != 0)
        {
            intout_Name += H_Localization.GetTextLang(lang, "") + "\n";
            if (SmallNumber == false)
            {
                if (param1 > 0 & HavePlus == true)
                {
                    intout1 += "+" + param1.ToString() + Ending + "\n";
                }
                else
                {
                    intout1 += param1.ToString() + Ending + "\n";
                }
            }
            else
            {
                if (VerySmallNumber == true)
                {
                    if (param1 - (param1 / 100) * 100 != 0)
                    {
                        if (param1 > 0 & HavePlus == true)
                        {
                            intout1 += "+" + ((float)param1 * 0.01f).ToString() + Ending + "\n";
                        }
                        else
                        {
                            intout1 += ((float)param1 * 0.01f).ToString() + Ending + "\n";
                        }
                    }
                    else
                    {
                        if (param1 > 0 & HavePlus == true)
                        {
                            intout1 += "+" + ((float)param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                        }
                        else
                        {
                            intout1 += ((float)param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                        }
                    }
                }
                else
                {
                    if (param1 - (param1 / 10) * 10 != 0)
                    {
                        if (param1 > 0 & HavePlus == true)
                        {
                            intout1 += "+" + ((float)param1 * 0.1f).ToString() + Ending + "\n";
                        }
                        else
                        {
                            intout1 += ((float)param1 * 0.1f).ToString() + Ending + "\n";
                        }
                    }
                    else
                    {
                        if (param1 > 0 & HavePlus == true)
                        {
                            intout1 += "+" + ((float)param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                        }
                        else
                        {
                            intout1 += ((float)param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the describe panel for desc_CURRENT: the name, then a label column and a value column
    /// built by paramDual, grouped by the flags. With no current item, the texts are cleared.
    /// </summary>
    public void GenerateDescription_NEW(ref Text TovName, ref Text Out_Title, ref Text Out_1, bool Movement = true, bool ShootParam = true, bool TelegraphParam = true, bool TeamAbordageInfo = true, bool DefenceInfo = true, bool TeamCountParams = true, bool ArtefactInfo = true, bool ShipParams = true, bool Effectivity = true, bool Zoom = true, bool mass = true)
    {
        string intout_Name = "";
        string intout_box = "";

        if (desc_CURRENT != null)
        {
            // The '+' is left off for main-slot ships, cannonballs, artefacts and zoom items.
            // Perk-slot items, whose category is not 0, show it.
            bool canUsePlus = desc_CURRENT == null ||
                              desc_CURRENT._PerkSlotCategory != 0 ||
                              ((desc_CURRENT._Type != AWE_global.SlotType.SHIP) &&
                              (desc_CURRENT._Type != AWE_global.SlotType.Canonballs) &&
                              (desc_CURRENT._Type != AWE_global.SlotType.Artefact) &&
                              (desc_CURRENT._Type != AWE_global.SlotType.Zoom));

            // Item ids containing "2020Herb" all use the "Herb_1" name.
            if (desc_CURRENT._ID.Contains("2020Herb"))
                TovName.text = H_Localization.GetTextLang("Herb_1", "...");
            else
                TovName.text = H_Localization.GetTextLang(desc_CURRENT._ID, "...");

            if (Movement == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Speed, "_Speed", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Maneur, "_Maneur", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ParusOpening, "_ParusOpening", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._TrumExtension, "_TrumExtension", "", canUsePlus);
                // Loot search is shown with a '+' regardless of the item kind.
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._LootSearching, "_LootSearching", "%", true);
            }
            if (ShootParam == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._damage_case, "_damage_case", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._damage_parus, "_damage_parus", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._damage_team, "_damage_team", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ReloadSpeed, "_ReloadSpeed", H_Localization.GetTextLang("sec", ""), canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._distance, "_distance", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._CanonsShootCount, "_CanonsShootCount", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Rotate_limit, "_Rotate_limit", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Rotate_speed, "_Rotate_speed", "", canUsePlus, true);
            }
            if (TelegraphParam == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ShootZone_Wide, "_ShootZone_Wide", "", canUsePlus, true);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Precision, "_Shoot_Precis", "%", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec", ""), canUsePlus, true);
            }
            if (TeamAbordageInfo == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._AbordDmg_shoot, "_AbordReload", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._AbordDamage_min, "_AbordDamage_min", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._AbordDamage_max, "_AbordDamage_max", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._TeamXP, "_TeamXP", "", canUsePlus);
            }
            if (DefenceInfo == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ParuHP, "_ParuHP", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._TeamHP, "_TeamHP", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._CaseHP, "_CaseHP", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Def_pars, "_Def_pars", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Def_team, "_Def_team", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Def_case, "_Def_case", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._RepairCase, "_RepairCase", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._RepairPars, "_RepairPars", "", canUsePlus);
            }
            if (TeamCountParams == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._TeamMAX, "_TeamMAX", "", canUsePlus);
            }
            if (ArtefactInfo == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ArtefEnergyCost, "_ArtefEnergyCost", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ArtefMagicMax, "_ArtefMagicMax", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ArtefMagicPow, "_ArtefMagicRes", "%", canUsePlus);
                // Cooldown is shown in tenths with its sign, so 25 becomes +2.5 followed by the
                // localized seconds label.
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec", ""), true, true);
            }
            if (ShipParams == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._PrecissionOnUs, "_PrecissionOnUs", "%", canUsePlus);
            }
            if (Effectivity == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ReqEffect_pars, "_ReqEffect_pars", "", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ReqEffect_case, "_ReqEffect_case", "", canUsePlus);
            }
            if (Zoom == true)
            {
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Zoom, "_Zoom", "x", canUsePlus);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec", ""), canUsePlus, true);
            }
            if (mass == true)
            {
                // A blank line in both columns separates mass and prices from the stats. Mass is
                // in hundredths, and prices never get a '+'.
                intout_Name += "\n";
                intout_box += "\n";

                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Mass, "_Mass", "", false, true, true);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Price.Get(), "_PriceBuy", "", false);
                paramDual(ref intout_Name, ref intout_box, desc_CURRENT._Price_SELL.Get(), "_Price", "", false);
            }

            Out_Title.text = intout_Name;
            Out_1.text = intout_box;
        }
        else
        {
            TovName.text = "";
            Out_Title.text = " ";
            Out_1.text = " ";
        }
    }

	/// <summary>
	/// One-column variant that returns a string: the optional name, the optional localized
	/// description followed by a blank line, then the same stat groups through param. T must not be
	/// null.
	/// </summary>
	public string GenerateDescription(Tovar T,
									  bool name = true,
									  bool desc = true,
		                              bool Movement = true,
		                              bool ShootParam = true,
		                              bool TelegraphParam = true,
		                              bool TeamAbordageInfo = true,
		                              bool DefenceInfo = true,
		                              bool TeamCountParams = true,
		                              bool ArtefactInfo = true,
		                              bool ShipParams = true,
		                              bool Effectivity = true,
		                              bool Zoom = true,
                                      bool mass = true)
	{
		string intout = "";

        bool canUsePlus = T._PerkSlotCategory != 0 ||
            ((T._Type != AWE_global.SlotType.SHIP) &&
            (T._Type != AWE_global.SlotType.Canonballs) &&
            (T._Type != AWE_global.SlotType.Artefact) &&
            (T._Type != AWE_global.SlotType.Zoom));

        if (name)
        {
            intout += H_Localization.GetTextLang(T._ID, "...") + "\n";
        }

        if (desc && T._Desc.Length > 0)
        {
            intout += H_Localization.GetTextLang(T._Desc, "") + "\n\n";
        }

		if (Movement == true)
		{
			param(ref intout, T._Speed, "_Speed", "", canUsePlus);
			param(ref intout, T._Maneur, "_Maneur", "", canUsePlus);
			param(ref intout, T._ParusOpening, "_ParusOpening", "", canUsePlus);
			param(ref intout, T._TrumExtension, "_TrumExtension", "", canUsePlus);
			param(ref intout, T._LootSearching, "_LootSearching", "%");
		}
		if (ShootParam == true)
		{
			param(ref intout, T._damage_case, "_damage_case", "", canUsePlus);
			param(ref intout, T._damage_parus, "_damage_parus", "", canUsePlus);
			param(ref intout, T._damage_team, "_damage_team", "", canUsePlus);
			param(ref intout, T._ReloadSpeed, "_ReloadSpeed", "sec", canUsePlus);
			param(ref intout, T._distance, "_distance", "", canUsePlus);
			param(ref intout, T._CanonsShootCount, "_CanonsShootCount", "", canUsePlus);
			param(ref intout, T._Rotate_limit, "_Rotate_limit", "", canUsePlus);
			param(ref intout, T._Rotate_speed, "_Rotate_speed", "", canUsePlus, true);
		}
		if (TelegraphParam == true)
		{
			param(ref intout, T._ShootZone_Wide, "_ShootZone_Wide", "", canUsePlus, true);
			param(ref intout, T._Precision, "_Shoot_Precis", "%", canUsePlus);
			param(ref intout, T._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec", ""), canUsePlus, true);
		}
		if (TeamAbordageInfo == true)
		{
			param(ref intout, T._AbordDmg_shoot, "_AbordReload", "", canUsePlus);
			param(ref intout, T._AbordDamage_min, "_AbordDamage_min", "", canUsePlus);
			param(ref intout, T._AbordDamage_max, "_AbordDamage_max", "", canUsePlus);
			param(ref intout, T._TeamXP, "_TeamXP", "", canUsePlus);
		}
		if (DefenceInfo == true)
		{
			param(ref intout, T._ParuHP, "_ParuHP", "", canUsePlus);
			param(ref intout, T._TeamHP, "_TeamHP", "", canUsePlus);
			param(ref intout, T._CaseHP, "_CaseHP", "", canUsePlus);
			param(ref intout, T._Def_pars, "_Def_pars", "", canUsePlus);
			param(ref intout, T._Def_team, "_Def_team", "", canUsePlus);
			param(ref intout, T._Def_case, "_Def_case", "", canUsePlus);
			param(ref intout, T._RepairCase, "_RepairCase", "", canUsePlus);
			param(ref intout, T._RepairPars, "_RepairPars", "", canUsePlus);
		}
		if (TeamCountParams == true)
		{
			param(ref intout, T._TeamMAX, "_TeamMAX", "", canUsePlus);
		}
		if (ArtefactInfo == true)
		{
			param(ref intout, T._ArtefEnergyCost, "_ArtefEnergyCost", "", canUsePlus);
			param(ref intout, T._ArtefMagicMax, "_ArtefMagicMax", "", canUsePlus);
			param(ref intout, T._ArtefMagicPow, "_ArtefMagicRes", "%", canUsePlus);
			param(ref intout, T._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec", ""), canUsePlus, true);
		}
		if (ShipParams == true)
		{
			param(ref intout, T._PrecissionOnUs, "_PrecissionOnUs", "%", canUsePlus);
		}
		if (Effectivity == true)
		{
			param(ref intout, T._ReqEffect_pars, "_ReqEffect_pars", "", canUsePlus);
			param(ref intout, T._ReqEffect_case, "_ReqEffect_case", "", canUsePlus);
		}
		if (Zoom == true)
		{
			param(ref intout, T._Zoom, "_Zoom", "x", canUsePlus);
			param(ref intout, T._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec", ""), canUsePlus, true);
		}
        if (mass == true)
        {
            intout += "\n";

            param(ref intout, T._Mass, "_Mass", "", false, true, true);
            param(ref intout, T._Price.Get(), "_PriceBuy", "", false);
            param(ref intout, T._Price_SELL.Get(), "_Price", "", false);
        }

        return intout;
	}

	/// <summary>
	/// Просчитывает груз и выводит на экран
	/// </summary>
	public static void RecalcMass()
	{
		// Throws when Singleton has no profile.
		SaveDataProfile profile = Singleton.profile;
		if (profile == null)
		{
            throw new ArgumentNullException("Profile is null");
		}

		// Sums mass times count over records at location 0 that have a product id. Equipped items
		// are included, since equipping places them at location 0.
		__Mass = 0;

		for (int i = 0; i < profile.itemProduct.Length; ++i)
		{
			if (profile.itemCount[i].Get() > 0)
			{
				if (profile.itemWhere[i].Get() == 0)
				{
					// In ship
					if (profile.itemProduct[i].Get() >= 0)
					{
						Tovar tovar = Singleton.TowarListLoad.Tovars[profile.itemProduct[i].Get()];
						__Mass += tovar._Mass * profile.itemCount[i].Get();
					}
				}
			}
		}

		// Load ratio is mass in units over capacity. For example, __Mass 5000 (50.0) with capacity
		// 100 gives 0.5 and a multiplier of 1.1 - 0.15 = 0.95. A ratio of 0.3 gives 1.01, capped
		// to 1. A ratio of exactly 1 gives 0.8, and anything above 1 gives 0 along with the
		// overload notice.
		float GruzNow = ((float)__Mass * 0.01f) / ((float)__TrumExtension);

		GRUZOPODJOMmul = 1.1f - (GruzNow * 0.3f);
		if (GruzNow > 1f)
		{
			GRUZOPODJOMmul = 0;
		}
		if (GRUZOPODJOMmul > 1)
		{
			GRUZOPODJOMmul = 1;
		}
		if (GRUZOPODJOMmul <= 0)
		{
			GRUZOPODJOMmul = 0;
			if (H_Notify.singletone != null)
			{
				H_Notify.AddNotify(H_Notify.singletone.Overload, 7, true, "notf_overload", false, true, false, -1, false);
			}
		}

        // Capacity and mass go to analytics on every call.
        Analytics.singletone.EventShipOverload(__TrumExtension, ((float)__Mass * 0.01f));

		Singleton.___info_Tov_Gruzopod.text = ((float)__Mass * 0.01f).ToString() + " / " + __TrumExtension.ToString();
		Singleton.___info_Tov_Gruzopod_percent.text = Mathf.RoundToInt(GruzNow * 100f).ToString() + "%";

		string temp = Singleton.___info_Tov_Gruzopod.text;
		// The decimal point opens a dimmer color tag, which is closed before the '/' only when a
		// point was present. For example, "12.5 / 40" becomes "12<color=#665544>.5 </color>/ 40".
		Singleton.___info_Tov_Gruzopod.text = Singleton.___info_Tov_Gruzopod.text.Replace(".", "<color=#665544>.");
		if (temp != Singleton.___info_Tov_Gruzopod.text)
		{
			Singleton.___info_Tov_Gruzopod.text = Singleton.___info_Tov_Gruzopod.text.Replace("/", "</color>/");
		}

		// The label turns red at full load or beyond.
		if (GruzNow >= 1f)
		{
			Singleton.___info_Tov_Gruzopod.color = Color.red;
		}
		else
		{
			Singleton.___info_Tov_Gruzopod.color = new Color32(212, 179, 131, 171);
		}

		
	}
		
	/// <summary>
	/// Подсчитывает параметры корабля
	/// </summary>
	//	===========	=======================
	//	Ускорение	Ок, 
	//	Маневренность
	//	Обзор		ОК All
	//	Дистанция	ок, 
	//	Броня
	//	Урон
	//	Скорость Залпов
	//	Скваду
	public static void CalculateShipParametrs(bool DeepRefresh = false, bool RedGreenMechanic = true)
    {
        // Rebuilds every aggregate stat from skills, buffs and equipped items, applies cosmetics,
        // fills the artefact HUD and, when asked, the stat panel. It also handles a change of ship
        // or of slot-59 item and keeps HP within the new maxima. Nothing happens without a player
        // ship.
        SaveDataProfile profile = Singleton.profile;
        if (T_Core.MyShip != null)
        {
            int NOW_FracIndex = FracIndex;

            float lastCaseHP = 1;
            float lastParusHP = 1;

            // Current HP fractions are kept only when both maxima exceed 250; otherwise the ratio
            // stays 1. The HP is rescaled to the new maxima at the end.
            if (T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
            {
                lastCaseHP = ((float)T_Core.MyShip.case_HP.Get() / (float)T_Core.MyShip.Max_HP_case.Get());
                lastParusHP = ((float)T_Core.MyShip.parus_HP.Get() / (float)T_Core.MyShip.Max_HP_parus.Get());
            }

            // Remembers the ship index to detect a ship change after the slots have been read.
            int last_ship = __SHIP_FROM_LIST;

            // Capacity starts at 1 rather than 0; RecalcMass divides by it.
            __TrumExtension = 1;
            __Mass = 0;
            __LootSearching = 0;

            FlagIndex = 10;
            FracIndex = -1;
            HerbIndex = 0;
            CaseColorIndex = 2;

            Decor_Index_Nose = -1;
            Decor_Index_Bort = -1;
            Decor_Index_Aura = -1;
            Decor_Index_Watr = -1;
            Decor_Index_Patch = -1;

            __SHIP_FROM_LIST = 0;

            __TeamMAX = 0;

            __PrecissionOnUs = 0;
            // Speed, maneuver, team defense, maximum boarding damage, range and precision start
            // from skills. The other stats start at 0 and only grow from items below.
            __Speed = SavesManager.Skills.sailsSpeed.Get();
            __Maneur = SavesManager.Skills.sailsManeurity.Get();
            __ParusOpening = 0;
            __ArtefMagicMax = 0;

            __ArtefTovarLink[0] = null;
            __ArtefTovarLink[1] = null;
            __ArtefTovarLink[2] = null;
            __ArtefTovarLink[3] = null;

            __ReqEffect_pars = 0;
            __ReqEffect_case = 0;

            __Def_pars = 0;
            __Def_team = SavesManager.Skills.abordageDefence.Get();
            __Def_case = 0;

            __RepairCase = 0;
            __RepairPars = 0;

            // Totem buff 4 adds 2 to each defense.
            if (profile.totemBuffs[4].Get() > 0)
            {
                __Def_case += 2;
                __Def_pars += 2;
                __Def_team += 2;
            }

            // Maximum HP is rebuilt from items below, with team HP starting at 20.
            T_Core.MyShip.Max_HP_case.Set(0);
            T_Core.MyShip.Max_HP_parus.Set(0);
            T_Core.MyShip.Max_HP_team.Set(20);

            __AbordReload = 0;
            __AbordDamage_min = 0;
            __AbordDamage_max = SavesManager.Skills.abordageDamage.Get();

            __distance_addon = SavesManager.Skills.shootDistance.Get();
            __CanonsShootCount = 0;

            __ShootZone_Precis = SavesManager.Skills.shootPrecision.Get() * 4;
            if (profile.totemBuffs[0].Get() > 0)
            {
                __ShootZone_Precis += 15;
            }
            __ShootZone_PrecisTime = 0;
            __ShootZone_Wide = 0;
            __ReloadSpeed = 0;

            __Rotate_speed = 0;
            __Rotate_limit = 0;

            __TeamXP_case = 0;
            __TeamXP_pars = 0;


            __ScanSpeed = 0;
            __ScanPARAMS = "000000";

            int local_artef_count = 0;

            ActiveArtefacts = -1;
            int canonballs_count = 0;
            // All four artefact positions are cleared: the HUD icons are hidden, and perk power
            // starts at six per artefactPower level, with level 4 (24) raised to 25.
            for (int i = 0; i < 4; ++i)
            {
                NewControlling.singletone.Artefact_ICON[i].gameObject.SetActive(false);
                NewControlling.singletone.Atefact_BG[i].gameObject.SetActive(false);

                Artef_perk_EnCost[i] = 0;
                Artef_perk_Power[i] = SavesManager.Skills.artefactPower.Get() * 6;
                if (Artef_perk_Power[i] == 24)
                {
                    ++Artef_perk_Power[i];
                }
                Artef_perk_Culldown[i] = 0;
                T_Core.MyShip.ArtefactOnBoard[i] = 0;
                T_Core.MyShip.ArtefactTovar[i] = null;
                __ArtefTovarLink[i] = null;
            }

            // Shows the artefact slot groups that match the ship's artefact limit before the loop
            // reads their visibility.
            Singleton.RefreshArtefSlotsIcons();

            // A single pass over all slots in index order. A visible main artefact slot opens the
            // next artefact position, up to ArtefactsLimit, even when empty. The perk artefact
            // slots that follow add to the most recent position, so each artefact's perk slots
            // must come after its main slot in the array.
            for (int count = 0; count < profile.allSlotsEqIndx.Length; ++count)
            {
                if (Singleton.AllSlots_New[count].Visible &&
                    Singleton.AllSlots_New[count].Auto_InedxNumber == Singleton.AllSlots_New[count].MyMainLink &&
                    Singleton.AllSlots_New[count].EquipType == AWE_global.SlotType.Artefact &&
                    local_artef_count < T_Core.MyShip.ArtefactsLimit
                    )
                {
                    // A filled main slot sets the HUD icon, the ship's artefact data and the link,
                    // and counts toward ActiveArtefacts.
                    if (profile.allSlotsEqIndx[count].Get() >= 0)
                    {
                        Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[count].Get()]];

                        SetIconTovar(t, NewControlling.singletone.Artefact_ICON[local_artef_count].GetComponent<Image>());

                        NewControlling.singletone.Artefact_ICON[local_artef_count].gameObject.SetActive(true);
                        NewControlling.singletone.Atefact_BG[local_artef_count].gameObject.SetActive(true);

                        T_Core.MyShip.ArtefactOnBoard[local_artef_count] = t._UnvrsalSysIndex;
                        T_Core.MyShip.ArtefactTovar[local_artef_count] = t;
                        __ArtefTovarLink[local_artef_count] = t;
                        ++ActiveArtefacts;
                    }
                    ++local_artef_count;
                }

                // For a perk slot, local_artef_count - 1 is the position opened by the last main
                // slot. Before any main slot has been seen, nothing is added.
                if (local_artef_count > 0 &&
                    Singleton.AllSlots_New[count].Auto_InedxNumber != Singleton.AllSlots_New[count].MyMainLink &&
                    Singleton.AllSlots_New[count].EquipType == AWE_global.SlotType.Artefact &&
                    profile.allSlotsEqIndx[count].Get() >= 0
                    )
                {
                    Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[count].Get()]];

                    Artef_perk_EnCost[local_artef_count - 1] += t._ArtefEnergyCost;
                    Artef_perk_Power[local_artef_count - 1] += t._ArtefMagicPow;
                    Artef_perk_Culldown[local_artef_count - 1] += t._ArtefCulldown;
                }

                // Every enabled slot holding a record contributes, whatever its type, including
                // artefacts and their perks.
                if (profile.allSlotsEqIndx[count].Get() >= 0 && Singleton.AllSlots_New[count].Enabled)
                {
                    if (profile.itemProduct[profile.allSlotsEqIndx[count].Get()].Get() >= 0)
                    {
                        Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[count].Get()]];
                        __TrumExtension += t._TrumExtension;

                        // Cosmetic items apply their look to the ship right away and record their
                        // index.
                        if (t._Type == AWE_global.SlotType.Flag)
                        {
                            FlagIndex = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetFlag(FlagIndex, false);
                        }
                        else if (t._Type == AWE_global.SlotType.Fraction)
                        {
                            FracIndex = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetFlag(FracIndex, true);
                        }
                        else if (t._Type == AWE_global.SlotType.Herb)
                        {
                            HerbIndex = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetHerb(HerbIndex);
                        }
                        else if (t._Type == AWE_global.SlotType.Case_color)
                        {
                            CaseColorIndex = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetCaseColor(CaseColorIndex);
                        }
                        else if (t._Type == AWE_global.SlotType.decor_aura)
                        {
                            Decor_Index_Aura = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetDecor_Aura(Decor_Index_Aura);
                        }
                        else if (t._Type == AWE_global.SlotType.decor_water)
                        {
                            Decor_Index_Watr = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetDecor_Water(Decor_Index_Watr);
                        }
                        else if (t._Type == AWE_global.SlotType.decor_patch)
                        {
                            Decor_Index_Patch = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetDecor_Patch(Decor_Index_Patch);
                        }
                        else if (t._Type == AWE_global.SlotType.decor_bort)
                        {
                            Decor_Index_Bort = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetDecor_Bort(Decor_Index_Bort);
                        }
                        else if (t._Type == AWE_global.SlotType.decor_nose)
                        {
                            Decor_Index_Nose = t._UnvrsalSysIndex;
                            T_Core.MyShip.SetDecor_Nose(Decor_Index_Nose);
                        }

                        if (t._Type == AWE_global.SlotType.SHIP)
                        {
                            __SHIP_FROM_LIST = t._UnvrsalSysIndex;
                        }

                        __TeamMAX += t._TeamMAX;
                        __PrecissionOnUs += t._PrecissionOnUs;
                        __LootSearching += t._LootSearching;
                        __Speed += t._Speed;
                        __Maneur += t._Maneur;
                        __ParusOpening += t._ParusOpening;
                        __ArtefMagicMax += t._ArtefMagicMax;
                        __ReqEffect_pars += t._ReqEffect_pars;
                        __ReqEffect_case += t._ReqEffect_case;
                        __Def_pars += t._Def_pars;
                        __Def_team += t._Def_team;
                        __Def_case += t._Def_case;
                        __RepairCase += t._RepairCase;
                        __RepairPars += t._RepairPars;

                        // HP bonuses of crew items are skipped here. They are counted per unit
                        // from the hold after the loop.
                        if (t._Type != AWE_global.SlotType.Team_Abordage && t._Type != AWE_global.SlotType.Team_Parus && t._Type != AWE_global.SlotType.Team_Canon)
                        {
                            T_Core.MyShip.Max_HP_case += t._CaseHP;
                            T_Core.MyShip.Max_HP_parus += t._ParuHP;
                            T_Core.MyShip.Max_HP_team += t._TeamHP;
                        }

                        __AbordReload += t._AbordDmg_shoot;
                        __AbordDamage_min += t._AbordDamage_min;
                        __AbordDamage_max += t._AbordDamage_max;
                        __CanonsShootCount += t._CanonsShootCount;

                        __ShootZone_Precis += t._Precision;
                        __ShootZone_PrecisTime += t._ShootZone_PrecisTime;

                        // Officers add experience only to their own deck.
                        if (t._Type == AWE_global.SlotType.Officer_Parus)
                        {
                            __TeamXP_pars += t._TeamXP;
                        }
                        if (t._Type == AWE_global.SlotType.Officer_Canon)
                        {
                            __TeamXP_case += t._TeamXP;
                        }


                        __ShootZone_Wide += t._ShootZone_Wide;
                        __distance_addon += t._distance;
                        __ReloadSpeed += t._ReloadSpeed;

                        __Rotate_speed += t._Rotate_speed;
                        __Rotate_limit += t._Rotate_limit;

                        __ScanSpeed += t._ScanSpeed;
                        if (t._ScanPARAMS.Length > 2)
                        {
                            __ScanPARAMS = t._ScanPARAMS;
                        }

                        // The flag count is recomputed after every item, so the final value
                        // matches the final string.
                        ScanParamCnt = 0;
                        if (__ScanPARAMS[0] == '1')
                        {
                            ScanParamCnt++;
                        }
                        if (__ScanPARAMS[1] == '1')
                        {
                            ScanParamCnt++;
                        }
                        if (__ScanPARAMS[2] == '1')
                        {
                            ScanParamCnt++;
                        }
                        if (__ScanPARAMS[3] == '1')
                        {
                            ScanParamCnt++;
                        }
                        if (__ScanPARAMS[4] == '1')
                        {
                            ScanParamCnt++;
                        }
                        if (__ScanPARAMS[5] == '1')
                        {
                            ScanParamCnt++;
                        }
                    }
                }
                else
                {
                    if (Singleton.AllSlots_New[count].EquipType == AWE_global.SlotType.Canonballs)
                    {
                        canonballs_count += 1;
                    }
                }
            }

            // Mass is recomputed against the new capacity before the minimums below are applied.
            RecalcMass();

            // Both reload times are at least 1.
            if (__AbordReload < 1) __AbordReload = 1;
            if (__ReloadSpeed < 1) __ReloadSpeed = 1;

            // Every crew record at location 0 adds its HP bonuses times its count; for example, 5
            // units with 10 team HP add 50.
            for (int i = 0; i < profile.itemCount.Length; ++i)
            {
                if (profile.itemCount[i].Get() > 0)
                {
                    if (profile.itemWhere[i].Get() == 0)
                    {
                        // In ship
                        if (profile.itemProduct[i].Get() >= 0)
                        {
                            Tovar tovar = Singleton.TowarListLoad.Tovars[profile.itemProduct[i].Get()];
                            if (tovar._Type == AWE_global.SlotType.Team_Abordage || tovar._Type == AWE_global.SlotType.Team_Parus || tovar._Type == AWE_global.SlotType.Team_Canon)
                            {
                                int item_count = profile.itemCount[i].Get();
                                T_Core.MyShip.Max_HP_case += item_count * tovar._CaseHP;
                                T_Core.MyShip.Max_HP_parus += item_count * tovar._ParuHP;
                                T_Core.MyShip.Max_HP_team += item_count * tovar._TeamHP;
                            }
                        }
                    }
                }
            }

            // Each artefactEnergy skill level adds 7 to the maximum energy.
            __ArtefMagicMax += profile.skills.artefactEnergy.Get() * 7;

            if (T_Core.MyShip != null)
            {
                // The HUD shows each artefact's power as its base plus perk bonus with a '%', and
                // its energy cost plus perk cost with a minus sign.
                for (int i = 0; i < local_artef_count; ++i)
                {
                    if (T_Core.MyShip.ArtefactTovar[i] != null)
                    {
                        NewControlling.singletone.Artefact_txt_power[i].text = (T_Core.MyShip.ArtefactTovar[i]._ArtefMagicPow + Artef_perk_Power[i]).ToString() + "%";
                        NewControlling.singletone.Artefact_txt_energycost[i].text = "-" + (T_Core.MyShip.ArtefactTovar[i]._ArtefEnergyCost + Artef_perk_EnCost[i]).ToString();
                    }
                }
            }

            // The stat panel is redrawn only on the map, in town, or when DeepRefresh is set.
            if ((NewGlobalMap.MapShowed || Events.InTown) | DeepRefresh)
            {

                // Colors compare the new values with those stored by the previous colored refresh.
                // Calls with RedGreenMechanic false leave the stored values alone, so the next
                // colored refresh compares across both changes.
                if (RedGreenMechanic)
                {
                    if (was___info_SHIP_speed == -1000)
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_speed < __Speed)
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_speed > __Speed)
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_speed.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_maneur == -1000)
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_maneur < __Maneur)
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_maneur > __Maneur)
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_maneur.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_parusOpen == -1000)
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_parusOpen < __ParusOpening)
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_parusOpen > __ParusOpening)
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_parusOpen.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_shootCount == -1000)
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_shootCount < __CanonsShootCount)
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_shootCount > __CanonsShootCount)
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_shootCount.color = Singleton.Normal_text;
                    }

                    //__ReloadSpeed

                    if (was___info_SHIP_reloSpeed == -1000)
                    {
                        // Reload time is compared the other way round: a shorter reload than
                        // before turns green.
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_reloSpeed > __ReloadSpeed)
                    {
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_reloSpeed < __ReloadSpeed)
                    {
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_reloSpeed.color = Singleton.Normal_text;
                    }

                    if (was___info_SHIP_distance == -1000)
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_distance < __distance_addon)
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_distance > __distance_addon)
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_distance.color = Singleton.Normal_text;
                    }

                    //__Def_pars

                    if (was___info_SHIP_def_par == -1000)
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_def_par < __Def_pars)
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_def_par > __Def_pars)
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_def_par.color = Singleton.Normal_text;
                    }

                    //__Def_team

                    if (was___info_SHIP_def_abo == -1000)
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_def_abo < __Def_team)
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_def_abo > __Def_team)
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_def_abo.color = Singleton.Normal_text;
                    }

                    //__Def_case

                    if (was___info_SHIP_def_case == -1000)
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_def_case < __Def_case)
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_def_case > __Def_case)
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_def_case.color = Singleton.Normal_text;
                    }

                    //__AbordDamage_min
                    //__AbordDamage_max

                    if (was___info_SHIP_abordageDmg == -1000)
                    {
                        // Boarding damage is compared through the average of minimum and maximum.
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_abordageDmg < (__AbordDamage_min + __AbordDamage_max) / 2f)
                    {
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_abordageDmg > (__AbordDamage_min + __AbordDamage_max) / 2f)
                    {
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_abordageDmg.color = Singleton.Normal_text;
                    }

                    //__AbordReload

                    if (was___info_SHIP_abordageRelo == -1000)
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_abordageRelo < __AbordReload)
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_abordageRelo > __AbordReload)
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_abordageRelo.color = Singleton.Normal_text;
                    }

                    //__ShootZone_Precis

                    if (was___info_SHIP_precis == -1000)
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_precis < __ShootZone_Precis)
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_precis > __ShootZone_Precis)
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_Precis.color = Singleton.Normal_text;
                    }

                    //__ShootZone_PrecisTime

                    if (was___info_SHIP_precisTime == -1000)
                    {
                        // Aim time is also compared the other way round: a shorter time than
                        // before turns green.
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_precisTime > __ShootZone_PrecisTime)
                    {
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_precisTime < __ShootZone_PrecisTime)
                    {
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_PrecisTime.color = Singleton.Normal_text;
                    }

                    //__ArtefMagicMax

                    if (was___info_SHIP_energy == -1000)
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Normal_text;
                    }
                    else if (was___info_SHIP_energy < __ArtefMagicMax)
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Greeny_text;
                    }
                    else if (was___info_SHIP_energy > __ArtefMagicMax)
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Reddy_text;
                    }
                    else
                    {
                        Singleton.___info_SHIP_Energy.color = Singleton.Normal_text;
                    }

                    // The current values become the baseline for the next comparison.
                    was___info_SHIP_speed = __Speed;
                    was___info_SHIP_maneur = __Maneur;
                    was___info_SHIP_parusOpen = __ParusOpening;
                    was___info_SHIP_trumExtension = __TrumExtension;
                    was___info_SHIP_shootCount = __CanonsShootCount;

                    was___info_SHIP_rotateLimit = __Rotate_limit;
                    was___info_SHIP_rotateSpeed = __Rotate_speed;

                    was___info_SHIP_shootZoneWide = __ShootZone_Wide;
                    was___info_SHIP_reloSpeed = __ReloadSpeed;
                    was___info_SHIP_distance = __distance_addon;

                    was___info_SHIP_def_par = __Def_pars;
                    was___info_SHIP_def_abo = __Def_team;
                    was___info_SHIP_def_case = __Def_case;

                    was___info_SHIP_paruHP = T_Core.MyShip.Max_HP_parus.Get();
                    was___info_SHIP_teamHP = T_Core.MyShip.Max_HP_team.Get();
                    was___info_SHIP_caseHP = T_Core.MyShip.Max_HP_case.Get();
                    was___info_SHIP_repairPars = __RepairPars;

                    was___info_SHIP_repairCase = __RepairCase;
                    was___info_SHIP_teamMAX = __TeamMAX;

                    was___info_SHIP_abordageDmg = (__AbordDamage_min + __AbordDamage_max) / 2f;
                    was___info_SHIP_abordageRelo = __AbordReload;
                    was___info_SHIP_precis = __ShootZone_Precis;
                    was___info_SHIP_precisTime = __ShootZone_PrecisTime;
                    was___info_SHIP_energy = __ArtefMagicMax;
                }

                Singleton.___info_SHIP_speed.text = __Speed.ToString();
                Singleton.___info_SHIP_maneur.text = __Maneur.ToString();
                Singleton.___info_SHIP_parusOpen.text = __ParusOpening.ToString();
                Singleton.___info_SHIP_shootCount.text = __CanonsShootCount.ToString();
                Singleton.___info_SHIP_reloSpeed.text = __ReloadSpeed.ToString() + H_Localization.GetTextLang("sec", "");
                // Range is shown as 10 plus the bonus, e.g. 10 + 3 = 13.
                Singleton.___info_SHIP_distance.text = (10 + __distance_addon).ToString();
                Singleton.___info_SHIP_def_par.text = __Def_pars.ToString();
                Singleton.___info_SHIP_def_abo.text = __Def_team.ToString();
                Singleton.___info_SHIP_def_case.text = __Def_case.ToString();
                Singleton.___info_SHIP_abordageDmg.text = __AbordDamage_min.ToString() + "-" + __AbordDamage_max.ToString();
                Singleton.___info_SHIP_abordageRelo.text = __AbordReload.ToString();
                Singleton.___info_SHIP_Precis.text = __ShootZone_Precis.ToString() + "%";
                // Tenths of a second with one decimal: 25 shows as 2.5.
                Singleton.___info_SHIP_PrecisTime.text = ((float)(__ShootZone_PrecisTime * 0.1f)).ToString("0.0") + H_Localization.GetTextLang("sec", "");
                Singleton.___info_SHIP_Energy.text = __ArtefMagicMax.ToString();

                // Combined hull and sail HP as a rounded percentage, capped at 100. For example,
                // 300 + 200 out of 600 + 400 gives 50%.
                float __curentHP = (T_Core.MyShip.case_HP.Get() + T_Core.MyShip.parus_HP.Get());
                float __maxHP = (T_Core.MyShip.Max_HP_case.Get() + T_Core.MyShip.Max_HP_parus.Get());
                int _maxout = Mathf.RoundToInt((100f / __maxHP) * __curentHP);

                if (_maxout > 100)
                {
                    _maxout = 100;
                }

                Singleton.___info_SHIP_HP.text = _maxout.ToString() + "%";

                // Crew on the gun and sail decks adds experience through the profile, after the
                // stats above were displayed.
                __TeamXP_case += profile.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Canon, 0);
                __TeamXP_pars += profile.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Parus, 0);

                int count_sailors = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus, 0);
                int count_abordage = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
                int count_cannori = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon, 0);
                int count_wounded = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);

                // Effectiveness grows linearly from 0.01 to 1.0 as experience reaches the
                // requirement. For example, requirement 100 with experience 50 gives 0.01 + 0.495
                // = 0.505. Without a requirement it is 0.01, and results above 1.2 are capped.
                if (__ReqEffect_pars != 0)
                {
                    Efective_Parus = (0.01f + (0.99f / (float)__ReqEffect_pars) * (float)__TeamXP_pars);
                }
                else
                {
                    Efective_Parus = 0.01f;
                }

                if (__ReqEffect_case != 0)
                {
                    Efective_Case = (0.01f + (0.99f / (float)__ReqEffect_case) * (float)__TeamXP_case);
                }
                else
                {
                    Efective_Case = 0.01f;
                }


                if (Efective_Parus > 1.2f)
                {
                    Efective_Parus = 1.2f;
                }

                if (Efective_Case > 1.2f)
                {
                    Efective_Case = 1.2f;
                }

                // Redraws the slot icons and resets the ship's artefacts from the data set above.
                Singleton.RefreshAllSlotsIcons();

                T_Core.MyShip.ResetMyArtefacts();

                // The team alert shows when the crew on board, wounded included, is below
                // capacity, or when anyone is wounded.
                Singleton.AvailableTeamProblems.gameObject.SetActive(count_sailors + count_cannori + count_abordage + count_wounded < __TeamMAX || (count_wounded > 0));
            }

            // Ship changed. The old object is destroyed at once, and a new player ship is spawned
            // for the new index with the same unique id, x and z position, heading, flags and
            // layer; outside main gameplay the heading is -180. Hull and sail HP are then taken
            // from the profile's per-ship values.
            if (last_ship != __SHIP_FROM_LIST)
            {
                int unik = T_Core.MyShip.UniqueID;
                int lmask = T_Core.MyShip.gameObject.layer;
                float cam_temp_x = T_Core.MyShip.transform.position.x;
                float cam_temp_z = T_Core.MyShip.transform.position.z;

                float cam_temp_y = T_Core.MyShip.Ship_RotationCurr360;
                if (!H_Core.Main_Gameplay)
                {
                    cam_temp_y = -180;
                }

                GameObject.DestroyImmediate(T_Core.MyShip.gameObject);

                T_Core.MySelf.InitShipAsPlayer(__SHIP_FROM_LIST, unik, FlagIndex, FracIndex, cam_temp_x, cam_temp_z, cam_temp_y, true, false, 0f, false, null);

                T_Core.LastSpounedShip.gameObject.layer = lmask;

                T_Core.MyShip.case_HP = profile.shipCaseHP[__SHIP_FROM_LIST];
                T_Core.MyShip.parus_HP = profile.shipSailsHP[__SHIP_FROM_LIST];
            }

            {
                // The slot-59 item sets the ship button icon. On the map or in town, its index is
                // stored as WasShip.
                if (profile.allSlotsEqIndx[59].Get() >= 0)
                {
                    Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[59]]];

                    SetIconTovar(t, Singleton.ConfigShipBtn_icon, false);
                    if (NewGlobalMap.MapShowed || Events.InTown)
                    {
                        int last = WasShip;

                        WasShip = -(int)(t._UnvrsalSysIndex + 1);

                        // In town, a change of that item redraws the slots, clears links in slots
                        // that became disabled or hidden, and trims the crew down to the new
                        // item's _TeamMAX.
                        if (last != WasShip && Events.InTown)
                        {
                            Singleton.RefreshAllSlotsIcons();

                            for (int i = 0; i < Singleton.AllSlots_New.Length; i++)
                            {
                                if (profile.allSlotsEqIndx[i].Get() >= 0)
                                {
                                    if (!Singleton.AllSlots_New[i].Enabled || !Singleton.AllSlots_New[i].Visible)
                                    {
                                        profile.allSlotsEqIndx[i].Set(-1);
                                    }
                                }
                            }

                            int summ_eq_rank = 0;
                            summ_eq_rank += profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
                            summ_eq_rank += profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon, 0);
                            summ_eq_rank += profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus, 0);
                            summ_eq_rank += profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);


                            // Each pass removes up to several members, checking the excess before
                            // each step, in a fixed order. Boarding ranks A1-A5 move to the town
                            // storage as they are. Gun ranks C1-C5 and sail ranks P1-P5 leave the
                            // ship and are stored as the boarding rank of the same tier. Wounded
                            // Wund1-Wund5 are removed without being stored. With capacity 10 and
                            // 13 aboard, trimming stops as soon as 10 remain, possibly within the
                            // first pass.
                            if (summ_eq_rank > t._TeamMAX)
                            {
                                int how_stol_ubrat = summ_eq_rank - t._TeamMAX;
                                for (int i = 0; i < how_stol_ubrat; i++)
                                {
                                    #region ПОНИЖЕНИЕ ДО ПИРАТА/УРОВЕНЬ МАТРОСА/УРОВЕНЬ АБОРДАЖ/УРОВЕНЬ УТИЛИЗАЦИЯ ВСЕХ "ЛИШНИХ"

                                    if (summ_eq_rank > t._TeamMAX)
                                    {
                                        int ranger = TowarListLoad.TEAM_rank_A1._SysIndex;
                                        if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                        {
                                            profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                            profile.AddTovarUNIVERSAL(ranger, 1, Events.InTown_SAVEINDEX, false, false);
                                            summ_eq_rank--;
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_A2._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_A3._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_A4._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_A5._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_C1._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A1._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_C2._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A2._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_C3._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A3._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_C4._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A4._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_C5._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A5._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_P1._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A1._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_P2._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A2._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_P3._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A3._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_P4._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A4._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_P5._SysIndex;
                                            int ranger_up = TowarListLoad.TEAM_rank_A5._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                profile.AddTovarUNIVERSAL(ranger_up, 1, Events.InTown_SAVEINDEX, false, false);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                summ_eq_rank--;
                                            }
                                        }

                                        if (summ_eq_rank > t._TeamMAX)
                                        {
                                            ranger = TowarListLoad.TEAM_rank_Wund5._SysIndex;
                                            if (profile.GetTowarCountUNIVERSAL(ranger, 0) > 0)
                                            {
                                                profile.DecTowarUNIVERSAL(ranger, 1, 0);
                                                summ_eq_rank--;
                                            }
                                        }
                                    }

                                    #endregion
                                }
                            }
                        }
                    }
                }
            }

            // Same ship: HP is rescaled to the saved fractions when both maxima exceed 250, so a
            // hull at half of 400 becomes 300 of a new 600 maximum.
            if (last_ship == __SHIP_FROM_LIST)
            {
                if (T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
                {
                    T_Core.MyShip.case_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * lastCaseHP));
                    T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * lastParusHP));
                }
            }

            // HP at or above a maximum is set to that maximum, so lowering a maximum brings the HP
            // down with it.
            bool caseFill = T_Core.MyShip.Max_HP_case.Get() <= T_Core.MyShip.case_HP.Get();
            bool sailsFill = T_Core.MyShip.Max_HP_parus.Get() <= T_Core.MyShip.parus_HP.Get();
            bool teamFill = T_Core.MyShip.Max_HP_team.Get() <= T_Core.MyShip.team_HP.Get();

            if (caseFill)
            {
                T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
            }

            if (sailsFill)
            {
                T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
            }

            if (teamFill)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }

            if (Events.InTown)
            {
                Singleton.ShowRepairOrNot();
            }

            // Outside a fight, team HP is refilled to its maximum.
            if (!NEW_UI_aditional.singletne.UI_fight.activeSelf)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }

            // A change of faction flag updates how the AI ships relate to the player.
            if (NOW_FracIndex != FracIndex)
            {
                ChangeRelationships();
            }
        }
    }

    /// <summary>
    /// Only acts while the global map is hidden, and only on AI ships other than the player's whose
    /// name lacks "Rank13". A ship below 100 whose initial faction lies in 100-199 or 200-299 gets
    /// 100 or 200 added back. A ship at 100 or above drops by 100 or 200 when that equals the
    /// player's faction. With player faction 3, a ship at 103 becomes 3, and a ship at 3 that
    /// started at 103 returns to 103. Each ship's allied or enemy look is then refreshed.
    /// </summary>
    private static void ChangeRelationships()
    {
        if (!NewGlobalMap.MapShowed)
        {
            var array = Ship.ShipsArray;
            int len = array.Length;
            for (int i = 0; i < len; i++)
            {
                var shipComponent = array[i].GetComponent<Ship>();
                if (shipComponent && !shipComponent.is_Me && shipComponent.is_AI && !shipComponent.gameObject.name.Contains("Rank13"))
                {
                    if (shipComponent.FracIndex < 100)
                    {

                        if (shipComponent.InitialFracIndex >= 100 && shipComponent.InitialFracIndex < 200)
                        {
                            shipComponent.FracIndex += 100;
                        }
                        else if (shipComponent.InitialFracIndex >= 200 && shipComponent.InitialFracIndex < 300)
                        {
                            shipComponent.FracIndex += 200;
                        }
                    }
                    else
                    {
                        if (shipComponent.FracIndex - 100 == T_Core.MyShip.FracIndex)
                        {
                            shipComponent.FracIndex -= 100;
                        }
                        else if (shipComponent.FracIndex - 200 == T_Core.MyShip.FracIndex)
                        {
                            shipComponent.FracIndex -= 200;
                        }
                    }
                    shipComponent.SetAllayOrEnemyView();
                }
            }
        }
    }

    public static void NotEnoughtPiastrsMessage()
    {
        H_Message.ShowMessage("no_gold", "ok", null, null);
    }

    private static void ShowShopForMoney()
    {
    }

	public void RefreshXpPointsView()
	{
	}

        void Awake()
        {
            // Subscribes to profile loading before registering as Singleton. The team alert is
            // given its red "!" look once, here.
            SavesManager.Subscribe(OnProfileLoaded);

            Singleton = this;
            AvailableTeamProblems.RedState = true;
            AvailableTeamProblems.Text = "!";

            SetupBackButtons();
        }

        private void SetupBackButtons()
        {
        }

    /// <summary>
    /// Скрывает окна торговли
    /// </summary>
    public void HideEquipmentDialog()
	{
		// Drops the describe canvases, and refreshes the market, hold and storage lists when their
		// manager is active. It then hides the whole item dialog and refreshes the team panel if
		// it is open. The main camera is restored unless the map or free exploration owns the
		// view.
		SetSlotDescribeOnTop(false);
        if (Trum_managment_new.singletone.gameObject.activeSelf)
		{
			Trum_managment_new.singletone.RefreshMarket();
			Trum_managment_new.singletone.RefreshTrum();
			Trum_managment_new.singletone.RefreshStorage();
		}

		NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
		NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
		NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

		if (Team_managment_new.singletone.gameObject.activeSelf)
		{
			Team_managment_new.singletone.Refresh();
		}

		if (!NewGlobalMap.MapShowed && !Explore.Singletone.FREE_EXPLORE)
		{
			H_camera.ChangeCamera("H_Camera_Main");
		}
	}

	public void RefreshArtefSlotsIcons()
	{
		// Slots 24-35 form four groups of three, one per artefact. Group n is visible when the
		// ship's artefact limit is at least n, so a limit of 2 shows slots 24 to 29.
		if (T_Core.MyShip != null)
		{
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);

            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);

            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);

            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
        }
	}

    /// <summary>
    /// ЗАПОЛНЯЕТ СЛОТЫ В ОКНЕ СНАРЯЖЕНИЯ СООТВЕТСТВЕННО ИЗ ПРОФИЛЯ
    /// </summary>
    public void RefreshAllSlotsIcons()
    {
        // Applies the same artefact visibility as RefreshArtefSlotsIcons, then shows slot groups
        // from the slot-59 item's tiers and locks unbought perk slots. After that, every slot's
        // icon, markers and link are checked against the profile.
        if (T_Core.MyShip != null)
        {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);

            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);

            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);

            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);

            int ShipPartsCount = profile.allSlotsEqIndx[59].Get();

            // Tier 2 or higher shows a second group and tier 3 a third: sails 3-5 and 6-8, hull
            // 15-17 and 18-20, cannons 60-62 and 39-41. With sail tier 2, slots 3-5 show and 6-8
            // are hidden.
            if (ShipPartsCount >= 0)
            {
                Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[ShipPartsCount].Get()];

                parsslt = t._SlotParus;
                caseslt = t._SlotCase;
                canonslt = t._SlotCanon;

                AllSlots_New[3].SetVisible(parsslt >= 2);
                AllSlots_New[4].SetVisible(parsslt >= 2);
                AllSlots_New[5].SetVisible(parsslt >= 2);

                AllSlots_New[6].SetVisible(parsslt >= 3);
                AllSlots_New[7].SetVisible(parsslt >= 3);
                AllSlots_New[8].SetVisible(parsslt >= 3);

                AllSlots_New[15].SetVisible(caseslt >= 2);
                AllSlots_New[16].SetVisible(caseslt >= 2);
                AllSlots_New[17].SetVisible(caseslt >= 2);

                AllSlots_New[18].SetVisible(caseslt >= 3);
                AllSlots_New[19].SetVisible(caseslt >= 3);
                AllSlots_New[20].SetVisible(caseslt >= 3);

                AllSlots_New[60].SetVisible(canonslt >= 2);
                AllSlots_New[61].SetVisible(canonslt >= 2);
                AllSlots_New[62].SetVisible(canonslt >= 2);

                AllSlots_New[39].SetVisible(canonslt >= 3);
                AllSlots_New[40].SetVisible(canonslt >= 3);
                AllSlots_New[41].SetVisible(canonslt >= 3);
            }

            for (int i = 0; i < AllSlots_New.Length; i++)
            {
                EquipSlot_new curSlot = AllSlots_New[i];
                // A slot that is its own perk link is a paid perk slot. Unless it is an officer
                // slot, it is enabled, with the open sprite, only once bought.
                if (curSlot.MyPerkLink_1 == curSlot.Auto_InedxNumber || curSlot.MyPerkLink_2 == curSlot.Auto_InedxNumber)
                {
                    if (curSlot.EquipType != AWE_global.SlotType.Officer_Abordage
                     && curSlot.EquipType != AWE_global.SlotType.Officer_Canon
                     && curSlot.EquipType != AWE_global.SlotType.Officer_Parus
                    )
                    {
                        if (!curSlot.BuyedPerkSlot)
                        {
                            curSlot.Enabled = false;
                            curSlot.GetComponent<Image>().sprite = ClosedPerk;
                        }
                        else
                        {
                            curSlot.Enabled = true;
                            curSlot.GetComponent<Image>().sprite = OpenedPerk;
                        }
                    }
                }
            }
        }

		// Second pass, done even without a ship. Links to records that have no items left are
		// cleared first.
		for (int i = 0; i < AllSlots_New.Length; i++)
		{
			int linked_item = profile.allSlotsEqIndx[i].Get();
			EquipSlot_new localSlot = AllSlots_New[i];

			if (linked_item >= 0)
			{
				if (profile.itemCount[linked_item].Get() <= 0)
				{
					profile.allSlotsEqIndx[i].Set(-1);

					linked_item = -1;
                }
			}

			bool isForClickChange;

            // Disabled non-officer slots lose their item link and hide both children. Disabled
            // officer slots keep their link and show child 1.
            if (!localSlot.Enabled)
			{
				if (localSlot.EquipType != AWE_global.SlotType.Officer_Abordage && localSlot.EquipType != AWE_global.SlotType.Officer_Parus && localSlot.EquipType != AWE_global.SlotType.Officer_Canon)
                {
                    profile.allSlotsEqIndx[i].Set(-1);

                    localSlot.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    localSlot.transform.GetChild(1).gameObject.SetActive(true);
                }
                localSlot.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                // Child 0 is the icon and child 1 the change marker. The marker is hidden where
                // reconfiguration is available in town, or where the slot is visual equipment.
                bool visible = localSlot.gameObject.activeSelf;
                localSlot.transform.GetChild(0).gameObject.SetActive(visible); // Icon show if visible slot

                if (visible)
                {
                    bool recofigDisableSlot = Events.Town_Event != null && Events.InTown_serv_reconfig || EquipSlot_new.IsSlotVisualEquipment(localSlot.EquipType);

                    localSlot.transform.GetChild(1).gameObject.SetActive(!recofigDisableSlot); // Icon ClickChange
                }
                else
                {
                    localSlot.transform.GetChild(1).gameObject.SetActive(visible); // Icon ClickChange
                }

				// An empty slot gets a placeholder per type, mostly only when it is a main slot.
				// Sail slots use the sail placeholder whether main or perk, and every other case
				// gets NullSprite.
				if (linked_item < 0)
                {
                    if (localSlot.EquipType == AWE_global.SlotType.Zoom && localSlot.MyMainLink == localSlot.Auto_InedxNumber)
                    {
                        localSlot.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_zoom;
                    }
                    else if (localSlot.EquipType == AWE_global.SlotType.Guns && localSlot.MyMainLink == localSlot.Auto_InedxNumber)
                    {
                        localSlot.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_abord;
                    }
                    else if (localSlot.EquipType == AWE_global.SlotType.Parus)
                    {
                        localSlot.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_parus_A;
                    }
                    else if (localSlot.EquipType == AWE_global.SlotType.Canon && localSlot.MyMainLink == localSlot.Auto_InedxNumber)
                    {
                        localSlot.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_cannon_A;
                    }
                    else if (localSlot.EquipType == AWE_global.SlotType.Case && localSlot.MyMainLink == localSlot.Auto_InedxNumber)
                    {
                        localSlot.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_case_A;
                    }
                    else if (localSlot.EquipType == AWE_global.SlotType.Artefact && localSlot.MyMainLink == localSlot.Auto_InedxNumber)
                    {
                        localSlot.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_artef_A;
                    }
                    else
                    {
                        localSlot.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
                    }
                }
                else
                {
                    Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[linked_item].Get()];

                    SetIconTovar(t, localSlot.transform.GetChild(0).GetComponent<Image>());
                }
            }

            isForClickChange = localSlot.gameObject.activeSelf;

            // While the ship locks its decor, herb, decor and case color slots show the change
            // marker instead of their icon.
            if (localSlot.Enabled && isForClickChange && T_Core.MyShip.LockSetDecor)
            {
                if (
                    localSlot.EquipType == AWE_global.SlotType.Herb ||
                    localSlot.EquipType == AWE_global.SlotType.decor_aura ||
                    localSlot.EquipType == AWE_global.SlotType.decor_bort ||
                    localSlot.EquipType == AWE_global.SlotType.decor_nose ||
                    localSlot.EquipType == AWE_global.SlotType.decor_patch ||
                    localSlot.EquipType == AWE_global.SlotType.decor_water ||
                    localSlot.EquipType == AWE_global.SlotType.Case_color
                    )
                {
                    isForClickChange = false;

                    localSlot.transform.GetChild(0).gameObject.SetActive(isForClickChange);
                    localSlot.transform.GetChild(1).gameObject.SetActive(!isForClickChange);
                }
            }

            // Equiped mirrors whether the slot still links a record after the checks above.
            localSlot.Equiped = profile.allSlotsEqIndx[i].Get() >= 0;
        }
    }

    /// <summary>
    /// Rebuilds the horizontal item list from the remembered LAST_ source flags and filter, and
    /// only when LAST_ShowList is set. Entries come from location 0, the town storage and the
    /// market, in that order. When reselect_tovar is found among them, it is clicked again so the
    /// details follow it.
    /// </summary>
    public void Refresh_Predlog_List(Tovar reselect_tovar = null)
    {
        // Child count before rebuilding, compared again at the end.
        long predlogEndItemsCount = ItemsPredlog_LIST.childCount;

        if (LAST_ShowList)
        {
            //Удаляем всю предыдущую сигуацию
            for (int i = 1; i < ItemsPredlog_LIST.childCount; i++)
            {
                // Child 0 is kept and the others are destroyed. Object.Destroy takes effect at the
                // end of the frame, so this loop and the later childCount still see them.
                GameObject.Destroy(ItemsPredlog_LIST.GetChild(i).gameObject);
            }

            // Width resets to zero, then grows by 70 per entry added.
            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);

            int iteration_counter = 0;
            GameObject resettlect_to_go = null;

            //Создаем заново

            if (LAST_ListTrum)
            {
                for (int i = 0; i < profile.itemCount.Length; i++)
                {
                    if (profile.itemProduct[i].Get() >= 0 && profile.itemCount[i].Get() >= 1)
                    {
                        if (profile.itemWhere[i].Get() == 0)
                        {
                            // В ТРЮМЕЕ ОТОБРАЗИТЬ

                            Tovar td = Singleton.TowarListLoad.Tovars[profile.itemProduct[i].Get()];
                            // For non-decor filters, the count shown is the record's count minus
                            // the number of slots linking this record. A record of 3 linked from
                            // one slot shows 2, and a fully equipped record is skipped.
                            int td_count = profile.itemCount[i].Get();

                            if (LAST_ListFilter != AWE_global.SlotType.decor_aura &&
                                LAST_ListFilter != AWE_global.SlotType.Case_color &&
                                LAST_ListFilter != AWE_global.SlotType.decor_bort &&
                                LAST_ListFilter != AWE_global.SlotType.decor_nose &&
                                LAST_ListFilter != AWE_global.SlotType.decor_patch &&
                                LAST_ListFilter != AWE_global.SlotType.decor_water &&
                                LAST_ListFilter != AWE_global.SlotType.Flag &&
                                LAST_ListFilter != AWE_global.SlotType.Fraction &&
                                LAST_ListFilter != AWE_global.SlotType.Herb &&
                                LAST_ListFilter != AWE_global.SlotType.SHIP
                                )
                            {
                                for (int i2 = 0; i2 < AllSlots_New.Length; i2++)
                                {
                                    if (profile.allSlotsEqIndx[i2].Get() != -1 &&
                                        Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[i2]]] == td &&
                                        profile.allSlotsEqIndx[i2].Get() == i)
                                    {
                                        td_count--;
                                    }
                                }
                            }

                            if (td_count > 0)
                            {
                                // The filter matches the exact type, any type before SHIP for ALL,
                                // or, for ALL_decor, flags, factions, herbs and the case color to
                                // decor_nose range.
                                if (
                                    (td._Type == LAST_ListFilter) ||
                                     (LAST_ListFilter == AWE_global.SlotType.ALL && td._Type < AWE_global.SlotType.SHIP) ||
                                     (LAST_ListFilter == AWE_global.SlotType.ALL_decor && (td._Type == AWE_global.SlotType.Flag || td._Type == AWE_global.SlotType.Fraction || td._Type == AWE_global.SlotType.Herb || (td._Type >= AWE_global.SlotType.Case_color && td._Type <= AWE_global.SlotType.decor_nose)))
                                    )
                                {
                                    // Hold items are shown when no slot is visible, for main-slot
                                    // items (perk category 0) when the main slot was clicked or
                                    // the hold window is active, for perk items when a perk slot
                                    // was clicked, and for the ALL and ALL_decor filters.
                                    if (LAST_vis_M == false && LAST_vis_P1 == false && LAST_vis_P2 == false && LAST_vis_P3 == false || LAST_Con_MP123 == LAST_Con_M && (td._PerkSlotCategory == 0 || (Trum_managment_new.singletone.gameObject.activeSelf)) ||
                                        LAST_ListFilter == AWE_global.SlotType.ALL || LAST_ListFilter == AWE_global.SlotType.ALL_decor ||
                                        (LAST_Con_MP123 != LAST_Con_M && td._PerkSlotCategory != 0 || LAST_ListFilter == AWE_global.SlotType.ALL || LAST_ListFilter == AWE_global.SlotType.ALL_decor))
                                    {
                                        // Each entry gets an icon, a count text (blank for 1), its
                                        // record index and list position, and scale 0.9, with
                                        // smaller icons for flags and factions. It is placed at x
                                        // = 44 + 70n, so the third entry (n = 2) sits at 184 and
                                        // widens the list to 210.
                                        GameObject listItem = Instantiate(ItemPredlogPrefab, new Vector3(0, 5.9f, 0), H_math.ZeroAngle);

                                        SetIconTovar(td, listItem.transform.GetChild(0).GetComponent<Image>());

                                        if (td_count > 1)
                                        {
                                            listItem.transform.GetChild(1).GetComponent<Text>().text = td_count.ToString();
                                        }
                                        else
                                        {
                                            listItem.transform.GetChild(1).GetComponent<Text>().text = " ";
                                        }

                                        if (reselect_tovar != null)
                                        {
                                            if (reselect_tovar == td)
                                            {
                                                resettlect_to_go = listItem;
                                            }
                                        }

                                        listItem.GetComponent<PredlogItem>().MyIndex_Item = iteration_counter;
                                        listItem.GetComponent<PredlogItem>().MyIndex_Slot = i;
                                        listItem.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                        listItem.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                                        if (td._Type == AWE_global.SlotType.Flag || td._Type == AWE_global.SlotType.Fraction)
                                        {
                                            listItem.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                                        }
                                        listItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + iteration_counter * 70, 5.9f);

                                        iteration_counter++;

                                        ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, iteration_counter * 70);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (LAST_ListStorage)
            {
                // Storage entries need a town; -777777 marks that there is none.
                int storageSItem = -777777;
                if (Events.InTown)
                {
                    storageSItem = Events.InTown_SAVEINDEX;
                }

                if (storageSItem != -777777)
                {
                    // В ХРАНИЛИЩЕ ОТОБРАЗИТЬ

                    for (int i = 0; i < profile.itemCount.Length; i++)
                    {
                        if (profile.itemProduct[i].Get() >= 0 && profile.itemCount[i].Get() >= 1)
                        {
                            if (profile.itemWhere[i].Get() == storageSItem)
                            {
                                Tovar td = Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
                                int td_count = profile.itemCount[i];

                                if (td_count > 0)
                                {
                                    if (
                                        (td._Type == LAST_ListFilter) ||
                                         (LAST_ListFilter == AWE_global.SlotType.ALL && td._Type < AWE_global.SlotType.SHIP) ||
                                         (LAST_ListFilter == AWE_global.SlotType.ALL_decor && (td._Type == AWE_global.SlotType.Flag || td._Type == AWE_global.SlotType.Fraction || td._Type == AWE_global.SlotType.Herb || (td._Type >= AWE_global.SlotType.Case_color && td._Type <= AWE_global.SlotType.decor_nose)))
                                        )
                                    {
                                        GameObject listItem = Instantiate(ItemPredlogPrefab, new Vector3(0, 5.9f, 0), H_math.ZeroAngle);

                                        SetIconTovar(td, listItem.transform.GetChild(0).GetComponent<Image>());

                                        if (td_count > 1)
                                        {
                                            listItem.transform.GetChild(1).GetComponent<Text>().text = td_count.ToString();
                                        }
                                        else
                                        {
                                            listItem.transform.GetChild(1).GetComponent<Text>().text = " ";
                                        }
                                        if (reselect_tovar != null)
                                        {
                                            if (reselect_tovar == td)
                                            {
                                                resettlect_to_go = listItem;
                                            }
                                        }

                                        listItem.GetComponent<PredlogItem>().MyIndex_Item = iteration_counter;
                                        listItem.GetComponent<PredlogItem>().MyIndex_Slot = i;
                                        listItem.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                        listItem.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                                        if (td._Type == AWE_global.SlotType.Flag || td._Type == AWE_global.SlotType.Fraction)
                                        {
                                            listItem.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                                        }
                                        listItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + iteration_counter * 70, 5.9f);

                                        iteration_counter++;

                                        ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, iteration_counter * 70);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (LAST_ListStore && Events.InTown)
            {
                for (int i = 0; i < Events.InTown_sale_list.Length; i++)
                {
                    Tovar td = Events.InTown_sale_list[i];

                    // Ships and cosmetics already owned in a record with a positive count are not
                    // offered again.
                    bool alreadyInThere = false;

                    if (td._Type == AWE_global.SlotType.SHIP ||
                        td._Type == AWE_global.SlotType.Flag ||
                        td._Type == AWE_global.SlotType.Fraction ||
                        td._Type == AWE_global.SlotType.Herb ||
                        td._Type == AWE_global.SlotType.Case_color ||
                        td._Type == AWE_global.SlotType.decor_aura ||
                        td._Type == AWE_global.SlotType.decor_water ||
                        td._Type == AWE_global.SlotType.decor_patch ||
                        td._Type == AWE_global.SlotType.decor_nose ||
                        td._Type == AWE_global.SlotType.decor_bort
                        )
                    {
                        for (int i2 = 0; i2 < profile.itemProduct.Length; i2++)
                        {
                            if (profile.itemCount[i2] > 0 && profile.itemProduct[i2] == td._SysIndex)
                            {
                                alreadyInThere = true;
                                break;
                            }
                        }

                    }

                    if (!alreadyInThere)
                    {
                        // The ALL filter also takes ships, factions and cosmetics from the market.
                        if (td._Type == LAST_ListFilter ||
                         (LAST_ListFilter == AWE_global.SlotType.ALL && (td._Type < AWE_global.SlotType.SHIP || td._Type == AWE_global.SlotType.SHIP || td._Type == AWE_global.SlotType.Fraction)) ||
                         ((LAST_ListFilter == AWE_global.SlotType.ALL_decor || LAST_ListFilter == AWE_global.SlotType.ALL) && (td._Type == AWE_global.SlotType.Flag || td._Type == AWE_global.SlotType.Fraction || td._Type == AWE_global.SlotType.Herb || (td._Type >= AWE_global.SlotType.Case_color && td._Type <= AWE_global.SlotType.decor_nose)))
                            )
                        {
                            GameObject listItem = Instantiate(ItemPredlogPrefab, new Vector3(0, 5.9f, 0), H_math.ZeroAngle);

                            SetIconTovar(td, listItem.transform.GetChild(0).GetComponent<Image>());

                            // Market entries show 1, or 1000 for cannonballs and 100 for XP
                            // points.
                            int td_count = 1;

                            if (td._Type == AWE_global.SlotType.Canonballs)
                            {
                                td_count = 1000;
                            }

                            if (td._Type == AWE_global.SlotType.XP_poin)
                            {
                                td_count = 100;
                            }

                            if (td_count > 1)
                            {
                                listItem.transform.GetChild(1).GetComponent<Text>().text = td_count.ToString();
                            }
                            else
                            {
                                listItem.transform.GetChild(1).GetComponent<Text>().text = " ";
                            }

                            if (reselect_tovar != null)
                            {
                                if (reselect_tovar == td)
                                {
                                    resettlect_to_go = listItem;
                                }
                            }

                            // Here MyIndex_Slot holds the index into the town's sale list, not a
                            // profile record.
                            listItem.GetComponent<PredlogItem>().MyIndex_Item = iteration_counter;
                            listItem.GetComponent<PredlogItem>().MyIndex_Slot = i;
                            listItem.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                            listItem.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                            if (td._Type == AWE_global.SlotType.Flag || td._Type == AWE_global.SlotType.Fraction)
                            {
                                listItem.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                            }
                            listItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + iteration_counter * 70, 5.9f);

                            iteration_counter++;

                            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, iteration_counter * 70);
                        }
                    }
                }
            }

            // The selector is hidden unless the details are open with nothing to reselect.
            if (!NEW_UI_aditional.singletne.UI_slot_details.activeSelf || reselect_tovar != null)
            {
                Selector.SetActive(false);
            }

            if (resettlect_to_go != null)
            {
                resettlect_to_go.GetComponent<PredlogItem>().ClickOnMe();
            }
            else
            {
                // Because destroyed children still count in this frame, a different child count
                // means new entries were added, and the selector is hidden.
                if (predlogEndItemsCount != ItemsPredlog_LIST.childCount)
                {
                    Selector.SetActive(false);
                }

                // Without a reselection, the action buttons and the counter are hidden. With no
                // slot open, the details close and the hold lists refresh; otherwise the open slot
                // is clicked again when a list item had been picked.
                NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);

                NEW_UI_aditional.singletne.FF_Sell.SetActive(false);
                NEW_UI_aditional.singletne.FF_BuySimple.SetActive(false);
                NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToShip.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToStorage.SetActive(false);
                    if (LAST_Con_MP123 == -1)
                    { 
                        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
                        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

                        if (Trum_managment_new.singletone.gameObject.activeSelf)
                        {
                            Trum_managment_new.singletone.RefreshMarket();
                            Trum_managment_new.singletone.RefreshTrum();
                            Trum_managment_new.singletone.RefreshStorage();
                        }
                    }
                    else
                    {
                        if (LAST_ListClicked)
                        {
                            this.AllSlots_New[LAST_Con_MP123].ClickME();
                        }
                    }
                }
        }
    }
    /// <summary>
    /// УНИВЕРСАЛЬНАЯ ФУНКЦИЯ ДЛЯ ДИАЛОГОВ
    /// </summary>
    /// <param name="Con_MP123">Слот, по которому кликнули - для показа в слоте</param>
    /// <param name="Con_M"></param>
    /// <param name="Con_P1"></param>
    /// <param name="Con_P2"></param>
    /// <param name="Con_P3"></param>
    /// <param name="T_MP123">Тавар, который показывать в главном поле - показывается если != нулу</param>
    /// <param name="T_M"></param>
    /// <param name="T_P1"></param>
    /// <param name="T_P2"></param>
    /// <param name="T_P3"></param>
    /// <param name="InList">Ставится в описание как объект с главным просмотром</param>
    /// <param name="Tindx_MP123">Ставит кнопку снятия</param>
    /// <param name="Tindx_M"></param>
    /// <param name="Tindx_P1"></param>
    /// <param name="Tindx_P2"></param>
    /// <param name="Tindx_P3"></param>
    /// <param name="Tindx_InList"></param>
    /// <param name="ListClicked">Ставит кнопку надеть и отображает инфо в Describe</param>
    /// <param name="selectable_M"></param>
    /// <param name="selectable_P1"></param>
    /// <param name="selectable_P2"></param>
    /// <param name="selectable_P3"></param>
    /// <param name="vis_M"></param>
    /// <param name="vis_P1"></param>
    /// <param name="vis_P2"></param>
    /// <param name="vis_P3"></param>
    /// <param name="ShowDescribe"></param>
    /// <param name="ShowList"></param>
    /// <param name="RebuildList"></param>
    /// <param name="ListFilter"></param>
    /// <param name="ListStore"></param>
    /// <param name="ListTrum"></param>
    /// <param name="ListStorage"></param>
    /// <param name="CountOutput"></param> 
    public void Show_Refresh_Equipment_Universal(int Con_MP123, int Con_M, int Con_P1, int Con_P2, int Con_P3, Tovar T_MP123, Tovar T_M, Tovar T_P1, Tovar T_P2, Tovar T_P3,
                                                                        Tovar InList,
                                                                        int Tindx_MP123, int Tindx_M, int Tindx_P1, int Tindx_P2, int Tindx_P3,
                                                                        int Tindx_InList,
                                                                        bool ListClicked,
                                                                        bool selectable_M, bool selectable_P1, bool selectable_P2, bool selectable_P3,
                                                                        bool vis_M, bool vis_P1, bool vis_P2, bool vis_P3,
                                                                        bool ShowDescribe, bool ShowList, bool RebuildList,
                                                                        AWE_global.SlotType ListFilter, bool ListStore, bool ListTrum, bool ListStorage, int CountOutput, Sprite custom_sprite = null, bool showFindOnMap = true, bool setSlotDecribeOnTop = false)
    {
        // Central dialog routine. Every argument is first copied into a LAST_ field, so the click
        // handlers and list rebuilds can reuse it. Panel visibility, the action buttons, the slot
        // icons and the description are then derived from those arguments. setSlotDecribeOnTop
        // lifts the describe objects above the other UI.
        SetSlotDescribeOnTop(setSlotDecribeOnTop);
        if (setSlotDecribeOnTop)
        {
            PushBackActionMobile(HideEquipmentDialog);
        }
        LAST_Con_MP123 = Con_MP123;
        LAST_Con_M = Con_M;
        LAST_Con_P1 = Con_P1;
        LAST_Con_P2 = Con_P2;
        LAST_Con_P3 = Con_P3;
        LAST_T_MP123 = T_MP123;
        LAST_T_M = T_M;
        LAST_T_P1 = T_P1;
        LAST_T_P2 = T_P2;
        LAST_T_P3 = T_P3;
        LAST_InList = InList;
        LAST_Tindx_MP123 = Tindx_MP123;
        LAST_Tindx_M = Tindx_M;
        LAST_Tindx_P1 = Tindx_P1;
        LAST_Tindx_P2 = Tindx_P2;
        LAST_Tindx_P3 = Tindx_P3;
        LAST_Tindx_InList = Tindx_InList;
        LAST_ListClicked = ListClicked;        
        LAST_selectable_M = selectable_M;
        LAST_selectable_P1 = selectable_P1;
        LAST_selectable_P2 = selectable_P2;
        LAST_selectable_P3 = selectable_P3;
        LAST_vis_M = vis_M;
        LAST_vis_P1 = vis_P1;
        LAST_vis_P2 = vis_P2;
        LAST_vis_P3 = vis_P3;        
        LAST_ShowDescribe = ShowDescribe;       
        LAST_ShowList = ShowList;
        LAST_RebuildList = RebuildList;
        LAST_ListFilter = ListFilter;
        LAST_ListStore = ListStore;
        LAST_ListTrum = ListTrum;
        LAST_ListStorage = ListStorage;
        LAST_CountOutput = CountOutput;

        //Иногда эта штука не пявляется
        NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(showFindOnMap);

        NEW_UI_aditional.singletne.UI_slot_details.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(ShowList);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);
        NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);

        // The close button inside the details shows only when the details are open without the
        // list.
        Close_In_describe.SetActive(!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && NEW_UI_aditional.singletne.UI_slot_details.activeSelf);

        bool Button_Unequip = false;
        // Unequip needs a filled clicked slot with no list pick, reconfiguration available in
        // town, and a filter that is neither cosmetic nor a ship.
        if (ListClicked == false && T_MP123 != null && Con_MP123 != -1 && InList == null &&
            ListFilter != AWE_global.SlotType.Case_color &&
            ListFilter != AWE_global.SlotType.SHIP &&
            ListFilter != AWE_global.SlotType.decor_aura &&
            ListFilter != AWE_global.SlotType.decor_bort &&
            ListFilter != AWE_global.SlotType.decor_nose &&
            ListFilter != AWE_global.SlotType.decor_patch &&
            ListFilter != AWE_global.SlotType.decor_water &&
            ListFilter != AWE_global.SlotType.Flag &&
            ListFilter != AWE_global.SlotType.Fraction &&
            ListFilter != AWE_global.SlotType.Herb &&
            (Events.InTown_serv_reconfig)
            )
        {
            Button_Unequip = true;
        }

        NEW_UI_aditional.singletne.FF_Unequip.SetActive(Button_Unequip);

        bool Button_Equip = false;
        // Equip needs a picked list item that differs from the slot's item and has a valid record,
        // a closed market window, a list other than the store, and reconfiguration available in
        // town.
        if ((NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf == false) && ListStore == false && ListClicked && InList != null && InList != T_MP123 && Tindx_InList >= 0 && Events.InTown_serv_reconfig)
        {
            Button_Equip = true;
        }
        NEW_UI_aditional.singletne.FF_Equip.SetActive(Button_Equip);

        bool Button_ThrowAway = false;
        // Throw away needs a picked, non-crew item that may be discarded. In town it is allowed
        // only for the hold list.
        if (ListStore == false && ListClicked == true && ItemIsNotCrewMember(ListFilter) && InList != null && InList._CantThrowAway == false)
        {
            Button_ThrowAway = true;
        }

        if (Events.InTown && !ListTrum)
        {
            Button_ThrowAway = false;
        }

        NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(Button_ThrowAway);

        if (Button_ThrowAway == true)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }

        bool Buy_Simple = false;
        // Buy shows for a picked store item with a piastre price or goods in its price.
        if (ListClicked == true && ListStore == true && InList != null)
        {
            if (InList._Price.Get() > 0 || InList._Price_TOW.Length >= 1)
            {
                Buy_Simple = true;
            }
        }

        NEW_UI_aditional.singletne.FF_BuySimple.SetActive(Buy_Simple);

        if (Buy_Simple == true)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }

        bool ButtonSell = false;
        // Sell needs the market service, a picked non-crew item with a sell price, and a nonzero
        // quantity. When both Sell and Throw away qualify, Sell replaces the throw button.
        if (Events.InTown_serv_market == true && ListStore == false && ListClicked == true && ItemIsNotCrewMember(ListFilter) && CountOutput != 0 && InList != null && InList._Price_SELL.Get() > 0)
        {
            ButtonSell = true;
        }

        if (ButtonSell == true && Button_ThrowAway == true)
        {
            NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);
        }

        NEW_UI_aditional.singletne.FF_Sell.SetActive(ButtonSell);

        if (ButtonSell == true)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }

        bool ButtonSendToStorage = false;

        // Storage moves need the storage service and the open hold window, and exclude crew,
        // ships, cosmetics and officers. The move to storage also excludes items that cannot be
        // thrown away.
        if (Events.InTown_serv_storage == true)
        {
            if (ListStore == false && ListStorage == false && ListTrum == true && ListClicked == true && InList != null && InList._CantThrowAway == false && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && ItemIsNotCrewMember(ListFilter) && ItemIsNotShipDecorOrOfficer(ListFilter))
            {
                ButtonSendToStorage = true;
            }
        }

        NEW_UI_aditional.singletne.FF_ToStorage.SetActive(ButtonSendToStorage);

        if (ButtonSendToStorage == true)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }

        bool ButtonSendToTrum = false;

        if (Events.InTown_serv_storage == true)
        {
            if (ListStore == false && ListTrum == false && ListStorage == true && ListClicked == true && InList != null && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && ItemIsNotCrewMember(ListFilter) && ItemIsNotShipDecorOrOfficer(ListFilter))
            {
                ButtonSendToTrum = true;
            }
        }

        NEW_UI_aditional.singletne.FF_ToShip.SetActive(ButtonSendToTrum);

        if (ButtonSendToTrum == true)
        {
            NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
        }


        // Find-on-map shows only while the journal is open in goods mode 1, overriding the
        // showFindOnMap value set above.
        if (NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map != null)
        {
            NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(NEW_UI_aditional.singletne.UI_Journal.activeSelf && Journal.singletone.Goods_ShowType == 1);
        }

        // The selectors mark which of the main or perk slots was clicked.
        Selector_M.SetActive(LAST_Con_MP123 == LAST_Con_M);
        Selector_P1.SetActive(LAST_Con_MP123 == LAST_Con_P1);
        Selector_P2.SetActive(LAST_Con_MP123 == LAST_Con_P2);
        Selector_P3.SetActive(LAST_Con_MP123 == LAST_Con_P3);

        MainSlotAll.SetActive(vis_M);
        PerkSlotsAllToHideOrShow[0].SetActive(vis_P1);
        PerkSlotsAllToHideOrShow[1].SetActive(vis_P2);
        PerkSlotsAllToHideOrShow[2].SetActive(vis_P3);


        // Three layouts: main slot alone at y -86, main with perk 1 or 2 but not perk 3 at -56.9,
        // and perks without the main slot at -17. Other combinations keep the previous position.
        if (vis_M == true && vis_P1 == false && vis_P2 == false && vis_P3 == false)
        {
            SlotPositionCalibration.localPosition = new Vector3(-372.5f, -86, 0);
        }
        if (vis_M == true && (vis_P1 | vis_P2 == true) && vis_P3 == false)
        {
            SlotPositionCalibration.localPosition = new Vector3(-372.5f, -56.9f, 0);
        }
        if (vis_M == false && (vis_P1 | vis_P2 | vis_P3 == true))
        {
            SlotPositionCalibration.localPosition = new Vector3(-372.5f, -17, 0);
        }

        // The change markers hide in town with reconfiguration, when there is no clicked slot, or
        // for visual equipment. In the remaining cases a "no reconfig" note appears, unless an
        // equip or unequip button is available.
        bool forReconfig = (Con_MP123 == -1 || Events.InTown_serv_reconfig || EquipSlot_new.IsSlotVisualEquipment(ListFilter));

        MainSlotAll.transform.GetChild(1).gameObject.SetActive(!forReconfig); // Change Icon
        PerkSlotsAllToHideOrShow[0].transform.GetChild(1).gameObject.SetActive(!forReconfig); // Change Icon
        PerkSlotsAllToHideOrShow[1].transform.GetChild(1).gameObject.SetActive(!forReconfig); // Change Icon
        PerkSlotsAllToHideOrShow[2].transform.GetChild(1).gameObject.SetActive(!forReconfig); // Change Icon

        NEW_UI_aditional.singletne.FF_NoReconfig.SetActive(!(Button_Unequip || Button_Equip || forReconfig) && !(Con_MP123 == -1));

        // Quantity text is hidden for 1 or less.
        if (CountOutput <= 1)
        {
            Tov_Count.text = "";
        }
        else
        {
            Tov_Count.text = CountOutput.ToString();
        }


        if (vis_M == true)
        {
            if (MainSlotAll.activeSelf == false)
            {
                MainSlotAll.SetActive(true);
            }

            // Main icon priority: T_M, then T_MP123 without a record index, then the list pick
            // when there is no main slot, else NullSprite. Flags and factions scale to 0.72 and
            // cosmetics to 0.8, and custom_sprite replaces the chosen icon.
            if (T_M != null)
            {

                if (T_M._Type == AWE_global.SlotType.Fraction || T_M._Type == AWE_global.SlotType.Flag)
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                }

                if (custom_sprite == null)
                {
                    SetIconTovar(T_M, MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
            }
            else if (T_MP123 != null && Tindx_MP123 == -1)
            {
                if (T_MP123._Type == AWE_global.SlotType.Fraction || T_MP123._Type == AWE_global.SlotType.Flag)
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                }
                else if (T_MP123._Type == AWE_global.SlotType.Case_color || T_MP123._Type == AWE_global.SlotType.decor_aura || T_MP123._Type == AWE_global.SlotType.decor_bort || T_MP123._Type == AWE_global.SlotType.decor_nose || T_MP123._Type == AWE_global.SlotType.decor_water || T_MP123._Type == AWE_global.SlotType.decor_patch)
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                }

                if (custom_sprite == null)
                {
                    SetIconTovar(T_MP123, MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
            }
            else if (InList != null && LAST_Con_M == -1)
            {
                if (InList._Type == AWE_global.SlotType.Fraction || InList._Type == AWE_global.SlotType.Flag)
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                }
                else if (InList._Type == AWE_global.SlotType.Case_color || InList._Type == AWE_global.SlotType.decor_aura || InList._Type == AWE_global.SlotType.decor_bort || InList._Type == AWE_global.SlotType.decor_nose || InList._Type == AWE_global.SlotType.decor_water || InList._Type == AWE_global.SlotType.decor_patch)
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                }

                if (custom_sprite == null)
                {
                    SetIconTovar(InList, MainSlotAll.transform.GetChild(0).GetComponent<Image>());
                }
                else
                {
                    MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = custom_sprite;
                }
            }
            else
            {
                MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else
        {
            MainSlotAll.SetActive(false);
        }

        if (vis_P1 == true)
        {
            if (PerkSlotsAllToHideOrShow[0].activeSelf == false)
            {
                PerkSlotsAllToHideOrShow[0].SetActive(true);
            }

            if (T_P1 != null)
            {
                SetIconTovar(T_P1, PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>());
            }
            else
            {
                PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else
        {
            PerkSlotsAllToHideOrShow[0].SetActive(false);
        }

        if (vis_P2 == true)
        {
            if (PerkSlotsAllToHideOrShow[1].activeSelf == false)
            {
                PerkSlotsAllToHideOrShow[1].SetActive(true);
            }

            if (T_P2 != null)
            {
                SetIconTovar(T_P2, PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>());
            }
            else
            {
                PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else
        {
            PerkSlotsAllToHideOrShow[1].SetActive(false);
        }

        if (vis_P3 == true)
        {
            if (PerkSlotsAllToHideOrShow[2].activeSelf == false)
            {
                PerkSlotsAllToHideOrShow[2].SetActive(true);
            }

            if (T_P3 != null)
            {
                SetIconTovar(T_P3, PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>());
            }
            else
            {
                PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
            }
        }
        else
        {
            PerkSlotsAllToHideOrShow[2].SetActive(false);
        }

        Describe.text = "";

        // The described item is the list pick when a list item was clicked, else the clicked
        // slot's item, else the list item. In the description text, '#' becomes a line break and
        // braces become an orange color span.
        desc_CURRENT = T_MP123;

        if (desc_CURRENT == null)
        {
            desc_CURRENT = InList;
        }

        if (ListClicked == true)
        {
            if (InList != null)
            {
                desc_CURRENT = InList;
            }
        }

        if (desc_CURRENT != null)
        {
            string str = H_Localization.GetTextLang(desc_CURRENT._Desc, "").Replace("#", "\n");
            str = str.Replace("{", "<color=#ff6400ff>");
            str = str.Replace("}", "</color>");

            Describe.text = str;
        }

        if (desc_CURRENT != null)
        {
            GenerateDescription_NEW(ref DescName, ref DescribeParam_title, ref DescribeParam_1);
        }

        // A rebuilt list reselects InList, which redirects the details to it.
        if (RebuildList == true)
        {
            Refresh_Predlog_List(InList);
        }

        // The counter stays hidden for quantities of 1 or less, even when an action button would
        // use it.
        if (Buy_Simple == true || ButtonSell == true || Button_ThrowAway == true || ButtonSendToTrum == true || ButtonSendToStorage == true)
        {
            if (CountOutput <= 1)
            {
                NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True for any type except the four crew kinds, wounded included.
    /// </summary>
    private bool ItemIsNotCrewMember(AWE_global.SlotType itemType)
    {
        return
            itemType != AWE_global.SlotType.Team_Abordage &&
            itemType != AWE_global.SlotType.Team_Canon &&
            itemType != AWE_global.SlotType.Team_Parus &&
            itemType != AWE_global.SlotType.Team_wunded;
    }

    /// <summary>
    /// True for any type except ships, cosmetics, flags, factions, herbs and officers; used to keep
    /// these out of storage moves.
    /// </summary>
    private bool ItemIsNotShipDecorOrOfficer(AWE_global.SlotType itemType)
    {
        return
            itemType != AWE_global.SlotType.SHIP &&
            itemType != AWE_global.SlotType.decor_aura &&
            itemType != AWE_global.SlotType.decor_bort &&
            itemType != AWE_global.SlotType.decor_nose &&
            itemType != AWE_global.SlotType.decor_patch &&
            itemType != AWE_global.SlotType.decor_water &&
            itemType != AWE_global.SlotType.Flag &&
            itemType != AWE_global.SlotType.Fraction &&
            itemType != AWE_global.SlotType.Herb &&
            itemType != AWE_global.SlotType.Case_color &&
            itemType != AWE_global.SlotType.Officer_Abordage &&
            itemType != AWE_global.SlotType.Officer_Canon &&
            itemType != AWE_global.SlotType.Officer_Parus;
    }

    /// <summary>
    /// Pays for amount units of PredlogItem.CURRENT: a fixed 120 each for item 353 off map 3,
    /// otherwise the sell price times the offer, rounded per unit. The payout is logged. If nothing
    /// was picked, CURRENT becomes the pick. The units are then removed from storage when selling
    /// from the storage list, otherwise from location 0.
    /// </summary>
    public void SELL_Selected(int amount)
    {
        if (PredlogItem.CURRENT._SysIndex == 353 && profile.map.currentMapNumber != 3)//карта не драконов
        {
            profile.ChangePiastres(120 * amount, true, false);

            Analytics.singletone.EventPiastrIn("Sell_" + PredlogItem.CURRENT._Type.ToString(), (120 * amount).ToString());
        }
        else
        {
            int cont = Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount;

            profile.ChangePiastres(cont, true, false);

            Analytics.singletone.EventPiastrIn("Sell_" + PredlogItem.CURRENT._Type.ToString(), cont.ToString());
        }

        if (LAST_InList == null)
        {
            LAST_InList = PredlogItem.CURRENT;
            LAST_ListClicked = true;
        }

        if (LAST_ListClicked && LAST_InList != null)
        {
            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            H_Notify.AddNotify(GetIconTovar(LAST_InList), 5, false, "-" + amount.ToString(), LAST_InList.NeedRotateIcon, true, false, -1, false);

            // XP points sold add to the totalTrade statistic.
            if (LAST_InList._Type == AWE_global.SlotType.XP_poin)
            {
                SavesManager.Statictics.totalTrade += Mathf.RoundToInt(amount);
            }

            if (LAST_ListStorage && Events.Town_Event != null)
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, amount, Events.Town_Event.SaveIndex);
            }
            else
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, amount, 0);
            }

            Refresh_Predlog_List(LAST_InList);

            RecalcMass();
        }
    }

	/// <summary>
	/// Выкинуть в трюме в шторм
	/// </summary>
	public void Click_Throw_Away(int value)
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, 0);

            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }

        Call_Universal_Counter(LAST_CountOutput);
    }

    /// <summary>
    /// Buys value units of the picked store item. Every trade good has to be present at location 0
    /// for the whole amount, and the piastre price is rounded once over price, offer and amount.
    /// Piastres and goods are then removed and the item is added at location 0, with notifications
    /// and a sound.
    /// </summary>
    public void BUY_DEFAULT(int value)
    {
        if (LAST_InList == null)
        {
            Debug.LogError("LAST_InList == null");
            return;
        }
        if (PredlogItem.CURRENT == null)
        {
            Debug.LogError("PredlogItem.CURRENT == null");
            return;
        }
        if (profile == null)
        {
            Debug.LogError("profile == null");
            return;
        }
        bool EnoughtMTRL = true;

        if (LAST_InList._Price_TOW.Length != 0)
        {
            for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
            {
                int count_require = profile.GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, 0);
                int count = LAST_InList._Price_TOW_cnt[i].Get() * value;

                if (count_require < count)
                {
                    EnoughtMTRL = false;
                    break;
                }
            }
        }

        int Price = Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * value);

        if (EnoughtMTRL == false)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok", null, null);
        }
        else if (profile.IsEnoughPiastres(Price, true))
        {
            profile.ChangePiastres(-Price, true, false);
            Analytics.singletone.EventPiastrOut("Buy_" + PredlogItem.CURRENT._Type.ToString(), Price.ToString());

            for (int i = 0; i < LAST_InList._Price_TOW_cnt.Length; i++)
            {
                Tovar t = LAST_InList._Price_TOW[i];
                profile.DecTowarUNIVERSAL(t._SysIndex, LAST_InList._Price_TOW_cnt[i].Get() * value, 0);

                H_Notify.AddNotify(GetIconTovar(t), 5, false, "-" + Mathf.RoundToInt(LAST_InList._Price_TOW_cnt[i].Get() * value).ToString() + " ", false, true, false, -1, false);
            }

            // The fourth argument is true for everything except ships.
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, value, 0, LAST_InList._Type != AWE_global.SlotType.SHIP, true);

            H_Notify.AddNotify(GetIconTovar(LAST_InList), 5, false, "+" + value.ToString() + " ", LAST_InList.NeedRotateIcon, false, true, -1, false);

            // Ships and cosmetics are offered only while not owned, so the list is rebuilt to drop
            // the one just bought.
            if (LAST_InList._Type == AWE_global.SlotType.SHIP ||
                        LAST_InList._Type == AWE_global.SlotType.Fraction ||
                        LAST_InList._Type == AWE_global.SlotType.Flag ||
                        LAST_InList._Type == AWE_global.SlotType.Herb ||
                        LAST_InList._Type == AWE_global.SlotType.Case_color ||
                        LAST_InList._Type == AWE_global.SlotType.decor_aura ||
                        LAST_InList._Type == AWE_global.SlotType.decor_water ||
                        LAST_InList._Type == AWE_global.SlotType.decor_patch ||
                        LAST_InList._Type == AWE_global.SlotType.decor_nose ||
                        LAST_InList._Type == AWE_global.SlotType.decor_bort
                        )
            {
                Refresh_Predlog_List();
            }

            // Redraws the counter colors against the new balances.
            Counter_On_Change();
            RecalcMass();

            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
        }
    }
    public void SELL_Selected()
    {
        // Slider version of SELL_Selected. It uses the rounded slider value as the amount and
        // needs an existing pick.
        if (LAST_ListClicked && LAST_InList != null)
        {
            if (PredlogItem.CURRENT._SysIndex == 353 && profile.map.currentMapNumber != 3)
            {
                int cont = 120 * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
                profile.ChangePiastres(cont, true, false);

                Analytics.singletone.EventPiastrIn("Sell_" + PredlogItem.CURRENT._Type.ToString(), cont.ToString());
            }
            else
            {
                int cont = Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
                profile.ChangePiastres(cont, true, false);
                Analytics.singletone.EventPiastrIn("Sell_" + PredlogItem.CURRENT._Type.ToString(), cont.ToString());
            }

            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);

            if (LAST_InList._Type == AWE_global.SlotType.XP_poin)
            {
                SavesManager.Statictics.totalTrade += Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
            }

            if (LAST_ListStorage && Events.Town_Event != null)
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);
            }
            else
            {
                profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
            }
            Refresh_Predlog_List(LAST_InList);


            RecalcMass();
        }
    }

    public void BUY_DEFAULT()
	{
		// Slider version of BUY_DEFAULT(int), using the rounded slider value. It needs LAST_InList
		// and PredlogItem.CURRENT to be set.
		bool EnoughtMTRL = true;
		if (LAST_InList._Price_TOW.Length != 0)
		{
			for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
			{				
				int count_require = profile.GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, 0);
				int count = LAST_InList._Price_TOW_cnt[i].Get() * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);

				if (count_require < count)
				{
					EnoughtMTRL = false;
					break;
				}
			}
		}

        if (EnoughtMTRL == false)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok", null, null);
        }
        else if (profile.IsEnoughPiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), true))
        {
            int cont = Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
            profile.ChangePiastres(-cont, true, false);
            Analytics.singletone.EventPiastrOut("Buy_" + PredlogItem.CURRENT._Type.ToString(), cont.ToString());

            for (int i = 0; i < LAST_InList._Price_TOW_cnt.Length; i++)
            {
                profile.DecTowarUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex, LAST_InList._Price_TOW_cnt[i].Get() * Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);

                H_Notify.AddNotify(GetIconTovar(LAST_InList._Price_TOW[i]), 5, false, "-" + Mathf.RoundToInt(LAST_InList._Price_TOW_cnt[i].Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString() + " ", false, true, false, -1, false);
            }

            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0, LAST_InList._Type != AWE_global.SlotType.SHIP, true);

            H_Notify.AddNotify(GetIconTovar(LAST_InList), 5, false, "+" + Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString() + " ", false, false, true, -1, false);

            if (LAST_InList._Type == AWE_global.SlotType.SHIP ||
                        LAST_InList._Type == AWE_global.SlotType.Fraction ||
                        LAST_InList._Type == AWE_global.SlotType.Flag ||
                        LAST_InList._Type == AWE_global.SlotType.Herb ||
                        LAST_InList._Type == AWE_global.SlotType.Case_color ||
                        LAST_InList._Type == AWE_global.SlotType.decor_aura ||
                        LAST_InList._Type == AWE_global.SlotType.decor_water ||
                        LAST_InList._Type == AWE_global.SlotType.decor_patch ||
                        LAST_InList._Type == AWE_global.SlotType.decor_nose ||
                        LAST_InList._Type == AWE_global.SlotType.decor_bort
                        )
            {
                Refresh_Predlog_List();
            }

            Counter_On_Change();

            RecalcMass();

            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
        }
    }

    /// <summary>
    /// Buys value units of any item without using dialog state, and returns whether the purchase
    /// went through. It returns false, with a message, when goods are short, and false without a
    /// message when piastres are short.
    /// </summary>
    public bool BUY_TOVAR_MOBILE(Tovar tovar, int value = 1)
    {
        bool EnoughtMTRL = true;
        for (int i = 0; i < tovar._Price_TOW.Length; i++)
        {
            int count_require = profile.GetTowarCountUNIVERSAL(tovar._Price_TOW[i]._SysIndex, 0);
            int count = tovar._Price_TOW_cnt[i].Get() * value;

            if (count_require < count)
            {
                EnoughtMTRL = false;
                break;
            }
        }

        if (EnoughtMTRL == false)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok", null, null);
            return false;
        }
        if (profile.IsEnoughPiastres(Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * value), true))
        {
            int cont = Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * value);
            profile.ChangePiastres(-cont, true, false);
            Analytics.singletone.EventPiastrOut("Buy_" + tovar._Type.ToString(), cont.ToString());

            for (int i = 0; i < tovar._Price_TOW_cnt.Length; i++)
            {
                profile.DecTowarUNIVERSAL(tovar._Price_TOW[i]._SysIndex, tovar._Price_TOW_cnt[i].Get() * value, 0);

                H_Notify.AddNotify(GetIconTovar(tovar._Price_TOW[i]), 5, false, "-" + Mathf.RoundToInt(tovar._Price_TOW_cnt[i].Get() * value).ToString(), tovar._Price_TOW[i].NeedRotateIcon, true, false, -1, false);
            }

            profile.AddTovarUNIVERSAL(tovar._SysIndex, value, 0, tovar._Type != AWE_global.SlotType.SHIP, true);

            H_Notify.AddNotify(GetIconTovar(tovar), 5, false, "+" + value.ToString(), tovar.NeedRotateIcon, false, true, -1, false);

            RecalcMass();

            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Sells amount units from location where (0 by default), priced the same way as SELL_Selected,
    /// then updates the mass.
    /// </summary>
    public void SELL_Selected_Mobile(Tovar tovar, int amount = 1, int where = 0)
    {
        if (tovar._SysIndex == 353 && profile.map.currentMapNumber != 3)//карта не драконов
        {
            int cont = 120 * amount;
            profile.ChangePiastres(cont, true, false);

            Analytics.singletone.EventPiastrIn("Sell_" + tovar._Type.ToString(), cont.ToString());
        }
        else
        {
            int cont = Mathf.RoundToInt(tovar._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount;
            profile.ChangePiastres(cont, true, false);
            Analytics.singletone.EventPiastrIn("Sell_" + tovar._Type.ToString(), cont.ToString());
        }

        H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
        H_Notify.AddNotify(GetIconTovar(tovar), 5, false, "-" + amount.ToString(), tovar.NeedRotateIcon, true, false, -1, false);

        if (tovar._Type == AWE_global.SlotType.XP_poin)
        {
            SavesManager.Statictics.totalTrade += Mathf.RoundToInt(amount);
        }

        profile.DecTowarUNIVERSAL(tovar._SysIndex, amount, where);

        RecalcMass();
    }

    /// <summary>
    /// Hire_chelowek picks crew rank C1 to C4. The price labels for ranks 2-4 are refreshed first,
    /// and a full crew shows a message instead of hiring.
    /// </summary>
    public void Click_HIRE_BTN(int Hire_chelowek) //1, 2, 3, 4
    {
        Hire_Price_output[0].text = TowarListLoad.TEAM_rank_C2._Price.Get().ToString();
        Hire_Price_output[1].text = TowarListLoad.TEAM_rank_C3._Price.Get().ToString();
        Hire_Price_output[2].text = TowarListLoad.TEAM_rank_C4._Price.Get().ToString();
        Tovar t = null;

        switch (Hire_chelowek)
        {
            case 1:
                t = TowarListLoad.TEAM_rank_C1;
                break;
            case 2:
                t = TowarListLoad.TEAM_rank_C2;
                break;
            case 3:
                t = TowarListLoad.TEAM_rank_C3;
                break;
            case 4:
                t = TowarListLoad.TEAM_rank_C4;
                break;
        }

        if (__TeamMAX - Team_managment_new.cnt_summ <= 0)
        {
            H_Message.ShowMessage("full_team", "ok", null, null);
        }
        else
        {
            // Piastres are checked and spent on the team manager's profile.
            SaveDataProfile profile = Team_managment_new.singletone.Profile;
            if (profile.IsEnoughPiastres(Mathf.RoundToInt(t._Price.Get()), true))
            {
                int t_r = -1;

                DeckType hire_to_deck = DeckType.GUN_DECK;
                // Without the boarding flag, the hire goes to the deck with the lower
                // effectiveness at or above 0.01; on a tie the sail deck wins. For example, sails
                // 0.4 and guns 0.7 gives a sail hire.
                if (needHireToAbordDeck == false)
                {
                    float MICRO_HP = 1000;

                    if (Efective_Parus < MICRO_HP && Efective_Parus >= 0.01f)
                    {
                        MICRO_HP = Efective_Parus;
                    }

                    if (Efective_Case < MICRO_HP && Efective_Case >= 0.01f)
                    {
                        MICRO_HP = Efective_Case;
                    }

                    if (Efective_Parus == MICRO_HP)
                    {
                        hire_to_deck = DeckType.SAIL;
                    }
                    else if (Efective_Case == MICRO_HP)
                    {
                        hire_to_deck = DeckType.GUN_DECK;
                    }
                }
                else
                {
                    hire_to_deck = DeckType.BOARDING_DECK;
                }

                // The C rank's tier maps onto the A, P or C rank of the same tier.
                switch (hire_to_deck)
                {
                    case DeckType.BOARDING_DECK:
                        {
                            if (t == TowarListLoad.TEAM_rank_C1)
                            {
                                t_r = TowarListLoad.TEAM_rank_A1._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C2)
                            {
                                t_r = TowarListLoad.TEAM_rank_A2._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C3)
                            {
                                t_r = TowarListLoad.TEAM_rank_A3._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C4)
                            {
                                t_r = TowarListLoad.TEAM_rank_A4._SysIndex;
                            }

                            break;
                        }
                    case DeckType.SAIL:
                        {
                            if (t == TowarListLoad.TEAM_rank_C1)
                            {
                                t_r = TowarListLoad.TEAM_rank_P1._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C2)
                            {
                                t_r = TowarListLoad.TEAM_rank_P2._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C3)
                            {
                                t_r = TowarListLoad.TEAM_rank_P3._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C4)
                            {
                                t_r = TowarListLoad.TEAM_rank_P4._SysIndex;
                            }
                            break;
                        }
                    case DeckType.GUN_DECK:
                        {
                            if (t == TowarListLoad.TEAM_rank_C1)
                            {
                                t_r = TowarListLoad.TEAM_rank_C1._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C2)
                            {
                                t_r = TowarListLoad.TEAM_rank_C2._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C3)
                            {
                                t_r = TowarListLoad.TEAM_rank_C3._SysIndex;
                            }
                            if (t == TowarListLoad.TEAM_rank_C4)
                            {
                                t_r = TowarListLoad.TEAM_rank_C4._SysIndex;
                            }
                            break;
                        }
                }

                int cont = Mathf.RoundToInt(t._Price.Get());
                profile.ChangePiastres(-cont, true, false);
                Analytics.singletone.EventPiastrOut("Buy_" + t._Type.ToString(), cont.ToString());

                // The new member lands at location 0 and the team panel is refreshed.
                profile.AddTovarUNIVERSAL(t_r, 1, 0, false, false);
                Team_managment_new.singletone.Refresh();

                H_Sound_Music.PlayClipAt(BuySound, Vector3.zero, 0.6f, 3, 25);
            }
        }

    }

    /// <summary>
    /// СПЕЦИАЛЬНЫЙ БАЗОВЫЙ РАЗМЕР ИКОНКИ
    /// </summary>
    private void SetLocalScale(GameObject go, float scale, float borderScale)
    {
        // Multiplies x and y of the object's scale by scale, and those of its ConfigButtonParams
        // border by borderScale, keeping z.
        Vector3 prevScale = go.transform.localScale;

        go.transform.localScale = new Vector3(prevScale.x * scale, prevScale.y * scale, prevScale.z);

        prevScale = go.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale;

        go.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale = new Vector3(prevScale.x * borderScale, prevScale.y * borderScale, prevScale.z);
    }

    private void SetAnchoredPosition(GameObject go, float ox, float oy)
    {
        // Multiplies the anchored x and y of the object and of its border by ox and oy.
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x * ox, rectTransform.anchoredPosition.y * oy);

        rectTransform = go.GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x * ox, rectTransform.anchoredPosition.y * oy);
    }

       /// <summary>
    /// Изменения конфигурационной панели под платформу и тд
    /// </summary>
    private void EditConfigPanel()
    {
        // Keeps the PC money panel and destroys the mobile money and XP objects; called from
        // Start.
        MoneyOut.SetActive(true);

        UnityEngine.Object.Destroy(MoneyOutMobile);
        UnityEngine.Object.Destroy(XpPointsParent);
    }

    /// <summary>
    /// Делает активными или нет кнопки в окне конфигурации
    /// </summary>
    /// <param name="buttons"></param>
    /// <param name="selector"></param>
    public void SetActiveButtons(bool buttons, bool selector)
    {
        // Shows or hides every config button and, separately, the selector.
        int cnt = buttonsCONFIG.Length;
        for (int i = 0; i < cnt; i++)
        {
            buttonsCONFIG[i].SetActive(buttons);
        }

        SelectorCONFIG.SetActive(selector);
    }

    public void HideArtefConfig()
    {
        Barelief1.SetActive(false);
        Barelief2.SetActive(false);

        bgArtefBt.SetActive(false);

        shineArtefBt1.SetActive(false);
        shineArtefBt2.SetActive(false);
        shineArtefBt3.SetActive(false);

        ArtefBt.SetActive(false);
    }

    public void OnOpenAgreementClick()
    {
        H_logos.OpenAgreementUrl();
    }

    private void OnProfileLoaded(object obj)
    {
        // Takes the loaded profile and copies its bought perk slots onto the slot views;
        // buyedPerkSlots must cover every slot.
        profile = SavesManager.Profile;
        for (int i = 0; i < AllSlots_New.Length; i++)
        {
            AllSlots_New[i].BuyedPerkSlot = profile.buyedPerkSlots[i];
        }
    }

    public void SetSpecialProfile(SaveDataProfile profile_)
    {
        // Uses the given profile and its bought perk slots instead. A null argument falls back to
        // the loaded profile.
        if (profile_ != null)
        {
            profile = profile_;
            for (int i = 0; i < AllSlots_New.Length; i++)
            {
                AllSlots_New[i].BuyedPerkSlot = profile.buyedPerkSlots[i];
            }
        }
        else
        {
            OnProfileLoaded(null);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Applies the platform layout, and starts with both mail buttons hidden until a callback
        // shows them.
        EditConfigPanel();
        Twn_Btn_MAIL.SetActive(false);
        Twn_Btn_MAIL_TownVisit.SetActive(false);
    }

    void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    // Update is called once per frame
    void Update()
    {
        // The cursor is hidden every frame while the chest camera is active.
        if (H_camera.CurCamera.name == "H_Camera_Chest")
        {
            H_input.Hide_Cursor();
        }

        // The quest refresh countdown only runs in town, with no result window and no back button
        // showing; it fires once per rearm.
        if (Events.InTown && !M_Event_ResultWin.singletone.MySelf.activeSelf && !AnyBackButtonsActive)
        {
            if (InTownRefreshQwests >= 0)
            {
                InTownRefreshQwests -= Time.deltaTime;
                if (InTownRefreshQwests < 0)
                {
                    Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
                }
            }
        }

        // Each frame eases PushSide toward 0 twice and moves the list by the amount removed, so
        // the list scrolls smoothly by the queued total.
        if (PushSide != 0)
        {
            float s = PushSide;
            H_math.Flow(ref PushSide, 0, 1, 2, false);
            H_math.Flow(ref PushSide, 0, 1, 2, false);
            float d = s - PushSide;

            Vector2 r = ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition;
            r.x += d;
            ItemsPredlog_LIST.GetComponent<RectTransform>().anchoredPosition = r;
        }

        // Unscaled time keeps the buff timers updating while the game is paused.
        updateBuffsInterval += Time.unscaledDeltaTime;
        if (updateBuffsInterval > 5f)
        {
            updateBuffsInterval = 0;
            RefreshBufs();
        }

        // The shop notice window opens at most once per device. It needs the shop flags, the map
        // target view and no mobile back button object in the scene, and it sets a PlayerPrefs
        // flag so it is not shown again. The analytics event is sent only without the permanent
        // flag.
        if (
            HeroProperties.xsollaEnabled
            && HeroProperties.xsollaAuth 
            && !GameObject.Find("BACK_BUTTON_MOBILE")
            && NewGlobalMap.singletone 
            && !HeroProperties.xsollaPermanent 
            && !HeroProperties.usingYmoney 
            && PlayerPrefs.GetInt("XsollaShopInfo") == 0 
            && !XsollaEnabledWindow.activeSelf 
            && NewGlobalMap.MapTargetShowed
            )
        {
            XsollaEnabledWindow.SetActive(true);
            PlayerPrefs.SetInt("XsollaShopInfo", 1);

            Dictionary<string, object> param = new Dictionary<string, object>();

            if (HeroProperties.xsollaPermanent)
            {
                param.Add("store", "partners");
            }
            else
            {
                Analytics.singletone.SendEvent("xsolla_activated", param, false, true, true);
            }
        }
        // With the permanent flag, the same PlayerPrefs flag is set and the event is sent with a
        // store parameter, without showing the window.
        if (HeroProperties.xsollaEnabled && HeroProperties.xsollaAuth && HeroProperties.xsollaPermanent && !HeroProperties.usingYmoney && PlayerPrefs.GetInt("XsollaShopInfo") == 0)
        {
            PlayerPrefs.SetInt("XsollaShopInfo", 1);
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("store", "partners");
            Analytics.singletone.SendEvent("xsolla_activated", param, false, true, true);
        }
    }

    /// <summary>
    /// Action 0 closes the shop notice; action 1 closes it and opens the gold shop. Each sends its
    /// analytics event when the permanent flag is off.
    /// </summary>
    public void XsollaWindowAction(int action)
    {
        if (action == 0)
        {
            XsollaEnabledWindow.SetActive(false);

            Dictionary<string, object> param = new Dictionary<string, object>();
            if (HeroProperties.xsollaPermanent)
            {
                param.Add("store", "partners");
            }
            else
            {
                Analytics.singletone.SendEvent("xsolla_activated_closed", param, false, true, true);
            }
        }
        else if (action == 1)
        {
            XsollaEnabledWindow.SetActive(false);
            NEW_UI_aditional.singletne.OnGoldClicked();

            Dictionary<string, object> param = new Dictionary<string, object>();
            if (HeroProperties.xsollaPermanent)
            {
                param.Add("store", "partners");
            }
            else
            {
                Analytics.singletone.SendEvent("xsolla_activated_shop", param, false, true, true);
            }
        }
    }

    public void UpdatingWindowAction()
    { 
        // Quit is registered before quitting, so it runs while the application exits.
        Application.quitting += Quit;
        Application.Quit();
    }

    /// <summary>
    /// Opens the application's store page, built from Application.identifier.
    /// </summary>
    static void Quit()
    {
        Debug.Log("Quitting the Player");
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public Tovar GetMyShipTovar()
    {
        // Returns the item in slot 59. It returns null when there is no profile, when the profile
        // has fewer than 60 slots, when the item table is missing, or when the slot is empty.
        if (profile != null)
        {
            if (profile.allSlotsEqIndx.Length < 60)
            {
                return null;
            }
            else
            {
                if (TowarListLoad != null)
                {
                    var Towars = TowarListLoad.Tovars;
                    if (Towars != null)
                    {
                        if (profile.allSlotsEqIndx[59].Get() >= 0)
                        {
                            Tovar t = Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[59]]];

                            return t;
                        }
                    }
                    return null;
                }
                return null;
            }
        }
        return null;
    }

    public void RefreshAvailableSkillPoint()
    {
        // The skill-point alert shows when enough skill currency for one purchase is held and the
        // skill sum is below 24. The label shows the currency count either way.
        int currentCount = profile.GetTowarCountUNIVERSAL(Skills.SkillCurrency._SysIndex, 0);
        int skillSumm = profile.skills.Summ;

        AvailableSkillPoint.gameObject.SetActive(currentCount >= Skills.SkillPrice && skillSumm < 24);
        AvailableSkillPoint.Text = currentCount.ToString();
    }

    public void BuyShopPart()
    {
    }

    private void SetSlotDescribeOnTop(bool set)
    {
        // When set, each describe object without a Canvas is briefly activated, given an
        // overriding Canvas with the next sorting order from initialSortingLayer, and then
        // deactivated. Each object also gets a GraphicRaycaster, so it keeps receiving clicks on
        // its own canvas. When cleared, both components are destroyed again.
        int curOrder = initialSortingLayer;
        for (int i = 0, l = describeObjects.Length; i < l; i++)
        {
            GameObject o = describeObjects[i];
            if (set)
            {
                if (o.GetComponent<Canvas>() == null)
                {
                    o.SetActive(true);
                    Canvas canvas = o.AddComponent<Canvas>();
                    canvas.overrideSorting = true;
                    canvas.sortingOrder = curOrder;
                    o.SetActive(false);
                    curOrder++;
                }
                if (o.GetComponent<GraphicRaycaster>() == null)
                {
                    o.AddComponent<GraphicRaycaster>();
                }
            }
            else
            {
                if (o.GetComponent<GraphicRaycaster>() != null)
                {
                    Destroy(o.GetComponent<GraphicRaycaster>());
                }
                if (o.GetComponent<Canvas>() != null)
                {
                    Destroy(o.GetComponent<Canvas>());
                }
            }
        }
    }
}
