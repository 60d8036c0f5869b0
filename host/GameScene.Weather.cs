// The sea's part of the game scene: the camera rigs, the weather (sky, light, sun and moon, rain and wind), the ocean's weather,
// the compass, the controls' HUD arrays and the gamepad's parts of H_input.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    static partial void WireWeather(GameObject canvas)
    {
        H_camera main = Find<H_camera>();
        main.name = "H_Camera_Main";
        // Each step looks up a scene component with Find and fills its fields with children made
        // by Scenes.Child, or by field name through SceneFile.Set. The objects built here are also
        // looked up later: WireQuestButtons reads the first artefact icon's Button, and
        // WireDialogs finds H_input's "GamepadPage" child by name, so both depend on this method
        // running first.
        CameraRig(main);
        H_camera zoom = CameraRig(Scenes.Child(canvas, "H_Camera_Zoom", typeof(H_camera)).GetComponent<H_camera>());
        // Only the main rig's Camera stays enabled. The zoom, map and NPC rigs get the same
        // children but start with their cameras off.
        zoom.GetComponent<Camera>().enabled = false;
        foreach (string name in new[] { "H_Camera_Map", "CameraNPC", "CameraNPCship" })
            CameraRig(Scenes.Child(canvas, name, typeof(H_camera)).GetComponent<H_camera>()).GetComponent<Camera>().enabled = false;
        // Auto_camera and H_Settings both take the main rig's camera, and H_Settings also keeps
        // the zoom rig.
        Find<Auto_camera>().MainCamera = main.GetComponent<Camera>();
        H_Settings settings = Find<H_Settings>();
        settings.mainCam = main;
        settings.zoomCam = zoom;

        WeatherController weather = Find<WeatherController>();
        weather.mainLight = Scenes.Child(weather.gameObject, "Directional Light", typeof(Light)).GetComponent<Light>();
        GameObject sky = Scenes.Child(weather.gameObject, "SkyBox", typeof(MeshRenderer), typeof(SkyBoxAlign));
        weather.skyBoxTransform = sky.transform;
        // The sky turns at sea (Events.Update), its child 0, the clouds, the other way.
        Scenes.Child(sky, "Clouds", typeof(MeshRenderer));
        SceneFile.Set(weather, "skyBoxRenderer", sky.GetComponent<MeshRenderer>());
        SceneFile.Set(weather, "SkyBoxMaterialTextures", Assets<Material>("SkyBox", 4));
        GameObject stars = Scenes.Child(weather.gameObject, "Stars", typeof(MeshRenderer));
        weather.starsTransform = stars.transform;
        SceneFile.Set(weather, "starsRenderer", stars.GetComponent<MeshRenderer>());
        SceneFile.Set(weather, "starsMaterial", new Material { name = "Stars" });
        SceneFile.Set(weather, "Haze", Scenes.Child(weather.gameObject, "Haze", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        SceneFile.Set(weather, "Sun", Scenes.Child(weather.gameObject, "Sun", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        SceneFile.Set(weather, "Moon", Scenes.Child(weather.gameObject, "Moon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        SceneFile.Set(weather, "MoonHalf", Scenes.Child(weather.gameObject, "MoonHalf", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        // Hours gives each of the four colour tables 24 entries, one per hour, blended from the
        // night colour to the day colour.
        SceneFile.Set(weather, "HoursColor_Light", Hours(new Color(0.12f, 0.15f, 0.3f, 1f), new Color(1f, 0.95f, 0.85f, 1f)));
        SceneFile.Set(weather, "HoursColor_HAZE", Hours(new Color(0.2f, 0.25f, 0.4f, 0.3f), new Color(1f, 0.9f, 0.7f, 0.8f)));
        SceneFile.Set(weather, "HoursColor_Fog", Hours(new Color(0.05f, 0.07f, 0.12f, 1f), new Color(0.6f, 0.7f, 0.8f, 1f)));
        SceneFile.Set(weather, "HoursColor_Shadow", Hours(new Color(0.1f, 0.1f, 0.18f, 1f), new Color(0.45f, 0.45f, 0.5f, 1f)));

        GameObject oceanWeather = new GameObject("ComunityOceanWeather", typeof(ComunityOceanWeather));
        ComunityOceanWeather community = oceanWeather.GetComponent<ComunityOceanWeather>();
        // Four states and four parameter sets are listed in the same order. Wind power rises from
        // 0 for Sunny to 1 for RainyAndWindy.
        SceneFile.Set(community, "states", new System.Collections.Generic.List<WeatherState> { WeatherState.Sunny, WeatherState.Rainy, WeatherState.Windy, WeatherState.RainyAndWindy });
        SceneFile.Set(community, "weatherParams", new[]
        {
            new ComunityOceanWeather.WeatherParams { windPower = 0f },
            new ComunityOceanWeather.WeatherParams { windPower = 0.4f },
            new ComunityOceanWeather.WeatherParams { windPower = 0.7f },
            new ComunityOceanWeather.WeatherParams { windPower = 1f },
        });
        Prefab(oceanWeather);
        WaterWeatherController water = Scenes.Child(canvas, "WaterWeatherController", typeof(WaterWeatherController)).GetComponent<WaterWeatherController>();
        // The water controller is given the component on the ocean-weather object passed to Prefab
        // above, not a copy made here.
        SceneFile.Set(water, "comunityWeather", community);
        SceneFile.None(water, "weather");

        // The colossus that rises beyond the map's edge (ColossusAttack), every 10 to 20 seconds while the ship is out there.
        ColossusAttack colossus = Scenes.Child(canvas, "ColossusAttack", typeof(ColossusAttack)).GetComponent<ColossusAttack>();
        SceneFile.Set(colossus, "prefabID", "ScenePrefabs/Colossus");
        SceneFile.Set(colossus, "Collosus_Seconds_min", 10f);
        SceneFile.Set(colossus, "Collosus_Seconds_max", 20f);
        Prefab(new GameObject("Colossus", typeof(Colossus)));

        Compass compass = Find<Compass>();
        // The counts passed here fix the marks the compass has: four town points and ten each of
        // enemy and ally marks. The field named "Allay" gets the children named "Ally".
        SceneFile.Set(compass, "TownsPoints", Hidden(compass.gameObject, "TownPoint", 4, typeof(Image)));
        SceneFile.Set(compass, "Enemy", Hidden(compass.gameObject, "Enemy", 10, typeof(Image)));
        SceneFile.Set(compass, "Allay", Hidden(compass.gameObject, "Ally", 10, typeof(Image)));
        // The compass is the sea HUD's: NEW_UI_aditional shows it at sea, after the events are loaded.
        Find<NEW_UI_aditional>().UI_Compass = compass.gameObject;
        // It starts inactive so that NEW_UI_aditional can decide when to show it.
        compass.gameObject.SetActive(false);

        NewControlling controls = Find<NewControlling>();
        // All four artefact arrays have ShipListLoader.ArtefactSlots entries. Index i pairs an
        // icon with its background, power text and energy-cost text.
        controls.Artefact_ICON = Many<Image>(controls.gameObject, "Artefact", ShipListLoader.ArtefactSlots);
        controls.Atefact_BG = Many<Image>(controls.gameObject, "ArtefactBG", ShipListLoader.ArtefactSlots);
        controls.Artefact_txt_power = new Text[ShipListLoader.ArtefactSlots];
        controls.Artefact_txt_energycost = new Text[ShipListLoader.ArtefactSlots];
        for (int i = 0; i < ShipListLoader.ArtefactSlots; i++)
        {
            GameObject icon = controls.Artefact_ICON[i].gameObject;
            // This Button is the one WireQuestButtons hands to every tutorial as btnArtefact0,
            // through Artefact_ICON[0].
            icon.AddComponent<Button>();
            controls.Artefact_txt_power[i] = UiText(icon, "Power");
            controls.Artefact_txt_energycost[i] = UiText(icon, "EnergyCost");
            // Icons and backgrounds start hidden.
            icon.SetActive(false);
            controls.Atefact_BG[i].gameObject.SetActive(false);
        }
        controls.SpeedIcons = Assets<Sprite>("Speed", 3);
        // Each arrow area gets its own "Drag" child.
        controls.Arrow1_area = Scenes.Child(controls.gameObject, "Arrow1_area");
        Scenes.Child(controls.Arrow1_area, "Drag");
        controls.Arrow2_area = Scenes.Child(controls.gameObject, "Arrow2_area");
        Scenes.Child(controls.Arrow2_area, "Drag");
        controls.BoardingResult = Scenes.Child(controls.gameObject, "BoardingResult");
        controls.BoardingResult.SetActive(false);
        controls.MoraleViolin = Scenes.Child(controls.gameObject, "MoraleViolin");
        controls.MoraleViolin.SetActive(false);
        controls.MoraleDrink = Scenes.Child(controls.gameObject, "MoraleDrink");
        controls.MoraleDrink.SetActive(false);
        controls.BTTN_ZOOM = Scenes.Child(controls.gameObject, "BTTN_ZOOM");
        controls.BTTN_ZOOM.SetActive(false);

        H_input input = Find<H_input>();
        input.Gamepad_Cursor = Scenes.Child(input.gameObject, "Gamepad_Cursor", typeof(Image));
        Scenes.Child(input.Gamepad_Cursor, "Pointer", typeof(Image));
        input.Gamepad_Cursor.SetActive(false);
        // The settings window's gamepad page: a button per gamepad action, its title the key bound.
        GameObject gamepadPage = Scenes.Child(input.gameObject, "GamepadPage");
        // Each of the 24 buttons passes its own index to Gamepad_ListenSet, so button 5 calls
        // Gamepad_ListenSet(5). The same index picks its entry in Gamepad_Title, which is the
        // button's "Title" child.
        input.Gamepad_Title = new Text[24];
        for (int i = 0; i < input.Gamepad_Title.Length; i++)
            input.Gamepad_Title[i] = UiText(UiButton(gamepadPage, "GamepadKey" + i, input.Gamepad_ListenSet, i).gameObject, "Title");
        UiButton(gamepadPage, "PresetXbox", input.Gamepad_PresetXbox);
        UiButton(gamepadPage, "PresetPS", input.Gamepad_PresetPS);
        UiButton(gamepadPage, "PresetPS4", input.Gamepad_PresetPS4);
        // Close only deactivates the page object and does not call into H_input.
        input.Gamepad_Close = UiButton(gamepadPage, "Close", () => gamepadPage.SetActive(false));
        input.UseGamepad = Scenes.Child(gamepadPage, "UseGamepad", typeof(Toggle)).GetComponent<Toggle>();
        // The toggle's new value is dropped; GamepadEnaTogg is called with no argument on every
        // change.
        input.UseGamepad.onValueChanged.AddPersistentListener(on => input.GamepadEnaTogg());
        // The page starts closed. The settings window's Gamepad button opens it, after WireDialogs
        // finds it under H_input by the name "GamepadPage", so that name must not change.
        gamepadPage.SetActive(false);
        SceneFile.None(input, "UnderCursorBtn");
        SceneFile.None(input, "UnderCursorRect");
        SceneFile.None(input, "UnderCursorSli");
        SceneFile.None(input, "UnderCursorTog");
    }

    // A camera rig: its Camera, the rain and wind effects as children 0 and 1 (WeatherController), the two eye cameras of the 3D TV mode.
    static H_camera CameraRig(H_camera rig)
    {
        // The rig object itself carries the Camera that the callers enable or disable.
        rig.gameObject.AddComponent<Camera>();
        foreach (string fx in new[] { "Rain", "Wind" })
            Scenes.Child(rig.gameObject, fx, typeof(ParticleSystem)).GetComponent<ParticleSystem>().enableEmission = false;
        rig.FirstEyeCamera = Scenes.Child(rig.gameObject, "FirstEyeCamera", typeof(Camera));
        rig.SecondEyeCamera = Scenes.Child(rig.gameObject, "SecondEyeCamera", typeof(Camera));
        // Both eye cameras start inactive.
        rig.FirstEyeCamera.SetActive(false);
        rig.SecondEyeCamera.SetActive(false);
        SceneFile.None(rig, "Pan_As_Align_To_Object");
        return rig;
    }

    // One colour per hour of the day, from night's at midnight to day's at noon.
    static Color[] Hours(Color night, Color day)
    {
        // Every table has exactly 24 entries, indexed by hour 0 to 23.
        var colors = new Color[24];
        for (int hour = 0; hour < 24; hour++)
            colors[hour] = Color.Lerp(night, day, Mathf.Clamp01(Mathf.Sin((hour - 6f) / 12f * Mathf.PI) * 0.5f + 0.5f));
        return colors;
    }
}
