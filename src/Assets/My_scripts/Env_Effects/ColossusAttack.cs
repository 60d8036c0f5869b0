/*
 * Runs one preloaded colossus that attacks ships while the player's ship is outside a central
 * rectangle of the map. Each frame, Update sets how many attacks are allowed (AttackCount), starts
 * rain and counts down a shared random timer. When the timer runs out, StartAtack aims the
 * colossus at a random ship and reports the attack to H_Network. PutCollosus starts an attack at a
 * given position with the is_Me flag false. OnAttackFinish must run when an attack ends, so that
 * the timer is reset and the count drops by one.
 */
using UnityEngine;

public class ColossusAttack : SingletonMonoBehaviour<ColossusAttack>
{
    [SerializeField] private float Collosus_Seconds_min;
    [SerializeField] private float Collosus_Seconds_max;
    [SerializeField] private string prefabID;

    /// <summary>
    /// Number of attacks still allowed. Update sets it to 2 outside the bounds and to 0 in the
    /// excluded cases, and OnAttackFinish lowers it by one.
    /// </summary>
    public static int AttackCount = 0;
    /// <summary>
    /// Seconds until the next automatic attack. Update counts it down only while AttackCount is
    /// positive and the colossus is idle.
    /// </summary>
    public static float collosus_attack_timer;

    Colossus colosus;

    protected override void Awake()
    {
        base.Awake();

        Preload();

        H_Network.SynchromizeIT_collosus = this;
        collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max);
    }

    public void Preload()
    {
        // The prefab is instantiated once as a child and kept inactive so every attack reuses it.
        // After Unload, Update, PutCollosus and StartAtack treat the null reference as no
        // colossus.
        var obj = Instantiate(Resources.Load(prefabID) as GameObject, transform);
        colosus = obj.GetComponent<Colossus>();
        obj.SetActive(false);
    }

    public void Unload()
    {
        DestroyImmediate(colosus.gameObject);
        colosus = null;
    }

    public void PutCollosus(Vector3 coord)
    {
        if (colosus != null && !colosus.attacking)
        {
            colosus.Atack(false, coord);
        }
        else
        {
            // If the colossus is busy or missing, the next automatic attack waits 10 seconds
            // longer than the usual random delay.
            collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max) + 10;
        }
    }

    public void OnAttackFinish()
    {
        collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max);
        AttackCount--;
    }

    public void StartAtack()
    {
        if (colosus != null && !colosus.attacking)
        {
            // Random.Range with ints excludes the upper bound, so any index in the array can be
            // picked. If the picked ship is missing, a tower or defeated, nothing happens and the
            // timer stays negative, so the next Update tries another pick.
            int target = Random.Range(0, Ship.ShipsArray.Length);
            if (Ship.ShipsArray[target] != null && !Ship.ShipsArray[target].GetComponent<Ship>().IsTower &&
                !Ship.ShipsArray[target].GetComponent<Ship>().DEFEATED)
            {
                bool is_Me = Ship.ShipsArray[target].GetComponent<Ship>().is_Me;
                // The aim point leads the target: its XZ position, plus up to 0.9 of random jitter
                // per axis, plus four times its velocity. For example, a ship at (100, 50) moving
                // at (2, 0, 1) is aimed near (108, 54).
                Vector3 pos = new Vector3(Ship.ShipsArray[target].transform.position.x, 0,
                                              Ship.ShipsArray[target].transform.position.z) +
                              new Vector3(Random.Range(-0.9f, 0.9f), 0, Random.Range(-0.9f, 0.9f)) +
                              Ship.ShipsArray[target].GetComponent<Rigidbody>().velocity * 4.0f;
                colosus.Atack(is_Me, pos);
                // The network receives the position shifted by NewGlobalMap.OFFSET, together with
                // the current count.
                H_Network.CallCollosus(pos + NewGlobalMap.OFFSET, AttackCount);
            }
        }
        else
        {
            collosus_attack_timer = Random.Range(Collosus_Seconds_min, Collosus_Seconds_max) + 10;
        }
    }

    void Update()
    {
        if (colosus == null || T_Core.MyShip == null) return;

        if (!NewGlobalMap.MapShowed)
        {
            // Bounds are checked in global coordinates (position plus OFFSET). A ship at global x
            // 800 is past 760 and sets two attacks, unless this client is a tournament spectator;
            // on map 2, a global x above 870 cancels them.
            if (Mathf.Abs(T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) > 381.0f ||
                Mathf.Abs(T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) > 760.0f)
            {
                if (!H_Network.TournamentSpectator)
                {
                    AttackCount = 2;
                }

                if (SavesManager.Profile.map.currentMapNumber == 2 &&
                    T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x > 870.0f)
                {
                    AttackCount = 0;
                }
            }
            else if (MicroEvent.ANY_MICRO_EVENT)
            {
                AttackCount = 0;
            }

            // These resets run after the bounds check, so being in town or on map 3 overrides it.
            // Nothing here lowers the count when the ship just returns inside the bounds, so
            // remaining attacks can still fire there.
            if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)
            {
                AttackCount = 0;
            }

            if (AttackCount > 0 && colosus != null && !colosus.attacking)
            {
                if (!WeatherController.RAIN)
                {
                    // The RAIN flag stops this block from repeating every frame. The skybox index
                    // is drawn from 0 to 3, since the int upper bound is excluded.
                    WeatherController.RAIN = true;
                    H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
                    WeatherController.TargetSkyBox = Random.Range(0, 4);
                }

                collosus_attack_timer -= Time.deltaTime;

                if (collosus_attack_timer < 0.0f)
                {
                    StartAtack();
                }
            }
        }
        else if (AttackCount != 0)
        {
            // While the global map is shown, a running attack is hidden and the count is cleared
            // once; later frames skip this while the count stays 0.
            if (colosus.attacking) colosus.Hide();
            AttackCount = 0;
        }
    }
}
