using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the obstacle kits along the run at the global kit difficulty and selects their spawners:
/// each spawner spawns its enemy, except one that spawns a chest or power-up when one is due. Also
/// lays the boss wave kits for MinibossManager.
/// </summary>
public class ObsKitSpawner : BaseKitSpawner
{
    public static ObsKitSpawner Instance = null;

    [Header("Obstacle Kits")]
    [SerializeField] private GameObject[] obsKits;

    [Header("Boss Wave Kits")]
    [SerializeField] private GameObject[] bossKits;
    [SerializeField] private float bossKitDistance = 15.0f;

    private float powerupTimer;

    public ObsKitSpawner() { kitLength = 30.0f; kitsAhead = 3; startOffset = 30.0f; }

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public override void SpawnInitialKits()
    {
        EORReset();
        FillKitsAhead();
    }

    public override void EORReset()
    {
        base.EORReset();
        powerupTimer = Random.Range(DesignManager.Instance.powerupFrequencyMin, DesignManager.Instance.powerupFrequencyMax);
    }

    protected override void CheckForNewKit()
    {
        // Chests and power-ups come due after some seconds of running
        DesignManager.Instance.chestTimer -= Time.deltaTime;
        powerupTimer -= Time.deltaTime;

        FillAndPopKits();
    }

    /// <summary>
    /// A random kit no harder than the global kit difficulty, or any kit when none is that easy.
    /// </summary>
    protected override GameObject ChooseKit()
    {
        List<GameObject> candidates = new List<GameObject>();
        for (int i = 0; i < obsKits.Length; i++)
        {
            if (obsKits[i].GetComponent<OBSKit>().difficulty <= DesignManager.Instance.globalKitDifficulty)
            {
                candidates.Add(obsKits[i]);
            }
        }

        if (candidates.Count == 0)
        {
            candidates.AddRange(obsKits);
        }

        return candidates[Random.Range(0, candidates.Count)];
    }

    protected override void SetUpKit(GameObject _kit)
    {
        OBSKit kit = _kit.GetComponent<OBSKit>();
        kit.currentDifficulty = DesignManager.Instance.globalKitDifficulty;

        EnemySpawner[] spawners = kit.spawners;
        if (spawners.Length == 0)
            return;

        // One spawner of the kit may carry a due special item, if the design has its prefab
        int specialIndex = -1;
        SpecialType specialType = SpecialType.Chest;
        if (DesignManager.Instance.chestTimer <= 0 && DesignManager.specialItemPrefabs.ContainsKey(SpecialType.Chest))
        {
            specialIndex = Random.Range(0, spawners.Length);
            DesignManager.Instance.SetChestTimer();
        }
        else if (powerupTimer <= 0 && DesignManager.specialItemPrefabs.ContainsKey(SpecialType.Powerup))
        {
            specialIndex = Random.Range(0, spawners.Length);
            specialType = SpecialType.Powerup;
            powerupTimer = Random.Range(DesignManager.Instance.powerupFrequencyMin, DesignManager.Instance.powerupFrequencyMax);
        }

        for (int i = 0; i < spawners.Length; i++)
        {
            if (i == specialIndex)
            {
                spawners[i].spawningSpecial = true;
                spawners[i].SelectForSpecial(specialType);
            }
            else
            {
                spawners[i].SelectForSpawn();
            }
        }
    }

    /// <summary>
    /// Lays a boss wave kit just ahead of the player with every spawner selected; they spawn on
    /// their boss countdown.
    /// </summary>
    public OBSKit SpawnBossKit()
    {
        OBSKit kit = SpawnKit(bossKits[Random.Range(0, bossKits.Length)], true).GetComponent<OBSKit>();
        kit.currentDifficulty = DesignManager.Instance.globalKitDifficulty;

        for (int i = 0; i < kit.spawners.Length; i++)
        {
            kit.spawners[i].SelectForSpawn();
        }

        return kit;
    }

    /// <summary>
    /// Lays the kit at the end of the run's kits, or with _overridePosition bossKitDistance ahead of
    /// the player without moving the end of the run.
    /// </summary>
    protected override GameObject SpawnKit(GameObject _kitToSpawn, bool _overridePosition = false)
    {
        return LayKit(_kitToSpawn, _overridePosition ? Player.Instance.GetNodePositon().z + bossKitDistance : null);
    }

    /// <summary>
    /// Kits go back to their stack with their spawners reset.
    /// </summary>
    protected override void PopKit(int _index = 0)
    {
        activeKits[_index].GetComponent<OBSKit>().ResetKit();
        base.PopKit(_index);
    }
}
