/*
 * Sets up, moves and collides one ship object, which may be the ship flagged is_Me, an AI ship or
 * a tower. Awake caches transforms, picks tower parameters from ShipListLoader and hides helper
 * renderers. Start, which Unity runs after Awake, then uses MyTransform and ParamsLink to settle
 * FracIndex, defence values, HP, the marker, artefacts and loot. FracIndex is fixed before the
 * marker is coloured, because SetAllayOrEnemyView reads it. Each frame MyUpdate runs from either
 * Update or FixedUpdate, depending on isEnableFixedUpdate, while LateUpdate counts down BlockRam,
 * the ram cooldown that OnCollisionEnter sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class Ship : MonoBehaviour
{
	/// <summary>
	/// Recolours the marker made in Start according to FracIndex. Below 100, three image tints
	/// change; otherwise only child 3 is tinted and child 6 is hidden. Nothing happens while
	/// MyMarker is null.
	/// </summary>
	public void SetAllayOrEnemyView()
	{
		if (MyMarker != null)
		{
			if (FracIndex < 100)
			{
				Color32 color = new Color32(0x55, 0xD0, 0xFF, 0x9B);

				// Each tinted Image is the first grandchild of marker child N, so the marker
				// prefab must keep that shape or GetChild throws.
				MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = color;

				color = new Color32(0x0D, 0x58, 0xB0, 0x90);
				MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = color;

				color = new Color32(0x44, 0xB1, 0xFF, 0x98);
				MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = color;
			}
			else
			{
				Color32 color = new Color32(0xD2, 0x40, 0x36, 0xFF);
				MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = color;

				MyMarker.transform.GetChild(6).gameObject.SetActive(false);
			}
		}
	}

	private void Start()
	{
		// Buoyancy is optional; when present, its correction is switched on.
		Buoyancy b = transform.GetComponent<Buoyancy>();
		if (b != null)
			b.correction_enabled = true;

		shipRigid = gameObject.GetComponent<Rigidbody>();
		{
			// For a non-tower ship that is not is_Me, 100 is taken off a FracIndex above 100 while
			// Events.InTown is set, e.g. 205 becomes 105. This runs before the tower and marker
			// code reads FracIndex.
			if (!is_Me && Events.InTown && !IsTower && FracIndex > 100)
			{
				FracIndex -= 100;
			}
		}

		if (CaseLOD != null)
		{
			CaseLOD.layer = 14;
		}
		if (CaseDET != null)
		{
			CaseDET.layer = 14;
		}
		if (CaseDET_Macht != null)
		{
			CaseDET_Macht.layer = 14;
		}
		if (ParusesRenderer)
		{
			ParusesRenderer.gameObject.layer = 14;
		}

		// A ship without a UniqueID gets one from its placement. Offset x and z are written to two
		// decimals and yaw to one, then joined with signs and separators stripped. Digits at even
		// indices are kept when x is non-negative, odd ones otherwise, and the number is halved.
		// E.g. x 12.34, z -5.67, yaw 90.0 give "1234567900", keep "13570" and so UniqueID 6785.
		if (UniqueID == 0 && !is_Me)
		{
			string s1 = (transform.position.x + NewGlobalMap.OFFSET.x).ToString("0.00");
			string s2 = (transform.position.z + NewGlobalMap.OFFSET.z).ToString("0.00");
			string words = s1 + s2 + transform.rotation.eulerAngles.y.ToString("0.0");
			// Stripping "," as well as "." keeps the same digits whichever decimal separator the
			// current culture gives ToString.
			words = words.Replace("-", "").Replace(".", "").Replace(",", "");

			string clearUID = "";
			for (int i = 0; i < words.Length; i++)
				if ((i % 2 == 0 && transform.position.x + NewGlobalMap.OFFSET.x >= 0f) ||
					(i % 2 != 0 && transform.position.x + NewGlobalMap.OFFSET.x < 0f))
				{
					clearUID += words[i];
				}
			if (!string.IsNullOrEmpty(clearUID))
			{
				UniqueID = (int.Parse(clearUID) / 2);
			}
			else
				UniqueID = 0;
		}

		// For a tower, a FracIndex below 900 is rebuilt from the town fort faction or from
		// FlagIndex; 900 and above forces FracIndex 200 and FlagIndex 0.
		if (IsTower)
		{
			if (FracIndex < 900)
			{
				// When the town names a fort faction, the tower takes it as both FracIndex and
				// FlagIndex. It then gets +200 unless the player's ship has that faction with a
				// standing of -250 or better, e.g. faction 3 at standing -300 gives 203.
				if (Events.InTownFortFraction != -1)
				{
					FracIndex = Events.InTownFortFraction;
					FlagIndex = Events.InTownFortFraction;

					if (T_Core.MyShip.FracIndex == Events.InTownFortFraction)
					{
						if (SavesManager.Fractions.fractionToPlayer[T_Core.MyShip.FracIndex].Get() < -250)
						{
							FracIndex += 200;
						}
					}
					else
					{
						FracIndex += 200;
					}
				}
				else
				{
					// With no fort faction, a tower with more than one shoot point uses its
					// FlagIndex; one with at most one gets 500 and FlagIndex -1.
					if (MyShootPoints.childCount > 1)
					{
						FracIndex = FlagIndex;
					}
					else
					{
						FracIndex = 500;
						FlagIndex = -1;
					}
				}

				// Quest towers add 100 on top of whichever value was chosen, e.g. 203 becomes 303.
				if (IsQwest)
				{
					FracIndex += 100;
				}
			}
			else
			{
				FracIndex = 200;
				FlagIndex = 0;
			}

			// Random reload timers in -2..12 give each tower a different starting reload state.
			AUTO_reload_left = UnityEngine.Random.Range(-2f, 12f);
			AUTO_reload_right = UnityEngine.Random.Range(-2f, 12f);
		}

		// Ships that are not is_Me drop the first-person camera anchor (kept on previews), the
		// pirate object and every damage camera.
		if (!is_Me)
		{
			if (FirstPersonCampos != null)
			{
				if (!is_Preview)
					DestroyImmediate(FirstPersonCampos.gameObject);
			}

			if (PirateOnShip != null)
			{
				DestroyImmediate(PirateOnShip);
			}

			for (int t = 0; t < LeftRightDamageCamera.Length; t++)
			{
				Destroy(LeftRightDamageCamera[t].gameObject);
			}
			if (!IsTower)
			{
				// Defence points grow with this hull's CaseIndex (the normalized index is capped
				// at 8), the player's defence settings and the gap between the player's case HP
				// and this hull's base max HP. That gap can be negative and lower the total.
				int math_defs = ConfigPanel.__Def_case + ConfigPanel.__Def_pars;
				int MaxHPBonus = (T_Core.MyShip.case_HP.Get() - ParamsLink.Base_MaxHP_Case);
				int CaseIxNormalized = (ParamsLink.CaseIndex - 1);
				if (CaseIxNormalized > 8)
				{
					CaseIxNormalized = 8;
				}

				// With CaseIndex 5, math_defs 12 and a bonus of 1200, the default is 3+6+2+2 = 13.
				// Difficulty 1 gives 2+8+1+2 = 13 and difficulty 1.4 gives 1+8+1+3 = 13. Any other
				// difficulty keeps the default formula.
				int math_points_allay = 3 + (CaseIxNormalized + CaseIxNormalized / 2) + math_defs / 6 + MaxHPBonus / 600;

				if (SavesManager.Instance.Settings.difficulty == 1f)  // Normal
				{
					math_points_allay = 2 + CaseIxNormalized + CaseIxNormalized + (math_defs / 7) + MaxHPBonus / 450;
				}
				else if (SavesManager.Instance.Settings.difficulty == 1.4f)  // Hard
				{
					math_points_allay = 1 + CaseIxNormalized + CaseIxNormalized + (math_defs / 7) + MaxHPBonus / 320;
				}

				float k_case = 0f;
				float k_paru = 0f;
				float k_team = 0f;
				// Random.Range on ints gives 0..4, picking one of five profiles that split the
				// points among case, sails and team.
				int baltsbonus_spec = UnityEngine.Random.Range(0, 5);
				if (baltsbonus_spec == 0)
				{
					k_paru = 0.1f;
					k_team = 0.3f;
					k_case = 0.4f;
				}
				else if (baltsbonus_spec == 1)
				{
					k_paru = 0.3f;
					k_team = 0.1f;
					k_case = 0.3f;
				}
				else if (baltsbonus_spec == 2)
				{
					k_paru = 0.0f;
					k_team = 0.2f;
					k_case = 0.6f;
				}
				else if (baltsbonus_spec == 3)
				{
					k_paru = 0.7f;
					k_team = 0.1f;
					k_case = 0f;
				}
				else if (baltsbonus_spec >= 4)
				{
					k_paru = 0.2f;
					k_team = 0.2f;
					k_case = 0.2f;
				}

				// Team uses only half the points. E.g. 13 points with profile 2: case
				// RoundToInt(7.8) = 8, sails 0, team RoundToInt(1.3) = 1. Each value is then
				// capped at 11.
				DefenceCase = Mathf.RoundToInt(math_points_allay * k_case);
				DefenceParus = Mathf.RoundToInt(math_points_allay * k_paru);
				DefenceTeam = Mathf.RoundToInt((math_points_allay * 0.5f) * k_team);

				if (DefenceCase > 11)
				{
					DefenceCase = 11;
				}
				if (DefenceParus > 11)
				{
					DefenceParus = 11;
				}
				if (DefenceTeam > 11)
				{
					DefenceTeam = 11;
				}
			}
			else if (MyShootPoints.childCount > 1)
			{
				// Towers with more than one shoot point take the ParamsLink base defences
				// unchanged.
				DefenceCase = ParamsLink.Base_DefCase;
				DefenceTeam = ParamsLink.Base_DefTeam;
				DefenceParus = ParamsLink.Base_DefParu;
			}
			else
			{
				// Other towers raise case defence with the player's hull, capped like above:
				// player CaseIndex 6 gives Base_DefCase + 3.
				int PlayerCaseIx = T_Core.MyShip.CaseIndex - 1;
				if (PlayerCaseIx > 8)
				{
					PlayerCaseIx = 8;
				}
				DefenceCase = ParamsLink.Base_DefCase - 2 + PlayerCaseIx;
				DefenceTeam = ParamsLink.Base_DefTeam;
				DefenceParus = ParamsLink.Base_DefParu;
			}
		}
		else
		{
			if (Auto_camera.singletone != null)
			{
				// The is_Me ship's damage cameras copy the main camera's culling mask, so they
				// draw the same layers.
				for (int t = 0; t < LeftRightDamageCamera.Length; t++)
				{
					LeftRightDamageCamera[t].cullingMask = Auto_camera.singletone.MainCamera.GetComponent<Camera>().cullingMask;
				}
			}
			OnLanguageChanged();
			// MapFP starts at local y ShowHide. A map material is chosen by the profile's map
			// number 0 to 2; any other number keeps the current material.
			ShowHide = -0.023f;
			MapFP.transform.localPosition = new Vector3(-0.0154f, ShowHide, 0.01335f);
			Material newmap = null;
			switch (SavesManager.Profile.map.currentMapNumber)
			{
				case 0:
					newmap = T_Core.MySelf.MapSmall0;
					break;
				case 1:
					newmap = T_Core.MySelf.MapSmall1;
					break;
				case 2:
					newmap = T_Core.MySelf.MapSmall2;
					break;
			}
			if (newmap != null)
			{
				MapFP.GetComponent<Renderer>().material = newmap;
			}
		}
		SetShipView(ViewType.Default);

		if (ParamsLink == null)
		{
			ShootPrecission_z = 50f;
		}
		else
		{
			ShootPrecission_z = ParamsLink.Base_Precission;
		}

		// Each Start advances positionAround by 0.4 and wraps it below H_math.PI2; this ship keeps
		// the result in mypositionAround.
		positionAround += 0.4f;
		if (positionAround > H_math.PI2)
		{
			positionAround -= H_math.PI2;
		}
		mypositionAround = positionAround;
		if (IsTower)
		{
			// A tower with more than one shoot point gets its own Telegraph at water level (y 0).
			// Any other tower is set to FracIndex 500, overriding the value chosen above, quest
			// increment included.
			if (MyShootPoints.childCount > 1)
			{
				GameObject teleg = GameObject.Instantiate(T_Core.MySelf._Telegraph);
				Telegraph_LEFT = teleg.GetComponent<Telegraph>();
				if (Telegraph_LEFT != null)
					Telegraph_LEFT.SetOwner(this);

				Vector3 MyPosition = transform.position;
				MyPosition.y = 0f;
				teleg.transform.position = MyPosition;
			}
			else
			{
				FracIndex = 500;
			}
		}
		else
		{
			// Non-tower ships bind their existing telegraphs, which LateUpdate then moves, and set
			// their sails once.
			if (Telegraph_LEFT != null)
				Telegraph_LEFT.SetOwner(this);
			if (Telegraph_RIGHT != null)
				Telegraph_RIGHT.SetOwner(this);
			SailsRefresh();
		}

		if (is_Me)
		{
			HerbIndex = ConfigPanel.HerbIndex;
			
			// An is_Me ship that starts defeated or with no case HP is healed through
			// T_Core.HEAL_SHIP(false).
			if (T_Core.MyShip.DEFEATED || case_HP.Get() <= 0)
			{
				T_Core.HEAL_SHIP(false);
			}
		}
		else
		{
			// Other ships start at full HP from ParamsLink, which must be non-null here.
			Max_HP_case = new int_z(ParamsLink.Base_MaxHP_Case);
			Max_HP_parus = new int_z(ParamsLink.Base_MaxHP_Paru);
			Max_HP_team = new int_z(ParamsLink.Base_MaxHP_Team);
			case_HP = new int_z(ParamsLink.Base_MaxHP_Case);
			parus_HP = new int_z(ParamsLink.Base_MaxHP_Paru);
			team_HP = new int_z(ParamsLink.Base_MaxHP_Team);

			// Fraction 1 ships use -0.35 for both surrender thresholds.
			if (ParamsLink.Fraction == 1)
			{
				AI_surrender_value = -0.35f;
				AI_surrender_value_team = -0.35f;
			}

			if (!is_Preview)
			{
				// Preview ships get no marker. The marker is coloured before the tower-specific
				// children are hidden and rescaled, and is then parented at the ship's origin.
				MyMarker = Instantiate(T_Core.MySelf.Marker);
				Canvas Tarpan_C = MyMarker.GetComponent<Canvas>();
				if (Tarpan_C != null)
				{
					Tarpan_C.sortingLayerName = "Horizon";
				}
				SetAllayOrEnemyView();
				if (IsTower)
				{
					MyMarker.transform.GetChild(1).gameObject.SetActive(false);
					MyMarker.transform.GetChild(3).gameObject.SetActive(false);
					MyMarker.transform.GetChild(2).localScale = new Vector3(1.19f, 2.9953f, 1.837f);

					MyMarker.transform.GetChild(2).GetChild(1).gameObject.SetActive(false);
					MyMarker.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
				}

				MyMarker.transform.SetParent(transform);
				MyMarker.transform.localPosition = Vector3.zero;
				// Child 7 shows only on quest ships whose FracIndex is 100 or more.
				MyMarker.transform.GetChild(7).gameObject.SetActive(IsQwest && !(FracIndex < 100));
				if (MyMarker.transform.GetChild(8).GetComponent<Text>() != null)
				{
					// The label shows for ships that are neither is_Me nor AI, and for PlayerAI
					// ships, because && binds tighter than ||. An empty MultiplayerName is shown
					// as "-".
					MyMarkerLabel = MyMarker.transform.GetChild(8).GetComponent<Text>();
					//Можно отображать текст
					if (!is_Me && !is_AI || is_PlayerAI)
					{
						if (MultiplayerName == "")
						{
							MultiplayerName = "-";
						}

						MyMarkerLabel.text = MultiplayerName;
						MyMarkerLabel.gameObject.SetActive(true);
					}
				}
			}
		}

		// Damage view, decorations and ship list are refreshed only after HP and FracIndex are
		// final.
		RefreshShipDamageView();
		SetDecor_Aura(DecoInx_Aura);
		SetDecor_Bort(DecoInx_Bort);
		SetDecor_Nose(DecoInx_Nose);
		SetDecor_Patch(DecoInx_Path);
		SetDecor_Water(DecoInx_Watr);
		RecalcShipList();

		if (is_Me)
		{
			gameObject.layer = 1;
			changeLayer(transform);
		}
		else
		{
			// Only the is_Me ship keeps its night light; every ship's night-light particles start
			// with emission off.
			if (MyNightLight != null)
			{
				Destroy(MyNightLight.gameObject);
				MyNightLight = null;
			}
		}

		if (MyNightLightsPFX != null)
		{
			MyNightLightsPFX.enableEmission = false;
		}

		// Only AI ships that are not PlayerAI get artefacts. Towers fill only slot 0, with a 59%
		// chance (rolls 41..99), using an index 0..12 where the listed values become 0. The
		// matching Tovar is the first Artefact entry with that _UnvrsalSysIndex.
		if (is_AI && !is_PlayerAI)
		{
			List<Tovar> towars_list = ConfigPanel.Singleton.TowarListLoad.Tovars;
			int tlcount = towars_list.Count;
			for (int i = 0; i < ArtefactsLimit; i++)
			{
				if (IsTower)
				{
					ArtefUseCount = 5;

					if (i == 0 && UnityEngine.Random.Range(0, 100) > 40)
					{
						ArtefactOnBoard[i] = UnityEngine.Random.Range(0, 13);

						if (H_math.In(ArtefactOnBoard[i], new int[] { 3, 7, 10, 12, 13 }))
						{
							ArtefactOnBoard[i] = 0;
						}
						if (ArtefactOnBoard[i] != 0)
						{
							for (int athis = 0; athis < tlcount; athis++)
							{
								Tovar tt = towars_list[athis];
								if (tt._Type == AWE_global.SlotType.Artefact && tt._UnvrsalSysIndex == ArtefactOnBoard[i])
								{
									ArtefactTovar[i] = tt;
									break;
								}
							}
						}
					}
				}
				else
				{
					// Non-tower AI ships derive the use count from their hull, e.g. CaseIndex 4
					// gives 2+4+2 = 8. Each slot copies ParamsLink's artefact or is set to 0.
					ArtefUseCount = 2 + CaseIndex + CaseIndex / 2;


					if (ParamsLink.ArtefactOnBoard[i] != null)
					{
						if (ParamsLink.CaseIndex <= 3 && UnityEngine.Random.Range(0, 100) < 60)
						{
							ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
							ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
						}
						else
						{
							ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
							ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
						}
					}
					else
					{
						ArtefactOnBoard[i] = 0;
					}
				}
			}
			// ResetMyArtefacts runs only after all slots are filled.
			ResetMyArtefacts();
		}

		if (is_Me)
		{
			H_camera.CurCamera.Pan_As_Align_To_Object = CameraOffsetGO.transform;
		}

		if (LootLink != null)
		{
			// Each loot entry is rolled once: TowarChance plus the __LootSearching bonus is
			// compared with a roll in 0..100. E.g. 30 + 5 passes about 35% of the time, and 100 or
			// more always passes.
			LootSolver = new bool[LootLink.TowarIndex.Length];
			for (int i = 0; i < LootLink.TowarIndex.Length; i++)
			{
				int chance = LootLink.TowarChance[i] + ConfigPanel.__LootSearching;
				LootSolver[i] = UnityEngine.Random.Range(0f, 100f) <= chance;
			}
		}

		// This relies on MyTransform, which Awake set.
		Ship_RotationCurr360 = MyTransform.rotation.eulerAngles.y;
	}

	private void Awake()
	{
		if (CaseDET != null)
		{
			// Keeps CaseDET's starting local position and rotation.
			DetailCaseCoord = CaseDET.transform.localPosition;
			DetailCaseRot = CaseDET.transform.localRotation;
		}

		// Holds one recoil offset per cannon, indexed like Canons and read in LateUpdate.
		Otbros = new float[Canons.Length];
		// An empty PaintParts on a hull (CaseIndex > 0) is built from the CaseLOD and CaseDET
		// renderers. It also takes every renderer up to three levels below CaseDET whose
		// sharedMaterial is null, growing the array by one per find. Both case objects must exist
		// here.
		if (PaintParts.Length == 0 && CaseIndex > 0)
		{
			Array.Resize(ref PaintParts, 2);
			PaintParts[0] = CaseLOD.GetComponent<Renderer>();
			PaintParts[1] = CaseDET.GetComponent<Renderer>();

			for (int a = 0; a < CaseDET.transform.childCount; a++)
			{
				if (CaseDET.transform.GetChild(a).childCount > 0)
				{
					for (int a1 = 0; a1 < CaseDET.transform.GetChild(a).childCount; a1++)
					{
						if (CaseDET.transform.GetChild(a).GetChild(a1).childCount > 0)
						{
							for (int a2 = 0; a2 < CaseDET.transform.GetChild(a).GetChild(a1).childCount; a2++)
							{
								if (CaseDET.transform.GetChild(a).GetChild(a1).GetChild(a2).GetComponent<Renderer>() != null)
									if (CaseDET.transform.GetChild(a).GetChild(a1).GetChild(a2).GetComponent<Renderer>().sharedMaterial == null)
									{
										Array.Resize(ref PaintParts, PaintParts.Length + 1);
										PaintParts[PaintParts.Length - 1] = CaseDET.transform.GetChild(a).GetChild(a1).GetChild(a2).GetComponent<Renderer>();
									}
							}
						}
						if (CaseDET.transform.GetChild(a).GetChild(a1).GetComponent<Renderer>() != null)
							if (CaseDET.transform.GetChild(a).GetChild(a1).GetComponent<Renderer>().sharedMaterial == null)
							{
								Array.Resize(ref PaintParts, PaintParts.Length + 1);
								PaintParts[PaintParts.Length - 1] = CaseDET.transform.GetChild(a).GetChild(a1).GetComponent<Renderer>();
							}
					}
				}
				if (CaseDET.transform.GetChild(a).GetComponent<Renderer>() != null)
					if (CaseDET.transform.GetChild(a).GetComponent<Renderer>().sharedMaterial == null)
					{
						Array.Resize(ref PaintParts, PaintParts.Length + 1);
						PaintParts[PaintParts.Length - 1] = CaseDET.transform.GetChild(a).GetComponent<Renderer>();
					}
			}
		}

		if (WithCollisionsOrRigid.Length == 0 && CaseIndex > 0)
		{
			// Likewise, an empty WithCollisionsOrRigid is filled with the objects of every
			// collider under CaseDET, inactive ones included.
			WithCollisionsOrRigid = Array.ConvertAll(CaseDET.GetComponentsInChildren<Collider>(true), item => item.gameObject);
		}

		debuf_C_reload = false; // Перезарядка
		debuf_P_slow = false; // Паруса Медленно
		debuf_P_freez = false; // Паруса заклинило
		ArtefUseTimer = UnityEngine.Random.Range(5f, 22f);
		AutoScanTimer = UnityEngine.Random.Range(0f, 3f);
		ESC_SURREND = false;
		RadialTarget = UnityEngine.Random.Range(0f, H_math.PI2);

		MyTransform = transform;

		// A pending ReconfigCreatures longer than one character becomes Sys_config and is cleared,
		// so only the first ship to wake afterwards takes it.
		if (Location_Load.ReconfigCreatures.Length > 1)
		{
			Sys_config = Location_Load.ReconfigCreatures;
			Location_Load.ReconfigCreatures = "";
		}

		if (!IsTower)
		{
			if (MyTransform.GetChild(0) != null && MyTransform.GetChild(0).GetChild(0) != null)
			{
				MyVisualTransform = MyTransform.GetChild(0).GetChild(0);
			}
			else
			{
				MyVisualTransform = MyTransform.GetChild(0);

			}
			MyNewVisualTransform = MyTransform.GetChild(0);
		}
		else
		{
			MyVisualTransform = MyTransform.GetChild(0);

			// Towers look up ParamsLink and LootLink by Sys_config, or by "SYS_fort_tow" when none
			// is pending. The loop does not stop, so the last matching ID wins; no match leaves
			// ParamsLink unchanged.
			if (Sys_config.Length > 1)
			{
				for (int sa = 0; sa < ShipListLoader.SingletoneEnemy.ShipParams.Count; sa++)   //Организация параметров и внешности галеона
				{
					if (ShipListLoader.SingletoneEnemy.ShipParams[sa].ID == Sys_config)
					{
						ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[sa];
						LootLink = ParamsLink.ShipLoot;
					}
				}
			}
			else
			{
				for (int sa = 0; sa < ShipListLoader.SingletoneEnemy.ShipParams.Count; sa++)   //Организация параметров и внешности галеона
				{
					if (ShipListLoader.SingletoneEnemy.ShipParams[sa].ID == "SYS_fort_tow")
					{
						ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[sa];
						LootLink = ParamsLink.ShipLoot;
					}
				}
			}
		}

		if (MyFirePFX != null)
		{
			// This needs MySmokePFX whenever MyFirePFX is set. The AudioSource on this object
			// becomes the fire sound.
			MyFirePFX.enableEmission = false;
			MySmokePFX.enableEmission = false;
			MyFireSound = gameObject.GetComponent<AudioSource>();
		}
		else
		{
			MyFirePFX = null;
			MySmokePFX = null;
		}

		// Integer halving: 6 or 7 shoot point children both give 3.
		MyShootPointCount = MyShootPoints.childCount / 2;

		if (MyPoison != null)
		{
			MyPoison.enableEmission = false;
		}
		if (MyBlindness != null)
		{
			MyBlindness.enableEmission = false;
		}

		Ship_CurrentSpeed = 0f;

		sinkin = 0f;
		FireOnShip = false;
		IsFireOnShip = false;

		UnfireAuto = 0f;
		UnfireInt = 0;

		// Target and point objects are switched on, but the loops below hide every one of their
		// renderers.
		MyShootTargets.gameObject.SetActive(true);
		MyShootPoints.gameObject.SetActive(true);

		if (ArtefactPlacingGO != null)
		{
			ArtefactPlacingGO.gameObject.SetActive(true);
			for (int i = 0; i < ArtefactPlacingGO.childCount; i++)
			{
				ArtefactPlacingGO.GetChild(i).GetComponent<Renderer>().enabled = false;

			}
		}

		for (int i = 0; i < MyShootTargets.childCount; i++)
		{
			MyShootTargets.GetChild(i).GetComponent<Renderer>().enabled = false;
		}
		for (int i = 0; i < MyShootPoints.childCount; i++)
		{
			MyShootPoints.GetChild(i).GetComponent<Renderer>().enabled = false;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		// Collisions are ignored entirely while Explore.AbordageMode is set.
		if (Explore.AbordageMode)
		{
			return;
		}

		// Impact speed is capped at 0.25. Ram effects need more than 0.18 and camera shake more
		// than 0.08, at most 0.25 × 110 = 27.5.
		float kresh = collision.relativeVelocity.magnitude;
		if (kresh > 0.25f)
		{
			kresh = 0.25f;
		}
		if (!isDisabledShipRam && kresh > 0.18f)
		{
			T_Core.MySelf.PutCollision(collision.contacts[0].point);

			// The is_Me ship hitting another Ship that is not under boarding, with its cooldown
			// over, counts a ram hit. If Journal.ram exceeds 100, it deals 14% of the target's max
			// case HP, capped at 120 (max 1000 gives 140, cut to 120), and puts both ships on a 3
			// s cooldown.
			if (is_Me && collision.collider.GetComponent<Ship>() != null)
			{
				Ship SH = collision.collider.GetComponent<Ship>();
				if (SH.UnderAbordage == null)
				{
					if (BlockRam <= 0f)
					{
						SavesManager.Statictics.RAM_hits += 1;

						bool was_dto = SH.case_HP.Get() <= 0;
						if (Journal.ram > 100)
						{

							int dval = Mathf.RoundToInt(SH.Max_HP_case.Get() * 0.14f);
							if (dval > 120)
							{
								dval = 120;
							}
							SH.DamageShip(dval, 0, 0, 0, true, false);
							BlockRam = 3f;
							SH.BlockRam = 3f;
							// A ram kill counts only when this hit takes case HP from above 0 to 0
							// or below.
							if (!was_dto && SH.case_HP.Get() <= 0)
							{
								SavesManager.Profile.achievements.UpdateAchievement(Achievement.RamKills, 1);
							}
						}
					}
				}
			}
			// CaseIndex 8 hulls take 14% of their own max case HP on every qualifying impact,
			// whatever BlockRam is. Other hulls take 7%, capped at 60, only when BlockRam has run
			// out, so a ship that just dealt ram damage above skips this.
			if (ParamsLink.CaseIndex == 8)
			{
				DamageShip(Mathf.RoundToInt(Max_HP_case.Get() * 0.14f), 0, 0, 0, true, false);
			}
			else
			if (BlockRam <= 0f)
			{
				bool was_dto = case_HP.Get() <= 0;
				int dval = Mathf.RoundToInt(Max_HP_case.Get() * 0.07f);
				if (dval > 60)
				{
					dval = 60;
				}
				DamageShip(dval, 0, 0, 0, true, false);
				BlockRam = 3f;

				if (!was_dto && case_HP.Get() <= 0)
				{
					SavesManager.Profile.achievements.UpdateAchievement(Achievement.RamKills, 1);
				}
			}
		}
		if (kresh > 0.08f && is_Me)
		{
			H_camera.ShakeRegular(kresh * 110f);
		}
	}

	public void SailsRefresh()
	{
		// Sails follow current speed unless AlwaysShowFullSails forces 1. First-person view scales
		// them to 47%, except when IsJunk is true.
		float spd = AlwaysShowFullSails ? 1f : Ship_CurrentSpeed;
		if (Auto_camera.FirstPerson && !IsJunk())
		{
			spd *= 0.47f;
		}

		if (sailsController != null)
			sailsController.SetSails(spd);
	}

	public void EnableShipMarker()
	{
		if (MyMarker != null)
		{
			// Turns on marker children 0 to 3, some of which a tower's marker hid in Start.
			MyMarker.transform.GetChild(0).gameObject.SetActive(true);
			MyMarker.transform.GetChild(1).gameObject.SetActive(true);
			MyMarker.transform.GetChild(2).gameObject.SetActive(true);
			MyMarker.transform.GetChild(3).gameObject.SetActive(true);
		}
	}

	private void LateUpdate()
	{
		if (is_Preview)
			return;

		// OnCollisionEnter applies non-CaseIndex-8 ram damage again only once this reaches 0 or
		// below.
		if (BlockRam > 0f)
			BlockRam -= Time.deltaTime;

		if (H_Network.TournamentSpectator)
		{
			// Checking child 0 first avoids re-enabling the marker children every frame.
			if (!MyMarker.transform.GetChild(0).gameObject.activeSelf)
				EnableShipMarker();
		}

		if (!IsTower)
		{
			if (is_Me)
			{
				// The is_Me ship's telegraphs face sideways (±90°) plus the current aim angles and
				// sit mirrored at x ±0.088. In first person they also move along z with the camera
				// anchor's height.
				Vector3 zhs = Telegraph_LEFT.transform.localRotation.eulerAngles;
				zhs.y = 90f + NewControlling.ShootRotationL;
				Telegraph_LEFT.transform.localRotation = Quaternion.Euler(zhs);
				zhs = Telegraph_RIGHT.transform.localRotation.eulerAngles;
				zhs.y = -90f + NewControlling.ShootRotationR;
				Telegraph_RIGHT.transform.localRotation = Quaternion.Euler(zhs);

				Vector3 RotCoord_LEFTTelegraph = new Vector3(0.088f, 0f, 0f);
				if (Auto_camera.FirstPerson)
				{
					RotCoord_LEFTTelegraph.z = FirstPersonCampos.localPosition.y * 0.4f;
				}
				Telegraph_LEFT.transform.localPosition = RotCoord_LEFTTelegraph;
				RotCoord_LEFTTelegraph.x = -RotCoord_LEFTTelegraph.x;
				Telegraph_RIGHT.transform.localPosition = RotCoord_LEFTTelegraph;

				for (int i = 0; i < Canons.Length; i++)
				{
					// A nonzero Otbros pushes the cannon along local x and is eased toward 0 each
					// frame by H_math.Fade.
					if (Otbros[i] != 0f)
					{
						Canons[i].transform.localPosition = new Vector3(Otbros[i], 0f, 0f);
						H_math.Fade(ref Otbros[i], 0f, 0.2f);
					}

					if (Auto_camera.FirstPerson)
					{
						// In first person, the first half of Canons follow the right aim angle and
						// the rest follow the left.
						if (i < Canons.Length / 2)
						{
							Canons[i].transform.localRotation = Quaternion.Euler(0f, 0f, NewControlling.ShootRotationR);
						}
						else
						{
							Canons[i].transform.localRotation = Quaternion.Euler(0f, 0f, NewControlling.ShootRotationL);
						}
					}
				}
			}
			else
			{
				// Other ships' telegraphs hover 0.05 above the ship and face Ship_RotationCurr360
				// ±90° in world space.
				Telegraph_LEFT.transform.position = transform.position + Vector3.up * 0.05f;
				Vector3 zhs = Telegraph_LEFT.transform.rotation.eulerAngles;
				zhs.y = Ship_RotationCurr360 + 90f;
				Telegraph_LEFT.transform.rotation = Quaternion.Euler(zhs);


				Telegraph_RIGHT.transform.position = transform.position + Vector3.up * 0.05f;
				zhs = Telegraph_RIGHT.transform.rotation.eulerAngles;
				zhs.y = Ship_RotationCurr360 - 90f;
				Telegraph_RIGHT.transform.rotation = Quaternion.Euler(zhs);
			}
		}
		else
		{
			// A tower has a telegraph only when Start created one, so the null check is needed.
			if (Telegraph_LEFT != null)
			{
				Telegraph_LEFT.transform.position = transform.position + Vector3.up * 0.05f;
			}
		}
	}

	private void FixedUpdate()
	{
		// MyUpdate runs in exactly one loop: here when isEnableFixedUpdate is set, otherwise in
		// Update.
		if (isEnableFixedUpdate) MyUpdate();

		// Queued pose changes are applied at the physics step and their flags cleared, so each is
		// applied once and the last value queued before the step wins.
		if (needUpdatePosition)
		{
			transform.position = newPosition;
			needUpdatePosition = false;
		}
		if (needUpdateRotation)
		{
			transform.rotation = newRotation;
			needUpdateRotation = false;
		}
	}

	private void Update()
	{
		if (!isEnableFixedUpdate) MyUpdate();
	}
}
