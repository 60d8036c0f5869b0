/*
 * SendNotification only writes its arguments to the Unity log; nothing is scheduled.
 */
using UnityEngine;

public static class LocalNotification
{
    public static void SendNotification(int id, int delay, string title, string body, bool sound)
    {
        Debug.Log("LocalNotification " + id + " (delay " + delay + ", sound " + sound + "): " + title + " - " + body);
    }
}
