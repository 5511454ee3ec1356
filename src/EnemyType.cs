/// <summary>
/// Keys EnemyManager.enemyPrefabs; GetEnemyToSpawn picks a random prefab listed under the requested
/// type.
/// </summary>
public enum EnemyType
{
    Ghost,
    Fairy,
    Ghoul
}
