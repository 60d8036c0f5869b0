/*
 * Runs one ship's per-frame life cycle and its cosmetic and search helpers.
 * CheckForDestroing_And_SWIM decides defeat from hull and team HP, then either runs the sinking
 * countdown, loot drop and respawn, or turns config, debuffs, artefacts and a position-derived
 * wind value into rigidbody force and torque. SinkShip and GetWindDirection support that method.
 * The Set* methods swap flags, sail emblem, hull materials and decor only when the index changes.
 * The Find* methods scan the shared ShipsArray, where FracIndex values more than 50 apart mean
 * enemies and less than 50 mean allies, and ResetMyArtefacts rebuilds artefact visuals for slots
 * whose contents changed.
 */
using System;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class Ship : MonoBehaviour {

    public void CheckForDestroing_And_SWIM() {
        // Speed is read back from the physics body each call and is 0 when no rigidbody is
        // assigned.
        Speed = shipRigid ? shipRigid.velocity.magnitude : 0;

        if (!DEFEATED) {
            if (H_Core.Main_Gameplay) {
                // Defeat is only evaluated during main gameplay, so outside it a ship at zero hull
                // HP neither sinks nor moves by this branch.
                if (case_HP.Get() <= 0) { DEFEATED = true; }

                // A team loss counts only when a team HP pool exists (max above 0) and the fight
                // UI is showing.
                if (team_HP.Get() <= 0 && Max_HP_team.Get() > 0 && NEW_UI_aditional.singletne.UI_fight.activeSelf) { DEFEATED = true; }

                // The achievement is credited when a non-AI ship other than the player's goes down
                // and the player's ship landed the last hit.
                if (DEFEATED && !is_Me && lastHitedBy == T_Core.MyShip && !is_AI) {
                    SavesManager.Profile.achievements.UpdateAchievement(Achievement.Multiplayer, 1);
                }

                if (DEFEATED) {
                    BoardingArea1.SetActive(false);
                    BoardingArea2.SetActive(false);
                    RefreshShipDamageView();
                    if (is_Me) {
                        bool bWasGhostShip = false;
                        // When the player's ship is defeated, every ship's marker is hidden, and
                        // one player-AI ship anywhere in the array is enough to flag the battle as
                        // lost to a ghost.
                        foreach (Ship s in ShipsArray) {
                            if (s.MyMarker != null) s.MyMarker.SetActive(false);
                            if (s.is_PlayerAI) bWasGhostShip = true;
                        }

                        if (bWasGhostShip) {
                            SavesManager.Profile.analitics.battlesWithGhost++;
                            Analytics.singletone.EventBattleWithGhost(Events.Singletone.GetCurrentGhostShipID(), "lose");
                            isLostBattleWithGhost = true;
                        }
                    }

                    // On a team-HP loss only the player's ship starts sinking, and it gets no big
                    // explosion; a hull-HP loss sinks any ship with the explosion effect.
                    if (team_HP.Get() <= 0 && Max_HP_team.Get() > 0) {
                        if (is_Me) SinkShip();
                    } else SinkShip(true);

                    // Enemy ships report quest progress and drop loot once; the player's ship
                    // respawns instead.
                    if (!is_Me) {
                        CountItQuest(true, true, false);

                        if (!AlreadyLooted && LootLink != null && (is_Me || (!is_Me && !AlreadyLooted))) {
                            AlreadyLooted = true;
                            int disperseRange = 1;
                            // Random.Range with ints excludes the max, so CaseIndex 0–1 scatters
                            // loot at 1 or 2, 2–3 at 2 or 3, 4–5 at 3 or 4, 6–8 at 4 or 5, and
                            // larger indices keep 1.
                            if      (ParamsLink.CaseIndex <= 1) disperseRange = Random.Range(1, 3);
                            else if (ParamsLink.CaseIndex <= 3) disperseRange = Random.Range(2, 4);
                            else if (ParamsLink.CaseIndex <= 5) disperseRange = Random.Range(3, 5);
                            else if (ParamsLink.CaseIndex <= 8) disperseRange = Random.Range(4, 6);

                            int howManyLooted = 0;
                            for (int i = 0; i < LootLink.TowarIndex.Length; i++) {
                                if (LootSolver[i]) {
                                    // Only entries whose LootSolver flag is set drop, each with a
                                    // random count between its min and max.
                                    int count = Mathf.RoundToInt((float)Random.Range(LootLink.TowarMin[i], LootLink.TowarMax[i]));
                                    // Guaranteed drops (chance 100 or more) gain a LootSearching
                                    // percentage, e.g. count 20 with LootSearching 15 gives 20 +
                                    // round(20/100*15) = 23.
                                    if (LootLink.TowarChance[i] >= 100) count += Mathf.RoundToInt((float)count / 100f * ConfigPanel.__LootSearching);
                                    howManyLooted++;
                                    float posOFFSETx = Random.Range(-0.25f, 0.25f), posOFFSETy = Random.Range(-0.25f, 0.25f);
                                    // Each pickup lands within ±0.25 × disperseRange on X and Z
                                    // around the wreck, so bigger hulls spread loot wider.
                                    Vector3 disperseVector = new Vector3(posOFFSETx, 0, posOFFSETy) * disperseRange;
                                    T_Core.MySelf.Put_PickUp(MyTransform.position + disperseVector, LootLink.TowarIndex[i], count);
                                }
                            }
                        }
                    } else PlayerRespawn();
                }
            }
        }
        else {
            // The sinking timer grows 0.02 per second only for the player's ship or a ship with no
            // hull HP left, so a non-player ship that lost through team HP stays afloat here.
            if (case_HP.Get() <= 0 || is_Me) sinkin += 0.02f * Time.deltaTime;
            if (ParamsLink.CaseIndex == 8) {
                // CaseIndex 8 sinks much longer, about 142 seconds to reach 2.85, before the ship
                // and its marker are destroyed.
                if (sinkin > 2.85f) {
                    if (MyMarker != null) Destroy(MyMarker);
                    Destroy(gameObject);
                }
            } else {
                // The player's ship reaches 0.3 after about 15 seconds, other ships reach 0.85
                // after about 42 seconds.
                if ((is_Me && sinkin > 0.3f) || (!is_Me && sinkin > 0.85f)) {
                    if (is_Me) {
                        // The callback given to the global map clears the open world and saves the
                        // game.
                        H_Core.H_delegate hdWithParam     = delegate() { NewGlobalMap.singletone.ClearOpenWorld(); H_Core.GLOBAL_SAVE(true); };
                        NewGlobalMap.singletone.ShowMap(true, hdWithParam);
                    }
                    else {
                        if (MyMarker != null) Destroy(MyMarker);
                        Destroy(gameObject);
                    }
                }
            }
        }

        // Checked again rather than using else, so a ship defeated earlier in this same call gets
        // no propulsion this frame.
        if (!DEFEATED) {
            // Keeps the sinking timer at zero while afloat, so a later defeat always starts its
            // countdown from scratch.
            sinkin = 0;
            float   speed  = Ship_CurrentSpeed;

            if (is_Me) {
                // In a fight with cargo multiplier 0, a fixed 0.2 replaces it, otherwise the
                // product would be 0 and the ship could not move.
                if (ConfigPanel.GRUZOPODJOMmul == 0 && NEW_UI_aditional.singletne.UI_fight.activeSelf) {
                    // Worked example: __Speed 10 and Efective_Parus 1 give 10 × 1.0 × 0.07 × 0.2 =
                    // 0.14; rabbit at 100 or more adds 3 to __Speed first.
                    if (Journal.rabbit >= 100) speed *= ((float)ConfigPanel.__Speed + 3.0f) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * 0.2f;
                    else speed                       *= (float)ConfigPanel.__Speed * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * 0.2f;
                }
                else {
                    if (Journal.rabbit >= 100) speed *= ((float)ConfigPanel.__Speed + 3.0f) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * ConfigPanel.GRUZOPODJOMmul;
                    else speed                       *= (float)ConfigPanel.__Speed * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f    * ConfigPanel.GRUZOPODJOMmul;
                }
            }
            else
                speed *= ParamsLink.Base_Speed * 0.07f;

            // Both debuffs can stack: freeze and slow together leave 0.06 of the speed.
            if (debuf_P_freez) speed *= 0.1f;
            if (debuf_P_slow) speed  *= 0.6f;


            float windDegree        = GetWindDirection();
            float windPower         = 0;
            // degree is the heading-to-wind angle normalised to 0..1, e.g. heading 90 with wind 0
            // gives 0.5.
            float degree            = Mathf.Abs(Mathf.DeltaAngle(Ship_RotationCurr360, windDegree)) / 180f;
            float degreeInvert      = 1 - degree;
            // windPower runs from 0.6 when heading matches the wind value to 1.1 when opposite;
            // 0.5 gives 0.85.
            float dotResWIND        = 1.1f - degreeInvert * 0.5f;
            // The sail value mirrors windPower: 1.1 aligned, 0.6 opposite.
            float dotResForSailsWIND = 1.1f - degree * 0.5f;
            windPower                = dotResWIND;
                
            if (ParusesRenderer != null) {
                float  WindMulile = 0;
                // Junk sails are animated per sail child with a force cap of 1.5; other rigs use
                // one renderer with a cap of 2.2.
                if (IsJunk()) {
                    WindMulile = 1.5f;
                    foreach (Transform parTransform in ParusJunk) {
                        Renderer pRenderer = (parTransform.childCount > 0) ? parTransform.GetChild(0).gameObject.GetComponent<Renderer>() : null;
                        if (pRenderer != null) {
                            pRenderer.material.SetInt("_AllowWind", sailsController.WindAllowed ? 1 : 0);
                            pRenderer.material.SetFloat("_WindForce", Mathf.Min(Mathf.Max(Mathf.Abs(dotResForSailsWIND) * 2, 1), WindMulile));
                        }
                    }
                } else {
                    WindMulile = 2.2f;
                    // Clamped to 1..1.7, so with inputs of 0.6..1.1 the _Wind value ends up
                    // between 1 and 1.1.
                    ParusesRenderer.material.SetFloat("_Wind", Mathf.Min(Mathf.Max(Mathf.Abs(dotResForSailsWIND), 1), WindMulile - 0.5f));
                }

                ParusesRenderer.material.SetInt("_AllowWind", sailsController.WindAllowed ? 1 : 0);
                // _WindForce is twice the sail value clamped to at least 1, e.g. 0.6 gives 1.2 and
                // 1.1 gives 2.2.
                ParusesRenderer.material.SetFloat("_WindForce", Mathf.Min(Mathf.Max(Mathf.Abs(dotResForSailsWIND) * 2, 1), WindMulile));
            }


            // The player's wind factor is published for the controls to read.
            if (is_Me) NewControlling.Player_Wind_Affect_keeper = windPower;
            if (OctoOnMe != null) {
                // Turning scales with current speed and keeps 0.3 of its rate when stopped.
                float Rotation_local = Ship_RotationChange * (Ship_CurrentSpeed * 0.7f + 0.3f);
                if (is_Me) Rotation_local *= (float)ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                else Rotation_local                                 *= ParamsLink.Base_Maneur * 0.1f;

                Rotation_local *= 0.8f;
                // Thrust is applied along local negative Z; with an octopus attached it uses
                // factor 5 instead of 25.
                shipRigid.AddRelativeForce(0, 0, -speed * Time.deltaTime * 5 * windPower, ForceMode.VelocityChange);
                // No steering torque is applied while the ship is being boarded.
                if (UnderAbordage == null) {
                    shipRigid.AddRelativeTorque(0, Rotation_local * Time.deltaTime, 0, ForceMode.VelocityChange);
                }
            }
            else {
                if (Artef_speedUP > 0) {
                    float Rotation_local = Ship_RotationChange * (Ship_CurrentSpeed * 0.7f + 0.3f);
                    if (is_Me) Rotation_local *= (float)ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                    else Rotation_local                                 *= ParamsLink.Base_Maneur * 0.1f;

                    // With the speed-up artefact, turning is scaled by 10 instead of 7.25, and
                    // thrust is applied twice (25 then 64, 89 in total) with the torque also
                    // applied twice.
                    Rotation_local *= 10;
                    if (!is_Me && debuf_P_freez) Rotation_local *= 0.3f;
                    
                    shipRigid.AddRelativeForce(0, 0, -speed * Time.deltaTime * 25 * windPower, ForceMode.VelocityChange);
                    if (UnderAbordage == null) {
                        shipRigid.AddRelativeTorque(0, Rotation_local * Time.deltaTime, 0, ForceMode.VelocityChange);
                    }

                    shipRigid.AddRelativeForce(0, 0, -speed * Time.deltaTime * 64 * windPower, ForceMode.VelocityChange);
                    if (UnderAbordage == null) {
                        shipRigid.AddRelativeTorque(0, Rotation_local * Time.deltaTime, 0, ForceMode.VelocityChange);
                    }
                } else {
                    float Rotation_local = Ship_RotationChange * (Ship_CurrentSpeed * 0.7f + 0.3f);
                    if (is_Me) {
                        // At rabbit 100 or more the player's manoeuvre stat gets +2.
                        if(Journal.rabbit >= 100) Rotation_local *= ((float)ConfigPanel.__Maneur + 2) * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                        else Rotation_local *= (float)ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                    }
                    else Rotation_local                                 *= ParamsLink.Base_Maneur * 0.1f;

                    Rotation_local *= 7.25f;
                    if (!is_Me && debuf_P_freez) Rotation_local *= 0.3f;
                    
                    shipRigid.AddRelativeForce(0, 0, -speed * Time.deltaTime * 25 * windPower, ForceMode.VelocityChange);
                    if (UnderAbordage == null) {
                        shipRigid.AddRelativeTorque(0, Rotation_local * Time.deltaTime, 0, ForceMode.VelocityChange);
                    }
                }
            }

            // The rotor artefact adds a constant yaw spin independent of input.
            if (Artef_Rotor > 0) {
                if (UnderAbordage == null) {
                    shipRigid.AddRelativeTorque(0, 24.00f * Time.deltaTime, 0, ForceMode.VelocityChange);
                }
            }

            Ship_RotationCurr360 = MyTransform.rotation.eulerAngles.y;
            // The Y euler angle in degrees is rescaled by H_math.PI / 180 and wrapped into the
            // range (0, PI2].
            Ship_RotationCurr    = (Ship_RotationCurr360 / 180.0f) * H_math.PI;

            //проверка
            if (Ship_RotationCurr > H_math.PI2) Ship_RotationCurr  -= H_math.PI2;
            if (Ship_RotationCurr <= 0) Ship_RotationCurr          += H_math.PI2;
            if (Ship_RotationCurr > H_math.PI2) Ship_RotationCurr  -= H_math.PI2;
            if (Ship_RotationCurr <= 0) Ship_RotationCurr          += H_math.PI2;
        }


        // Any ship defeated by now loses its marker, including one defeated earlier in this call.
        if (DEFEATED && MyMarker != null) Destroy(MyMarker);
    }

    /// <summary>
    /// Starts the sinking timer slightly above zero, spawns the sinking effect and optional
    /// explosion, and switches buoyancy to sinking when a Buoyancy component exists.
    /// </summary>
    void SinkShip(bool EpicBoom = false) {
        sinkin += 0.02f * Time.deltaTime;
        T_Core.MySelf.PutSinkin(MyTransform.position);
        if (EpicBoom) T_Core.MySelf.PutEpicBoom(MyTransform.position + new Vector3(0, 0.1f, 0));
        Buoyancy buoyancyComponent = GetComponent<Buoyancy>();
        if (buoyancyComponent != null) {
            buoyancyComponent.Sink(true);
        }
    }


    /// <summary>
    /// Returns the sum of the offset world X and Z coordinates as a wind angle, so wind shifts as
    /// the ship moves; it is fixed at 180 when wind changing is disabled.
    /// </summary>
    public  float GetWindDirection() {
        if (!isDisabledWindChanging)
            return transform.position.x + NewGlobalMap.OFFSET.x + (transform.position.z + NewGlobalMap.OFFSET.z);
        else return 180;
    }

    /// <summary>
    /// Does nothing on hulls with at most one shoot point, for negative indices, or when the index
    /// is unchanged.
    /// </summary>
    public void SetFlag(int index, bool frac = false) {
        if (MyShootPoints.childCount > 1) {
            // Up to 300 is removed from the index, e.g. 250 or 350 both become 50.
            int SClear = index;
            if (SClear >= 100) SClear -= 100;
            if (SClear >= 100) SClear -= 100;
            if (SClear >= 100) SClear -= 100;

            if ((frac && FracIndex != index) || (!frac && FlagIndex != index)) {
                if(index >= 0){
                    if(frac) FracIndex = index;

                    if(frac && is_Me) {
                        // For the player's faction the same flag is mirrored onto two children of
                        // the global-map ship marker.
                        NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(index);
                        NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(index);
                    }

                    if(!frac) FlagIndex = index;
                    // Element 1 of FlagsArray shows the faction flag; every other element shows
                    // the personal flag.
                    for (int i = 0; i < FlagsArray.Length; i++) {
                        if (i == 1 & frac) FlagsArray[i].SetFlag(SClear);
                        else if(!frac && i != 1) FlagsArray[i].SetFlag(SClear);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reloads the sail emblem only when a new non-negative index arrives.
    /// </summary>
    public void SetHerb(int index) {
        if (HerbIndex != index && index >= 0) {
            HerbIndex = index;
            SetSailsTextureAndMaterial(GetHerbTexture(), null);
        }
    }

    private Texture GetHerbTexture()
    {
        // Loads Herbs/Herb{HerbIndex+1} from Resources, e.g. index 0 loads Herb1.
        return Resources.Load<Texture>(Path.Combine("Herbs", "Herb" + (HerbIndex + 1)));
    }

    /// <summary>
    /// The index selects matching entries from the shared hull and deck material arrays; unset
    /// parts are skipped.
    /// </summary>
    public void SetCaseColor(int index) {
        if (CaseColor != index && index >= 0) {
            CaseColor = index;
            for (int i = 0; i < PaintParts.Length; i++) {
                if (PaintParts[i] != null) PaintParts[i].material = T_Core.MySelf.Ship_Cases_Mtrl[CaseColor];
            }

            if (Deck != null) Deck.material = T_Core.MySelf.Ship_Deck_Mtrl[CaseColor];
        }
    }

    /// <summary>
    /// Shows only the chosen aura variant; an index outside the array hides all of them. For
    /// non-player AI ships, unchosen variants are destroyed outright.
    /// </summary>
    public void SetDecor_Aura(int index) {
        if (DecoInx_Aura != index) {
            for (int i = 0; i < Decor_AURA.Length; i++) {
                Decor_AURA[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI) Destroy(Decor_AURA[i]);
            }
            DecoInx_Aura = index;
        }
    }

    /// <summary>
    /// Same show-one rule as the aura, applied to the water decor.
    /// </summary>
    public void SetDecor_Water(int index) {
        if (DecoInx_Watr != index) {
            for (int i = 0; i < Decor_WATR.Length; i++) {
                Decor_WATR[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI) Destroy(Decor_WATR[i]);
            }
            DecoInx_Watr = index;
        }
    }
    
    /// <summary>
    /// Same show-one rule, applied to the patch decor.
    /// </summary>
    public void SetDecor_Patch(int index) {
        if (DecoInx_Path != index) {
            for (int i = 0; i < Decor_PTCH.Length; i++) {
                Decor_PTCH[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI) Destroy(Decor_PTCH[i]);
            }
            DecoInx_Path = index;
        }
    }
    /// <summary>
    /// Same show-one rule, applied to the side decor.
    /// </summary>
    public void SetDecor_Bort(int index) {
        if (DecoInx_Bort != index) {
            for (int i = 0; i < Decor_BORT.Length; i++) {
                Decor_BORT[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI) Destroy(Decor_BORT[i]);
            }
            DecoInx_Bort = index;
        }
    }
    /// <summary>
    /// Same show-one rule, applied to the bow decor.
    /// </summary>
    public void SetDecor_Nose(int index) {
        if (DecoInx_Nose != index) {
            for (int i = 0; i < Decor_NOSE.Length; i++) {
                Decor_NOSE[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI) Destroy(Decor_NOSE[i]);
            }
            DecoInx_Nose = index;
        }
    }

    /// <summary>
    /// The increased search area widens the radius from 400 to 1800.
    /// </summary>
    public static float searchRadius {
        get {
            if (isSearchAreaIncreased) return 400f * 4.5f;
            else return 400f;
        }
    }

    /// <summary>
    /// Picks the closest active, undefeated enemy within minDst on the XZ plane, shrinking minDst
    /// as closer ships are found. NearestEnemyShip stays null when none qualify, and the distance
    /// field is then left unchanged.
    /// </summary>
    public void FindNearesShip(bool AlsoSearchTowersAndForts, float minDst = 110, bool IgnoreOctopused = false, bool SearchEscaped = false) {
        NearestEnemyShip = null;

        if (ShipsArray == null) {
            Log.OutError("Ship.FindNearestShip() ShipsArray is Null");
            return;
        }
        int _l = ShipsArray.Length;

        for (int i = 0; i < _l; i++) {
            Ship other = ShipsArray[i];
            if (other != null && other.gameObject != gameObject && other.gameObject.activeInHierarchy) {
                // Ships that escaped or surrendered are skipped unless SearchEscaped is set;
                // towers are skipped unless AlsoSearchTowersAndForts is set.
                if (SearchEscaped || !other.ESC_SURREND) {
                    if (!other.DEFEATED && Mathf.Abs(FracIndex - other.FracIndex) > 50 && (!other.IsTower || AlsoSearchTowersAndForts)) {
                        if (!IgnoreOctopused || (IgnoreOctopused && other.OctoOnMe == null)) {
                            float lrange = H_math.FindDistance2D_opt(new Vector2(MyTransform.position.x, MyTransform.position.z), new Vector2(other.transform.position.x, other.transform.position.z));
                            if (lrange < minDst) {
                                minDst              = lrange;
                                NearestEnemyShip    = other;
                                NearestEnemyShip_dst = minDst;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first non-tower active ship in array order at or beyond minDst, not the farthest
    /// one.
    /// </summary>
    public GameObject FindFarShip(float minDst = 110) {
        int _l = ShipsArray.Length;
        for (int i = 0; i < _l; i++) {
            Ship other = ShipsArray[i];
            if (other.gameObject != gameObject && other.gameObject.activeInHierarchy && !other.GetComponent<Ship>().IsTower) {
                if (H_math.FindDistance2D_opt(new Vector2(MyTransform.position.x, MyTransform.position.z), new Vector2(other.transform.position.x, other.transform.position.z)) >= minDst) {
                    return other.gameObject;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first matching same-faction, non-AI, undefeated ally in array order within
    /// minDst, not the closest one.
    /// </summary>
    public Ship FindNearesAllay(float minDst = 110) {
        int _l = ShipsArray.Length;

        for (int i = 0; i < _l; i++) {
            Ship other = ShipsArray[i];
            if (other.gameObject != gameObject && other.gameObject.activeSelf && Mathf.Abs(FracIndex - other.FracIndex) < 50 && !other.is_AI && !other.DEFEATED && !other.ESC_SURREND) {
                if (H_math.FindDistance2D_opt(new Vector2(MyTransform.position.x, MyTransform.position.z), new Vector2(other.transform.position.x, other.transform.position.z)) < minDst) {
                    return other;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Only slots whose artefact id differs from the last applied id are rebuilt; id 0 means an
    /// empty slot.
    /// </summary>
    public void ResetMyArtefacts() {
        for (int i = 0; i < ArtefactsLimit; i++) {
            if (WasArtefactOnBoard[i] != ArtefactOnBoard[i]) {
                if (ArtefactOnBoard[i] != 0) {
                    // Finds the artefact goods entry whose system index matches the slot id and
                    // caches it for the slot.
                    for (int t = 0; t < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; t++) {
                        Tovar tr = ConfigPanel.Singleton.TowarListLoad.Tovars[t];
                        if (tr._Type == AWE_global.SlotType.Artefact && tr._UnvrsalSysIndex == ArtefactOnBoard[i]) {
                            ArtefactTovar[i] = tr;
                            break;
                        }
                    }
                }

                if (ArtefactGO[i] != null) {
                    // The old visual is destroyed immediately so it is gone before the replacement
                    // is created in the same call.
                    DestroyImmediate(ArtefactGO[i]);
                    ArtefactGO[i] = null;
                }

                // Records the applied id first, so an empty slot or a missing placing root still
                // counts as handled.
                WasArtefactOnBoard[i] = ArtefactOnBoard[i];
                if (ArtefactOnBoard[i] != 0 && ArtefactPlacingGO != null) {
                    // Prefabs are indexed by id minus 1, placed at the i-th placing child and
                    // parented to the visual transform.
                    ArtefactGO[i]                       = Instantiate(T_Core.MySelf.Pref_Artefacts[ArtefactOnBoard[i] - 1], ArtefactPlacingGO.GetChild(i).position, MyTransform.rotation);
                    ArtefactGO[i].transform.parent = MyVisualTransform;
                }
            }
        }

        // Artefact availability is refreshed after every call, even when no slot changed.
        NewControlling.singletone.CheckArtefactEnabing();
    }
}
