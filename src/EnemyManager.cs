using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the enemy prefabs by type, keeps the enemies active in the run and the speed values they
/// and the ground spawners move by.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    [System.Serializable]
    public class EnemyPrefabData
    {
        public EnemyType type;
        public GameObject[] prefabs;
    }

    public static EnemyManager Instance = null;

    public static Dictionary<EnemyType, GameObject[]> enemyPrefabs = new Dictionary<EnemyType, GameObject[]>();
    public static Dictionary<ObsKitDifficulty, float> speedMultipliers = new Dictionary<ObsKitDifficulty, float>();
    public static float currentMulitpler = 1.0f;

    [Header("Enemy Prefabs")]
    [SerializeField] private EnemyPrefabData[] enemyPrefabData;

    [Header("Speed Multiplier per Kit Difficulty (VeryEasy to VeryHard)")]
    [SerializeField] private float[] difficultySpeedMultipliers = { 0.8f, 0.9f, 1.0f, 1.1f, 1.2f };

    [Header("Ground Spawner Speed")]
    public float distanceSpeed = 5.0f;

    [Header("Global Difficulty")]
    [SerializeField] private float multiplierIncreasePerMilestone = 0.05f;
    [SerializeField] private float maxMultiplier = 2.0f;

    [Header("Distance Behind the Player an Enemy Is Removed At")]
    [SerializeField] private float despawnDistance = 30.0f;

    [HideInInspector]
    public List<Enemy> activeEnemies = new List<Enemy>();

    private Dictionary<string, RecycleStack> recycleStacks = new Dictionary<string, RecycleStack>();

    private void Awake()
    {
        if (Instance == null) Instance = this;

        enemyPrefabs = new Dictionary<EnemyType, GameObject[]>();
        for (int i = 0; i < enemyPrefabData.Length; i++)
        {
            enemyPrefabs[enemyPrefabData[i].type] = enemyPrefabData[i].prefabs;
        }

        speedMultipliers = new Dictionary<ObsKitDifficulty, float>();
        for (int i = 0; i < difficultySpeedMultipliers.Length; i++)
        {
            speedMultipliers[(ObsKitDifficulty)i] = difficultySpeedMultipliers[i];
        }
    }

    private void Start()
    {
        CalculateGlobalDifficultyIncrease();
    }

    private void Update()
    {
        if (!GameManager.IsCurrentGameState(GameState.InGame))
            return;

        // Enemies the player has left behind go back to their pools
        float playerPosition = Player.Instance.GetNodePositon().z;
        for (int i = activeEnemies.Count - 1; i > -1; i--)
        {
            if (activeEnemies[i].transform.position.z < playerPosition - despawnDistance)
            {
                GameObject enemy = activeEnemies[i].gameObject;
                recycleStacks[enemy.name].Recycle(enemy);
                activeEnemies.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Takes a random prefab of the type from its pool. The enemy comes back active.
    /// </summary>
    public GameObject GetEnemyToSpawn(EnemyType _type)
    {
        GameObject[] prefabs = enemyPrefabs[_type];
        GameObject prefab = prefabs[Random.Range(0, prefabs.Length)];

        if (!recycleStacks.ContainsKey(prefab.name))
        {
            recycleStacks.Add(prefab.name, new RecycleStack());
        }

        return recycleStacks[prefab.name].RetrieveOrCreate(prefab, true);
    }

    /// <summary>
    /// Each milestone passed makes every enemy a little faster, up to maxMultiplier.
    /// </summary>
    public void CalculateGlobalDifficultyIncrease()
    {
        currentMulitpler = Mathf.Min(1.0f + SaveData.GetCurrentMilestone() * multiplierIncreasePerMilestone, maxMultiplier);
    }

    /// <summary>
    /// Clears the way for the boss: every enemy vanishes in a puff.
    /// </summary>
    public void RemoveEnemiesForBoss()
    {
        for (int i = 0; i < activeEnemies.Count; i++)
        {
            PFXManager.PlayPFX(DesignManager.Instance.coinPuffPFX, activeEnemies[i].transform.position, PFXManager.Instance.transform);
        }
        ClearAllEnemies();
    }

    public void ClearAllEnemies()
    {
        for (int i = activeEnemies.Count - 1; i > -1; i--)
        {
            GameObject enemy = activeEnemies[i].gameObject;
            recycleStacks[enemy.name].Recycle(enemy);
        }

        activeEnemies.Clear();
    }

    /// <summary>
    /// After the player's data is wiped: no enemies and the speed of a fresh start.
    /// </summary>
    public void ResetValuesForGameReset()
    {
        ClearAllEnemies();
        currentMulitpler = 1.0f;
    }
}
