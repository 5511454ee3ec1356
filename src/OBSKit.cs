using UnityEngine;

/// <summary>
/// An obstacle kit: a stretch of the run holding EnemySpawners. The kit spawner selects which of
/// them spawn an enemy or a special item.
/// </summary>
public class OBSKit : MonoBehaviour
{
    [Header("Kit Difficulty")]
    public ObsKitDifficulty difficulty;

    [Header("Boss Battle Kit")]
    public bool isBossBattle = false;

    [HideInInspector] public bool lockKitForBoss = false;
    [HideInInspector] public bool specialItemHasSpawned = false;

    // The global difficulty the kit was spawned at
    [HideInInspector] public ObsKitDifficulty currentDifficulty;

    [System.NonSerialized] public EnemySpawner[] spawners;

    private void Awake()
    {
        spawners = GetComponentsInChildren<EnemySpawner>(true);
    }

    /// <summary>
    /// Readies a recycled kit for its next spawn.
    /// </summary>
    public void ResetKit()
    {
        lockKitForBoss = false;
        specialItemHasSpawned = false;

        for (int i = 0; i < spawners.Length; i++)
        {
            spawners[i].ResetSpawner();
        }
    }
}
