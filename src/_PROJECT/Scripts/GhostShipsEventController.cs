using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GhostShipsEventController : MonoBehaviour
{
    private List<GameObject> ships = new List<GameObject>();

    private List<PlayerShipConfig> shipConfigs = new List<PlayerShipConfig>();

    private Dictionary<string, string> shipsList = new Dictionary<string, string>();

    private GhostShipsActiveList shipsJsonCollection;

    public int currentFightIndex = -1;

    private const float checkDistance = 0.018f;

    private NewEvent eve;

    private int exe;

    private CMD cmd;

    private int numOfShips;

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
        exe = eve.EXE.Get();
        cmd = eve.SCR[exe];
        foreach (CMD item in eve.SCR)
        {
            if (item.type == CommandTypes.GhostPlayerFight)
            {
                numOfShips = item.param_int[1];
            }
        }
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

    private void ConnectToServer()
    {
        HCSClient.OnActionTaskComplete += OnServerTaskComplete;
        HCSClient.OnActionUserDataFail += OnDataFail;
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

    public void ResetProgress()
    {
        if (File.Exists(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost")))
        {
            File.Delete(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost"));
        }
        foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
        {
            if (newEvents.ID == eve.ID)
            {
                newEvents.ENABLE = 0;
                newEvents.EXE = 0;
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
        foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
        {
            if (newEvents.ID == eve.ID)
            {
                newEvents.ENABLE = 0;
                newEvents.EXE = 0;
            }
        }
    }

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
        SavesManager.Profile.nextGhostShipsUpdateTime = UTCTime.CurrentUTCTime().AddHours(24.0);
    }

    public void CreateShipsFromEvent()
    {
        Log.Out(Log.Lvl.GamePlayEvent, "Ghost Ships - create " + numOfShips + " ships");
        ships.Clear();
        shipConfigs.Clear();
        foreach (string shipsJsonList in shipsJsonCollection.shipsJsonList)
        {
            if (shipsJsonCollection.shipsStateList[shipsJsonCollection.shipsJsonList.IndexOf(shipsJsonList)] != 0)
            {
                continue;
            }
            GameObject gameObject = Object.Instantiate(shipGhostPrefab);
            gameObject.transform.SetParent(NewGlobalMap.singletone.transform);
            int gridStartX = NewGlobalMap.WrldToGridX(NewGlobalMap.singletone.ShipPointVirtual.x);
            int gridStartY = NewGlobalMap.WrldToGridY(NewGlobalMap.singletone.ShipPointVirtual.z);
            int gridTargetX = NewGlobalMap.WrldToGridX(Random.Range(-2f, 2f));
            int gridTargetY = NewGlobalMap.WrldToGridY(Random.Range(-1.1f, 1.1f));
            List<Vector3> path = NewGlobalMap.singletone.FindPath(gridStartX, gridStartY, gridTargetX, gridTargetY);
            if (path.Count > 2)
            {
                path.RemoveAt(path.Count - 1);
            }
            float x = path[path.Count - 1].x;
            float z = path[path.Count - 1].z;
            gameObject.transform.position = new Vector3(x, 0f, z);
            gameObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var component = gameObject.GetComponent<MapShipGhost>();
            PointOnMap component2 = gameObject.GetComponent<PointOnMap>();
            component2.MyEvent = eve;
            component2.mypos = new Vector2(x, z);
            PlayerShipConfig playerShipConfig = new PlayerShipConfig();
            playerShipConfig = PlayerShipConfig.CreateFromJson(shipsJsonList);
            if (playerShipConfig.fracIndex < 100)
            {
                playerShipConfig.fracIndex += 100;
            }
            int num = 0;
            foreach (NewEvent newEvents in Events.Singletone.NewEventsList)
            {
                if (newEvents.ID == eve.ID)
                {
                    foreach (CMD s in newEvents.SCR)
                    {
                        if (s.type == CommandTypes.GhostPlayerFight)
                        {
                            break;
                        }
                        num++;
                    }
                    break;
                }
            }
            component2.MyCMDindex = num;
            component.Name = playerShipConfig.playerName;
            component.UniquieID = shipsJsonCollection.shipsJsonList.IndexOf(shipsJsonList);
            ships.Add(gameObject);
            shipConfigs.Add(playerShipConfig);
        }
        ShowShips(isShow: false);
        base.gameObject.SetActive(value: false);
    }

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

    private void OnDestroy()
    {
        HCSClient.OnActionTaskComplete -= OnServerTaskComplete;
        HCSClient.OnActionUserDataFail -= OnDataFail;
    }

    public void deleteShip(MapShipGhost ship)
    {
        int index = ships.IndexOf(ship.gameObject);
        deleteShip(index);
    }

    public void deleteShip(int index, GameObject ship = null)
    {
        int own = index > -1 && index < ships.Count ? ships[index].GetComponent<MapShipGhost>().UniquieID : -1;
        if (own > -1 && own < shipsJsonCollection.shipsStateList.Count)
        {
            shipsJsonCollection.shipsStateList[own] = GhostShipState.Dead;
            shipsJsonCollection.SaveToJsonFile(SaveLoadUtils.GetPersistentFilePath(eve.ID + ".ghost"));
        }
        if (index > -1 && index < ships.Count)
        {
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

    public bool TestPosition(Vector3 cursorVec3)
    {
        foreach (GameObject ship in Ships)
        {
            if (ship.gameObject.activeSelf && (ship.transform.position - cursorVec3).sqrMagnitude < 0.018f)
            {
                return true;
            }
        }
        return false;
    }

    public int TestOpenWorldPosition()
    {
        for (int i = 0; i < ships.Count; i++)
        {
            GameObject gameObject = ships[i];
            bool flag = false;
            Transform transform = gameObject.transform.GetChild(4);
            if (transform != null && transform.gameObject.activeSelf)
            {
                flag = true;
            }
            Vector2 vector = new Vector2(gameObject.transform.position.x, gameObject.transform.position.z);
            if (H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), vector) < 0.1f && flag)
            {
                return i;
            }
        }
        return -1;
    }
}
