using UnityEngine;

/// <summary>
/// Lays the scenery kits along the run, one environment at a time. After kitsPerEnvironment kits
/// the next environment's transition kit is laid and the fog moves to that environment's colour.
/// </summary>
public class EnvKitSpawner : BaseKitSpawner
{
    public static EnvKitSpawner Instance = null;

    [Header("Environment Kits")]
    [SerializeField] private EnvKitData[] envKits;
    [SerializeField] private TransitionKit[] transitionKits;

    [Header("Boss Minigame Kits")]
    [SerializeField] private EnvKitData bossMinigameKits;

    [Header("Kit Placement")]
    [SerializeField] private float kitLength = 20.0f;
    [SerializeField] private int kitsAhead = 5;
    [SerializeField] private float startOffset = -20.0f;
    [SerializeField] private int kitsPerEnvironment = 10;

    [HideInInspector] public EnvironmentType currentEnvironmentType;

    private float nextKitPosition;
    private int kitsInEnvironment = 0;
    private bool bossMinigame = false;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public override void SpawnInitialKits()
    {
        EORReset();
        FillKitsAhead();
    }

    /// <summary>
    /// The boss minigame stays in one arena environment for the whole round.
    /// </summary>
    public void SpawnInitialBossMinigameKits()
    {
        EORReset();
        bossMinigame = true;
        currentEnvironmentType = bossMinigameKits.envType;
        FillKitsAhead();
    }

    public void EORReset()
    {
        for (int i = activeKits.Count - 1; i > -1; i--)
        {
            PopKit(i);
        }

        nextKitPosition = startOffset;
        kitsInEnvironment = 0;
        bossMinigame = false;
        currentEnvironmentType = DesignManager.Instance.startingEnvironment;
    }

    protected override void CheckForNewKit()
    {
        FillKitsAhead();

        // Kits a whole kit length behind the player go back to their stacks
        float playerPosition = Player.Instance.GetNodePositon().z;
        while (activeKits.Count > 0 && activeKits[0].transform.position.z + kitLength < playerPosition - kitLength)
        {
            PopKit();
        }
    }

    private void FillKitsAhead()
    {
        float playerPosition = Player.Instance.GetNodePositon().z;
        while (nextKitPosition < playerPosition + kitLength * kitsAhead)
        {
            SpawnKit(GetNextKit());
        }
    }

    private GameObject GetNextKit()
    {
        if (bossMinigame)
        {
            return bossMinigameKits.kits[Random.Range(0, bossMinigameKits.kits.Length)];
        }

        EnvKitData currentData = GetEnvKitData(currentEnvironmentType);

        if (kitsInEnvironment >= kitsPerEnvironment && envKits.Length > 1)
        {
            // Move on to the next environment in the list, starting with its transition kit
            int index = System.Array.IndexOf(envKits, currentData);
            currentData = envKits[(index + 1) % envKits.Length];
            currentEnvironmentType = currentData.envType;
            kitsInEnvironment = 0;

            GameManager.Instance.ChangeFogColour(currentEnvironmentType);

            for (int i = 0; i < transitionKits.Length; i++)
            {
                if (transitionKits[i].envType == currentEnvironmentType)
                {
                    return transitionKits[i].kit;
                }
            }
        }

        kitsInEnvironment++;
        return currentData.kits[Random.Range(0, currentData.kits.Length)];
    }

    private EnvKitData GetEnvKitData(EnvironmentType _type)
    {
        for (int i = 0; i < envKits.Length; i++)
        {
            if (envKits[i].envType == _type)
            {
                return envKits[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Lays the kit at the end of the run's kits. Environment kits always go there, so
    /// _overridePosition changes nothing here.
    /// </summary>
    protected override GameObject SpawnKit(GameObject _kitToSpawn, bool _overridePosition = false)
    {
        if (!recycleStacks.ContainsKey(_kitToSpawn.name))
        {
            recycleStacks.Add(_kitToSpawn.name, new RecycleStack());
        }

        GameObject kit = recycleStacks[_kitToSpawn.name].RetrieveOrCreate(_kitToSpawn, true);
        kit.transform.SetParent(kitParent);
        kit.transform.position = new Vector3(0, 0, nextKitPosition);
        nextKitPosition += kitLength;

        activeKits.Add(kit);
        return kit;
    }
}
