/*
 * Loads a numbered world map into the static NewGlobalMap tables. LOAD_MAP swaps the map-specific
 * controller and side maps, runs the global load, and sets the minimap material and background
 * sprite. It then reads a text asset of 140×70 grid codes plus the ship start position, and a
 * binary asset of polygons and bounds for the navigation mesh. A post-pass walks the grid row by
 * row, placing battle locations in open sea and choosing prefab index, rotation, scale, offset,
 * collider and edge flags for land cells; a last pass narrows waterIndex. Each stage reads what
 * the one before it wrote, so their order must be kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class MapLoader : MonoBehaviour
{
    public Transform TovarList;

    /// <summary>
    /// Set in Awake, so the last MapLoader to wake is the one held here.
    /// </summary>
    public static MapLoader singletone = null;
    public GameObject DLCMapController;

    public SpriteRenderer MapBG;
    /// <summary>
    /// Ship start coordinates, read from the two tokens that follow the grid codes in the collision
    /// text.
    /// </summary>
    public static float Ship_StartX;
	public static float Ship_StartY;
    public GameObject[] SideMaps;

    void Awake()
    {
        singletone = this;
    }
    /// <summary>
    /// Выгружаем карту
    /// </summary>
    public void UnloadMapTexture()
    {
        // DestroyImmediate frees the Sprite object itself; the reference is then cleared so the
        // renderer does not hold a destroyed sprite.
        DestroyImmediate(MapBG.sprite);
        MapBG.sprite = null;
    }

    /// <summary>
    /// Грузим карту
    /// </summary>
    public void LoadMapTexture()
    {
        // The map number comes from the profile, so LOAD_MAP stores it before calling this. A
        // 2048×1024 rect at 450 pixels per unit gives a sprite about 4.55 by 2.28 units, pivoted
        // at its centre.
        MapBG.sprite = Sprite.Create(Resources.Load<Texture2D>("Map-"+SavesManager.Profile.map.currentMapNumber), new Rect(0, 0, 2048, 1024), new Vector2(0.5f, 0.5f), 450f);
    }

    public void LOAD_MAP(int MapNumber)
    {
        // Map 3 adds the DLC controller at the negated map offset; any other map destroys an
        // existing MapController after its own unload call and then unloads unused assets.
        if (MapNumber == 3)
        {
            Instantiate(DLCMapController, -NewGlobalMap.OFFSET, Quaternion.identity);
        }
        else
        {
            if (MapController.Instance != null)
            {
                MapController.Instance.UnloadResources();
                Destroy(MapController.Instance.gameObject);
                Resources.UnloadUnusedAssets();
            }
        }

        // Each side map is shown only for certain map numbers; for example, map 0 shows entries 0
        // and 1, plus 3 when H_Core.DLC_CHINE is set. The array needs at least four entries.
        SideMaps[0].SetActive(MapNumber == 0);
        SideMaps[1].SetActive(MapNumber == 0 || (MapNumber == 3 && H_Core.DLC_CHINE));
        SideMaps[2].SetActive(MapNumber == 2);
        SideMaps[3].SetActive(MapNumber == 1 || (MapNumber == 0 && H_Core.DLC_CHINE));

        // Every cell starts as water; the post-pass clears cells near towns and forts, and the
        // last pass clears cells near land or locations.
        for (int _y = 0; _y < 70; _y++)
        for (int _x = 0; _x < 140; _x++)
            NewGlobalMap.waterIndex[_x, _y] = true;

        // Stored before LoadMapTexture, which reads it back.
        SavesManager.Profile.map.currentMapNumber = MapNumber;

        SingletonMonoBehaviour<SimpleFogOfWar.FogOfWarSystem>.Instance.ClearPersistenFog();

        H_Core.GLOBAL_LOAD(false, false, true, false);

        // The minimap material follows the map number; a number outside 0 to 3 leaves the current
        // material in place.
        if ((T_Core.MyShip != null)) {
			if (MapNumber == 0) {
				T_Core.MyShip.MapFP.GetComponent<Renderer> ().material = T_Core.MySelf.MapSmall0; 
			} else if (MapNumber == 1) {
				T_Core.MyShip.MapFP.GetComponent<Renderer> ().material = T_Core.MySelf.MapSmall1; 
			} else if (MapNumber == 2) {
				T_Core.MyShip.MapFP.GetComponent<Renderer> ().material = T_Core.MySelf.MapSmall2; 
			} else if (MapNumber == 3) {
				T_Core.MyShip.MapFP.GetComponent<Renderer> ().material = T_Core.MySelf.MapSmall3; 
			}
        }

        LoadMapTexture();
        // Grid text holds one whitespace-separated integer per cell in row order, so cell (x, y)
        // is token y*140 + x; for example, (5, 2) is token 285. Tokens 9800 and 9801 are then the
        // ship start X and Y.
        TextAsset bindata = Resources.Load("Map_" + MapNumber + "_ColisStrt") as TextAsset;

        // Without this asset the method returns right after the texture load, leaving the grid,
        // nav mesh, prefab data and ship start from before.
        if (bindata == null)
        {
            Debug.Log("no such file");
            return;
        }

        // Removing a space before each newline keeps Split from producing an empty token there,
        // which int.Parse would reject.
        string[] st = bindata.text.Replace(" \n", "\n").Split(new char[] { ' ', '\t', '\n' });
        int tokenIndex = 0;


        for (int _y = 0; _y < 70; _y++)
            for (int _x = 0; _x < 140; _x++)
            {
                // Every per-cell prefab field is cleared as the grid fills. prefLocation must be
                // an empty string rather than null, because the later passes read its Length.
                NewGlobalMap.grid[_x, _y] = int.Parse(st[tokenIndex]);
                NewGlobalMap.prefLocation[_x,_y] = "";
                NewGlobalMap.prefGO[_x, _y] = null;
                NewGlobalMap.prefIndex[_x, _y] = 0;
                NewGlobalMap.prefRotate[_x, _y] = 0;
                NewGlobalMap.prefScale[_x, _y] = 0;
                NewGlobalMap.prefOffsetX[_x, _y] = 0;
                NewGlobalMap.prefOffsetY[_x, _y] = 0;
                NewGlobalMap.prefCollider[_x, _y] = false;
                NewGlobalMap.prefQ_DOWN[_x, _y] = false;
                NewGlobalMap.prefQ_UP[_x, _y] = false;
                NewGlobalMap.prefQ_LEFT[_x, _y] = false;
                NewGlobalMap.prefQ_RGHT[_x, _y] = false;
                tokenIndex++;
            }

		TextAsset bin = Resources.Load ("Map_" + MapNumber) as TextAsset;
		// Binary layout, read little-endian: an int32 polygon count; then, for each polygon, an
		// int32 point count and that many x, y, z float triples; then four floats for the bounds.
		BinaryReader reader = new BinaryReader (new MemoryStream(bin.bytes));

		int count = reader.ReadInt32 ();

		List<List<Vector3>> path = new List<List<Vector3>>();
		for (int i = 0; i < count; ++i) {
			int pointCount = reader.ReadInt32 ();
			List<Vector3> polygon = new List<Vector3> ();
			for (int j = 0; j < pointCount; ++j)
			{
				Vector3 v;
				v.x = reader.ReadSingle();
				v.y = reader.ReadSingle();
				v.z = reader.ReadSingle();
				polygon.Add (v);
			}
			path.Add (polygon);
		}

		Rect bounds = new Rect ();
		// Rect.Set takes x, y, width and height in that order, and C# evaluates arguments left to
		// right, so the floats are consumed in file order.
		bounds.Set(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

		reader.Close ();
        // The new nav mesh gets its domain from the bounds before the polygons are added.
        NewGlobalMap.mesh = new LctNavMesh();
        NewGlobalMap.mesh.CleanUp();
        NewGlobalMap.mesh.createDomain(bounds);
        NewGlobalMap.mesh.CreateMesh(path);
        path = null;
		//POST PROCESS MAP
		int randomRotate = 0;
		float colors = 1;
		// fortA counts placed sea locations. Values 1 to 10 name fight locations, 11 to 18 name
		// QBG locations, and after 18 it cycles back to 11.
		int fortA = 1;
		// Radii in grid cells around towns and forts: within fortScale a cell leaves waterIndex,
		// and within localMapScale it gets no location.
		int fortScale = 2;
		int localMapScale = 5;
		for (int _y = 0; _y < 70; _y++)
			for (int _x = 0; _x < 140; _x++) {
				if (_x == 0) {
					randomRotate += 90;
					if (randomRotate >= 360)
						randomRotate = 0;
				}
				randomRotate += 90;
				if (randomRotate >= 360)
					randomRotate = 0;
				if (NewGlobalMap.grid [_x, _y] == 0) {
					// A sea cell can take a location only if the 13×13 window around it holds no
					// land code (1 or higher) and no location placed earlier. Because cells are
					// visited in row order, any two locations end up at least 7 cells apart in x
					// or in y.
					bool NoSEA = false;

					for (int dtx = _x - 6; dtx <= _x + 6; dtx++) {
						if(dtx >= 0 && dtx < 140)
						for (int dty = _y - 6; dty <= _y + 6; dty++) {
							if (dty >= 0 && dty < 70) {
								if (NewGlobalMap.prefLocation [dtx, dty].Length > 1 ||
								   NewGlobalMap.grid [dtx, dty] >= 1) {
									NoSEA = true;
									// This break leaves only the inner y loop; the outer loop goes
									// on, but NoSEA stays true.
									break;
								}
							}
						}
					}

					if (!NoSEA) {
						// Only enabled events without HAVE_QWEST whose first script has a visual
						// component, takes this map number as its first int parameter, and is a
						// town or fort count here.
						foreach (NewEvent NE in Events.Singletone.NewEventsList) {
							if (NE.ENABLE.Get () == 1 && !NE.HAVE_QWEST) {
								if (NE.SCR [0].visualComponent != null)
									if (NE.SCR [0].param_int [0] == MapNumber) {
										if (NE.SCR [0].type == CommandTypes.Town || NE.SCR [0].type == CommandTypes.Fort) {
											// The event's world x and z are turned into grid
											// coordinates for the square-window tests below.
											int stmpx = NewGlobalMap.WrldToGridX (NE.SCR [0].visualComponent.transform.position.x);
											int stmpy = NewGlobalMap.WrldToGridY (NE.SCR [0].visualComponent.transform.position.z);
											if (stmpx <= _x + fortScale && stmpx >= _x - fortScale && stmpy <= _y + fortScale && stmpy >= _y - fortScale) {
												NewGlobalMap.waterIndex [_x, _y] = false;
											}
											if (stmpx <= _x + localMapScale && stmpx >= _x - localMapScale && stmpy <= _y + localMapScale && stmpy >= _y - localMapScale) {
												NoSEA = true;
												break;
											}
										}
									}
							}
						}
						if (!NoSEA) {
              NewGlobalMap.prefRotate [_x, _y] = randomRotate;

							// For maps other than 3 the prefix uses MapNumber + 1, so on map 0
							// fortA 2 gives loc_Fight_102 and fortA 7 gives the same name again.
							// Map 3 uses its own number.
							if (fortA <= 10) {
								if (MapNumber == 3) {
									if (fortA <= 5) {
										NewGlobalMap.prefLocation[_x, _y] = "loc_Fight_"+ MapNumber + "0" + fortA;
									} else {
										NewGlobalMap.prefLocation[_x, _y] = "loc_Fight_"+ MapNumber + "0" + (fortA - 5).ToString();
									}
								} else {
									if (fortA <= 5) {
										NewGlobalMap.prefLocation[_x, _y] = "loc_Fight_" + (MapNumber + 1) + "0" + fortA;
									} else {
										NewGlobalMap.prefLocation[_x, _y] = "loc_Fight_" + (MapNumber + 1) + "0" + (fortA - 5).ToString();
									}
								}
							} else {
								// fortA 11 to 14 give suffixes 1 to 4, using the unicorn names on
								// map 3 and the snow names on map 2. fortA 15 to 18 give loc_QBG_5
								// to loc_QBG_8 on every map.
								if (MapNumber == 3 && fortA - 10 <= 4) {
									NewGlobalMap.prefLocation[_x, _y] = "loc_QBG_unicorn" + (fortA - 10).ToString();
								} else if (MapNumber == 2 && fortA - 10 <= 4) {
									NewGlobalMap.prefLocation[_x, _y] = "loc_QBG_snow" + (fortA - 10).ToString();
								} else {
									NewGlobalMap.prefLocation[_x, _y] = "loc_QBG_" + (fortA - 10).ToString();
								}
							}

                                fortA++;
								// After 18 the counter is set to 1 and then raised to 11, so fight
								// names go only to the first ten locations of a map.
								if (fortA == 19) {
									fortA = 1;
									if (fortA < 11) {
										fortA = 11;
									}
								}

                        }
                    }
                } else if (NewGlobalMap.grid[_x, _y] == 1) {
                    // Each corner flag means two orthogonal neighbours are land: conrnerUP is y+1
                    // and x+1, conrnerDWN is y-1 and x+1, conrnerUP1WE2 is y-1 and x-1, and
                    // conrnerUP2WE1 is y+1 and x-1.
                    bool conrnerUP = false;
                    bool conrnerDWN = false;
                    bool conrnerUP1WE2 = false;
                    bool conrnerUP2WE1 = false;
                    if (_x < 139 && _y < 69) {
                        if (NewGlobalMap.grid[_x, _y + 1] == 1 && NewGlobalMap.grid[_x + 1, _y] == 1)
                            conrnerUP = true;
                    }
                    if (_x < 139 && _y > 0) {
                        if (NewGlobalMap.grid[_x, _y - 1] == 1 && NewGlobalMap.grid[_x + 1, _y] == 1)
                            conrnerDWN = true;
                    }
                    if (_x > 0 && _y > 0) {
                        if (NewGlobalMap.grid[_x, _y - 1] == 1 && NewGlobalMap.grid[_x - 1, _y] == 1)
                            conrnerUP1WE2 = true;
                    }
                    if (_x > 0 && _y < 69) {
                        if (NewGlobalMap.grid[_x, _y + 1] == 1 && NewGlobalMap.grid[_x - 1, _y] == 1)
                            conrnerUP2WE1 = true;
                    }
                    float offx = 0;
                    float offy = 0;
                    // The prefab is pushed 1.5 toward the land only when exactly one corner flag
                    // is set; with only conrnerUP the offset is (+1.5, +1.5). Any other mix leaves
                    // (0, 0).
                    if (conrnerUP == true && conrnerDWN == false && conrnerUP1WE2 == false && conrnerUP2WE1 == false) {
                        offx = 1.5f;
                        offy = 1.5f;
                    }
                    if (conrnerUP == false && conrnerDWN == true && conrnerUP1WE2 == false && conrnerUP2WE1 == false) {
                        offx = 1.5f;
                        offy = -1.5f;
                    }
                    if (conrnerUP == false && conrnerDWN == false && conrnerUP1WE2 == true && conrnerUP2WE1 == false) {
                        offx = -1.5f;
                        offy = -1.5f;
                    }
                    if (conrnerUP == false && conrnerDWN == false && conrnerUP1WE2 == false && conrnerUP2WE1 == true) {
                        offx = -1.5f;
                        offy = 1.5f;
                    }

                    bool north = false;
                    bool west = false;
                    bool southROW = false;
                    bool eastCOL = false;
                    bool or = false;
                    bool turn = false;
                    bool inner = false;
                    // north means land on both x sides, west means land on both y sides, and or
                    // means both, a plus shape. Together these imply 0 < x < 139 and 0 < y < 69,
                    // which keeps the diagonal reads under if (or) in range.
                    if (_x > 0 && NewGlobalMap.grid[_x - 1, _y] == 1 && _x < 139 && NewGlobalMap.grid[_x + 1, _y] == 1)
                        north = true;
                    if (_y > 0 && NewGlobalMap.grid[_x, _y - 1] == 1 && _y < 69 && NewGlobalMap.grid[_x, _y + 1] == 1)
                        west = true;
                    or = north & west;
                    bool turnLU = false;
                    bool turnRU = false;
                    bool turnLD = false;
                    bool turnRD = false;
                    if (or) {
                        // turn means the whole 3×3 block is land. inner further needs the listed
                        // cells two steps out, and an inner cell gets no prefab data at all.
                        turn = NewGlobalMap.grid[_x - 1, _y - 1] == 1 && NewGlobalMap.grid[_x + 1, _y + 1] == 1 && NewGlobalMap.grid[_x + 1, _y - 1] == 1 && NewGlobalMap.grid[_x - 1, _y + 1] == 1;
                        if (turn) {
                            bool big1 = _x > 1 && NewGlobalMap.grid[_x - 2, _y] == 1 && _x < 138 && NewGlobalMap.grid[_x + 2, _y] == 1;
                            bool big2 = _y > 1 && NewGlobalMap.grid[_x, _y - 2] == 1 && _y < 68 && NewGlobalMap.grid[_x, _y + 2] == 1;

                            bool big3 = _y > 1 && _x > 1 && NewGlobalMap.grid[_x - 2, _y - 1] == 1 && _x < 138 && NewGlobalMap.grid[_x + 2, _y - 1] == 1;
                            bool big4 = _y < 68 && _x > 1 && NewGlobalMap.grid[_x - 2, _y + 1] == 1 && _x < 138 && NewGlobalMap.grid[_x + 2, _y + 1] == 1;

                            bool big5 = _x > 1 && _y > 1 && NewGlobalMap.grid[_x - 1, _y - 2] == 1 && _y < 68 && NewGlobalMap.grid[_x - 1, _y + 2] == 1;
                            bool big6 = _x < 138 && _y > 1 && NewGlobalMap.grid[_x + 1, _y - 2] == 1 && _y < 68 && NewGlobalMap.grid[_x + 1, _y + 2] == 1;

                            if (big1 && big2 && big3 && big4 && big5 && big6)
                                inner = true;
                        }
                        // The turn flags mark a sea diagonal, and since turn needs every diagonal
                        // to be land, they are only set when turn is false. Any of them adds 45,
                        // so the rotation lands on 45, 135, 225 or 315 and picks a diagonal branch
                        // below; the 45 is taken off again after the edge flags.
                        if (_y > 0 && _x > 0 && NewGlobalMap.grid[_x - 1, _y - 1] == 0)
                            turnLU = true;
                        if (_x < 139 && _y < 69 && NewGlobalMap.grid[_x + 1, _y + 1] == 0)
                            turnRD = true;
                        if (_x > 0 && _y < 69 && NewGlobalMap.grid[_x - 1, _y + 1] == 0)
                            turnRU = true;
                        if (_x < 139 && _y > 0 && NewGlobalMap.grid[_x + 1, _y - 1] == 0)
                            turnLD = true;
                        if (turnLU || turnRD || turnRU || turnLD)
                            randomRotate += 45;
                    }
                    if (inner == false) {
                        // Shade banding: colors carries over from the previous land cell, drops
                        // 0.2, is scaled by SC, is mapped to a prefab index, and is raised by 0.7
                        // once it is 0.5 or less. With SC 0.95, starting from 1: 0.76 gives 73,
                        // then 0.532 gives 52, then about 0.315 gives 33 and becomes about 1.015.
                        colors -= 0.2f;
                        float SC = 0.95f;
                        float SC2 = 1.1f;
                        // A straight run (north or west only) uses 0.75 and 1.38, a single-corner
                        // cell sets SC to 0.62, and a plus shape overrides both with 0.89 and 1.6.
                        // SC only shapes the shade, while SC2 becomes prefScale.
                        if ((north || west) && or == false) {
                            SC = 0.75f;
                            SC2 = 1.38f;
                        }
                        if (offx != 0 || offy != 0)
                            SC = 0.62f;
                        if (or) {
                            SC = 0.89f;
                            SC2 = 1.6f;
                        }
                        colors *= SC;

                        if (colors < 0.39)
                            NewGlobalMap.prefIndex[_x, _y] = 33;
                        else if (colors < 0.48)
                            NewGlobalMap.prefIndex[_x, _y] = 44;
                        else if (colors < 0.57)
                            NewGlobalMap.prefIndex[_x, _y] = 52;
                        else if (colors < 0.68)
                            NewGlobalMap.prefIndex[_x, _y] = 63;
                        else if (colors < 0.77)
                            NewGlobalMap.prefIndex[_x, _y] = 73;
                        else if (colors < 0.86)
                            NewGlobalMap.prefIndex[_x, _y] = 44;
                        else if (colors >= 0.86)
                            NewGlobalMap.prefIndex[_x, _y] = 95;
                        NewGlobalMap.prefRotate[_x, _y] = randomRotate;



                        // Edge flags mark sides that face non-land and turn with the prefab. At 0
                        // degrees, non-land at y+1 sets UP and non-land at x-1 sets RGHT; each
                        // further 90 degrees moves every flag one step through UP, RGHT, DOWN,
                        // LEFT.
                        NewGlobalMap.prefQ_DOWN[_x, _y] = false;
                        NewGlobalMap.prefQ_UP[_x, _y] = false;
                        NewGlobalMap.prefQ_LEFT[_x, _y] = false;
                        NewGlobalMap.prefQ_RGHT[_x, _y] = false;
                        if (randomRotate == 0) {
                            if (_y < 69 && NewGlobalMap.grid[_x, _y + 1] != 1) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                            if (_y > 0 && NewGlobalMap.grid[_x, _y - 1] != 1) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                            if (_x > 0 && NewGlobalMap.grid[_x - 1, _y] != 1) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                            if (_x < 139 && NewGlobalMap.grid[_x + 1, _y] != 1) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                        } else if (randomRotate == 90) {
                            if (_y < 69 && NewGlobalMap.grid[_x, _y + 1] != 1) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                            if (_y > 0 && NewGlobalMap.grid[_x, _y - 1] != 1) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                            if (_x > 0 && NewGlobalMap.grid[_x - 1, _y] != 1) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                            if (_x < 139 && NewGlobalMap.grid[_x + 1, _y] != 1) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                        } else if (randomRotate == 180) {
                            if (_y < 69 && NewGlobalMap.grid[_x, _y + 1] != 1) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                            if (_y > 0 && NewGlobalMap.grid[_x, _y - 1] != 1) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                            if (_x > 0 && NewGlobalMap.grid[_x - 1, _y] != 1) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                            if (_x < 139 && NewGlobalMap.grid[_x + 1, _y] != 1) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                        } else if (randomRotate == 270) {
                            if (_y < 69 && NewGlobalMap.grid[_x, _y + 1] != 1) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                            if (_y > 0 && NewGlobalMap.grid[_x, _y - 1] != 1) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                            if (_x > 0 && NewGlobalMap.grid[_x - 1, _y] != 1) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                            if (_x < 139 && NewGlobalMap.grid[_x + 1, _y] != 1) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                        } else if (randomRotate == 45) {
                            if (turnRD) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                            if (turnLU) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                            if (turnRU) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                            if (turnLD) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                        } else if (randomRotate == 135) {
                            if (turnRD) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                            if (turnLU) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                            if (turnRU) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                            if (turnLD) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                        } else if (randomRotate == 225) {
                            if (turnRD) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                            if (turnLU) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                            if (turnRU) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                            if (turnLD) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                        } else if (randomRotate == 315) {
                            if (turnRD) {
                                NewGlobalMap.prefQ_LEFT[_x, _y] = true;
                            }
                            if (turnLU) {
                                NewGlobalMap.prefQ_RGHT[_x, _y] = true;
                            }
                            if (turnRU) {
                                NewGlobalMap.prefQ_UP[_x, _y] = true;
                            }
                            if (turnLD) {
                                NewGlobalMap.prefQ_DOWN[_x, _y] = true;
                            }
                        }
                        if (turnLU || turnRD || turnRU || turnLD)
                            randomRotate -= 45;

                        if (MapNumber == 2) {
                            // On map 2 these five fixed cells get prefab scale 0.4.
                            if ((_x == 23 && _y == 24) || ((_x == 47 || _x == 70) && _y == 29) || (_x == 98 && _y == 48) || (_x == 121 && _y == 21)) {
                                SC2 = 0.4f;
                            }
                        }

						NewGlobalMap.prefScale[_x, _y] = SC2;
                        // Stored offsets are the cell's world position times SCALE_COORD, plus the
                        // corner offset.
                        NewGlobalMap.prefOffsetX[_x, _y] = NewGlobalMap.GridToWrldX(_x) * NewGlobalMap.SCALE_COORD + offx;
                        NewGlobalMap.prefOffsetY[_x, _y] = NewGlobalMap.GridToWrldY(_y) * NewGlobalMap.SCALE_COORD + offy;

                        // A cell whose 3×3 block is all land gets no collider.
                        NewGlobalMap.prefCollider[_x, _y] = !turn;

                        if (colors <= 0.5f)
                            colors += 0.7f;
                    }
               
                }
            }

        // A water cell stays in waterIndex only if the 7×5 window around it (±3 in x, ±2 in y)
        // holds no land code 1 and no location. This runs after every location is placed, so it
        // sees them all.
        for (int _y = 0; _y < 70; _y++)
            for (int _x = 0; _x < 140; _x++)
                if (NewGlobalMap.waterIndex [_x, _y]) {
                    bool isOpenWater = true;
                    for (int dtx = _x - 3; dtx <= _x + 3; dtx++) {
                        if(dtx >= 0 && dtx < 140)
                            for (int dty = _y - 2; dty <= _y + 2; dty++) {
                                if (dty >= 0 && dty < 70) {
                                    if (NewGlobalMap.prefLocation[dtx,dty].Length > 1 || NewGlobalMap.grid [dtx, dty] == 1) {
                                        isOpenWater = false;
                                        break;
                                    }
                                }
                            }
                    }
                    if (!isOpenWater) {
                        NewGlobalMap.waterIndex [_x, _y] = false;
                    }
                }

        // These are read only after the post-pass, using the index left by the grid loop.
        Ship_StartX = CommonUtils.ParseFloat (st [tokenIndex]);
        tokenIndex++;

        Ship_StartY = CommonUtils.ParseFloat (st [tokenIndex]);
        tokenIndex++;

        NewGlobalMap.FallowShip = true;
        NewGlobalMap.AnyMapMovement = true;

        // Only the signature whose index equals the map number stays active.
        if (NewGlobalMap.singletone.MapSignatures.Length > 0)
        {
            for (int i = 0; i < NewGlobalMap.singletone.MapSignatures.Length; ++i)
            {
                NewGlobalMap.singletone.MapSignatures[i].SetActive(i == MapNumber);
            }
        }
    }
}
