/*
 * Builds a serializable snapshot of a player's ship: hull, stats, equipped items per slot and
 * cosmetic choices. FillFromCurrentShip copies stats from T_Core.MyShip, then calls
 * CreateFromTovarIndex to rebuild the slot lists, then fills each slot from SavesManager.Profile.
 * That order matters, because rebuilding the slots discards any item indices already written. Each
 * slot reads three consecutive entries of the profile's allSlotsEqIndx: a main item and two
 * sub-items. The result can be written to JSON text or a file and read back with CreateFromJson.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class PlayerShipConfig
{
	[JsonProperty("shipTovarIndex")]
	public int shipTovarIndex = -1;

	[JsonProperty("playerID")]
	public string playerID;

	[JsonProperty("playerName")]
	public string playerName;

	[JsonProperty("parusSlots")]
	public List<PlayerShipSlot> parusSlots = new List<PlayerShipSlot>();

	[JsonProperty("caseSlots")]
	public List<PlayerShipSlot> caseSlots = new List<PlayerShipSlot>();

	[JsonProperty("canonSlots")]
	public List<PlayerShipSlot> canonSlots = new List<PlayerShipSlot>();

	[JsonProperty("artefactSlots")]
	public List<PlayerShipSlot> artefactSlots = new List<PlayerShipSlot>();

	[JsonProperty("zoomSlot")]
	public PlayerShipSlot zoomSlot;

	[JsonProperty("gunSlot")]
	public PlayerShipSlot gunSlot;

	[JsonProperty("flagIndex")]
	public int flagIndex = 10;

	[JsonProperty("fracIndex")]
	public int fracIndex = -1;

	[JsonProperty("herbIndex")]
	public int herbIndex;

	[JsonProperty("caseColorIndex")]
	public int caseColorIndex;

	[JsonProperty("decorIndexNose")]
	public int decorIndexNose = -1;

	[JsonProperty("decorIndexBort")]
	public int decorIndexBort = -1;

	[JsonProperty("decorIndexAura")]
	public int decorIndexAura = -1;

	[JsonProperty("decorIndexWater")]
	public int decorIndexWater = -1;

	[JsonProperty("decorIndexPatch")]
	public int decorIndexPatch = -1;

	[JsonProperty("Max_HP_case")]
	public int Max_HP_case = 10;

	[JsonProperty("Max_HP_parus")]
	public int Max_HP_parus = 10;

	[JsonProperty("Max_HP_team")]
	public int Max_HP_team = 10;

	[JsonProperty("zalpCnt")]
	public int zalpCnt;

	[JsonProperty("shootPrecission")]
	public float shootPrecission;

	[JsonProperty("Base_Speed")]
	public int Base_Speed;

	[JsonProperty("Base_Parus_Open")]
	public int Base_Parus_Open;

	[JsonProperty("Base_Maneur")]
	public int Base_Maneur;

	[JsonProperty("Base_Reload")]
	public int Base_Reload;

	[JsonProperty("Base_Precission")]
	public int Base_Precission;

	[JsonProperty("Base_Width")]
	public int Base_Width;

	[JsonProperty("Base_Shoot_count")]
	public int Base_Shoot_count;

	[JsonProperty("Base_Abord_min")]
	public int Base_Abord_min;

	[JsonProperty("Base_Abord_max")]
	public int Base_Abord_max;

	[JsonProperty("Base_Abord_rel")]
	public int Base_Abord_rel;

	[JsonProperty("Base_Range")]
	public int Base_Range;

	[JsonProperty("Base_DefCase")]
	public int Base_DefCase;

	[JsonProperty("Base_DefTeam")]
	public int Base_DefTeam;

	[JsonProperty("Base_DefParu")]
	public int Base_DefParu;

	[JsonProperty("defenceCase")]
	public int defenceCase;

	[JsonProperty("defenceTeam")]
	public int defenceTeam;

	[JsonProperty("defenceParus")]
	public int defenceParus;

	/// <summary>
	/// Finds the ship goods entry and rebuilds every slot list with its profile positions; item
	/// indices are left for FillList. When the scan finds no match, the lists stay empty and
	/// shipTovarIndex becomes 1.
	/// </summary>
	public void CreateFromTovarIndex(int _shipTovarIndex, int artefactLimit = -1)
	{
		Tovar tovar = null;
		// The scan does not stop at a match, so if several SHIP entries share the index, the last
		// one wins.
		foreach (Tovar tovar2 in TowarListLoad.singletone.Tovars)
		{
			if (tovar2._Type == AWE_global.SlotType.SHIP && tovar2._UnvrsalSysIndex == _shipTovarIndex)
			{
				tovar = tovar2;
				this.shipTovarIndex = _shipTovarIndex;
			}
		}
		// Clearing first means that calling this again on the same object never duplicates slots.
		this.parusSlots.Clear();
		this.caseSlots.Clear();
		this.canonSlots.Clear();
		this.artefactSlots.Clear();
		if (tovar != null)
		{
			// Each slot spans three profile entries, so positions step by 3. For example, the
			// second hull slot (i = 1) takes 15, and its sub-items take 16 and 17.
			for (int i = 0; i < tovar._SlotCase; i++)
			{
				PlayerShipSlot playerShipSlot = new PlayerShipSlot(AWE_global.SlotType.Case);
				playerShipSlot.profileSlotIndex = 12 + i * 3;
				this.caseSlots.Add(playerShipSlot);
			}
			for (int j = 0; j < tovar._SlotParus; j++)
			{
				PlayerShipSlot playerShipSlot2 = new PlayerShipSlot(AWE_global.SlotType.Parus);
				playerShipSlot2.profileSlotIndex = j * 3;
				this.parusSlots.Add(playerShipSlot2);
			}
			for (int k = 0; k < tovar._SlotCanon; k++)
			{
				PlayerShipSlot playerShipSlot3 = new PlayerShipSlot(AWE_global.SlotType.Canon);
				// Cannon positions are fixed per slot rather than computed: 36, then 60, then 39.
				if (k == 0)
				{
					playerShipSlot3.profileSlotIndex = 36;
				}
				else if (k == 1)
				{
					playerShipSlot3.profileSlotIndex = 60;
				}
				else if (k == 2)
				{
					playerShipSlot3.profileSlotIndex = 39;
				}
				this.canonSlots.Add(playerShipSlot3);
			}
			// -1 means the caller gave no limit, so it is read from the ship asset under
			// Ships/RankN, where N is the ship index plus one.
			if (artefactLimit == -1)
			{
				Ship ship = Resources.Load<Ship>(Path.Combine("Ships", "Rank" + (tovar._UnvrsalSysIndex + 1)));
				artefactLimit = ship.ArtefactsLimit;
			}
			for (int l = 0; l < artefactLimit; l++)
			{
				PlayerShipSlot playerShipSlot4 = new PlayerShipSlot(AWE_global.SlotType.Artefact);
				playerShipSlot4.profileSlotIndex = 24 + l * 3;
				this.artefactSlots.Add(playerShipSlot4);
			}
		}
		else
		{
			this.shipTovarIndex = 1;
		}
		// Zoom and gun slots are always recreated, even without a ship; their constructors assign
		// positions 9 and 21.
		this.zoomSlot = new PlayerShipSlot(AWE_global.SlotType.Zoom);
		this.gunSlot = new PlayerShipSlot(AWE_global.SlotType.Guns);
	}

	public string SaveToJsonString()
	{
		return JsonConvert.SerializeObject(this);
	}

	/// <summary>
	/// An empty name falls back to the default file, which is created in the persistent folder and
	/// overwrites any existing file.
	/// </summary>
	public void SaveToJsonFile(string fileName = "")
	{
		if (fileName == "")
		{
			fileName = "shipProfile.json";
		}
		StreamWriter streamWriter = File.CreateText(SaveLoadUtils.GetPersistentFilePath(fileName, null));
		streamWriter.Write(this.SaveToJsonString());
		streamWriter.Close();
	}

	/// <summary>
	/// Fields absent from the JSON keep their initializer values, such as flagIndex 10.
	/// </summary>
	public static PlayerShipConfig CreateFromJson(string jsonString)
	{
		return JsonConvert.DeserializeObject<PlayerShipConfig>(jsonString);
	}

	/// <summary>
	/// Snapshots the live player ship and profile. ally chooses the faction index form and the
	/// fallback display name. With no live ship, it logs the error and leaves the object unchanged.
	/// </summary>
	public void FillFromCurrentShip(bool ally = false)
	{
		if (T_Core.MyShip == null)
		{
			Log.OutError("PlayerShipConfig::FillFromCurrentShip  T_Core.MyShip is null!");
			return;
		}
		this.playerName = Social.localUser.userName;
		this.playerID = Social.localUser.id;
		int caseIndex = T_Core.MyShip.CaseIndex;
		int artefactsLimit = T_Core.MyShip.ArtefactsLimit;
		this.Max_HP_case = T_Core.MyShip.Max_HP_case;
		this.Max_HP_parus = T_Core.MyShip.Max_HP_parus;
		this.Max_HP_team = T_Core.MyShip.Max_HP_team;
		this.Base_Speed = T_Core.MyShip.ParamsLink.Base_Speed;
		this.Base_Parus_Open = T_Core.MyShip.ParamsLink.Base_Parus_Open;
		this.Base_Maneur = T_Core.MyShip.ParamsLink.Base_Maneur;
		this.Base_Reload = T_Core.MyShip.ParamsLink.Base_Reload;
		this.Base_Precission = T_Core.MyShip.ParamsLink.Base_Precission;
		this.Base_Width = T_Core.MyShip.ParamsLink.Base_Width;
		this.Base_Shoot_count = T_Core.MyShip.ParamsLink.Base_Shoot_count;
		this.Base_Abord_min = T_Core.MyShip.ParamsLink.Base_Abord_min;
		this.Base_Abord_max = T_Core.MyShip.ParamsLink.Base_Abord_max;
		this.Base_Abord_rel = T_Core.MyShip.ParamsLink.Base_Abord_rel;
		this.Base_Range = T_Core.MyShip.ParamsLink.Base_Range;
		this.Base_DefCase = T_Core.MyShip.ParamsLink.Base_DefCase;
		this.Base_DefTeam = T_Core.MyShip.ParamsLink.Base_DefTeam;
		this.Base_DefParu = T_Core.MyShip.ParamsLink.Base_DefParu;
		this.defenceCase = T_Core.MyShip.DefenceCase;
		this.defenceParus = T_Core.MyShip.DefenceParus;
		this.defenceTeam = T_Core.MyShip.DefenceTeam;
		this.zalpCnt = T_Core.MyShip.ZalpCnt;
		this.shootPrecission = T_Core.MyShip.ShootPrecission_z;
		// The ship index is CaseIndex minus one. Passing the live ship's artefact limit avoids
		// loading a Ship asset.
		this.CreateFromTovarIndex(caseIndex - 1, artefactsLimit);
		SaveDataProfile profile = SavesManager.Profile;
		this.FillList(this.parusSlots, profile);
		this.FillList(this.canonSlots, profile);
		this.FillList(this.caseSlots, profile);
		this.FillList(this.artefactSlots, profile);
		this.flagIndex = ConfigPanel.FlagIndex;
		// A non-ally gets the faction index offset by 100, so faction 3 becomes 103.
		if (ally)
		{
			this.fracIndex = ConfigPanel.FracIndex;
		}
		else
		{
			this.fracIndex = ConfigPanel.FracIndex + 100;
		}
		// Only an empty string triggers the fallback name, which differs for ally and non-ally.
		if (this.playerName == "")
		{
			if (ally)
			{
				this.playerName = "Добрый Gyzma";
			}
			else
			{
				this.playerName = "Мрачный Gyzma";
			}
		}
		if (this.playerID == "")
		{
			this.playerID = "GrimGyzma";
		}
		this.herbIndex = ConfigPanel.HerbIndex;
		this.caseColorIndex = ConfigPanel.CaseColorIndex;
		this.decorIndexNose = ConfigPanel.Decor_Index_Nose;
		this.decorIndexBort = ConfigPanel.Decor_Index_Bort;
		this.decorIndexAura = ConfigPanel.Decor_Index_Aura;
		this.decorIndexWater = ConfigPanel.Decor_Index_Watr;
		this.decorIndexPatch = ConfigPanel.Decor_Index_Patch;
		// Zoom and gun are single slots outside the lists, so they are filled here by the same
		// three-entry rule as FillList.
		this.zoomSlot._UnvrsalSysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[this.zoomSlot.profileSlotIndex]);
		this.zoomSlot.subSlot1SysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[this.zoomSlot.profileSlotIndex + 1]);
		this.zoomSlot.subSlot2SysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[this.zoomSlot.profileSlotIndex + 2]);
		this.gunSlot._UnvrsalSysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[this.gunSlot.profileSlotIndex]);
		this.gunSlot.subSlot1SysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[this.gunSlot.profileSlotIndex + 1]);
		this.gunSlot.subSlot2SysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[this.gunSlot.profileSlotIndex + 2]);
	}

	/// <summary>
	/// For every slot, converts its three profile entries into item indices: the main item at
	/// profileSlotIndex and the sub-items at the next two positions.
	/// </summary>
	private void FillList(List<PlayerShipSlot> slotList, SaveDataProfile profile)
	{
		foreach (PlayerShipSlot playerShipSlot in slotList)
		{
			playerShipSlot._UnvrsalSysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[playerShipSlot.profileSlotIndex]);
			playerShipSlot.subSlot1SysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[playerShipSlot.profileSlotIndex + 1]);
			playerShipSlot.subSlot2SysIndex = PlayerShipConfig.profileIndexToTovarIndex(profile.allSlotsEqIndx[playerShipSlot.profileSlotIndex + 2]);
		}
	}

	/// <summary>
	/// Converts in two steps: the profile index selects an entry in itemProduct, and that value
	/// indexes the goods list, whose universal index is returned. Any out-of-range value, including
	/// a negative one, returns 0.
	/// </summary>
	public static int profileIndexToTovarIndex(int profileIndex)
	{
		if (profileIndex >= 0 && profileIndex < SavesManager.Profile.itemProduct.Length)
		{
			return ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[profileIndex]]._UnvrsalSysIndex;
		}
		return 0;
	}
}
