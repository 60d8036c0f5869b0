/*
 * Each frame, while the own ship exists, is not defeated, the game is not paused and the global
 * map is hidden, Update refreshes the reload display and the loot flag. It then reads rebindable
 * keys from Settings.keys and gamepad actions from Settings.gamepadMap and writes the results onto
 * the ship: fire requests, a ramped turn value and the target speed. On-screen buttons reach the
 * same paths by setting Pressed_Left or Pressed_Right or by calling the public methods, so touch
 * and keyboard input are combined. Many of the statics are read and written by other classes;
 * ResetTimers clears the turn and aim state. Morale itself lives in the save profile and is
 * accessed through CurrentMorale.
 */
using UnityEngine;
using UnityEngine.UI;

// Player's ship controls (turn, sails, spyglass) and the battle HUD.
public class NewControlling : MonoBehaviour
{
    public static NewControlling singletone;

    public static Ship EnemyInAGR;
    public static Ship EnemyInVISION;
    public static bool zoom;
    public static bool AnyLootAround;
    public static bool PointTarget;
    public static bool AllowPlayViolin;
    public static bool Pressed_Left;
    public static bool Pressed_Right;
    public static bool isDisabledShipRotation;
    public static bool isDisabledSpyGlass;
    public static bool isIgnoreDisableSpeedUpInRoom;
    public static float ShootRotationL;
    public static float ShootRotationR;
    public static float Player_Wind_Affect_keeper;
    public static float WIDE;
    /// <summary>
    /// -1 means no locked target; LinkToIt sets the ship's lockOnTarget only for an index of 0 or
    /// more.
    /// </summary>
    public static int LinkIt = -1;

    // Seconds the turn has been held: the turn speeds up over TurnRampTime.
    private static float turnHeldTime;
    private const float TurnRampTime = 0.5f;
    // Settings.keys: 0 sails up, 1 sails down, 2 turn left, 3 turn right, 4 fire left, 5 fire right.
    private const int KeySailsUp = 0, KeySailsDown = 1, KeyLeft = 2, KeyRight = 3, KeyFireLeft = 4, KeyFireRight = 5;
    // Settings.gamepadMap actions of the broadsides: 10 fire left, 11 fire right (the shoulder buttons of the presets).
    private const int PadFireLeft = 10, PadFireRight = 11;

    public GameObject BoardingResult;
    public GameObject MoraleViolin;
    public GameObject MoraleDrink;
    public GameObject Arrow1_area;
    public GameObject Arrow2_area;
    public GameObject BTTN_ZOOM;
    public GameObject SpeedPanel;
    public Image ICON_ZOOM;
    public Image SpeedIcon;
    public Sprite[] SpeedIcons = new Sprite[0];
    public Text TeamPayment;
    public Text MoraleText;
    public Slider MoraleBar;
    public Slider ViolinFiller;
    public int ViolinHoursToFill = 24;
    public ParticleSystem TrackHlight;
    public Slider ArtefactPower;
    public Image[] Artefact_ICON = new Image[0];
    public Image[] Atefact_BG = new Image[0];
    public Text[] Artefact_txt_power = new Text[0];
    public Text[] Artefact_txt_energycost = new Text[0];
    public GameObject[] AmunitionSelection = new GameObject[0];
    public AudioClip AmunitionSound;

    /// <summary>
    /// Counted up by UpdateViolinUseFiller and capped at ViolinHoursToFill.
    /// </summary>
    private int violinHours;

    public int CurrentMorale
    {
        // With no loaded profile, morale reads as 100 and writes are dropped.
        get { return SavesManager.Profile != null ? SavesManager.Profile.morale : 100; }
        set
        {
            if (SavesManager.Profile != null)
                SavesManager.Profile.morale = value;
        }
    }

    private void Awake()
    {
        singletone = this;
    }

    private void Update()
    {
        Ship ship = T_Core.MyShip;
        // Returning early leaves the ship's last Ship_RotationChange and turnHeldTime as they
        // were.
        if (ship == null || ship.DEFEATED || H_Core.Pause || NewGlobalMap.MapShowed)
            return;

        ShowReload(ship);
        AnyLootAround = LootAround(ship).Count > 0;

        // Without settings, both arrays are null and every key and pad check below returns false,
        // so only the touch buttons can turn the ship.
        int[] keys = SavesManager.Instance != null && SavesManager.Instance.Settings != null ? SavesManager.Instance.Settings.keys : null;
        int[] pad = SavesManager.Instance != null && SavesManager.Instance.Settings != null ? SavesManager.Instance.Settings.gamepadMap : null;
        if (KeyDown(keys, KeyFireLeft) || PadDown(pad, PadFireLeft))
            ShootLeft();
        if (KeyDown(keys, KeyFireRight) || PadDown(pad, PadFireRight))
            ShootRight();
        float turn = 0f;
        if (!isDisabledShipRotation)
        {
            bool left = Pressed_Left || KeyHeld(keys, KeyLeft);
            bool right = Pressed_Right || KeyHeld(keys, KeyRight);
            // Holding both directions, or neither, means no turn and restarts the ramp.
            if (left != right)
            {
                turnHeldTime += Time.deltaTime;
                // The magnitude grows with hold time on scaled time: after 0.25 s of the 0.5 s
                // ramp it is 0.5, and from 0.5 s on it is the full ±1 (right positive, left
                // negative).
                turn = (right ? 1f : -1f) * Mathf.Clamp01(turnHeldTime / TurnRampTime);
            }
            else
            {
                turnHeldTime = 0f;
            }
        }
        ship.Ship_RotationChange = turn;

        if (!AbstractQuest.isDisabledShipSails)
        {
            // Each press moves the target speed by 0.5 within 0..1, so from 0 the steps are 0,
            // 0.5, 1; from 0.3 they would be 0.8 and then 1.
            if (KeyDown(keys, KeySailsUp))
                SetParusSpeed(Mathf.Min(1f, ship.Ship_TargetSpeed + 0.5f));
            else if (KeyDown(keys, KeySailsDown))
                SetParusSpeed(Mathf.Max(0f, ship.Ship_TargetSpeed - 0.5f));
        }
    }

    private static bool KeyHeld(int[] keys, int index)
    {
        // The stored int is cast straight to a KeyCode; an index past the end of the array reads
        // as not pressed.
        return keys != null && index < keys.Length && Input.GetKey((KeyCode)keys[index]);
    }

    private static bool KeyDown(int[] keys, int index)
    {
        return keys != null && index < keys.Length && Input.GetKeyDown((KeyCode)keys[index]);
    }

    private static bool PadDown(int[] map, int action)
    {
        return map != null && action < map.Length && H_input.Gamepad_Down[map[action]];
    }

    // The fire buttons: the side fires as soon as it is loaded and has a target (Ship.Broadside).
    public void ShootLeft()
    {
        if (T_Core.MyShip != null)
            T_Core.MyShip.FireRequestLeft = true;
    }

    public void ShootRight()
    {
        if (T_Core.MyShip != null)
            T_Core.MyShip.FireRequestRight = true;
    }

    // The reload of each side on the fight controls: seconds left (none when loaded) and the loaded part.
    private static void ShowReload(Ship ship)
    {
        NEW_UI_aditional ui = NEW_UI_aditional.singletne;
        // A ReloadTime of 0 or less is skipped, which also keeps the fill division below from
        // dividing by zero.
        if (ui == null || ui.ReloadTimeL == null || ship.ReloadTime <= 0f)
            return;
        float left = ship.ReloadLeftSeconds(true), right = ship.ReloadLeftSeconds(false);
        ui.ReloadTimeL.text = left > 0f ? Mathf.CeilToInt(left).ToString() : "";
        ui.ReloadTimeR.text = right > 0f ? Mathf.CeilToInt(right).ToString() : "";
        // The fill shows the loaded part: 2 s left of an 8 s reload gives 1 − 2/8 = 0.75.
        ui.ReloadTimeL_img.fillAmount = 1f - left / ship.ReloadTime;
        ui.ReloadTimeR_img.fillAmount = 1f - right / ship.ReloadTime;
    }

    // Loot chests (PickUp) around the ship: within the search radius of the fight (Ship.searchRadius, a squared distance).
    private static System.Collections.Generic.List<PickUp> LootAround(Ship ship)
    {
        var around = new System.Collections.Generic.List<PickUp>();
        foreach (GameObject go in PickUp.list)
        {
            if (go == null || !go.activeInHierarchy)
                continue;
            Vector3 d = go.transform.position - ship.transform.position;
            // Only x and z are used, so height is ignored, and the squared distance is compared
            // without a square root.
            if (d.x * d.x + d.z * d.z < Ship.searchRadius)
                around.Add(go.GetComponent<PickUp>());
        }
        return around;
    }

    // The pick-up button (UI_fight_pickup): the chests of goods around go to the hold, the chests of coins (Type -1) to the piastres.
    public void PickUpAll()
    {
        Ship ship = T_Core.MyShip;
        if (ship == null)
            return;
        foreach (PickUp chest in LootAround(ship))
        {
            // Chests with a Type below -1 are skipped and left in the world; every other chest is
            // destroyed once it has been credited.
            if (chest.Type == -1)
                SavesManager.Profile.ChangePiastres(chest.Count);
            else if (chest.Type >= 0)
                SavesManager.Profile.AddTovarUNIVERSAL(chest.Type, chest.Count);
            else
                continue;
            Destroy(chest.gameObject);
        }
        // GetTreashure is called even when no chest was in range; AnyLootAround is then recomputed
        // by the next Update.
        T_Core.MySelf.GetTreashure();
        AnyLootAround = false;
    }

    public static void SetZoom(bool value)
    {
        // While the spyglass is disabled, any request becomes false, which also turns off an
        // active zoom; the camera is only switched when the value actually changes.
        if (value && isDisabledSpyGlass)
            value = false;
        if (zoom == value)
            return;
        zoom = value;
        H_Settings settings = H_Settings.singletone;
        if (settings != null && settings.zoomCam != null && settings.mainCam != null)
            H_camera.ChangeCamera(value ? settings.zoomCam.name : settings.mainCam.name);
    }

    public static void ResetTimers()
    {
        turnHeldTime = 0f;
        Pressed_Left = Pressed_Right = false;
        ShootRotationL = ShootRotationR = 0f;
    }

    public void ChangeMorale(int easy = 0, int normal = 0, int hard = 0)
    {
        // Difficulty 0 is treated as 0.5. Below 1 uses easy, above 1 uses hard, exactly 1 uses
        // normal, and missing settings count as 1; for example, difficulty 2 applies the hard
        // delta.
        float difficulty = SavesManager.Instance != null && SavesManager.Instance.Settings != null ? SavesManager.Instance.Settings.difficulty : 1f;
        if (difficulty == 0f)
            difficulty = 0.5f;
        int delta = difficulty < 1f ? easy : (difficulty > 1f ? hard : normal);
        // maximumMorale pins morale at 100 whatever the delta; otherwise the result is clamped to
        // 0..100.
        if (T_Core.MyShip != null && T_Core.MyShip.maximumMorale)
            CurrentMorale = 100;
        else
            CurrentMorale = Mathf.Clamp(CurrentMorale + delta, 0, 100);
        UpdateMoraleUI();
    }

    public void UpdateMoraleUI()
    {
        if (MoraleBar != null)
            MoraleBar.value = CurrentMorale / 100f;
        if (MoraleText != null)
            MoraleText.text = CurrentMorale + "%";
    }

    public void UpdatemainPanel()
    {
        if (SavesManager.Profile == null)
            return;
        SetAmunition(SavesManager.Profile.selectedAmunition_index, false);
        CheckArtefactEnabing();
        UpdateMoraleUI();
        if (TeamPayment != null)
            TeamPayment.text = SavesManager.Profile.teamPay.ToString();
    }

    public void CheckArtefactEnabing()
    {
        if (SavesManager.Profile == null)
            return;
        int power = SavesManager.Profile.currentArtefactPower;
        // The bar is set to power as a fraction of the maximum and is skipped when the maximum is
        // 0.
        if (ArtefactPower != null && ConfigPanel.__ArtefMagicMax > 0)
            ArtefactPower.value = (float)power / ConfigPanel.__ArtefMagicMax;
        for (int i = 0; i < Artefact_ICON.Length && i < ConfigPanel.__ArtefTovarLink.Length; i++)
        {
            Tovar artefact = ConfigPanel.__ArtefTovarLink[i];
            Button button = Artefact_ICON[i].GetComponent<Button>();
            if (button == null)
                continue;
            // Cost = the artefact's base energy cost + the perk cost for the same slot i, so
            // Artef_perk_EnCost must be at least as long as the loop runs. A button is usable only
            // with an artefact in the slot, artefacts not disabled by a quest, and enough power.
            int cost = artefact != null ? artefact._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[i] : 0;
            button.interactable = artefact != null && !AbstractQuest.isDisabledArtefact && power >= cost;
        }
    }

    public void SetAmunition(int index, bool withSound = true)
    {
        if (SavesManager.Profile == null)
            return;
        SavesManager.Profile.selectedAmunition_index = index;
        // Only the entry at index is shown; an index outside the array hides them all.
        for (int i = 0; i < AmunitionSelection.Length; i++)
        {
            if (AmunitionSelection[i] != null)
                AmunitionSelection[i].SetActive(i == index);
        }
        if (withSound)
            H_Sound_Music.PlayClipAt(AmunitionSound, Vector3.zero, 0.7f, 3f, 25f);
    }

    public void SetPrecission()
    {
        Ship ship = T_Core.MyShip;
        if (ship == null)
            return;
        ship.ZalpLeft_Precission = ship.ZalpRight_Precission = ConfigPanel.__ShootZone_Precis;
        ship.PrecissionTime_LEFT = ship.PrecissionTime_RIGHT = ConfigPanel.__ShootZone_PrecisTime;
    }

    public void SetParusSpeed(float speed)
    {
        if (T_Core.MyShip != null)
            T_Core.MyShip.Ship_TargetSpeed = speed;
        Set_spd_Icon(Mathf.RoundToInt(speed * 100f));
    }

    public void Set_spd_Icon(int percent)
    {
        if (SpeedIcon == null || SpeedIcons.Length == 0)
            return;
        // 0% or less picks the first icon, 100% or more the last, anything between the second (or
        // the only one): 50% gives index 1.
        int index = percent <= 0 ? 0 : (percent >= 100 ? SpeedIcons.Length - 1 : Mathf.Min(1, SpeedIcons.Length - 1));
        SpeedIcon.sprite = SpeedIcons[index];
    }

    public void Toggle_Speed()
    {
        if (SpeedPanel != null)
            SpeedPanel.SetActive(!SpeedPanel.activeSelf);
    }

    public void Toggle_Speed_Stop()
    {
        if (SpeedPanel != null)
            SpeedPanel.SetActive(false);
    }

    public void UpdateMyShip()
    {
        Ship ship = T_Core.MyShip;
        if (ship == null)
            return;
        // Clears any turn left from before, then syncs the speed icon and the main panel with the
        // ship's current state.
        ship.Ship_RotationChange = 0f;
        Set_spd_Icon(Mathf.RoundToInt(ship.Ship_TargetSpeed * 100f));
        UpdatemainPanel();
    }

    public void UpdateViolinUseFiller()
    {
        // Each call adds one step, e.g. 12 of 24 fills the bar to 0.5; the violin is allowed only
        // when the bar is full, and immediately when ViolinHoursToFill is 0 or less.
        violinHours = Mathf.Min(violinHours + 1, ViolinHoursToFill);
        if (ViolinFiller != null)
            ViolinFiller.value = ViolinHoursToFill > 0 ? (float)violinHours / ViolinHoursToFill : 1f;
        AllowPlayViolin = violinHours >= ViolinHoursToFill;
    }

    public void LinkToIt(int shipIndex)
    {
        LinkIt = shipIndex;
        if (T_Core.MyShip != null)
            T_Core.MyShip.lockOnTarget = shipIndex >= 0;
    }

    public void ExitMouseLook()
    {
        // Does nothing unless mouse look is on; otherwise it turns off mouse rotation and cursor
        // locking on both cameras and then restores the cursor through H_input.
        if (!H_input.MouseMoveCam_ON)
            return;
        H_input.MouseMoveCam_ON = false;
        H_Settings settings = H_Settings.singletone;
        if (settings != null)
        {
            settings.zoomCam.Rot_By_MouseMove = false;
            settings.zoomCam.Rot_By_MouseMove_lock_cursor = false;
            settings.mainCam.Rot_By_MouseMove = false;
            settings.mainCam.Rot_By_MouseMove_lock_cursor = false;
        }
        H_input.Show_Cursor();
        H_input.SetCursorLockState();
    }

    /// <summary>
    /// Held state of the on-screen turn buttons, read by Update together with the keys.
    /// </summary>
    public void setLeft_touch(bool pressed)
    {
        Pressed_Left = pressed;
    }

    public void setRight_touch(bool pressed)
    {
        Pressed_Right = pressed;
    }
}
