/*
 * Adds GetActive, returning a GameObject's own activeSelf flag.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject gameObject)
    {
        return gameObject.activeSelf;
    }
}
