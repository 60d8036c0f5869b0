/*
 * Draws a horizontal compass strip with the cardinal letters, markers for other ships, and icons
 * for up to four nearby quest points. Each is placed by its bearing relative to the camera's
 * rotation, turned into a strip offset by ang_to_coord. CheckNearestPoints chooses the quest
 * points and sets their icons when called, which OnEnable does. FixedUpdate repositions every
 * marker each physics step and switches ship markers on or off as the number of visible ships
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Compass : SingletonMonoBehaviour<Compass>
{
    [SerializeField] private GameObject[] TownsPoints;
    [SerializeField] private GameObject[] Enemy;
    [SerializeField] private GameObject[] Allay;
    [SerializeField] private GameObject N;
    [SerializeField] private GameObject S;
    [SerializeField] private GameObject W;
    [SerializeField] private GameObject E;

    /// <summary>
    /// Number of enemy and ally markers left active by the last FixedUpdate, so that only markers
    /// whose state changes get toggled.
    /// </summary>
    int currentEnemies;
    int currentAllies;

    private List<CompassPoint> NearestmapPoints = new List<CompassPoint>();
    /// <summary>
    /// OnEnable replaces these defaults with the pool array lengths; ships beyond a pool's size get
    /// no marker.
    /// </summary>
    private int maxEnemies = 10;
    private int maxAllies = 10;

    void OnEnable()
    {
        CheckNearestPoints();
        maxEnemies = Enemy.Length;
        maxAllies = Allay.Length;
    }

    float ang_to_coord(float ang)
    {
        // Subtracts a full turn up to three times, so inputs below 1260 end below 180, then flips
        // the sign and scales by 1.7. For example, 90 gives -153, and 270 becomes -90 and gives
        // 153; for inputs from -180 up, the result lies in (-306, 306].
        float a = ang;
        if (a >= 180.0f) a -= 360.0f;
        if (a >= 180.0f) a -= 360.0f;
        if (a >= 180.0f) a -= 360.0f;
        return (-a) * 1.7f;
    }

    /// <summary>
    /// Compares by distance, so List.Sort puts the nearest point first.
    /// </summary>
    private class CompassPoint : System.IComparable<CompassPoint>
    {
        public float distance;
        public GameObject point;

        public CompassPoint(float d, GameObject p)
        {
            distance = d;
            point = p;
        }

        public int CompareTo(CompassPoint other)
        {
            if (this.distance < other.distance)
                return -1;

            if (this.distance > other.distance)
                return 1;

            return 0;
        }
    };

    /// <summary>
    /// Rebuilds the list of up to four nearest active quest visuals, taken from events whose ENABLE
    /// is 1.
    /// </summary>
    public void CheckNearestPoints()
    {
        NearestmapPoints.Clear();

        int eventsCount = Events.Singletone.NewEventsList.Count;
        NewEvent evt = null;
        for (int i = 0; i < eventsCount; i++)
        {
            evt = Events.Singletone.NewEventsList[i];

            if (evt.ENABLE.Get() != 1) continue;

            for (int j = 0; j < evt.SCR.Count; j++)
            {
                if (evt.SCR[j].visualComponent == null || evt.SCR[j].visualComponent.activeSelf == false) continue;

                Vector3 mp = evt.SCR[j].visualComponent.transform.position;
                // Squared XZ distance from the map's ship marker. Squares sort in the same order
                // as distances and avoid a square root.
                float distance = (new Vector2(NewGlobalMap.singletone.ShipPoint.transform.position.x,
                                         NewGlobalMap.singletone.ShipPoint.transform.position.z) -
                                  new Vector2(mp.x, mp.z)).sqrMagnitude;

                // The first four points are taken as found. After that the list is sorted and a
                // closer point replaces the farthest one; since the list is not sorted again after
                // the last replacement, icon slots follow list order rather than distance.
                if (NearestmapPoints.Count < 4)
                {
                    NearestmapPoints.Add(new CompassPoint(distance, evt.SCR[j].visualComponent));
                }
                else
                {
                    NearestmapPoints.Sort();

                    if (distance < NearestmapPoints[NearestmapPoints.Count - 1].distance)
                    {
                        NearestmapPoints.RemoveAt(NearestmapPoints.Count - 1);
                        NearestmapPoints.Add(new CompassPoint(distance, evt.SCR[j].visualComponent));
                    }
                }
            }
        }

        // hide all
        for (int i = 0; i < TownsPoints.Length; i++)
        {
            // All town markers are hidden first. The next loop needs at least as many TownsPoints
            // as kept points (up to four).
            TownsPoints[i].SetActive(false);
        }

        // show some
        {
            int count = NearestmapPoints.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject point = NearestmapPoints[i].point;

                // The compass icon copies the sprite of the point's SpriteRenderer into its UI
                // Image.
                TownsPoints[i].SetActive(true);
                TownsPoints[i].GetComponent<Image>().sprite = point.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }

    void FixedUpdate()
    {
        if (H_camera.CurCamera == null)
        {
            Log.OutError(" Compass::FixedUpdate(): H_camera.CurCamera is null...");
            return;
        }

        int i = 0;

        // Cardinal markers follow the camera's target rotation: S is offset by 180 degrees, W by
        // +90 and E by -90.
        N.transform.localPosition =
            new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z), 0.9f, 0);
        S.transform.localPosition =
            new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 180), 0.9f, 0);
        W.transform.localPosition =
            new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z + 90), 0.9f, 0);
        E.transform.localPosition =
            new Vector3(ang_to_coord(H_camera.CurCamera.Targ_Rot_Z - 90), 0.9f, 0);

        float camPositionX = H_camera.CurCamera.transform.position.x;
        float camPositionZ = H_camera.CurCamera.transform.position.z;
        int enemyPointCounter = 0;
        int alliedPointCounter = 0;

        if (Ship.ShipsArray == null)
        {
            Log.OutError("[Compass::FixedUpdate()] Ship.ShipsArray is null...");
            return;
        }

        if (Enemy == null)
        {
            Log.OutError("[Compass::FixedUpdate()] Enemy is null...");
            return;
        }

        if (Allay == null)
        {
            Log.OutError("[Compass::FixedUpdate()] Allay is null...");
            return;
        }

        int shipCount = Ship.ShipsArray.Length;
        if (Ship.ShipsArray != null)
        {
            for (i = 0; i < shipCount; i++)
            {
                var currentShip = Ship.ShipsArray[i];
                if (currentShip != null)
                {
                    var currentShipGameObj = currentShip.gameObject;
                    if (currentShipGameObj != null && T_Core.MyShip != null && currentShipGameObj.activeSelf &&
                        currentShipGameObj != T_Core.MyShip.gameObject &&
                        !currentShip.DEFEATED)
                    {
                        // Bearing from the camera to the ship in degrees, made relative to the
                        // camera rotation plus 180. It is then brought into [0, 360), because
                        // float % keeps the sign of a negative value.
                        float angle2d = -H_math.GetAngle2D(camPositionX, camPositionZ,
                                            currentShip.transform.position.x,
                                            currentShip.transform.position.z) *
                                        H_math.Rad2Dgr + H_camera.CurCamera.Targ_Rot_Z + 180.0f;
                        angle2d %= 360.0f;

                        if (angle2d < 0)
                        {
                            angle2d += 360.0f;
                        }

                        // A ship whose FracIndex differs from the player's by more than 50 counts
                        // as an enemy (10 versus 80, for example). All others count as allies,
                        // including a difference of exactly 50.
                        if (Mathf.Abs(currentShip.FracIndex - T_Core.MyShip.FracIndex) > 50)
                        {
                            // Markers are filled in ship order; once a pool is full, further ships
                            // get no marker.
                            if (enemyPointCounter < maxEnemies && Enemy[enemyPointCounter] != null)
                            {
                                Enemy[enemyPointCounter].transform.localPosition =
                                    new Vector3(ang_to_coord(angle2d), 0.9f, 0);
                                enemyPointCounter++;
                            }
                        }
                        else
                        {
                            if (alliedPointCounter < maxAllies && Allay[alliedPointCounter] != null)
                            {
                                Allay[alliedPointCounter].transform.localPosition =
                                    new Vector3(ang_to_coord(angle2d), 0.9f, 0);
                                alliedPointCounter++;
                            }
                        }
                    }
                }
            }
        }

        // Only markers whose state changed are toggled. Growing from 3 to 5 enemies activates
        // Enemy[3] and Enemy[4]; shrinking from 5 to 3 deactivates Enemy[4], then Enemy[3].
        if (enemyPointCounter > currentEnemies)
        {
            i = currentEnemies;
            for (; i < enemyPointCounter; i++)
            {
                if (i >= maxEnemies) break;
                if (Enemy[i] != null)
                {
                    Enemy[i].SetActive(true);
                }
                else
                {
                    Log.OutError("[Compass::FixedUpdate()] Enemy[" + i + "] is null...");
                }
            }
        }

        if (enemyPointCounter < currentEnemies)
        {
            i = currentEnemies - 1;
            for (; i >= enemyPointCounter; i--)
            {
                if (i >= maxEnemies) break;
                if (Enemy[i] != null)
                {
                    Enemy[i].SetActive(false);
                }
                else
                {
                    Log.OutError("[Compass::FixedUpdate()] Enemy[" + i + "] is null...");
                }
            }
        }

        // The new count is stored even if some markers were null, and the next step compares
        // against it.
        currentEnemies = enemyPointCounter;

        if (alliedPointCounter > currentAllies)
        {
            i = currentAllies;
            for (; i < alliedPointCounter; i++)
            {
                if (i >= maxAllies) break;
                if (Allay[i] != null)
                {
                    Allay[i].SetActive(true);
                }
                else
                {
                    Log.OutError("[Compass::FixedUpdate()] Allay[" + i + "] is null...");
                }
            }
        }

        if (alliedPointCounter < currentAllies)
        {
            i = currentAllies - 1;
            for (; i >= alliedPointCounter; i--)
            {
                if (i >= maxAllies) break;
                if (Allay[i] != null)
                {
                    Allay[i].SetActive(false);
                }
                else
                {
                    Log.OutError("[Compass::FixedUpdate()] Allay[" + i + "] is null...");
                }
            }
        }

        currentAllies = alliedPointCounter;

        if (NearestmapPoints == null)
        {
            Log.OutError("[Compass::FixedUpdate()] NearestmapPoints is null...");
            return;
        }

        {
            int count = NearestmapPoints.Count;
            for (i = 0; i < count; i++)
            {
                if (NearestmapPoints[i] == null)
                {
                    Log.OutError("[Compass::FixedUpdate()] NearestmapPoints[" + i + "] is null...");
                    continue;
                }

                GameObject point = NearestmapPoints[i].point;
                if (point != null)
                {
                    // The point position is scaled by NewGlobalMap.SCALE_COORD and the camera
                    // position is shifted by OFFSET before the bearing is taken. These icons sit
                    // at height 0.3 instead of the 0.9 used for ships and letters.
                    Vector3 mp = point.transform.position * NewGlobalMap.SCALE_COORD;
                    float angle2d = -H_math.GetAngle2D(camPositionX + NewGlobalMap.OFFSET.x,
                                        camPositionZ + NewGlobalMap.OFFSET.z, mp.x, mp.z) *
                                    H_math.Rad2Dgr + H_camera.CurCamera.Targ_Rot_Z + 180.0f;

                    angle2d %= 360.0f;
                    if (angle2d < 0)
                    {
                        angle2d += 360.0f;
                    }

                    if (TownsPoints == null)
                    {
                        Log.OutError("[Compass::FixedUpdate()] TownsPoints is null...");
                        return;
                    }

                    if (TownsPoints[i] == null)
                    {
                        Log.OutError("[Compass::FixedUpdate()] TownsPoints[" + i + "] is null...");
                        continue;
                    }

                    // Icon i follows NearestmapPoints[i]. Its visibility and sprite come from
                    // CheckNearestPoints and are not changed here.
                    if (i < TownsPoints.Length)
                    {
                        TownsPoints[i].transform.localPosition = new Vector3(ang_to_coord(angle2d), 0.3f, 0);
                    }
                }
            }
        }
    }
}
