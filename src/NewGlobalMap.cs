/*
 * Runs the world map: a 140 x 70 grid on which a ship marker sails along computed paths while game
 * time advances, plus the streaming of open-world content around the ship when the map closes.
 * ShowMap starts a black-screen transition that ends in OnMapShow or OnMapClose. OnMapClose
 * derives OFFSET from the marker and calls OpenWorld; positions convert as map = (world + OFFSET)
 * / SCALE_COORD, and the WrldToGrid functions map map units to cells. While the map object is
 * active, Update runs ShipMapMovement: pointer or gamepad input sets Drag_curr and Drag_targ,
 * FindPath fills Drag_free, MapCreatePath copies it one point per frame into MyWay and the
 * waypoint sprites, and GlobalMapSwimming moves the marker along it. Sailing calls DayProcAdd,
 * which drives hourly processing through OnNextHour and daily processing through NextDay, with
 * most state static and shared across these paths.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour: Awake stores the instance in singletone, and static methods reach
/// instance members through it, for example DayProcAdd calling NextDay.
/// </summary>
public class NewGlobalMap : MonoBehaviour
{
    /// <summary>
    /// Collects the PointOnMap component of each direct child of this object and skips children
    /// without one. A new list is built on every read, so the arrival check in GlobalMapSwimming
    /// and the discount search see the current children.
    /// </summary>
    public List<PointOnMap> PointsOnMap
    {
        get
        {
            List<PointOnMap> list = new List<PointOnMap>();
            for (int i = 0; i < base.transform.childCount; i++)
            {
                PointOnMap pointOnMap = base.transform.GetChild(i).GetComponent<PointOnMap>();
                if (pointOnMap)
                {
                    list.Add(pointOnMap);
                }
            }
            return list;
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Arms or disarms the discount test mode that ShipMapMovement checks every frame. testUI is
    /// the marker whose activation ends the repeated search in TestDiscountOnMove; a null marker
    /// makes the next check switch the mode off.
    /// </summary>
    public void SetTestDiscountOnMove(bool test, bool lowPrice, Transform testUI = null)
    {
        this.testDiscountOnMove = test;
        this.testLowPrice = lowPrice;
        this.testDiscountUI = testUI;
    }

    /// <summary>
    /// Removes everything streamed into the open world: every instantiated tile in prefGO across
    /// the full 140 x 70 grid, plus each event's loaded location and every micro location on its
    /// commands.
    /// </summary>
    public void ClearOpenWorld()
	{
		for (int i = 0; i < 140; i++)
		{
			for (int j = 0; j < 70; j++)
			{
				if (NewGlobalMap.prefGO[i, j] != null)
				{
					// DestroyImmediate makes the slot compare equal to null at once, so a
					// following OpenWorld call can refill the same cell in the same frame.
					UnityEngine.Object.DestroyImmediate(NewGlobalMap.prefGO[i, j]);
				}
			}
		}
		
		foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
		{
			if (newEvent.loadedLocation != null)
			{
				// Destroy is deferred to the end of the frame. After that, Unity's overloaded null
				// check reports the reference as null, and OpenWorld loads the location again when
				// it is in range.
				UnityEngine.Object.Destroy(newEvent.loadedLocation);
			}
			for (int k = 0; k < newEvent.SCR.Count; k++)
			{
				if (newEvent.SCR[k].microLocation != null)
				{
					UnityEngine.Object.Destroy(newEvent.SCR[k].microLocation);
				}
			}
		}
	}

    /// <summary>
    /// Streams open-world content around the ship in passes: event towns and forts near the
    /// marker's cell are loaded or destroyed, the ship may be spawned at a highlighted town, tiles
    /// near the ship are instantiated or removed, micro locations are handled, and the ship may be
    /// moved clear of obstacles. RepositionOfPlayer enables the raycast search at the end.
    /// allowSpoun lets a highlighted town's spawn point be used without the ship being near it.
    /// </summary>
    public void OpenWorld(bool RepositionOfPlayer = false, bool allowSpoun = true)
	{
		// On map number 3 outside explore mode, islands are shifted by the negated OFFSET before
		// the loading flag is checked, so this happens even when resource loading is disabled.
		if (SavesManager.Profile.map.currentMapNumber == 3 && !Explore.ExploreMode)
		{
			SingletonMonoBehaviour<MapController>.Instance.UpdateIslands(-NewGlobalMap.OFFSET);
		}
		if (NewGlobalMap.isDisabledOpenWorldResourcesLoading)
		{
			return;
		}
		// This pass uses ShipPoint, the marker in map space, so it and the event visuals it is
		// compared with go through the same conversion. Example: marker x 0 gives (0 + 2.21) /
		// 0.0318 = 69.497, rounded to column 69.
		int shipGridX = NewGlobalMap.WrldToGridX(this.ShipPoint.position.x);
		int shipGridY = NewGlobalMap.WrldToGridY(this.ShipPoint.position.z);
		int eventRadius = 4;
		int tileRadius = 4;
		// Graphics quality 3 widens the event window to 6 cells and the tile window to 10 cells
		// each way, which is 21 x 21 tiles instead of 9 x 9.
		if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.GraphicsQuality == 3)
		{
			eventRadius = 6;
			tileRadius = 10;
		}
		bool nearTown = false;
		bool townHighlighted = false;
		foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
		{
			// Disabled events lose their loaded location in the else branch. Enabled events whose
			// first command is on another map or lacks a visual are left as they are.
			if (newEvent.ENABLE.Get() == 1)
			{
				if (newEvent.SCR[0].visualComponent != null && newEvent.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					int num5 = NewGlobalMap.WrldToGridX(newEvent.SCR[0].visualComponent.transform.position.x);
					int num6 = NewGlobalMap.WrldToGridY(newEvent.SCR[0].visualComponent.transform.position.z);
					// Square window test: the event's cell must lie within eventRadius of the
					// ship's cell on both axes. Events outside it fall through to the destroy step
					// below.
					if (num5 >= shipGridX - eventRadius && num5 <= shipGridX + eventRadius && num6 >= shipGridY - eventRadius && num6 <= shipGridY + eventRadius)
					{
						if (Mathf.Abs(num6) != eventRadius || Mathf.Abs(num5) != eventRadius)
						{
							if (!string.IsNullOrEmpty(newEvent.SCR[0].param_strLOC))
							{
								bool activeSelf = false;
								if (newEvent.SCR[0].type == CommandTypes.Town)
								{
									// An active click highlight on a town is passed to LOAD. For
									// any such town it also sets townHighlighted, which later
									// moves the player to that location's spawn point.
									activeSelf = newEvent.SCR[0].visualComponent.GetComponent<PointOnMap>().ClickHighlight.activeSelf;
									if (!townHighlighted)
									{
										townHighlighted = activeSelf;
									}
								}
								if (newEvent.loadedLocation == null)
								{
									// Assigned just before LOAD, so the static value holds this
									// town's or fort's param_int[1] while the location is created.
									Events.InTownFortFraction = newEvent.SCR[0].param_int[1];
									string text = newEvent.SCR[0].param_strLOC;
									// A location is loaded only when none is present, so repeated
									// OpenWorld calls keep existing instances.
									newEvent.loadedLocation = Location_Load.Instance.LOAD(text, newEvent.SCR[0].visualComponent.transform.position, newEvent.SCR[0].param_flo[2], activeSelf, false);
								}
							}
							// Towns and forts get a detector added once; the null check on the
							// component stops duplicates when the same location stays loaded
							// across calls. nearTown records that at least one town is in the
							// window.
							if (newEvent.SCR[0].type == CommandTypes.Town)
							{
								nearTown = true;
								if (newEvent.loadedLocation.GetComponent<TownDetector>() == null)
								{
									newEvent.loadedLocation.AddComponent<TownDetector>();
									TownDetector component = newEvent.loadedLocation.GetComponent<TownDetector>();
									component.timer = 100f;
									component.eventLink = newEvent;
									component.eventLinkEXE = 0;
								}
							}
							if (newEvent.SCR[0].type == CommandTypes.Fort)
							{
								if (newEvent.loadedLocation.GetComponent<FortDetector>() == null)
								{
									newEvent.loadedLocation.AddComponent<FortDetector>();
									FortDetector component2 = newEvent.loadedLocation.GetComponent<FortDetector>();
									component2.timer = 100f;
									component2.Fraction = newEvent.SCR[0].param_int[1];
								}
							}
							// Events inside the window skip the destroy step below.
							continue;
						}
					}
					if (newEvent.loadedLocation != null)
					{
						UnityEngine.Object.Destroy(newEvent.loadedLocation);
					}
				}
			}
			else if (newEvent.loadedLocation != null)
			{
				UnityEngine.Object.Destroy(newEvent.loadedLocation);
			}
		}
		// The town spawn needs MapShowed to still be true, which holds when OnMapClose calls this
		// before clearing the flag. With allowSpoun any highlighted town qualifies; without it, a
		// town must also be in the window.
		if (townHighlighted && NewGlobalMap.MapShowed && (allowSpoun || nearTown))
		{
			Debug.Log("SPAWN_WORK");
			T_Core.MyShip.transform.position = Location_Load.Instance.PlayerSpawn.position;
			T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y, 0f);
			T_Core.MyShip.Ship_RotationCurr360 = Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y;
			// Every camera yaw field gets the same value, the spawn yaw minus 120 degrees; for
			// example, a spawn yaw of 200 gives 80.
			Auto_camera.TargRot = (Auto_camera.CurRot = (Auto_camera.singletone.Rot_wasZ = (H_camera.CurCamera.Rot_Z = (H_camera.CurCamera.Targ_Rot_Z = Location_Load.Instance.PlayerSpawn.rotation.eulerAngles.y - 120f))));
			// Next to a town the ship is stopped and put on layer 11. Otherwise it leaves the
			// spawn moving, with current speed 0.6 and target speed 1.
			if (nearTown)
			{
				NewControlling.singletone.Set_spd_Icon(0);
				T_Core.MyShip.Ship_CurrentSpeed = 0f;
				T_Core.MyShip.Ship_TargetSpeed = 0f;
				T_Core.MyShip.gameObject.layer = 11;
				Debug.Log("LAYER 11 for players ship SETTED!");
			}
			else
			{
				NewControlling.singletone.Set_spd_Icon(100);
				T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
				T_Core.MyShip.Ship_TargetSpeed = 1f;
			}
		}
		// The tile pass recomputes the ship's cell from its world position converted to map space,
		// because the spawn step above may have moved the ship. Example: OFFSET.x 160 and ship x 0
		// give map x 0.5, and (0.5 + 2.21) / 0.0318 = 85.2 gives column 85.
		shipGridX = NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD);
		shipGridY = NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD);
		// Every tile outside the window is destroyed first and the window is filled afterwards, so
		// only the window's tiles stay instantiated.
		for (int i = 0; i < 140; i++)
		{
			for (int j = 0; j < 70; j++)
			{
				if (i < shipGridX - tileRadius || i > shipGridX + tileRadius || j < shipGridY - tileRadius || j > shipGridY + tileRadius)
				{
					if (NewGlobalMap.prefGO[i, j] != null)
					{
						UnityEngine.Object.DestroyImmediate(NewGlobalMap.prefGO[i, j]);
					}
				}
			}
		}
		for (int k = shipGridX - tileRadius; k <= shipGridX + tileRadius; k++)
		{
			// Window cells outside 0..139 or 0..69 are skipped, so windows near the border are
			// clipped.
			if (k >= 0 && k < 140)
			{
				for (int l = shipGridY - tileRadius; l <= shipGridY + tileRadius; l++)
				{
					if (l >= 0 && l < 70)
					{
						if (Mathf.Abs(k) != tileRadius || Mathf.Abs(l) != tileRadius)
						{
							// A prefIndex above zero selects a tile prefab, and cells already
							// holding an instance are left alone. The position is prefOffsetX/Y
							// minus OFFSET, and prefRotate gives the y rotation in degrees.
							if (NewGlobalMap.prefIndex[k, l] > 0 && NewGlobalMap.prefGO[k, l] == null)
							{
								int num7 = NewGlobalMap.prefIndex[k, l];
								if (num7 == 33)
								{
									NewGlobalMap.prefGO[k, l] = UnityEngine.Object.Instantiate<GameObject>(this.CONT_33, new Vector3(NewGlobalMap.prefOffsetX[k, l] - NewGlobalMap.OFFSET.x, 0f, NewGlobalMap.prefOffsetY[k, l] - NewGlobalMap.OFFSET.z), Quaternion.Euler(0f, (float)NewGlobalMap.prefRotate[k, l], 0f));
								}
								else if (num7 == 44)
								{
									NewGlobalMap.prefGO[k, l] = UnityEngine.Object.Instantiate<GameObject>(this.CONT_44, new Vector3(NewGlobalMap.prefOffsetX[k, l] - NewGlobalMap.OFFSET.x, 0f, NewGlobalMap.prefOffsetY[k, l] - NewGlobalMap.OFFSET.z), Quaternion.Euler(0f, (float)NewGlobalMap.prefRotate[k, l], 0f));
								}
								else if (num7 == 52)
								{
									NewGlobalMap.prefGO[k, l] = UnityEngine.Object.Instantiate<GameObject>(this.CONT_52, new Vector3(NewGlobalMap.prefOffsetX[k, l] - NewGlobalMap.OFFSET.x, 0f, NewGlobalMap.prefOffsetY[k, l] - NewGlobalMap.OFFSET.z), Quaternion.Euler(0f, (float)NewGlobalMap.prefRotate[k, l], 0f));
								}
								else if (num7 == 63)
								{
									NewGlobalMap.prefGO[k, l] = UnityEngine.Object.Instantiate<GameObject>(this.CONT_63, new Vector3(NewGlobalMap.prefOffsetX[k, l] - NewGlobalMap.OFFSET.x, 0f, NewGlobalMap.prefOffsetY[k, l] - NewGlobalMap.OFFSET.z), Quaternion.Euler(0f, (float)NewGlobalMap.prefRotate[k, l], 0f));
								}
								else if (num7 == 73)
								{
									NewGlobalMap.prefGO[k, l] = UnityEngine.Object.Instantiate<GameObject>(this.CONT_73, new Vector3(NewGlobalMap.prefOffsetX[k, l] - NewGlobalMap.OFFSET.x, 0f, NewGlobalMap.prefOffsetY[k, l] - NewGlobalMap.OFFSET.z), Quaternion.Euler(0f, (float)NewGlobalMap.prefRotate[k, l], 0f));
								}
								else if (num7 == 95)
								{
									NewGlobalMap.prefGO[k, l] = UnityEngine.Object.Instantiate<GameObject>(this.CONT_95, new Vector3(NewGlobalMap.prefOffsetX[k, l] - NewGlobalMap.OFFSET.x, 0f, NewGlobalMap.prefOffsetY[k, l] - NewGlobalMap.OFFSET.z), Quaternion.Euler(0f, (float)NewGlobalMap.prefRotate[k, l], 0f));
								}
								// Children 0 to 3 of a tile are removed when the prefQ_UP, LEFT,
								// DOWN or RGHT flag respectively is false. Destroy is deferred, so
								// the child indices do not shift between these four calls.
								if (!NewGlobalMap.prefQ_RGHT[k, l])
								{
									UnityEngine.Object.Destroy(NewGlobalMap.prefGO[k, l].transform.GetChild(3).gameObject);
								}
								if (!NewGlobalMap.prefQ_DOWN[k, l])
								{
									UnityEngine.Object.Destroy(NewGlobalMap.prefGO[k, l].transform.GetChild(2).gameObject);
								}
								if (!NewGlobalMap.prefQ_LEFT[k, l])
								{
									UnityEngine.Object.Destroy(NewGlobalMap.prefGO[k, l].transform.GetChild(1).gameObject);
								}
								if (!NewGlobalMap.prefQ_UP[k, l])
								{
									UnityEngine.Object.Destroy(NewGlobalMap.prefGO[k, l].transform.GetChild(0).gameObject);
								}
								// Tiles whose prefCollider is false lose their collider. prefScale
								// then multiplies the prefab's own scale.
								if (!NewGlobalMap.prefCollider[k, l])
								{
									UnityEngine.Object.Destroy(NewGlobalMap.prefGO[k, l].GetComponent<Collider>());
								}
								NewGlobalMap.prefGO[k, l].transform.localScale *= NewGlobalMap.prefScale[k, l];
							}
							else if (NewGlobalMap.prefLocation[k, l].Length > 1 && NewGlobalMap.prefGO[k, l] == null)
							{
								NewGlobalMap.prefGO[k, l] = Location_Load.Instance.LOAD(NewGlobalMap.prefLocation[k, l], new Vector3(NewGlobalMap.GridToWrldX((float)k), 0f, NewGlobalMap.GridToWrldY((float)l)), (float)NewGlobalMap.prefRotate[k, l], false, false);
							}
						}
					}
				}
			}
		}
		// Every IfVisitLocationInOpenWorld command on the current map is checked, not only the
		// event's current step. param_flo[0] and [1] are divided by SCALE_COORD before grid
		// conversion, and param_flo[2] is passed to LOAD.
		foreach (NewEvent newEvent2 in Events.Singletone.NewEventsList)
		{
			for (int m = 0; m < newEvent2.SCR.Count; m++)
			{
				if (newEvent2.SCR[m].type == CommandTypes.IfVisitLocationInOpenWorld)
				{
					if (newEvent2.SCR[m].param_int[0] == SavesManager.Profile.map.currentMapNumber)
					{
						int num8 = NewGlobalMap.WrldToGridX(newEvent2.SCR[m].param_flo[0] / NewGlobalMap.SCALE_COORD);
						int num9 = NewGlobalMap.WrldToGridY(newEvent2.SCR[m].param_flo[1] / NewGlobalMap.SCALE_COORD);
						if (num8 >= shipGridX - eventRadius && num8 <= shipGridX + eventRadius && num9 >= shipGridY - eventRadius && num9 <= shipGridY + eventRadius)
						{
							if (Mathf.Abs(num9) != eventRadius || Mathf.Abs(num8) != eventRadius)
							{
								if (newEvent2.SCR[m].microLocation == null)
								{
									string text2 = newEvent2.SCR[m].param_str[0];
									Vector3 position = new Vector3(newEvent2.SCR[m].param_flo[0] / NewGlobalMap.SCALE_COORD, 0f, newEvent2.SCR[m].param_flo[1] / NewGlobalMap.SCALE_COORD);
									newEvent2.SCR[m].microLocation = Location_Load.Instance.LOAD(text2, position, newEvent2.SCR[m].param_flo[2], false, true);
									// The MicroEvent added here links back to the event and to
									// command index m, so the location knows which step it belongs
									// to.
									newEvent2.SCR[m].microLocation.AddComponent<MicroEvent>();
									MicroEvent component3 = newEvent2.SCR[m].microLocation.GetComponent<MicroEvent>();
									component3.MyEvent = newEvent2;
									component3.MyCMDindex = m;
								}
								// Commands inside the window skip the destroy below; the others
								// have their micro location destroyed.
								continue;
							}
						}
						if (newEvent2.SCR[m].microLocation != null)
						{
							UnityEngine.Object.Destroy(newEvent2.SCR[m].microLocation);
						}
					}
				}
			}
		}
		// Repositioning runs only when no town spawn was used.
		if (!townHighlighted || !NewGlobalMap.MapShowed)
		{
			if (RepositionOfPlayer)
			{
				// Two probes are set up: position2 starts 5.5 above the ship for a downward ray of
				// length 6, and position3 starts at the ship for a ray cast backwards along the
				// visual forward at height 0.02. The ship is first moved 15 units away on each
				// axis, which keeps its own collider out of the rays.
				Vector3 position2 = new Vector3(T_Core.MyShip.transform.position.x, 5.5f, T_Core.MyShip.transform.position.z);
				Vector3 position3 = T_Core.MyShip.transform.position;
				T_Core.MyShip.transform.position -= new Vector3(15f, 15f, 15f);
				int num10 = 0;
				// There are up to 21 tries; a try succeeds when neither ray hits. Otherwise both
				// probes step 3 units forward, so a search that never succeeds ends 63 units
				// ahead. The ship is placed at position3 either way.
				do
				{
					num10++;
					if (!Physics.Raycast(position2, Vector3.down, 6f))
					{
						Vector3 position4 = position3;
						position4.y = 0.02f;
						if (!Physics.Raycast(position4, -T_Core.MyShip.MyNewVisualTransform.forward, 5f))
						{
							break;
						}
					}
					position3 += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
					position2 += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
				}
				while (num10 <= 20);
				T_Core.MyShip.transform.position = position3;
			}
		}
		// In a room with more than one player, a non-master client whose ship is standing still is
		// moved forward by a random 1 to 3 units.
		if (!H_Network.InRoom || PhotonNetwork.countOfPlayers <= 1 || T_Core.MyShip.Ship_CurrentSpeed != 0f || PhotonNetwork.isMasterClient)
		{
			return;
		}
		T_Core.MyShip.transform.position += T_Core.MyShip.MyNewVisualTransform.forward * UnityEngine.Random.Range(1f, 3f);
	}

    /// <summary>
    /// Advances the in-game clock in Profile.map.time by time hours. An hour change (integer part
    /// differs, with 24 mapped to 0) calls OnNextHour once even if several hours are crossed, and
    /// counts down the autosave counter. Each full 24 passed calls NextDay. Example: 23.5 + 1.0 =
    /// 24.5 gives oldHour 23 and newHour 24, which becomes 0; OnNextHour(0) runs, then NextDay runs
    /// and 0.5 is stored.
    /// </summary>
    public static void DayProcAdd(float time, bool CheckEvents)
    {
        float newTime = SavesManager.Profile.map.time;
        int oldHour = (int)newTime;
        newTime += time;
        int newHour = (int)newTime;
        if (newHour >= 24)
        {
            newHour = 0;
        }
        // Weather is updated from here only while the open world is shown. The argument tells it
        // whether an hour passed.
        if (!NewGlobalMap.MapShowed)
        {
            WeatherController.SetWeather(oldHour != newHour);
        }
        if (oldHour != newHour)
        {
            NewGlobalMap.OnNextHour(newHour, CheckEvents);
            // The counter drops by one per hour change, so with saveFrequency 24 a full global
            // save happens every 24 hour changes, after which the counter restarts.
            NewGlobalMap.daysLeftToSave -= 1f;
            if (NewGlobalMap.daysLeftToSave <= 0f)
            {
                H_Core.GLOBAL_SAVE(true, true, true, true);
                NewGlobalMap.daysLeftToSave = NewGlobalMap.saveFrequency;
            }
        }
        while (newTime > 24f)
        {
            // In tournament mode the clock still wraps but NextDay does not run.
            if (!H_Network.TournamentMode)
            {
                NewGlobalMap.singletone.NextDay();
            }
            newTime -= 24f;
        }
        SavesManager.Profile.map.time = newTime;
    }

	/// <summary>
	/// Hourly processing for hour 0..23 from DayProcAdd: shop timers, totem buffs, the compass,
	/// ship healing, the daily auto-heal, artefact power, fights and quests, then the clock label.
	/// </summary>
	private static void OnNextHour(int Hours, bool CheckEvents)
	{
		PartInShopManager.Singleton.HourPass();
		NewControlling.singletone.UpdateViolinUseFiller();
		
		bool save = false;
		
		// Each positive totem buff loses one hour. The buff panel refreshes only when at least one
		// buff changed.
		for (int i = 0; i < SavesManager.Profile.totemBuffs.Length; i++)
		if (SavesManager.Profile.totemBuffs[i].Get() > 0)
		{
			SavesManager.Profile.totemBuffs[i] -= 1;
			save = true;
		}
		
		if (save)
		{
			ConfigPanel.Singleton.RefreshBufs();
		}
		
		if(!MapShowed)
		{
			if(Compass.Instance == null)
			{
				Debug.LogError("Compas instance is null! wtf??");
			}
			else
			{
				Compass.Instance.CheckNearestPoints();
			}
		}
		if (!T_Core.MyShip.DEFEATED)
		{
			T_Core.HEAL_SHIP(false);
		}
		// healToday resets during hours 0 to 5. The first later hour with no fight UI and no
		// colossus attack runs PerformAutoHeal, so there is at most one attempt between resets.
		if (Hours <= 5)
		{
			NewGlobalMap.healToday = false;
		}
		if (Hours > 5 && !NewGlobalMap.healToday && !NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)
		{
			NewGlobalMap.healToday = true;
			NewGlobalMap.PerformAutoHeal();
		}
		if (CheckEvents)
		{
			// Artefact power gains 5 per hour on the map and 10 in the open world, capped at
			// __ArtefMagicMax; for example, 97 with a max of 100 becomes 100 on the map.
			SavesManager.Profile.currentArtefactPower += (MapShowed ? 5 : 10);
			if(SavesManager.Profile.currentArtefactPower > ConfigPanel.__ArtefMagicMax)
			{
				SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
			}
			NewControlling.singletone.CheckArtefactEnabing();
		}
		// Fights and quests are skipped in tournament mode, but the label still updates; for
		// example, hour 7 shows "7:00".
		if (!H_Network.TournamentMode)
		{
			NewGlobalMap.ProcessFights();
			NewGlobalMap.ProcessQuests(CheckEvents);
		}
		NewGlobalMap.singletone.Timer.text = Hours.ToString("0") + ":00";
	}

    /// <summary>
    /// Runs only on the map while at least one fight bar is counted. Each of the three active bars
    /// with a positive skip speed loses that speed from its skip value every hour. At zero or
    /// below, its button is disabled. Once per bar (guarded by the -145 target), morale drops
    /// unless the skip colour equals skipAllay1, and the bar's event is sent back.
    /// </summary>
    private static void ProcessFights()
    {
        if (Events.FightBAR_cnt != 0 && NewGlobalMap.MapShowed)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Events.Singletone.FightBAR[i].activeSelf)
                {
                    if (Events.Singletone.FightBAR_skipSpeed[i] > 0f)
                    {
                        Events.Singletone.FightBAR_skipValue[i] -= Events.Singletone.FightBAR_skipSpeed[i];
                        if (Events.Singletone.FightBAR_skipValue[i] <= 0f)
                        {
                            Events.Singletone.FightBAR_icon[i].GetComponent<Button>().interactable = false;
                            if (Events.Singletone.FightBAR_appearTARG[i] != -145f)
                            {
                                Events.Singletone.FightBAR_appearTARG[i] = -145f;
                                if (Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1)
                                {
                                    NewControlling.singletone.ChangeMorale(-1, -2, -2);
                                }
                                if (Events.Singletone.FightBar_event[i] != null)
                                {
                                    Events.Singletone.FightBar_event[i].Answer_BACK = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts hours for enabled events whose current step is WaitHours. The saved counter gains 1
    /// per hour on the map and 2 in the open world. When the step waits and the counter exceeds
    /// param_int[0], the event moves forward. Example: param_int[0] 3 on the map fires after the
    /// fourth hour (4 &gt; 3).
    /// </summary>
    public static void ProcessQuests(bool CheckEvents)
    {
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            if (newEvent.ENABLE.Get() == 1)
            {
                int num = newEvent.EXE.Get();
                if (num >= newEvent.SCR.Count || newEvent.SCR[num].type != CommandTypes.WaitHours)
                {
                    continue;
                }
                newEvent.SCR[num].param_int_save += 1;
                if (!NewGlobalMap.MapShowed)
                {
                    newEvent.SCR[num].param_int_save += 1;
                }
                if (newEvent.SCR[num].WAIT && newEvent.SCR[num].param_int_save.Get() > newEvent.SCR[num].param_int[0] && CheckEvents)
                {
                    // Clearing CheckEvents lets only one waiting event advance per hour, and it
                    // also skips the general refresh at the end of this method.
                    CheckEvents = false;
                    newEvent.Answer_FORVARD = true;
                    // The event point refresh for the advanced event runs only with no colossus
                    // attack and no aggroed enemy; the small icons refresh either way.
                    if (ColossusAttack.AttackCount == 0 && NewControlling.EnemyInAGR == null)
                    {
                        Events.Singletone.NEW_DisablingEnablingEventsPoint(newEvent, NewControlling.EnemyInAGR == null &&
                            !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf &&
                            !MicroEvent.ANY_MICRO_EVENT, false, "", "");
                    }
                    Events.Singletone.Refresh_small_icons(null);
                    continue;
                }
            }
        }
        // Runs when CheckEvents is still true and no colossus attack is active. Active micro
        // events block the refresh only in the open world, not on the map.
        if (CheckEvents && ColossusAttack.AttackCount == 0)
        {
            Events.Singletone.NEW_DisablingEnablingEventsPoint(null,
                    NewControlling.EnemyInAGR == null && 
                    !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf &&
                    (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed), false, "", "");
        }
    }

    /// <summary>
    /// Attempts to turn one wounded crew member into a healthy one. The check passes when
    /// Random.Range(0, 100), which returns 0..99, is at most healAuto * 20. Level 1 passes for 21
    /// of 100 values and level 5 always passes.
    /// </summary>
    private static void PerformAutoHeal()
    {
        if ((int)SavesManager.Skills.healAuto == 0)
        {
            return;
        }
        if (UnityEngine.Random.Range(0, 100) > (int)SavesManager.Skills.healAuto * 20)
        {
            return;
        }
        // Ranks 1 to 5 are tried in order, and the method returns after the first conversion, so
        // at most one member is healed per call and lower ranks go first.
        for (int i = 1; i <= 5; i++)
        {
            int woundedCount = 0;
            int woundedSysIndex = -1;
            if (i == 1)
            {
                woundedSysIndex = TowarListLoad.TEAM_rank_Wund1._SysIndex;
            }
            else if (i == 2)
            {
                woundedSysIndex = TowarListLoad.TEAM_rank_Wund2._SysIndex;
            }
            else if (i == 3)
            {
                woundedSysIndex = TowarListLoad.TEAM_rank_Wund3._SysIndex;
            }
            else if (i == 4)
            {
                woundedSysIndex = TowarListLoad.TEAM_rank_Wund4._SysIndex;
            }
            else if (i == 5)
            {
                woundedSysIndex = TowarListLoad.TEAM_rank_Wund5._SysIndex;
            }
            if (woundedSysIndex != -1)
            {
                woundedCount = SavesManager.Profile.GetTowarCountUNIVERSAL(woundedSysIndex, 0);
            }
            if (woundedCount != 0)
            {
                Tovar tovar = null;
                bool healBoarding = false;
                bool healCannon = true;
                bool healSail = false;
                // Picks the role to fill. Efective_Parus and Efective_Case compete only when in
                // [0.01, 1000), and the lower one wins. A boarding crew count of 1 to 4 overrides
                // both with the value 70. Example: Parus 0.6, Case 0.4 and boarding count 3 give
                // 70, so boarding is healed. With no candidate the value stays 1000, nothing
                // matches, and healCannon's initial true selects the cannon role.
                float lowestEfficiency = 1000f;
                int towarCountTypeUNIVERSAL = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
                if (ConfigPanel.Efective_Parus < lowestEfficiency && ConfigPanel.Efective_Parus >= 0.01f)
                {
                    lowestEfficiency = ConfigPanel.Efective_Parus;
                }
                if (ConfigPanel.Efective_Case < lowestEfficiency && ConfigPanel.Efective_Case >= 0.01f)
                {
                    lowestEfficiency = ConfigPanel.Efective_Case;
                }
                if (towarCountTypeUNIVERSAL < 5 && towarCountTypeUNIVERSAL >= 1)
                {
                    lowestEfficiency = 70f;
                }
                // Equal values resolve in the order sail, then case, then boarding.
                if (ConfigPanel.Efective_Parus == lowestEfficiency)
                {
                    healSail = true;
                    healCannon = false;
                    healBoarding = false;
                }
                else if (ConfigPanel.Efective_Case == lowestEfficiency)
                {
                    healSail = false;
                    healCannon = true;
                    healBoarding = false;
                }
                else if (70f == lowestEfficiency)
                {
                    healSail = false;
                    healCannon = false;
                    healBoarding = true;
                }
                if (healBoarding)
                {
                    if (i == 1)
                    {
                        tovar = TowarListLoad.TEAM_rank_A1;
                    }
                    if (i == 2)
                    {
                        tovar = TowarListLoad.TEAM_rank_A2;
                    }
                    if (i == 3)
                    {
                        tovar = TowarListLoad.TEAM_rank_A3;
                    }
                    if (i == 4)
                    {
                        tovar = TowarListLoad.TEAM_rank_A4;
                    }
                    if (i == 5)
                    {
                        tovar = TowarListLoad.TEAM_rank_A5;
                    }
                }
                else if (healSail)
                {
                    if (i == 1)
                    {
                        tovar = TowarListLoad.TEAM_rank_P1;
                    }
                    if (i == 2)
                    {
                        tovar = TowarListLoad.TEAM_rank_P2;
                    }
                    if (i == 3)
                    {
                        tovar = TowarListLoad.TEAM_rank_P3;
                    }
                    if (i == 4)
                    {
                        tovar = TowarListLoad.TEAM_rank_P4;
                    }
                    if (i == 5)
                    {
                        tovar = TowarListLoad.TEAM_rank_P5;
                    }
                }
                else if (healCannon)
                {
                    if (i == 1)
                    {
                        tovar = TowarListLoad.TEAM_rank_C1;
                    }
                    if (i == 2)
                    {
                        tovar = TowarListLoad.TEAM_rank_C2;
                    }
                    if (i == 3)
                    {
                        tovar = TowarListLoad.TEAM_rank_C3;
                    }
                    if (i == 4)
                    {
                        tovar = TowarListLoad.TEAM_rank_C4;
                    }
                    if (i == 5)
                    {
                        tovar = TowarListLoad.TEAM_rank_C5;
                    }
                }
                if (tovar != null)
                {
                    // One healthy unit of the chosen role and rank is added and one wounded unit
                    // of that rank is removed, with a "+1" notification.
                    SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, 1, 0, false, false);
                    SavesManager.Profile.DecTowarUNIVERSAL(woundedSysIndex, 1, 0);
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 3f, false, "+1", false, false, true, -1, false);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Map x to grid column: (x + 2.21) / 0.0318, rounded and clamped to 0..139. Examples: 0 gives
    /// 69.497, rounded to 69; -2.21 gives 0; 2.2044 gives 138.8, rounded to 139.
    /// </summary>
    public static int WrldToGridX(float wrldX)
    {
        int num = Mathf.RoundToInt((wrldX + 2.21f)/ 0.0318f);
        if (num < 0)
        {
            num = 0;
        }
        else if (num > 139)
        {
            num = 139;
        }
        return num;
    }

    /// <summary>
    /// Map y to grid row: (y + 1.07) / 0.031, rounded and clamped to 0..69. Examples: 0 gives
    /// 34.52, rounded to 35; 1.066 gives 68.9, rounded to 69.
    /// </summary>
    public static int WrldToGridY(float wrldY)
    {
        int num = Mathf.RoundToInt((wrldY + 1.07f) / 0.031f);
        if (num < 0)
        {
            num = 0;
        }
        else if (num > 69)
        {
            num = 69;
        }
        return num;
    }

    /// <summary>
    /// Truncating variant: the quotient is cast to int instead of rounded, so a column n covers map
    /// x from GridToWrldX(n) up to GridToWrldX(n + 1). GlobalMapSwimming uses these for its
    /// passability test.
    /// </summary>
    public static int RealWrldToGridX(float wrldX)
    {
        int num = (int)((wrldX + 2.21f) / 0.0318f);
        if (num < 0)
        {
            num = 0;
        }
        else if (num > 139)
        {
            num = 139;
        }
        return num;
    }

    /// <summary>
    /// Row version: y 0 gives 34.52, truncated to 34, where WrldToGridY gives 35.
    /// </summary>
    public static int RealWrldToGridY(float wrldY)
    {
        int num = (int)((wrldY + 1.07f) / 0.031f);
        if (num < 0)
        {
            num = 0;
        }
        else if (num > 69)
        {
            num = 69;
        }
        return num;
    }

    /// <summary>
    /// Inverse mapping with no rounding or clamping; fractional cells give points inside a cell.
    /// Examples: 69 gives -0.0158 and 69.5 gives 0.0001.
    /// </summary>
    public static float GridToWrldX(float grid)
    {
        return grid * 0.0318f - 2.21f;
    }

    /// <summary>
    /// Row inverse: 35 gives 35 * 0.031 - 1.07 = 0.015.
    /// </summary>
    public static float GridToWrldY(float grid)
    {
        return grid * 0.031f - 1.07f;
    }

    /// <summary>
    /// Registers the singleton and deactivates the map object at once. OnMapShow and OnMapClose
    /// then toggle it, so Update and ShipMapMovement run only while the map is visible. seaIslands
    /// gets three empty slots.
    /// </summary>
    private void Awake()
    {
        NewGlobalMap.singletone = this;
        NewGlobalMap.singletone.gameObject.SetActive(false);
        this.seaIslands = new GameObject[3];
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnLanguageChanged()
    {
        RefreshDate();
    }

    /// <summary>
    /// Unsubscribes the handler added in Awake, so the static event holds no reference to a
    /// destroyed map.
    /// </summary>
    private void OnDestroy()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    /// <summary>
    /// Runs behind the black screen after ShowMap(true). It leaves an open market panel, restores a
    /// sunk ship, clears open-world ships and content, switches camera and music, freezes the
    /// ship's physics and activates the map. It then places the marker, refreshes events, saves,
    /// and re-randomizes ghost ships.
    /// </summary>
    private void OnMapShow()
    {
        if (NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
        {
            ConfigPanel.Singleton.Call_BACK();
        }

        Log.Out(Log.Lvl.GamePlayEvent, "Map Showed.");
        // A destroyed ship is un-sunk and returned to local height 0 before the flag is cleared.
        if (T_Core.MyShip != null && T_Core.MyShip.WasDestroyed)
        {
            Buoyancy component = T_Core.MyShip.GetComponent<Buoyancy>();
            if (component != null)
            {
                component.Sink(false);
                Vector3 localPosition = component.gameObject.transform.localPosition;
                localPosition.y = 0f;
                component.gameObject.transform.localPosition = localPosition;
            }
            T_Core.MyShip.WasDestroyed = false;
        }
        Ship.ClearShips();
        if (NEW_UI_aditional.singletne != null)
        {
            NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);
            this.ClearOpenWorld();
            NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
        }
        NewControlling.SetZoom(false);
        H_camera.ChangeCamera("H_Camera_Map");
        NewGlobalMap.MapShowed = true;
        if (NEW_UI_aditional.singletne != null && H_Network.InRoom)
        {
            H_Network.singletone.SetChatButtonActivityMobile(true);
        }
        // Range(0, 100) > 50 holds for 49 of the 100 values, which picks track 2; otherwise track
        // 11 plays.
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            H_Sound_Music.playTrack(2);
        }
        else
        {
            H_Sound_Music.playTrack(11);
        }
        if (T_Core.MyShip != null)
        {
            // The ship is non-colliding and kinematic while the map is shown; OnMapClose undoes
            // both.
            T_Core.MyShip.GetComponent<Collider>().enabled = false;
            T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        }
        NewGlobalMap.singletone.gameObject.SetActive(true);
        WeatherController.SetWeather(false);
        this.RefreshDate();
        Explore.DestroySeaContent();
        if (T_Core.MyShip != null && T_Core.MyShip.DEFEATED)
        {
            T_Core.HEAL_SHIP(false);
        }
        if (this.MapAditionalFunc != null)
        {
            this.MapAditionalFunc();
        }
		
        // The marker is recomputed from the ship's world position except when the map is changing,
        // the marker equals the saved respawn point, or the ship's x or z is exactly 0. OnMapClose
        // sets both to 0 when the map was left without movement. Example: ship x 0.1 with OFFSET.x
        // 160 gives 160.1 / 320 = 0.5003.
        if (!this.ItsMapChanging && this.ShipPoint.position != new Vector3(SavesManager.Profile.respawnPosX, 0f, SavesManager.Profile.respawnPosY) && T_Core.MyShip != null && T_Core.MyShip.transform.position.x != 0f && T_Core.MyShip.transform.position.z != 0f)
        {
            Vector3 vector3 = (T_Core.MyShip.transform.position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD;
            vector3.y = 0f;
            this.ShipPoint.position = vector3;
            this.ShipPointVirtual = vector3;
        }
        int num = NewGlobalMap.WrldToGridX(this.ShipPoint.position.x);
        int num2 = NewGlobalMap.WrldToGridY(this.ShipPoint.position.z);
        // This check applies when the marker's cell is not 0 and lies at least one cell from the
        // border. The cell and its eight neighbours are counted; 6 or more non-zero cells start a
        // search of up to 99 rows, in decreasing row order in the same column, for the first 0
        // cell, and both marker positions move there. Example: the cell plus 5 non-zero neighbours
        // counts 6.
        if (NewGlobalMap.grid[num, num2] != 0 && num >= 1 && num <= 138 && num2 >= 1 && num2 <= 68)
        {
            Debug.Log("ONLANDGRID");
            int num3 = 1;
            if (NewGlobalMap.grid[num - 1, num2 - 1] != 0)
            {
                num3++;
            }
            if (NewGlobalMap.grid[num - 1, num2] != 0)
            {
                num3++;
            }
            if (NewGlobalMap.grid[num - 1, num2 + 1] != 0)
            {
                num3++;
            }
            if (NewGlobalMap.grid[num + 1, num2 - 1] != 0)
            {
                num3++;
            }
            if (NewGlobalMap.grid[num + 1, num2] != 0)
            {
                num3++;
            }
            if (NewGlobalMap.grid[num + 1, num2 + 1] != 0)
            {
                num3++;
            }
            if (NewGlobalMap.grid[num, num2 - 1] != 0)
            {
                num3++;
            }
            if (NewGlobalMap.grid[num, num2 + 1] != 0)
            {
                num3++;
            }
            if (num3 >= 6)
            {
                Debug.Log("NEED RESQUE");
                for (int i = 1; i < 100; i++)
                {
                    if (NewGlobalMap.grid[num, num2 - i] == 0)
                    {
                        Transform shipPoint = this.ShipPoint;
                        Vector3 position;
                        shipPoint.position = (position = new Vector3(NewGlobalMap.GridToWrldX((float)num), 0f, NewGlobalMap.GridToWrldY((float)(num2 - i))));
                        this.ShipPointVirtual = position;
                        break;
                    }
                }
            }
        }
        // The marker's z rotation is -heading - 90, and OnMapClose applies the inverse. For
        // example, heading 30 gives z -120.
        this.ShipPoint.localRotation = Quaternion.Euler(0f, 0f, -T_Core.MyShip.Ship_RotationCurr360 - 90f);
        NewGlobalMap.FallowShip = true;
        if (Events.Singletone != null)
        {
            Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
            Events.Singletone.Refresh_small_icons(null);
        }
        Explore.DestroySeaContent();
        if (ConfigPanel.Singleton != null)
        {
            ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
            ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
            // Saves fully on every map open, after event points were refreshed.
            H_Core.GLOBAL_SAVE(true, true, true, true);
            ConfigPanel.Singleton.CurrentHelpDataMobile = this.HelpData;
        }
        if (MapController.Instance != null)
        {
            MapController.Instance.HideIslands();
        }
        if (NEW_UI_aditional.singletne != null && !NEW_UI_aditional.singletne.UI_RateMeDialog.gameObject.activeSelf)
        {
            this.TryToShowOffers();
        }
        // Resetting the touch timer keeps a press held while the map opened from counting as a
        // long press.
        this.checkTouchTime = false;
        this.touchDownTime = Time.time;
        H_Core.GhostShipsTestLaunch(true);
        if (Events.Singletone.ghostControllers != null)
        {
            foreach (GhostShipsEventController ghostShipsEventController in Events.Singletone.ghostControllers)
            {
                if (ghostShipsEventController != null)
                {
                    Log.OutDebug("!!!!!!!!! Randomize ghost ships");
                    ghostShipsEventController.RandomizePosition();
                }
            }
        }
    }

    /// <summary>
    /// Cancels path building: it clears the track, then sets GainEnding so that MapCreatePath is
    /// not called until ClearMapTrack resets it.
    /// </summary>
    private void StopCreatingPath()
    {
        NewGlobalMap.ClearMapTrack();
        NewGlobalMap.DraggingFlag = false;
        this.isShipSelected = false;
        this.pathBuilding = false;
        NewGlobalMap.FallowShip = true;
        NewGlobalMap.GainEnding = true;
    }

    public void HideOffers()
    {
    }

    public void TryToShowOffers()
    {
    }

    /// <summary>
    /// Runs behind the black screen after ShowMap(false) and restores the open world. After map
    /// movement, the heading comes from the marker (-z - 90), OFFSET comes from the marker, and the
    /// ship is put at 0.1, 0.1 before OpenWorld runs with repositioning and spawning. Without
    /// movement, the ship goes to 0, 0 and OpenWorld runs without them. PrepareOFFSET must come
    /// first, because OpenWorld converts the ship's position with OFFSET.
    /// </summary>
    private void OnMapClose()
    {
        Log.Out(Log.Lvl.GamePlayEvent, "Map Closed.");
        NewControlling.PointTarget = false;
        NewControlling.singletone.TrackHlight.Stop();
        NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);
        H_Core.SetSlowMo(1f);
        NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
        AccumDmgRefresh.Play_Discover_Music();
        T_Core.LAST_VALUE = SavesManager.Profile.allSlotsEqIndx[0].Get();
        H_camera.ChangeCamera("H_Camera_Main");
        if (NewGlobalMap.AnyMapMovement)
        {
            // Stores the marker in world units (map times 320); for example, map x 0.5 gives 160.
            NewGlobalMap.OpenWrldLastCrd = this.ShipPoint.position * NewGlobalMap.SCALE_COORD;
            Quaternion localRotation = this.ShipPoint.localRotation;
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, -localRotation.eulerAngles.z - 90f, 0f);
            T_Core.MyShip.Ship_RotationCurr360 = T_Core.MyShip.transform.rotation.eulerAngles.y;
            this.PrepareOFFSET();
            Vector3 position = T_Core.MyShip.transform.position;
            position.x = 0.1f;
            position.z = 0.1f;
            T_Core.MyShip.transform.position = position;
            this.OpenWorld(true, true);
        }
        else
        {
            this.PrepareOFFSET();
            Vector3 position2 = T_Core.MyShip.transform.position;
            position2.x = 0f;
            position2.z = 0f;
            T_Core.MyShip.transform.position = position2;
            this.OpenWorld(false, false);
        }
        NewGlobalMap.AnyMapMovement = false;
        // MapShowed is cleared only after OpenWorld, whose town spawn step depends on it.
        NewGlobalMap.MapShowed = false;
        if (this.MapAditionalFunc != null)
        {
            this.MapAditionalFunc();
            NewControlling.ResetTimers();
            NewControlling.singletone.UpdateMyShip();
        }
        Auto_camera.singletone.transform.position = T_Core.MyShip.transform.position;
        Auto_camera.MidPointSmooth = T_Core.MyShip.transform.position;
        H_camera.CurCamera.PaningX = (H_camera.CurCamera.PaningX_targ = T_Core.MyShip.transform.position.x);
        H_camera.CurCamera.PaningZ = (H_camera.CurCamera.PaningZ_targ = T_Core.MyShip.transform.position.z);
        T_Core.MyShip.ClearPFX_caller();
        ConfigPanel.CalculateShipParametrs(false, true);
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();
        NewControlling.singletone.SetAmunition(SavesManager.Profile.selectedAmunition_index, false);
        // Both broadside reload timers start at 85% of the current reload speed.
        T_Core.MyShip.AUTO_reload_left = ConfigPanel.__ReloadSpeed * 0.85f;
        T_Core.MyShip.AUTO_reload_right = ConfigPanel.__ReloadSpeed * 0.85f;
        NewControlling.WIDE = ConfigPanel.__ShootZone_Wide * 0.1f;
        NewControlling.singletone.SetPrecission();
        T_Core.MyShip.sinkin = 0f;
        T_Core.MyShip.GetComponent<Collider>().enabled = true;
        // Re-enables the collider and dynamic physics that OnMapShow switched off.
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;
        NewGlobalMap.singletone.gameObject.SetActive(false);
        NewControlling.singletone.ArtefactPower.value = ((float)SavesManager.Profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax);
        NewControlling.singletone.CheckArtefactEnabing();
        H_Core.GLOBAL_SAVE(true, true, true, true);
        ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
        if (!Events.InTown)
        {
            this.TryToShowOffers();
        }
    }

    /// <summary>
    /// OFFSET becomes the marker's map position times SCALE_COORD with y dropped, so a ship at the
    /// world origin corresponds to the marker. Example: marker (0.5, 0, -0.2) gives OFFSET (160, 0,
    /// -64), and world x 0 maps back to (0 + 160) / 320 = 0.5.
    /// </summary>
    public void PrepareOFFSET()
	{
		OFFSET = ShipPoint.position * SCALE_COORD;
		OFFSET.y = 0f;
	}
	
    /// <summary>
    /// The callback and the map-change flag are stored on every call, but a transition starts only
    /// when Show differs from MapTargetShowed. The callback later runs inside OnMapShow or
    /// OnMapClose. When opening with NewControlling.singletone null, MapTargetShowed is still set
    /// but no black screen starts.
    /// </summary>
    public void ShowMap(bool Show, H_Core.H_delegate MapAditionalFunc = null, bool ItsMapChanging = false)
    {
        this.MapAditionalFunc = MapAditionalFunc;
        this.ItsMapChanging = ItsMapChanging;

        if (Show != NewGlobalMap.MapTargetShowed)
        {
            ColossusAttack.AttackCount = 0;
            if (ConfigPanel.Singleton != null)
            {
                ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
            }
            if (T_Core.MyShip != null)
            {
                T_Core.MyShip.Ship_RotationChange = 0f;
            }
            H_Core.DisableTimeScale();
            NewGlobalMap.MapTargetShowed = Show;
            if (Show)
            {
                if (NewControlling.singletone != null)
                {
                    NewControlling.singletone.LinkToIt(-1);
                    Explore.PlayerExitFromLocation = false;
                    Events.LockFightInOpenWorld = 0f;
                    PointOnMap.ClickedTown = false;
                    if (T_Core.MyShip != null)
                    {
                        // A destroyed ship counts as map movement, so closing the map later takes
                        // OnMapClose's repositioning branch.
                        if (T_Core.MyShip.WasDestroyed)
                        {
                            NewGlobalMap.AnyMapMovement = true;
                        }
                        else
                        {
                            NewGlobalMap.AnyMapMovement = false;
                        }
                    }
                    NewGlobalMap.AllowSpounLoot = false;
                    if (NewControlling.singletone != null)
                    {
                        NewControlling.singletone.ExitMouseLook();
                    }
                    // Opening the map resets every town service flag, sets the offer value to 1
                    // and sets the save index to -1.
                    Events.InTown = false;
                    Events.InTown_serv_repair = false;
                    Events.InTown_serv_reconfig = false;
                    Events.InTown_serv_storage = false;
                    Events.InTown_serv_market = false;
                    Events.InTown_serv_OFFER = 1f;
                    Events.InTown_SAVEINDEX = -1;
                    Events.InTown_serv_tabern = false;
                    if (H_Core.DLC_TOWN && ConfigPanel.Singleton != null)
                    {
                        ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
                        ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
                    }
                    if (T_Core.MyShip != null)
                    {
                        // Crew HP is refilled to its maximum when the map opens.
                        T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
                    }
                    H_Core.SetSlowMo(1f);
                    if (H_Network.singletone != null)
                    {
                        H_Network.singletone.CheckConnection();
                    }
                    H_Sound_Music.PlayClipAt(this.MapSound, Vector3.zero, 1f, 100f, 1000f);
                    H_Sound_Music.playTrack(-1);
                    H_blackScreen.CallBlackScreen(new H_Core.H_delegate(this.OnMapShow));
                    return;
                }
            }
            else
            {
                H_Sound_Music.playTrack(-1);
                H_Sound_Music.PlayClipAt(this.MapSound, Vector3.zero, 1f, 100f, 1000f);
                H_blackScreen.CallBlackScreen(new H_Core.H_delegate(this.OnMapClose));
            }
        }
    }

    /// <summary>
    /// Daily processing from DayProcAdd covers team pay, event block timers, the date and deposits.
    /// Pay adds half of cnt_summ, another half when morale is below 66, and a third half when it is
    /// below 33. With integer division, cnt_summ 101 and morale 20 add 50 three times, which is
    /// 150.
    /// </summary>
    public void NextDay()
    {
        if (Team_managment_new.cnt_summ == 0)
        {
            Team_managment_new.singletone.Refresh();
        }
        SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        if (NewControlling.singletone.CurrentMorale < 66f)
        {
            SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        }
        if (NewControlling.singletone.CurrentMorale < 33f)
        {
            SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        }
        NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            // DaysTo_Block counts down once per day; at 0 the event is disabled, and non-legend
            // events also hide each command's visual. DaysTo_Unblock reaching 0 enables the event.
            // Counters already at 0 are left alone.
            if (newEvent.DaysTo_Block.Get() > 0)
            {
                newEvent.DaysTo_Block -= 1;
                if (newEvent.DaysTo_Block.Get() == 0)
                {
                    newEvent.ENABLE.Set(0);
                    if (!newEvent.IS_LEGEND)
                    {
                        for (int i = 0; i < newEvent.SCR.Count; i++)
                        {
                            if (newEvent.SCR[i].visualComponent != null)
                            {
                                newEvent.SCR[i].visualComponent.SetActive(false);
                            }
                        }
                    }
                }
            }
            if (newEvent.DaysTo_Unblock.Get() > 0)
            {
                newEvent.DaysTo_Unblock -= 1;
                if (newEvent.DaysTo_Unblock.Get() == 0)
                {
                    newEvent.ENABLE.Set(1);
                }
            }
        }
        int date = SavesManager.Profile.map.IncreaseDate();
        // Deposits are calculated when the new day number is 1, 8, 16 or 23.
        switch (date)
        {
            case 1:
            case 8:
            case 16:
            case 23:
                SavesManager.Profile.CalculateDeposit();
                break;
        }
        this.RefreshDate();
    }

    public void RefreshDate()
    {
        this.DateOutput.text = SavesManager.Profile.map.GetDate();
    }

    /// <summary>
    /// Hides every waypoint sprite and the selection, and resets MyWay, lastPointWrite, SwimTo and
    /// GainEnding, so the next path writes from index 0 and MapCreatePath runs again.
    /// </summary>
    public static void ClearMapTrack()
    {
        for (int i = 0; i < NewGlobalMap.singletone.WayPoints.Length; i++)
        {
            NewGlobalMap.singletone.WayPoints[i].gameObject.SetActive(false);
        }
        NewGlobalMap.MyWay.Clear();
        NewGlobalMap.lastPointWrite = 0;
        NewGlobalMap.SwimTo = 0;
        NewGlobalMap.GainEnding = false;
        NewGlobalMap.singletone.MySelection.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Shows the hint at the pointer's plane hit, only outside tournament mode. HintOnMapGamepad
    /// below uses Drag_targ and runs only when TournamentMode is set.
    /// </summary>
    public void HintOnMap()
	{
		if (!H_Network.TournamentMode)
		{
			ShowUnderCursorInfo(new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z));
		}
	}
	
	public void HintOnMapGamepad()
	{
		if (H_Network.TournamentMode)
		{
			ShowUnderCursorInfo(new Vector2(this.Drag_targ.x, this.Drag_targ.y));
		}
	}

    /// <summary>
    /// Long-press handler. It clamps the point to the map bounds (±2.2044 by ±1.066) and opens the
    /// town panel for each visible town whose current step is a Town command within squared
    /// distance 0.014 (about 0.118 units). When several match, the last one in the list fills the
    /// panel.
    /// </summary>
    private void ShowTownInfo(Vector2 cursorPos)
    {
        cursorPos.x = Mathf.Clamp(cursorPos.x, -2.2044f, 2.2044f);
        cursorPos.y = Mathf.Clamp(cursorPos.y, -1.066f, 1.066f);
        Vector3 b = new Vector3(cursorPos.x, 0f, cursorPos.y);

        foreach (NewEvent ev in Events.Singletone.NewEventsList)
        {
            int num = ev.EXE.Get();
            if (num >= ev.SCR.Count)
                continue;

            var scr = ev.SCR[num];
            if (scr.type == CommandTypes.Town && scr.visualComponent != null && scr.visualComponent.activeSelf)
            {
                if ((scr.visualComponent.transform.position - b).sqrMagnitude < 0.014f)
                {
                    NEW_UI_aditional.singletne.townInfo.SetActive(true);
                    TownInfoItems.singletone.SetCaption(H_Localization.GetTextLang(ev.NAME, ""));
                    TownInfoItems.singletone.UpdateItems(ev);
                }
            }
        }
    }

    /// <summary>
    /// Builds the hint list at the pointer from three sources. The first is an event whose current
    /// step, or next step when that one is IfVisitLocationInOpenWorld, is an IF or WAIT command
    /// near the pointer. The second is events whose pending steps refer to the town event there.
    /// The third is fixed land locations tied to specific quest steps.
    /// </summary>
    private void ShowUnderCursorInfo(Vector2 cursorPos)
    {
        cursorPos.x = Mathf.Clamp(cursorPos.x, -2.2044f, 2.2044f);
        cursorPos.y = Mathf.Clamp(cursorPos.y, -1.066f, 1.066f);
        Vector3 vector = new Vector3(cursorPos.x, 0f, cursorPos.y);
        // LastCursorVec3 lets GetCurrentPos skip rebuilding the list while the pointer stays near
        // this point.
        this.LastCursorVec3 = vector;
        this.QwestListText.text = string.Empty;
        this.QwestList.position = vector + new Vector3(0f, 0.12f, 0.08f);
        this.QwestListShadow.position = vector + new Vector3(0f, 0f, 0.18f);
        Vector3 v = default(Vector3);
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            // Events with the ID "Frac_5_A2" are never listed.
            if (newEvent.ENABLE.Get() == 1 && newEvent.ShowOnMap && newEvent.ID != "Frac_5_A2")
            {
                // flag holds when the next step exists, is not the last step, and is
                // IfVisitLocationInOpenWorld. For SCR.Count 5, EXE 2 qualifies (3 < 4) and EXE 3
                // does not.
                bool flag = newEvent.EXE.Get() + 1 < newEvent.SCR.Count - 1 && newEvent.SCR[newEvent.EXE.Get() + 1].type == CommandTypes.IfVisitLocationInOpenWorld;
                // flag2 marks legend events in that state; either flag skips the cross-event scan
                // below.
                bool flag2 = newEvent.IS_LEGEND & flag;
                string text = string.Empty;
                // An EXE past the end skips the event entirely, including the land-location check
                // at the end of the loop body.
                if (newEvent.SCR.Count - 1 < newEvent.EXE.Get())
                {
                    continue;
                }
                CMD cmd = newEvent.SCR[newEvent.EXE.Get()];
                bool flag3 = false;
                if (flag)
                {
                    cmd = newEvent.SCR[newEvent.EXE.Get() + 1];
                }
                if (cmd.IF || cmd.WAIT)
                {
                    CommandTypes type = cmd.type;
                    switch (type)
                    {
                        // A ghost fight tests the pointer only against ghost controllers belonging
                        // to this event.
                        case CommandTypes.GhostPlayerFight:
                            foreach (GhostShipsEventController ghostShipsEventController in Events.Singletone.ghostControllers)
                            {
                                if (ghostShipsEventController.Eve.ID == newEvent.ID && ghostShipsEventController.TestPosition(vector))
                                {
                                    text = H_Localization.GetTextLang(newEvent.NAME, "");
                                }
                            }
                            break;
                        case CommandTypes.Fight:
                        case CommandTypes.PlayerFight:
                        case CommandTypes.IfVisitLocationInOpenWorld:
                        case CommandTypes.MultiPhaseSeaBattle:
                            // All distance tests here use squared magnitude 0.014, about 0.118 map
                            // units.
                            if (cmd.visualComponent != null && cmd.visualComponent.activeSelf
                                && (cmd.visualComponent.transform.position - vector).sqrMagnitude < 0.014f)
                            {
                                text = H_Localization.GetTextLang(newEvent.NAME, "");
                            }
                            break;

                        case CommandTypes.IfVisitSomeTowns:
                            {
                                for (int j = 0; j < cmd.param_event.Count; j++)
                                {
                                    // Only towns not yet marked visited in param_bool count.
                                    if (cmd.param_event[j].SCR[0].visualComponent.activeSelf && !cmd.param_bool[j])
                                    {
                                        if ((cmd.param_event[j].SCR[0].visualComponent.transform.position - vector).sqrMagnitude < 0.014f)
                                        {
                                            flag3 = true;
                                        }
                                    }
                                }
                                if (flag3)
                                {
                                    text = H_Localization.GetTextLang(newEvent.NAME, "");
                                }
                                break;
                            }

                        // Each param_vec3 entry is a circle, with x and y as the centre and z as
                        // the radius; any circle containing the pointer counts.
                        case CommandTypes.IfVisitArea:
                            {
                                if (cmd.visualComponent != null && cmd.visualComponent.activeSelf)
                                {
                                    bool flag5 = false;
                                    for (int k = 0; k < cmd.param_vec3.Count; k++)
                                    {
                                        Vector2 wrld = new Vector2(cmd.param_vec3[k].x, cmd.param_vec3[k].y);
                                        if (H_math.FindDistance2D(new Vector2(vector.x, vector.z), wrld) <= cmd.param_vec3[k].z)
                                        {
                                            flag5 = true;
                                            break;
                                        }
                                    }
                                    if (flag5)
                                    {
                                        text = H_Localization.GetTextLang(newEvent.NAME, "");
                                    }
                                }
                                break;
                            }
                        case CommandTypes.IfVisitAnyTown:
                            {
                                for (int l = 0; l < cmd.param_event.Count; l++)
                                {
                                    if (cmd.param_event[l].SCR[0].visualComponent.activeSelf)
                                    {
                                        // Here param_bool acts as one flag for the whole command:
                                        // when present and its first entry is true, no town
                                        // counts.
                                        if ((cmd.param_bool.Count > 0 && !cmd.param_bool[0]) || cmd.param_bool.Count <= 0)
                                        {
                                            if ((cmd.param_event[l].SCR[0].visualComponent.transform.position - vector).sqrMagnitude < 0.014f)
                                            {
                                                flag3 = true;
                                            }
                                        }
                                    }
                                }
                                if (flag3)
                                {
                                    text = H_Localization.GetTextLang(newEvent.NAME, "");
                                }
                                break;
                            }
                        case CommandTypes.IfVisitOneTown:
                            if (cmd.param_event[0].SCR[0].visualComponent.activeSelf && (cmd.param_event[0].SCR[0].visualComponent.transform.position - vector).sqrMagnitude < 0.014f)
                            {
                                text = H_Localization.GetTextLang(newEvent.NAME, "");
                            }
                            break;
                    }
                    // A name is appended only when the list does not already contain it.
                    if (!string.IsNullOrEmpty(text))
                    {
                        if (!this.QwestListText.text.Contains(text))
                        {
                            Text qwestListText = this.QwestListText;
                            qwestListText.text = qwestListText.text + text + "\n";
                        }
                    }
                }
                // Second source: every enabled, shown event is scanned from its current step
                // forward, stopping at the first later WAIT or DO step, for steps that refer to
                // newEvent. A later step counts only when the step before it has PassThisIF set.
                if (!flag2 && !flag)
                {
                    foreach (NewEvent newEvent2 in Events.Singletone.NewEventsList)
                    {
                        if (newEvent2.ENABLE.Get() == 1 && newEvent2.ShowOnMap)
                        {
                            text = string.Empty;
                            int num = newEvent2.EXE.Get();
                            for (int m = num; m < newEvent2.SCR.Count; m++)
                            {
                                cmd = newEvent2.SCR[m];
                                flag3 = false;
                                CommandTypes type2 = newEvent2.SCR[m].type;
                                if (m > num && (newEvent2.SCR[m].WAIT || newEvent2.SCR[m].DO))
                                {
                                    break;
                                }
                                switch (type2)
                                {
                                    case CommandTypes.IfVisitOneTown:
                                        {
                                            // Only steps whose first referenced event is newEvent
                                            // are considered; the pointer test then runs over all
                                            // of the step's towns.
                                            if (newEvent2.SCR[m].param_event[0] == newEvent)
                                            {
                                                for (int n = 0; n < cmd.param_event.Count; n++)
                                                {
                                                    if (cmd.param_event[n].SCR[0].visualComponent.activeSelf)
                                                    {
                                                        if ((cmd.param_event[n].SCR[0].visualComponent.transform.position - vector).sqrMagnitude < 0.014f)
                                                        {
                                                            flag3 = true;
                                                        }
                                                    }
                                                }
                                                if (flag3 && (m == num || (m > num && newEvent2.SCR[m - 1].PassThisIF)))
                                                {
                                                    text = H_Localization.GetTextLang(newEvent2.NAME, "");
                                                }
                                            }
                                            break;
                                        }
                                    case CommandTypes.IfVisitSomeTowns:
                                        {
                                            if (m == num || (m > num && newEvent2.SCR[m - 1].PassThisIF))
                                            {
                                                for (int num2 = 0; num2 < cmd.param_event.Count; num2++)
                                                {
                                                    if (cmd.param_event[num2].SCR[0].visualComponent.activeSelf && !cmd.param_bool[num2])
                                                    {
                                                        if ((cmd.param_event[num2].SCR[0].visualComponent.transform.position - vector).sqrMagnitude < 0.014f)
                                                        {
                                                            flag3 = true;
                                                        }
                                                    }
                                                }
                                                if (flag3)
                                                {
                                                    for (int num3 = 0; num3 < newEvent2.SCR[m].param_event.Count; num3++)
                                                    {
                                                        if (newEvent2.SCR[m].param_event[num3] == newEvent && !newEvent2.SCR[m].param_bool[num3])
                                                        {
                                                            text = H_Localization.GetTextLang(newEvent2.NAME, "");
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    // IfVisitArea steps are not tied to newEvent: any circle
                                    // containing the pointer, with an active visual, adds the
                                    // name.
                                    case CommandTypes.IfVisitArea:
                                        {
                                            bool flag4 = false;
                                            for (int num4 = 0; num4 < cmd.param_vec3.Count; num4++)
                                            {
                                                Vector2 wrld2 = new Vector2(cmd.param_vec3[num4].x, cmd.param_vec3[num4].y);
                                                if (H_math.FindDistance2D(new Vector2(vector.x, vector.z), wrld2) <= cmd.param_vec3[num4].z)
                                                {
                                                    flag4 = true;
                                                    break;
                                                }
                                            }
                                            if (flag4 && cmd.visualComponent != null && cmd.visualComponent.activeSelf)
                                            {
                                                text = H_Localization.GetTextLang(newEvent2.NAME, "");
                                            }
                                            break;
                                        }
                                }
                            }
                            // The name is appended once per scanned event, after its step loop,
                            // and only if not already listed.
                            if (!string.IsNullOrEmpty(text) && !this.QwestListText.text.Contains(text))
                            {
                                Text qwestListText2 = this.QwestListText;
                                qwestListText2.text = qwestListText2.text + text + "\n";
                            }
                        }
                    }
                }
            }
            // Third source: for these land-location events on the current map, param_flo[0] and
            // [1] divided by SCALE_COORD give the map position. Within the same squared distance
            // 0.014, each listed quest that is enabled and waiting at the matching step adds its
            // name, with no duplicate check.
            if (newEvent.ID == "IslOskolok" || newEvent.ID == "IslLost" || newEvent.ID == "Land_Title_1" || newEvent.ID == "IslForgotten" || 
                newEvent.ID == "IslOskolok__DLCFrac_7_3" || newEvent.ID == "IslLost__DLCFrac_7_3" || newEvent.ID == "IslOskolok__DLCFrac_7_5" || 
                newEvent.ID == "IslForgotten__DLCFrac_7_5" || newEvent.ID == "IslForgotten__DLCFrac_7_7" || newEvent.ID == "IslOskolok__DLCFrac_7_9" || 
                newEvent.ID == "IslForgotten__DLCFrac_7_9" || newEvent.ID == "IslLost__DLCFrac_7_6")
            {
                if (newEvent.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    v.x = newEvent.SCR[0].param_flo[0] / NewGlobalMap.SCALE_COORD;
                    v.z = newEvent.SCR[0].param_flo[1] / NewGlobalMap.SCALE_COORD;
                    if ((v - vector).sqrMagnitude < 0.014f)
                    {
                        NewEvent newEvent3 = Events.Singletone.NewEventsList.Find((NewEvent e) => e.ID == "LegPrinc");
                        if (newEvent3 != null && newEvent3.ENABLE.Get() == 1)
                        {
                            if (this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslOskolok", 18, 20)
                                || this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "Land_Title_1", 21, 58)
                                || this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslOskolok", 24, 20)
                                || this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslForgotten", 55, 29))
                            {
                                Text qwestListText3 = this.QwestListText;
                                qwestListText3.text = qwestListText3.text + H_Localization.GetTextLang(newEvent3.NAME, "") + "\n";
                            }
                        }

                        newEvent3 = Events.Singletone.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_3");
                        if (newEvent3 != null && newEvent3.ENABLE.Get() == 1)
                        {
                            if (this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslOskolok__DLCFrac_7_3", 2, 6)
                                || this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslLost__DLCFrac_7_3", 5, 72))
                            {
                                Text qwestListText3 = this.QwestListText;
                                qwestListText3.text = qwestListText3.text + H_Localization.GetTextLang(newEvent3.NAME, "") + "\n";
                            }
                        }

                        newEvent3 = Events.Singletone.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_5");
                        if (newEvent3 != null && newEvent3.ENABLE.Get() == 1)
                        {
                            if (this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslOskolok__DLCFrac_7_5", 2, 5)
                                || this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslForgotten__DLCFrac_7_5", 5, 45))
                            {
                                Text qwestListText3 = this.QwestListText;
                                qwestListText3.text = qwestListText3.text + H_Localization.GetTextLang(newEvent3.NAME, "") + "\n";
                            }
                        }

                        newEvent3 = Events.Singletone.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_7");
                        if (newEvent3 != null && newEvent3.ENABLE.Get() == 1)
                        {
                            if (this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslForgotten__DLCFrac_7_7", 2, 39))
                            {
                                Text qwestListText3 = this.QwestListText;
                                qwestListText3.text = qwestListText3.text + H_Localization.GetTextLang(newEvent3.NAME, "") + "\n";
                            }
                        }

                        newEvent3 = Events.Singletone.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_9");
                        if (newEvent3 != null && newEvent3.ENABLE.Get() == 1)
                        {
                            if (this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslOskolok__DLCFrac_7_9", 2, 0)
                                || this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslForgotten__DLCFrac_7_9", 5, 24))
                            {
                                Text qwestListText3 = this.QwestListText;
                                qwestListText3.text = qwestListText3.text + H_Localization.GetTextLang(newEvent3.NAME, "") + "\n";
                            }
                        }

                        newEvent3 = Events.Singletone.NewEventsList.Find((NewEvent e) => e.ID == "DLCFrac_7_6");
                        if (newEvent3 != null && newEvent3.ENABLE.Get() == 1)
                        {
                            if (this.CheckConditionVisitLandLocationWait(newEvent, newEvent3, "IslLost__DLCFrac_7_6", 10, 70))
                            {
                                Text qwestListText3 = this.QwestListText;
                                qwestListText3.text = qwestListText3.text + H_Localization.GetTextLang(newEvent3.NAME, "") + "\n";
                            }
                        }
                    }
                }
            }
        }
        // Lines are counted as matches of ".*\n". Above 3, the first 2 are kept and followed by
        // "+N...", where N is count - 2. Example: 5 names show two and "+3...".
        if (!string.IsNullOrEmpty(this.QwestListText.text))
        {
            MatchCollection matchCollection = Regex.Matches(this.QwestListText.text, ".*\n");
            int count = matchCollection.Count;

            const int maxLinesToShow = 3;
            if (count > maxLinesToShow)
            {
                this.QwestListText.text = string.Empty;
                for (int num5 = 0; num5 < maxLinesToShow - 1; num5++)
                {
                    this.QwestListText.text = this.QwestListText.text + matchCollection[num5].Value;
                }
                Text qwestListText4 = this.QwestListText;
                qwestListText4.text = qwestListText4.text + "+" + (count - maxLinesToShow + 1).ToString() + "...";
            }
            this.QwestListText.text = this.QwestListText.text.TrimEnd(new char[]
            {
                '\n'
            });
            // Deactivating and then reactivating the list makes Unity call OnDisable and OnEnable
            // on its components again.
            this.QwestList.gameObject.SetActive(false);
            this.QwestList.gameObject.SetActive(true);
            this.QwestListShadow.gameObject.SetActive(true);
            return;
        }
        this.QwestList.gameObject.SetActive(false);
        this.QwestListShadow.gameObject.SetActive(false);
    }

    /// <summary>
    /// True when eve has the given ID, quest's debug_EXE equals step, that step's param_int[0]
    /// equals locationId, its cmd is 44 and it waits.
    /// </summary>
    private bool CheckConditionVisitLandLocationWait(NewEvent eve, NewEvent quest, string id, int step, int locationId)
    {
        return eve.ID == id && quest.debug_EXE == step && quest.SCR[quest.debug_EXE].param_int[0] == locationId && quest.SCR[quest.debug_EXE].cmd == 44 && quest.SCR[quest.debug_EXE].WAIT;
    }

    /// <summary>
    /// Builds world-space waypoints between two grid cells. Both ends move by half a cell to the
    /// cell centre, for example (10, 20) to (10.5, 20.5), and are passed to the nav mesh with
    /// radius 0.49 and height 90. An empty path falls back to a straight line, and a two-point path
    /// is drawn from the given start to its second point. Otherwise each segment is interpolated in
    /// turn.
    /// </summary>
    public List<Vector3> FindPath(float startX, float startY, int targetX, int targetY)
    {
        Vector3 cellCenter = new Vector3(0.5f, 0f, 0.5f);
        Vector3 start = new Vector3(startX, 0f, startY) + cellCenter;
        Vector3 target = new Vector3((float)targetX, 0f, (float)targetY) + cellCenter;
        float height = 90f;
        LctPath path = NewGlobalMap.mesh.GetPath(0, start.x, start.z, target.x, target.z, 0.49f, height, false);
        List<Vector3> list = new List<Vector3>();
        if (path.Length == 0)
        {
            this.InterpolatePath(ref list, start, target);
            return list;
        }
        if (path.Length == 2)
        {
            this.InterpolatePath(ref list, start, path[1]);
            return list;
        }
        for (int i = 0; i < path.Length - 1; i++)
        {
            this.InterpolatePath(ref list, path[i], path[i + 1]);
        }
        return list;
    }

    /// <summary>
    /// Splits a segment into steps of about one grid unit and appends points, excluding the start
    /// and including the end. Example: length 3.5 gives 3 steps of 1.1667, adding points at 1.1667,
    /// 2.3333 and the end. A length below 1 adds only the end.
    /// </summary>
    private void InterpolatePath(ref List<Vector3> res, Vector3 start, Vector3 end)
    {
        float step = 1f;
        Vector3 direction = end - start;
        float magnitude = direction.magnitude;
        direction.Normalize();
        int stepCount = (int)(magnitude / step);
        step = magnitude / (float)stepCount;
        if (stepCount == 0)
        {
            res.Add(this.GridToWorld(end));
            return;
        }
        for (int i = 1; i < stepCount; i++)
        {
            res.Add(this.GridToWorld(start + direction * (step * (float)i)));
        }
        res.Add(this.GridToWorld(end));
    }

    /// <summary>
    /// Maps grid to map units as x * 0.0318 - 2.21 and z * 0.031 - 1.07, matching GridToWrldX/Y;
    /// for example, x 10.5 gives -1.8761. y is kept, and MapCreatePath uses it as the waypoint
    /// sprite's z rotation.
    /// </summary>
    private Vector3 GridToWorld(Vector3 point)
    {
        point = Vector3.Scale(point, NewGlobalMap.GLOBAL_SCALE_DOWN) + NewGlobalMap.GLOBAL_OFFSET * -1f;
        return point;
    }

    /// <summary>
    /// Returns the grid cell to start a path from. In-range coordinates come back rounded but not
    /// clamped. A column outside 0..139 is set to the nearest edge, and rows are searched outward
    /// from the rounded row, alternately upward and downward, for a 0 cell. A row outside 0..69 is
    /// handled the same way along columns.
    /// </summary>
    private Vector2 FindOutBorderPoint(float x, float y)
    {
        int num = Mathf.RoundToInt((x + 2.21f) / 0.0318f);
        int num2 = Mathf.RoundToInt((y + 1.07f) / 0.031f);
        if (num > 139 || num < 0)
        {
            num = ((num < 0) ? 0 : 139);
            int num3 = 0;
            while (num2 + num3 < 69 || num2 - num3 > 0)
            {
                if (num2 + num3 < 69 && num2 + num3 > 0 && NewGlobalMap.grid[num, num2 + num3] == 0)
                {
                    num2 += num3;
                    break;
                }
                if (num2 - num3 > 0 && num2 - num3 < 69 && NewGlobalMap.grid[num, num2 - num3] == 0)
                {
                    num2 -= num3;
                    break;
                }
                num3++;
            }
        }
        else if (num2 > 69 || num2 < 0)
        {
            num2 = ((num2 < 0) ? 0 : 69);
            int num4 = 0;
            while (num + num4 < 139 || num - num4 > 0)
            {
                if (num + num4 < 139 && num + num4 < 139 && NewGlobalMap.grid[num + num4, num2] == 0)
                {
                    num += num4;
                    break;
                }
                if (num - num4 > 0 && NewGlobalMap.grid[num - num4, num2] == 0)
                {
                    num -= num4;
                    break;
                }
                num4++;
            }
        }
        return new Vector2((float)num, (float)num2);
    }

    /// <summary>
    /// A cell whose value is 1 or 2 is moved to a nearby 0 cell. Distances grow by one, checking
    /// the eight straight and diagonal directions, and among the first distance with candidates the
    /// one closest to Drag_curr's cell wins. Example: (10, 5) first checks (9,5), (9,4), (11,5),
    /// (11,6), (10,4), (10,6), (11,4) and (9,6). Other values leave x and y unchanged.
    /// </summary>
    private void FindClosetGroundPoint(ref int x, ref int y)
    {
        if (NewGlobalMap.grid[x, y] == 1 || NewGlobalMap.grid[x, y] == 2)
        {
            bool flag = false;
            int num = 1;
            Vector2 other = new Vector2((float)NewGlobalMap.WrldToGridX(Drag_curr.x), (float)NewGlobalMap.WrldToGridY(Drag_curr.y));
            List<Vector2> list = new List<Vector2>();
            while (!flag)
            {
                if (x - num >= 0 && NewGlobalMap.grid[x - num, y] == 0)
                {
                    list.Add(new Vector2((float)(x - num), (float)y));
                }
                if (x - num >= 0 && y - num >= 0 && NewGlobalMap.grid[x - num, y - num] == 0)
                {
                    list.Add(new Vector2((float)(x - num), (float)(y - num)));
                }
                if (x + num < 140 && NewGlobalMap.grid[x + num, y] == 0)
                {
                    list.Add(new Vector2((float)(x + num), (float)y));
                }
                if (x + num < 140 && y + num < 70 && NewGlobalMap.grid[x + num, y + num] == 0)
                {
                    list.Add(new Vector2((float)(x + num), (float)(y + num)));
                }
                if (y - num >= 0 && NewGlobalMap.grid[x, y - num] == 0)
                {
                    list.Add(new Vector2((float)x, (float)(y - num)));
                }
                if (y + num < 70 && NewGlobalMap.grid[x, y + num] == 0)
                {
                    list.Add(new Vector2((float)x, (float)(y + num)));
                }
                if (x + num < 140 && y - num >= 0 && NewGlobalMap.grid[x + num, y - num] == 0)
                {
                    list.Add(new Vector2((float)(x + num), (float)(y - num)));
                }
                if (x - num >= 0 && y + num < 70 && NewGlobalMap.grid[x - num, y + num] == 0)
                {
                    list.Add(new Vector2((float)(x - num), (float)(y + num)));
                }
                if (list.Count > 0)
                {
                    float num2 = 9.999999E+06f;
                    foreach (Vector2 vector in list)
                    {
                        float sqrMagnitude = (vector - other).sqrMagnitude;
                        if (sqrMagnitude < num2)
                        {
                            num2 = sqrMagnitude;
                            x = (int)vector.x;
                            y = (int)vector.y;
                        }
                    }
                    flag = true;
                }
                else
                {
                    num++;
                }
            }
        }
    }

    private void Update()
    {
        this.ShipMapMovement();
    }

    /// <summary>
    /// Saves the marker's map position, y rotation and current map number as respawn data.
    /// OnMapShow compares the marker with this point.
    /// </summary>
    public void SaveRespawnParameters()
    {
        var profile = SavesManager.Profile;
        profile.respawnPosX = ShipPoint.position.x;
        profile.respawnPosY = ShipPoint.position.z;
        profile.respawnRotation = ShipPoint.rotation.eulerAngles.y;
        profile.respawnMap = profile.map.currentMapNumber;
    }

    /// <summary>
    /// Per-frame map logic in a fixed order: camera input, pointer handling, path search,
    /// progressive path drawing, ship movement and camera follow. When movement is disabled or a
    /// panel blocks the map, only camera following and the two empty hooks run. MapFindWay runs
    /// before MapCreatePath, so a clicked path writes its first waypoint in the same frame.
    /// </summary>
    private void ShipMapMovement()
    {
        this.GlobalMapCameraSet();

        if (NewGlobalMap.isDisabledMapMovement || !this.CanGetTouchOnMap())
        {
            CameraFollowShip();
            CheatMovement();
            DrawMapEdges();
            return;
        }

        if (H_input.Down[0])
        {
            // A press records the ship's virtual map position as the path start and starts the
            // long-press timer, unless the town panel is open.
            GetPointInSea();
            if (checkTouchTime == false && NEW_UI_aditional.singletne.townInfo.activeSelf == false)
            {
                checkTouchTime = true;
                touchDownTime = Time.time;
            }
        }

        // Holding longer than 0.7 seconds with a pointer delta below 0.01 opens the town info
        // unless it is already open. The timer flag is cleared either way.
        if (H_input.Downed[0] && Time.time - this.touchDownTime > 0.7 && !H_Menu.UnderMainMenu)
        {
            if (H_input.delta[0].magnitude < 0.01 && NEW_UI_aditional.singletne.townInfo.activeSelf == false)
            {
                ShowTownInfo(new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z));
            }

            this.checkTouchTime = false;
        }

        this.GamePadMapControl();

        // Release updates the target and the hint unless the town panel is open, and restarts the
        // timer.
        if (H_input.Up[0])
        {
            if (NEW_UI_aditional.singletne.townInfo.activeSelf == false)
            {
                GetCurrentPos();
                HintOnMap();
                checkTouchTime = false;
                touchDownTime = Time.time;
            }
            ShowedQwestListNow = false;
        }

        this.MapFindWay();

        if (!GainEnding)
        {
            this.MapCreatePath();
        }

        if (testDiscountOnMove)
        {
            this.TestDiscountOnMove();
        }

        this.GlobalMapSwimming();

        CameraFollowShip();
        CheatMovement();
        DrawMapEdges();
    }

    /// <summary>
    /// Repeats the discount search every frame until the marker passed to SetTestDiscountOnMove
    /// becomes active. A missing marker ends test mode.
    /// </summary>
    private void TestDiscountOnMove()
    {
        if (testDiscountUI != null)
        {
            if (!testDiscountUI.gameObject.activeSelf)
            {
                FindDiscountAndMove(testLowPrice);
            }
        }
        else
        {
            this.testDiscountOnMove = false;
        }
    }

    /// <summary>
    /// Finds the first map point showing the wanted offer marker: child 6 for low offers, which
    /// needs at least 7 children, and child 5 otherwise, which needs at least 6. It disables that
    /// point's highlight autohide, registers the marker, sends the ship there and sets slow-motion
    /// factor 2.
    /// </summary>
    public void FindDiscountAndMove(bool lowOffer)
    {
        var singletone = NewGlobalMap.singletone;
        foreach (PointOnMap pointOnMap in singletone.PointsOnMap)
        {
            if (!(pointOnMap == null))
            {
                if (!lowOffer || pointOnMap.transform.childCount >= 7)
                {
                    if (lowOffer || pointOnMap.transform.childCount >= 6)
                    {
                        if (lowOffer && pointOnMap.transform.GetChild(6).gameObject.activeInHierarchy)
                        {
                            Map_HL_autohide component = pointOnMap.MapHighlight.GetComponent<Map_HL_autohide>();
                            if (component != null)
                            {
                                component.SetEnable(false);
                            }
                            SetTestDiscountOnMove(true, lowOffer, pointOnMap.transform.GetChild(6));
                            singletone.ShipGotoCoords(pointOnMap.mypos.x, pointOnMap.mypos.y);
                            ButtonSpeedUpDown singletone2 = ButtonSpeedUpDown.singletone;
                            if (singletone2 == null)
                            {
                                return;
                            }
                            singletone2.SetSlowMo_nonstatc(2f);
                            return;
                        }
                        else if (!lowOffer && pointOnMap.transform.GetChild(5).gameObject.activeInHierarchy)
                        {
                            Map_HL_autohide component2 = pointOnMap.MapHighlight.GetComponent<Map_HL_autohide>();
                            if (component2 != null)
                            {
                                component2.SetEnable(false);
                            }
                            SetTestDiscountOnMove(true, lowOffer, pointOnMap.transform.GetChild(5));
                            singletone.ShipGotoCoords(pointOnMap.mypos.x, pointOnMap.mypos.y);
                            ButtonSpeedUpDown singletone3 = ButtonSpeedUpDown.singletone;
                            if (singletone3 == null)
                            {
                                return;
                            }
                            singletone3.SetSlowMo_nonstatc(2f);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Routes the ship from its marker's cell to the cell of the given map point without moving
    /// either end off 1 or 2 cells. It places the selection at the target cell's centre and writes
    /// the first waypoint at once; later frames write the rest.
    /// </summary>
    public void ShipGotoCoords(float toWrldX, float toWrldY)
    {
        H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
        this.isShipSelected = true;
        NewGlobalMap.ClearMapTrack();
        int startX = NewGlobalMap.WrldToGridX(this.ShipPoint.position.x);
        int startY = NewGlobalMap.WrldToGridY(this.ShipPoint.position.z);
        int num = NewGlobalMap.WrldToGridX(toWrldX);
        int num2 = NewGlobalMap.WrldToGridY(toWrldY);
        this.Drag_free = this.FindPath((float)startX, (float)startY, num, num2);
        this.MySelection.position = new Vector3(NewGlobalMap.GridToWrldX((float)num + 0.5f), 0f, NewGlobalMap.GridToWrldY((float)num2 + 0.5f));
        this.MySelection.GetComponent<Renderer>().enabled = true;
        this.MapCreatePath();
    }

    /// <summary>
    /// Any press not on the GUI stops camera following. On press the current zoom is saved, and if
    /// it changes while held, wasCameraZoom records that the gesture zoomed. ZoomAwait counts 0.2
    /// seconds down after each press.
    /// </summary>
    private void GlobalMapCameraSet()
    {
        if (H_input.Down[0] || H_input.Down[1])
        {
            if (!H_input.OnGui)
            {
                NewGlobalMap.FallowShip = false;
            }
        }
        if (this.ZoomAwait > 0f)
        {
            this.ZoomAwait -= Time.deltaTime;
        }
        if (H_input.Down[0])
        {
            this.wasCameraZoom = false;
            this.ZoomAwait = 0.2f;
            this.wasZoom_targ = H_camera.CurCamera.Zoom;
        }
        if (H_input.Downed[0] && !this.wasCameraZoom && this.wasZoom_targ != H_camera.CurCamera.Zoom)
        {
            this.wasCameraZoom = true;
        }
    }

    /// <summary>
    /// Release handler. It clamps the point to the map bounds and rebuilds the hint when none is
    /// shown or the pointer moved more than sqrt(0.02), about 0.141 units, from the last hint. It
    /// then stores the point as the path target.
    /// </summary>
    private void GetCurrentPos()
    {

        Vector2 vector;
        vector.x = H_input.PlaneIntersect[0].x;
        vector.y = H_input.PlaneIntersect[0].z;
        vector.x = Mathf.Clamp(vector.x, -2.2044f, 2.2044f);
        vector.y = Mathf.Clamp(vector.y, -1.066f, 1.066f);
        Vector3 rhs = new Vector3(vector.x, 0f, vector.y);
        if (!this.QwestList.gameObject.activeSelf || (this.LastCursorVec3 - rhs).sqrMagnitude > 0.02f)
        {
            this.HintOnMap();
            if (this.QwestList.gameObject.activeSelf)
            {
                this.ShowedQwestListNow = true;
            }
        }
        this.Drag_targ = vector;
    }

    /// <summary>
    /// Copies the ship's virtual map position into Drag_curr, which MapFindWay uses as the path
    /// start.
    /// </summary>
    private void GetPointInSea()
    {
        this.Drag_curr.x = this.ShipPointVirtual.x;
        this.Drag_curr.y = this.ShipPointVirtual.z;
        int num = NewGlobalMap.WrldToGridX(this.Drag_curr.x);
        int num2 = NewGlobalMap.WrldToGridY(this.Drag_curr.y);
        if (NewGlobalMap.grid[num, num2] == 1 || NewGlobalMap.grid[num, num2] == 2)
        {
            int num3 = 0;
            int num4 = 0;
            for (int i = 0; i < 1; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    switch (j)
                    {
                        case 0:
                            num3 = num;
                            num4 = num2 - i;
                            continue;
                        case 1:
                            num3 = num + i;
                            num4 = num2 - i;
                            continue;
                        case 2:
                            num3 = num + i;
                            num4 = num2;
                            continue;
                        case 3:
                            num3 = num + i;
                            num4 = num2 + i;
                            continue;
                        case 4:
                            num3 = num;
                            num4 = num2 + i;
                            continue;
                        case 5:
                            num3 = num - i;
                            num4 = num2 + i;
                            continue;
                        case 6:
                            num3 = num - i;
                            num4 = num2;
                            continue;
                        case 7:
                            num3 = num - i;
                            num4 = num2 - i;
                            continue;
                    }
                }
                try
                {
                    if (NewGlobalMap.grid[num3, num4] == 0)
                    {
                        this.ShipPointVirtual = new Vector3(NewGlobalMap.GridToWrldX((float)num3), this.ShipPointVirtual.y, NewGlobalMap.GridToWrldY((float)num4));                       
                        break;
                    }
                }
                catch
                {	
                }
            }
        }
        
    }
    

    /// <summary>
    /// Gamepad target steering: holding any of gamepadMap[16..19] counts as input. The first frame
    /// starts a drag from the ship with the selection on it. Later frames move the target 0.25 map
    /// units per second, with 18 and 19 along -x and +x and 16 and 17 along +y and -y, clamped to
    /// the map. Release ends the drag and shows the hint.
    /// </summary>
    private void GamePadMapControl()
	{
		float num = 0f;
		if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]] || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]] || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]] || H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])
		{
			num = 0.5f;
		}
		// WasLStickSumm holds last frame's value, so a change from 0 to 0.5 marks a press and 0.5
		// to 0 a release.
		if (num > 0f && this.WasLStickSumm == 0f)
		{
			NewGlobalMap.ClearMapTrack();
			NewGlobalMap.DraggingFlag = true;
			this.Drag_curr.x = this.ShipPointVirtual.x;
			this.Drag_curr.y = this.ShipPointVirtual.z;
			this.Drag_targ = this.Drag_curr;
			this.Drag_targ.x = Mathf.Clamp(this.Drag_targ.x, -2.2044f, 2.2044f);
			this.Drag_targ.y = Mathf.Clamp(this.Drag_targ.y, -1.066f, 1.066f);
			this.MySelection.position = new Vector3(this.Drag_targ.x, 0f, this.Drag_targ.y);
			this.MySelection.GetComponent<Renderer>().enabled = true;
			this.ShowedQwestListNow = false;
		}
		if (!this.ShowedQwestListNow && num > 0f && this.WasLStickSumm > 0f && NewGlobalMap.DraggingFlag)
		{
			if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]])
			{
				this.Drag_targ.x -= 0.25f * Time.deltaTime;
			}
			if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])
			{
				this.Drag_targ.x += 0.25f * Time.deltaTime;
			}
			if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])
			{
				this.Drag_targ.y += 0.25f * Time.deltaTime;
			}
			if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])
			{
				this.Drag_targ.y -= 0.25f * Time.deltaTime;
			}
			this.Drag_targ.x = Mathf.Clamp(this.Drag_targ.x, -2.2044f, 2.2044f);
			this.Drag_targ.y = Mathf.Clamp(this.Drag_targ.y, -1.066f, 1.066f);
			this.MySelection.position = new Vector3(this.Drag_targ.x, 0f, this.Drag_targ.y);
		}
		if (num == 0f && this.WasLStickSumm > 0f)
		{
			if (NewGlobalMap.DraggingFlag && !NewGlobalMap.GainEnding)
			{
				NewGlobalMap.FallowShip = true;
			}
			NewGlobalMap.DraggingFlag = false;
			this.HintOnMapGamepad();
			this.ShowedQwestListNow = true;
		}
		this.WasLStickSumm = num;
	}
	
    /// <summary>
    /// True only while the map UI is active and interactable and none of the listed panels, pause,
    /// settings or message windows is open. An active black screen blocks input unless ShowingPeek
    /// is set.
    /// </summary>
    private bool CanGetTouchOnMap()
	{
		return NEW_UI_aditional.singletne.UI_map.activeSelf && this.MainUIenablCheck.interactable && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !H_Core.Pause && !H_Settings.singletone.SettingsWindow.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf && (!H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek) && !NEW_UI_aditional.singletne.UI_Journal.activeSelf && !NEW_UI_aditional.singletne.UI_faction_change_mobile.activeSelf && !NEW_UI_aditional.singletne.townInfo.activeSelf;
	}
	
    /// <summary>
    /// On a click off the GUI or a gamepadMap[4] press, clears the old track and searches a path
    /// from the border-corrected start cell to the target cell, with both first moved off 1 or 2
    /// cells. MapCreatePath draws the result in Drag_free over the next frames.
    /// </summary>
    private void MapFindWay()
    {
        if ((H_input.Click[0] && !H_input.OnGui) || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[4]])
        {
            this.isShipSelected = true;
            H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
            if (H_input.Click[0] || H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[4]])
            {
                NewGlobalMap.ClearMapTrack();
                Vector2 vector = this.FindOutBorderPoint(this.Drag_curr.x, this.Drag_curr.y);
                int num = (int)vector.x;
                int num2 = (int)vector.y;
                int num3 = NewGlobalMap.WrldToGridX(this.Drag_targ.x);
                int num4 = NewGlobalMap.WrldToGridY(this.Drag_targ.y);
                this.FindClosetGroundPoint(ref num3, ref num4);
                this.FindClosetGroundPoint(ref num, ref num2);
                this.MySelection.position = new Vector3(NewGlobalMap.GridToWrldX((float)num3 + 0.5f), 0f, NewGlobalMap.GridToWrldY((float)num4 + 0.5f));
                this.MySelection.GetComponent<Renderer>().enabled = true;
                this.Drag_free = this.FindPath((float)num, (float)num2, num3, num4);
            }
        }
    }

    /// <summary>
    /// Copies one point per frame from Drag_free into MyWay and the matching pooled sprite, so the
    /// path appears progressively. After the last point the building flags clear, and GainEnding
    /// stops further calls until ClearMapTrack.
    /// </summary>
    private void MapCreatePath()
    {
        if (NewGlobalMap.lastPointWrite >= this.WayPoints.Length)
        {
            Debug.LogError("lastPointWrite >= WayPoints.Length");
            return;
        }
        // An overloaded ship (GRUZOPODJOMmul at or below 0) cannot receive a path.
        if (T_Core.MyShip != null && ConfigPanel.GRUZOPODJOMmul <= 0f)
        {
            if (NewGlobalMap.MyWay.Count > 0)
            {
                NewGlobalMap.MyWay.Clear();
            }
            return;
        }
        if (NewGlobalMap.lastPointWrite < this.Drag_free.Count && this.isShipSelected)
        {
            this.pathBuilding = true;
            NewGlobalMap.MyWay.Add(this.Drag_free[NewGlobalMap.lastPointWrite]);
            this.WayPoints[NewGlobalMap.lastPointWrite].transform.position = new Vector3(NewGlobalMap.MyWay[NewGlobalMap.lastPointWrite].x, 0f, NewGlobalMap.MyWay[NewGlobalMap.lastPointWrite].z);
            // The point's y value becomes the sprite's z rotation.
            this.WayPoints[NewGlobalMap.lastPointWrite].transform.localRotation = Quaternion.Euler(0f, 0f, NewGlobalMap.MyWay[NewGlobalMap.lastPointWrite].y);
            this.WayPoints[NewGlobalMap.lastPointWrite].gameObject.SetActive(true);
            this.WayPoints[NewGlobalMap.lastPointWrite].sprite = this.NewPointWay;
            if (NewGlobalMap.lastPointWrite < this.Drag_free.Count - 1)
            {
                NewGlobalMap.lastPointWrite++;
                return;
            }
            NewGlobalMap.DraggingFlag = false;
            this.isShipSelected = false;
            this.pathBuilding = false;
            NewGlobalMap.FallowShip = true;
            NewGlobalMap.GainEnding = true;
        }
    }

    /// <summary>
    /// Moves the marker along MyWay and advances game time while it sails. An overloaded ship has
    /// its path cleared and gets a notification every frame. In tournament mode up to five steps
    /// run per frame.
    /// </summary>
    private void GlobalMapSwimming()
    {
        if (T_Core.MyShip != null && ConfigPanel.GRUZOPODJOMmul <= 0f)
        {
            if (NewGlobalMap.MyWay.Count > 0)
            {
                NewGlobalMap.MyWay.Clear();
            }
            H_Notify.AddNotify(H_Notify.singletone.Overload, 7f, true, "notf_overload", false, true, false, -1, false);
            return;
        }
        int num = 1;
        if (H_Network.TournamentMode)
        {
            num = 5;
        }
        for (int i = 0; i < num; i++)
        {
            // Stops when there is no path, all points are passed, SwimTo is beyond the last
            // written point, a drag is active or the path was broken.
            if (NewGlobalMap.MyWay.Count == 0 || NewGlobalMap.SwimTo >= NewGlobalMap.MyWay.Count || NewGlobalMap.SwimTo > NewGlobalMap.lastPointWrite || NewGlobalMap.DraggingFlag || this.wasBreakWhileDrag)
            {
                break;
            }
            NewGlobalMap.AllowSpounLoot = true;
            NewGlobalMap.AnyMapMovement = true;
            // num2 scales time flow by MapSpeed_K, and num3 scales movement by 0.35, each
            // multiplied by mapTimeSpeed + 0.5. Each open fight bar takes 13% off num2 and 20% off
            // num3; for example, two bars leave 0.74 and 0.6 of them.
            float num2 = AdvCnfg.MapSpeed_K * (SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed + 0.5f);
            float num3 = 0.35f * (SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed + 0.5f);
            num3 *= 1f - (float)Events.FightBAR_cnt * 0.2f;
            num2 *= 1f - (float)Events.FightBAR_cnt * 0.13f;
            // Sailing advances the clock, which is what drives hourly and daily processing on the
            // map.
            NewGlobalMap.DayProcAdd(AdvCnfg.Time_Speed * num2 * 0.8f * Time.deltaTime, true);
            if (NewGlobalMap.MyWay.Count == 0)
            {
                break;
            }
            // vector2 points from the waypoint to the marker. Its angle sets the heading that
            // AngularFlow_GRAD turns the marker toward each frame.
            Vector3 vector = new Vector3(this.ShipPointVirtual.x, 0f, this.ShipPointVirtual.z);
            Vector3 vector2 = vector;
            vector2.x -= NewGlobalMap.MyWay[NewGlobalMap.SwimTo].x;
            vector2.z -= NewGlobalMap.MyWay[NewGlobalMap.SwimTo].z;
            vector2.y = 0f;
            vector2.Normalize();
            float fl_curr = this.ShipPoint.localRotation.eulerAngles.z;
            float grad_targ = -(H_math.GetAngle2D(0f, 0f, vector2.x, vector2.z) * H_math.Rad2Dgr) + 90f;
            H_math.AngularFlow_GRAD(ref fl_curr, grad_targ, 2, 3, false);
            this.ShipPoint.localRotation = Quaternion.Euler(0f, 0f, fl_curr);
            // Normalize leaves a zero vector when the marker already sits on the point; a random
            // direction then replaces it.
            if (Mathf.Abs(vector2.x) + Mathf.Abs(vector2.z) < 0.2f)
            {
                vector2.x = UnityEngine.Random.Range(-0.5f, 0.5f);
                vector2.z = UnityEngine.Random.Range(-0.5f, 0.5f);
                vector2.Normalize();
            }
            if (T_Core.MyShip != null)
            {
                // Step length is the sail HP ratio * 0.012 + 0.0035, scaled by speed, num3, load
                // and (0.2 + 0.8 * Efective_Parus). Example: half sails give 0.006 + 0.0035 =
                // 0.0095 before scaling.
                float num4 = (float)T_Core.MyShip.parus_HP.Get() / (float)T_Core.MyShip.Max_HP_parus.Get() * 0.012f + 0.0035f;
                num4 *= ConfigPanel.__Speed * num3 * ConfigPanel.GRUZOPODJOMmul * (0.2f + ConfigPanel.Efective_Parus * 0.8f);
                vector2 *= num4;
                float num5 = 0.7f;
                float num6 = this.ShipPoint.transform.position.x * NewGlobalMap.SCALE_COORD + this.ShipPoint.transform.position.z * NewGlobalMap.SCALE_COORD;
                float t = 0f;
                // num6 is the marker's world-scaled x + z used as an angle. num7 is 1 when the
                // heading matches it and 0 when opposite, so num5 = 0.7 * (1.1 - 0.5 * num7)
                // ranges from 0.42 to 0.77.
                float num7 = 1f - Mathf.Abs(Mathf.DeltaAngle(-this.ShipPoint.localRotation.eulerAngles.z - 90f, num6)) / 180f;
                t = 1f - num7 * 0.5f + 0.1f;
                num5 *= t;
                int num8 = NewGlobalMap.RealWrldToGridX(NewGlobalMap.MyWay[NewGlobalMap.SwimTo].x);
                int num9 = NewGlobalMap.RealWrldToGridY(NewGlobalMap.MyWay[NewGlobalMap.SwimTo].z);
                // The waypoint's cell, found by truncating conversion, must be 0 or one of five
                // listed cells on map 2. Otherwise the track is cleared and the break flag is set.
                if (NewGlobalMap.grid[num8, num9] == 0 || (SavesManager.Profile.map.currentMapNumber == 2 && ((num8 == 23 && num9 == 24) || (num8 == 47 && num9 == 29) || (num8 == 70 && num9 == 29) || (num8 == 98 && num9 == 48) || (num8 == 121 && num9 == 21))))
                {
                    // Fade moves each axis toward the waypoint by that axis's component times
                    // num5, so x and z advance in proportion to the direction.
                    H_math.Fade(ref vector.x, NewGlobalMap.MyWay[NewGlobalMap.SwimTo].x, Mathf.Abs(vector2.x) * num5, false);
                    H_math.Fade(ref vector.z, NewGlobalMap.MyWay[NewGlobalMap.SwimTo].z, Mathf.Abs(vector2.z) * num5, false);
                }
                else
                {
                    NewGlobalMap.ClearMapTrack();
                    this.wasBreakWhileDrag = true;
                }
            }
            vector.y = 0f;
            this.ShipPointVirtual = vector;
            Vector3 position = this.ShipPoint.position;
            // Two blends of (p * 4 + v) * 0.2 move the visible marker 36% of the way to the
            // virtual position per step, since 0.8 * 0.8 = 0.64 of the gap remains.
            position = (position * 4f + this.ShipPointVirtual) * 0.2f;
            position = (position * 4f + this.ShipPointVirtual) * 0.2f;
            this.ShipPoint.position = position;
            // A waypoint counts as reached only when both coordinates equal it exactly. It is then
            // marked passed, intermediate points are rotated along the line between their
            // neighbours, and one unit of distance is recorded.
            if (!this.wasBreakWhileDrag && NewGlobalMap.lastPointWrite >= NewGlobalMap.SwimTo && vector.x == NewGlobalMap.MyWay[NewGlobalMap.SwimTo].x && vector.z == NewGlobalMap.MyWay[NewGlobalMap.SwimTo].z)
            {
                this.WayPoints[NewGlobalMap.SwimTo].sprite = this.PassedPointWay;
                if (NewGlobalMap.SwimTo > 0 && NewGlobalMap.SwimTo < NewGlobalMap.lastPointWrite - 1)
                {
                    float num10 = H_math.GetAngle2D(NewGlobalMap.MyWay[NewGlobalMap.SwimTo - 1].x, NewGlobalMap.MyWay[NewGlobalMap.SwimTo - 1].z, NewGlobalMap.MyWay[NewGlobalMap.SwimTo + 1].x, NewGlobalMap.MyWay[NewGlobalMap.SwimTo + 1].z) * H_math.Rad2Dgr;
                    this.WayPoints[NewGlobalMap.SwimTo].transform.localRotation = Quaternion.Euler(0f, 0f, -num10 + 90f);
                }
                SavesManager.Statictics.distancePassed += 1;
                NewGlobalMap.SwimTo++;
                // Once SwimTo passes the last written point, a highlighted town or ghost ship
                // point is entered.
                if (NewGlobalMap.SwimTo > NewGlobalMap.lastPointWrite)
                {
                    PointOnMap pointOnMap = this.PointsOnMap.Find((PointOnMap p) =>
                        p.ClickHighlight.activeSelf && (p.IsTown || p.IsGhostShip)
                    );
                    if (pointOnMap)
                    {
                        pointOnMap.Enter();
                    }
                }
            }
        }
        // After a break, once GainEnding is set again and no drag is active, the track is cleared
        // and the flag reset. Because ClearMapTrack zeroes lastPointWrite, SwimTo ends at 1.
        if (this.wasBreakWhileDrag && !NewGlobalMap.DraggingFlag && NewGlobalMap.GainEnding)
        {
            NewGlobalMap.ClearMapTrack();
            this.wasBreakWhileDrag = false;
            NewGlobalMap.SwimTo = NewGlobalMap.lastPointWrite + 1;
        }
    }

    /// <summary>
    /// While following on the map, the camera sits halfway between the marker and the selection
    /// when en route. Otherwise it snaps to the marker and following stops. A pending ShowPoint
    /// request overrides both, centring on PointToShow shifted 0.045 down in z, and is then
    /// consumed.
    /// </summary>
    private void CameraFollowShip()
    {
        if (NewGlobalMap.FallowShip && NewGlobalMap.MapShowed)
        {
            if (NewGlobalMap.SwimTo < NewGlobalMap.lastPointWrite && !NewGlobalMap.DraggingFlag && !this.wasBreakWhileDrag)
            {
                H_camera.CurCamera.PaningX = (this.ShipPointVirtual.x + this.MySelection.transform.position.x) * 0.5f;
                H_camera.CurCamera.PaningZ = (this.ShipPointVirtual.z + this.MySelection.transform.position.z) * 0.5f;
            }
            else
            {
                H_camera.CurCamera.PaningX_targ = (H_camera.CurCamera.PaningX = this.ShipPointVirtual.x);
                H_camera.CurCamera.PaningZ_targ = (H_camera.CurCamera.PaningZ = this.ShipPointVirtual.z);
                NewGlobalMap.FallowShip = false;
            }
            if (NewGlobalMap.ShowPoint)
            {
                NewGlobalMap.FallowShip = false;
                NewGlobalMap.ShowPoint = false;
                H_camera.CurCamera.PaningX = NewGlobalMap.PointToShow.x;
                H_camera.CurCamera.PaningZ = NewGlobalMap.PointToShow.y - 0.045f;
            }
        }
    }

    private void CheatMovement()
    {
    }

    private void DrawMapEdges()
    {
    }

    /// <summary>
    /// Ratio between world and map units: map = (world + OFFSET) / 320 and world = map * 320 -
    /// OFFSET.
    /// </summary>
    public static float SCALE_COORD = 320f;

    /// <summary>
    /// World-space offset of the current open-world origin, set by PrepareOFFSET from the marker.
    /// Tile placement subtracts it.
    /// </summary>
    public static Vector3 OFFSET = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Set while the marker sails or when a destroyed ship opens the map; it selects OnMapClose's
    /// repositioning branch.
    /// </summary>
    public static bool AnyMapMovement = false;

    public static bool AllowSpounLoot = true;

    public GameObject InterstitialPirateWindow;

    public GameObject InterstitialPirateButton;

    public Text InterstitialPirateText;

    /// <summary>
    /// Set when sailing targets a cell that is not passable. It halts movement until a newly
    /// completed path lets GlobalMapSwimming reset it.
    /// </summary>
    private bool wasBreakWhileDrag;

    public Transform QwestList;

    public Transform QwestListShadow;

    public Vector3 offset1;

    public Vector3 offset2;

    public Text QwestListText;

    public static int WriteFromOpenWorld;

    /// <summary>
    /// Marker position in world units, stored when the map closes after movement.
    /// </summary>
    public static Vector3 OpenWrldLastCrd;

    public CanvasGroup MainUIenablCheck;

    public GameObject[] MapSignatures;

    [SerializeField]
    private FullVersionBundleWindowPromo fullverWinPrefab;

    public static NewGlobalMap singletone;

    public static Vector2 PointToShow;

    public AudioClip MapSound;

    public Sprite AcademyFlag;

    public Sprite[] FractionFlags;

    public Transform MySelection;

    /// <summary>
    /// Path start in map units; Drag_targ below holds the target.
    /// </summary>
    public Vector2 Drag_curr;

    public Vector2 Drag_targ;

    /// <summary>
    /// Visible marker. It trails ShipPointVirtual, which holds the exact sailing position.
    /// </summary>
    public Transform ShipPoint;

    public Vector3 ShipPointVirtual;
    
    /// <summary>
    /// Pool of waypoint sprites. Paths longer than the pool stop writing and log an error in
    /// MapCreatePath.
    /// </summary>
    public SpriteRenderer[] WayPoints;

    public Sprite NewPointWay;

    public Sprite PassedPointWay;

    public Text DateOutput;

    public Text Timer;

    public GameObject CONT_33;

    public GameObject CONT_44;

    public GameObject CONT_52;

    public GameObject CONT_63;

    public GameObject CONT_73;

    public GameObject CONT_95;

    public HelpContentData HelpData;

    /// <summary>
    /// Number of hour changes between automatic global saves.
    /// </summary>
    [SerializeField]
    [Range(1f, 48f)]
    private static float saveFrequency = 24f;
    
    private GameObject[] seaIslands;

    /// <summary>
    /// MapShowed switches inside OnMapShow and OnMapClose, while MapTargetShowed switches at once
    /// in ShowMap, so the two differ during the black-screen transition.
    /// </summary>
    public static bool MapShowed = false;
    
    public static bool MapTargetShowed = false;

    /// <summary>
    /// While true, CameraFollowShip moves the camera each frame; a press off the GUI clears it.
    /// </summary>
    public static bool FallowShip = false;

    public static bool ShowPoint = false;

    public static bool DraggingFlag = false;

    private bool pathBuilding;

    /// <summary>
    /// Waypoints written so far. lastPointWrite indexes the latest written point and SwimTo the
    /// point being sailed to.
    /// </summary>
    private static List<Vector3> MyWay = new List<Vector3>();

    public static int lastPointWrite = 0;

    /// <summary>
    /// True after a path is fully written; while true, MapCreatePath is not called.
    /// </summary>
    public static bool GainEnding = false;

    public static int SwimTo = 0;

    public static bool isDisabledOpenWorldResourcesLoading = false;

    /// <summary>
    /// Navigation mesh in grid units, used by FindPath.
    /// </summary>
    public static LctNavMesh mesh;

    public static bool healToday = false;

    private H_Core.H_delegate MapAditionalFunc;

    private bool ItsMapChanging;

    private bool wasCameraZoom;

    private float ZoomAwait;

    private float wasZoom_targ;

    private float MoveCameraTime;

    private float WasLStickSumm;

    private bool ShowedQwestListNow;

    private int LastFraction = -1;

    private float wasAlpha = -0.123f;

    /// <summary>
    /// Full path from the last FindPath call, copied into MyWay by MapCreatePath.
    /// </summary>
    public List<Vector3> Drag_free = new List<Vector3>();

    /// <summary>
    /// Static initializers run in textual order, so this reads the 24 from saveFrequency declared
    /// above.
    /// </summary>
    private static float daysLeftToSave = saveFrequency;

    /// <summary>
    /// The y of 100 keeps the first distance check in GetCurrentPos far above 0.02, because pointer
    /// points have y 0.
    /// </summary>
    private Vector3 LastCursorVec3 = new Vector3(0f, 100f, 0f);

    private float touchDownTime;

    private bool checkTouchTime;

    /// <summary>
    /// Cell values: 0 marks cells the marker may sail into, and the search helpers move endpoints
    /// off cells with 1 or 2. All these arrays share the 140 x 70 shape, indexed [column, row].
    /// </summary>
    public static int[,] grid = new int[140, 70];

    public static string[,] prefLocation = new string[140, 70];

    /// <summary>
    /// Live tile instances per cell, filled by OpenWorld and cleared by it and by ClearOpenWorld.
    /// </summary>
    public static GameObject[,] prefGO = new GameObject[140, 70];

    public static int[,] prefIndex = new int[140, 70];

    public static int[,] prefRotate = new int[140, 70];

    public static bool[,] waterIndex = new bool[140, 70];

    public static float[,] prefScale = new float[140, 70];

    public static float[,] prefOffsetX = new float[140, 70];

    public static float[,] prefOffsetY = new float[140, 70];

    public static bool[,] prefCollider = new bool[140, 70];

    public static bool[,] prefQ_DOWN = new bool[140, 70];

    public static bool[,] prefQ_UP = new bool[140, 70];

    public static bool[,] prefQ_LEFT = new bool[140, 70];

    public static bool[,] prefQ_RGHT = new bool[140, 70];
    
    /// <summary>
    /// GLOBAL_OFFSET and GLOBAL_SCALE_DOWN hold the grid mapping's 2.21 and 1.07 and its 0.0318 and
    /// 0.031. GLOBAL_SCALE_UP holds the reciprocals 1 / 0.0318 and 1 / 0.031.
    /// </summary>
    public static Vector3 GLOBAL_OFFSET = new Vector3(2.21f, 0f, 1.07f);
    
    public static Vector3 GLOBAL_SCALE_DOWN = new Vector3(0.0318f, 1f, 0.031f);
    
    public static Vector3 GLOBAL_SCALE_UP = new Vector3(31.446539f, 1f, 32.258064f);

    public static bool isDisabledMapMovement = false;

    private bool testDiscountOnMove;

    private bool testLowPrice;

    private Transform testDiscountUI;

    /// <summary>
    /// Set when a path is requested; MapCreatePath writes points only while it is true.
    /// </summary>
    private bool isShipSelected;
}
