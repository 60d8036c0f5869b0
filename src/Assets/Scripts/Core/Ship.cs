/*
 * Holds one ship's scene links, combat, artefact and network state, and the game-wide hooks that
 * run when a ship is beaten or the player's ship is lost. When a ship is destroyed or boarded,
 * CountItQuest credits the player's XP, morale and faction standing, then advances the counters of
 * active event scripts; wasCountedInQuests makes this happen once per ship. PlayerRespawn moves
 * the player to the stored respawn point, may load another map, applies ChargeDeathPenalty to
 * cargo and saves everything. The remaining members stack UI cameras onto the side-view cameras,
 * relabel the compass when the language changes, and expose marker images and model bounds.
 */
#define IMPROVED_MP

using PathologicalGames;
using Photon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Core.ComponentsRefinery;
using Core.Health;

public partial class Ship : MonoBehaviour
{
    public const float MOVEMENT_SMOOTH_SPEED = 4;
    public PolygonCollider boardingCollider;
    /// <summary>
    /// Set at the end of CountItQuest, so a second call for the same ship, for example a kill
    /// followed by a boarding report, adds no further XP, faction points or quest counters.
    /// </summary>
    public bool wasCountedInQuests;
    private bool _inMapTown = false;
    private bool detectEnemyExitFromTown = false;
    public SailsController sailsController;
    /// <summary>
    /// Guards InitCameraStacking so the UI cameras are added to each camera's stack only on the
    /// first call.
    /// </summary>
    private bool isCamerasStacked;
    private Rigidbody shipRigid;
    public bool isZombieCrew;
    [SerializeField]
    private Transform[] ParusJunk;
    [SerializeField]
    private Transform[] ParusJunkFinPos;
    [SerializeField]
    private Transform[] ParusJunkStartPos;
    private WindDirection windDirection;
    private bool _wasDestroyed;
    public GameObject[] DamagesDeck;
    public float BlockRam;
    private int ArtefUseCount;
    public GameObject[] LootChests;
    public Renderer[] PaintParts;
    public Renderer Deck;
    public Transform BoardingSizer;
    private float AntibugTimer;
    public Transform CrewSpounPoints;
    public int CaseIndex;
    public GameObject[] WithCollisionsOrRigid;
    public TextMesh[] Compass;
    public Transform MapFP;
    public float ShowHide;
    public Transform MapPointFP;
    private float smoothMID;
    public GameObject CaseLOD, CaseDET, CaseDET_Macht;
    public GameObject BoardingArea1;
    public GameObject BoardingArea2;
    public bool BoardedOnce;
    private Ship lastLeftTarget;
    private Ship lastRightTarget;
    private int myLastTargetZoneLeft;
    private int myLastTargetZoneRight;
    public Renderer mainRenderer;
    public bool IsQwest;
    public GameObject PirateOnShip;
    public Transform[] Canons;
    float[] Otbros;
    public Transform[] ShootPoint;
    public Transform FirstPersonCampos;
    public Transform Wheel;
    public bool[] LootSolver;
    public Camera[] LeftRightDamageCamera;
    public bool Spoted_weak_areas;
    [Tooltip("If checked crew morale always maximum")]
    public bool maximumMorale;
    public bool LockSetDecor;
    public GameObject[] Decor_NOSE;
    public GameObject[] Decor_BORT;
    public GameObject[] Decor_AURA;
    public GameObject[] Decor_WATR;
    public GameObject[] Decor_PTCH;
    public bool debuf_C_reload, debuf_P_slow, debuf_P_freez;
    public ShipParams ParamsLink;

    public float ZoomInfoRevelation;
    public Telegraph Telegraph_LEFT;
    public Telegraph Telegraph_RIGHT;
    public float PrecissionTime_LEFT;
    public float PrecissionTime_RIGHT;
    public bool ESC_SURREND;
    public GameObject CameraOffsetGO;
    public GameObject MyMarker;
    private float MarkerOffset;
    public Text MyMarkerLabel;
    private bool shown_main;
    private bool shown_left;
    private bool shown_right;
    private float AutoScanTimer;
    private float AlarmSygnal_L_2sec;
    private float AlarmSygnal_R_2sec;
    /// <summary>
    /// CountItQuest compares this with the player's ship; XP, kill statistics and faction changes
    /// are granted only when the player landed the last hit.
    /// </summary>
    public Ship lastHitedBy;
    private float mypositionAround;
    public Loot LootLink;
    [HideInInspector]
    public bool lockOnTarget;
    public Ship NearestEnemyShip;
    public float NearestEnemyShip_dst;
    private float ArtefUseTimer;
    private int ArtefUse;
    private int Artef_Wait;
    public int ArtefactsLimit;
    public int[] ArtefactOnBoard;
    private float Artef_01_period;
    public float Artef_Shld;
    public float Artef_Heal;
    public float Artef_Reload;
    public float Artef_Octo;
    public float Artef_OctoKraken;
    public float Artef_Meteor;
    public float Artef_Flash;
    public float Artef_speedUP;
    public float Artef_Flamethrow;
    public float Artef_magnetto;
    public float Artef_Rotor;
    public float Artef_Freez;
    public float Artef_Poison;
    public Transform MagnCache;
    public Ship FlameThisShip;
    public Transform FlameCache;
    public H_AnimRotation PropellerCache;
    private FxTexTrans MyHealer;
    private FxTexTrans MyReload;
    private AudioSource MyHealerSFX;
    public Octopus OctoOnMe;
    private bool OneByOne;
    public GameObject[] ArtefactGO;
    private bool AlreadyLooted;
    private Transform MyTransform;
    public Transform MyVisualTransform;
    public Transform MyNewVisualTransform;
    public AudioSource MyFireSound;
    public bool IsTower;
    public bool AutoSyncHPwhenStaticObject;
    public Mesh Damaged_Tower;
    private float Waves;
    private float WavesSpeedIndivid;
    public bool FireOnShip;
    private bool IsFireOnShip;
    private float WindFreq;
    public int UnfireInt;
    public float UnfireAuto;
    public Material[] ParusesDamage;
    private int NewTexPrs1;
    private int NewTexCase;
    public bool is_Me;
    public bool is_AI;
    public bool is_PlayerAI;
    public bool is_Preview;
    public float RadialTarget;
    public int UniqueID;
    public float SyncTime;
    public Vector3 PrevMustBeHere;
    public Vector3 NetworkCoordSmooth;
    public float PrevMustBeRotation;
    public Vector3 MustBeHere;
    public Vector3 MustBeHereSmooth;
    public float MustBeRotation;
    public int AI_AmunitionDst;
    public Tovar AI_AmunitionDmg;
    public float Ship_CurrentSpeed;
    public float Ship_TargetSpeed;
    public float Ship_RotationChange;
    public float Ship_RotationCurr;
    public float Ship_RotationCurr360;
    private float NearestLeft;
    private float NearestRight;
    public int ZalpLeft;
    public int ZalpRight;
    public int ZalpLeftMAX;
    public int ZalpRightMAX;
    public Tovar ZalpLeft_CANON_TOVAR;
    public Tovar ZalpRight_CANON_TOVAR;
    public float ZalpLeft_Precission;
    public float ZalpRight_Precission;
    public GameObject TargetLeft;
    public GameObject TargetRight;
    private float ReloadBetweenSame_Left;
    private float ReloadBetweenSame_Right;
    [NonSerialized]
    public int_z case_HP;
    [NonSerialized]
    public int_z parus_HP;
    [NonSerialized]
    public int_z team_HP;
    [NonSerialized]
    public int_z Max_HP_case;
    [NonSerialized]
    public int_z Max_HP_parus;
    [NonSerialized]
    public int_z Max_HP_team;
    private bool isLostBattleWithGhost;
    public bool DEFEATED;
    public float sinkin;
    public Ship UnderAbordage;
    public GameObject Shoot;
    public GameObject CanonBall_pref;
    public int DamageType;
    public int DamageValue;
    public int MyShootPointCount;
    public float PoisonTimer;
    public float BlindTimer;
    public int FlagIndex;
    public int HerbIndex;
    public int CaseColor;
    public H_Flag[] FlagsArray;
    public ParticleSystem MyFirePFX;
    public ParticleSystem MySmokePFX;
    public PFX_Officers Officers1;
    public Renderer ParusesModel;
    public Renderer ParusesModelCloth;
    public Transform MyShootTargets;
    public Transform MyShootPoints;
    public ParticleSystem MyBlindness;
    public ParticleSystem MyPoison;
    public GameObject[] Damages;
    public Light MyNightLight;
    public ParticleSystem MyNightLightsPFX;
    public ParticleSystem DecorativeMagicTowerFX1;
    public ParticleSystem DecorativeMagicTowerFX2;
    public ParticleSystem DecorativeMagicTowerFX3;
    public Transform DestructibleHolder;
    public Transform ArtefactPlacingGO;
    public float telegrCulldownL;
    public float telegrCulldownR;
    [Header("Reward after boarding: ")]
    public bool isDisabledRepair;
    public bool isDisabledRecruitment;
    private Vector3 DetailCaseCoord;
    private Quaternion DetailCaseRot;
    /// <summary>
    /// These static switches are shared by every Ship instance, not set per ship.
    /// </summary>
    public static bool isDisabledEnemyFiring;
    public static bool isDisabledAbordage;
    public static bool isDisabledAutoShoot;
    public static bool isEnableFixedUpdate;
    private float moveTimeElapsed;
    private float rotationTimeElapsed;

    private Vector3 newPosition;
    private bool needUpdatePosition;

    private Quaternion newRotation;

    private bool needUpdateRotation;


    public bool InMapTown { get => _inMapTown; set => _inMapTown = value; }
    /// <summary>
    /// Faction indices of 100 and above mark enemies; CountItQuest treats the player's index as
    /// matching when it equals FracIndex, FracIndex-100 or FracIndex-200, e.g. an enemy at 203
    /// matches a player at 203, 103 or 3.
    /// </summary>
    public bool IsEnemy { get => FracIndex >= 100; }
    public bool DetectEnemyExitFromTown { get => detectEnemyExitFromTown; set => detectEnemyExitFromTown = value; }

    /// <summary>
    /// For each side camera from Look1 to Look4 (inclusive) that exists and has URP additional
    /// data, appends every active camera whose name contains "UI" to its camera stack.
    /// LeftRightDamageCamera must be long enough to hold the Look4 index. UI cameras created after
    /// the first call are not added later.
    /// </summary>
    public void InitCameraStacking()
    {
        if (!isCamerasStacked)
        {
            for (int i = (int)H_IntEnum.Pirs.Look1; i <= (int)H_IntEnum.Pirs.Look4; i++)
            {
                if (LeftRightDamageCamera[i] != null)
                {
                    UniversalAdditionalCameraData cameraData = LeftRightDamageCamera[i].GetUniversalAdditionalCameraData();
                    if (cameraData != null)
                        foreach (var camera in Camera.allCameras)
                            if (camera.name.Contains("UI"))
                                cameraData.cameraStack.Add(camera);
                }
            }

            // The flag is set even when every slot was null, so a later call with the cameras
            // assigned does nothing.
            isCamerasStacked = true;
        }
    }

    /// <summary>
    /// AddXp grants kill statistics, morale and XP; AddFracRate adjusts faction standing;
    /// asBoarding also advances the boarding counters. Kill counters in the event scripts are
    /// advanced on every first call, whatever the flags.
    /// </summary>
    public void CountItQuest(bool AddXp, bool AddFracRate, bool asBoarding)
    {
        if (!wasCountedInQuests)
        {
            if (AddXp)
            {
                if (lastHitedBy == T_Core.MyShip)
                {
                    SavesManager.Statictics.kills += 1;
                    NewControlling.singletone.ChangeMorale(10, 8, 6);
                    // A ship worth zero or negative XP still counts as a kill and raises morale,
                    // but sends nothing to the profile or the network.
                    if (ParamsLink.XP_and_POP > 0)
                    {
                        SavesManager.Profile.ChangeXpPoints(ParamsLink.XP_and_POP, true);
                        H_Network.GainXP_call(ParamsLink.XP_and_POP);
                    }
                }
            }
            if (AddFracRate)
            {
                if (IsEnemy)
                {
                    // The enemy belongs to the player's own faction line, so the player loses both
                    // the normal and the allied amount, and no ally bonus is given.
                    if (T_Core.MyShip.FracIndex == FracIndex || T_Core.MyShip.FracIndex == FracIndex - 100 || T_Core.MyShip.FracIndex == FracIndex - 200)
                    {
                        if (lastHitedBy == T_Core.MyShip)
                        {
                            SavesManager.Fractions.ChangeFrac2Player(ParamsLink.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
                        }
                    }
                    else
                    {

                        if (lastHitedBy == T_Core.MyShip)
                        {
                            SavesManager.Fractions.ChangeFrac2Player(ParamsLink.Fraction, -(AdvCnfg.frac_points));
                            // Fraction 1 skips the bonus added to the player's own faction.
                            if (ParamsLink.Fraction != 1)
                                SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
                        }
                    }
                }
            }
            // Each enabled event is scanned from its current step. A WAIT on the current step is
            // stepped over. After that, the scan stops at the first DO or WAIT step or at the
            // first IfDoneEnemyDestructions that matches this ship's fraction (-1 matches any).
            // That means one kill raises at most one counter per event.
            foreach (var ev in Events.Singletone.NewEventsList)
            {
                if (ev.ENABLE.Get() == 1)
                {
                    int cur = ev.EXE.Get();
                    for (int i = cur; i < ev.SCR.Count; i++)
                    {
                        if (i == cur && !ev.SCR[i].WAIT || i != cur)
                        {
                            if (ev.SCR[i].DO || ev.SCR[i].WAIT) { break; }
                            if (ev.SCR[i].type == CommandTypes.IfDoneEnemyDestructions)
                                if (ev.SCR[i].param_int[0] == -1 || ParamsLink.Fraction == ev.SCR[i].param_int[0])
                                {
                                    ev.SCR[i].param_int_save += 1;
                                    break;
                                }
                        }
                    }
                }
            }
            // Only the step right after the event's current step is checked here, so a kill counts
            // toward it only while the script is waiting at that point.
            if (InitedFromHere != null)
                if (InitedFromHere.ENABLE.Get() == 1)
                {
                    int cur = InitedFromHere.EXE.Get();
                    if (cur + 1 < InitedFromHere.SCR.Count)
                        if (InitedFromHere.SCR[cur + 1].type == CommandTypes.IfEnemyDestroyedInPreviousFight)
                        {
                            InitedFromHere.SCR[cur + 1].param_int_save += 1;
                            Debug.Log("ThisQwest kill = " + InitedFromHere.SCR[cur + 1].param_int_save.Get());
                        }
                    // выбор диалога (подписчик ждет, ответ, каждый из них это обрабатывает)
                    if (cur + 1 < InitedFromHere.SCR.Count)
                        if (InitedFromHere.SCR[cur + 1].type == CommandTypes.MultiChice)
                        {
                            // Every condition of every choice is checked. A special-ship condition
                            // counts only when this ship's ParamsLink.ID equals the condition's
                            // valueName.
                            foreach (var mc in InitedFromHere.SCR[cur + 1].multiChoice)
                                foreach (TaskCondition tcond in mc.conditions)
                                {
                                    if (tcond.type == TaskTypes.IfDestroyedInPreviousFight)
                                        tcond.counterForTask++;
                                    if (tcond.type == TaskTypes.IfDestroyedSpecialShipInPreviousFight)
                                        if (ParamsLink.ID == tcond.valueName)
                                            tcond.counterForTask++;
                                }
                        }
                    if (InitedFromHere.SCR[cur].type == CommandTypes.MultiPhaseSeaBattle)
                    {
                        Dictionary<WaterFightCondiotonType, int> statDict = InitedFromHere.SCR[cur].waterMultiPhase.statistics;
                        // The statistics dictionary must already contain the ShipsDestroid key;
                        // otherwise the indexer throws KeyNotFoundException.
                        statDict[WaterFightCondiotonType.ShipsDestroid] += 1;
                    }
                }
            // Boarding reuses the same next-step checks as a kill, but with the boarding command
            // and task types. It also adds IfSpecialShipBoarded, which matches ParamsLink.ID
            // against param_str[0].
            if (asBoarding)
            {
                if (InitedFromHere != null)
                    if (InitedFromHere.ENABLE.Get() == 1)
                    {
                        int cur = InitedFromHere.EXE.Get();
                        if (cur + 1 < InitedFromHere.SCR.Count)
                            if (InitedFromHere.SCR[cur + 1].type == CommandTypes.IfBoardedInPreviousFight)
                            {
                                InitedFromHere.SCR[cur + 1].param_int_save += 1;
                                Debug.Log("ThisQwest Abord = " + InitedFromHere.SCR[cur + 1].param_int_save.Get() + " of " + InitedFromHere.SCR[cur + 1].param_int[0]);
                            }
                        // выбор диалога (подписчик ждет, ответ, каждый из них это обрабатывает)
                        if (cur + 1 < InitedFromHere.SCR.Count)
                            if (InitedFromHere.SCR[cur + 1].type == CommandTypes.MultiChice)
                            {
                                foreach (var mc in InitedFromHere.SCR[cur + 1].multiChoice)
                                    foreach (TaskCondition tcond in mc.conditions)
                                    {
                                        if (tcond.type == TaskTypes.IfBoardedInPreviousFight)
                                            tcond.counterForTask++;
                                        if (tcond.type == TaskTypes.IfBoardedSpecialShipInPreviousFight)
                                            if (ParamsLink.ID == tcond.valueName)
                                                tcond.counterForTask++;
                                    }
                            }

                        if (cur + 1 < InitedFromHere.SCR.Count)
                            if (InitedFromHere.SCR[cur + 1].type == CommandTypes.IfSpecialShipBoarded)
                                if (ParamsLink.ID == InitedFromHere.SCR[cur + 1].param_str[0])
                                    InitedFromHere.SCR[cur + 1].param_int_save += 1;
                    }

                // Same scan rule as the kill loop above, applied to IfDoneBoardings; param_int[1]
                // appears in the log as the number of boardings needed.
                foreach (var ev in Events.Singletone.NewEventsList)
                {
                    if (ev.ENABLE.Get() == 1)
                    {
                        int cur = ev.EXE.Get();
                        for (int i = cur; i < ev.SCR.Count; i++)
                        {
                            if (i == cur && !ev.SCR[i].WAIT || i != cur)
                            {
                                if (ev.SCR[i].DO || ev.SCR[i].WAIT) { break; }
                                if (ev.SCR[i].type == CommandTypes.IfDoneBoardings)
                                    if (ev.SCR[i].param_int[0] == -1 || ParamsLink.Fraction == ev.SCR[i].param_int[0])
                                    {
                                        ev.SCR[i].param_int_save += 1;
                                        Debug.Log("Qwest Abord = " + ev.SCR[i].param_int_save.Get() + " of " + ev.SCR[i].param_int[1]);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            // Marked only after every counter has been updated, so all updates belong to the one
            // call that is allowed.
            wasCountedInQuests = true;
        }
    }

    public Rigidbody rigidBody => shipRigid;

    public bool WasDestroyed
    {
        get => _wasDestroyed;
        set => _wasDestroyed = value;
    }

    /// <summary>
    /// Runs after the player's ship is lost: it places the ship at the respawn point, records the
    /// loss, lowers morale, applies the cargo penalty and saves. The penalty runs before the final
    /// save, so the lost items stay lost.
    /// </summary>
    public static void PlayerRespawn()
    {
        // First-person view is left unless the player is in free explore, boarding or explore
        // mode.
        if (Auto_camera.FirstPerson && !Explore.Singletone.FREE_EXPLORE && !Explore.AbordageMode && !Explore.ExploreMode) { H_camera.CurCamera.Exit_firstPerson(); }
        // A respawnMap of -1 means no respawn point is stored; the ship keeps its current position
        // and map.
        if (SavesManager.Profile.respawnMap != -1)
        {
            if (SavesManager.Profile.respawnMap != SavesManager.Profile.map.currentMapNumber)
            {
                // Saves only the map part, per the parameter order shown in the full save below,
                // so the map being left keeps its state before the other map loads.
                H_Core.GLOBAL_SAVE(false, false, true, false);
                MapLoader.singletone.LOAD_MAP(SavesManager.Profile.respawnMap);
            }
            // The stored Y coordinate is placed on the world Z axis; height is always 0. The
            // virtual map point and the real ship point are set to the same value.
            NewGlobalMap.singletone.ShipPointVirtual = NewGlobalMap.singletone.ShipPoint.position = new Vector3(SavesManager.Profile.respawnPosX, 0, SavesManager.Profile.respawnPosY);
        }

        NewGlobalMap.AnyMapMovement = true;
        NewGlobalMap.AllowSpounLoot = true;
        T_Core.MyShip.WasDestroyed = true;
        T_Core.MyShip.isLostBattleWithGhost = false;
        SavesManager.Statictics.lose += 1;
        NewControlling.singletone.ChangeMorale(-20, -28, -35);
        // Called with the default removeOnlyItemPrem = true, so only items flagged
        // _LostOnDefeatPrem are taken.
        ChargeDeathPenalty();
        NewGlobalMap.ClearMapTrack();
        H_Core.GLOBAL_SAVE(
            /*save_settings*/true,
            /*save_base*/ true,
            /*save_map*/true,
            /*save_quests*/true
            );

    }

    /// <summary>
    /// Only stacks stored on the ship and flagged _LostOnDefeat are affected. Prem-flagged items
    /// lose the whole stack. Other flagged items are skipped when removeOnlyItemPrem is true;
    /// otherwise they lose a third, rounded down but at least 1. Example: 7 items lose 2, 2 items
    /// lose 1, 9 items lose 3.
    /// </summary>
    public static void ChargeDeathPenalty(bool removeOnlyItemPrem = true)
    {
        SaveDataProfile p = SavesManager.Profile;
        for (int i = 0; i < p.itemCount.Length; i++)
        {
            int count = p.itemCount[i];
            if (count > 0)
                if (p.itemWhere[i] == (int)H_IntEnum.Items.Ship)
                {
                    int index = p.itemProduct[i];
                    // A negative product index means the slot holds no product, so it is skipped.
                    if (index >= 0)
                    {
                        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
                        if (tovar._LostOnDefeat)
                        {
                            if (tovar._LostOnDefeatPrem == false)
                                if (removeOnlyItemPrem)
                                    continue;
                                else
                                    count = count / 3;

                            // Integer division turns stacks of 1 or 2 into 0, so this keeps at
                            // least one item taken.
                            if (count == 0) count = 1;
                            if (count != 0)
                            {
                                p.DecTowarUNIVERSAL(index, count);
                                // Shows the item icon for 10 seconds with the amount removed as a
                                // negative number.
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 10f, false, (-count).ToString());
                            }
                        }
                    }
                }
        }

    }


    /// <summary>
    /// This subscription is paired with the unsubscribe in OnDisable, so disabled or destroyed
    /// ships stop receiving language changes.
    /// </summary>
    private void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    /// <summary>
    /// Only the player's ship updates its compass. Compass must hold four labels in the order
    /// north, south, west, east, and the main panel is refreshed with them.
    /// </summary>
    void OnLanguageChanged()
    {
        if (is_Me)
        {
            Compass[0].text = H_Localization.GetTextLang("Nor");
            Compass[1].text = H_Localization.GetTextLang("Sou");
            Compass[2].text = H_Localization.GetTextLang("Wes");
            Compass[3].text = H_Localization.GetTextLang("Eas");
            NewControlling.singletone.UpdatemainPanel();
        }
    }

    public float Speed { get; private set; }

    public int InitialFracIndex { get => initialFracIndex; set => initialFracIndex = value; }

    public Renderer ParusesRenderer => ParusesModel;

    /// <summary>
    /// Returns null when the ship has no marker; otherwise it returns the Image on the marker child
    /// at the Markerprecision index.
    /// </summary>
    public Image PrecisionImage
    {
        get
        {
            if (MyMarker)
                return MyMarker.transform.GetChild((int)H_IntEnum.MarkerGO.Markerprecision).GetComponent<Image>();
            else return null;
        }
    }
    /// <summary>
    /// Renderers are tried in this order: the destructible holder for towers, then mainRenderer,
    /// then the detailed case model. The result is that renderer's world-space bounds, or null when
    /// none is found or the chosen object has no Renderer.
    /// </summary>
    public Bounds? ModelBounds { get
        {
            Renderer renderer;
            if (IsTower && DestructibleHolder)
            {
                renderer = DestructibleHolder.GetComponent<Renderer>();
            }
            else if (mainRenderer != null)
            {
                renderer = mainRenderer;
            }
            else if (CaseDET)
            {
                renderer = CaseDET.GetComponent<Renderer>();
            }
            else
            {
                renderer = null;
            }

            if (renderer)
            {
                return renderer.bounds;
            }

            return null;
        }
    }
    /// <summary>
    /// Returns the Renderer on the marker child at the MarkerRelation index.
    /// </summary>
    public Renderer RelationsRenderer => MyMarker.transform.GetChild((int)H_IntEnum.MarkerGO.MarkerRelation).GetComponent<Renderer>();
    public bool AlwaysShowFullSails { get; set; }
}
