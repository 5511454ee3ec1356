/// <summary>
/// Drives Enemy.Update: Spawning counts down spawnTime, then Chasing follows the player; Roaming
/// moves straight ahead.
/// </summary>
public enum EnemyState
{
    Spawning,
    Chasing,
    Roaming
}
