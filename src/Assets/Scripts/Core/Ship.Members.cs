/*
 * Keeps the shared ship registry and each ship's combat loop. The static ShipsArray holds every
 * ship that is not a preview. RecalcShipList rebuilds it, and ClearShips and each ship's OnDestroy
 * prune it; Colossus hits and broadside targeting read it. Each frame MyUpdate adjusts speed and,
 * for a live player or AI ship outside the map view, steers the AI, advances both reload timers
 * and tries a broadside on each side. A broadside picks the nearest hostile ship abeam, rolls a
 * hit for each ball and passes the summed damage to the target's DamageShip. DamageShip applies
 * defences, clamps HP at zero, sets status effects and debuffs, and refreshes the damage visuals.
 */
using System;
using UnityEngine;

public partial class Ship : MonoBehaviour
{
    public enum ViewType
    {
        Default,
        CaptainSkills
    }

    public enum FlagType
    {
        TUTORIAL,
        PIRATE,
        RETURNED,
        SMUGLER,
        BLACKFIRE,
        TRADER,
        RESISTANS,
        DOMINION,
        ORDER,
        PROTECTORAT,
        USA
    }

    /// <summary>
    /// Sets the length of ArtefactTovar and WasArtefactOnBoard.
    /// </summary>
    public const int MaxArtefacts = 10;

    /// <summary>
    /// The array starts empty rather than null, so loops over it before the first RecalcShipList do
    /// nothing.
    /// </summary>
    public static Ship[] ShipsArray = new Ship[0];
    public static GameObject[] MapShipsArray = new GameObject[0];
    public static float positionAround;
    public static bool isDisabledShipRam;
    public static bool isDisabledWindChanging;
    public static bool isSearchAreaIncreased;

    public int FracIndex;
    private int initialFracIndex;
    public NewEvent InitedFromHere;
    public string Sys_config = "";
    public string MultiplayerName = "";

    public Tovar[] ArtefactTovar = new Tovar[MaxArtefacts];
    public int[] WasArtefactOnBoard = new int[MaxArtefacts];

    public int DecoInx_Aura = -1;
    public int DecoInx_Watr = -1;
    public int DecoInx_Path = -1;
    public int DecoInx_Bort = -1;
    public int DecoInx_Nose = -1;

    public float AUTO_reload_left;
    public float AUTO_reload_right;
    public int DefenceCase;
    public int DefenceParus;
    public int DefenceTeam;
    public float ShootPrecission_z;
    public int ZalpCnt;
    public float AI_surrender_value;
    public float AI_surrender_value_team;
    public Vector3[] bounce = new Vector3[9];

    public static void RecalcShipList()
    {
        // Preview ships are left out. The result is a snapshot, so ships spawned later are missing
        // until the next call.
        ShipsArray = Array.FindAll(FindObjectsOfType<Ship>(), s => !s.is_Preview);
    }

    public static void RecalcMapShipList()
    {
        MapShipsArray = Array.ConvertAll(FindObjectsOfType<MapShip>(), m => m.gameObject);
    }

    public static void ClearShips()
    {
        // The player's ship, preview ships and towers stay; every other ship is destroyed together
        // with its marker.
        foreach (Ship ship in FindObjectsOfType<Ship>())
        {
            if (ship.is_Me || ship.is_Preview || ship.IsTower)
                continue;
            if (ship.MyMarker != null)
                Destroy(ship.MyMarker);
            Destroy(ship.gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the list is filtered at once to
        // drop the ships just destroyed and any null entries.
        ShipsArray = Array.FindAll(ShipsArray, s => s != null && (s.is_Me || s.IsTower));
        // Resets both NewControlling enemy references, since they may point at ships just
        // destroyed.
        NewControlling.EnemyInAGR = null;
        NewControlling.EnemyInVISION = null;
    }

    private void OnDestroy()
    {
        // A ship being destroyed removes itself and any null entries from the shared list.
        ShipsArray = Array.FindAll(ShipsArray, s => s != null && s != this);
    }

    public void SetShipView(ViewType view)
    {
        // PirateOnShip is shown only in the CaptainSkills view.
        if (PirateOnShip != null)
            PirateOnShip.SetActive(view == ViewType.CaptainSkills);
    }

    public bool IsJunk()
    {
        // The ship counts as junk when ParusJunk has at least one entry.
        return ParusJunk != null && ParusJunk.Length > 0;
    }

    public void SetSailsTextureAndMaterial(Texture herbTexture, Material material)
    {
        // Both sail renderers get the same change, and a null one is skipped. The texture is set
        // after the material, so it goes onto the new material.
        foreach (Renderer sails in new[] { ParusesModel, ParusesModelCloth })
        {
            if (sails == null)
                continue;
            if (material != null)
                sails.material = material;
            if (herbTexture != null)
                sails.material.SetTexture("_Herb", herbTexture);
        }
    }

    public void changeLayer(Transform parent)
    {
        // Recurses depth-first, so every descendant takes this ship's layer; the parent itself is
        // not changed.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            child.gameObject.layer = gameObject.layer;
            changeLayer(child);
        }
    }

    public void ClearPFX_caller()
    {
        // Clears the fire, poison and blindness state and stops new particles on the matching
        // effects. Particles already emitted play out.
        FireOnShip = false;
        IsFireOnShip = false;
        PoisonTimer = 0f;
        BlindTimer = 0f;
        if (MyFirePFX != null)
            MyFirePFX.enableEmission = false;
        if (MySmokePFX != null)
            MySmokePFX.enableEmission = false;
        if (MyPoison != null)
            MyPoison.enableEmission = false;
        if (MyBlindness != null)
            MyBlindness.enableEmission = false;
    }

    public void RefreshShipDamageView()
    {
        float caseLeft = HpPart(case_HP, Max_HP_case);
        float sailsLeft = HpPart(parus_HP, Max_HP_parus);
        ShowDamages(Damages, caseLeft);
        ShowDamages(DamagesDeck, caseLeft);
        if (ParusesModel != null && ParusesDamage != null && ParusesDamage.Length > 0)
        {
            // The sail stage grows as sail HP is lost. With 4 materials, full sails give stage 0,
            // 60% gives floor(0.4 × 4) = 1, and 0% gives 4, clamped to 3.
            int stage = Mathf.Clamp(Mathf.FloorToInt((1f - sailsLeft) * ParusesDamage.Length), 0, ParusesDamage.Length - 1);
            // NewTexPrs1 remembers the applied stage, so the material changes only when the stage
            // does. A null material at a stage keeps the previous one.
            if (NewTexPrs1 != stage && ParusesDamage[stage] != null)
            {
                NewTexPrs1 = stage;
                ParusesModel.material = ParusesDamage[stage];
            }
        }
    }

    private static float HpPart(int_z hp, int_z max)
    {
        int maxValue = max.Get();
        // A maximum of zero or less counts as full health, which also avoids dividing by zero.
        if (maxValue <= 0)
            return 1f;
        return Mathf.Clamp01((float)hp.Get() / maxValue);
    }

    private static void ShowDamages(GameObject[] damages, float hpLeft)
    {
        if (damages == null)
            return;
        // For example, 10 damage objects at 40% HP give round(0.6 × 10) = 6 shown (indices 0 to
        // 5); at full HP none are shown.
        int shown = Mathf.RoundToInt((1f - hpLeft) * damages.Length);
        for (int i = 0; i < damages.Length; i++)
        {
            if (damages[i] != null)
                damages[i].SetActive(i < shown);
        }
    }

    public void DamageShip(int damageCase, int damageParus, int damageTeam, int damageType = 0, bool ignoreDefence = false, bool byPlayer = false)
    {
        // Defeated and preview ships take no damage.
        if (DEFEATED || is_Preview)
            return;
        if (!ignoreDefence)
        {
            // The player's defences come from ConfigPanel; an AI ship's come from its own fields.
            damageCase = ReduceByDefence(damageCase, is_Me ? ConfigPanel.__Def_case : DefenceCase);
            damageParus = ReduceByDefence(damageParus, is_Me ? ConfigPanel.__Def_pars : DefenceParus);
            damageTeam = ReduceByDefence(damageTeam, is_Me ? ConfigPanel.__Def_team : DefenceTeam);
        }
        // The player is recorded as the attacker only for hits flagged byPlayer.
        if (byPlayer && !is_Me && T_Core.MyShip != null)
            lastHitedBy = T_Core.MyShip;

        // Each HP pool is clamped at zero on its own; extra damage does not carry over to another
        // pool.
        case_HP.Set(Mathf.Max(0, case_HP.Get() - damageCase));
        parus_HP.Set(Mathf.Max(0, parus_HP.Get() - damageParus));
        team_HP.Set(Mathf.Max(0, team_HP.Get() - damageTeam));

        // Type 1 poisons and type 2 blinds for 10 s, type 3 starts a fire, and any other value
        // adds nothing. The effect applies even when defences reduced the HP damage to zero.
        switch (damageType)
        {
            case 1:
                PoisonTimer = 10f;
                break;
            case 2:
                BlindTimer = 10f;
                break;
            case 3:
                FireOnShip = true;
                break;
        }

        // The debuffs are recomputed from current HP on each hit. A hull under half halves the
        // reload pace, and sails under 60% and under 15% set the slow and freeze flags.
        debuf_C_reload = case_HP.Get() < Max_HP_case.Get() * 0.5f;
        debuf_P_slow = parus_HP.Get() < Max_HP_parus.Get() * 0.6f;
        debuf_P_freez = parus_HP.Get() < Max_HP_parus.Get() * 0.15f;
        RefreshShipDamageView();
    }

    private static int ReduceByDefence(int damage, int defence)
    {
        // Each defence point cuts 5%, counted from 0 up to 11 points (55%). For example, 100
        // damage at defence 4 gives 80, and at defence 20 gives 45.
        return Mathf.RoundToInt(damage * (1f - Mathf.Clamp(defence, 0, 11) * 0.05f));
    }

    private void MyUpdate()
    {
        if (is_Preview || MyTransform == null)
            return;
        // Only while current and target speed differ does H_math.Fade move the current speed, with
        // the sails refreshed each time.
        if (Ship_CurrentSpeed != Ship_TargetSpeed)
        {
            H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, 0.5f);
            SailsRefresh();
        }
        CheckForDestroing_And_SWIM();
        // Towers pass this check, so they reload and fire, but they are not steered.
        if (!DEFEATED && H_Core.Main_Gameplay && !NewGlobalMap.MapShowed && (is_Me || is_AI))
        {
            if (is_AI && !IsTower)
                SteerAI();
            Reload(Time.deltaTime);
            Broadside(true);
            Broadside(false);
        }
    }

    // A broadside the player asked for (NewControlling: fire keys, gamepad, buttons); fired when that side is loaded.
    public bool FireRequestLeft;
    public bool FireRequestRight;

    // Seconds a side needs to load: the player's guns ConfigPanel.__ReloadSpeed, an AI ship's ParamsLink.Base_Reload.
    public float ReloadTime => is_Me ? ConfigPanel.__ReloadSpeed : ParamsLink.Base_Reload;

    public float ReloadLeftSeconds(bool left)
    {
        // Seconds still to wait on that side, and 0 once loaded. For example, ReloadTime 8 with 5
        // counted gives 3.
        return Mathf.Max(0f, ReloadTime - (left ? AUTO_reload_left : AUTO_reload_right));
    }

    // AUTO_reload_* count up to the reload time. The weather sets the crews' pace (WeatherController.WEA_FireTime: 6 dry,
    // 3 in the rain, so rain halves it); a hull under half (debuf_C_reload) halves it too.
    private void Reload(float dt)
    {
        float pace = WeatherController.WEA_FireTime / 6f * (debuf_C_reload ? 0.5f : 1f);
        // The cap keeps a loaded side from storing extra time. For example, ReloadTime 8 in dry
        // weather with the hull under half takes 16 s to load.
        AUTO_reload_left = Mathf.Min(ReloadTime, AUTO_reload_left + dt * pace);
        AUTO_reload_right = Mathf.Min(ReloadTime, AUTO_reload_right + dt * pace);
    }

    // The range of the guns in world units: the player's 10 + ConfigPanel.__distance_addon (the ship's "Distance"), an AI ship's Base_Range.
    private float ShootRange => is_Me ? 10 + ConfigPanel.__distance_addon : ParamsLink.Base_Range;

    // The nearest hostile ship (factions more than 50 apart, as FindNearesShip) in range on that side: within 45 degrees of the beam.
    // The left side is the ship's local +x (Telegraph_LEFT), its bow local -z.
    private Ship SideTarget(bool left)
    {
        Ship best = null;
        // Starting from the range squared means only ships strictly inside the range can be
        // chosen.
        float bestDst = ShootRange * ShootRange;
        foreach (Ship other in ShipsArray)
        {
            // Ships whose FracIndex is within 50 of this one count as friendly and are skipped.
            if (other == null || other == this || other.DEFEATED || other.is_Preview || Mathf.Abs(FracIndex - other.FracIndex) <= 50)
                continue;
            Vector3 local = MyTransform.InverseTransformPoint(other.transform.position);
            if (local.x > 0f != left || Mathf.Abs(local.x) < Mathf.Abs(local.z))
                continue;
            // Distance is horizontal only; the local y offset is ignored.
            float dst = local.x * local.x + local.z * local.z;
            if (dst < bestDst)
            {
                bestDst = dst;
                best = other;
            }
        }
        return best;
    }

    private void Broadside(bool left)
    {
        // A side fires only when it is fully loaded.
        if (ReloadLeftSeconds(left) > 0f)
            return;
        bool requested = left ? FireRequestLeft : FireRequestRight;
        // A player request overrides the autoshoot setting but not
        // AbstractQuest.isDisabledShooting. An AI side fires whenever it is loaded unless
        // isDisabledEnemyFiring is set.
        if (is_Me)
        {
            if (AbstractQuest.isDisabledShooting)
                return;
            if (!requested && (isDisabledAutoShoot || !SavesManager.Instance.Settings.autoshoot))
                return;
        }
        else if (isDisabledEnemyFiring)
            return;
        Ship target = SideTarget(left);
        // With no target the side stays loaded and any request stays pending until a target comes
        // into the arc.
        if (target == null)
            return;
        FireBroadside(left, target);
    }

    // One ball a gun (the player's ConfigPanel.__CanonsShootCount, an AI ship's Base_Shoot_count); each hits with
    // (50 + precision)% times the weather's WEA_PrecissinOffset, less the target's own ConfigPanel.__PrecissionOnUs when it is the
    // player's. The hits do the damage of one ball each (BallDamage) through DamageShip, with the target's defences.
    private void FireBroadside(bool left, Ship target)
    {
        int balls = is_Me ? ConfigPanel.__CanonsShootCount : ParamsLink.Base_Shoot_count;
        float precision = is_Me ? ConfigPanel.__ShootZone_Precis : ShootPrecission_z;
        if (target.is_Me)
            precision -= ConfigPanel.__PrecissionOnUs;
        // For example, precision 20 with a weather offset of 1 gives (50 + 20) / 100 = 70% for
        // each ball, clamped to the range 0 to 1.
        float chance = Mathf.Clamp01((50f + precision) / 100f * WeatherController.WEA_PrecissinOffset);
        int hits = 0;
        for (int i = 0; i < balls; i++)
            if (UnityEngine.Random.value < chance)
                hits++;

        // Only this side's timer and request are reset, whether or not any ball hit.
        if (left)
        {
            AUTO_reload_left = 0f;
            FireRequestLeft = false;
        }
        else
        {
            AUTO_reload_right = 0f;
            FireRequestRight = false;
        }
        // With an odd cannon count the middle gun belongs to the left side: 5 cannons give the
        // right side 0 to 1 and the left side 2 to 4.
        for (int i = left ? Canons.Length / 2 : 0; i < (left ? Canons.Length : Canons.Length / 2); i++)
            Otbros[i] = 0.01f;

        if (is_Me)
        {
            // Only the player's shots count toward the statistics: every ball as a shot and every
            // ball that missed as a miss.
            SavesManager.Statictics.canonballsShoot += balls;
            SavesManager.Statictics.canonballsMiss += balls - hits;
        }
        if (hits > 0)
        {
            BallDamage(out int damageCase, out int damageParus, out int damageTeam, out int damageType);
            // Damage scales with the hit count, so 3 hits of 20 hull damage send 60 before the
            // target's defences. byPlayer is true only when the player fires.
            target.DamageShip(damageCase * hits, damageParus * hits, damageTeam * hits, damageType, false, is_Me);
            target.lastHitedBy = this;
            T_Core.MySelf.PutSmallHit(target.transform.position);
        }
        else
            T_Core.MySelf.PutSmallWaterSplash(target.transform.position, true);
    }

    // One ball's damage: the player's, the equipped cannons' and the selected ammunition's (the equipped Canonballs slots, in order);
    // an AI ship's, its ammunition's (AI_AmunitionDmg: the first cannonballs of the items list).
    private void BallDamage(out int damageCase, out int damageParus, out int damageTeam, out int damageType)
    {
        // All outputs start at 0, so with no ammunition item found an AI ship does no damage.
        damageCase = damageParus = damageTeam = damageType = 0;
        if (!is_Me)
        {
            if (AI_AmunitionDmg == null)
                AI_AmunitionDmg = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._Type == AWE_global.SlotType.Canonballs);
            if (AI_AmunitionDmg != null)
                AddBall(AI_AmunitionDmg, ref damageCase, ref damageParus, ref damageTeam, ref damageType);
            return;
        }
        SaveDataProfile profile = SavesManager.Profile;
        EquipSlot_new[] slots = ConfigPanel.Singleton.AllSlots_New;
        int ammo = 0;
        // Walks the equipped slots alongside allSlotsEqIndx and stops at the shorter list. Empty
        // slots, disabled slots and slots with no product are skipped.
        for (int i = 0; i < slots.Length && i < profile.allSlotsEqIndx.Length; i++)
        {
            int item = profile.allSlotsEqIndx[i].Get();
            if (item < 0 || !slots[i].Enabled || profile.itemProduct[item].Get() < 0)
                continue;
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[item].Get()];
            // Every equipped cannon adds its damage. Among the ammunition slots reached, only the
            // one whose position equals selectedAmunition_index does; for example, index 1 uses
            // the second ammunition slot.
            if (tovar._Type == AWE_global.SlotType.Canon)
                AddBall(tovar, ref damageCase, ref damageParus, ref damageTeam, ref damageType);
            else if (slots[i].EquipType == AWE_global.SlotType.Canonballs && ammo++ == profile.selectedAmunition_index)
                AddBall(tovar, ref damageCase, ref damageParus, ref damageTeam, ref damageType);
        }
    }

    private static void AddBall(Tovar tovar, ref int damageCase, ref int damageParus, ref int damageTeam, ref int damageType)
    {
        damageCase += tovar._damage_case;
        damageParus += tovar._damage_parus;
        damageTeam += tovar._damage_team;
        // Damage values add up, while the damage type comes from the last item in slot order whose
        // type is not zero.
        if (tovar._damage_TYPE != 0)
            damageType = tovar._damage_TYPE;
    }

    // An AI ship sails at the player (or the nearest hostile ship) and, once inside Events.EnemyAgressiveArea_SQR, turns to bring it abeam.
    private void SteerAI()
    {
        Ship target = T_Core.MyShip != null && !T_Core.MyShip.DEFEATED && Mathf.Abs(FracIndex - T_Core.MyShip.FracIndex) > 50 ? T_Core.MyShip : null;
        if (target == null)
        {
            // With no hostile player ship, FindNearesShip runs at most once a second and its
            // NearestEnemyShip is used.
            AutoScanTimer -= Time.deltaTime;
            if (AutoScanTimer <= 0f)
            {
                AutoScanTimer = 1f;
                FindNearesShip(false, searchRadius);
            }
            target = NearestEnemyShip;
        }
        if (target == null)
        {
            // With no target the turn input is zero.
            Ship_RotationChange = 0f;
            return;
        }
        Vector3 to = target.transform.position - MyTransform.position;
        // The components are negated because the bow faces local -z.
        float desired = Mathf.Atan2(-to.x, -to.z) * Mathf.Rad2Deg;
        if (to.x * to.x + to.z * to.z <= Events.EnemyAgressiveArea_SQR)
        {
            // Inside the area the ship aims 90 degrees off the bearing, toward whichever side
            // needs the smaller turn.
            float turned = desired + 90f, otherWay = desired - 90f;
            desired = Mathf.Abs(Mathf.DeltaAngle(Ship_RotationCurr360, turned)) < Mathf.Abs(Mathf.DeltaAngle(Ship_RotationCurr360, otherWay)) ? turned : otherWay;
        }
        // The turn input grows with the angle left and reaches ±1 at 30 degrees; for example, 15
        // degrees off gives 0.5.
        Ship_RotationChange = Mathf.Clamp(Mathf.DeltaAngle(Ship_RotationCurr360, desired) / 30f, -1f, 1f);
    }
}
