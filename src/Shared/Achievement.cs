// Index into SaveDataAchievements.achievementValues.
public enum Achievement
{
    RamKills = 0,
    Multiplayer = 1,
    Tutor = 2,
}
