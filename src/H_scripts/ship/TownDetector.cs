/*
 * Handles a town on the map. Update scales water near the player's ship every frame. About once a
 * second it checks whether the ship has come close, and if so it either enters the town or offers
 * a paid entry. Enter_TOWN runs the crew-wage prompt, stops the ship, calls SysEnterTown and picks
 * music. SysEnterTown fills the static Events town state: services, sale list, price factor and a
 * visit marker. When the ship moves away, Update clears that same state. AllowEnter and AskOnce
 * are kept across frames, so one approach leads to at most one prompt or entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TownDetector : MonoBehaviour
{
	public int eventLinkEXE;

	public GameObject TownAreaMy;

	public float timer;

	public bool AllowEnter;

	public bool AskOnce;

	/// <summary>
	/// Declared here but not read or written anywhere in this class.
	/// </summary>
	public static int EnterCount;

	public NewEvent eventLink { get; set; }

	public static void SysEnterTown(NewEvent link, int exer)
	{
		// Goes through every ship. Ships other than the player's ship and towers with FracIndex of
		// 100 or more get their faction rewritten. Values of 200 or more become 10; lower ones
		// lose 100, so 103 becomes 3.
		NewGlobalMap.singletone.HideOffers();
		Ship[] shipsArray = Ship.ShipsArray;
		foreach (Ship ship in shipsArray)
		{
			if (!ship.is_Me && !ship.IsTower && ship.FracIndex >= 100)
			{
				if (ship.FracIndex >= 200)
				{
					ship.FracIndex = 10;
				}
				else
				{
					ship.FracIndex -= 100;
					// A player-AI ship is removed with overwhelming damage. The ghost controller
					// of the current fight-bar event then drops its current fight ship. When that
					// controller has no ships left, the event is marked answered, re-enabled for
					// fighting, time-stamped and cleared. Only the first matching controller is
					// handled.
					if (ship.is_PlayerAI)
					{
						ship.IsQwest = false;
						ship.DamageShip(10000, 10000, 10000, 0, true, false);
						foreach (GhostShipsEventController ghostController in Events.Singletone.ghostControllers)
						{
							if (ghostController.Eve.ID != Events.FightBarEventCurrent.ID)
							{
								continue;
							}
							ghostController.deleteShip(ghostController.currentFightIndex, null);
							ghostController.currentFightIndex = -1;
							if (ghostController.Ships.Count == 0)
							{
								Log.OutDebug("Ghost Player Attack cmd complete!");
								Events.FightBarEventCurrent.Answer_FORVARD = true;
								Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.FightBarEventCurrent, CanExecuteFight: true);
								SavesManager.Profile.lastTimeGhostShipsGenerate = UTCTime.CurrentUTCTime();
								Events.FightBarEventCurrent = null;
							}
							break;
						}
					}
					else
					{
						ship.DetectEnemyExitFromTown = true;
					}
				}
				// Refreshes the ally/enemy look after the faction change above.
				ship.SetAllayOrEnemyView();
			}
			// The player's ship is brought to a full stop, and targeting and camera follow are
			// cleared.
			if (ship.is_Me)
			{
				NewControlling.singletone.SetParusSpeed(0f);
				NewControlling.singletone.Set_spd_Icon(0);
				ship.lockOnTarget = false;
				ship.Ship_CurrentSpeed = 0f;
				ship.Ship_TargetSpeed = 0f;
				H_camera.CurCamera.Rot_As_Fallow_Active = false;
				NewControlling.LinkIt = -1;
			}
		}
		// From here on, SCR[exer] of the town event is the entry describing this town. The saved
		// percentage becomes a price multiplier, so 80 becomes 0.8.
		Events.Town_Event = link;
		Events.Town_EXE = exer;
		Events.InTown = true;
		Events.InTown_serv_repair = false;
		Events.InTown_serv_reconfig = false;
		Events.InTown_serv_storage = false;
		Events.InTown_serv_market = false;
		Events.InTown_serv_tabern = false;
		Events.InTown_serv_OFFER = (float)Events.Town_Event.SCR[Events.Town_EXE].param_int_save.Get() * 0.01f;
		Events.InTown_SAVEINDEX = Events.Town_Event.SaveIndex;
		Events.InFortBatllt = false;
		// param_int[1] is the town's faction; a value of -2 hides the shop-part button further
		// down.
		Events.InTownFortFraction = Events.Town_Event.SCR[Events.Town_EXE].param_int[1];
		// Works on a copy, so removing or adding items does not change the event's own param_tovar
		// list.
		List<Tovar> saleList = new List<Tovar>(Events.Town_Event.SCR[Events.Town_EXE].param_tovar);
		if (!H_Core.DLC_LANDING)
		{
			saleList.RemoveAll((Tovar t) => t._ID == "ShipGaleoDLC");
		}
		if (UnityRemoteSettings.halloweenIsActive || UnityRemoteSettings.halloweenSellHerbs)
		{
			// Each added batch skips goods already in the list. The seasonal batch is checked
			// against the date stored on the save map, not the real clock.
			saleList.AddRange(ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll((Tovar t) => t._ID.StartsWith("HalloweenHerb") && !saleList.Contains(t)));
		}
		saleList.AddRange(ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll((Tovar t) => t._AlwaysInStock && !saleList.Contains(t)));
		SaveDataMap map = SavesManager.Profile.map;
		int currentMonth = map.month.Get();
		int currentDay = map.day.Get();
		saleList.AddRange(ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll((Tovar t) => !saleList.Contains(t) && IsInSale(currentMonth, currentDay, t)));
		Events.InTown_sale_list = saleList.ToArray();
		// Adds "6" to the event's own param_str list, so the tavern stays on for later visits. The
		// Contains check keeps it from being added twice.
		if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown() && !Events.Town_Event.SCR[Events.Town_EXE].param_str.Contains("6"))
		{
			Events.Town_Event.SCR[Events.Town_EXE].param_str.Add("6");
		}
		// Service codes are "1" repair, "2" reconfig, "4" storage, "5" market and "6" tavern; any
		// other string is ignored.
		foreach (string item in Events.Town_Event.SCR[Events.Town_EXE].param_str)
		{
			if (item == "1")
			{
				Events.InTown_serv_repair = true;
			}
			else if (item == "2")
			{
				Events.InTown_serv_reconfig = true;
			}
			else if (item == "4")
			{
				Events.InTown_serv_storage = true;
			}
			else if (item == "5")
			{
				Events.InTown_serv_market = true;
			}
			else if (item == "6")
			{
				Events.InTown_serv_tabern = true;
			}
		}
		// Gives a single visit marker, keyed by this town's save index, the first time only; later
		// visits find a count above zero.
		if (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, Events.InTown_SAVEINDEX) == 0)
		{
			if (SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, 1, Events.InTown_SAVEINDEX))
			{
				Debug.Log("ADDED VISIT TOWN!");
			}
			else
			{
				Debug.Log("FAILED TO ADD VISIT TOWN!");
			}
		}
		if (H_Core.DLC_TOWN)
		{
			if (Events.InTownFortFraction == -2)
			{
				ConfigPanel.Singleton.BuyShopPartButton.SetActive(value: false);
			}
			else
			{
				ConfigPanel.Singleton.BuyShopPartButton.SetActive(PartInShopManager.Singleton.ShouldShowBuyButton());
			}
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
		}
		else
		{
			ConfigPanel.Singleton.BuyShopPartButton.SetActive(value: false);
			ConfigPanel.Singleton.TownUpgradeBtn.SetActive(value: false);
			ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(value: false);
		}
		H_Network.singletone.SetChatButtonActivityMobile(enabled: false);
	}

	/// <summary>
	/// The sale window includes both ends. Example: from 3/10 till 5/20 gives false on 3/9, true on
	/// 3/10 and on 5/20, and false on 5/21. A month value of 0 at either end turns the window off.
	/// </summary>
	private static bool IsInSale(int currentMonth, int currentDay, Tovar t)
	{
		if (t._AlwaysInStockFromMonth == 0 || t._AlwaysInStockTillMonth == 0)
		{
			return false;
		}
		if (currentMonth < t._AlwaysInStockFromMonth)
		{
			return false;
		}
		if (currentMonth == t._AlwaysInStockFromMonth && currentDay < t._AlwaysInStockFromDay)
		{
			return false;
		}
		if (currentMonth > t._AlwaysInStockTillMonth)
		{
			return false;
		}
		if (currentMonth == t._AlwaysInStockTillMonth && currentDay > t._AlwaysInStockTillDay)
		{
			return false;
		}
		return true;
	}

	public void Enter_TOWN()
	{
		// The town area object can already have been created by Update; it is created here only if
		// missing.
		if (TownAreaMy == null)
		{
			TownAreaMy = UnityEngine.Object.Instantiate(T_Core.MySelf.TownArea, base.transform.position, H_math.ZeroAngle);
			TownAreaMy.transform.parent = base.transform;
		}
		Events.InTown = true;
		// The wage prompt appears only when more than 150 is owed and cnt_summ/4 is at least 1.
		// For example, cnt_summ 30 gives 7 crew to lose.
		if (SavesManager.Profile.teamPay > 150)
		{
			int nine_ded = Team_managment_new.cnt_summ / 4;
			if (nine_ded >= 1)
			{
				string messageText = H_Localization.GetTextLang("Morale_esc").Replace("777", SavesManager.Profile.teamPay.ToString());
				// Ignoring the wages lowers morale, changes standing with faction 4 by -100 and
				// halves the debt with integer division (301 becomes 150). It then removes crew in
				// a fixed order of types, each capped by what is still to lose. Example: 7 to
				// lose, C4=3, P3=10 removes all 3 C4 and 4 P3, then stops. Counts are read before
				// any removal, which works because each type is reduced only once.
				Action LoseTeam = delegate
				{
					NewControlling.singletone.ChangeMorale(-3, -4, -5);
					SavesManager.Fractions.ChangeFrac2Player(4, -100);
					SaveDataProfile profile = SavesManager.Profile;
					profile.teamPay /= 2;
					NewControlling.singletone.TeamPayment.text = profile.teamPay.ToString();
					int countA1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex);
					int countC1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex);
					int countP1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex);
					int countA2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);
					int countA3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex);
					int countA4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex);
					int countA5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex);
					int countC2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex);
					int countC3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex);
					int countC4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex);
					int countC5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex);
					int countP2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex);
					int countP3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex);
					int countP4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex);
					int countP5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex);
					int countWund1 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex);
					int countWund2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex);
					int countWund3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex);
					int countWund4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex);
					int countWund5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex);
					int lostRank1 = 0;
					int lostRank2 = 0;
					int lostRank3 = 0;
					int lostRank4 = 0;
					int lostRank5 = 0;
					if (countC4 != 0 && nine_ded != 0)
					{
						if (countC4 > nine_ded)
						{
							countC4 = nine_ded;
						}
						lostRank4 += countC4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, countC4);
						nine_ded -= countC4;
					}
					if (countP3 != 0 && nine_ded != 0)
					{
						if (countP3 > nine_ded)
						{
							countP3 = nine_ded;
						}
						lostRank3 += countP3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, countP3);
						nine_ded -= countP3;
					}
					if (countA2 != 0 && nine_ded != 0)
					{
						if (countA2 > nine_ded)
						{
							countA2 = nine_ded;
						}
						lostRank2 += countA2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, countA2);
						nine_ded -= countA2;
					}
					if (countWund4 != 0 && nine_ded != 0)
					{
						if (countWund4 > nine_ded)
						{
							countWund4 = nine_ded;
						}
						lostRank4 += countWund4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, countWund4);
						nine_ded -= countWund4;
					}
					if (countC2 != 0 && nine_ded != 0)
					{
						if (countC2 > nine_ded)
						{
							countC2 = nine_ded;
						}
						lostRank2 += countC2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, countC2);
						nine_ded -= countC2;
					}
					if (countP2 != 0 && nine_ded != 0)
					{
						if (countP2 > nine_ded)
						{
							countP2 = nine_ded;
						}
						lostRank2 += countP2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, countP2);
						nine_ded -= countP2;
					}
					if (countWund2 != 0 && nine_ded != 0)
					{
						if (countWund2 > nine_ded)
						{
							countWund2 = nine_ded;
						}
						lostRank2 += countWund2;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, countWund2);
						nine_ded -= countWund2;
					}
					if (countA1 != 0 && nine_ded != 0)
					{
						if (countA1 > nine_ded)
						{
							countA1 = nine_ded;
						}
						lostRank1 += countA1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, countA1);
						nine_ded -= countA1;
					}
					if (countA3 != 0 && nine_ded != 0)
					{
						if (countA3 > nine_ded)
						{
							countA3 = nine_ded;
						}
						lostRank3 += countA3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, countA3);
						nine_ded -= countA3;
					}
					if (countA5 != 0 && nine_ded != 0)
					{
						if (countA5 > nine_ded)
						{
							countA5 = nine_ded;
						}
						lostRank5 += countA5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, countA5);
						nine_ded -= countA5;
					}
					if (countP5 != 0 && nine_ded != 0)
					{
						if (countP5 > nine_ded)
						{
							countP5 = nine_ded;
						}
						lostRank5 += countP5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, countP5);
						nine_ded -= countP5;
					}
					if (countC5 != 0 && nine_ded != 0)
					{
						if (countC5 > nine_ded)
						{
							countC5 = nine_ded;
						}
						lostRank5 += countC5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, countC5);
						nine_ded -= countC5;
					}
					if (countWund3 != 0 && nine_ded != 0)
					{
						if (countWund3 > nine_ded)
						{
							countWund3 = nine_ded;
						}
						lostRank3 += countWund3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, countWund3);
						nine_ded -= countWund3;
					}
					if (countC1 != 0 && nine_ded != 0)
					{
						if (countC1 > nine_ded)
						{
							countC1 = nine_ded;
						}
						lostRank1 += countC1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, countC1);
						nine_ded -= countC1;
					}
					if (countWund5 != 0 && nine_ded != 0)
					{
						if (countWund5 > nine_ded)
						{
							countWund5 = nine_ded;
						}
						lostRank5 += countWund5;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, countWund5);
						nine_ded -= countWund5;
					}
					if (countC3 != 0 && nine_ded != 0)
					{
						if (countC3 > nine_ded)
						{
							countC3 = nine_ded;
						}
						lostRank3 += countC3;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, countC3);
						nine_ded -= countC3;
					}
					if (countP1 != 0 && nine_ded != 0)
					{
						if (countP1 > nine_ded)
						{
							countP1 = nine_ded;
						}
						lostRank1 += countP1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, countP1);
						nine_ded -= countP1;
					}
					if (countA4 != 0 && nine_ded != 0)
					{
						if (countA4 > nine_ded)
						{
							countA4 = nine_ded;
						}
						lostRank4 += countA4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, countA4);
						nine_ded -= countA4;
					}
					if (countP4 != 0 && nine_ded != 0)
					{
						if (countP4 > nine_ded)
						{
							countP4 = nine_ded;
						}
						lostRank4 += countP4;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, countP4);
						nine_ded -= countP4;
					}
					if (countWund1 != 0 && nine_ded != 0)
					{
						if (countWund1 > nine_ded)
						{
							countWund1 = nine_ded;
						}
						lostRank1 += countWund1;
						profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, countWund1);
						nine_ded -= countWund1;
					}
					// Losses are grouped by the rank digit, and one notice per rank is shown with
					// that rank's A-type icon.
					if (lostRank1 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A1.spriteIcon, 3.7f, false, "-" + lostRank1);
					}
					if (lostRank2 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + lostRank2);
					}
					if (lostRank3 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + lostRank3);
					}
					if (lostRank4 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + lostRank4);
					}
					if (lostRank5 > 0)
					{
						H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + lostRank5);
					}
				};
				// The debt is paid only if the piastres cover it without credit. Otherwise a
				// no-money message is shown and the same losses as ignoring follow.
				Action PayTeam = delegate
				{
					if (SavesManager.Profile.IsEnoughPiastres(SavesManager.Profile.teamPay, useCredit: false))
					{
						SavesManager.Profile.ChangePiastres(-SavesManager.Profile.teamPay, canGetInDebt: true, useCredit: false);
						Analytics.singletone.EventPiastrOut("TeamPay", SavesManager.Profile.teamPay.ToString());
						SavesManager.Profile.teamPay = 0;
						NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();
						NewControlling.singletone.ChangeMorale(14, 11, 8);
					}
					else
					{
						H_Message.ShowMessage("Morale_nomoney", "ok");
						LoseTeam();
					}
				};
				// The choice is made from the message buttons: "pay" runs PayTeam and "ignore"
				// runs LoseTeam.
				H_Message.ShowMessage(dependOnLanguage: messageText, lang_Yes: "pay", lang_No: "ignore", YesFunc: PayTeam, NoFunc: LoseTeam).DisableBackButtonOnce();
			}
		}
		NewControlling.PointTarget = false;
		NewControlling.singletone.TrackHlight.Stop();
		Debug.Log("Enter town WoRK");
		PointOnMap.ClickedTown = false;
		// The target speed is zeroed only when no enemy ship is present.
		if (!Array.Exists(Ship.ShipsArray, (Ship s) => s.IsEnemy))
		{
			NewControlling.singletone.Set_spd_Icon(0);
			T_Core.MyShip.Ship_TargetSpeed = 0f;
		}
		// This must run before the tavern check below, because it is what sets InTown_serv_tabern.
		SysEnterTown(eventLink, eventLinkEXE);
		ConfigPanel.Singleton.InTownRefreshQwests = 0.01f;
		SavesManager.Profile.tutorialFinished = true;
		if (SavesManager.Profile.map.currentMapNumber == 3)
		{
			H_Sound_Music.playTrack(19);
		}
		else
		{
			// Random.Range with integers leaves out 60, so each of the six tracks has a 10 in 60
			// chance. For example, a roll of 25 plays track 7.
			int trackRoll = UnityEngine.Random.Range(0, 60);
			if (trackRoll < 10)
			{
				H_Sound_Music.playTrack(3);
			}
			else if (trackRoll < 20)
			{
				H_Sound_Music.playTrack(6);
			}
			else if (trackRoll < 30)
			{
				H_Sound_Music.playTrack(7);
			}
			else if (trackRoll < 40)
			{
				H_Sound_Music.playTrack(8);
			}
			else if (trackRoll < 50)
			{
				H_Sound_Music.playTrack(9);
			}
			else if (trackRoll < 60)
			{
				H_Sound_Music.playTrack(10);
			}
		}
		if (Events.InTown_serv_tabern)
		{
			NewGlobalMap.singletone.SaveRespawnParameters();
		}
		// The town ID is recorded before the global save, so the save includes it.
		SavesManager.Profile.lastVisitedTown = Events.Town_Event.ID;
		ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.TownButtonsHelpData;
		H_Core.GLOBAL_SAVE();
		Log.Out(Log.Lvl.GamePlayEvent, "Enter Town " + SavesManager.Profile.lastVisitedTown);
	}

	private void OnDestroy()
	{
		WaterWeatherController instance = SingletonMonoBehaviour<WaterWeatherController>.Instance;
		// Passes the sum of both town distances to the water scale as the detector goes away.
		instance.SetScaleParam(instance.farTownDistance + instance.nearTownDistance);
	}

	private void Update()
	{
		// While the global map is open, AskOnce is cleared so the prompt can appear again. Map
		// movement also takes back any entry permission.
		if (NewGlobalMap.MapShowed)
		{
			if (NewGlobalMap.AnyMapMovement)
			{
				AllowEnter = false;
				AskOnce = false;
			}
			else
			{
				AskOnce = false;
			}
		}
		if (H_Network.TournamentSpectator || NewGlobalMap.MapShowed || (H_blackScreen.singletone.gameObject.activeSelf && !H_blackScreen.ShowingPeek) || !(T_Core.MyShip != null))
		{
			return;
		}
		// Passes the squared distance, not the plain distance, every frame.
		SingletonMonoBehaviour<WaterWeatherController>.Instance.SetScaleParam((T_Core.MyShip.transform.position - base.transform.position).sqrMagnitude);
		// Adds fixedDeltaTime once per frame, so the check runs after enough frames to pass 1.
		// With 0.02 per frame that is about 50 frames.
		timer += Time.fixedDeltaTime;
		if (!(timer > 1f))
		{
			return;
		}
		timer = 0f;
		// Compares squared distance, so 35 means a radius of about 5.9 units.
		bool nearTown = (T_Core.MyShip.transform.position - base.transform.position).sqrMagnitude < 35f;
		if (!nearTown)
		{
			AllowEnter = false;
			AskOnce = false;
			if (TownAreaMy == null)
			{
				TownAreaMy = UnityEngine.Object.Instantiate(T_Core.MySelf.TownArea, base.transform.position, H_math.ZeroAngle);
				TownAreaMy.transform.parent = base.transform;
			}
			// Leaving the town undoes what SysEnterTown set, closes any open panel through the
			// back action, switches music and help, saves and shows offers again.
			if (Events.InTown)
			{
				if (ConfigPanel.Singleton.BackBtn.activeSelf)
				{
					ConfigPanel.Singleton.Call_BACK();
				}
				Events.Town_Event = null;
				Events.Town_EXE = -1;
				Events.InTown = false;
				Events.InTown_serv_repair = false;
				Events.InTown_serv_reconfig = false;
				Events.InTown_serv_storage = false;
				Events.InTown_serv_market = false;
				Events.InTown_serv_OFFER = 1f;
				Events.InTown_SAVEINDEX = -1;
				Events.InTown_serv_tabern = false;
				if (H_Core.DLC_TOWN)
				{
					ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(value: false);
					ConfigPanel.Singleton.TownUpgradeBtn.SetActive(value: false);
				}
				AccumDmgRefresh.Play_Discover_Music();
				ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
				H_Core.GLOBAL_SAVE();
				NewGlobalMap.singletone.TryToShowOffers();
				Log.Out(Log.Lvl.GamePlayEvent, "Exit Town " + SavesManager.Profile.lastVisitedTown);
			}
		}
		// No entry check runs while a message window is open, so an open prompt is never stacked
		// with another.
		if (nearTown && !Events.InTown && !H_Message.singletone.MsgWin.activeSelf)
		{
			if (eventLink == null)
			{
				return;
			}
			if (eventLinkEXE >= eventLink.SCR.Count)
			{
				return;
			}
			if (eventLink.SCR[eventLinkEXE].param_int.Count < 2)
			{
				return;
			}
			int fraction = eventLink.SCR[eventLinkEXE].param_int[1];
			// Entry is free for negative factions, for faction 1, or when standing reaches
			// Frac_town_access. AllowEnter is not set back to false here; it stays true until the
			// ship leaves or the map moves.
			if (fraction < 0 || fraction == 1 || SavesManager.Fractions.fractionToPlayer[fraction].Get() >= AdvCnfg.Frac_town_access)
			{
				AllowEnter = true;
			}
			if (!AskOnce)
			{
				NewControlling.PointTarget = false;
				NewControlling.singletone.TrackHlight.Stop();
				if (!AllowEnter)
				{
					// A refused ship first sees "cant_enter_town". Its OK button opens the
					// paid-entry prompt, and a successful payment grants access and enters at
					// once.
					Action YesFunc = delegate
					{
						H_Message.ShowMessage(dependOnLanguage: H_Localization.GetTextLang("pay_to_enter").Replace("777", AdvCnfg.PortEnterPrice.ToString()), lang_Yes: "pay", lang_No: "cancel", YesFunc: delegate
						{
							if (SavesManager.Profile.IsEnoughPiastres(AdvCnfg.PortEnterPrice, useCredit: true))
							{
								SavesManager.Profile.ChangePiastres(-AdvCnfg.PortEnterPrice, canGetInDebt: true, useCredit: false);
								Analytics.singletone.EventPiastrOut("PortEnterPrice", AdvCnfg.PortEnterPrice.ToString());
								AllowEnter = true;
								Enter_TOWN();
							}
						}).DisableBackButtonOnce();
					};
					H_Message.ShowMessage("cant_enter_town", "ok", YesFunc);
					AskOnce = true;
				}
				else
				{
					Enter_TOWN();
					AskOnce = true;
				}
			}
		}
		// Makes sure the town area object exists while the ship is near, including when entry was
		// refused.
		if (nearTown && TownAreaMy == null)
		{
			TownAreaMy = UnityEngine.Object.Instantiate(T_Core.MySelf.TownArea, base.transform.position, H_math.ZeroAngle);
			TownAreaMy.transform.parent = base.transform;
		}
	}
}
