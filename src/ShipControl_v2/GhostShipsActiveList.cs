/*
 * Saves and loads a list of ship JSON strings and ship states as a single JSON document in the
 * persistent data folder, using Unity's JsonUtility. Load reads the whole file and returns null if
 * the text is empty or any exception is thrown. Saving overwrites the file. An empty file name
 * means "default.ghost" in both directions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[Serializable]	
public class GhostShipsActiveList
{
    public List<string> 		shipsJsonList = new List<string>();
    public List<GhostShipState> shipsStateList= new List<GhostShipState>();

	public static GhostShipsActiveList Load(string fileName)
	{
        if (fileName == "") { fileName = "default.ghost"; }

		try
		{
			string 		dataAsJson = "";
            // The path comes from SaveLoadUtils, so saving and loading with the same name use the
            // same file.
            StreamReader reader     = File.OpenText(SaveLoadUtils.GetPersistentFilePath(fileName));
            dataAsJson = reader.ReadToEnd();
            reader.Close();

            if (dataAsJson == "") return null;
			return JsonUtility.FromJson<GhostShipsActiveList>(dataAsJson);
		}
		catch (Exception ex)
		{
			Log.OutDebugError("ghostShipsActiveList not found file!!! " + ex.Message);
			return null;
		}
	}

	public string SaveToJsonString()
	{
		return JsonUtility.ToJson(this);
	}

	public void SaveToJsonFile(string fileName = "")
	{
        if (fileName == "") { fileName = "default.ghost"; }

        StreamWriter writer = File.CreateText(SaveLoadUtils.GetPersistentFilePath(fileName));
        writer.Write(this.SaveToJsonString());
        writer.Close();
    }
}
