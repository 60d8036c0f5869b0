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
        if (prefab.GetComponent<AbstractQuest>() == null)
        {
            // The prefab is kept inactive: its user activates the copy it makes.
            prefab.SetActive(false);
            AddQuestComponent(prefab, name);
        }
        if (keepInCache)
            cache[name] = prefab;
        return prefab;
    }

    // A prefab without its tutorial component gets the component its name stands for.
    private static void AddQuestComponent(GameObject prefab, string name)
    {
        switch (name)
        {
            case "TutorialQuest0":
                prefab.AddComponent<TutorialQuest0>();
                break;
            case "TutorialQuest1":
                prefab.AddComponent<TutorialQuest1>();
                break;
            case "TutorialQuest8":
                prefab.AddComponent<TutorialQuest8>();
                break;
            case "TutorialQuest9":
                prefab.AddComponent<TutorialQuest9>();
                break;
            case "TutorialQuest10":
                prefab.AddComponent<TutorialQuest10>();
                break;
            default:
                Debug.LogError("ResourcesFactory: no tutorial named " + name);
                break;
        }
    }
}
