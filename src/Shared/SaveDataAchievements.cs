/*
 * Keeps the progress of each Achievement as an int_z in an array of 30 slots, indexed by the
 * enum's value. UpdateAchievement adds to a slot and ignores indexes outside the array. MakeBackup
 * copies the values into plain ints, and RestoreBackup writes them back over the shorter of the
 * two lengths. CheckValues refits the array to ValuesCount through FitArray with 0 as the default.
 */
using System;

[Serializable]
public class SaveDataAchievements
{
    public const int ValuesCount = 30;

    // Progress of each Achievement, by its value.
    public int_z[] achievementValues = SaveDataProfile.FitArray(null, ValuesCount, 0);

    public void UpdateAchievement(Achievement achievement, int value)
    {
        int index = (int)achievement;
        if (index < 0 || index >= achievementValues.Length)
            return;
        // The value is added, not replaced: 3 stored plus 2 gives 5.
        achievementValues[index].Set(achievementValues[index].Get() + value);
    }

    public int[] MakeBackup()
    {
        int[] backup = new int[achievementValues.Length];
        for (int i = 0; i < backup.Length; i++)
            backup[i] = achievementValues[i].Get();
        return backup;
    }

    public void RestoreBackup(int[] backup)
    {
        if (backup == null)
            return;
        for (int i = 0; i < backup.Length && i < achievementValues.Length; i++)
            achievementValues[i].Set(backup[i]);
    }

    public void CheckValues()
    {
        achievementValues = SaveDataProfile.FitArray(achievementValues, ValuesCount, 0);
    }
}
