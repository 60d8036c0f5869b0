/*
 * Saves and restores the player's state: settings, profile and quest progress go through
 * SavesManager, and each map's ship position and fog-of-war data go into a binary file in a
 * per-user folder under Unity's persistent data path. Save writes only the parts it is asked for,
 * and skips everything during its cooldown or in tournament mode. Load first looks for legacy text
 * saves; if it finds one, it converts it through LoadOldSaves into new profile, settings and
 * events objects, applies them, deletes the legacy files and writes the data back in the current
 * format. Otherwise Load reads the requested parts while isDisabledSave is set. Both paths end in
 * AfterLoadSetup, which pushes the loaded values into the UI, audio, camera and ship. The static
 * saveIndex is a read cursor shared by GetDataFromStringArr and the LoadOldSave calls, so each
 * converter resets it before reading its own line list.
 */
using UnityEngine;
using System.IO;
using System;
using Assets.GameClients;
using System.Collections.Generic;
using CielaSpike;
using UnityEngine.UI;
using SimpleFogOfWar;

public partial class SaveLoadUtils
{
    /// <summary>
    /// The map file names are built as "nw_save1" plus the map number, so these four cover map
    /// numbers 0 to 3. SaveMaps uses the array index as the map ID.
    /// </summary>
    static readonly string[] MAP_FILES = { "nw_save10.save", "nw_save11.save", "nw_save12.save", "nw_save13.save" };

    public static bool HaveGogSaves = false;
    /// <summary>
    /// While true, Save skips the profile, map and quest writes but still saves settings. Load sets
    /// it for the whole normal load, so a Save reached in the middle of a load does not write a
    /// half-loaded profile or quest list.
    /// </summary>
    public static bool isDisabledSave = false;

    public static bool isDisabledSavePreviewQuest = false;

    public static bool HaveSaves = false;

    /// <summary>
    /// Once this is set it is never computed again, so a sign-in that happens after the first
    /// access does not move the folder for the rest of the process.
    /// </summary>
    private static string saveDirectory = null;
    private static string SaveDirectory
    {
        get
        {
            if (saveDirectory == null)
            {
                // The field is assigned before the Path.Combine calls below, which read
                // SaveDirectory again. That nested read returns this value instead of recursing
                // without end.
                saveDirectory = Path.GetFullPath(Application.persistentDataPath);
                
                // Signed-in users get a subfolder named by GenericGameClient.Uname(); everyone
                // else shares the "default" subfolder.
                if (GenericGameClient.IsInitialized() && GenericGameClient.IsUserSigned())
                    saveDirectory = Path.Combine(SaveDirectory, GenericGameClient.Uname());
                else
                    saveDirectory = Path.Combine(SaveDirectory, defPathForSaves);
                                                                                
                // The folder is created here so that the FileStream writes in Save do not fail on
                // a missing directory.
                if (!Directory.Exists(saveDirectory))
                    Directory.CreateDirectory(saveDirectory);
            }

            return saveDirectory;
        }
    }

    private static string defPathForSaves = "default";

    /// <summary>
    /// Builds an absolute path inside the save folder. For example, "nw_save12.save" becomes
    /// &lt;persistentDataPath&gt;/&lt;user or default&gt;/nw_save12.save. A null or empty fileName
    /// returns the folder itself.
    /// </summary>
    public static string GetPersistentFilePath(string fileName, string folder = null)
    {
        string sd = SaveDirectory;

        if (folder != null)
        {
            sd = Path.Combine(SaveDirectory, folder);
            // The subfolder is created on every call that passes a folder;
            // Directory.CreateDirectory does nothing when it already exists.
            Directory.CreateDirectory(sd);
        }

        if (string.IsNullOrEmpty(fileName))
            return sd;

        return Path.Combine(sd, fileName);
    }

    public static void Save(bool save_settings, bool save_base, bool save_map, bool save_quests)
    {
        // The timestamp is set before the cooldown check, so a call that is rejected below still
        // updates saveDate on the in-memory profile.
        SavesManager.Profile.saveDate = DateTime.UtcNow;

        if (H_Core.save_culldown_1sec > 0 || H_Network.TournamentMode) return;

        // Setting the cooldown to 1 makes any further Save call return early until the value drops
        // back to 0. The loader object shown here is not hidden by this method.
        H_Core.save_culldown_1sec = 1;
        H_InterfacePresetup.singletone.Loader.SetActive(true);

        if (save_settings)
        {
            SavesManager.Instance.SaveSettings();
        }

        if (save_base && !isDisabledSave)
        {
            // Copies each slot's purchased flag into the profile before writing it. buyedPerkSlots
            // must be at least as long as AllSlots_New.
            for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
            {
                SavesManager.Profile.buyedPerkSlots[i] = ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot;
            }
                                                
            SavesManager.Instance.SaveProfile();
        }

        // The map is written only when the global map exists, fog-of-war is initialized and main
        // gameplay is running; otherwise the map file on disk is left unchanged.
        if (save_map && !isDisabledSave && NewGlobalMap.singletone != null && FogOfWarSystem.initialized && H_Core.Main_Gameplay)
        {
            try
            {
                // FileMode.Create truncates any existing file. The layout is int32 1, float x,
                // float z, int32 fog resolution, int32 byte count, then the bytes. LoadMap's last
                // branch reads these fields in the same order, and the leading 1 is the value it
                // uses to pick that branch.
                FileStream temp_1 = new FileStream(GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber.ToString() + ".save"), FileMode.Create);
                BinaryWriter temp_2 = new BinaryWriter(temp_1);
                temp_2.Write(1);
                temp_2.Write(NewGlobalMap.singletone.ShipPointVirtual.x);
                temp_2.Write(NewGlobalMap.singletone.ShipPointVirtual.z);
                byte[] array = FogOfWarSystem.Instance.GetPersistentData();
                temp_2.Write((int)FogOfWarSystem.Instance.Resolution);
                temp_2.Write(array.Length);
                temp_2.Write(array);
                temp_2.Close();
                temp_1.Close();
            }
            catch (Exception ex)
            {
                // A write failure is only logged, so Save carries on to the quest save.
                Debug.LogError(ex);
            }
        }

        if (save_quests && !isDisabledSave)
        {
            SavesManager.Instance.SaveEvents(GetEventsSaveData());
        }
    }

    /// <summary>
    /// Builds a snapshot of every event in NewEventsList, with one SaveDataCommand per script
    /// command holding its saved int, journal and bool parameters. Only the snapshot is changed
    /// below; the live events are not.
    /// </summary>
    public static SaveDataEvents GetEventsSaveData()
    {
        var result = new SaveDataEvents();
        foreach (var nw in Events.Singletone.NewEventsList)
        {
            var data = new SaveDataEvent(nw.ID, (int)nw.ENABLE == 1, (int)nw.EXE, (int)nw.DaysTo_Block, (int)nw.DaysTo_Unblock, nw.NewQwestInJournal, nw.ShowOnMap);
            bool b_main_gear_changed = false;
            var commandData = new SaveDataCommand[nw.SCR.Count];
            for (int n = 0; n < nw.SCR.Count; n++)
            {
                commandData[n] = new SaveDataCommand((int)nw.SCR[n].param_int_save, (int)nw.SCR[n].param_journ_save, nw.SCR[n].param_bool);
                // The flag stays true once any command in the event is CreateQuestPrefab.
                b_main_gear_changed |= nw.SCR[n].type == CommandTypes.CreateQuestPrefab;
            }
            // Example: an event that is enabled with EXE 0 and whose commands include
            // CreateQuestPrefab is stored as disabled with EXE 0. The same event with EXE 2 is
            // stored as it is.
            if (b_main_gear_changed && (int)nw.ENABLE == 1 && (int)nw.EXE == 0)
            {
                data.EXE = 0;
                data.enabled = false;
            }
            data.commands = commandData;
            result.events.Add(data);
        }
        return result;
    }

    public static void Load(bool load_settings, bool load_base, bool load_map, bool load_quests)
    {
        Log.Out("GLOBAL LOAD from NW! " + load_settings + ", " + load_base + ", " + load_map + ", " + load_quests);

        float LoadCrdX = 0, LoadCrdZ = 0;

        // Any one of these three legacy files sends Load down the conversion path, whatever flags
        // were passed.
        if (File.Exists(GetPersistentFilePath("nw_save2.save")) || File.Exists(GetPersistentFilePath("nw_settings.save"))
            || File.Exists(GetPersistentFilePath("nw_save0.save")))
        {
            // Fresh profile, settings and events objects are filled by the converters. The profile
            // is registered with SavesManager before conversion, because LoadMap and OnAfterLoad
            // later read through SavesManager.Profile.
            SaveDataProfile profile = SavesManager.Instance.CreateProfile();
            SavesManager.Instance.SetProfile(profile);
            SaveDataSettings settings = SavesManager.Instance.CreateSettings();
            SaveDataEvents events = new SaveDataEvents();

            LoadOldSaves(profile, settings, events);

            //Converting from old save format

            profile.CheckValues();
            // CheckValues runs on all three objects even if a converter threw partway through and
            // left some fields unset.
            settings.CheckValues();
            events.CheckValues();

            SavesManager.Instance.SetSettings(settings);

            // Int Random.Range excludes its upper bound, so the negated ID lies between -49999998
            // and -1.
            if (T_Core.MyShip == null)
                T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999),
                    ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180, true);

            // AfterLoadSetup below is called with every flag true. If load_map is false, the
            // coordinates stay 0 and the ship is placed at (0, 0, 0).
            if (load_map) LoadMap(ref LoadCrdX, ref LoadCrdZ);

            AfterLoadSetup(true, true, true, true, LoadCrdX, LoadCrdZ);

            // The legacy files are removed and the data is written back in the current format, so
            // the next Load takes the normal path. The early return also skips the analytics call
            // at the end.
            File.Delete(GetPersistentFilePath("nw_save2.save"));
            File.Delete(GetPersistentFilePath("nw_settings.save"));
            File.Delete(GetPersistentFilePath("nw_save0.save"));

            SavesManager.Instance.SaveSettings();
            SavesManager.Instance.SaveProfile();
            SavesManager.Instance.SaveEvents(events);

            return;
        }

        if (load_settings)
        {
            SavesManager.Instance.LoadSettings();
        }

        // Settings are loaded before this flag is raised; only the profile, map and quest loads
        // run with saving blocked.
        isDisabledSave = true;

        if (load_base)
        {
            SavesManager.Instance.LoadProfile();
        }

        // In this path a new ship starts at 0.1, 0.1. The legacy path uses 0, 0.
        if (T_Core.MyShip == null)
            T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0.1f, 0.1f, 180, true);

        if (load_map)
        {
            LoadMap(ref LoadCrdX, ref LoadCrdZ);
        }

        if (load_quests)
        {
            SavesManager.Instance.LoadEvents();
        }

        // The flag is cleared before AfterLoadSetup, so a Save reached from that setup is not
        // blocked.
        isDisabledSave = false;

        AfterLoadSetup(load_base, load_settings, load_quests, load_map, LoadCrdX, LoadCrdZ);

        //Analitics
        SavesManager.Profile.analitics.SetFirstGameStartTime();
    }

    /// <summary>
    /// File.Delete does not throw for a file that does not exist, so maps that were never saved are
    /// simply skipped.
    /// </summary>
    internal static void DeleteMapFiles()
    {
        foreach (var file in MAP_FILES)
        {
            File.Delete(GetPersistentFilePath(file));
        }
    }

    /// <summary>
    /// Sets the ship coordinates and restores the fog for the current map. It picks the file format
    /// from the first int32. A value above 99999 means the text format, a value below 1 goes to
    /// FogOfWarSystem's versioned reader, and anything from 1 to 99999 is read as the layout Save
    /// writes. A missing file or any exception leaves the coordinates at the map's default ship
    /// position.
    /// </summary>
    public static void LoadMap(ref float LoadCrdX, ref float LoadCrdZ)
    {
        string source = "";
        source = GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber.ToString() + ".save");

        if (File.Exists(source))
        {
            FileStream mstream;
            BinaryReader reader;

            // FileShare.None keeps other handles from opening the file while it is being read.
            mstream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.None);
            reader = new BinaryReader(mstream);

            int compressed = 0;

            try
            {
                compressed = reader.ReadInt32();
                if (compressed > 99999) //устаревший формат данных
                {
                    reader.Close();
                    mstream.Close();

                    // The file is reopened as text from the start, so the first two lines are the
                    // X and Z coordinates and the next 512 lines are fog cells, read as 16 rows of
                    // 32.
                    StreamReader stream = File.OpenText(source);
                    LoadCrdX = CommonUtils.ParseFloat(stream.ReadLine());
                    LoadCrdZ = CommonUtils.ParseFloat(stream.ReadLine());

                    float[] cells = new float[512];
                    int cell_number = 0;
                    for (int z = 0; z < 16; z++)
                    {
                        for (int x = 0; x < 32; x++)
                        {
                            float channel = 1;
                            channel = CommonUtils.ParseFloat(stream.ReadLine());
                            cells[cell_number] = channel;
                            cell_number++;
                        }
                    }

                    stream.Close();
                    FogOfWarSystem.Instance.LoadFromOldData(cells);
                }
                else if (compressed < 1)//устаревший формат данных
                {
                    // The reader is handed over while it is positioned just after the version int,
                    // and FogOfWarSystem reads the rest of the file, including the coordinates.
                    FogOfWarSystem.Instance.LoadFromSaveVersion(compressed, reader, ref LoadCrdX, ref LoadCrdZ);
                    reader.Close();
                    mstream.Close();
                }
                else
                {
                    LoadCrdX = reader.ReadSingle();
                    LoadCrdZ = reader.ReadSingle();

                    int resolution = reader.ReadInt32();
                    int length = reader.ReadInt32();

                    // The resolution is set before the data is loaded, so the byte array is
                    // interpreted at the saved resolution.
                    FogOfWarSystem.Instance.SetResolution(resolution);
                    FogOfWarSystem.Instance.LoadPersistentData(ReadBytesFromBinaryReader(reader, length));

                    reader.Close();
                    mstream.Close();
                }
            }
            catch (Exception)
            {
                // The reader and stream are closed here too, because the branches above close them
                // only when they finish without an exception.
                Vector2 v = H_Core.GetDefaultShipPosition(SavesManager.Profile.map.currentMapNumber);
                LoadCrdX = v.x;
                LoadCrdZ = v.y;
                reader.Close();
                mstream.Close();
            }
        }
        else
        {
            Vector2 v = H_Core.GetDefaultShipPosition(SavesManager.Profile.map.currentMapNumber);
            LoadCrdX = v.x;
            LoadCrdZ = v.y;
        }
    }

    /// <summary>
    /// Reads in a loop because BinaryReader.ReadBytes may return fewer bytes than requested. The
    /// loop stops at end of stream, and the rest of the array stays zero. Example: with count 1000
    /// and only 600 bytes left, bytes 600 to 999 are 0, and a 1000-byte array is still returned.
    /// </summary>
    private static byte[] ReadBytesFromBinaryReader(BinaryReader binary, int count)
    {
        byte[] bytes = new byte[count];
        int bytesRead = 0;
        while (bytesRead < count)
        {
            byte[] newBytes = binary.ReadBytes(count - bytesRead);
            if (newBytes.Length == 0)
                break;
            Array.Copy(newBytes, 0, bytes, bytesRead, newBytes.Length);
            bytesRead += newBytes.Length;
        }

        return bytes;
    }

    /// <summary>
    /// Packs each existing map file into the cloud container as Base64 and records its MAP_FILES
    /// index in the matching position of mapsIDs. Example: if only nw_save10 and nw_save12 exist,
    /// maps has 2 entries and mapsIDs is [0, 2]. Files that are missing or fail to read are left
    /// out.
    /// </summary>
    public static void SaveMaps(CloudDataContainer data)
    {
        List<string> mapsToCloud = new List<string>(4);
        List<int> mapsIDs = new List<int>(4);
        for (int i = 0; i < MAP_FILES.Length; i++)
        {
            string path = GetPersistentFilePath(MAP_FILES[i]);
            if (File.Exists(path))
            {
                try
                {
                    using (var read = new FileStream(path, FileMode.Open))
                    {
                        using (var reader = new BinaryReader(read))
                        {
                            // Convert.ToInt32 throws for files over int.MaxValue bytes; that
                            // exception is caught and logged below.
                            byte[] bytes = reader.ReadBytes(Convert.ToInt32(read.Length));
                            mapsToCloud.Add(Convert.ToBase64String(bytes));
                            mapsIDs.Add(i);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }
        data.maps = mapsToCloud.ToArray();
        data.mapsIDs = mapsIDs.ToArray();
    }

    public static void AfterLoadSetup(bool load_base, bool load_settings, bool load_quests, bool load_map, float LoadCrdX, float LoadCrdZ)
    {
        // OnAfterLoad is skipped when only the map was loaded.
        if (load_settings || load_base || load_quests)
        {
            OnAfterLoad(load_base, load_settings, load_quests);
        }

        if (load_map)
        {
            // When the XP reduction is pending, the loaded coordinates are replaced with 0.13,
            // 0.13 before the ship is placed.
            if (H_Core.decreaseXPonStart)
            {
                LoadCrdX = 0.13f;
                LoadCrdZ = 0.13f;                
            }

            // The chained assignment gives the selection marker, the ship transform and the
            // virtual ship point the same position, with Y set to 0.
            NewGlobalMap.singletone.MySelection.position = NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual
                                = new Vector3(LoadCrdX, 0, LoadCrdZ);
        }

        if (H_Core.decreaseXPonStart)
        {            
            // Removes the player's entire XP item count; for example, a count of 250 becomes
            // ChangeXpPoints(-250, false). The flag is then cleared so the reduction happens only
            // once.
            int depressAmount = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex);
            SavesManager.Profile.ChangeXpPoints(-depressAmount, false);
            H_Core.decreaseXPonStart = false;
        }
    }

    /// <summary>
    /// Applies loaded data to the live game. The profile part refreshes morale, team pay,
    /// reputation and boarding state. The settings part sets anti-aliasing, language, stereo camera
    /// and volumes. The quest part merges DLC flags and re-checks quest activation. The remaining
    /// steps always run.
    /// </summary>
    private static void OnAfterLoad(bool load_base, bool load_settings, bool load_quests)
    {
        if (load_base)
        {
            NewControlling.singletone.UpdateMoraleUI();
            NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();
            Journal.singletone.Recalc_Reputation();
            NewControlling.singletone.ChangeMorale(0, 0, 0);
            Explore.Singletone.ExitBoarding(false, true);
        }

        if (load_settings)
        {
            QualitySettings.antiAliasing = SavesManager.Instance.Settings.antiAliasing;
                        
            H_Localization.LoadLanguages();//для корректного использования имя персонажа
            H_Localization.SetLang(SavesManager.Instance.Settings.language);
                        
            //for 3d cameras
            H_camera.Stereo3D = SavesManager.Instance.Settings.TV3DRender;
            // Stereo3D_splitVertical takes the same TV3DRender value as Stereo3D.
            H_camera.Stereo3D_eyeDst = SavesManager.Instance.Settings.eyeDistance;
            H_camera.Stereo3D_depth = SavesManager.Instance.Settings.addDepth;
            H_camera.Stereo3D_splitVertical = SavesManager.Instance.Settings.TV3DRender;
            // The stereo values are reapplied only when a current camera exists.
            if (H_camera.CurCamera != null)
                H_camera.CurCamera.ResetStereo3D();

            H_Settings.singletone.SetGlobalVolumeGame(SavesManager.Instance.Settings.soundVolume);
            H_Settings.singletone.SetGlobalVolumeMusic(SavesManager.Instance.Settings.musicVolume);
        }

        if (load_quests)
        {
            // Each DLC flag is OR-merged in both directions. For example, profile false and core
            // true sets both to true, so a flag that is set in either place is never cleared here.
            SavesManager.Profile.dlcLanding = H_Core.DLC_LANDING = SavesManager.Profile.dlcLanding || H_Core.DLC_LANDING;
            SavesManager.Profile.dlcChine = H_Core.DLC_CHINE = SavesManager.Profile.dlcChine || H_Core.DLC_CHINE;
            SavesManager.Profile.dlcTown = H_Core.DLC_TOWN = SavesManager.Profile.dlcTown || H_Core.DLC_TOWN;

            H_Core.CheckQuestsActivation();
        }

        // Recounting runs only until the profile is marked as fixed, which
        // RecountAllCompletedLegends does itself.
        if (!SavesManager.Profile.isLegendsFixed)
        {
            RecountAllCompletedLegends();
        }
        // CaseIndex is 1-based here, so it must be at least 1 and no larger than the length of the
        // HP arrays.
        T_Core.MyShip.case_HP = SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1];
        T_Core.MyShip.parus_HP = SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1];
        ConfigPanel.CalculateShipParametrs(true);
                               
        // A player name shorter than 3 characters, outside main gameplay, switches from the menu
        // to the profile screen with an empty name field.
        if (SavesManager.Profile.playerName.Length < 3 && !H_Core.Main_Gameplay)
        {
            H_Menu.singletone.Menu.SetActive(false);
            H_Menu.singletone.Profile.SetActive(true);
            H_profile.singletone.PlayerName.text = "";
        }

        H_profile.SENDPlayerName = H_Localization.AntiBlackword(SavesManager.Profile.playerName);
                
        H_UI_Resizer.singletone.CallFixedUpdate();

        SavesManager.Profile.RefreshPiastresView();

        ConfigPanel.Singleton.RefreshXpPointsView();
        // The map time is truncated to whole hours; for example, 13.7 is shown as "13:00".
        int curHours = (int)SavesManager.Profile.map.time;
        NewGlobalMap.singletone.Timer.text = curHours.ToString("0") + ":00";
    }

    /// <summary>
    /// A shared read cursor for GetDataFromStringArr and the list-based LoadOldSave calls. Each
    /// converter sets it to 0 before reading its own list.
    /// </summary>
    private static int saveIndex = 0;

    /// <summary>
    /// Each converter runs in its own try block, so a parse failure in one still lets the others
    /// run. Fields filled before the failure keep their values.
    /// </summary>
    public static void LoadOldSaves(SaveDataProfile profile, SaveDataSettings settings, SaveDataEvents events)
    {
        try
        {
            ConvertOldSettings(profile, settings);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }

        try
        {
            ConvertOldProfile(profile);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }

        try
        {
            ConvertOldEvents(events);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// Reads events from nw_save2.save in NewEventsList order, so the file must list events in that
    /// same order. Each event reads EXE, ENABLE, the two day counters, the journal flag and an
    /// optional ShowOnMap flag, then the saved parameters of each command.
    /// </summary>
    private static void ConvertOldEvents(SaveDataEvents events)
    {
        if (!File.Exists(GetPersistentFilePath("nw_save2.save"))) return;

        StreamReader readSave2 = File.OpenText(GetPersistentFilePath("nw_save2.save"));
        var saveLines = new List<string>(3000);
        while (!readSave2.EndOfStream)
        {
            saveLines.Add(readSave2.ReadLine());
        }
        readSave2.Close();
        saveIndex = 0;
        bool show_ON_MAP_fuckingSaved = true;

        int_z zero = 0;//just const

        foreach (var nw in Events.Singletone.NewEventsList)
        {
            nw.EXE = (int_z)zero.LoadOldSave(saveLines, ref saveIndex);
            // If the cursor has run past the data, conversion stops: the current event and all
            // later events are not added to the result.
            if (saveIndex >= saveLines.Count)
            {
                Debug.Log("NO DATA FOR THIS QWEST YET!");
                return;
            }

            nw.debug_EXE = nw.EXE.Get();
            nw.ENABLE = (int_z)zero.LoadOldSave(saveLines, ref saveIndex);
            nw.DaysTo_Block = (int_z)zero.LoadOldSave(saveLines, ref saveIndex);
            nw.DaysTo_Unblock = (int_z)zero.LoadOldSave(saveLines, ref saveIndex);
            nw.NewQwestInJournal = bool.Parse(GetDataFromStringArr(saveLines));

            // The first event whose ShowOnMap line fails to parse marks the file as having no
            // ShowOnMap field. The cursor is stepped back so that line is read as the next field,
            // and no later event reads ShowOnMap.
            if (show_ON_MAP_fuckingSaved)
            {
                bool temp = false;
                if (bool.TryParse(GetDataFromStringArr(saveLines), out temp))
                    nw.ShowOnMap = temp;
                else
                {
                    show_ON_MAP_fuckingSaved = false;
                    saveIndex--;
                }
            }

            var data = new SaveDataEvent(nw.ID, (int)nw.ENABLE == 1, (int)nw.EXE, (int)nw.DaysTo_Block, (int)nw.DaysTo_Unblock, nw.NewQwestInJournal, nw.ShowOnMap);
            var commandData = new SaveDataCommand[nw.SCR.Count];
            for (int n = 0; n < nw.SCR.Count; n++)
            {
                // Visual components of commands past the event's current EXE step are hidden.
                if (nw.SCR[n].visualComponent != null && n > nw.EXE.Get())
                    nw.SCR[n].visualComponent.SetActive(false);

                // A value of -1 means the command has no saved int parameter, so no line is
                // consumed for it; the journal parameter follows the same rule.
                if ((int)nw.SCR[n].param_int_save != -1)
                    nw.SCR[n].param_int_save = (int_z)zero.LoadOldSave(saveLines, ref saveIndex);
                if ((int)nw.SCR[n].param_journ_save != -1)
                    nw.SCR[n].param_journ_save = (int_z)zero.LoadOldSave(saveLines, ref saveIndex);
                if (nw.SCR[n].param_bool.Count > 0) //что то есть - перезаписываем
                {
                    for (int i = 0; i < nw.SCR[n].param_bool.Count; i++)
                        nw.SCR[n].param_bool[i] = bool.Parse(GetDataFromStringArr(saveLines)); //перезаписываем
                }//иначе - оставляем так, как есть

                commandData[n] = new SaveDataCommand((int)nw.SCR[n].param_int_save, (int)nw.SCR[n].param_journ_save, nw.SCR[n].param_bool);
            }
            data.commands = commandData;
            events.events.Add(data);
        }
    }

    /// <summary>
    /// Reads nw_settings.save as a fixed sequence of lines. The order of the reads must match the
    /// file exactly, because every line is consumed by position. Lines left after the network
    /// settings decide which extra sections follow.
    /// </summary>
    private static void ConvertOldSettings(SaveDataProfile profile, SaveDataSettings settings)
    {
        if (!File.Exists(GetPersistentFilePath("nw_settings.save"))) return;

        StreamReader readSettings = File.OpenText(GetPersistentFilePath("nw_settings.save"));

        profile.playerName = readSettings.ReadLine();
        settings.language = (GameLanguage)int.Parse(readSettings.ReadLine());
        settings.mainCameraSensitivity = CommonUtils.ParseFloat(readSettings.ReadLine());
        settings.cinematicCameraDuration = int.Parse(readSettings.ReadLine());
        settings.lockCursorInWindow = bool.Parse(readSettings.ReadLine());
        settings.mapTimeSpeed = CommonUtils.ParseFloat(readSettings.ReadLine());
        settings.musicVolume = CommonUtils.ParseFloat(readSettings.ReadLine());
        settings.soundVolume = CommonUtils.ParseFloat(readSettings.ReadLine());
        settings.autoshoot = bool.Parse(readSettings.ReadLine());
        settings.cameraFollow = bool.Parse(readSettings.ReadLine());
        settings.clickToSwim = bool.Parse(readSettings.ReadLine());
        settings.difficulty = CommonUtils.ParseFloat(readSettings.ReadLine());
        settings.invertedX = bool.Parse(readSettings.ReadLine());
        settings.invertedY = bool.Parse(readSettings.ReadLine());
        settings.invertedZoom = bool.Parse(readSettings.ReadLine());
        settings.touchControls = bool.Parse(readSettings.ReadLine());
        // This line is parsed and discarded, so the file still has to hold a valid bool at this
        // position.
        bool.Parse(readSettings.ReadLine());
        settings.GraphicsQuality = int.Parse(readSettings.ReadLine());
        settings.UISize = int.Parse(readSettings.ReadLine());
        settings.wheelEnabled = bool.Parse(readSettings.ReadLine());

        profile.tutorialAsked = bool.Parse(readSettings.ReadLine());//tutorialAsked
        bool.Parse(readSettings.ReadLine());//tutorialFinished

        //key map 0 - 39
        for (int i = 0; i < 40; i++)
        {
            settings.keys[i] = int.Parse(readSettings.ReadLine());
        }

        //3D camera and antialaising
        settings.TV3DRender = bool.Parse(readSettings.ReadLine());
        settings.eyeDistance = CommonUtils.ParseFloat(readSettings.ReadLine());
        settings.addDepth = CommonUtils.ParseFloat(readSettings.ReadLine());
        settings.antiAliasing = int.Parse(readSettings.ReadLine());
        // Anti-aliasing is applied as soon as it is read, not only after the load finishes.
        QualitySettings.antiAliasing = settings.antiAliasing;

        settings.networkAutofind = bool.Parse(readSettings.ReadLine());
        settings.networkOpenGame = bool.Parse(readSettings.ReadLine());
        settings.networkAllAlly = bool.Parse(readSettings.ReadLine());
        settings.networkRegion = int.Parse(readSettings.ReadLine());

        List<string> questinableData = new List<string>();
        while (!readSettings.EndOfStream)
        {
            questinableData.Add(readSettings.ReadLine());
        }

        readSettings.Close();

        if (questinableData.Count == 0) return;

        bool old_version = false;
        bool tutorialComplete = false;
        bool firstDLC = false;
        bool finalDLC = true;

        Debug.Log("questinableData.Count=" + questinableData.Count);

        // The number of trailing lines picks the variant. 31 sets old_version and leaves finalDLC
        // true, 73 is firstDLC, and any other count above 30 or exactly 10 means the tutorial is
        // complete without final DLC data. Any other count reads as finalDLC. Trace for 31 lines:
        // 1 lightning line, 24 gamepad lines, 1 shadow line, 1 time line and 4 key lines add up to
        // exactly 31.
        if (questinableData.Count == 31)
        {
            old_version = true;
        }

        else if (questinableData.Count == 73)
        {
            firstDLC = true;
            tutorialComplete = true;
            finalDLC = false;
        }

        else if (questinableData.Count > 30 || questinableData.Count == 10)
        {
            tutorialComplete = true;
            finalDLC = false;
        }

        saveIndex = 0;
        if (tutorialComplete) profile.tutorialFinished = true;

        if (finalDLC)
        {
            // Every read here is guarded by the cursor, so a short list simply leaves the
            // remaining fields at their defaults.
            if (saveIndex < questinableData.Count) settings.lightnings = bool.Parse(GetDataFromStringArr(questinableData));

            for (int i = 0; i < 24; i++)
            {
                if (saveIndex < questinableData.Count) settings.gamepadMap[i] = int.Parse(GetDataFromStringArr(questinableData));
            }

            if (saveIndex < questinableData.Count) settings.shadowsOnLand = bool.Parse(GetDataFromStringArr(questinableData));
        }

        // Past the end of the list GetDataFromStringArr returns "", so TryParse fails and the time
        // in game falls back to zero.
        if ((tutorialComplete || old_version) && !TimeSpan.TryParse(GetDataFromStringArr(questinableData), out settings.timeInGame))
        {
            settings.timeInGame = TimeSpan.Zero;
        }

        if (firstDLC)
        {
            int_z zero = 0;

            if (saveIndex < questinableData.Count) profile.purchases.mapsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.shipsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.legendsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.fullVersionPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.purchases.noAdsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            // True only when the stored value equals 1.
            if (saveIndex < questinableData.Count) profile.purchases.wasGoldPurchased = (int_z)1 == zero.LoadOldSave(questinableData, ref saveIndex);
            if (saveIndex < questinableData.Count) profile.analitics.battlesLost = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.battlesStarted = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.artefactsCount = int.Parse(GetDataFromStringArr(questinableData));
            // Two floats are read only to move the cursor past them.
            if (saveIndex < questinableData.Count) CommonUtils.ParseFloat(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) CommonUtils.ParseFloat(GetDataFromStringArr(questinableData));
            float temp_float_value;
            // This read has no cursor guard, but "" fails TryParse, so purchaseSum keeps its value
            // when the list is exhausted.
            if (float.TryParse(GetDataFromStringArr(questinableData), out temp_float_value))
                profile.analitics.purchaseSum = temp_float_value;
            if (saveIndex < questinableData.Count) profile.analitics.resetsMade = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.sessionNumber = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.analitics.timesPurchased = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.advertisements.wasInShop = bool.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.advertisements.messagesHealLeft = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.advertisements.messagesPercLeft = int.Parse(GetDataFromStringArr(questinableData));
            if (saveIndex < questinableData.Count) profile.advertisements.messagesSpeedUpLeft = int.Parse(GetDataFromStringArr(questinableData));
        }

        if (finalDLC)
        {
            //key map 40 - 43
            for (int i = 40; i < 44; i++)
            {
                if (saveIndex < questinableData.Count) settings.keys[i] = int.Parse(GetDataFromStringArr(questinableData));
            }
        }
    }

    /// <summary>
    /// Returns the line at saveIndex and advances the cursor. Past the end it returns "" without
    /// advancing. Callers that pass that "" to bool.Parse or int.Parse get an exception, which
    /// LoadOldSaves catches.
    /// </summary>
    private static string GetDataFromStringArr(List<string> stringArr)
    {
        if (saveIndex >= stringArr.Count) return "";

        var result = stringArr[saveIndex];
        saveIndex++;

        return result;
    }

    /// <summary>
    /// Converts the legacy profile. A GOG marker file whose line matches unlocks DLC content. Then
    /// nw_save0.save is read in fixed order: position, skills, trophies, date, money, ship HP,
    /// statistics, achievements, factions, slots and item tables. The trailing lines are classified
    /// by count, the same way as in ConvertOldSettings.
    /// </summary>
    private static void ConvertOldProfile(SaveDataProfile profile)
    {
        string gogPath = GetPersistentFilePath("nw_p1.save");
        if (File.Exists(gogPath))
        {
            using (StreamReader gog = new StreamReader(gogPath))
            {

                while (gog.Peek() != -1)
                {
                    string resString = gog.ReadLine();
                    if (resString != null && resString == "chptd1")
                    {
                        profile.purchases.dlc_unlock = (int_z)1;
                        H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
                        H_Core.CheckQuestsActivation();
                    }
                }
            }

        }

        if (!File.Exists(GetPersistentFilePath("nw_save0.save"))) return;

        StreamReader readSave0 = File.OpenText(GetPersistentFilePath("nw_save0.save"));

        int_z zero = 0;//just const

        // Any profile converted from nw_save0.save is marked as having finished the tutorial.
        profile.tutorialFinished = true;
        profile.respawnPosX = CommonUtils.ParseFloat(readSave0.ReadLine()); //0
        profile.respawnPosY = CommonUtils.ParseFloat(readSave0.ReadLine()); //1
        profile.respawnMap = int.Parse(readSave0.ReadLine()); //2

        profile.skills.repairValue = (int_z)zero.LoadOldSave(readSave0); //3
        profile.skills.repairLimit = (int_z)zero.LoadOldSave(readSave0); //4
        profile.skills.healChance = (int_z)zero.LoadOldSave(readSave0); //5
        profile.skills.healAuto = (int_z)zero.LoadOldSave(readSave0); //6
        profile.skills.shootDistance = (int_z)zero.LoadOldSave(readSave0); //7
        profile.skills.shootPrecision = (int_z)zero.LoadOldSave(readSave0); //8
        profile.skills.artefactEnergy = (int_z)zero.LoadOldSave(readSave0); //9
        profile.skills.artefactPower = (int_z)zero.LoadOldSave(readSave0); //10
        profile.skills.sailsManeurity = (int_z)zero.LoadOldSave(readSave0); //11
        profile.skills.sailsSpeed = (int_z)zero.LoadOldSave(readSave0); //12
        profile.skills.abordageDefence = (int_z)zero.LoadOldSave(readSave0); //13
        profile.skills.abordageDamage = (int_z)zero.LoadOldSave(readSave0); //14

        profile.currentArtefactPower = int.Parse(readSave0.ReadLine()); //15
        profile.lastVisitedTown = readSave0.ReadLine(); //16

        //17 - 26
        for (int n = 0; n < 10; n++)
        {
            profile.trophyCounter[n] = (int_z)zero.LoadOldSave(readSave0);
        }

        //27, 28, 29 YEAR, MOUNTH, DAY
        profile.map.year = (int_z)zero.LoadOldSave(readSave0);
        profile.map.month = (int_z)zero.LoadOldSave(readSave0);
        profile.map.day = (int_z)zero.LoadOldSave(readSave0);

        profile.depositAmount = (int_z)zero.LoadOldSave(readSave0); //30

        profile.map.time = CommonUtils.ParseFloat(readSave0.ReadLine()); //31
        profile.map.currentMapNumber = int.Parse(readSave0.ReadLine()); //32
        zero.LoadOldSave(readSave0);//Piastre - исходя из ступеней кача Ресурса в сейве, мы загружаем Пиастры (они должны по правилам игры быть здесь, но они тут не нужны)
        profile.piastresAmount = (int_z)zero.LoadOldSave(readSave0); //34

        //35 - 54 - ShipCaseHP and ShipSailsHP
        for (int n = 0; n < 10; n++)
        {
            profile.shipCaseHP[n] = (int_z)zero.LoadOldSave(readSave0);
            profile.shipSailsHP[n] = (int_z)zero.LoadOldSave(readSave0);
        }

        //55 - 61   historyOfPlayer
        profile.statistics.HAWK_far_shoot = (int_z)zero.LoadOldSave(readSave0);
        profile.statistics.RAM_hits = (int_z)zero.LoadOldSave(readSave0);
        profile.statistics.SPIDER_knipp_canonb = (int_z)zero.LoadOldSave(readSave0);
        profile.statistics.SNAKE_pois_canonb = (int_z)zero.LoadOldSave(readSave0);
        profile.statistics.distancePassed = (int_z)zero.LoadOldSave(readSave0);
        profile.statistics.questsDone = (int_z)zero.LoadOldSave(readSave0);
        profile.statistics.legendsDone = (int_z)zero.LoadOldSave(readSave0);

        //62 - 74 historyOfPlayer
        profile.statistics.totalGold = (int_z)zero.LoadOldSave(readSave0); //0
        profile.statistics.totalTrade = (int_z)zero.LoadOldSave(readSave0);  //1
        profile.statistics.canonballsShoot = (int_z)zero.LoadOldSave(readSave0);   //2
        profile.statistics.canonballsMiss = (int_z)zero.LoadOldSave(readSave0);   //3
        profile.statistics.kills = (int_z)zero.LoadOldSave(readSave0);//4
        profile.statistics.lose = (int_z)zero.LoadOldSave(readSave0);//5
        profile.statistics.abordagesTotal = (int_z)zero.LoadOldSave(readSave0);//6
        profile.statistics.abordagesFailed = (int_z)zero.LoadOldSave(readSave0);//7
        profile.statistics.timesEscaped = (int_z)zero.LoadOldSave(readSave0); //8
        profile.statistics.towersDestroyed = (int_z)zero.LoadOldSave(readSave0); //9
        profile.statistics.monstersKilled = (int_z)zero.LoadOldSave(readSave0);//10

        //75 - 94 achievements
        for (int n = 0; n < 30; n++)
        {
            profile.achievements.achievementValues[n] = (int_z)zero.LoadOldSave(readSave0);
            // Morale is derived from achievement 28; for example, a stored 30 gives morale 70.
            if (n == 28) profile.morale = 100 - (int)profile.achievements.achievementValues[n];
        }

        //95 - 103 fractionToPlayer  - чувствительность NPC к нашим грехам
        for (int n = 0; n < 9; n++)
        {
            profile.fractions.fractionToPlayer[n] = (int_z)zero.LoadOldSave(readSave0);
        }

        //104 - 599 playerSlots - общий массив слотов, 0 - 63 - весь инвентарь игрока     
        for (int n = 0; n < 64; n++)
        {
            profile.allSlotsEqIndx[n] = (int_z)zero.LoadOldSave(readSave0);
            ConfigPanel.Singleton.AllSlots_New[n].BuyedPerkSlot = true;   //Сначала все слоты в куплено сделаем, а уже потом читать из сохранения, какие из них покупать не нужно
            // Only slots that link a perk to their own index and are not one of the three officer
            // types consume a line. Every other slot stays purchased.
            if (ConfigPanel.Singleton.AllSlots_New[n].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[n].Auto_InedxNumber || ConfigPanel.Singleton.AllSlots_New[n].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[n].Auto_InedxNumber)
            {
                if (ConfigPanel.Singleton.AllSlots_New[n].EquipType != AWE_global.SlotType.Officer_Abordage && ConfigPanel.Singleton.AllSlots_New[n].EquipType != AWE_global.SlotType.Officer_Canon && ConfigPanel.Singleton.AllSlots_New[n].EquipType != AWE_global.SlotType.Officer_Parus)
                {
                    ConfigPanel.Singleton.AllSlots_New[n].BuyedPerkSlot = bool.Parse(readSave0.ReadLine());
                }
            }
        }

        //600 - 1799     общий массив с количествами обычных товаров
        for (int n = 0; n < 1200; n++)
        {
            // The three item arrays are read interleaved, one line each per item, for 1200 items.
            profile.itemCount[n] = (int_z)zero.LoadOldSave(readSave0);
            profile.itemProduct[n] = (int_z)zero.LoadOldSave(readSave0);
            profile.itemWhere[n] = (int_z)zero.LoadOldSave(readSave0);
        }

        //0 - 320 PropetiesForSave---------------------------------------
        List<string> questinableData = new List<string>(321);
        while (!readSave0.EndOfStream)
        {
            questinableData.Add(readSave0.ReadLine());
        }

        readSave0.Close();

        if (questinableData.Count == 0) return;

        bool swim_command = false;
        bool firstDLC = false;
        bool finalDLC = true;

        // A count of 321 lines, or any count below 10 other than 3, keeps finalDLC. 3 lines means
        // firstDLC, and any other count of 10 or more sets swim_command.
        if (questinableData.Count == 321)
        {
            finalDLC = true;
        }

        else if (questinableData.Count == 3)
        {
            firstDLC = true;
            finalDLC = false;
        }

        else if (questinableData.Count >= 10)
        {
            swim_command = true;
            finalDLC = false;
        }

        saveIndex = 0;

        if (saveIndex < questinableData.Count) profile.teamPay = int.Parse(GetDataFromStringArr(questinableData));
        if (swim_command || firstDLC)
        {
            if (saveIndex < questinableData.Count) profile.analitics.mainGameplayTime = CommonUtils.ParseFloat(GetDataFromStringArr(questinableData));

            // When the PlayerPrefs key exists, its value is read and discarded and the key is
            // deleted; in that branch no line is consumed. Otherwise one line is consumed and
            // discarded.
            if (PlayerPrefs.HasKey("RateMeDialog.TimeToShow"))
            {
                PlayerPrefs.GetFloat("RateMeDialog.TimeToShow", 1800f);
                PlayerPrefs.DeleteKey("RateMeDialog.TimeToShow");
            }

            else
            {
                if (saveIndex < questinableData.Count) CommonUtils.ParseFloat(GetDataFromStringArr(questinableData));
            }
        }

        if (finalDLC)
        {
            for (int n = 0; n < 20; n++)
            {
                if (saveIndex < questinableData.Count) profile.totemBuffs[n] = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            }

            if (saveIndex < questinableData.Count) profile.shipCaseHP[10] = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            // A case HP of 0 for ship 10 is replaced with 10000.
            if ((int)profile.shipCaseHP[10] == 0)
                profile.shipCaseHP[10] = 10000;

            // Ships 11 to 19 store their case and sail HP interleaved, one line each.
            for (int n = 11; n < 20; n++)
            {
                if (saveIndex < questinableData.Count) profile.shipCaseHP[n] = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                if (saveIndex < questinableData.Count) profile.shipSailsHP[n] = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
            }
        }
    }

    /// <summary>
    /// Counts a legend as done when it is disabled and its EXE has reached the last script command.
    /// Example: with SCR.Count 5, EXE 4 and ENABLE 0, the legend is counted. The counter is zeroed
    /// first so a recount does not add on top of the old total, and the profile is marked as fixed
    /// so OnAfterLoad skips this afterwards.
    /// </summary>
    private static void RecountAllCompletedLegends()
    {
        SavesManager.Statictics.legendsDone = 0;
        foreach (var quest in Events.Singletone.NewEventsList)
        {
            if (quest.IS_LEGEND && quest.EXE.Get() >= quest.SCR.Count - 1 && (int)quest.ENABLE == 0)
            {
                ++SavesManager.Statictics.legendsDone;
            }
        }

        SavesManager.Profile.isLegendsFixed = true;
    }

    public static void PROCREATE_FILES(bool ResetSaves = false)
    {
    }
}
