/*
 * Serializable holder of map strings and integer map IDs, both empty by default.
 */
using System;

[Serializable]
public class CloudDataContainer
{
    public string[] maps = new string[0];
    public int[] mapsIDs = new int[0];
}
