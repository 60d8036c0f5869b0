/*
 * Drives one map step of a scripted event, whose visit circle, kill targets and ship spawners are
 * children of this object. The step is live while the event is enabled and its current command
 * equals MyCMDindex. Start sorts the children and arms the visit and kill checks. Update, every
 * 1.1 seconds, reacts to the step becoming current, spawns nearby ships, clears each check once it
 * is met and then sets Answer_FORVARD. During a visit, sixteen stars under WeatherController point
 * toward this object.
 */
using System;
using UnityEngine;

public class MicroEvent : MonoBehaviour
{
    public NewEvent MyEvent { get; set; }

    /// <summary>
    /// Script command index of this step; compared with MyEvent.EXE to decide whether the step is
    /// current.
    /// </summary>
    public int MyCMDindex = -1;

    private bool CHECK_VISIT;

    private bool CHECK_KILL;

    /// <summary>
    /// Shared by all instances; set while a step has pending checks, and cleared when one finishes
    /// or any instance is destroyed.
    /// </summary>
    public static bool ANY_MICRO_EVENT;

    private GameObject MyCircle;

    /// <summary>
    /// Tick timer; starting at 3 makes the first Update run the 1.1-second block at once.
    /// </summary>
    private float UpdateStars = 3f;

    /// <summary>
    /// One alpha per direction star, 22.5 degrees apart; targets are rebuilt on each tick and the
    /// current alphas follow them through H_math.Fade.
    /// </summary>
    private float[] StarsAlpha = new float[16];

    private float[] StarsTargetAlpha = new float[16];

    private bool wasPassedQwest = false;
    private bool passedQwest = false;
    private bool EnabledQuest = false;

    /// <summary>
    /// Ships that must be DEFEATED before the kill check clears; filled from children in Start and
    /// from hostile spawns in Update.
    /// </summary>
    public Ship[] ReqToKill = new Ship[0];

    private void OnDestroy()
    {
        ANY_MICRO_EVENT = false;
    }

    private void Start()
    {
        // passedQwest is true whenever the current command is not this step, including steps not
        // yet reached.
        EnabledQuest = MyEvent.ENABLE.Get() == 1;
        passedQwest = !(MyCMDindex == MyEvent.EXE.Get());
        // Seeded opposite to passedQwest, so if the step is already current, the first tick sees a
        // change and runs the activation block again.
        wasPassedQwest = !passedQwest;

        for (int childIndex = 0; childIndex < transform.childCount; childIndex++)
        {
            // The child with this clone name is the visit circle.
            if (transform.GetChild(childIndex).name == "StarsTarget(Clone)")
            {
                MyCircle = transform.GetChild(childIndex).gameObject;
                if (passedQwest || !EnabledQuest)
                {
                    transform.GetChild(childIndex).gameObject.SetActive(value: false);
                }
                else
                {
                    CHECK_VISIT = true;
                }
            }
            // Only for steps already completed (EXE beyond MyCMDindex): gates are opened and
            // particle emission is switched on.
            if (passedQwest && MyCMDindex < MyEvent.EXE.Get())
            {
                if (transform.GetChild(childIndex).GetComponent<Gates>() != null)
                {
                    transform.GetChild(childIndex).GetComponent<Gates>().Opened = true;
                }
                ParticleSystem particleSystem = transform.GetChild(childIndex).GetComponent<ParticleSystem>();
                if (particleSystem != null)
                {
                    ParticleSystem.EmissionModule emission = particleSystem.emission;
                    emission.enabled = true;
                }
            }
            // Ship children, and below them UNICORN clones (whose Ship is grandchild 3), each get
            // one new slot in ReqToKill.
            if (transform.GetChild(childIndex).GetComponent<Ship>() != null)
            {
                int num = ReqToKill.Length;
                Array.Resize(ref ReqToKill, num + 1);
                ReqToKill[num] = transform.GetChild(childIndex).GetComponent<Ship>();
                if (passedQwest || !EnabledQuest)
                {
                    // While the step is inactive, a target is hidden only if its MyShootPoints has
                    // at most one child; towers also hide marker child 7.
                    if (ReqToKill[num].MyShootPoints.childCount <= 1)
                    {
                        transform.GetChild(childIndex).gameObject.SetActive(false);
                    }
                    if (ReqToKill[num].IsTower)
                    {
                        ReqToKill[num].MyMarker.transform.GetChild(7).gameObject.SetActive(false);
                    }
                }
                else
                {
                    CHECK_KILL = true;
                    ReqToKill[num].IsQwest = true;
                    if (ReqToKill[num].IsTower)
                    {
                        ReqToKill[num].MyMarker.transform.GetChild(7).gameObject.SetActive(true);
                    }
                    ReqToKill[num].MyMarker.gameObject.SetActive(true);
                    // Both flags come from param_int[1] of the current command; the second call
                    // adds 100 and sets frac, so a value of 4 gives 4 and 104.
                    ReqToKill[num].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1]);
                    ReqToKill[num].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, frac: true);
                }
            }
            else if (transform.GetChild(childIndex).name == "UNICORN(Clone)")
            {
                int num2 = ReqToKill.Length;
                Array.Resize(ref ReqToKill, num2 + 1);
                ReqToKill[num2] = transform.GetChild(childIndex).GetChild(3).GetComponent<Ship>();
                if (passedQwest || !EnabledQuest)
                {
                    if (ReqToKill[num2].MyShootPoints.childCount <= 1)
                    {
                        transform.GetChild(childIndex).gameObject.SetActive(value: false);
                    }
                    if (ReqToKill[num2].IsTower)
                    {
                        ReqToKill[num2].MyMarker.transform.GetChild(7).gameObject.SetActive(false);
                    }
                }
                else
                {
                    CHECK_KILL = true;
                    ReqToKill[num2].IsQwest = true;
                    if (ReqToKill[num2].IsTower)
                    {
                        ReqToKill[num2].MyMarker.transform.GetChild(7).gameObject.SetActive(true);
                    }
                    ReqToKill[num2].MyMarker.gameObject.SetActive(true);
                    ReqToKill[num2].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1]);
                    ReqToKill[num2].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, frac: true);
                }
            }
        }
        if (CHECK_KILL)
        {
            // Refreshes the global targets: vision searches 1800 units without towers, aggro
            // searches 400 units with towers and forts.
            T_Core.MyShip.FindNearesShip(AlsoSearchTowersAndForts: false, 1800f, IgnoreOctopused: false, SearchEscaped: true);
            NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

            T_Core.MyShip.FindNearesShip(AlsoSearchTowersAndForts: true, 400f, IgnoreOctopused: false, SearchEscaped: true);
            NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
        }
        if (!passedQwest && EnabledQuest && (CHECK_VISIT || CHECK_KILL))
        {
            ANY_MICRO_EVENT = true;
        }
    }

    private void Update()
    {
        // Everything, including star fading, pauses while the map or the map target view is open.
        if (NewGlobalMap.MapShowed || NewGlobalMap.MapTargetShowed)
        {
            return;
        }
        UpdateStars += Time.deltaTime;
        bool shipsSpawned = false;
        if (UpdateStars >= 1.1f)
        {
            if (MyEvent == null)
            {
                Log.OutError("MicroEvent.Update()  MicroEvent.MyEvent is null");
            }
            passedQwest = !(MyCMDindex == MyEvent.EXE.Get());
            EnabledQuest = MyEvent.ENABLE.Get() == 1;

            // Runs once, when the step turns current. It shows the circle again, reactivates every
            // target (and the UNICORN parent), and restores markers and, for towers, flags. Then
            // it refreshes the ship list and the nearest enemies.
            if (passedQwest != wasPassedQwest && !passedQwest && EnabledQuest)
            {
                if (MyCircle != null)
                {
                    MyCircle.SetActive(value: true);
                    CHECK_VISIT = true;
                }
                if (ReqToKill.Length != 0)
                {
                    CHECK_KILL = true;
                    for (int i = 0; i < ReqToKill.Length; i++)
                    {
                        if (ReqToKill[i] != null)
                        {
                            if (ReqToKill[i].ParamsLink.ID == "SYS_unicorn")
                            {
                                ReqToKill[i].gameObject.SetActive(value: true);
                                ReqToKill[i].transform.parent.gameObject.SetActive(value: true);
                            }
                            else
                            {
                                ReqToKill[i].gameObject.SetActive(value: true);
                            }
                            ReqToKill[i].IsQwest = true;
                            if (ReqToKill[i].IsTower)
                            {
                                ReqToKill[i].MyMarker.transform.GetChild(7).gameObject.SetActive(true);
                            }
                            if (ReqToKill[i].MyMarker != null)
                            {
                                ReqToKill[i].MyMarker.gameObject.SetActive(value: true);
                            }
                            if (ReqToKill[i].IsTower)
                            {
                                ReqToKill[i].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1]);
                                ReqToKill[i].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, frac: true);
                            }
                        }
                    }
                    Ship.RecalcShipList();
                    if (T_Core.MyShip != null)
                    {
                        T_Core.MyShip.FindNearesShip(AlsoSearchTowersAndForts: false, 1800f, IgnoreOctopused: false, SearchEscaped: true);
                        NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

                        T_Core.MyShip.FindNearesShip(AlsoSearchTowersAndForts: true, 400f, IgnoreOctopused: false, SearchEscaped: true);
                        NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                    }
                }
            }
            if (!passedQwest && EnabledQuest)
            {
                // Spawning is off in tournament mode; each ShipSpoun child spawns once, when the
                // player ship comes within 1500 units of it.
                if (!H_Network.TournamentMode)
                {
                    for (int j = 0; j < transform.childCount; j++)
                    {
                        ShipSpoun component = transform.GetChild(j).GetComponent<ShipSpoun>();
                        if (component != null && !component.AlreadySpouned && H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.GetChild(j).position.x, transform.GetChild(j).position.z)) < 1500f)
                        {
                            ShipParams shipParams = null;
                            // Linear lookup by ID in the enemy list; with no match, the spawner
                            // stays unspawned and is tried again on the next tick.
                            for (int k = 0; k < ShipListLoader.SingletoneEnemy.ShipParams.Count; k++)
                            {
                                if (ShipListLoader.SingletoneEnemy.ShipParams[k].ID == component.ShipID)
                                {
                                    shipParams = ShipListLoader.SingletoneEnemy.ShipParams[k];
                                    break;
                                }
                            }
                            if (shipParams != null)
                            {
                                // Hostile spawns get 0.6 and the quest flags and are added to
                                // ReqToKill; allied spawns get 0 and do not count toward the kill
                                // check.
                                float killshipAgr = 0f;
                                if (!component.Allay)
                                {
                                    killshipAgr = 0.6f;
                                }
                                T_Core.MySelf.InitShipAsPlayer(shipParams, 0, shipParams.Fraction, transform.GetChild(j).position.x, transform.GetChild(j).position.z, transform.GetChild(j).rotation.eulerAngles.y, isMy: false, isAI: true, killshipAgr, isqwest: !component.Allay, isQwestChangeTeam: !component.Allay, shipParams.Fraction, null);
                                if (!component.Allay)
                                {
                                    int num2 = ReqToKill.Length;
                                    Array.Resize(ref ReqToKill, num2 + 1);
                                    ReqToKill[num2] = T_Core.LastSpounedShip;
                                }
                                shipsSpawned = true;
                                component.AlreadySpouned = true;
                            }
                        }
                    }
                }
                if (shipsSpawned)
                {
                    Ship.RecalcShipList();
                    if (T_Core.MyShip != null)
                    {
                        T_Core.MyShip.FindNearesShip(AlsoSearchTowersAndForts: false, 1800f, IgnoreOctopused: false, SearchEscaped: true);
                        NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

                        T_Core.MyShip.FindNearesShip(AlsoSearchTowersAndForts: true, 400f, IgnoreOctopused: false, SearchEscaped: true);
                        NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                    }
                }
            }
            wasPassedQwest = passedQwest;
            UpdateStars = 0f;
            // Captured before this tick updates the checks. It is true when a check was pending
            // and no Colossus attack runs, so the completion branch below fires on the tick the
            // last check clears.
            bool flag3 = (CHECK_KILL || CHECK_VISIT) && !(ColossusAttack.AttackCount > 0);
            if (CHECK_KILL)
            {
                ANY_MICRO_EVENT = true;
                bool anyTargetAlive = false;
                // Null slots count as gone; with no target alive, or an empty array, the kill
                // check clears.
                for (int l = 0; l < ReqToKill.Length; l++)
                {
                    if (ReqToKill[l] != null && !ReqToKill[l].DEFEATED)
                    {
                        anyTargetAlive = true;
                    }
                }
                if (!anyTargetAlive)
                {
                    CHECK_KILL = false;
                }
            }
            if (CHECK_VISIT)
            {
                ANY_MICRO_EVENT = true;

                // Targets are rebuilt from zero each tick, so only the stars around the current
                // bearing light up.
                for (int i = 0; i < 16; i++)
                {
                    StarsTargetAlpha[i] = 0f;
                }

                // The visit completes only with no kill pending, no enemy in aggro range, no
                // Colossus attack, and the player within 2 units in x-z.
                if (!CHECK_KILL && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0
                    && T_Core.MyShip != null
                    &&
                    H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.position.x, transform.position.z)) < 2f)
                {
                    if (MyCircle != null)
                    {
                        UnityEngine.Object.Destroy(MyCircle);
                    }
                    // The stars are blanked at once, because the per-frame fade below stops once
                    // CHECK_VISIT is false.
                    for (int j = 0; j < 16; j++)
                    {
                        StarsAlpha[j] = (StarsTargetAlpha[j] = 0f);
                        GameObject star = WeatherController.Singleton.starsTransform.GetChild(j + 1).gameObject;
                        star.SetActive(StarsAlpha[j] > 0f);
                        Renderer component3 = star.GetComponent<Renderer>();
                        if (component3 != null)
                        {
                            component3.material.SetColor("_Tint", new Color(0f, 0f, 0f, StarsAlpha[j]));
                        }
                    }
                    CHECK_VISIT = false;
                    for (int k = 0; k < transform.childCount; k++)
                    {
                        var component2 = transform.GetChild(k).GetComponent<Gates>();
                        if (component2 != null)
                        {
                            component2.Opened = true;
                        }
                        ParticleSystem particleSystem2 = transform.GetChild(k).GetComponent<ParticleSystem>();
                        if (particleSystem2 != null)
                        {
                            ParticleSystem.EmissionModule emission = particleSystem2.emission;
                            emission.enabled = true;
                        }
                    }
                }

                // The bearing plus H_math.PI, divided by H_math.PI2, gives a fraction that picks
                // one of 16 stars; a fraction of 0.5 gives star 8, and 0.97 gives 15.52, which
                // rounds to 16 and wraps to 0.
                float directionFraction = H_math.GetAngle2D(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z, transform.position.x, transform.position.z) + H_math.PI;
                directionFraction /= H_math.PI2;
                if (directionFraction < 0f)
                {
                    directionFraction += 1f;
                }
                if (directionFraction < 0f)
                {
                    directionFraction += 1f;
                }
                int starIndex = Mathf.RoundToInt(directionFraction * 16f);
                if (starIndex >= 16)
                {
                    starIndex = 0;
                }

                // The pointed star gets 1.4 and its two neighbours get 0.22, wrapping between 0
                // and 15, unless a neighbour already holds 1 or more.
                StarsTargetAlpha[starIndex] = 1.4f;
                if (starIndex - 1 == -1 && StarsTargetAlpha[15] < 1f)
                {
                    StarsTargetAlpha[15] = 0.22f;
                }
                else if (StarsTargetAlpha[starIndex - 1] < 1f)
                {
                    StarsTargetAlpha[starIndex - 1] = 0.22f;
                }
                if (starIndex + 1 == 16 && StarsTargetAlpha[0] < 1f)
                {
                    StarsTargetAlpha[0] = 0.22f;
                }
                else if (StarsTargetAlpha[starIndex + 1] < 1f)
                {
                    StarsTargetAlpha[starIndex + 1] = 0.22f;
                }
            }

            // Ships spawned while no check is pending, or during a Colossus attack, also push the
            // event forward.
            if (!flag3 && shipsSpawned)
            {
                MyEvent.Answer_FORVARD = true;
            }
            // Both checks ended on this tick: advance the event and clear the shared flag. Outside
            // fights and Colossus attacks, also stop the player ship and refocus the event points
            // on this event.
            if ((flag3 && !CHECK_KILL) && !CHECK_VISIT)
            {
                MyEvent.Answer_FORVARD = true;
                ANY_MICRO_EVENT = false;
                if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)
                {
                    NewControlling.singletone.Set_spd_Icon(0);
                    if (T_Core.MyShip != null)
                    {
                        T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                        T_Core.MyShip.Ship_TargetSpeed = 0f;
                        Events.Singletone.NEW_DisablingEnablingEventsPoint(Focus: MyEvent, CanExecuteFight: false, AllowDecline: false);
                    }
                }
            }
        }
        if (CHECK_VISIT)
        {
            // Runs every frame, not only on ticks, so alphas change smoothly; star i uses child
            // i+1 of starsTransform and is active only while its alpha is above zero.
            for (int i = 0; i < 16; i++)
            {
                H_math.Fade(ref StarsAlpha[i], StarsTargetAlpha[i], 0.5f);
                WeatherController.Singleton.starsTransform.GetChild(i + 1).gameObject.SetActive(StarsAlpha[i] > 0f);
                WeatherController.Singleton.starsTransform.GetChild(i + 1).gameObject.GetComponent<Renderer>().material.SetColor("_Tint", new Color(0f, 0f, 0f, StarsAlpha[i]));
            }
        }
    }

    /// <summary>
    /// Lets other code arm the visit check when the player is within 12 units and no fight is
    /// pending; it requires the circle to still exist.
    /// </summary>
    public void EnableStartGates()
    {
        if (!CHECK_KILL && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0)
        {
            if (T_Core.MyShip == null)
            {
                return;
            }
            if (H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.position.x, transform.position.z)) < 12f)
            {
                if (MyCircle == null)
                {
                    return;
                }
                MyCircle.SetActive(value: true);
                CHECK_VISIT = true;
            }
        }
    }
}
