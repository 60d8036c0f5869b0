// The game scene (build index 1): the game's managers, windows and the player's ship.
using UnityEngine;
using UnityEngine.EventSystems;

public static class GameScene
{
    public static void Build()
    {
        new GameObject("EventSystem", typeof(EventSystem));
    }
}
