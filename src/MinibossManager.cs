using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the boss battle once the player has called for the miniboss: the obstacle kits in the run
/// are locked, the ordinary enemies and chests cleared, and boss wave kits are laid one after another. A wave
/// is passed when none of its enemies is left in the run.
/// </summary>
public class MinibossManager : MonoBehaviour
{
    public static MinibossManager Instance = null;

    public static int wavesPassed = 0;

    // True from laying a wave kit until its first enemy spawns
    public static bool spawningKit = false;

    [Header("Seconds Between Waves")]
    [SerializeField] private float timeBetweenWaves = 2.0f;

    private bool battleActive = false;
    private OBSKit currentWaveKit = null;
    private float waveTimer;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    private void Update()
    {
        if (!battleActive && GameManager.IsCurrentGameState(GameState.InGame) && Player.Instance.calledForMiniboss)
        {
            BeginBattle();
        }

        if (!battleActive || !GameManager.IsCurrentGameState(GameState.MiniBoss) || spawningKit)
            return;

        if (currentWaveKit != null)
        {
            for (int i = 0; i < EnemyManager.Instance.activeEnemies.Count; i++)
            {
                if (EnemyManager.Instance.activeEnemies[i].kitSpawnedIn == currentWaveKit)
                    return;
            }

            wavesPassed++;
            currentWaveKit = null;
            waveTimer = timeBetweenWaves;
            UIManager.UI_Distance.UpdateScoreValues();
        }

        waveTimer -= Time.deltaTime;
        if (waveTimer <= 0)
        {
            spawningKit = true;
            currentWaveKit = ObsKitSpawner.Instance.SpawnBossKit();
        }
    }

    private void BeginBattle()
    {
        battleActive = true;
        waveTimer = 0;

        for (int i = 0; i < ObsKitSpawner.Instance.ActiveKits.Count; i++)
        {
            ObsKitSpawner.Instance.ActiveKits[i].GetComponent<OBSKit>().lockKitForBoss = true;
        }
        EnemyManager.Instance.RemoveEnemiesForBoss();

        // The chests in the way explode without paying out
        List<GameObject> specialItems = PowerupManager.Instance.activeSpecialItems;
        for (int i = specialItems.Count - 1; i > -1; i--)
        {
            ChestLogic chest = specialItems[i] ? specialItems[i].GetComponent<ChestLogic>() : null;
            if (chest)
            {
                chest.ExplodeForBoss();
                specialItems.RemoveAt(i);
            }
        }

        GameManager.Instance.SetGameState(GameState.MiniBoss);
    }

    /// <summary>
    /// Readies the next battle. The waves passed are kept until the player died, since the end of
    /// round still shows and submits them.
    /// </summary>
    public void ResetValues()
    {
        battleActive = false;
        spawningKit = false;
        currentWaveKit = null;
        waveTimer = 0;
    }

    public void PlayerDied()
    {
        ResetValues();
        wavesPassed = 0;
    }
}
