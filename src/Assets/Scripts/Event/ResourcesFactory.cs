/*
 * GetAsset loads a prefab from the folder plus name through Resources.Load, logging an error and
 * returning null when there is none. Only calls with keepInCache store the result; any later call
 * returns a stored entry until Unity destroys it, after which it is loaded again.
 */
using System.Collections.Generic;
using UnityEngine;

// Loads the prefabs of one Resources folder (the tutorials).
public class ResourcesFactory
{
    private readonly string folder;
    private readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

    public ResourcesFactory(string folder)
    {
        this.folder = folder;
    }

    public GameObject GetAsset(string name, bool keepInCache = false)
    {
        if (cache.TryGetValue(name, out GameObject cached) && cached != null)
            return cached;
        GameObject prefab = Resources.Load<GameObject>(folder + name);
        if (prefab == null)
        {
            Debug.LogError("ResourcesFactory: no prefab " + folder + name);
            return null;
        }
        if (keepInCache)
            cache[name] = prefab;
        return prefab;
    }
}
