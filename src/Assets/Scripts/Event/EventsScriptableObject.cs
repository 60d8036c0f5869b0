using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding a list of NewEvent definitions.
/// </summary>
public class EventsScriptableObject : ScriptableObject
{
    public List<NewEvent> Events = new List<NewEvent>();
}
