/// <summary>
/// Where an achievement is in its life. An achievement in progress is locked and not yet achieved
/// at once: Achievement.Refresh completes the Locked ones and UI_Achievements lists the NotAchieved
/// ones in progress, so both names stand for the one state.
/// </summary>
public enum AchievementState
{
    Locked = 0,
    NotAchieved = Locked,
    AchievedButNotSeen = 1,
    Achieved = 2
}
