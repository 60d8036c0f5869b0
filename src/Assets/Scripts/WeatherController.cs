/*
 * Runs the scene's day–night cycle and weather, and also hosts the in-game cheat handlers.
 * SetWeather reads the profile hour on each call. When an hour passes it also rolls rain, wind,
 * high water, fog and weapon modifiers. It then eases those into the light, fog, skybox, stars,
 * sun or moon sprites and ocean colour, saving the final colours in the Was_* statics. LateUpdate
 * keeps the main light positioned around the camera and adds the lightning flicker on top of those
 * saved colours. Most state is static, and the static methods reach scene objects through
 * Singleton, so Awake must run before any of them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using URand = UnityEngine.Random;

public class WeatherController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; SetLightPos, SetLightPosMoon and SetWeather dereference it, so they must
    /// not run before this component has woken.
    /// </summary>
    public static WeatherController Singleton;

    /// <summary>
    /// Makes the missing-camera error log once per stretch without a camera; LateUpdate sets it
    /// back to true as soon as a camera exists again.
    /// </summary>
    bool toLogCameraIsNull = true;

    [Header("Основное освещение")]
    public Light mainLight;

    [Header("Настройки для Skybox")]
    public Transform skyBoxTransform;
    [SerializeField]
    Material[] SkyBoxMaterialTextures;

    [SerializeField]
    Renderer skyBoxRenderer;

    Material currentSkyBoxMaterial;

    /// <summary>
    /// Singleton is assigned first because SetLightPos, called at the end, reads
    /// Singleton.mainLight.
    /// </summary>
    void Awake()
    {
        Singleton = this;

        // The stars renderer gets its own copy of the material, so SetWeather's per-call tint
        // changes do not touch the shared asset.
        starsRenderer.material = Instantiate(starsMaterial);
        starsRenderer.enabled = true;

        // Initial rain rolls against 80 and wind against 60, as percentages. The disable flag is
        // checked afterwards so it always wins.
        RAIN = GetWeatherByDay(RainInitChance);

        WIND = GetWeatherByDay(WindInitChance);

        if (isDisabledRainAndWind)
        {
            RAIN = WIND = false;
        }

        SetSkyBox(0);
        skyBoxRenderer.enabled = true;

        transform.position = Vector3.zero;

        // At this point LightPos is still zero, so the shadow test inside SetLightPos yields no
        // shadows for this first placement.
        SetLightPos(0.7f, 0.25f);
    }

    void Start()
    {
        // Captures the ocean's base colour, which SetWeather blends toward white at night. It has
        // to be read before SetWeather first writes surfaceColor.
        originalOceanColor = Ocean.Singleton.surfaceColor;
    }

    /// <summary>
    /// Weapon modifiers, rewritten on every hour pass in SetWeather: precision starts at 1 and fire
    /// time at 6, and wind or rain change them.
    /// </summary>
    public static float WEA_PrecissinOffset = 1f;
    public static float WEA_FireTime = 6f;

    /// <summary>
    /// Index into SkyBoxMaterialTextures that SetWeather cross-fades toward. CurrentSkyBox starts
    /// at -1, so the first SetWeather calls run a switch even when the target is 0.
    /// </summary>
    public static int TargetSkyBox = 0;
    static int CurrentSkyBox = -1;
    static float SwitchSkyProc = 0f;

    /// <summary>
    /// Colours SetWeather last applied; LateUpdate adds the lightning flash on top of them and
    /// restores them when the flash ends.
    /// </summary>
    static Color Was_LightGamma;
    static Color Was_FogGamma;
    static Color Was_ShadowsGamma;
    /// <summary>
    /// Remaining flash time in seconds. FlashMicroTimer is the time until the next flicker step,
    /// and FlashColorAddon is the colour added during the current step.
    /// </summary>
    static float Flashlight = 0f;
    static float FlashMicroTimer = 0f;
    static float FlashFadingAndRandomizing = 0f;
    static Color FlashColorAddon;
    static Vector3 LightPos;
    static float Light_RotZ = 0.5f;
    static float Light_RotX = 0.05f;
    static Transform Camerapos;

    [Header("Звёзды на небесах")]
    public Transform starsTransform;

    [SerializeField]
    private Material starsMaterial;

    [SerializeField]
    private Renderer starsRenderer;

    public static float wasStarsAlpha = -0.1f;

    [Header("Дымка, Солнце, Луна, Полумесяц")]
    [SerializeField]
    private SpriteRenderer Haze;

    [SerializeField]
    private SpriteRenderer Sun;

    [SerializeField]
    private SpriteRenderer Moon;

    [SerializeField]
    private SpriteRenderer MoonHalf;

    [Header("Цвета солнца, дымки, тумана, теней")]
    [SerializeField]
    private Color[] HoursColor_Light;

    [SerializeField]
    private Color[] HoursColor_HAZE;

    [SerializeField]
    private Color[] HoursColor_Fog;

    [SerializeField]
    private Color[] HoursColor_Shadow;

    /// <summary>
    /// Places the sun light from two angles. The direction is (-sin Z·cos X, sin X, cos Z·cos X),
    /// scaled by 70 and lifted by 10. For example, Z = 0 and X = 0 give LightPos (0, 10, 70), and
    /// the light is rotated to look back along -LightPos toward the origin.
    /// </summary>
    public static void SetLightPos(float rotZ_PI, float rotX_PI)
    {
        Light_RotZ = rotZ_PI;
        // Hands the Z angle to BokehDirt as negated degrees.
        BokehDirt.Light_RotZ_For_Bokeh = -Light_RotZ * Mathf.Rad2Deg;

        Light_RotX = rotX_PI;
        float rotRad = Mathf.Cos(rotX_PI);

        // The shadow decision reads LightPos before it is reassigned below, so it reflects the
        // previous call's height. Soft shadows need y·0.15 − 0.5 > 0.005, that is, y above about
        // 3.37.
        float _lp = LightPos.y * 0.15f - 0.5f;
        _lp = Mathf.Clamp01(_lp);
        Singleton.mainLight.shadows = _lp > 0.005f ? LightShadows.Soft : LightShadows.None;

        LightPos = new Vector3(-Mathf.Sin(rotZ_PI) * rotRad, Mathf.Sin(rotX_PI), Mathf.Cos(rotZ_PI) * rotRad) * 70f;
        LightPos.y += 10f;

        Singleton.mainLight.transform.rotation = Quaternion.LookRotation(-LightPos);
    }

    /// <summary>
    /// Moon variant of SetLightPos. Here x and y come from the X angle multiplied by 5 and by 15, y
    /// is damped to a fifth, and there is no cos X factor, so the vector is not of unit length
    /// before the ×70 scale.
    /// </summary>
    public static void SetLightPosMoon(float rotZ_PI, float rotX_PI)
    {
        Light_RotZ = rotZ_PI;
        BokehDirt.Light_RotZ_For_Bokeh = -Light_RotZ * Mathf.Rad2Deg;

        Light_RotX = rotX_PI;

        float _lp = LightPos.y * 0.15f - 0.5f;
        _lp = Mathf.Clamp01(_lp);
        Singleton.mainLight.shadows = _lp > 0.005f ? LightShadows.Soft : LightShadows.None;

        LightPos = new Vector3(-Mathf.Sin(rotX_PI * 5f), Mathf.Sin(rotX_PI * 15f) * 0.2f, Mathf.Cos(rotZ_PI)) * 70f;
        LightPos.y += 10f;

        Singleton.mainLight.transform.rotation = Quaternion.LookRotation(-LightPos);
    }

    /// <summary>
    /// Starts a lightning flash lasting PowerMin..PowerMax seconds, but only when the lightnings
    /// setting is on. Setting FlashMicroTimer to 0 makes the next LateUpdate pick a flicker colour
    /// at once.
    /// </summary>
    public static void FlashLight(float PowerMin, float PowerMax)
    {
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lightnings)
        {
            Flashlight = URand.Range(PowerMin, PowerMax);
            FlashMicroTimer = 0f;
        }
    }

    /// <summary>
    /// Keeps the directional light at the camera's ground position (y forced to 0) plus LightPos,
    /// so the light keeps the same offset wherever the camera moves.
    /// </summary>
    void LateUpdate()
    {
        if (H_camera.CurCamera == null)
        {
            if (toLogCameraIsNull)
            {
                Log.OutError($"{nameof(WeatherController)}.{nameof(LateUpdate)}() {nameof(H_camera)}.CurCamera is null");
                toLogCameraIsNull = false;
            }
            return;
        }

        toLogCameraIsNull = true;

        Vector3 CAM_POS = H_camera.CurCamera.transform.position;
        CAM_POS.y = 0f;

        if (mainLight == null)
        {
            Log.OutError($"{nameof(WeatherController)}.{nameof(LateUpdate)}() {nameof(mainLight)} is null");
            return;
        }

        mainLight.transform.position = CAM_POS + LightPos;

        if (Flashlight > 0f)
        {
            Flashlight -= Time.deltaTime;

            // When the flash runs out, the light, fog, skybox tint and ambient colours go back to
            // the values SetWeather saved.
            if (Flashlight <= 0f)
            {
                mainLight.color = Was_LightGamma;
                RenderSettings.fogColor = Was_FogGamma;

                if (currentSkyBoxMaterial != null)
                    currentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma);

                RenderSettings.ambientLight = Was_ShadowsGamma;
            }
            else
            {
                FlashMicroTimer -= Time.deltaTime;

                if (FlashMicroTimer < 0f)
                {
                    // Every 0.02–0.07 s a new intensity is drawn between 0.2 and 2.5 times the
                    // remaining flash time. For example, with 1 s left the range is 0.2–2.5, and
                    // any draw above 2 is replaced by a value in 1.7–2. The addon is slightly
                    // bluish, with red at 0.9 and green at 0.95 of blue.
                    FlashMicroTimer = URand.Range(0.02f, 0.07f);
                    FlashFadingAndRandomizing = URand.Range(Flashlight * 0.2f, Flashlight * 2.5f);
                    if (FlashFadingAndRandomizing > 2f)
                        FlashFadingAndRandomizing = URand.Range(1.7f, 2f);

                    FlashColorAddon = new Color(FlashFadingAndRandomizing * 0.9f, FlashFadingAndRandomizing * 0.95f, FlashFadingAndRandomizing, 1f);
                }

                // The full addon goes to the light, a fifth of it to the fog and skybox, and 0.4
                // of it to ambient.
                mainLight.color = Was_LightGamma + FlashColorAddon;
                RenderSettings.fogColor = Was_FogGamma + FlashColorAddon * 0.2f;

                if (currentSkyBoxMaterial != null)
                    currentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma + FlashColorAddon * 0.2f);

                RenderSettings.ambientLight = Was_ShadowsGamma + FlashColorAddon * 0.4f;
            }
        }
    }

    /// <summary>
    /// Destroys the previous instanced material before copying the new one, so repeated switches do
    /// not pile up material copies. targetSkyBox must be a valid index into SkyBoxMaterialTextures.
    /// </summary>
    public void SetSkyBox(int targetSkyBox)
    {
        if (currentSkyBoxMaterial != null)
        {
            Destroy(currentSkyBoxMaterial);
        }

        currentSkyBoxMaterial = Instantiate(SkyBoxMaterialTextures[targetSkyBox]);

        skyBoxRenderer.material = currentSkyBoxMaterial;
    }

    /// <summary>
    /// HighWATER is the active high-water state and TargHightWATER the one rolled for the current
    /// map cell. WaterChanger is eased toward a per-situation level in SetWeather.
    /// </summary>
    public static bool HighWATER = false;
    public static float WaterChanger = 1f;
    public static bool TargHightWATER = false;

    /// <summary>
    /// Countdown between lightning flashes while it rains, decremented by Time.deltaTime on each
    /// SetWeather call.
    /// </summary>
    static float Flash = 4f;
    public static bool RAIN = false;
    public static bool WIND = false;
    /// <summary>
    /// Percent chances used by GetWeatherByDay: 80 for the first rain roll in Awake, 50 for the
    /// hour-pass roll while the global map is shown, and 60 for the hour-pass roll while it is not.
    /// </summary>
    static readonly float RainInitChance = 80f;
    static readonly float RainHourPassChance = 50f;
    static readonly float RainHourPassNetChance = 60f;

    static readonly float WindInitChance = 60f;
    static readonly float WindHourPassChance = 60f;

    public static bool isDisabledRainAndWind = false;
    const float WeatherChancesDayCoef = 1f;

    public static float RainPower = 0f;
    public static float WindPower = 0f;

    public static float FogPower = 0.04f;
    public static float FogPowerTarg = 0.04f;

    /// <summary>
    /// Called with hourpass true to reroll weather, and otherwise only eases the current state.
    /// Every call pushes fog density, light direction, colours, skybox fade and ocean colour into
    /// the scene.
    /// </summary>
    public static void SetWeather(bool hourpass = false)
    {
        // Branch priority: a pending high-water change eases WaterChanger to 0.05 and switches
        // HighWATER only once the value equals exactly 0.05. Otherwise boarding uses 0.5, town or
        // map 3 uses 0.33, and open sea uses 1.
        if (HighWATER != TargHightWATER)
        {
            H_math.Fade(ref WaterChanger, 0.05f, 0.05f, false);

            if (WaterChanger == 0.05f)
                HighWATER = TargHightWATER;
        }
        else
        if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
        {
            H_math.Fade(ref WaterChanger, 0.5f, 0.2f, false);
        }
        else
        if (Events.InTown || (SavesManager.Profile.map.currentMapNumber == 3))
        {
            H_math.Fade(ref WaterChanger, 0.33f, 0.25f, false);
        }
        else
        {
            H_math.Fade(ref WaterChanger, 1f, 0.05f, false);
        }

        float Hour = SavesManager.Profile.map.time;

        if (hourpass)
        {
            // The flag is applied before Was_WIND and Was_RAIN are captured, so a disabled state
            // is not seen as a change when the new rolls are also forced off.
            if (isDisabledRainAndWind)
            {
                RAIN = WIND = false;
            }

            bool Was_WIND = WIND;
            bool Was_RAIN = RAIN;

            //WATER
            TargHightWATER = NewGlobalMap.waterIndex[NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD), NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD)];

            // TargHightWATER is looked up in NewGlobalMap.waterIndex at the grid cell under the
            // player's ship, from its world x and z shifted by OFFSET and divided by SCALE_COORD.
            // Town and map 3 then force it off.
            if (Events.InTown || (SavesManager.Profile.map.currentMapNumber == 3))
            {
                TargHightWATER = false;
            }

            if (!NewGlobalMap.MapShowed)
            {
                // Off the global map the rain roll uses 60 and the result is sent over the
                // network; on the map it uses 50 and nothing is sent.
                RAIN = GetWeatherByDay(RainHourPassNetChance);
                H_Network.SendRain();
            }
            else
            {
                RAIN = GetWeatherByDay(RainHourPassChance);
            }

            // Wind rolls against 60 and is forced on while HighWATER is active; this uses the
            // current state, not the newly rolled target.
            WIND = GetWeatherByDay(WindInitChance) || HighWATER;

            // Either torn window being shown forces both rain and wind. Otherwise, any ship with
            // FracIndex 3 carrying artefact 6 in both of its first two slots forces rain only.
            if (H_Network.singletone.torn1.showed || H_Network.singletone.torn2.showed)
            {
                RAIN = true;
                WIND = true;
            }
            else
            {
                //SEEKING FOR 2 artifacts (Angry Storm)
                for (int i = 0, L = Ship.ShipsArray.Length; i < L; i++)
                {
                    Ship s = Ship.ShipsArray[i];
                    if (s != null && s.FracIndex == 3 && s.ArtefactOnBoard[0] == 6 && s.ArtefactOnBoard[1] == 6)
                    {
                        RAIN = true;
                        break;
                    }
                }
            }

            // Checked again after all the forcing above, so the disable flag overrides tornadoes
            // and artefacts.
            if (isDisabledRainAndWind)
            {
                RAIN = WIND = false;
            }

            SingletonMonoBehaviour<WaterWeatherController>.Instance.SetState(RAIN, WIND);

            if (!Was_RAIN && RAIN)
            {
                // Rain that has just started picks a random skybox from 0–3 (the int Range
                // excludes 4), so SkyBoxMaterialTextures needs at least four entries.
                TargetSkyBox = URand.Range(0, 4);
            }

            if (Was_WIND != WIND || Was_RAIN != RAIN)
            {
                // The camera's first child is treated as the rain particle system and the second
                // as wind. Their emission is switched only when a state actually changed on this
                // pass.
                if (H_camera.CurCamera != null && H_camera.CurCamera.transform.childCount != 0 && H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null)
                {
                    Transform Rain = H_camera.CurCamera.transform.GetChild(0);
                    if (Rain != null)
                    {
                        ParticleSystem _pSys = Rain.GetComponent<ParticleSystem>();
                        if (_pSys != null)
                        {
                            var em = _pSys.emission;
                            em.enabled = RAIN;
                        }
                    }

                    Transform Wind = H_camera.CurCamera.transform.GetChild(1);
                    if (Wind != null)
                    {
                        ParticleSystem _pSys = Wind.GetComponent<ParticleSystem>();
                        if (_pSys != null)
                        {
                            var em = _pSys.emission;
                            em.enabled = WIND;
                        }
                    }
                }
            }

            //FOG POWER
            FogPowerTarg = URand.Range(0.03f, 0.045f);
            // Fog target starts at a random 0.03–0.045, then adds 0.01 for wind and 0.015 for
            // rain. Between hours 5 and 7 it adds 0.05, another 0.05 with 50% chance, and 0.07
            // with 30% chance between 5.5 and 6.5. The largest case is
            // 0.045+0.01+0.015+0.05+0.05+0.07 = 0.24.
            if (WIND == true)
                FogPowerTarg += 0.01f;

            if (RAIN == true)
                FogPowerTarg += 0.015f;

            if (Hour >= 5.0f && Hour <= 7.0f)
            {
                FogPowerTarg += 0.05f;

                if (URand.Range(0, 100) < 50)
                    FogPowerTarg += 0.05f;

                if (Hour >= 5.5f && Hour <= 6.5f && URand.Range(0, 100) < 30)
                    FogPowerTarg += 0.07f;
            }

            //WEAPON
            WEA_FireTime = 6f;
            // Rain and wind together give precision 1 − 0.05 − 0.15 = 0.8 and fire time 3.
            WEA_PrecissinOffset = 1f;

            if (WIND == true)
                WEA_PrecissinOffset -= 0.05f;
            if (RAIN == true)
            {
                WEA_PrecissinOffset -= 0.15f;
                WEA_FireTime = 3f;
            }
        }

        // RainPower and WindPower move toward 1 or 0 by steps of 0.1 per call, so their visual
        // effects phase in rather than switching at once.
        if (RAIN == true)
            H_math.Fade(ref RainPower, 1f, 0.1f, false);
        else
            H_math.Fade(ref RainPower, 0f, 0.1f, false);

        if (WIND == true)
            H_math.Fade(ref WindPower, 1f, 0.1f, false);
        else
            H_math.Fade(ref WindPower, 0f, 0.1f, false);

        if (isDisabledRainAndWind)
        {
            FogPower = FogPowerTarg = 0f;
        }

        // Fog density eases toward its target in steps of 0.007; when disabled, both values were
        // just zeroed, so the fog stays off.
        H_math.Fade(ref FogPower, FogPowerTarg, 7f / 1000f, false);

        RenderSettings.fogDensity = FogPower;

        //SUN + MOON
        float _HourPi = -(Hour - 1.5f) / 12f * H_math.PI;
        // _HourPi is 0 at hour 1.5 and −H_math.PI at 13.5. _AngleDown is the elevation angle
        // handed to SetLightPos, and its negated value also drives the stars' visibility below.
        float _AngleDown = -Mathf.Sin(_HourPi + H_math.PI05) * 0.3f + 0.05f;

        // On the global map the sun is pinned at a fixed angle and raised by an extra 0.1,
        // whatever the hour.
        if (NewGlobalMap.MapShowed)
        {
            _HourPi = -1.375f * H_math.PI;
            _AngleDown = -Mathf.Sin(_HourPi + H_math.PI05) * 0.3f + 0.15f;

            SetLightPos(_HourPi, _AngleDown);
        }
        // The sun shows for hours strictly between 4 and 23; the moon shows otherwise.
        if (Hour > 4 && Hour < 23)
        {
            if (!NewGlobalMap.MapShowed)
                SetLightPos(_HourPi, _AngleDown);

            Singleton.Sun.gameObject.SetActive(true);
            Singleton.MoonHalf.gameObject.SetActive(false);
            Singleton.Moon.gameObject.SetActive(false);
        }
        else
        {
            // At night the angle is shifted by H_math.PI so the moon light follows the opposite
            // side of the cycle.
            _AngleDown = Mathf.Sin(_HourPi + H_math.PI) * 0.3f + 0.05f;

            Singleton.Sun.gameObject.SetActive(false);

            if (NewGlobalMap.MapShowed == false)
                SetLightPosMoon(_HourPi + H_math.PI, _AngleDown);
            // Days 12 to 18 of the profile show the full moon; any other day shows the half moon.
            bool isNaw = (int)SavesManager.Profile.map.day >= 19 || (int)SavesManager.Profile.map.day <= 11;
            if (isNaw == true)
            {
                Singleton.MoonHalf.gameObject.SetActive(true);
                Singleton.Moon.gameObject.SetActive(false);
            }
            else
            {
                Singleton.MoonHalf.gameObject.SetActive(false);
                Singleton.Moon.gameObject.SetActive(true);
            }
        }

        //SKYBOXES
        int indexDo = (int)Hour;
        // Colours blend from table entry hour−1 toward entry hour by the fractional part. For
        // example, hour 6.25 gives 75% of entry 5 plus 25% of entry 6, and hour 0.5 blends from 23
        // toward 0. Each colour table therefore needs 24 entries, and a single subtraction handles
        // hours from 24 up to 48.
        if (indexDo > 23) indexDo -= 24;
        int indexFrom = indexDo - 1;
        if (indexFrom == -1)
            indexFrom = 23;

        float Proc = Mathf.Repeat(Hour, 1f);


        // The global map always shows entry 17 unblended.
        if (NewGlobalMap.MapShowed)
        {
            indexFrom = 17;
            indexDo = 18;
            Proc = 0f;
        }

        Color Targ_Light = Singleton.HoursColor_Light[indexFrom] * (1f - Proc) + Singleton.HoursColor_Light[indexDo] * (Proc);
        Color Targ_HAZE = Singleton.HoursColor_HAZE[indexFrom] * (1f - Proc) + Singleton.HoursColor_HAZE[indexDo] * (Proc);
        Color Targ_Fog = Singleton.HoursColor_Fog[indexFrom] * (1f - Proc) + Singleton.HoursColor_Fog[indexDo] * (Proc);
        Color Targ_Shadow = Singleton.HoursColor_Shadow[indexFrom] * (1f - Proc) + Singleton.HoursColor_Shadow[indexDo] * (Proc);

        // Rain blending also changes alpha, because grey plus black has alpha 2. The haze alpha is
        // saved here and restored after the blend.
        float wasHAZE_a = Targ_HAZE.a;

        //RAIN
        if (RainPower > 0f)
        {
            // At full rain each colour keeps 40% of itself and gains (0.15, 0.15, 0.15) in RGB and
            // 0.6 in alpha.
            Targ_Light = Targ_Light * (1f - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
            Targ_HAZE = Targ_HAZE * (1f - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
            Targ_Fog = Targ_Fog * (1f - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
            Targ_Shadow = Targ_Shadow * (1f - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
        }

        Targ_HAZE.a = wasHAZE_a;

        if (Singleton.starsRenderer != null)
        {
            // Star alpha is −5·_AngleDown minus 0.6·RainPower, so stars appear as the angle falls
            // below zero and rain dims them.
            Singleton.starsRenderer.material.SetColor("_Tint", new Color(0f, 0f, 0f, -_AngleDown * 5f - RainPower * 0.6f));
        }

        if (Singleton.MoonHalf != null)
        {
            // Both moon sprites share one grey colour that takes the haze alpha, so they fade with
            // the hour table.
            Singleton.Moon.color = Singleton.MoonHalf.color = new Color(0.6f, 0.6f, 0.6f, Targ_HAZE.a);
        }

        Singleton.Sun.color = Targ_HAZE;

        // The sun sprite gets the full haze alpha; the haze sprite gets 80% of it.
        Targ_HAZE.a *= 0.8f;

        Singleton.Haze.color = Targ_HAZE;

        if (Singleton.mainLight != null)
            Singleton.mainLight.color = Targ_Light;
        RenderSettings.fogColor = Targ_Fog;

        if (isDisabledRainAndWind)
        {
            TargetSkyBox = 0;
        }
        //SKYBOX

        if (TargetSkyBox != CurrentSkyBox)
        {
            // Skybox switching ramps SwitchSkyProc up by 0.07 per call and swaps the material only
            // once it equals exactly 1. After the swap, target and current match, so it ramps back
            // down. SwitchSkyProc becomes the tint alpha below.
            H_math.Fade(ref SwitchSkyProc, 1f, 7f / 100f, false);

            if (SwitchSkyProc == 1f)
            {
                CurrentSkyBox = TargetSkyBox;
                Singleton.SetSkyBox(TargetSkyBox);
            }
        }
        else
        {
            H_math.Fade(ref SwitchSkyProc, 0f, 7f / 100f, false);
        }

        Targ_Fog.a = SwitchSkyProc;

        if (Singleton.currentSkyBoxMaterial != null)
        {
            Singleton.currentSkyBoxMaterial.SetColor("_Tint", Targ_Fog);
        }


        RenderSettings.ambientLight = Targ_Shadow;

        // These snapshots are what LateUpdate adds lightning to and restores after a flash.
        Was_LightGamma = Targ_Light;
        Was_FogGamma = Targ_Fog;
        Was_ShadowsGamma = Targ_Shadow;

        if (isDisabledRainAndWind)
        {
            RAIN = false;
        }

        if (RAIN == true)
        {
            // URand.Range with int bounds 2 and 5 yields 2, 3 or 4 seconds until the next flash.
            Flash -= Time.deltaTime;
            if (Flash < 0f)
            {
                FlashLight(0.3f, 1.2f);
                Flash = URand.Range(2, 5);
            }
        }

        Was_LightGamma = Targ_Light;
        Was_FogGamma = Targ_Fog;
        Was_ShadowsGamma = Targ_Shadow;

        // Color.Lerp clamps t, so the ocean keeps its original colour from hour 6 to 18. It
        // whitens toward midnight, for example at t = 0.5 at hour 21 and fully white at hour 0.
        Ocean.Singleton.surfaceColor = Color.Lerp(Singleton.originalOceanColor, Color.white, -1f + 2f * Mathf.Abs(Hour - 12f) / 12f);

        // Ambient light is brightened on top of the shadow colour, by 0.2 at noon rising to 0.4 at
        // midnight.
        float minusFog = (Mathf.Abs(Hour - 12f) / 12f + 1f) * 0.2f;
        RenderSettings.ambientLight = new Color(RenderSettings.ambientLight.r + minusFog, RenderSettings.ambientLight.g + minusFog, RenderSettings.ambientLight.b + minusFog, RenderSettings.ambientLight.a);
    }

    /// <summary>
    /// Returns true when RandomExtra's 1–100 roll is at or below the chance. WeatherChancesDayCoef
    /// scales the chance only when the profile reports a time between 9 and 18; without a
    /// SavesManager instance or profile the plain chance is used.
    /// </summary>
    static bool GetWeatherByDay(float weatherNormalChance)
    {
        bool isWeatherChanceFromDayCoef = SingletonMonoBehaviour<SavesManager>.Instance != null && SavesManager.Profile != null && SavesManager.Profile.map.IsTimeInRange(9f, 18f);
        float rainChance = isWeatherChanceFromDayCoef ? weatherNormalChance * WeatherChancesDayCoef : weatherNormalChance;
        return RandomExtra.Range1To100Float() <= rainChance;
    }
    #region Cheats

    [Header("Cheats")]
    [SerializeField]
    List<InputField> unitsPoints;

    [SerializeField]
    List<InputField> unitsWave;

    [SerializeField]
    List<InputField> unitsHP;

    [SerializeField]
    List<InputField> unitsBlock;

    [SerializeField]
    List<InputField> unitsShots;

    [SerializeField]
    GameObject cheatsPanelArena;

    [SerializeField]
    InputField chTovarId;

    [SerializeField]
    InputField chTovarAmount;



    /// <summary>
    /// Reads false when no panel is assigned; setting the value then does nothing.
    /// </summary>
    public bool ShowCheatsArena
    {
        get => cheatsPanelArena && cheatsPanelArena.activeSelf;
        set
        {
            if (cheatsPanelArena)
            {
                cheatsPanelArena.SetActive(value);
            }
        }
    }

    public void RunCheat(int cheatID)
    {
    }

    /// <summary>
    /// Dispatches a debug cheat. Each case acts directly on the game's singletons and save data,
    /// and unlisted values do nothing.
    /// </summary>
    void RunCheat(Cheat cheat)
    {
        switch (cheat)
        {
            // Damages every object tagged "Ship" except the player's, then every non-null
            // exploration unit whose Allay is false, when that list exists.
            case Cheat.DamageEveryone:
                //1 Damage Everyone
                GameObject[] GameObjects = GameObject.FindGameObjectsWithTag("Ship");
                foreach (var o in GameObjects)
                {
                    Ship script = o.GetComponent<Ship>();
                    if (script && !script.is_Me)
                    {
                        script.DamageShip(100, 250, 140, 0, true, true);
                    }
                }

                if (Explore.AllEnemOrAllay is not null)
                {
                    foreach (var item in Explore.AllEnemOrAllay.Where(e => e is not null && !e.Allay))
                    {
                        item.DamageIt(300, false, true, null, true);
                    }
                }
                break;

            // Faction 1 is not in the list; factions 0 and 2–8 each get +200.
            case Cheat.IncreaceFrac:
                //2 Increase Fractions
                SavesManager.Fractions.ChangeFrac2Player(0, 200);
                SavesManager.Fractions.ChangeFrac2Player(2, 200);
                SavesManager.Fractions.ChangeFrac2Player(3, 200);
                SavesManager.Fractions.ChangeFrac2Player(4, 200);
                SavesManager.Fractions.ChangeFrac2Player(5, 200);
                SavesManager.Fractions.ChangeFrac2Player(6, 200);
                SavesManager.Fractions.ChangeFrac2Player(7, 200);
                SavesManager.Fractions.ChangeFrac2Player(8, 200);

                break;

            // Calls HEAL_SHIP four times in a row.
            case Cheat.Repair:
                //3 Repair
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                break;

            // Adds 10000 piastres and reports the same amount to analytics under the "Cheat"
            // source.
            case Cheat.AddMoney:
                //4 Add Money
                SavesManager.Profile.ChangePiastres(10000);
                Analytics.singletone.EventPiastrIn("Cheat", (10000).ToString());
                break;

            case Cheat.DamageSelf:
                //5 Damage Self
                T_Core.MyShip.DamageShip(150, 350, 450, 0, true);
                break;

            case Cheat.HideUI:
                NEW_UI_aditional.ToggleUiDisplay();
                break;

            case Cheat.SlowMo:
                H_Core.ToggleSlowMo();
                break;

            case Cheat.RunTutorial:
                //8 Run Tutorial

                H_Menu.singletone.MM_PlayTutorial();
                Settings_mobile.singletone.Close();
                Settings_mobile.singletone.Close_btn.SetActive(false);
                H_Settings.singletone.CloseSettings();

                break;

            // Only in town: replaces the town sale list with every non-null entry of the loaded
            // goods list.
            case Cheat.ShopAllItems:

                //6 Shop All Items
                if (Events.InTown)
                {
                    var list = new List<Tovar>();
                    for (int i = 0; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
                    {
                        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
                        if (t == null)
                            continue;
                        list.Add(t);
                    }
                    Events.InTown_sale_list = list.ToArray();
                }

                break;

            // Looks up the item whose _ID equals the typed text and adds the parsed amount by its
            // _SysIndex without notification. A missing item or a non-integer amount ends the case
            // silently.
            case Cheat.GetItem:
                //7 Give Item    
                var id = chTovarId.text;
                var tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID.Equals(id));
                if (tovar == null)
                {
                    break;
                }

                int count;
                if (!int.TryParse(chTovarAmount.text, out count))
                    break;

                SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, count, 0, silent: true);

                break;

            // Unlocks one randomly chosen achievement that is still locked; nothing happens if all
            // are unlocked.
            case Cheat.GetAchievement:
                //9 Unlock New Achievement
                var availableAchevements = new List<Achievement>();
                foreach (Achievement achievement in System.Enum.GetValues(typeof(Achievement)))
                {
                    if (!H_Achieves.singletone.IsAchUnlocked(achievement))
                    {
                        availableAchevements.Add(achievement);
                    }
                }

                if (availableAchevements.Count > 0)
                {
                    var index = UnityEngine.Random.Range(0, availableAchevements.Count);
                    H_Achieves.singletone.UnlockAchieve(availableAchevements[index], true);
                }
                break;

            case Cheat.LandTest:
                //10 Run Island Event
                Explore.ExploreSignal = true;
                break;

            case Cheat.PushNotification:
                //11 Send Push Notification
                Debug.Log("AAAAA_Cheat.PushNotification");
                LocalNotification.SendNotification(1, 1000, "Test", "I like turtles", true);
                break;

            // Toggles the counter: at 100 or more it drops to 0, otherwise it is set to the
            // cannonball shot count, which is first raised to at least 1. Reputation is then
            // recalculated.
            case Cheat.TurnOnOffAspid:
                //12 On/Off Achivement for Gran legenda Aspid

                if (SavesManager.Statictics.canonballsShoot < 1)
                    SavesManager.Statictics.canonballsShoot = 1;

                if (SavesManager.Statictics.SNAKE_pois_canonb >= 100)
                    SavesManager.Statictics.SNAKE_pois_canonb = 0;
                else
                    SavesManager.Statictics.SNAKE_pois_canonb = (int)SavesManager.Statictics.canonballsShoot;

                Journal.singletone.Recalc_Reputation();

                break;

            // Same toggle as the previous case, applied to ram hits against the kill count.
            case Cheat.TurnOnOffGoat:
                //13 On/Off Achivement for Gran legenda Goat
                if (SavesManager.Statictics.kills < 1)
                    SavesManager.Statictics.kills = 1;

                if (SavesManager.Statictics.RAM_hits >= 100)
                    SavesManager.Statictics.RAM_hits = 0;
                else
                    SavesManager.Statictics.RAM_hits = (int)SavesManager.Statictics.kills;

                Journal.singletone.Recalc_Reputation();

                break;

            // Flips kills between 101 and 1 across the 100 threshold; reputation is not
            // recalculated here.
            case Cheat.TurnOnOffKills:
                //14 Achivement On/Off kills>
                if (SavesManager.Statictics.kills >= 100)
                {
                    SavesManager.Statictics.kills = 1;
                }
                else
                    SavesManager.Statictics.kills = 101;

                break;

            // If the computed miss statistic is 100 or more, misses drop to 0; otherwise misses
            // are set equal to shots.
            case Cheat.TurnOnOffMiss:
                //15 Achivement On/Off miss
                if (SavesManager.Statictics.CalculateStatMiss() >= 100)
                {
                    SavesManager.Statictics.canonballsMiss = 0;
                }
                else
                    SavesManager.Statictics.canonballsMiss = SavesManager.Statictics.canonballsShoot;
                break;

            case Cheat.DecreaseFrac:
                {
                    SavesManager.Fractions.ChangeFrac2Player(0, -200);
                    SavesManager.Fractions.ChangeFrac2Player(2, -200);
                    SavesManager.Fractions.ChangeFrac2Player(3, -200);
                    SavesManager.Fractions.ChangeFrac2Player(4, -200);
                    SavesManager.Fractions.ChangeFrac2Player(5, -200);
                    SavesManager.Fractions.ChangeFrac2Player(6, -200);
                    SavesManager.Fractions.ChangeFrac2Player(7, -200);
                    SavesManager.Fractions.ChangeFrac2Player(8, -200);
                    break;
                }

            case Cheat.DisableTownUpgradeParams:
                {
                    OurTownScript.Singleton.DisableRequirementsForUpgrade();
                    break;
                }

            case Cheat.EnableEndlessLanding:
                {
                    // Enables every event whose ID is "CheatLandingIsland", not just the first one
                    // found.
                    foreach (var e in Events.Singletone.NewEventsList)
                    {
                        if (e.ID == "CheatLandingIsland")
                        {
                            e.ENABLE = 1;
                        }
                    }

                    break;
                }

            case Cheat.FastShopPayment:
                {
                    PartInShopManager.Singleton.PayOffHours = 5;
                    break;
                }

            case Cheat.UnlockAcademyQuests:
                QWEST_window.cheatUnlockAcademyQuests = true;
                break;

            case Cheat.StarterPackTimer15Min:
                {
                    // Current local time is taken in seconds from DateTime.Now ticks. If the
                    // stored stamp lies more than 300 s ahead of now, it is pulled to 60 s ahead.
                    var timeSpan = System.TimeSpan.FromTicks(System.DateTime.Now.Ticks);
                    double secondsDelta = timeSpan.TotalSeconds;
                    double t = 5 * 60;
                    if (SavesManager.Profile.purchases.starterPackTimeStamp > (secondsDelta + t))
                    {
                        SavesManager.Profile.purchases.starterPackTimeStamp = secondsDelta + 60;
                    }
                    break;
                }

            case Cheat.EnableDisableAltMonetization:
                Log.OutDebug("[RunCheat] Alternative Monetization is not available...");
                break;

            case Cheat.EnableDisableEventMonitor:
                NEW_UI_aditional.singletne.ShowEventsMonitor = !NEW_UI_aditional.singletne.ShowEventsMonitor;
                break;

            case Cheat.ClearRateMe:
            case Cheat.ResetDailyRewards:
            case Cheat.NextDailyRewardIn10Sec:
            default:
                break;
        }
    }

    public void CheatShowFPSValueChanged(bool isOn)
    {
        HandleGenericComponent<FPSDisplay>(isOn);
    }

    public void CheatShowShipCoordsValueChanged(bool isOn)
    {
        HandleGenericComponent<ShipCoordinatesDisplay>(isOn);
    }

    /// <summary>
    /// Turning on creates a GameObject named after T that survives scene loads, unless an instance
    /// already exists. Turning off destroys the whole GameObject of the first instance found.
    /// </summary>
    void HandleGenericComponent<T>(bool isOn)
        where T : MonoBehaviour
    {
        var instance = FindObjectOfType<T>();
        if (isOn && !instance)
        {
            var gameObj = new GameObject(typeof(T).Name);
            gameObj.AddComponent<T>();
            DontDestroyOnLoad(gameObj);
        }
        else if (!isOn && instance)
        {
            Destroy(instance.gameObject);
        }
    }

    Coroutine cheatTimeCoroutine = null;

    /// <summary>
    /// Any earlier pin is stopped first, so entering text that does not parse as a float under the
    /// current culture simply releases the clock.
    /// </summary>
    public void CheatTimeOnEndEdit(string value)
    {
        if (cheatTimeCoroutine != null) {
            StopCoroutine(cheatTimeCoroutine);
        }

        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!! currTime: " + SavesManager.Profile.map.time);
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!! value: " + value);
        if (float.TryParse(value, out float newTime)) {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!! newTime: " + newTime);
            cheatTimeCoroutine = StartCoroutine(CheatTimeCoroutine(newTime));
        }
    }

    /// <summary>
    /// Rewrites the map time every frame until stopped, which holds the hour at the entered value
    /// against whatever else advances it.
    /// </summary>
    IEnumerator CheatTimeCoroutine(float time) {
        while (true) {
            SavesManager.Profile.map.time = time;
            yield return null;
        }
    }

    public void ChangeSettingsUnit()
    {
    }

    public void ShowArenaUnits()
    {
    }


    #endregion

    /// <summary>
    /// Base ocean colour captured in Start, used by SetWeather as the daytime end of its ocean
    /// colour blend.
    /// </summary>
    private Color originalOceanColor;
}
