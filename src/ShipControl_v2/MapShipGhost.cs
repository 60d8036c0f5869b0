/*
 * Moves a ghost ship around the global map: it waits a random number of frames, then asks
 * NewGlobalMap for a grid path to a random point and sails along the path's points, turning toward
 * each one. Update computes the movement into newPosition and sets positionChanged. FixedUpdate
 * then applies that position to the transform and to the PointOnMap. After the last path point the
 * ship goes back to waiting.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapShipGhost : MonoBehaviour
{
    List<Vector3> shipPath = new List<Vector3>();

    public Vector3 newPosition;
    private int swimTo;

    /// <summary>
    /// Speed in world units per second, because it is scaled by Time.deltaTime.
    /// </summary>
    float       moveSpeed = 0.02f;

    string      name = "";
    /// <summary>
    /// The setter also writes to all three TextMesh fields, so they must be assigned before Name is
    /// set.
    /// </summary>
    public string Name { get { return name; } set { name = value; playerName.text=value; playerNameShadow.text=value; playerNameGlowShadow.text=value;} }

    /// <summary>
    /// Counted in frames, since Update decrements it once per frame.
    /// </summary>
    private int waitTimer = 1000;

    enum shipState {Waiting = 0, Moving = 1};
    private shipState state;

    public int UniquieID;

    private int mapNumber;
    public int MapNumber { get { return mapNumber; } set { mapNumber = value; } }

    void Start()
    {
        // Integer Random.Range excludes the upper bound, so the wait is 500 to 3999 frames.
        waitTimer = Random.Range(500, 4000);

        var textRenderer = playerName.gameObject.GetComponent<MeshRenderer>();
        if (textRenderer != null)
        {
            textRenderer.sortingLayerName = "Default";
            textRenderer.sortingOrder = 60;
        }
        // Seeding newPosition here makes the first movement start from where the ship was placed.
        newPosition = transform.position;
    }

    public void ToWaitingState()
    {
        state = shipState.Waiting;
        waitTimer = waitTimer = Random.Range(500, 4000);
        shipPath.Clear();
    }

    void Update()
    {
        switch (state)
        {
            case shipState.Waiting:
                {
                    waitTimer--;
                    if (waitTimer <= 0)
                    {
                        state = shipState.Moving;

                        shipPath.Clear();
  
                        int fromX = NewGlobalMap.WrldToGridX(transform.position.x);
                        int fromY = NewGlobalMap.WrldToGridY(transform.position.z);

                        // The target is a random world point with x in [-2, 2] and z in [-1.1,
                        // 1.1], converted to grid cells.
                        int toX = NewGlobalMap.WrldToGridX(Random.Range(-2f, 2.0f));
                        int toY = NewGlobalMap.WrldToGridY(Random.Range(-1.1f, 1.1f));
                        shipPath = NewGlobalMap.singletone.FindPath(fromX, fromY, toX, toY);

                        // Paths with two points or fewer keep their last point.
                        if (shipPath.Count > 2)
                        {
                            shipPath.RemoveAt(shipPath.Count-1); // В конце точка попадет на сушу
                        }

                        swimTo = 0;
                    }
                }
                break;

            case shipState.Moving:
                {
                    // While the map is hidden the ship does not move, and its path and target
                    // index are kept.
                    if (NewGlobalMap.MapShowed)
                    {
                        // Steering uses only x and z. transform.position may lag behind
                        // newPosition until FixedUpdate runs.
                        Vector3 dir = new Vector3(shipPath[swimTo].x - transform.position.x, 0, shipPath[swimTo].z - transform.position.z);
                        dir.Normalize();
                        newPosition += dir * moveSpeed * Time.deltaTime;
                        positionChanged = true;

                        // Поворот
                        float curAngle = transform.localEulerAngles.z;
                        // GetAngle2D's result is converted from radians to degrees, then negated
                        // and offset by 180 to get the z rotation.
                        float newAngle = -(H_math.GetAngle2D(0, 0, dir.x, dir.z) * Mathf.Rad2Deg) + 180.0f;
                        // curAngle is passed by ref and updated by AngularFlow_GRAD before it is
                        // applied as the rotation.
                        H_math.AngularFlow_GRAD(ref curAngle, newAngle, 2, 3, false);
                        transform.localRotation = Quaternion.Euler(0.0f, 0.0f, curAngle);

                        // Достижение точки
                        if (new Vector3(shipPath[swimTo].x - transform.position.x, 0.0f, shipPath[swimTo].z - transform.position.z).sqrMagnitude <= 0.003)
                        {
                            // A point counts as reached within a squared distance of 0.003, which
                            // is about 0.055 units.
                            swimTo++;
                            // When the last point is passed, ToWaitingState clears the path and
                            // draws a new wait time.
                            if (swimTo >= shipPath.Count)
                            {
                                ToWaitingState();
                            }
                        }
                    }
                }
                break;
        }
    }

    void FixedUpdate()
    {
        // Several Update frames can add to newPosition before a single FixedUpdate applies the
        // result.
        if (positionChanged)
        {
            transform.position = newPosition;
            // The map point stores the ship's x and z as a 2D position.
            point.mypos = new Vector2(transform.position.x, transform.position.z);
            positionChanged = false;
        }
    }

    void DrawDebugLines()
    {
        // Only the segments from the current target onward are drawn.
        for (int i = swimTo; i < shipPath.Count - 1; i++)
        {
            Debug.DrawLine(shipPath[i], shipPath[i + 1]);
        }
    }

    [SerializeField]
    TextMesh playerName;

    [SerializeField]
    TextMesh playerNameShadow;

    [SerializeField]
    TextMesh playerNameGlowShadow;

    [SerializeField]
    PointOnMap point;

    /// <summary>
    /// Set in Update and cleared in FixedUpdate.
    /// </summary>
    bool positionChanged;
}
