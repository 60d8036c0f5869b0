// The world map's part of the game scene: the side maps, the map markers' prefabs and icons, the factions' flags.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
    static partial void WireMap(GameObject canvas)
    {
        MapLoader loader = Find<MapLoader>();
        loader.SideMaps = Scenes.Children(loader.gameObject, "SideMap", 4);

        NewGlobalMap map = Find<NewGlobalMap>();
        map.FractionFlags = Assets<Sprite>("FractionFlag", 4);

        New_Event_Loader eventLoader = Find<New_Event_Loader>();
        var point = new GameObject("EventPoint", typeof(SpriteRenderer), typeof(H_UI_button), typeof(PointOnMap));
        for (int i = 0; i < 9; i++) Scenes.Child(point, "Badge" + i, typeof(SpriteRenderer));
        Resources.Provide("Prefabs/EventPoint", point);
        SceneFile.Set(eventLoader, "Event_Point_Prefab", point.GetComponent<PointOnMap>());
        var radial = new GameObject("EventRadial", typeof(SpriteRenderer));
        Resources.Provide("Prefabs/EventRadial", radial);
        SceneFile.Set(eventLoader, "Event_Radial_Prefab", radial);
        var icons = new List<New_Event_Loader.EventIconsSprites>();
        foreach (EventIcons icon in System.Enum.GetValues(typeof(EventIcons)))
            icons.Add(new New_Event_Loader.EventIconsSprites { Key = icon, Value = new Sprite { name = icon.ToString() } });
        SceneFile.Set(eventLoader, "EventIconsParameters", icons);
    }
}
