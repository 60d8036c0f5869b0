/*
 * Holds the player's options: language, volumes, camera and control flags, keyboard keys and the
 * gamepad mapping. Gamepad presets replace the whole mapping with a copy and update the titles
 * shown on the gamepad page. CheckValues repairs a loaded object by fixing the language, fitting
 * the keys and mapping to their default lengths, replacing out-of-range gamepad entries, and
 * clamping volumes, quality and play time.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveDataSettings
{
    public const int KeysCount = 44;

    // Gamepad actions (gamepadMap index) -> H_input.Gamepad_Down index (0-19 buttons, 20+j axis j+1 positive, 34+j negative):
    // 0 back, 1 menu, 2 map, 3 submit, 4 map click, 5 slider step, 6-9 list up/down/left/right,
    // 10 fire left, 11 fire right, 12-15 other buttons, 16-19 map move up/down/left/right, 20-23 other buttons.
    private static readonly int[] XboxPreset = { 1, 7, 6, 0, 0, 2, 26, 40, 39, 25, 4, 5, 3, 8, 9, 2, 35, 21, 34, 20, 22, 36, 8, 9 };
    /// <summary>
    /// Uses the same action order and index layout as XboxPreset.
    /// </summary>
    private static readonly int[] PSPreset = { 13, 3, 0, 14, 14, 15, 4, 6, 7, 5, 10, 11, 12, 1, 2, 15, 35, 21, 34, 20, 8, 9, 1, 2 };
    private static readonly int[] PS4Preset = { 2, 9, 8, 1, 1, 0, 27, 41, 40, 26, 4, 5, 3, 10, 11, 0, 35, 21, 34, 20, 6, 7, 10, 11 };

    public GameLanguage language = GameLanguage.English;
    public float mainCameraSensitivity = 0.5f;
    public float mapTimeSpeed = 0.5f;
    public float musicVolume = 1f;
    public float soundVolume = 1f;
    // 0.5 easy, 1 normal, 1.4 hard (0 is read as 0.5).
    public float difficulty = 1f;
    public float eyeDistance = 0.06f;
    public float addDepth;
    public int cinematicCameraDuration = 3;
    // 0-3, 3 the best.
    public int GraphicsQuality = 2;
    public int UISize;
    public int antiAliasing;
    public int networkRegion;
    public bool lockCursorInWindow;
    public bool autoshoot = true;
    public bool cameraFollow = true;
    public bool clickToSwim = true;
    public bool invertedX;
    public bool invertedY;
    public bool invertedZoom;
    /// <summary>
    /// Read when the object is built, so a new settings object defaults to touch controls on mobile
    /// platforms.
    /// </summary>
    public bool touchControls = Application.isMobilePlatform;
    public bool wheelEnabled = true;
    public bool TV3DRender;
    public bool networkAutofind = true;
    public bool networkOpenGame = true;
    public bool networkAllAlly;
    public bool lightnings = true;
    public bool shadowsOnLand = true;
    // KeyCode of each keyboard action (2 turn left, 3 turn right, 4 fire left, 5 fire right).
    public int[] keys = DefaultKeys();
    /// <summary>
    /// A copy, so changing the mapping never alters the static preset.
    /// </summary>
    public int[] gamepadMap = (int[])XboxPreset.Clone();
    public TimeSpan timeInGame;

    public static GameLanguage SelectLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
            case SystemLanguage.Belarusian:
                return GameLanguage.Russian;
            default:
                return GameLanguage.English;
        }
    }

    public void SetXboxGamepadPreset()
    {
        SetGamepadMap(XboxPreset);
    }

    public void SetPSGamepadPreset()
    {
        SetGamepadMap(PSPreset);
    }

    public void SetPS4GamepadPreset()
    {
        SetGamepadMap(PS4Preset);
    }

    // A preset chosen on the gamepad page: its keys are shown there.
    private void SetGamepadMap(int[] preset)
    {
        gamepadMap = (int[])preset.Clone();
        // H_input.singletone is used without a null check, so it must exist when a preset is
        // chosen.
        H_input.singletone.UpdateGamepadTitles(gamepadMap);
    }

    public void CheckValues()
    {
        // A saved value outside GameLanguage is replaced by the choice based on the system
        // language.
        if (!Enum.IsDefined(typeof(GameLanguage), language))
            language = SelectLanguage();
        keys = Fit(keys, DefaultKeys());
        gamepadMap = Fit(gamepadMap, (int[])XboxPreset.Clone());
        // After Fit the mapping has the Xbox preset's length, so each entry that is not a valid
        // Gamepad_Down index falls back to the Xbox value at the same position.
        for (int i = 0; i < gamepadMap.Length; i++)
        {
            if (gamepadMap[i] < 0 || gamepadMap[i] >= H_input.Gamepad_Down.Length)
                gamepadMap[i] = XboxPreset[i];
        }
        // Volumes are limited to 0..1 and GraphicsQuality to 0..3.
        musicVolume = Mathf.Clamp01(musicVolume);
        soundVolume = Mathf.Clamp01(soundVolume);
        GraphicsQuality = Mathf.Clamp(GraphicsQuality, 0, 3);
        if (timeInGame < TimeSpan.Zero)
            timeInGame = TimeSpan.Zero;
    }

    // The saved values over the defaults, at the defaults' length.
    private static int[] Fit(int[] saved, int[] defaults)
    {
        // A null array gives the defaults, and an array of the right length is returned itself.
        // Otherwise the saved values overwrite the start of the defaults: 40 saved keys fitted to
        // 44 keep those 40 and leave the last 4 at 0, and a longer array is cut.
        if (saved == null || saved.Length == defaults.Length)
            return saved ?? defaults;
        Array.Copy(saved, defaults, Math.Min(saved.Length, defaults.Length));
        return defaults;
    }

    private static int[] DefaultKeys()
    {
        // Only the first six actions get default keys; the rest stay 0.
        int[] result = new int[KeysCount];
        result[0] = (int)KeyCode.A;
        result[1] = (int)KeyCode.D;
        result[2] = (int)KeyCode.W;
        result[3] = (int)KeyCode.S;
        result[4] = (int)KeyCode.Q;
        result[5] = (int)KeyCode.E;
        return result;
    }
}
