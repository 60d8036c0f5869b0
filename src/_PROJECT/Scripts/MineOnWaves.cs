/*
 * A floating mine. After 0.8 seconds, and then every 1.2 seconds, it looks for the first
 * "Ship"-tagged object within 0.45 units, damages it, and destroys itself. The object in MyMine is
 * skipped for the first 10 seconds and can be hit after that. Unless Immortal is set, the mine is
 * removed after 60 seconds.
 */
using UnityEngine;

public class MineOnWaves : MonoBehaviour
{
    private float ExploionCheck = 10f;

    private float HitMyselfAfter10seconds = 10f;

    private float Lifetime = 60f;

    public bool Immortal;

    public GameObject MyMine;

    public float ItPower = 1f;

    /// <summary>
    /// Calling Update directly starts the timers on the spawn frame.
    /// </summary>
    private void Awake()
    {
        ExploionCheck = 0.8f;
        HitMyselfAfter10seconds = 10f;
        Update();
    }

    private void Update()
    {
        if (HitMyselfAfter10seconds > 0f)
        {
            HitMyselfAfter10seconds -= Time.deltaTime;
            if (HitMyselfAfter10seconds < 0f)
            {
                MyMine = null;
            }
        }
        ExploionCheck -= Time.deltaTime;
        if (ExploionCheck < 0f)
        {
            ExploionCheck = 1.2f;
            GameObject[] array = GameObject.FindGameObjectsWithTag("Ship");
            foreach (GameObject shipObject in array)
            {
                if (shipObject != MyMine && H_math.FindDistance3D_opt(shipObject.transform.position, base.transform.position) < 0.45f)
                {
                    Ship ship = shipObject.GetComponent<Ship>();
                    T_Core.MySelf.PutEpicWaterSplash(base.transform.position);
                    // Damage values scale with ItPower and are rounded; an ItPower of 1.5 gives
                    // 225, 30 and 75.
                    ship.DamageShip(Mathf.RoundToInt(150f * ItPower), Mathf.RoundToInt(20f * ItPower), Mathf.RoundToInt(50f * ItPower));
                    if (ship.is_Me)
                    {
                        H_camera.ShakeOnce(10f);
                    }
                    else
                    {
                        H_camera.ShakeOnce(3f);
                    }
                    // The break ends the scan, so a mine hits only one ship.
                    Object.DestroyImmediate(base.gameObject);
                    break;
                }
            }
        }
        if (!Immortal)
        {
            Lifetime -= Time.deltaTime;
            if (Lifetime < 0f)
            {
                Object.DestroyImmediate(base.gameObject);
            }
        }
    }
}
