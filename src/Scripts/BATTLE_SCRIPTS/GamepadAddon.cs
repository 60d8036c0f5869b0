/*
 * Extension that makes IsPointerOverGameObject return false for a null EventSystem and use the
 * default pointer for a negative ID. CurrLinkList is a shared static int.
 */
using UnityEngine.EventSystems;

public static class GamepadAddon
{
    public static int CurrLinkList;

    public static bool IsPointerOverGameObjectCP(this EventSystem eventSystem, int pointerId = -1)
    {
        if (eventSystem == null)
            return false;
        if (pointerId < 0)
            return eventSystem.IsPointerOverGameObject();
        return eventSystem.IsPointerOverGameObject(pointerId);
    }
}
