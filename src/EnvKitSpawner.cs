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
    [SerializeField] private int kitsPerEnvironment = 10;

    [Header("Boss Minigame Kits")]
    [SerializeField] private EnvKitData bossMinigameKits;

    [HideInInspector] public EnvironmentType currentEnvironmentType;

    private int kitsInEnvironment = 0;
    private bool bossMinigame = false;

    public EnvKitSpawner() { kitLength = 20.0f; kitsAhead = 5; startOffset = -20.0f; }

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

    public override void EORReset()
    {
        base.EORReset();
        kitsInEnvironment = 0;
        bossMinigame = false;
        currentEnvironmentType = DesignManager.Instance.startingEnvironment;
    }

    protected override void CheckForNewKit()
    {
        FillAndPopKits();
    }

    protected override GameObject ChooseKit()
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
        return LayKit(_kitToSpawn);
    }
}
