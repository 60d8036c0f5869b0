using UnityEngine;
using UnityEngine.UI;

public class H_Settings : MonoBehaviour
{
    public static H_Settings singletone;

    public GameObject SettingsWindow;
    public Dropdown WaterQualityDropdown;
    public Slider SoundVolume;
    public Slider MusicVolume;
    public H_camera mainCam;
    public H_camera zoomCam;
    // One object per water quality level (0..3), only the chosen one active.
    public GameObject[] WaterQualityLevels = new GameObject[0];

    private void Awake()
    {
        singletone = this;
    }

    public void OnChangedWaterQuality(int quality)
    {
        quality = Mathf.Clamp(quality, 0, 3);
        SavesManager.Instance.Settings.GraphicsQuality = quality;
        for (int i = 0; i < WaterQualityLevels.Length; i++)
        {
            if (WaterQualityLevels[i] != null)
                WaterQualityLevels[i].SetActive(i == quality);
        }
    }

    // The window opens showing the saved choices, and the gamepad page opened from it each action's key.
    public void OpenSettings()
    {
        SettingsWindow.SetActive(true);
        WaterQualityDropdown.SetValueWithoutNotify(SavesManager.Instance.Settings.GraphicsQuality);
        SoundVolume.SetValueWithoutNotify(GetGlobalVolumeGame());
        MusicVolume.SetValueWithoutNotify(GetGlobalVolumeMusic());
        H_input.singletone.UpdateGamepadTitles(SavesManager.Instance.Settings.gamepadMap);
    }

    // The window's choices are kept with the settings: the water quality as it is chosen, the volumes as they are now.
    public void CloseSettings()
    {
        SettingsWindow.SetActive(false);
        SavesManager.Instance.Settings.soundVolume = GetGlobalVolumeGame();
        SavesManager.Instance.Settings.musicVolume = GetGlobalVolumeMusic();
        SavesManager.Instance.SaveSettings();
    }

    public void SetGlobalVolumeGame(float volume)
    {
        H_Sound_Music.SoundVolume = volume;
    }

    public void SetGlobalVolumeMusic(float volume)
    {
        H_Sound_Music.SetMusicVolume(volume);
    }

    public float GetGlobalVolumeGame()
    {
        return H_Sound_Music.SoundVolume;
    }

    public float GetGlobalVolumeMusic()
    {
        return H_Sound_Music.MusicVolume;
    }
}
