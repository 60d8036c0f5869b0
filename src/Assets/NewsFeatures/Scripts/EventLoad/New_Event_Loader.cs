/*
 * Resolves the IDs stored in each loaded event's commands into live objects, and builds hidden map
 * markers for commands that have a place on the global map. ProcessEvents walks
 * Events.Singletone.NewEventsList and resets each event's counters. For each command it then
 * copies parameters, fills the param_tovar and param_event lists through FillParamTovar and
 * FillParamEvent, or instantiates Event_Point_Prefab under NewGlobalMap.singletone and stores it
 * in cmd.visualComponent. Area commands go through SetAreaRadial, which builds circles from
 * Event_Radial_Prefab, and marker sprites come from GetEventIcon. The event list and the
 * TowarListLoad, TowarLootLoad and ShipListLoader data must already be loaded, because every
 * lookup is a Find over them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class New_Event_Loader : MonoBehaviour
{
    [SerializeField] TowarListLoad TowarListLoad;
    [SerializeField] PointOnMap Event_Point_Prefab;
    [SerializeField] GameObject Event_Radial_Prefab;
    /// <summary>
    /// Icon table searched linearly by GetEventIcon; if a key appears twice, the first entry wins.
    /// </summary>
    [SerializeField] List<EventIconsSprites> EventIconsParameters;
    /// <summary>
    /// A closed, serializable subclass gives Unity a concrete type for the list entries in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class EventIconsSprites : KeyValuePairClass<EventIcons, Sprite> { }

    [SerializeField] TowarLootLoad TowarLootLoad;
    
    /// <summary>
    /// Assigned in Awake; if several loaders exist, the last one to wake is the one kept.
    /// </summary>
    public static New_Event_Loader Singleton;
    
    /// <summary>
    /// Each call appends to the resolved lists (param_tovar, param_event, param_ship, param_loot)
    /// without clearing them, and instantiates new markers.
    /// </summary>
    public void ProcessEvents()
    {
        foreach (var _event in Events.Singletone.NewEventsList)
        {
            // Zeroes these three counters on every event, whatever its commands are.
            _event.EXE = 0;
            _event.DaysTo_Block = 0;
            _event.DaysTo_Unblock = 0;
            foreach(var cmd in _event.SCR)
            {
                switch (cmd.type)
                {
                    case CommandTypes.ChangeItemAmount:
                        // Inside the switch, continue moves to the next command, so a command with
                        // an empty param_int_extra1 keeps its existing param_int; a non-empty one
                        // must hold at least two values.
                        if (cmd.param_int_extra1.Count == 0) continue;

                        cmd.param_int[0] = cmd.param_int_extra1[0];
                        cmd.param_int[1] = cmd.param_int_extra1[1];
                        break;
                    case CommandTypes.ChangeItemAmountForWarehouse:
                        FillParamEvent(cmd);
                        break;
                    case CommandTypes.IfItemEquipped:
                        FillParamTovar(cmd);
                        break;
                    case CommandTypes.Town:
                        // The marker is placed at world (param_flo[0], 0, param_flo[1]) and
                        // rotated 90° about X so the sprite lies flat; it stays inactive until
                        // other code shows it.
                        var townEventObject = Instantiate(Event_Point_Prefab);
                        townEventObject.name = $"EPTown_{_event.NAME}";
                        cmd.visualComponent = townEventObject.gameObject;
                        townEventObject.transform.SetParent(NewGlobalMap.singletone.transform);
                        townEventObject.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        townEventObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                        townEventObject.gameObject.SetActive(false);
                        townEventObject.MyEvent = _event;
                        // IndexOf returns the first position of this command object, which lets
                        // the marker find its command again within MyEvent.SCR.
                        townEventObject.MyCMDindex = _event.SCR.IndexOf(cmd);
                        townEventObject.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        // All children are switched off first, so only the ones this case turns
                        // back on (the flag at child 0) are shown.
                        for (var a = 0; a < townEventObject.transform.childCount; a++)
                        {
                            townEventObject.transform.GetChild(a).gameObject.SetActive(false);
                        }
                        townEventObject.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[2].ToEnum<EventIcons>());
                        // param_int[1] picks the flag. -2 shows AcademyFlag, 0 or more indexes
                        // FractionFlags (3 gives FractionFlags[3]), and any other negative value
                        // leaves the flag hidden.
                        if (cmd.param_int[1] >= 0 || cmd.param_int[1] == -2)
                        {
                            var flag = townEventObject.transform.GetChild(0);
                            flag.gameObject.SetActive(true);
                            if (cmd.param_int[1] == -2)
                            {
                                flag.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.AcademyFlag;

                            }
                            else
                            {
                                flag.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
                            }
                        }
                        FillParamTovar(cmd);
                        break;
                    case CommandTypes.IfTownWarehouseHasItems:
                        FillParamTovar(cmd);
                        FillParamEvent(cmd);
                        break;
                    case CommandTypes.IfEventDisabled:
                    case CommandTypes.IfVisitOneTown:
                    case CommandTypes.IfVisitAnyTown:
                    case CommandTypes.IfVisitSomeTowns:
                    case CommandTypes.SetPriceInTown:
                    case CommandTypes.IfVisitLandLocation:
                        FillParamEvent(cmd);
                        break;
                    case CommandTypes.IfVisitArea: 
                        SetAreaRadial(cmd);
                        break;
                    case CommandTypes.IfLeaveArea:
                        // IfLeaveArea circles get this dark brown tint; IfVisitArea circles keep
                        // the prefab's color.
                        SetAreaRadial(cmd, new Color32(94, 29, 0, 255));
                        break;
                    case CommandTypes.PlayerFight:
                        var playerFightEventObject = Instantiate(Event_Point_Prefab);
                        playerFightEventObject.name = $"EPPlayerFight_{_event.NAME}";
                        cmd.visualComponent = playerFightEventObject.gameObject;
                        playerFightEventObject.transform.SetParent(NewGlobalMap.singletone.transform);
                        playerFightEventObject.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        playerFightEventObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                        playerFightEventObject.gameObject.SetActive(false);
                        playerFightEventObject.MyEvent = _event;
                        playerFightEventObject.MyCMDindex = _event.SCR.IndexOf(cmd);
                        playerFightEventObject.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        for (var a = 0; a < playerFightEventObject.transform.childCount; a++)
                        {
                            playerFightEventObject.transform.GetChild(a).gameObject.SetActive(false);
                        }
                        // PlayerFight markers take their icon from param_int[5] rather than
                        // param_int[2], and they get no flag.
                        playerFightEventObject.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[5].ToEnum<EventIcons>());
                        break;
                    case CommandTypes.IfVisitLocationInOpenWorld:
                        var openWorldEventObject = Instantiate(Event_Point_Prefab);
                        openWorldEventObject.name = $"EPOpenWorld_{_event.NAME}";
                        cmd.visualComponent = openWorldEventObject.gameObject;
                        openWorldEventObject.transform.SetParent(NewGlobalMap.singletone.transform);
                        // Open-world coordinates are divided by SCALE_COORD, and mypos receives
                        // the same divided values, so the position and mypos agree.
                        openWorldEventObject.transform.position = new Vector3(cmd.param_flo[0] / NewGlobalMap.SCALE_COORD, 0, cmd.param_flo[1] / NewGlobalMap.SCALE_COORD);
                        openWorldEventObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                        openWorldEventObject.gameObject.SetActive(false);
                        openWorldEventObject.MyEvent = _event;
                        openWorldEventObject.MyCMDindex = _event.SCR.IndexOf(cmd);
                        openWorldEventObject.mypos = new Vector2(cmd.param_flo[0] / NewGlobalMap.SCALE_COORD, cmd.param_flo[1] / NewGlobalMap.SCALE_COORD);
                        for (var a = 0; a < openWorldEventObject.transform.childCount; a++)
                        {
                            openWorldEventObject.transform.GetChild(a).gameObject.SetActive(false);
                        }
                        var type = cmd.param_int[2].ToEnum<EventIcons>();
                        openWorldEventObject.GetComponent<SpriteRenderer>().sprite = GetEventIcon(type);
                        // Here only -1 hides the flag; every other value is used as an index into
                        // FractionFlags, with no -2 academy case as in Town.
                        if (cmd.param_int[1] != -1)
                        {
                            var flagInfo = openWorldEventObject.transform.GetChild(0);
                            flagInfo.gameObject.SetActive(true);
                            flagInfo.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
                            // Shrinks the flag to 80% and shifts it 0.15 along local -X. This is
                            // applied once, to a freshly instantiated prefab.
                            flagInfo.transform.localScale *= 0.8f;
                            flagInfo.transform.localPosition -= new Vector3(0.15f, 0f);
                        }
                        // Map icons get a sortingOrder of 71 so they draw over sprites with a
                        // lower order.
                        if (type == EventIcons.Map) openWorldEventObject.GetComponent<SpriteRenderer>().sortingOrder = 71;
                        break;
                    case CommandTypes.Fort:
                        var fortEvenObject = Instantiate(Event_Point_Prefab);
                        fortEvenObject.name = $"EPFort_{_event.NAME}";
                        cmd.visualComponent = fortEvenObject.gameObject;
                        fortEvenObject.transform.parent = NewGlobalMap.singletone.transform;
                        fortEvenObject.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        fortEvenObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                        fortEvenObject.gameObject.SetActive(false);
                        fortEvenObject.MyEvent = _event;
                        fortEvenObject.MyCMDindex = _event.SCR.IndexOf(cmd);
                        fortEvenObject.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        for (var a = 0; a < fortEvenObject.transform.childCount; a++)
                        {
                            fortEvenObject.transform.GetChild(a).gameObject.SetActive(false);
                        }
                        fortEvenObject.GetComponent<SpriteRenderer>().sprite = GetEventIcon(EventIcons.Fort);
                        // Child 2 is already inactive; disabling its renderer keeps it invisible
                        // even if the child is later activated. The prefab needs at least three
                        // children.
                        fortEvenObject.transform.GetChild(2).GetComponent<SpriteRenderer>().enabled = false;
                        if (cmd.param_int[1] != -1) // если точка принадлежит фракции
                        {
                            var flagInfo = fortEvenObject.transform.GetChild(0);
                            flagInfo.gameObject.SetActive(true);
                            flagInfo.GetComponent<SpriteRenderer>().sprite = NewGlobalMap.singletone.FractionFlags[cmd.param_int[1]];
                            flagInfo.transform.localScale *= 0.8f;
                            flagInfo.transform.localPosition -= new Vector3(0.15f, 0f);
                        }
                        break;
                    case CommandTypes.IfVisitLocationInMap:
                        // These two types and default all leave the command untouched; default's
                        // continue has the same effect as break here.
                        break;
                    case CommandTypes.MultiPhaseSeaBattle:
                        foreach(var task in cmd.waterMultiPhase.tasks)
                        {
                            // For enemy-spawn tasks, paramString[0] is the enemy ship ID;
                            // shipParams becomes null when no ship matches.
                            if (task.type == WaterFightTasksType.SpounEnemy)
                            {
                                task.shipParams = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == task.paramString[0]);
                            }
                        }
                        var actionEventObject = Instantiate(Event_Point_Prefab);
                        actionEventObject.name = $"EP_MPF_{_event.NAME}";
                        cmd.visualComponent = actionEventObject.gameObject;
                        actionEventObject.transform.SetParent(NewGlobalMap.singletone.transform);
                        actionEventObject.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        actionEventObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                        actionEventObject.gameObject.SetActive(false);
                        actionEventObject.MyEvent = _event;
                        actionEventObject.MyCMDindex = _event.SCR.IndexOf(cmd);
                        actionEventObject.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        for (var a = 0; a < actionEventObject.transform.childCount; a++)
                        {
                            actionEventObject.transform.GetChild(a).gameObject.SetActive(false);
                        }
                        actionEventObject.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[5].ToEnum<EventIcons>());
                        break;
                    case CommandTypes.Fight:
                        // The loop count comes from param_int_extra1, but the same i indexes
                        // param_ship_ids and param_loot_ids. Both must be at least as long, and
                        // param_ship[i] and param_loot[i] stay paired with those IDs.
                        for (var i = 0; i < cmd.param_int_extra1.Count; i++)
                        {
                            var @params = ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == cmd.param_ship_ids[i]);
                            cmd.param_ship.Add(@params);

                            var loot = this.TowarLootLoad.LootList.Find(l => l.ID == cmd.param_loot_ids[i]);
                            cmd.param_loot.Add(loot);
                        }

                        // A fight whose param_int has 5 or fewer entries gets no map marker; the
                        // icon read below needs param_int[5], that is, six entries.
                        if (cmd.param_int.Count <= 5) continue;

                        var eventObject = Instantiate(Event_Point_Prefab);
                        eventObject.name = $"EPFight_{_event.NAME}";
                        cmd.visualComponent = eventObject.gameObject;
                        eventObject.transform.SetParent(NewGlobalMap.singletone.transform);
                        eventObject.transform.position = new Vector3(cmd.param_flo[0], 0, cmd.param_flo[1]);
                        eventObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                        eventObject.gameObject.SetActive(false);
                        eventObject.MyEvent = _event;
                        eventObject.MyCMDindex = _event.SCR.IndexOf(cmd);
                        eventObject.mypos = new Vector2(cmd.param_flo[0], cmd.param_flo[1]);
                        for (int i = 0; i < eventObject.transform.childCount; i++)
                        {
                            eventObject.transform.GetChild(i).gameObject.SetActive(false);
                        }
                        eventObject.GetComponent<SpriteRenderer>().sprite = GetEventIcon(cmd.param_int[5].ToEnum<EventIcons>());
                        break;
                    case CommandTypes.GhostPlayerFight:
                        break;
                    default: continue;
                }
            }
        }
    }

    /// <summary>
    /// When param_bool[0] is true, one circle is built for each param_vec3 entry. Its x and y give
    /// map X and Z, and z gives the size.
    /// </summary>
    private void SetAreaRadial(CMD cmd, Color? color = null)
    {
        if (cmd.param_bool[0])
        {
            for (int i = 0; i < cmd.param_vec3.Count; i++)
            {
                var areaRadialObject = Instantiate(Event_Radial_Prefab);
                // The first circle is the root. It is stored in visualComponent, parented to the
                // map and hidden. Later circles become active children of it, so showing the root
                // shows them all.
                if (i == 0)
                {
                    cmd.visualComponent = areaRadialObject;
                    areaRadialObject.transform.SetParent(NewGlobalMap.singletone.transform);
                    areaRadialObject.SetActive(false);
                } else
                {
                    areaRadialObject.transform.SetParent(cmd.visualComponent.transform);
                    areaRadialObject.SetActive(true);
                }

                // Later circles set localScale under the root, so their world size is multiplied
                // by the root's scale. For example, a root with z=2 (scale 1.62) and a child with
                // z=1 (0.81) gives the child about 1.31.
                var scale = cmd.param_vec3[i].z;

                // For example, z = 5 becomes a uniform scale of 4.05.
                scale *= 0.81f;

                areaRadialObject.transform.localScale = new Vector3(scale, scale, scale);
                // Position is set after parenting, in world space, so every circle sits at its own
                // coordinates whatever its parent is.
                areaRadialObject.transform.position = new Vector3(cmd.param_vec3[i].x, 0, cmd.param_vec3[i].y);
                areaRadialObject.transform.rotation = Quaternion.Euler(90, 0, 0);

                if (color != null)
                    areaRadialObject.GetComponent<SpriteRenderer>().color = (Color)color;
            }
        }
        // The centre icon needs a visualComponent, which exists only if circles were built above
        // or it was set earlier.
        if (cmd.param_bool.Count > 1 && cmd.param_bool[1] && cmd.visualComponent != null)
        {
            var pointObject = cmd.visualComponent.transform.GetChild(0).gameObject;

            float rSocket = 0.13f; 

            // Divides 0.13 by the child's current world scale. If the prefab child's local scale
            // is 1, its world size becomes 0.13 however large the circle is.
            pointObject.transform.localScale = new Vector3(rSocket / pointObject.transform.lossyScale.x, rSocket / pointObject.transform.lossyScale.y, rSocket / pointObject.transform.lossyScale.z);

            pointObject.SetActive(true);

            // The icon comes from param_int[2], and Map icons get the same raised sortingOrder as
            // open-world markers.
            var eventIconType = cmd.param_int[2].ToEnum<EventIcons>();

            pointObject.GetComponent<SpriteRenderer>().sprite = GetEventIcon(eventIconType);

            if (eventIconType == EventIcons.Map)
                pointObject.GetComponent<SpriteRenderer>().sortingOrder = 71;
        }
    }

    public Sprite GetEventIcon(EventIcons eventIcon)
    {
        // Linear search; the first pair whose key matches is returned.
        var eventIconSprite = EventIconsParameters.Find(e => e.Key == eventIcon);
        if (eventIconSprite is not null)
            return eventIconSprite.Value;

        // When no icon is found, the error is logged and null is returned, so the caller's
        // SpriteRenderer gets no sprite.
        Debug.LogError($"Can't find icon {eventIcon}");
        return null;
    }

    private void FillParamTovar(CMD cmd)
    {
        // Adds one entry per ID, in ID order. Find yields the default value when nothing matches,
        // so param_tovar keeps the same positions as param_tovar_ids.
        foreach(var paramTovarId in cmd.param_tovar_ids)
        {
            cmd.param_tovar.Add(TowarListLoad.Tovars.Find(t => t._ID == paramTovarId));
        }
    }

    private void FillParamEvent(CMD cmd)
    {
        // Searches the same list ProcessEvents is walking, so an event can refer to any loaded
        // event, including ones later in the list.
        foreach (var paramEventId in cmd.param_event_ids)
        {
            cmd.param_event.Add(Events.Singletone.NewEventsList.Find(e => e.ID == paramEventId));
        }
    }


    private void Awake()
    {
        Singleton = this;
        // The loader hides its own GameObject right after registering. ProcessEvents is reached
        // through Singleton and does not depend on the object being active.
        gameObject.SetActive(false);
    }
}
