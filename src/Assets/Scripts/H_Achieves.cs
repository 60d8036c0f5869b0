/*
 * Stores achievements in PlayerPrefs, one int key each made from "Achievement_" and the
 * achievement's string form, with 1 meaning unlocked.
 */
using UnityEngine;

public class H_Achieves : MonoBehaviour
{
    public static H_Achieves singletone;

    public Sprite AchievementIcon;

    private void Awake()
    {
        singletone = this;
    }

    private static string Key(Achievement achievement)
    {
        return "Achievement_" + achievement;
    }

    public bool IsAchUnlocked(Achievement achievement)
    {
        return PlayerPrefs.GetInt(Key(achievement), 0) == 1;
    }

    public void UnlockAchieve(Achievement achievement, bool showNotify)
    {
        // Unlocking happens once: an achievement already unlocked is neither saved nor notified
        // again. The notify text key is "ach_" plus the achievement.
        if (IsAchUnlocked(achievement))
            return;
        PlayerPrefs.SetInt(Key(achievement), 1);
        PlayerPrefs.Save();
        Debug.Log("Achievement unlocked: " + achievement);
        if (showNotify)
            H_Notify.AddNotify(AchievementIcon, 5f, true, "ach_" + achievement, false, false, true, -1, false);
    }
}
