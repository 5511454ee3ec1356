/// <summary>
/// Enemies move only in InGame or MiniBoss; EnemyManager despawns left-behind enemies only in
/// InGame.
/// </summary>
public enum GameState
{
    Menu,
    InGame,
    MiniBoss,
    GameOver,
    Paused,
    FTUE
}
