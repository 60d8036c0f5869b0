/*
 * Loads the ship templates from the ShipList text asset and links each ship's loot and artefact
 * IDs to the loaded loot and item lists. SingletoneEnemy caches one loader and rebuilds it
 * whenever TowarListLoad.singletone is a different object from the one it was built with, so the
 * links follow the current item list. A missing asset returns an empty loader, and a null item
 * list leaves the templates unlinked.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// Ship templates from the Resources TextAsset "ShipList": a JSON array of ShipParams.
public class ShipListLoader
{
    public const string FileName = "ShipList";
    public const int ArtefactSlots = 4;

    private static ShipListLoader singletoneEnemy;

    public List<ShipParams> ShipParams = new List<ShipParams>();

    private TowarListLoad resolvedWith;

    public static ShipListLoader SingletoneEnemy
    {
        get
        {
            if (singletoneEnemy == null || singletoneEnemy.resolvedWith != TowarListLoad.singletone)
                singletoneEnemy = Load(TowarListLoad.singletone);
            return singletoneEnemy;
        }
    }

    public static ShipListLoader Load(TowarListLoad towarListLoad)
    {
        ShipListLoader loader = new ShipListLoader();
        loader.resolvedWith = towarListLoad;

        TextAsset textAsset = Resources.Load<TextAsset>(FileName);
        if (textAsset == null)
        {
            Debug.LogError("no such file: " + FileName);
            return loader;
        }

        // A JSON text of null deserializes to null, which becomes an empty list.
        loader.ShipParams = JsonConvert.DeserializeObject<List<ShipParams>>(textAsset.text) ?? new List<ShipParams>();

        if (towarListLoad != null && towarListLoad.Tovars != null)
            loader.Resolve(towarListLoad.Tovars, TowarLootLoad.GetLootList(towarListLoad.Tovars));

        return loader;
    }

    private void Resolve(List<Tovar> tovars, List<Loot> lootList)
    {
        foreach (ShipParams ship in ShipParams)
        {
            // An unknown loot or item ID is logged and its field stays null.
            if (!string.IsNullOrEmpty(ship.LootID))
            {
                ship.ShipLoot = lootList.Find(l => l.ID == ship.LootID);
                if (ship.ShipLoot == null)
                    Debug.LogError("ShipList: no loot " + ship.LootID + " for " + ship.ID);
            }

            // Only the first four IDs are read, so a template with five IDs fills slots 0 to 3; an
            // empty ID leaves its slot null.
            for (int i = 0; i < ship.ArtefactIDs.Length && i < ArtefactSlots; i++)
            {
                string id = ship.ArtefactIDs[i];
                if (string.IsNullOrEmpty(id))
                    continue;
                ship.ArtefactOnBoard[i] = tovars.Find(t => t._ID == id);
                if (ship.ArtefactOnBoard[i] == null)
                    Debug.LogError("ShipList: no item " + id + " for " + ship.ID);
            }
        }
    }
}
