/// <summary>
/// The kind of round being played: the base game or one of the tournament minigames.
/// </summary>
public enum MinigameType
{
    Normal,
    BossBattle,
    Horde
}
