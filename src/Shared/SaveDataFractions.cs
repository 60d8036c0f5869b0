/*
 * Stores each faction's reputation towards the player as nine int_z values and keeps every change
 * within -1000..1000.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SaveDataFractions
{
    public const int FractionsCount = 9;
    public const int MinReputation = -1000;
    public const int MaxReputation = 1000;

    // Reputation of each faction towards the player, -1000..1000 (< -250 hostile).
    public int_z[] fractionToPlayer = SaveDataProfile.FitArray(null, FractionsCount, 0);

    [JsonIgnore]
    public int count
    {
        get { return fractionToPlayer.Length; }
    }

    public void ChangeFrac2Player(int frac, int delta)
    {
        // An unknown faction index is ignored. Otherwise the sum is clamped, so 900 plus 300
        // stores 1000.
        if (frac < 0 || frac >= fractionToPlayer.Length)
            return;
        fractionToPlayer[frac].Set(Mathf.Clamp(fractionToPlayer[frac].Get() + delta, MinReputation, MaxReputation));
    }

    public void CheckValues()
    {
        // Resizes a loaded array to nine entries, keeping existing values and filling any new ones
        // with 0.
        fractionToPlayer = SaveDataProfile.FitArray(fractionToPlayer, FractionsCount, 0);
    }
}
