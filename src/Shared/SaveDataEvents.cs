/*
 * Holds the saved events list and repairs it after loading, so later code finds no null events, no
 * events without an ID and no null command arrays or flag lists.
 */
using System;
using System.Collections.Generic;

// The saved state of the quests (Events.NewEventsList), matched by ID on load.
[Serializable]
public class SaveDataEvents
{
    public List<SaveDataEvent> events = new List<SaveDataEvent>();

    public void CheckValues()
    {
        if (events == null)
            events = new List<SaveDataEvent>();
        // Null events and events with a null or empty ID are removed before the loop, so the loop
        // never dereferences a null event.
        events.RemoveAll(e => e == null || string.IsNullOrEmpty(e.ID));
        foreach (SaveDataEvent e in events)
        {
            if (e.commands == null)
                e.commands = new SaveDataCommand[0];
            for (int i = 0; i < e.commands.Length; i++)
            {
                // A null step becomes a placeholder command built from -1, -1 and null rather than
                // being removed, so later steps keep their positions.
                if (e.commands[i] == null)
                    e.commands[i] = new SaveDataCommand(-1, -1, null);
                else if (e.commands[i].param_bool == null)
                    e.commands[i].param_bool = new List<bool>();
            }
        }
    }
}
