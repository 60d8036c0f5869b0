// The game scene (build index 1): the game's managers and windows, each on its own object, in the order their Awake reads each other;
// then each part of the scene wires what its jobs need (GameScene.<Part>.cs).
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class GameScene
{
    /// <summary>
    /// Build creates one child of the canvas per entry, in array order and named by the type's
    /// Name, so moving an entry changes when its component is added relative to the others.
    /// </summary>
    static readonly Type[] Managers =
    {
        typeof(SavesManager), typeof(TowarListLoad), typeof(TowarLootLoad), typeof(UnityRemoteSettings), typeof(Analytics),
        typeof(ScriptsStarter), typeof(H_camera), typeof(Auto_camera), typeof(NewControlling), typeof(ConfigPanel), typeof(Events), typeof(New_Event_Loader), typeof(H_Core), typeof(T_Core),
        typeof(NEW_UI_aditional), typeof(NewGlobalMap), typeof(MapLoader), typeof(MapController), typeof(Location_Load), typeof(SimpleFogOfWar.FogOfWarSystem),
        typeof(Journal), typeof(M_Event_ResultWin), typeof(UI_Hold), typeof(Trum_managment_new),
        typeof(Team_managment_new), typeof(UI_Equip), typeof(Skills), typeof(QWEST_window), typeof(TownPanel), typeof(TownInfoItems),
        typeof(Services_Repair), typeof(WeatherController), typeof(Ocean), typeof(H_input), typeof(Compass), typeof(H_profile), typeof(H_Settings),
        typeof(H_Network), typeof(H_Message), typeof(H_Notify), typeof(H_blackScreen), typeof(Explore), typeof(Settings_mobile), typeof(H_Menu),
        typeof(H_InterfacePresetup), typeof(H_UI_Resizer), typeof(H_Achieves), typeof(InfoBar), typeof(OurTownScript), typeof(PartInShopManager),
        typeof(ShopDialogNew), typeof(ButtonSpeedUpDown),
    };

    public static void Build()
    {
        // The EventSystem is a root object of its own, beside the canvas.
        new GameObject("EventSystem", typeof(EventSystem));
        var canvas = new GameObject("Canvas", typeof(Canvas));
        foreach (Type type in Managers) Scenes.Child(canvas, type.Name, type);
        // Each Wire call runs only after every manager exists; the compiler drops a call to a
        // partial method that has no implementing part, so such a call does nothing.
        WireMap(canvas);
        WireShip(canvas);
        WireWeather(canvas);
        WireWindows(canvas);
        WireTutorials(canvas);
        WireShop(canvas);
    }

    /// <summary>
    /// With includeInactive set to true, Find reaches objects that are already hidden, such as
    /// closed windows.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(true); }

    /// <summary>
    /// Many builds count children named after name plus an index: the name Btn with a count of 3
    /// gives Btn0, Btn1 and Btn2.
    /// </summary>
    static T[] Many<T>(GameObject parent, string name, int count) where T : Component
    {
        var list = new T[count];
        for (int i = 0; i < count; i++) list[i] = Scenes.Child(parent, name + i, typeof(T)).GetComponent<T>();
        return list;
    }

    /// <summary>
    /// Assets makes bare objects that carry only a name: Assets&lt;Sprite&gt;("PerkMark", 6) gives
    /// PerkMark0 to PerkMark5.
    /// </summary>
    static T[] Assets<T>(string name, int count) where T : UnityEngine.Object, new()
    {
        var list = new T[count];
        for (int i = 0; i < count; i++) list[i] = new T { name = name + i };
        return list;
    }

    static partial void WireMap(GameObject canvas);
    static partial void WireShip(GameObject canvas);
    static partial void WireWeather(GameObject canvas);
    static partial void WireWindows(GameObject canvas);
    static partial void WireTutorials(GameObject canvas);
    static partial void WireShop(GameObject canvas);
}
