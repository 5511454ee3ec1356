/// <summary>
/// What an achievement tracks; the first column of the achievements CSV.
/// </summary>
public enum AchievementType
{
    AchieveScore,
    UnlockCharacter,
    UnlockTorch,
    CollectChest
}
