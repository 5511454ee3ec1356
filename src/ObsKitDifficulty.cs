/// <summary>
/// Obstacle kit difficulty, saved and set as a number from 0 to 4.
/// </summary>
public enum ObsKitDifficulty
{
    VeryEasy,
    Easy,
    Medium,
    Hard,
    VeryHard
}
