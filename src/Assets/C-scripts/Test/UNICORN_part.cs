/*
 * Drives the parts of a segmented creature that moves by looping a rotation angle. Each part spins
 * at 140 degrees per second. The head part swaps meshes by phase and, on each entry to phase 2,
 * passes rotations and positions down the chain of four sibling parts. It then advances toward the
 * nearest enemy, or sinks and is destroyed once its Ship is defeated. Other parts only swap
 * meshes.
 */
using UnityEngine;

public class UNICORN_part : MonoBehaviour {

    /// <summary>
    /// 0 only on the single frame where Rot wraps, 1 while Rot is under 180, and 2 from 180 to 360;
    /// Update acts only when it changes.
    /// </summary>
    public int Phase;

    public float RotX;
    public float RotOnEnemRAD;
    public float RotOnEnemGRAD;
    public bool its_Head;
    public bool its_Hwist;

    /// <summary>
    /// Starts at 180, so the first frame computes phase 2, which differs from the 0 set in Awake
    /// and triggers a head step at once.
    /// </summary>
    public float Rot = 180;
    public AudioSource Death;

    public Ship MyShip;

    public Mesh HEAD;
    public Mesh HEADHALF;
    public Mesh BACK;
    public Mesh CASE;
    public Mesh HALFBACK;

    public Transform HeadTech;

    UNICORN_part part_0;
    UNICORN_part part_1;
    UNICORN_part part_2;
    UNICORN_part part_3;


    void Awake()
    {
        Phase = 0;
        RotX = Random.Range(-20f, 20f);

        Vector3 pos = transform.parent.position;
        pos.y = -0.38f; // спавнится не над уровнем моря из-за этого
        
        transform.parent.position = pos;
    }

    void Start()
    {
        if (its_Head)
        {
            // The first four children of the parent form the chain in order 0 to 3, and the head
            // copies each one's state from the next.
            part_0 = transform.parent.GetChild(0).GetComponent<UNICORN_part>();
            part_1 = transform.parent.GetChild(1).GetComponent<UNICORN_part>();
            part_2 = transform.parent.GetChild(2).GetComponent<UNICORN_part>();
            part_3 = transform.parent.GetChild(3).GetComponent<UNICORN_part>();
        }
        if (its_Head)MyShip.FracIndex = 500;
    }

    void Update()
    {
        // At 140 degrees per second a full turn takes about 2.57 s, roughly 1.29 s in each of
        // phases 1 and 2.
        Rot += 140f * Time.deltaTime;

        int ph = 0;
        if (Rot < 180f)
        {
            ph = 1;
        }
        else if (Rot < 360f)
        {
            ph = 2;
        }
        else if (Rot >= 360f)
        {
            // Subtracting here leaves ph at 0 for this frame, which is the only way phase 0
            // occurs.
            Rot -= 360f;
        }

        transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);

        if (its_Head)
        {
            if (Phase != ph)
            {
                Phase = ph;
                if (Phase == 0)
                {
                    GetComponent<MeshFilter>().mesh = HEAD;
                }
                else if (Phase == 1)
                {
                    GetComponent<MeshFilter>().mesh = HEADHALF;
                }
                else if (Phase == 2)
                {
                    // Looked up once per cycle on entry to phase 2. Without a nearest enemy, the
                    // head neither moves nor steps the chain and only resets its mesh.
                    MyShip.FindNearesShip(false, 1500, false, false);
                    if (MyShip.NearestEnemyShip)
                    {
                   
                        // Each segment takes the heading, tilt and, further down, the position of
                        // the one after it, so part_0 ends where part_1 was and the body trails
                        // along the path.
                        part_0.RotOnEnemGRAD = part_1.RotOnEnemGRAD;
                        part_0.RotOnEnemRAD = part_1.RotOnEnemRAD;
                        part_0.RotX = part_1.RotX;

                        part_0.transform.localRotation = Quaternion.Euler(part_0.RotX, part_0.RotOnEnemGRAD, -part_0.Rot);

                        part_1.RotOnEnemGRAD = part_2.RotOnEnemGRAD;
                        part_1.RotOnEnemRAD = part_2.RotOnEnemRAD;
                        part_1.RotX = part_2.RotX;

                        part_1.transform.localRotation = Quaternion.Euler(part_1.RotX, part_1.RotOnEnemGRAD, -part_1.Rot);

                        part_2.RotOnEnemGRAD = part_3.RotOnEnemGRAD;
                        part_2.RotOnEnemRAD = part_3.RotOnEnemRAD;
                        part_2.RotX = part_3.RotX;

                        part_2.transform.localRotation = Quaternion.Euler(part_2.RotX, part_2.RotOnEnemGRAD, -part_2.Rot);


                        part_0.transform.position = part_1.transform.position;
                        part_1.transform.position = part_2.transform.position;
                        part_2.transform.position = part_3.transform.position;


                        RotX = Random.Range(-20f, 20f);

                        // Offset from the direct bearing: PI05 plus up to 0.4 rad of jitter,
                        // replaced by a fixed 1 while Explore.AbordageMode is set.
                        float addAngle = H_math.PI05 + Random.Range(-0.4f, 0.4f);

                        if (Explore.AbordageMode) addAngle = 1f;

                        // A defeated ship's head keeps stepping but also drops 0.36 per step and
                        // plays Death while still near the surface. Once below -2.1 it drops a
                        // further 5.36 per step.
                        if (MyShip.DEFEATED)
                        {
                            if (transform.position.y > -0.4f)
                            {
                                Death.Play();
                            }

                            transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);

                            if ( transform.position.y < -2.1f)
                            {
                                transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                                HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                            }


                            // Below -20.1 the four chain parts and HeadTech are destroyed, and the
                            // rest of this step still runs.
                            if (transform.position.y < -20.1f)
                            {
                                Destroy(part_0.gameObject);
                                Destroy(part_1.gameObject);
                                Destroy(part_2.gameObject);
                                Destroy(part_3.gameObject);

                                Destroy(HeadTech.gameObject);
                            }

                            float angleBetween = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z, MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + addAngle;

                            // Three turn amounts toward the bearing, computed with 20, 15 and 10
                            // degrees as the third argument, are applied together here. The living
                            // case below applies them in two halves.
                            float rotOE1 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, angleBetween, 20f * H_math.Dgr2Rad);
                            float rotOE2 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, angleBetween, 15f * H_math.Dgr2Rad);
                            float rotOE3 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, angleBetween, 10f * H_math.Dgr2Rad);

                            RotOnEnemRAD = RotOnEnemRAD + rotOE1 + rotOE2 + rotOE3;
                            RotOnEnemGRAD = RotOnEnemRAD * H_math.Rad2Dgr;
                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);

                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }
                        else
                        {
                            float angleToEnemy = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z, MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + addAngle;

                            float rotOE1 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, angleToEnemy, 20f * H_math.Dgr2Rad);
                            float rotOE2 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, angleToEnemy, 15f * H_math.Dgr2Rad);
                            float rotOE3 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, angleToEnemy, 10f * H_math.Dgr2Rad);

                            // Half the turn is applied before the 2.5-unit move and the other half
                            // after, so the move follows an intermediate heading while the final
                            // rotation gets the full sum.
                            RotOnEnemRAD = RotOnEnemRAD + (rotOE1 + rotOE2 + rotOE3) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * H_math.Rad2Dgr;

                            // Subtracting (cos·-2.5, 0, sin·2.5) moves the head +2.5·cos along x
                            // and -2.5·sin along z for the current heading in degrees.
                            transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * - 2.5f, 0.0f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.0f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);

                            RotOnEnemRAD = RotOnEnemRAD + (rotOE1 + rotOE2 + rotOE3) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * H_math.Rad2Dgr;

                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);
                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }

                        if(MyShip.DEFEATED == false)
                            T_Core.MySelf.PutEpicWaterSplash(MyShip.MyShootTargets.GetChild(5).position, 0.3f);
                    }

                    // Phase 2 ends its step by restoring the full HEAD mesh, so HEADHALF shows
                    // only during phase 1.
                    GetComponent<MeshFilter>().mesh = HEAD;
                }
            }
        }
        else if (its_Hwist)
        {
            // The twist part shows HALFBACK in phases 0 and 2 and BACK in phase 1.
            if (Phase != ph)
            {
                Phase = ph;

                if (Phase == 0)
                {
                    GetComponent<MeshFilter>().mesh = HALFBACK;
                }
                else if (Phase == 1)
                {
                    GetComponent<MeshFilter>().mesh = BACK;
                }
                else if (Phase == 2)
                {
                    GetComponent<MeshFilter>().mesh = HALFBACK;
                }
            }
        }
    }
}
