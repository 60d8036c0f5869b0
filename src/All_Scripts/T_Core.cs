/*
 * Central scene component that owns shared prefabs, materials and audio clips, and spawns and
 * configures ships and one-shot effects from them. Awake stores the instance in the static MySelf,
 * so static helpers and other scripts reach these assets through one object. Ships are spawned in
 * several ways: the player or an AI ship from a ShipParams config, a networked ship built from the
 * "SYS_network" template, a shop preview, or another player's ship rebuilt from a
 * PlayerShipConfig. Each way loads a "Ships/RankN" prefab through LoadShip and then sets HP,
 * flags, decor and telegraphs. The Put* methods play effects and sounds. Static cooldown timers
 * decay in Update so that repeated collision and crew-scream sounds are throttled.
 */
using UnityEngine;
using System;
using System.IO;
using UI2;

/// <summary>
/// Most members are fields assigned in the Inspector. The static fields act as global state shared
/// by every caller, whichever T_Core instance is active.
/// </summary>
public class T_Core : MonoBehaviour
{
    //////////ГОЛОВНЫЕ ПЕРЕМЕННЫЕ ИГРЫ, СГРУППИРОВАННЫЕ ОДНО-ТИПНО ДЛЯ ОБЩЕГО ДОСТУПА/////
    public AudioClip DLC_cageOpen;

    public AudioClip[] AllLandingFX;

    [Header("System Movement")]
    [Tooltip("Трэквея ХБ, которую все видят")]
    public GameObject HQwaterTrackPoint;
    [Tooltip("Объект локации townarea")]
    public GameObject TownArea;
    public Material MapSmall0;
    public Material MapSmall1;
    public Material MapSmall2;
    public Material MapSmall3;

    public AudioClip[] BoardingShoot;
    public AudioClip[] BoardingHit;
    public AudioClip[] BoardingSword;
    [Header("Abordage")]
    public Material[] AbRanks;
    public GameObject HPDamage;

    public static T_Core MySelf;//глобальный объект - управляющий кораблем игрока
    public static Ship MyShip;//глобальный объект - содержит переменные класса на корабле игрока

    public static Ship LastSpounedShip;


    [Header("GUI")]
    public GameObject ChangeOrEquip_BTN_remote;
    public GameObject Buy_BTN_remote;
    public GameObject Buy_SELL_remote;
    public GameObject Buy_BTN_prem_remote;


    [Header("SYSTEM SOUNDS")]
    public AudioClip AlarmBell;
    /// <summary>
    /// Seconds left before the alarm bell may sound again. Update counts it down to zero or just
    /// below, and other code reads or sets it through the static field.
    /// </summary>
    public static float AlarmBellT = 0F;//Задержка аларм-колокола
    /// <summary>
    /// Cooldown for PutCollision, set to 3 seconds on each played collision and counted down in
    /// Update.
    /// </summary>
    private static float OneColisSound = 0F;//интервал между появлением удара и его звуком


    [Header("Telegraphs")]
    public GameObject _Telegraph;

    [Header("Control")]
    public GameObject Marker;

    [Header("Move Machenisms")]
    private float Rotor1 = 0f;//счетчик угла для построения сложных анимаций

    [Header("Environments Sounds'")]
    public AudioClip[] Hit;
    public GameObject[] AllSnarTypeList;

    [Header("Systems FX'")]
    public TowarLootLoad TowarLootLoad;
    public GameObject SinkinPFX_prefab;
    public GameObject EpicBoomPFX_prefab;
    public GameObject EpicBoomPFX_prefab_small;
    public GameObject MiddleBoomPFX_prefab;
    public GameObject SmallBoomPFX_prefab;
    public GameObject CollidePFX_prefab;
    public GameObject EpicWaterSplash;
    public AudioClip WaterSplashSound;
    public GameObject SinkinFast;
    public AudioClip SinkinSound;

    /// <summary>
    /// Preallocated with 38 slots, though the Inspector may serialize a different length.
    /// </summary>
    public Mesh[] Anim = new Mesh[38];

    [Header("Glimmers")]
    public GameObject FastRepair_Pref;
    public GameObject FastRELOADER_Pref;
    public GameObject Octopus;
    public GameObject Meteor;
    public GameObject Flash;
    public GameObject IceRain;

    [Header("Sounds")]
    public AudioClip[] FlashSnd;
    public AudioClip[] Shooting;
    public AudioClip[] CustomShooting;
    public AudioClip[] DeployingSails;
    public AudioClip[] BigExplose;
    public AudioClip[] TeamScreem;
    public AudioClip[] HitShip;
    public AudioClip[] WaterSplashes;

    public AudioClip magicShieldFX;
    public AudioClip IceRainSound;
    public GameObject HitFX_Shield;
    public AudioClip[] MiddleExplose;
    public AudioClip[] SmallHit;

    /// <summary>
    /// Cooldown for PutTeamScreem. Each played scream adds 5 seconds and Update counts it down.
    /// </summary>
    private static float TeamTimer = 0f;//Задержка до следующего события Тимы кричат

    public AudioClip treashuresound;
    public AudioClip FlameThrower;

    public AudioClip Healer;

    [Header("Artefacts Props")]
    public GameObject DelayAttak;
    public GameObject CatchCanonball;
    public GameObject SmallWaterSplash;
    public GameObject MinePrefab;

    [Header("Артефакты-Игрушки")]
    public int[] ShipDescribeLoc;
    public GameObject[] Pref_Towers;
    public GameObject[] Pref_Artefacts;
    public GameObject[] Pref_PickUp;

    [Header("Decoration for Ship")]
    public GameObject[] OceanVobla;
    public Material[] Ship_Deck_Mtrl;

    public Material[] Ship_Cases_Mtrl;

    public Material[] Ship_Flags_Mtrl;
    private Vector3 LastPickUpCrd;

    /// <summary>
    /// Spawns a loot pickup. A negative TowarIndex always uses Pref_PickUp[0]. Otherwise
    /// Random.Range(0, 100) returns 0..99, so values 51..99 (49 of 100) choose prefab 1 and 0..50
    /// (51 of 100) choose prefab 2. The array therefore needs at least three entries.
    /// </summary>
    public void Put_PickUp(Vector3 where, int TowarIndex, int counts, bool localPickup = true, Transform ItParent = null)
    {
        GameObject newPickObject;
        if (TowarIndex < 0)
            newPickObject = Instantiate(Pref_PickUp[0], where, H_math.ZeroAngle);
        else if (UnityEngine.Random.Range(0, 100) > 50)
            newPickObject = Instantiate(Pref_PickUp[1], where, H_math.ZeroAngle);
        else
            newPickObject = Instantiate(Pref_PickUp[2], where, H_math.ZeroAngle);

        // Parenting is optional. Without ItParent the pickup stays at the scene root, at the world
        // position given.
        if (ItParent != null)
            newPickObject.transform.parent = ItParent;

        PickUp ItPickUP = newPickObject.GetComponent<PickUp>();
        ItPickUP.Type = TowarIndex;
        ItPickUP.Count = counts;

        // The static LocaLoad flag forces this branch even when the caller passes localPickup =
        // false. The pickup is then marked as location-spawned and two of its particle systems are
        // removed.
        if (LocaLoad || localPickup)
        {
            ItPickUP.spawnedFromLocation = true;
            ItPickUP.DestroyParticleSystem(1);
            ItPickUP.DestroyParticleSystem(2);
        }
    }

    /// <summary>
    /// Repairs the player ship when no colossus attack is active and no enemy is in aggro, or when
    /// the ship is defeated, or when the caller forces it. Operator precedence groups the first two
    /// conditions together with &amp;&amp;.
    /// </summary>
    public static void HEAL_SHIP(bool anywayDO = false)
    {
        if (ColossusAttack.AttackCount <= 0 && NewControlling.EnemyInAGR == null || T_Core.MyShip.DEFEATED || anywayDO)
        {
            T_Core.MyShip.DEFEATED = false;
            T_Core.MyShip.sinkin = 0f;

            // Worked example: MAXcase 1000 and case_HP 100. 100 < 200, so the hull is first raised
            // to 200. With repairLimit 2 the cap is 1000 × 0.7 = 700. Since 200 < 700, it then
            // gains __RepairCase + repairValue × 3.
            int MAXpars = MyShip.Max_HP_parus.Get();
            int MAXcase = MyShip.Max_HP_case.Get();
            if (MyShip.case_HP.Get() < MAXcase * 0.2f)
                MyShip.case_HP.Set(Mathf.RoundToInt(MAXcase * 0.2f));
            if (MyShip.parus_HP.Get() < MAXpars * 0.2f)
                MyShip.parus_HP.Set(Mathf.RoundToInt(MAXpars * 0.2f));

            SaveDataSkills skills = SavesManager.Profile.skills;
            // The repair bonus applies only while HP is under the skill-based cap. A single bonus
            // can still push HP past that cap, because the sum is not clamped here.
            if (MyShip.case_HP.Get() < MAXcase * (0.5f + 0.1f * (int)skills.repairLimit))
            {
                MyShip.case_HP += ConfigPanel.__RepairCase + (int)skills.repairValue * 3;
            }
            if (MyShip.parus_HP.Get() < MAXpars * (0.5f + 0.1f * (int)skills.repairLimit))
            {
                MyShip.parus_HP += ConfigPanel.__RepairPars + (int)skills.repairValue * 3;
            }

            // Persists the repaired HP into the profile arrays at CaseIndex - 1. A CaseIndex of 0
            // or less would index out of range.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;

            // The crew is always restored to full, whatever the hull and sail state.
            T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());

            // Debuffs are recomputed from the new HP: reload below 50% hull, slow below 60% sails,
            // freeze below 15% sails. The 20% floor set above already clears freeze on this path.
            T_Core.MyShip.debuf_C_reload = (T_Core.MyShip.case_HP.Get() < MAXcase * 0.5f);
            T_Core.MyShip.debuf_P_slow = (T_Core.MyShip.parus_HP.Get() < MAXpars * 0.6f);
            T_Core.MyShip.debuf_P_freez = (T_Core.MyShip.parus_HP.Get() < MAXpars * 0.15f);

            // The boarding areas are hidden only when the sails are not frozen. A frozen ship
            // keeps whatever state they had.
            if (!T_Core.MyShip.debuf_P_freez)
            {
                T_Core.MyShip.BoardingArea1.SetActive(false);
                T_Core.MyShip.BoardingArea2.SetActive(false);
            }

            // Called last so the damage visuals reflect the final HP and debuff values.
            T_Core.MyShip.RefreshShipDamageView();
        }
    }

    //----------------------ЗАГРУЗКА КОКРЕТНОГО КОРАБЛЯ----------
    public Ship InitShipAsPlayer(ShipParams Config, int _UniqueID, int Flag, float SpounX, float SpounY, float Angle, bool isMy, bool isAI, float TargetSpped, bool isqwest, bool isQwestChangeTeam, int initialFracIndex, Loot Loot_Index = null)
    {
        if (MySelf == null)
        {
            MySelf = gameObject.GetComponent<T_Core>();
        }

        // Surrender fraction: random in [0, 0.4), zero for flag 1 or quest ships, and 0.7–0.9 for
        // flag 4. It is multiplied by base HP below. For example, Base_MaxHP_Case 500 × 0.3 gives
        // a threshold of 150.
        float AdvantageVal = UnityEngine.Random.Range(0f, 0.4f);
        if (Flag == 1 | isqwest)
            AdvantageVal = 0f;
        else if (Flag == 4)
            AdvantageVal = UnityEngine.Random.Range(0.7f, 0.9f);

        int ModifiedCaseIndex = Config.CaseIndex;

        // With the landing DLC active, listed trader configs use case index 9, which LoadShip
        // turns into the Rank10 prefab.
        if (H_Core.DLC_LANDING)
        {
            if (Config.ID == "DТорговец_4" || Config.ID == "DТорговец_5" || Config.ID == "DТорговец_5" || Config.ID == "Торговец_4" || Config.ID == "Торговец_5" || Config.ID == "Торговец_6" || Config.ID == "Торговец_7")
                ModifiedCaseIndex = 9;
        }

        //Создаем судно и ставим на позицию 
        Ship RTS = Instantiate(LoadShip(ModifiedCaseIndex), new Vector3(SpounX, 0F, SpounY), Quaternion.Euler(0, Angle, 0));
        RTS.ParamsLink = Config;
        RTS.InitialFracIndex = initialFracIndex;

        // Non-player ships get fixed x offsets in the first nine bounce entries. The prefab must
        // provide at least nine.
        if (!isMy)
        {
            RTS.bounce[0].x = -0.1f;
            RTS.bounce[1].x = -0.05f;
            RTS.bounce[2].x = -0.15f;
            RTS.bounce[3].x = -0.1f;
            RTS.bounce[4].x = -0.1f;
            RTS.bounce[5].x = -0.1f;
            RTS.bounce[6].x = -0.1f;
            RTS.bounce[7].x = -0.1f;
            RTS.bounce[8].x = -0.1f;
        }

        // Quest ships that change team are shifted into a separate flag range by adding 100 before
        // SetFlag runs.
        if (isqwest & isQwestChangeTeam)
            Flag += 100;
        RTS.IsQwest = isqwest;
        // LastSpounedShip is overwritten by every spawn except previews, so it always refers to
        // the most recent one.
        LastSpounedShip = RTS;
        //Выдать уникальный идентификатор кораблю        

        RTS.UniqueID = _UniqueID;
        //Вооружаем корабль игрока и ставим систему целеуказания
        if (isMy)
        {
            // Only the player's ship gets its shooting points, target sensors and artefact
            // placement enabled. For other ships the prefab defaults are left as they are.
            RTS.MyShootPoints.gameObject.SetActive(true);//Активируем вертушки и сенсоры целей
            RTS.MyShootTargets.gameObject.SetActive(true);
            RTS.ArtefactPlacingGO.gameObject.SetActive(true);
        }
        else
        {
            // Telegraphs baked into the prefab are destroyed at once and replaced by fresh
            // scene-root instances of _Telegraph. DestroyImmediate ensures the old ones are gone
            // before the references are reassigned. Only the left one is null-checked, so the
            // right one is assumed to exist whenever the left does.
            if (RTS.Telegraph_LEFT != null)
            {
                DestroyImmediate(RTS.Telegraph_LEFT.gameObject);
                DestroyImmediate(RTS.Telegraph_RIGHT.gameObject);
            }

            GameObject newTgL = Instantiate(_Telegraph);
            RTS.Telegraph_LEFT = newTgL.GetComponent<Telegraph>();
            GameObject newTgP = Instantiate(_Telegraph);
            RTS.Telegraph_RIGHT = newTgP.GetComponent<Telegraph>();
        }
        //Назначить корабль игроком или ИИ
        RTS.is_Me = isMy;
        RTS.is_AI = isAI;

        RTS.AI_surrender_value = Config.Base_MaxHP_Case * AdvantageVal;
        RTS.AI_surrender_value_team = Config.Base_MaxHP_Team * AdvantageVal;
        if (!isMy)
        {
            RTS.SetHerb(Config.Herb);

            // дефолт - заряжены
            RTS.AUTO_reload_left = UnityEngine.Random.Range(1f, 15f);
            RTS.AUTO_reload_right = UnityEngine.Random.Range(1f, 15f);
        }

        //Обнуление флагов
        RTS.SyncTime = 0;
        RTS.DEFEATED = false;

        //Проставляем координаты и вращение в целевое
        RTS.PrevMustBeHere = RTS.MustBeHere = new Vector3(SpounX, 0, SpounY);
        RTS.PrevMustBeRotation = RTS.MustBeRotation = Angle;

        //назначить цвет корабля
        RTS.SetCaseColor(Config.CaseColor);

        //ВЫдать лут

        if (Loot_Index == null)
            RTS.LootLink = Config.ShipLoot;
        else
            RTS.LootLink = Loot_Index;

        RTS.UniqueID = _UniqueID;
        // SetFlag is called with both values of its second argument, using the same Flag.
        RTS.SetFlag(Flag, false);//Задаем флаг уже здесь
        RTS.SetFlag(Flag, true);//Задаем флаг уже здесь
        RTS.Ship_CurrentSpeed = RTS.Ship_TargetSpeed = TargetSpped;

        // Recalculates ship parameters before the decor and HP are set on the new ship.
        ConfigPanel.CalculateShipParametrs(true, true);

        RTS.SetDecor_Nose(Config.dcr_nose);
        RTS.SetDecor_Bort(Config.dcr_bort);
        RTS.SetDecor_Aura(Config.dcr_aura);
        RTS.SetDecor_Water(Config.dcr_watr);
        RTS.SetDecor_Patch(Config.dcr_ptch);

        // HP fields are set last, from the config's base values, so the ship starts at full hull,
        // sails and crew.
        RTS.Max_HP_case = new int_z(Config.Base_MaxHP_Case);
        RTS.Max_HP_parus = new int_z(Config.Base_MaxHP_Paru);
        RTS.Max_HP_team = new int_z(Config.Base_MaxHP_Team);

        RTS.case_HP = new int_z(Config.Base_MaxHP_Case);
        RTS.parus_HP = new int_z(Config.Base_MaxHP_Paru);
        RTS.team_HP = new int_z(Config.Base_MaxHP_Team);

        Log.Out(Log.Lvl.GamePlayEvent, "InitShipAsPlayer(shipparams) Ship spawned.");
        return RTS;
    }

    //----------------------ЗАГРУЗКА КОКРЕТНОГО КОРАБЛЯ----------
    public void InitShipAsPlayer(int CaseView, int _UniqueID, int Flag, int Frac, float SpounX, float SpounY, float Angle, bool isMy, bool isAI = false, float TargetSpped = 0, bool isqwest = false, Loot Loot_Index = null)
    {
        float AdvantageVal = UnityEngine.Random.Range(0f, 0.4f);
        // Same surrender-fraction roll as the config overload, but it is stored directly rather
        // than multiplied by HP.
        if (Flag == 1 | isqwest)
        {
            AdvantageVal = 0f;
        }
        else if (Flag == 4)
        {
            AdvantageVal = UnityEngine.Random.Range(0.7f, 0.9f);
        }
        if (MySelf == null)
        {
            MySelf = gameObject.GetComponent<T_Core>();
        }

        //Создаем судно и ставим на позицию 
        Ship RTS = Instantiate(LoadShip(CaseView), new Vector3(SpounX, 0F, SpounY), Quaternion.Euler(0, Angle, 0));
        RTS.IsQwest = isqwest;
        LastSpounedShip = RTS;
        if (!isMy)
        {
            RTS.bounce[0].x = -0.1f;
            RTS.bounce[1].x = -0.05f;
            RTS.bounce[2].x = -0.15f;
            RTS.bounce[3].x = -0.1f;
            RTS.bounce[4].x = -0.1f;
            RTS.bounce[5].x = -0.1f;
            RTS.bounce[6].x = -0.1f;
            RTS.bounce[7].x = -0.1f;
            RTS.bounce[8].x = -0.1f;
        }

        // Links the first "SYS_network" entry by reference, not as a copy. Changes through
        // RTS.ParamsLink therefore affect every ship sharing it. If no such entry exists, the
        // prefab's own ParamsLink is kept.
        for (int iy = 0; iy < ShipListLoader.SingletoneEnemy.ShipParams.Count; iy++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[iy].ID == "SYS_network")
            {
                RTS.ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[iy];
                break;
            }
        }

        //Выдать уникальный идентификатор кораблю        

        RTS.UniqueID = _UniqueID;
        //Вооружаем корабль игрока и ставим систему целеуказания
        if (isMy)
        {

            RTS.MyShootPoints.gameObject.SetActive(true);//Активируем вертушки и сенсоры целей
            RTS.MyShootTargets.gameObject.SetActive(true);
            RTS.ArtefactPlacingGO.gameObject.SetActive(true);

        }
        else
        {

            if (RTS.Telegraph_LEFT != null)
            {
                DestroyImmediate(RTS.Telegraph_LEFT.gameObject);
                DestroyImmediate(RTS.Telegraph_RIGHT.gameObject);
            }

            GameObject newTgL = Instantiate(_Telegraph);
            RTS.Telegraph_LEFT = newTgL.GetComponent<Telegraph>();
            GameObject newTgP = Instantiate(_Telegraph);
            RTS.Telegraph_RIGHT = newTgP.GetComponent<Telegraph>();
        }
        //Назначить корабль игроком или ИИ
        RTS.is_Me = isMy;
        RTS.is_AI = isAI;

        RTS.AI_surrender_value = AdvantageVal;
        // The crew threshold is half the hull fraction, for example 0.3 on hull becomes 0.15 on
        // crew.
        RTS.AI_surrender_value_team = AdvantageVal * 0.5f;//Отдельно для уменьшенного ХП тим
        if (!isMy)
        {
            RTS.SetHerb(0);

            // дефолт - заряжены
            RTS.AUTO_reload_left = UnityEngine.Random.Range(1f, 15f);
            RTS.AUTO_reload_right = UnityEngine.Random.Range(1f, 15f);
        }

        //Обнуление флагов
        RTS.SyncTime = 0;
        RTS.DEFEATED = false;

        //Проставляем координаты и вращение в целевое
        RTS.PrevMustBeHere = RTS.MustBeHere = new Vector3(SpounX, 0, SpounY);
        RTS.PrevMustBeRotation = RTS.MustBeRotation = Angle;

        //назначить цвет корабля
        RTS.SetCaseColor(2);

        //ВЫдать лут

        if (Loot_Index == null)
            RTS.LootLink = RTS.ParamsLink.ShipLoot;
        else
            RTS.LootLink = Loot_Index;

        // Unlike the other overload, the faction index Frac goes into the second SetFlag call
        // instead of Flag.
        RTS.SetFlag(Flag, false);
        RTS.SetFlag(Frac, true);
        RTS.Ship_CurrentSpeed = RTS.Ship_TargetSpeed = TargetSpped;

        // The local player's ship gets very large HP caps with hull and sail HP loaded from the
        // profile at CaseView. Following the camera, parameter recalculation and the morale UI
        // refresh all depend on MyShip being assigned first.
        if (isMy)
        {
            MyShip = RTS;
            RTS.Max_HP_case = new int_z(100000);
            RTS.Max_HP_parus = new int_z(100000);
            RTS.Max_HP_team = new int_z(100000);
            RTS.case_HP = new int_z(SavesManager.Profile.shipCaseHP[CaseView].Get());
            RTS.parus_HP = new int_z(SavesManager.Profile.shipSailsHP[CaseView].Get());
            RTS.team_HP = new int_z(1000);
            Ocean.Singleton.AssignFolowTarget(MyShip.transform);
            ConfigPanel.CalculateShipParametrs(true, false);
            NewControlling.singletone.UpdateMoraleUI();
        }
        else
        {
            // Remote ships get a placeholder 100 for every HP field.
            RTS.Max_HP_case = new int_z(100);
            RTS.Max_HP_parus = new int_z(100);
            RTS.Max_HP_team = new int_z(100);
            RTS.case_HP = new int_z(100);
            RTS.parus_HP = new int_z(100);
            RTS.team_HP = new int_z(100);
        }

        Log.Out(Log.Lvl.GamePlayEvent, "InitShipAsPlayer(caseview) Ship spawned.");
    }
    //----------------------ЗАГРУЗКА ПРЕВЬЮ КОРАБЛЯ---------------
    public Ship InitShipAsPreview(Tovar shipTovar,Vector3 position, Quaternion rotation)
    {
        Ship newShip = Instantiate(LoadShip(shipTovar._UnvrsalSysIndex), position, rotation);

        newShip.is_Preview = true;
        newShip.CaseIndex = shipTovar._UnvrsalSysIndex;
        newShip.ParamsLink = T_Core.MyShip.ParamsLink;
        
        // Deferred Destroy is used here, unlike DestroyImmediate in the spawn methods, so the
        // telegraph objects survive until the end of the frame.
        if (newShip.Telegraph_LEFT != null)
        {
            Destroy(newShip.Telegraph_LEFT.gameObject);
            Destroy(newShip.Telegraph_RIGHT.gameObject);
        }

        newShip.SetHerb(0);
        newShip.SetCaseColor(2);
        newShip.SetFlag(0,false);
        newShip.SetFlag(0, true);
        newShip.SetShipView(Ship.ViewType.Default);

        Log.Out(Log.Lvl.GamePlayEvent, "InitShipAsPreview Ship spawned.");
        return newShip;
    }

    //----------------------------------------------------------
    //SUPPORT FUNCTIONS
    //----------------------------------------------------------
    public static int ParseFraction(string fractionName)
    {
        if (fractionName == "Туториал")
        {
            return (int)Ship.FlagType.TUTORIAL;
        }
        else if (fractionName == "Пираты")
        {
            return (int)Ship.FlagType.PIRATE;
        }
        else if (fractionName == "Вернувшиеся")
        {
            return (int)Ship.FlagType.RETURNED;
        }
        else if (fractionName == "Искатели")
        {
            return (int)Ship.FlagType.SMUGLER;
        }
        else if (fractionName == "Черное_пламя")
        {
            return (int)Ship.FlagType.BLACKFIRE;
        }
        else if (fractionName == "Торговцы")
        {
            return (int)Ship.FlagType.TRADER;
        }
        else if (fractionName == "Королевство")
        {
            return (int)Ship.FlagType.RESISTANS;
        }
        else if (fractionName == "Доминион")
        {
            return (int)Ship.FlagType.DOMINION;
        }
        else if (fractionName == "Орден")
        {
            return (int)Ship.FlagType.ORDER;
        }
        else if (fractionName == "Протекторат")
        {
            return (int)Ship.FlagType.PROTECTORAT;
        }
        else if (fractionName == "USA")
        {
            return (int)Ship.FlagType.USA;
        }

        return -1;
    }

    /// <summary>
    /// Places a mine at water level and attaches its owner and power. Two small splashes are
    /// scattered up to ±0.05 around it, and only the first plays a sound.
    /// </summary>
    public void PutMine(Vector3 whereSplash, GameObject owner, float power)
    {
        // A y of -0.01 puts the object just under the water plane. The same value is used for
        // splashes.
        whereSplash.y = -0.01f;
        GameObject mine = Instantiate(MinePrefab, whereSplash, H_math.ZeroAngle);
        mine.GetComponent<MineOnWaves>().MyMine = owner;
        mine.GetComponent<MineOnWaves>().Immortal = false;
        mine.GetComponent<MineOnWaves>().ItPower = power;
        PutSmallWaterSplash(whereSplash + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), 0, UnityEngine.Random.Range(-0.05f, 0.05f)), true);
        PutSmallWaterSplash(whereSplash + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), 0, UnityEngine.Random.Range(-0.05f, 0.05f)), false);
    }

    public void PutSmallWaterSplash(Vector3 whereSplash, bool WithSound)
    {
        whereSplash.y = -0.01f;
        Instantiate(SmallWaterSplash, whereSplash, H_math.ZeroAngle);
        if (WithSound)
            H_Sound_Music.PlayClipAt(WaterSplashes[UnityEngine.Random.Range(0, 2)], whereSplash, 1f, 1.2f, 11f);
    }

    public void PutFlash(Vector3 whereFlash)
    {
        // Plays one of the first two flash sounds, spawns the flash effect rotated -90° on X, and
        // triggers a scene-wide light flash through WeatherController.
        H_Sound_Music.PlayClipAt(FlashSnd[UnityEngine.Random.Range(0, 2)], whereFlash, 1.2f, 2f, 20f);
        Instantiate(Flash, whereFlash, Quaternion.Euler(-90, 0, 0));
        WeatherController.FlashLight(0.5f, 1f);
    }

    public void PutSinkin(Vector3 whereSinkin)
    {
        // The sound is played at the given point before the height is changed. Only the effect is
        // lifted to y = 0.03.
        H_Sound_Music.PlayClipAt(SinkinSound, whereSinkin, 1.2f, 2, 12f);
        whereSinkin.y = 0.03f;

        Instantiate(SinkinPFX_prefab, whereSinkin, H_math.ZeroAngle);
    }

    public void PutSinkinFast(Vector3 whereSinkin)
    {
        H_Sound_Music.PlayClipAt(SinkinSound, whereSinkin, 1.2f, 2, 10f);
        whereSinkin.y = 0.03f;

        Instantiate(SinkinFast, whereSinkin, H_math.ZeroAngle);
    }


    public void PutEpicWaterSplash(Vector3 Where, float volume = 1.2f)
    {
        // The effect is placed at y = 0.048 and comes with a regular camera shake of strength 12.
        H_Sound_Music.PlayClipAt(WaterSplashSound, Where, volume, 3.8f, 25f);
        Where.y = 0.048f;

        Instantiate(EpicWaterSplash, Where, H_math.ZeroAngle);
        H_camera.ShakeRegular(12);
    }

    public void PutEpicBoom(Vector3 whereBoom)
    {
        H_Sound_Music.PlayClipAt(BigExplose[UnityEngine.Random.Range(0, 2)], whereBoom, 1, 1, 12);
        Instantiate(EpicBoomPFX_prefab, whereBoom, H_math.ZeroAngle);
        H_camera.ShakeRegular(12);
    }

    public void PutEpicBoomSmall(Vector3 whereBoom)
    {
        Instantiate(EpicBoomPFX_prefab_small, whereBoom, H_math.ZeroAngle);
        H_camera.ShakeRegular(5);
    }
    /// <summary>
    /// Throttled: a scream plays only when TeamTimer has run out, then 5 s are added. TeamScreem
    /// must hold at least five clips, because indices 0–4 are chosen.
    /// </summary>
    public void PutTeamScreem(Vector3 whereTeam)
    {
        if (TeamTimer <= 0)
        {
            TeamTimer += 5;
            H_Sound_Music.PlayClipAt(TeamScreem[UnityEngine.Random.Range(0, 5)], whereTeam, 1, 1, 12);
        }
    }

    public void PutCatchCanonball(Vector3 whereit)
    {
        Instantiate(CatchCanonball, whereit, H_math.ZeroAngle);
    }

    public void PutShieldHit(Vector3 whereit)
    {

        H_Sound_Music.PlayClipAt(magicShieldFX, whereit, UnityEngine.Random.Range(0.8f, 1f), 2f, 12f);
    }

    public void GetTreashure()
    {
        H_Sound_Music.PlayClipAt(treashuresound, Vector3.zero, 1f, 3f, 10f);
    }

    public void PutMiddleBoom(Vector3 whereBoom)
    {
        Instantiate(MiddleBoomPFX_prefab, whereBoom, H_math.ZeroAngle);
        H_Sound_Music.PlayClipAt(MiddleExplose[UnityEngine.Random.Range(0, 2)], whereBoom, 1, 1.2f, 12);
        H_camera.ShakeOnce(4);
        H_camera.ShakeRegular(10);
    }
    public void PutSmallHit(Vector3 whereBoom)
    {
        Instantiate(SmallBoomPFX_prefab, whereBoom, H_math.ZeroAngle);
        H_Sound_Music.PlayClipAt(SmallHit[UnityEngine.Random.Range(0, 2)], whereBoom, 0.9f, 1.2f, 10);
        H_camera.ShakeRegular(3);
    }

    /// <summary>
    /// Throttled with a 3 s cooldown on OneColisSound. Collisions inside that window spawn no
    /// effect and play no sound.
    /// </summary>
    public void PutCollision(Vector3 whereColide)
    {
        if (OneColisSound <= 0f)
        {
            OneColisSound = 3f;
            Instantiate(CollidePFX_prefab, whereColide, H_math.ZeroAngle);
            // Random.Range(0, 1) on ints can only return 0, so HitShip[0] is the clip played.
            H_Sound_Music.PlayClipAt(HitShip[UnityEngine.Random.Range(0, 1)], whereColide, 1f, 0.7f, 2f);
        }
    }

    public void PutFlamethrower(Vector3 whereit)
    {
        H_Sound_Music.PlayClipAt(FlameThrower, whereit, 1, 2, 12);
    }

    /// <summary>
    /// Sets the static instance early. InitShipAsPlayer also fills it lazily if it is still null.
    /// </summary>
    void Awake()
    {
        MySelf = this;
    }

    /// <summary>
    /// Counts down the shared cooldowns and advances the officer animation phase once per frame.
    /// </summary>
    void Update()
    {
        if (AlarmBellT > 0)
            AlarmBellT -= Time.deltaTime;

        if (OneColisSound > 0) OneColisSound -= Time.deltaTime;
        if (TeamTimer > 0) TeamTimer -= Time.deltaTime;

        Rotor1 += Time.deltaTime;
        if (Rotor1 > H_math.PI2) Rotor1 -= H_math.PI2;

        // For each of 7 officers, a phase-shifted cosine scaled by 15 is rounded and clamped to a
        // window that shifts with i % 5. For example, i = 6 gives i % 5 = 1 and a window of [-2,
        // 4]. PFX_Officers.angle needs at least 7 entries.
        for (int i = 0; i < 7; i++)
        {
            angleF[i] = H_math.RADcos(Rotor1 + i * 35) * 15;
            PFX_Officers.angle[i] = Mathf.Clamp(Mathf.RoundToInt(angleF[i]), -3 + i % 5, 3 + i % 5);
        }

    }

    float[] angleF = new float[7];

    public static int LAST_VALUE = 222;
    /// <summary>
    /// When true, every pickup spawned by Put_PickUp is treated as location-spawned, whatever its
    /// localPickup argument.
    /// </summary>
    public static bool LocaLoad = false;

    /// <summary>
    /// Loads a ship prefab by zero-based index from Resources. Index 0 maps to "Ships/Rank1" and
    /// index 9 to "Ships/Rank10".
    /// </summary>
    private static Ship LoadShip(int index)
    {
        Log.OutDebug(Log.Lvl.std, "Loading ship: Rank" + (index + 1));
        return Resources.Load<Ship>(Path.Combine("Ships", "Rank" + (index + 1)));
    }

    /// <summary>
    /// Rebuilds another player's ship as an AI-driven opponent from a stored config. A null config
    /// returns null without spawning anything.
    /// </summary>
    public Ship SpawnPlayerShipFromConfig(PlayerShipConfig shipConfig, NewEvent eve, float spawnX = 0f, float spawnY = 0f, bool isQuest = false, float angle = 0f)
    {
        if (shipConfig == null)
            return null;

        float AdvantageVal = UnityEngine.Random.Range(0f, 0.4f);

        Ship RTS = Instantiate(LoadShip(shipConfig.shipTovarIndex), new Vector3(spawnX, 0F, spawnY), Quaternion.Euler(0, angle, 0));
        RTS.is_AI = true;
        RTS.is_Me = false;
        RTS.is_PlayerAI = true;
        RTS.IsTower = false;
        RTS.IsQwest = isQuest;
        LastSpounedShip = RTS;
        RTS.InitedFromHere = eve;

        RTS.bounce[0].x = -0.1f;
        RTS.bounce[1].x = -0.05f;
        RTS.bounce[2].x = -0.15f;
        RTS.bounce[3].x = -0.1f;
        RTS.bounce[4].x = -0.1f;
        RTS.bounce[5].x = -0.1f;
        RTS.bounce[6].x = -0.1f;
        RTS.bounce[7].x = -0.1f;
        RTS.bounce[8].x = -0.1f;

        // Unlike the networked overload, this takes a Copy of the template, so the name and stat
        // overrides below stay on this ship only. If no "SYS_network" entry exists, the overrides
        // write into the prefab's own ParamsLink.
        for (int ix = 0; ix < ShipListLoader.SingletoneEnemy.ShipParams.Count; ix++)
        {
            if (ShipListLoader.SingletoneEnemy.ShipParams[ix].ID == "SYS_network")
            {
                RTS.ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[ix].Copy();
                break;
            }
        }
        RTS.ParamsLink.NameLang = shipConfig.playerName;
        RTS.MultiplayerName = shipConfig.playerName;

        // All three max HP values are halved. For example, a config hull of 3000 becomes 1500 in
        // both the ship and its params copy. The current HP fields are not set here.
        RTS.Max_HP_case = (int_z)(shipConfig.Max_HP_case / 2);
        RTS.ParamsLink.Base_MaxHP_Case = shipConfig.Max_HP_case / 2;
        RTS.Max_HP_parus = (int_z)(shipConfig.Max_HP_parus / 2);
        RTS.ParamsLink.Base_MaxHP_Paru = shipConfig.Max_HP_parus / 2;
        RTS.Max_HP_team = (int_z)(shipConfig.Max_HP_team / 2);
        RTS.ParamsLink.Base_MaxHP_Team = shipConfig.Max_HP_team / 2;
        RTS.ParamsLink.Base_Speed = shipConfig.Base_Speed;
        RTS.ParamsLink.Base_Parus_Open = shipConfig.Base_Parus_Open;//Подъем парусов
        RTS.ParamsLink.Base_Maneur = shipConfig.Base_Maneur;//Поворотливость

        RTS.ParamsLink.Base_Reload = shipConfig.Base_Reload;//Перезарядка
        RTS.ParamsLink.Base_Precission = shipConfig.Base_Precission;//Разброс
        RTS.ParamsLink.Base_Width = shipConfig.Base_Width;//Бортовой залп
        RTS.ParamsLink.Base_Shoot_count = shipConfig.Base_Shoot_count;//Кол-во орудий
        RTS.ParamsLink.Base_Abord_min = shipConfig.Base_Abord_min;//Мин. Десант
        RTS.ParamsLink.Base_Abord_max = shipConfig.Base_Abord_max;//Макс. Десант
        RTS.ParamsLink.Base_Abord_rel = shipConfig.Base_Abord_rel;//Отдох десанта

        RTS.ParamsLink.Base_Range = shipConfig.Base_Range;//Дальность стрельбы
        RTS.ParamsLink.Base_DefCase = shipConfig.Base_DefCase;//Защита корпуса          
        RTS.ParamsLink.Base_DefTeam = shipConfig.Base_DefTeam;//Защита команды
        RTS.ParamsLink.Base_DefParu = shipConfig.Base_DefParu;

        if (RTS.Telegraph_LEFT != null)
        {
            DestroyImmediate(RTS.Telegraph_LEFT.gameObject);
            DestroyImmediate(RTS.Telegraph_RIGHT.gameObject);
        }

        GameObject newTgL = Instantiate(_Telegraph);
        RTS.Telegraph_LEFT = newTgL.GetComponent<Telegraph>();
        GameObject newTgP = Instantiate(_Telegraph);
        RTS.Telegraph_RIGHT = newTgP.GetComponent<Telegraph>();

        RTS.AI_surrender_value = 0f;
        RTS.AI_surrender_value_team = 0f;
        RTS.AUTO_reload_left = UnityEngine.Random.Range(1f, 15f);
        RTS.AUTO_reload_right = UnityEngine.Random.Range(1f, 15f);
        RTS.SyncTime = 0;
        RTS.DEFEATED = false;
        // Target position and rotation are zeroed, not the spawn point. Network sync or later code
        // is expected to set them.
        RTS.PrevMustBeHere = RTS.MustBeHere = Vector3.zero;
        RTS.PrevMustBeRotation = RTS.MustBeRotation = 0f;
        // The ID is a random integer from 0 to 666, so two spawned ships can receive the same ID.
        RTS.UniqueID = (int)Mathf.Round(UnityEngine.Random.value * 666);
        RTS.Ship_CurrentSpeed = RTS.Ship_TargetSpeed = 1f;
        // Only the first flag slot is set here, and the faction goes into FracIndex instead.
        RTS.SetFlag(shipConfig.flagIndex, false);
        RTS.SetHerb(shipConfig.herbIndex);
        RTS.SetDecor_Nose(shipConfig.decorIndexNose);
        RTS.SetDecor_Bort(shipConfig.decorIndexBort);
        RTS.SetDecor_Aura(shipConfig.decorIndexAura);
        RTS.SetDecor_Water(shipConfig.decorIndexWater);
        RTS.SetDecor_Patch(shipConfig.decorIndexPatch);

        RTS.SetCaseColor(shipConfig.caseColorIndex);
        RTS.FracIndex = shipConfig.fracIndex;
        RTS.DefenceCase = shipConfig.defenceCase;
        RTS.DefenceParus = shipConfig.defenceParus;
        RTS.DefenceTeam = shipConfig.defenceTeam;

        RTS.ShootPrecission_z = shipConfig.shootPrecission;

        RTS.ZalpCnt = shipConfig.zalpCnt;

        // Copies artefact indices slot by slot. ArtefactOnBoard must be at least as long as
        // artefactSlots, and ResetMyArtefacts is then called to apply them.
        for (int i = 0; i < shipConfig.artefactSlots.Count; i++)
            RTS.ArtefactOnBoard[i] = shipConfig.artefactSlots[i]._UnvrsalSysIndex;
        RTS.ResetMyArtefacts();
        Log.Out(Log.Lvl.GamePlayEvent, "SpawnPlayerShipFromConfig Ship spawned." + RTS.MultiplayerName);
        return RTS;
    }

}
