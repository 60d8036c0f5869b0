/*
 * Static event bus keyed by InGameEvents. Listeners for each event are combined into one multicast
 * delegate. SendEvent invokes that delegate synchronously with the optional data. Events with no
 * listener are ignored.
 */
using System;
using System.Collections.Generic;

public static class InGameEventManager
{
    private static readonly Dictionary<InGameEvents, Action<object>> listeners = new Dictionary<InGameEvents, Action<object>>();

    public static void Subsribe(InGameEvents gameEvent, Action<object> listener)
    {
        listeners.TryGetValue(gameEvent, out Action<object> current);
        // TryGetValue leaves current null for a new key, and null + listener is just the listener.
        listeners[gameEvent] = current + listener;
    }

    public static void Unsubsribe(InGameEvents gameEvent, Action<object> listener)
    {
        if (listeners.TryGetValue(gameEvent, out Action<object> current))
        {
            current -= listener;
            // Removing the last listener drops the key, so SendEvent finds nothing for it.
            if (current == null)
                listeners.Remove(gameEvent);
            else
                listeners[gameEvent] = current;
        }
    }

    public static void SendEvent(InGameEvents gameEvent, object data = null)
    {
        if (listeners.TryGetValue(gameEvent, out Action<object> current))
            current(data);
    }
}
