using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// Keeps the player's profile and settings and saves them, with the quests' state, as JSON files
// in the save folder (SaveLoadUtils.GetPersistentFilePath). A missing or broken file gives new data.
public class SavesManager : SingletonMonoBehaviour<SavesManager>
{
    public const string ProfileFileName = "profile.json";
    public const string SettingsFileName = "settings.json";
    public const string EventsFileName = "events.json";

    /// <summary>
    /// Replace makes Json.NET build fresh lists and objects instead of adding to a constructor's,
    /// so defaults are not doubled by the saved entries.
    /// </summary>
    private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
    {
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        Formatting = Formatting.None,
    };

    /// <summary>
    /// Static, so the profile and its listeners outlive this component and are shared by every
    /// scene.
    /// </summary>
    private static SaveDataProfile profile;
    private static readonly List<Action<object>> profileLoadedListeners = new List<Action<object>>();

    private SaveDataSettings settings;

    // Read from the save the first time it is asked for, if nothing set it before.
    public static SaveDataProfile Profile
    {
        get
        {
            // The first read goes through ChangeProfile, so subscribers hear of it too.
            if (profile == null)
                ChangeProfile(ReadProfile());
            return profile;
        }
    }

    public static SaveDataSkills Skills
    {
        get { return Profile.skills; }
    }

    public static SaveDataStatistics Statictics
    {
        get { return Profile.statistics; }
    }

    public static SaveDataFractions Fractions
    {
        get { return Profile.fractions; }
    }

    public SaveDataSettings Settings
    {
        get
        {
            if (settings == null)
                settings = ReadSettings();
            return settings;
        }
    }

    // onProfileLoaded gets the profile each time a profile is loaded or set; at once if there is one already.
    public static void Subscribe(Action<object> onProfileLoaded)
    {
        // The same delegate, by target and method, is added only once.
        if (onProfileLoaded == null || profileLoadedListeners.Contains(onProfileLoaded))
            return;
        profileLoadedListeners.Add(onProfileLoaded);
        if (profile != null)
            onProfileLoaded(profile);
    }

    public static void Unsubscribe(Action<object> onProfileLoaded)
    {
        profileLoadedListeners.Remove(onProfileLoaded);
    }

    public void SaveSettings()
    {
        // Read through Settings, so saving before any load first reads the file or makes new
        // settings.
        WriteFile(SettingsFileName, Settings);
    }

    public void SaveProfile()
    {
        WriteFile(ProfileFileName, Profile);
    }

    public void SaveEvents(SaveDataEvents events)
    {
        WriteFile(EventsFileName, events);
    }

    public void LoadSettings()
    {
        settings = ReadSettings();
    }

    public void LoadProfile()
    {
        ChangeProfile(ReadProfile());
    }

    // Puts the saved state of the quests onto Events.NewEventsList; without a save the quests stay as they are.
    public void LoadEvents()
    {
        SaveDataEvents data = ReadFile<SaveDataEvents>(EventsFileName);
        if (data == null)
            return;
        data.CheckValues();

        Dictionary<string, SaveDataEvent> saved = new Dictionary<string, SaveDataEvent>();
        // Saved quests with the same ID: the last one wins.
        foreach (SaveDataEvent savedEvent in data.events)
            saved[savedEvent.ID] = savedEvent;

        // Quests are matched by ID, not by order; one with no ID or absent from the save keeps its
        // state.
        foreach (NewEvent eve in Events.Singletone.NewEventsList)
        {
            SaveDataEvent savedEvent;
            if (eve.ID == null || !saved.TryGetValue(eve.ID, out savedEvent))
                continue;

            eve.EXE.Set(savedEvent.EXE);
            eve.debug_EXE = savedEvent.EXE;
            eve.ENABLE.Set(savedEvent.enabled ? 1 : 0);
            eve.DaysTo_Block.Set(savedEvent.DaysTo_Block);
            eve.DaysTo_Unblock.Set(savedEvent.DaysTo_Unblock);
            eve.NewQwestInJournal = savedEvent.NewQwestInJournal;
            eve.ShowOnMap = savedEvent.ShowOnMap;

            for (int n = 0; n < eve.SCR.Count; n++)
            {
                CMD cmd = eve.SCR[n];
                // Only commands after the saved EXE are touched, and only hidden: with EXE 2,
                // commands 3 on.
                if (cmd.visualComponent != null && n > savedEvent.EXE)
                    cmd.visualComponent.SetActive(false);
                // A save with fewer commands than the quest has leaves the extra ones as they are.
                if (n >= savedEvent.commands.Length)
                    continue;

                SaveDataCommand savedCommand = savedEvent.commands[n];
                // A param that reads -1 stays -1; only the others take the saved value.
                if (cmd.param_int_save.Get() != -1)
                    cmd.param_int_save.Set(savedCommand.param_int_save);
                if (cmd.param_journ_save.Get() != -1)
                    cmd.param_journ_save.Set(savedCommand.param_journ_save);
                // Only the overlap is copied: 3 bools now and 5 saved restore the first 3.
                for (int i = 0; i < cmd.param_bool.Count && i < savedCommand.param_bool.Count; i++)
                    cmd.param_bool[i] = savedCommand.param_bool[i];
            }
        }
    }

    public SaveDataProfile CreateProfile()
    {
        return NewProfile();
    }

    public SaveDataSettings CreateSettings()
    {
        return NewSettings();
    }

    public void SetProfile(SaveDataProfile newProfile)
    {
        ChangeProfile(newProfile);
    }

    public void SetSettings(SaveDataSettings newSettings)
    {
        settings = newSettings;
    }

    // The quests as at the start of a new game.
    public void ResetEvents()
    {
        Events.Singletone.ResetEvents();
    }

    private static void ChangeProfile(SaveDataProfile newProfile)
    {
        profile = newProfile;
        // A copy is walked, so a listener may subscribe or unsubscribe while being called. After
        // SetProfile(null) listeners get null and the next Profile read loads the file again.
        foreach (Action<object> listener in profileLoadedListeners.ToArray())
            listener(profile);
    }

    // A new game starts from the starter save: its gold, ship, equipment and crew.
    private static SaveDataProfile NewProfile()
    {
        TextAsset starter = Resources.Load<TextAsset>("StarterSave/Profile");
        SaveDataProfile result = starter != null ? JsonConvert.DeserializeObject<SaveDataProfile>(starter.text, JsonSettings) : new SaveDataProfile();
        result.CheckValues();
        return result;
    }

    private static SaveDataSettings NewSettings()
    {
        SaveDataSettings result = new SaveDataSettings();
        result.language = SaveDataSettings.SelectLanguage();
        result.CheckValues();
        return result;
    }

    private static SaveDataProfile ReadProfile()
    {
        SaveDataProfile result = ReadFile<SaveDataProfile>(ProfileFileName);
        // A new profile stays in memory only until SaveProfile writes it.
        if (result == null)
            return NewProfile();
        result.CheckValues();
        return result;
    }

    private static SaveDataSettings ReadSettings()
    {
        SaveDataSettings result = ReadFile<SaveDataSettings>(SettingsFileName);
        if (result == null)
            return NewSettings();
        result.CheckValues();
        return result;
    }

    // null when the file is missing or cannot be read; a broken file is kept beside as <name>.broken.
    private static T ReadFile<T>(string fileName) where T : class
    {
        string path = SaveLoadUtils.GetPersistentFilePath(fileName);
        if (!File.Exists(path))
            return null;
        try
        {
            // Json.NET gives null for empty text or a bare null.
            T data = JsonConvert.DeserializeObject<T>(File.ReadAllText(path), JsonSettings);
            if (data == null)
                Debug.LogWarning("SavesManager: " + fileName + " is empty, new data is used");
            return data;
        }
        catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
        {
            Debug.LogWarning("SavesManager: " + fileName + " is broken, new data is used: " + ex.Message);
            // Overwrites, so only the last broken copy is kept.
            File.Copy(path, path + ".broken", true);
            return null;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            Debug.LogError("SavesManager: cannot read " + fileName + ": " + ex.Message);
            return null;
        }
    }

    // Written whole to a temporary file first, so a failed write leaves the old save.
    private static void WriteFile(string fileName, object data)
    {
        string path = SaveLoadUtils.GetPersistentFilePath(fileName);
        // Beside the save, on the same volume as File.Replace needs; the old save is not backed
        // up.
        string temp = path + ".tmp";
        try
        {
            File.WriteAllText(temp, JsonConvert.SerializeObject(data, JsonSettings));
            if (File.Exists(path))
                File.Replace(temp, path, null);
            else
                File.Move(temp, path);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            Debug.LogError("SavesManager: cannot write " + fileName + ": " + ex.Message);
        }
    }
}
