// The world map's part of the game scene: the ship's mark, the course and its way points, the land tiles the open world lays,
// the place names and fog clouds of each sea, the side maps, the map markers' prefab and icons, the factions' flags, and the
// location holder and prefab names Location_Load builds the open world with.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // A course has a way point a grid cell (140 × 70 cells): room for the longest.
    const int WayPoints = 400;
    // Location files name prefabs by index, up to 101 (ShipSpoun); 82 is a chest.
    const int LocationPrefabs = 102;
    const int MapNameLetters = 16;

    // The place names of each sea (localisation codes), shown on the map of that sea.
    static readonly string[][] PlaceNames =
    {
        new[] { "mapname_0", "town_1", "town_2" }, new[] { "mapname_1" }, new string[0], new string[0],
    };

    static partial void WireMap(GameObject canvas)
    {
        MapLoader loader = Find<MapLoader>();
        loader.SideMaps = Scenes.Children(loader.gameObject, "SideMap", 4);
        loader.MapBG = Scenes.Child(loader.gameObject, "MapBG", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

        NewGlobalMap map = Find<NewGlobalMap>();
        GameObject sea = map.gameObject;
        map.FractionFlags = Assets<Sprite>("FractionFlag", 4);
        map.ShipPoint = Scenes.Child(sea, "ShipPoint", typeof(SpriteRenderer)).transform;
        // The mark's model: blank parts, then the two faction flags Ship.SetFlag sets (its children 3 and 4).
        GameObject model = Scenes.Child(map.ShipPoint.gameObject, "Model");
        Scenes.Children(model, "Part", 3);
        Scenes.Children(model, "Flag", 2, typeof(MeshRenderer), typeof(MeshFilter), typeof(H_Flag));
        map.MySelection = Scenes.Child(sea, "MySelection", typeof(SpriteRenderer)).transform;
        map.MySelection.GetComponent<Renderer>().enabled = false;
        map.WayPoints = Many<SpriteRenderer>(Scenes.Child(sea, "Course"), "WayPoint", WayPoints);
        foreach (SpriteRenderer mark in map.WayPoints) mark.gameObject.SetActive(false);
        GameObject hint = Scenes.Child(sea, "QwestList");
        map.QwestList = hint.transform;
        map.QwestListText = UiText(hint, "Text");
        hint.SetActive(false);
        map.QwestListShadow = Scenes.Child(sea, "QwestListShadow", typeof(SpriteRenderer)).transform;
        map.QwestListShadow.gameObject.SetActive(false);
        map.CONT_33 = LandTile("CONT_33");
        map.CONT_44 = LandTile("CONT_44");
        map.CONT_52 = LandTile("CONT_52");
        map.CONT_63 = LandTile("CONT_63");
        map.CONT_73 = LandTile("CONT_73");
        map.CONT_95 = LandTile("CONT_95");
        map.MapSignatures = new GameObject[PlaceNames.Length];
        for (int i = 0; i < PlaceNames.Length; i++)
        {
            map.MapSignatures[i] = Scenes.Child(sea, "MapSignature" + i);
            foreach (string code in PlaceNames[i]) PlaceName(map.MapSignatures[i], code);
        }
        // Fog clouds over the open sea, thinning as the ship comes near.
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 2; y++)
            {
                GameObject cloud = Scenes.Child(sea, "Fog" + x + y, typeof(SpriteRenderer), typeof(MapHider));
                cloud.transform.position = new Vector3(NewGlobalMap.GridToWrldX(17.5f + x * 35f), 0f, NewGlobalMap.GridToWrldY(17.5f + y * 35f));
            }

        Location_Load locations = Find<Location_Load>();
        locations.Loca_Holder = Prefab(new GameObject("Location"));
        locations.NPC_night = Prefab(new GameObject("NPC_night", typeof(MeshRenderer)));
        locations.prefabNames = new string[LocationPrefabs];
        for (int i = 0; i < LocationPrefabs; i++) locations.prefabNames[i] = "Location" + i;

        New_Event_Loader eventLoader = Find<New_Event_Loader>();
        PointOnMap point = MapPointPrefab();
        Resources.Provide("Prefabs/EventPoint", point.gameObject);
        SceneFile.Set(eventLoader, "Event_Point_Prefab", point);
        var radial = new GameObject("EventRadial", typeof(SpriteRenderer));
        Scenes.Child(radial, "Point", typeof(SpriteRenderer)).SetActive(false);
        Resources.Provide("Prefabs/EventRadial", radial);
        SceneFile.Set(eventLoader, "Event_Radial_Prefab", radial);
        var icons = new List<New_Event_Loader.EventIconsSprites>();
        foreach (EventIcons icon in System.Enum.GetValues(typeof(EventIcons)))
            icons.Add(new New_Event_Loader.EventIconsSprites { Key = icon, Value = new Sprite { name = icon.ToString() } });
        SceneFile.Set(eventLoader, "EventIconsParameters", icons);
    }

    // A map marker: its icon and collider; children 0 flag, 1 goods in store, 2 fight, 3 legend, 4 quest, 5 dear, 6 cheap, 7 spare,
    // 8 the highlight (Map_HL_autohide), 9 news; then the highlight shown when the ship is at the marker.
    static PointOnMap MapPointPrefab()
    {
        var go = new GameObject("EventPoint", typeof(SpriteRenderer), typeof(MeshCollider), typeof(H_UI_button), typeof(PointOnMap));
        PointOnMap point = go.GetComponent<PointOnMap>();
        for (int i = 0; i < 10; i++) Scenes.Child(go, "Badge" + i, typeof(SpriteRenderer));
        GameObject highlight = go.transform.GetChild(8).gameObject;
        highlight.AddComponent<Map_HL_autohide>().my = highlight.GetComponent<SpriteRenderer>();
        point.MapHighlight = highlight;
        point.ClickHighlight = Scenes.Child(go, "ClickHighlight", typeof(SpriteRenderer));
        point.MyCollision = go.GetComponent<Collider>();
        return point;
    }

    // A land tile of the open world: the shore pieces up, left, down and right (children 0..3) and its collider.
    static GameObject LandTile(string name)
    {
        var go = new GameObject(name, typeof(MeshRenderer), typeof(MeshCollider));
        foreach (string side in new[] { "ShoreUp", "ShoreLeft", "ShoreDown", "ShoreRight" }) Scenes.Child(go, side, typeof(MeshRenderer));
        return Prefab(go);
    }

    // A place name written on the map letter by letter, each letter a text and its bold shadow.
    static void PlaceName(GameObject signature, string code)
    {
        GameObject word = Scenes.Child(signature, code);
        MapText text = word.AddComponent<MapText>();
        text.LocaCode = code;
        text.Letters = new Transform[MapNameLetters];
        for (int i = 0; i < MapNameLetters; i++)
        {
            GameObject letter = Scenes.Child(word, "Letter" + i);
            Scenes.Child(letter, "Text", typeof(TextMesh));
            Scenes.Child(letter, "Bold", typeof(TextMesh));
            text.Letters[i] = letter.transform;
        }
    }
}
