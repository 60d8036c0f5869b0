/*
 * Builds a location from a flat token stream in a text asset under Resources/Locations. LOAD first
 * reads seven sub-location headers; the first one can place and orient PlayerSpawn. It then reads
 * a count and that many object records, instantiating each under a new Loca_Holder instance. Some
 * prefab indices carry one extra token that the cursor must consume. T_Core.LocaLoad is raised
 * while loading, and the holder is finally rotated and placed on the global map.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Location_Load : SingletonMonoBehaviour<Location_Load>
{
    /// <summary>
    /// Set by LOAD to the option token of records with prefab index 55, 87 or 88. Being static, it
    /// keeps the last such value across loads.
    /// </summary>
    public static string ReconfigCreatures = "";
    public Transform PlayerSpawn;
    public GameObject NPC_night;
    public GameObject Loca_Holder;

    /// <summary>
    /// Indexed by the prefab index read from a location file; LoadPrefab loads each name from
    /// Resources/LocationsPrefabs.
    /// </summary>
    public string[] prefabNames;

    protected override void Awake()
    {
        base.Awake();

        LoadResources();
    }

    public void LoadResources()
    {
    }

    public void UnloadResources()
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns null and logs an error when the asset is absent. An index outside prefabNames
    /// throws.
    /// </summary>
    public GameObject LoadPrefab(int index)
    {
        GameObject loadedPrefab = Resources.Load<GameObject>(Path.Combine("LocationsPrefabs", prefabNames[index]));

        if (loadedPrefab == null)
        {
            Debug.LogError("Not found location prefab: " + prefabNames[index]);
        }

        return loadedPrefab;
    }

    /// <summary>
    /// Returns the holder. LocRotation is a Y angle in degrees, and CoordOnMap is converted with
    /// the global map's scale and offset.
    /// </summary>
    public GameObject LOAD(string filename, Vector3 CoordOnMap, float LocRotation, bool SETPLAYERSPOUN, bool INIT_AS_QUEST = false)
    {
        GameObject go = null;
        T_Core.LocaLoad = true;
        // The cursor p advances by the exact number of tokens each record uses, so one missing or
        // extra token shifts every later read.
        string[] el = ((TextAsset)Resources.Load("Locations/" + filename)).text.Split(new char[] { ' ', '\t', '\n' });
        if (el.Length != 0)
        {
            bool HaveNightren = false;
            go = Instantiate(Loca_Holder, Vector3.zero, H_math.ZeroAngle);
            int p = 0, i;
            // Each of the seven header blocks uses six tokens: x, y, z, an unused token, a Y
            // rotation and an unused size token. Only block 0 is applied, and only when
            // SETPLAYERSPOUN is set, so Len starts at token 42.
            for (int j = 0; j < 7; j++)
            {
                //First? subLoca desc
                Vector3 ret_pos;

                ret_pos.x = CommonUtils.ParseFloat(el[p]); p++;
                ret_pos.y = CommonUtils.ParseFloat(el[p]); p++;
                ret_pos.z = CommonUtils.ParseFloat(el[p]); p++;
                p++;//v
                if (SETPLAYERSPOUN && j == 0)
                    PlayerSpawn.rotation = Quaternion.Euler(0, CommonUtils.ParseFloat(el[p]), 0);
                p++;
                p++;//Size
                if (SETPLAYERSPOUN && j == 0)
                    PlayerSpawn.position = ret_pos;
                // Parenting to the holder lets the later rotation and move of go carry the spawn
                // point along. Detaching it before returning keeps its world pose.
                if (SETPLAYERSPOUN && j == 0)
                    PlayerSpawn.parent = go.transform;
            }
            int Len = int.Parse(el[p]); p++;
            //Make
            for (i = 0; i < Len; i++)
            {
                // A base record is ten tokens: index, position, Euler angles and scale. Indices
                // 55, 82, 87, 88, 100 and 101 read one more.
                int Index = int.Parse(el[p]); p++;//PrefIndex
                Vector3 pos = new Vector3(CommonUtils.ParseFloat(el[p]), CommonUtils.ParseFloat(el[p + 1]), CommonUtils.ParseFloat(el[p + 2])); p += 3;//RelPos
                float aX = CommonUtils.ParseFloat(el[p]); p++;//AngleX
                float aY = CommonUtils.ParseFloat(el[p]); p++;//AngleY
                float aZ = CommonUtils.ParseFloat(el[p]); p++;//AngleZ
                Quaternion Agl = Quaternion.Euler(aX, aY, aZ);
                // Indices 78 to 80 are never instantiated. They may set ColossusAttack.AttackCount
                // to 2, 3 or 4 (about a 25% chance, never for tournament spectators). The index is
                // then pushed past prefabNames so the record spawns nothing.
                if (Index == 78 || Index == 79 || Index == 80)
                {
                    if (!H_Network.TournamentSpectator && Random.value > 0.75f)
                        ColossusAttack.AttackCount = Random.Range(2, 2 + 3);
                    Index = prefabNames.Length + 100;
                }
                Vector3 Size = new Vector3(CommonUtils.ParseFloat(el[p]), CommonUtils.ParseFloat(el[p + 1]), CommonUtils.ParseFloat(el[p + 2])); p += 3;
                // Indices at or beyond prefabNames.Length consume only their ten base tokens.
                if (Index < prefabNames.Length)
                {
                    if (Index == 82)
                    {
                        // '^' stands in for spaces inside the loot token, and field 0 selects the
                        // kind. Chest kinds use fields 1 and 2 as the amount range and field 3 as
                        // a percent chance. byID uses field 1 as the item ID, fields 2 and 3 as
                        // the range and field 4 as the chance.
                        string[] lootParams = el[p].Replace('^', ' ').Split(new char[] { ' ', '\t' });
                        // The token is consumed before the AllowSpounLoot check, so the cursor
                        // stays aligned when loot is off.
                        p++;
                        if (NewGlobalMap.AllowSpounLoot)
                        {
                            if (lootParams[0] == "Сундук_Пиастры")
                            {
                                // Integer Random.Range excludes its maximum. For example, fields
                                // 10, 20 and 50 give 10 to 19 of the item with a 50% chance.
                                if (Random.Range(0, 100) < int.Parse(lootParams[3]))
                                    T_Core.MySelf.Put_PickUp(pos, -1, Random.Range(int.Parse(lootParams[1].Replace(H_Core.rep_it, H_Core.rep_on)), int.Parse(lootParams[2].Replace(H_Core.rep_it, H_Core.rep_on))), false, go.transform);
                            }
                            else if (lootParams[0] == "Сундук_Золото")
                            {
                                if (Random.Range(0, 100) < int.Parse(lootParams[3]))
                                    T_Core.MySelf.Put_PickUp(pos, -2, Random.Range(int.Parse(lootParams[1].Replace(H_Core.rep_it, H_Core.rep_on)), int.Parse(lootParams[2].Replace(H_Core.rep_it, H_Core.rep_on))), false, go.transform);
                            }
                            else if (lootParams[0] == "byID")
                            {
                                // The first goods entry whose _ID matches wins; no match spawns
                                // nothing.
                                for (int k = 0; k < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; k++)
                                {
                                    if (ConfigPanel.Singleton.TowarListLoad.Tovars[k]._ID == lootParams[1])
                                    {
                                        if (Random.Range(0, 100) < int.Parse(lootParams[4]))
                                            T_Core.MySelf.Put_PickUp(pos, k, Random.Range(int.Parse(lootParams[2]), int.Parse(lootParams[3])), false, go.transform);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Index == 55 || Index == 88 || Index == 87)
                        {
                            // Stored before Instantiate runs, so code executed during the spawn
                            // already sees this record's value.
                            ReconfigCreatures = el[p]; p++;//OPTION
                        }

                        GameObject spawned;
                        float mapTime = SavesManager.Profile.map.time;
                        // A map time of 6 or less, or above 20, picks NPC_night. For example, time
                        // 5 or 22 uses NPC_night, and time 12 uses the regular prefab.
                        if (Index == 53 && (mapTime <= 6 || mapTime > 20))
                            spawned = Instantiate(NPC_night, pos, Agl);
                        else
                            spawned = Instantiate(LoadPrefab(Index), pos, Agl);

                        spawned.transform.localScale = Size;
                        if (INIT_AS_QUEST && (Index == 55 || Index == 88 || Index == 87 || (Index >= 58 && Index <= 65)))
                        {
                            if (Index == 87)
                            {
                                // Index 87 keeps its Ship on child 3; indices 55, 88 and 58 to 65
                                // keep it on the root.
                                spawned.transform.GetChild(3).GetComponent<Ship>().IsQwest = true;
                            }
                            else
                            {
                                spawned.GetComponent<Ship>().IsQwest = true;
                            }
                        }
                        // Every index-53 object, night or day, is lifted slightly, deactivated and
                        // sets HaveNightren.
                        if (Index == 53)
                        {
                            spawned.transform.position += new Vector3(0, 0.007f, 0);
                            spawned.SetActive(false);
                            HaveNightren = true;
                        }
                        spawned.transform.parent = go.transform;
                        if (Index == 100)
                        {
                            // Ship spawn records take one extra token as ShipID, read after
                            // parenting.
                            spawned.GetComponent<ShipSpoun>().ShipID = el[p]; p++;
                        }
                        if (Index == 101)
                        {
                            spawned.GetComponent<ShipSpoun>().ShipID = el[p]; p++;
                        }
                    }
                }
            }
            if (HaveNightren)
            {
                // When an index-53 object was spawned, the header is parsed again from token 0 and
                // the spawn pose is reapplied from the same tokens.
                p = 0;
                for (int j = 0; j < 7; j++)
                {
                    //First? subLoca desc
                    Vector3 ret_pos;

                    ret_pos.x = CommonUtils.ParseFloat(el[p]); p++;
                    ret_pos.y = CommonUtils.ParseFloat(el[p]); p++;
                    ret_pos.z = CommonUtils.ParseFloat(el[p]); p++;
                    p++;//v
                    if (SETPLAYERSPOUN && j == 0)
                        PlayerSpawn.rotation = Quaternion.Euler(0, CommonUtils.ParseFloat(el[p]), 0);
                    p++;
                    p++;//Size
                    if (SETPLAYERSPOUN && j == 0)
                        PlayerSpawn.position = ret_pos;
                    if (SETPLAYERSPOUN && j == 0)
                        PlayerSpawn.parent = go.transform;
                }
            }
        }
        go.transform.rotation = Quaternion.Euler(0, LocRotation, 0);
        CoordOnMap.y = 0;
        // Y is zeroed first, so the holder's height comes from OFFSET alone.
        go.transform.position = CoordOnMap * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET;
        PlayerSpawn.parent = null;
        T_Core.LocaLoad = false;
        return go;
    }
}
