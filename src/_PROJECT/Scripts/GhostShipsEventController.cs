/*
 * Spawns hidden map ships built from fetched user data for one event, and tracks which of them
 * have been beaten. Start reloads the per-event ".ghost" file when the event has already advanced
 * and the profile's refresh time is still ahead; otherwise it asks HCSClient for random users.
 * OnServerTaskComplete then builds and saves a fresh list and sets the refresh time 24 hours
 * ahead. CreateShipsFromEvent turns each still-alive JSON entry into a map object and a
 * PlayerShipConfig, kept index-aligned in ships and shipConfigs. deleteShip marks an entry dead in
 * the saved file, and a server failure makes DisableQuest remove the controller and switch the
 * event off.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GhostShipsEventController : MonoBehaviour
{
    /// <summary>
    /// Spawned map objects; index i matches shipConfigs[i], and deleteShip removes from both lists
    /// at the same index.
    /// </summary>
    private List<GameObject> ships = new List<GameObject>();

    private List<PlayerShipConfig> shipConfigs = new List<PlayerShipConfig>();

    /// <summary>
    /// Raw server result; only its values, the ship JSON strings, are used, in the dictionary's
    /// enumeration order.
    /// </summary>
    private Dictionary<string, string> shipsList = new Dictionary<string, string>();

    /// <summary>
    /// JSON strings plus a parallel state list, either loaded or freshly built; an entry's position
    /// becomes its ghost's UniquieID and is what gets saved.
    /// </summary>
    private GhostShipsActiveList shipsJsonCollection;

    public int currentFightIndex = -1;

    /// <summary>
    /// Compared against a squared distance in TestPosition, so the hit radius is about 0.134 world
    /// units (0.134² ≈ 0.018).
    /// </summary>
    private const float checkDistance = 0.018f;

    private NewEvent eve;

    /// <summary>
    /// Index of the event's current script command, read once in Start.
    /// </summary>
    private int exe;

    private CMD cmd;

    /// <summary>
    /// Taken from the GhostPlayerFight command in the script; it is the number of users requested
    /// from the server.
    /// </summary>
    private int numOfShips;

    /// <summary>
    /// Set only by RandomizePosition; nothing here clears it.
    /// </summary>
    private bool randomized;

    [SerializeField]
    private GameObject shipGhostPrefab;

    public List<GameObject> Ships => ships;

    public NewEvent Eve
    {
        get
        {
            return eve;
        }
        set
        {
            eve = value;
        }
    }

    public bool Randomized => randomized;

    public List<PlayerShipConfig> ShipConfigs => shipConfigs;

    private void Start()
    {
        // Eve must be assigned before Start runs, since every step below reads it.
        exe = eve.EXE.Get();
        cmd = eve.SCR[exe];
        // The loop does not break, so if several commands are GhostPlayerFight, the last one sets
        // numOfShips.
        foreach (CMD item in eve.SCR)
        {
            if (item.type == CommandTypes.GhostPlayerFight)
            {
                numOfShips = item.param_int[1];
            }
        }
        // The saved file is used only when the event is past command 0 and the 24-hour time set by
        // FillJsonCollection has not passed; a missing file still falls back to the server.
        if (exe != 0 && SavesManager.Profile.nextGhostShipsUpdateTime > UTCTime.CurrentUTCTime())
        {
            if (File.Exists(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost")))
            {
                shipsJsonCollection = GhostShipsActiveList.Load(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost"));
                CreateShipsFromEvent();
            }
            else
            {
                ConnectToServer();
            }
        }
        else
        {
            ConnectToServer();
        }
    }

    /// <summary>
    /// Subscribing to the static HCSClient events before sending the request means even a
    /// completion raised during the call reaches the handlers.
    /// </summary>
    private void ConnectToServer()
    {
        HCSClient.OnActionTaskComplete += OnServerTaskComplete;
        HCSClient.OnActionUserDataFail += OnDataFail;
        // A missing client and an uninitialized server emulator both end the quest, the same way a
        // data failure does.
        if (SingletonMonoBehaviour<HCSClient>.Instance != null)
        {
            if (SingletonMonoBehaviour<HCSClient>.Instance.IsServerEmuInitialized)
            {
                SingletonMonoBehaviour<HCSClient>.Instance.GetRandomUserIds(numOfShips);
            }
            else
            {
                Log.Out(Log.Lvl.GamePlayEvent, " GhostShips Server not Present");
                DisableQuest();
            }
        }
        else
        {
            Log.Out(Log.Lvl.GamePlayEvent, " GhostShips Server not Present");
            DisableQuest();
        }
    }

    private void OnDataFail(string obj)
    {
        Log.Out(Log.Lvl.GamePlayEvent, "GhostShipsEventController OnDataFail()");
        DisableQuest();
    }

    /// <summary>
    /// Deletes the saved list, switches the event off, sets it back to command 0, empties the JSON
    /// and state lists and destroys the spawned ghosts.
    /// </summary>
    public void ResetProgress()
    {
        if (File.Exists(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost")))
        {
            File.Delete(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost"));
        }
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            if (newEvent.ID == eve.ID)
            {
                newEvent.ENABLE = 0;
                newEvent.EXE = 0;
            }
        }
        if (shipsJsonCollection != null)
        {
            if (shipsJsonCollection.shipsJsonList != null)
            {
                shipsJsonCollection.shipsJsonList.Clear();
            }
            if (shipsJsonCollection.shipsStateList != null)
            {
                shipsJsonCollection.shipsStateList.Clear();
            }
        }
        foreach (GameObject item in ships)
        {
            if (item != null)
            {
                Object.Destroy(item.gameObject);
            }
        }
        ships.Clear();
    }

    /// <summary>
    /// The break is required because removing from the list while enumerating it would throw on the
    /// next step. Destroy is deferred to the end of the frame, so the lines after it still run with
    /// eve intact.
    /// </summary>
    private void DisableQuest()
    {
        foreach (GhostShipsEventController ghostController in Events.Singletone.ghostControllers)
        {
            if (ghostController.Eve.ID == eve.ID)
            {
                int index = Events.Singletone.ghostControllers.IndexOf(ghostController);
                Events.Singletone.ghostControllers.RemoveAt(index);
                break;
            }
        }
        Object.Destroy(base.gameObject);
        Events.Singletone.ghostDataFail = true;
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            if (newEvent.ID == eve.ID)
            {
                newEvent.ENABLE = 0;
                newEvent.EXE = 0;
            }
        }
    }

    /// <summary>
    /// Order matters: the collection must be filled and saved before CreateShipsFromEvent
    /// enumerates it.
    /// </summary>
    private void OnServerTaskComplete()
    {
        shipsList = SingletonMonoBehaviour<HCSClient>.Instance.GetUsrDataDict();
        FillJsonCollection();
        CreateShipsFromEvent();
        Log.OutDebug("GhostShipsEventController OnServerTaskComplete()");
    }

    private void FillJsonCollection()
    {
        shipsJsonCollection = new GhostShipsActiveList();
        foreach (KeyValuePair<string, string> pair in shipsList)
        {
            shipsJsonCollection.shipsJsonList.Add(pair.Value);
            shipsJsonCollection.shipsStateList.Add(GhostShipState.Alive);
        }
        shipsJsonCollection.SaveToJsonFile(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost"));
        // Opens the 24-hour window in which Start reuses the saved file instead of asking the
        // server.
        SavesManager.Profile.nextGhostShipsUpdateTime = UTCTime.CurrentUTCTime().AddHours(24.0);
    }

    /// <summary>
    /// Rebuilds both lists from shipsJsonCollection, which must already be loaded or filled.
    /// </summary>
    public void CreateShipsFromEvent()
    {
        Log.Out(Log.Lvl.GamePlayEvent, "Ghost Ships - create " + numOfShips + " ships");
        ships.Clear();
        shipConfigs.Clear();
        foreach (string shipJson in shipsJsonCollection.shipsJsonList)
        {
            // Skips entries whose state is not the enum's zero value; deleteShip sets beaten
            // entries to Dead, so they do not reappear after a reload.
            if (shipsJsonCollection.shipsStateList[shipsJsonCollection.shipsJsonList.IndexOf(shipJson)] != 0)
            {
                continue;
            }
            GameObject ghostObject = Object.Instantiate(shipGhostPrefab);
            ghostObject.transform.SetParent(NewGlobalMap.singletone.transform);
            // The path runs from the player's virtual ship point to a random spot within x ±2 and
            // z ±1.1 world units, converted to grid cells.
            int gridStartX = NewGlobalMap.WrldToGridX(NewGlobalMap.singletone.ShipPointVirtual.x);
            int gridStartY = NewGlobalMap.WrldToGridY(NewGlobalMap.singletone.ShipPointVirtual.z);
            int gridTargetX = NewGlobalMap.WrldToGridX(Random.Range(-2f, 2f));
            int gridTargetY = NewGlobalMap.WrldToGridY(Random.Range(-1.1f, 1.1f));
            List<Vector3> path = NewGlobalMap.singletone.FindPath(gridStartX, gridStartY, gridTargetX, gridTargetY);
            // With more than two points, the last one is dropped so the ghost sits one step short
            // of the random target; for example, a path of 5 points spawns the ghost at index 3.
            if (path.Count > 2)
            {
                path.RemoveAt(path.Count - 1);
            }
            float x = path[path.Count - 1].x;
            float z = path[path.Count - 1].z;
            ghostObject.transform.position = new Vector3(x, 0f, z);
            ghostObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var ghost = ghostObject.GetComponent<MapShipGhost>();
            PointOnMap pointOnMap = ghostObject.GetComponent<PointOnMap>();
            pointOnMap.MyEvent = eve;
            pointOnMap.mypos = new Vector2(x, z);
            PlayerShipConfig playerShipConfig = PlayerShipConfig.CreateFromJson(shipJson);
            // fracIndex values below 100 are shifted up by 100, so 3 becomes 103; values of 100 or
            // more stay as they are.
            if (playerShipConfig.fracIndex < 100)
            {
                playerShipConfig.fracIndex += 100;
            }
            // Ends as the position of the first GhostPlayerFight command in this event's script,
            // or as the script length if there is none.
            int fightCmdIndex = 0;
            foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
            {
                if (newEvent.ID == eve.ID)
                {
                    foreach (CMD s in newEvent.SCR)
                    {
                        if (s.type == CommandTypes.GhostPlayerFight)
                        {
                            break;
                        }
                        fightCmdIndex++;
                    }
                    break;
                }
            }
            pointOnMap.MyCMDindex = fightCmdIndex;
            ghost.Name = playerShipConfig.playerName;
            // Index into the JSON and state lists; deleteShip uses it to mark the right saved
            // entry even after ships has shrunk.
            ghost.UniquieID = shipsJsonCollection.shipsJsonList.IndexOf(shipJson);
            ships.Add(ghostObject);
            shipConfigs.Add(playerShipConfig);
        }
        // New ghosts start hidden and the controller's own object is deactivated; ShowShips makes
        // the ghosts visible later.
        ShowShips(isShow: false);
        base.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// Moves every ghost to the end of a path from the world origin to a random point (x ±2.1, z
    /// ±1.1). It updates PointOnMap.mypos, newPosition and the transform together and gives the
    /// ghost a random heading.
    /// </summary>
    public void RandomizePosition()
    {
        float num = 0f;
        float num2 = 0f;
        foreach (GameObject ship in ships)
        {
            num = Random.Range(-2.1f, 2.1f);
            num2 = Random.Range(-1.1f, 1.1f);
            int gridStartX = NewGlobalMap.WrldToGridX(0f);
            int gridStartY = NewGlobalMap.WrldToGridY(0f);
            int gridTargetX = NewGlobalMap.WrldToGridX(num);
            int gridTargetY = NewGlobalMap.WrldToGridY(num2);
            List<Vector3> path = NewGlobalMap.singletone.FindPath(gridStartX, gridStartY, gridTargetX, gridTargetY);
            num = path[path.Count - 1].x;
            num2 = path[path.Count - 1].z;
            MapShipGhost component = ship.GetComponent<MapShipGhost>();
            component.ToWaitingState();
            ship.GetComponent<PointOnMap>().mypos = new Vector2(num, num2);
            component.newPosition = new Vector3(num, 0f, num2);
            ship.transform.position = new Vector3(num, 0f, num2);
            ship.transform.rotation = Quaternion.Euler(90f, Random.Range(0, 360), 0f);
        }
        randomized = true;
    }

    /// <summary>
    /// The HCSClient events are static, so without this a destroyed controller would still receive
    /// callbacks.
    /// </summary>
    private void OnDestroy()
    {
        HCSClient.OnActionTaskComplete -= OnServerTaskComplete;
        HCSClient.OnActionUserDataFail -= OnDataFail;
    }

    /// <summary>
    /// A ghost that is not in ships gives index -1, which the overload below ignores.
    /// </summary>
    public void deleteShip(MapShipGhost ship)
    {
        int index = ships.IndexOf(ship.gameObject);
        deleteShip(index);
    }

    public void deleteShip(int index, GameObject ship = null)
    {
        // own is the ghost's index in the saved list, or -1 when index is out of range, so an
        // invalid index changes nothing.
        int own = index > -1 && index < ships.Count ? ships[index].GetComponent<MapShipGhost>().UniquieID : -1;
        if (own > -1 && own < shipsJsonCollection.shipsStateList.Count)
        {
            shipsJsonCollection.shipsStateList[own] = GhostShipState.Dead;
            // Saved at once so the defeat survives a restart.
            shipsJsonCollection.SaveToJsonFile(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost"));
        }
        if (index > -1 && index < ships.Count)
        {
            // An explicit ship changes which object is destroyed, but the list entries at index
            // are removed either way.
            if (ship == null)
            {
                ship = ships[index];
            }
            Object.Destroy(ship.gameObject);
            ships.RemoveAt(index);
            shipConfigs.RemoveAt(index);
        }
    }

    public void ShowShips(bool isShow)
    {
        foreach (GameObject ship in ships)
        {
            ship.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Returns true if any active ghost lies within the checkDistance radius of the cursor in 3D.
    /// </summary>
    public bool TestPosition(Vector3 cursorVec3)
    {
        foreach (GameObject ship in Ships)
        {
            if (ship.gameObject.activeSelf && (ship.transform.position - cursorVec3).sqrMagnitude < checkDistance)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the index of the first ghost that is within 0.1 of the player's ShipPoint in the x-z
    /// plane and whose fifth child is active, or -1.
    /// </summary>
    public int TestOpenWorldPosition()
    {
        for (int i = 0; i < ships.Count; i++)
        {
            GameObject ship = ships[i];
            bool markerActive = false;
            Transform marker = ship.transform.GetChild(4);
            if (marker != null && marker.gameObject.activeSelf)
            {
                markerActive = true;
            }
            Vector2 vector = new Vector2(ship.transform.position.x, ship.transform.position.z);
            if (H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), vector) < 0.1f && markerActive)
            {
                return i;
            }
        }
        return -1;
    }
}
