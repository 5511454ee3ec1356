/*
 * Holds the tuning values in one scene instance, reached through Instance. Awake builds two static
 * lookups, environment tints by EnvironmentType and special item prefabs by SpecialType. Awake
 * also subscribes UpdateRemoteVariables to RemoteSettingsHandler, so every later sync overwrites
 * the remote-tuned fields and keeps the current value for any key the config lacks. The score
 * multiplier's inspector value is kept as the base that ResetDesign restores, along with the saved
 * kit difficulty and a new chest timer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's design values in one place. The remote settings tune the prize, chest, power-up,
/// boss and rate-me values when they sync; the rest are the inspector's.
/// </summary>
public class DesignManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. A later instance leaves it unchanged, but still rebuilds
    /// the static lookups and subscribes its own handler.
    /// </summary>
    public static DesignManager Instance = null;

    #region variables
    [Header("Jackpot")]
    public int timeUntilJackpot = 5;
    public JackpotData[] jackpotData = new JackpotData[]
    {
        new JackpotData { chanceOfJackpot = 50, jackpotMultiplier = 2 },
        new JackpotData { chanceOfJackpot = 80, jackpotMultiplier = 3 },
        new JackpotData { chanceOfJackpot = 95, jackpotMultiplier = 5 },
        new JackpotData { chanceOfJackpot = 100, jackpotMultiplier = 10 }
    };

    [Header("Rate Me - games before asking again")]
    public int rateMeLaterCount = 3;

    [Header("Chests")]
    public int chestCoinAmount = 50;
    /// <summary>
    /// The lower and upper bounds, in seconds, for the random pick made in SetChestTimer.
    /// </summary>
    public float chestFrequencyMin = 30f;
    public float chestFrequencyMax = 60f;
    /// <summary>
    /// Hidden from the inspector because SetChestTimer overwrites it.
    /// </summary>
    [HideInInspector] public float chestTimer;

    [Header("Powerups")]
    public float powerupFrequencyMin = 20f;
    public float powerupFrequencyMax = 40f;

    [Header("Colours")]
    public Color coinColour = new Color(1f, 0.84f, 0f, 1f);
    public Color powerColour = new Color(0.3f, 0.8f, 1f, 1f);
    public Color scoreColour = new Color(0.6f, 1f, 0.3f, 1f);

    [Header("Event Prizes - owl reward multipliers and minimums")]
    public float firstPrizeOwlMultiplier = 3f;
    public float secondPrizeOwlMultiplier = 2f;
    public float thirdPrizeOwlMultiplier = 1f;
    public int firstPrizeMinimum = 1000;
    public int secondPrizeMinimum = 500;
    public int thirdPrizeMinimum = 250;

    [Header("Minigames - share of the owl reward a boss wave pays")]
    public float percentageOfOwlForBossMinigame = 0.1f;

    [Header("Score")]
    public int currentScoreMultiplier = 1;
    /// <summary>
    /// Taken in Awake from the inspector value, so that ResetDesign can undo any change made to
    /// currentScoreMultiplier during a run.
    /// </summary>
    private int baseScoreMultiplier;

    [Header("Environment")]
    public EnvironmentType startingEnvironment;
    /// <summary>
    /// Only the environments listed here get a key in tintColours; any other type has no entry.
    /// </summary>
    [SerializeField] private EnvTintColours[] environmentTints = new EnvTintColours[]
    {
        new EnvTintColours
        {
            type = EnvironmentType.Graveyard,
            fogTintColour = new Color(0.16f, 0.2f, 0.3f, 1f),
            pfxTintColour = new Color(0.5f, 0.6f, 0.8f, 1f),
            enemyTintColour = Color.white
        },
        new EnvTintColours
        {
            type = EnvironmentType.Forest,
            fogTintColour = new Color(0.12f, 0.25f, 0.18f, 1f),
            pfxTintColour = new Color(0.5f, 0.8f, 0.5f, 1f),
            enemyTintColour = Color.white
        },
        new EnvTintColours
        {
            type = EnvironmentType.Swamp,
            fogTintColour = new Color(0.2f, 0.22f, 0.12f, 1f),
            pfxTintColour = new Color(0.7f, 0.75f, 0.4f, 1f),
            enemyTintColour = Color.white
        }
    };
    /// <summary>
    /// Static, so the lookup outlives the instance; it is cleared and refilled in every Awake.
    /// </summary>
    public static Dictionary<EnvironmentType, EnvTintColours> tintColours = new Dictionary<EnvironmentType, EnvTintColours>();

    [Header("Kits")]
    public ObsKitDifficulty globalKitDifficulty;

    [Header("Special Items")]
    [SerializeField] private SpecialItem[] specialItems;
    public static Dictionary<SpecialType, GameObject> specialItemPrefabs = new Dictionary<SpecialType, GameObject>();

    [Header("Prefabs")]
    public GameObject characterItemPrefab;
    public GameObject torchItemPrefab;
    public GameObject coinPuffPFX;
    public GameObject chestCoinPFX;
    #endregion

    #region unity functions
    private void Awake()
    {
        if (Instance == null) Instance = this;

        baseScoreMultiplier = currentScoreMultiplier;

        // Cleared first because the static dictionary still holds entries from any earlier Awake.
        tintColours.Clear();
        for (int i = 0; i < environmentTints.Length; i++)
        {
            // Assigning by index means a repeated type keeps its last entry, where Add would
            // throw.
            tintColours[environmentTints[i].type] = environmentTints[i];
        }

        specialItemPrefabs.Clear();
        for (int i = 0; i < specialItems.Length; i++)
        {
            // As with the tints, a later special item with the same type replaces the earlier one.
            specialItemPrefabs[specialItems[i].type] = specialItems[i].itemPrefab;
        }

        // From here on, each raised UpdateRemoteVariables rewrites the remote-tuned fields from
        // the current config.
        RemoteSettingsHandler.UpdateRemoteVariables += UpdateRemoteVariables;
    }
    #endregion

    #region main functions
    private void UpdateRemoteVariables()
    {
        // The inspector values stay as the defaults for any key the remote config does not have.
        chestFrequencyMin = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.ChestFrequencyMin, chestFrequencyMin);
        chestFrequencyMax = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.ChestFrequencyMax, chestFrequencyMax);
        powerupFrequencyMin = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.PowerupFrequencyMin, powerupFrequencyMin);
        powerupFrequencyMax = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.PowerupFrequencyMax, powerupFrequencyMax);

        // A share of the owl reward, so 0.1 pays a boss wave a tenth of it.
        percentageOfOwlForBossMinigame = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.MinigameBossWavePercentage, percentageOfOwlForBossMinigame);

        firstPrizeOwlMultiplier = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.FirstPrizeMultiplier, firstPrizeOwlMultiplier);
        secondPrizeOwlMultiplier = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.SecondPrizeMultiplier, secondPrizeOwlMultiplier);
        thirdPrizeOwlMultiplier = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.ThirdPrizeMultiplier, thirdPrizeOwlMultiplier);
        firstPrizeMinimum = RemoteSettingsHandler.GetInt(RemoteSettingsHandler.FirstPrizeMinimum, firstPrizeMinimum);
        secondPrizeMinimum = RemoteSettingsHandler.GetInt(RemoteSettingsHandler.SecondPrizeMinimum, secondPrizeMinimum);
        thirdPrizeMinimum = RemoteSettingsHandler.GetInt(RemoteSettingsHandler.ThirdPrizeMinimum, thirdPrizeMinimum);

        rateMeLaterCount = RemoteSettingsHandler.GetInt(RemoteSettingsHandler.RateMeLater, rateMeLaterCount);
    }

    public void SetKitDifficulty(int _difficulty)
    {
        // The int is cast directly, so a number outside ObsKitDifficulty's values is stored
        // unchanged.
        globalKitDifficulty = (ObsKitDifficulty)_difficulty;
    }

    /// <summary>
    /// Picks the seconds of running until the next chest may spawn.
    /// </summary>
    public void SetChestTimer()
    {
        // Random.Range on floats includes both ends, so with the defaults 30 and 60 the timer
        // lands anywhere from 30 to 60 seconds.
        chestTimer = Random.Range(chestFrequencyMin, chestFrequencyMax);
    }

    /// <summary>
    /// Puts back what a run changed: the score multiplier, the saved kit difficulty and the chest timer.
    /// </summary>
    public void ResetDesign()
    {
        currentScoreMultiplier = baseScoreMultiplier;
        // The run's difficulty comes from the saved value, replacing any change made through
        // SetKitDifficulty.
        globalKitDifficulty = (ObsKitDifficulty)SaveData.GetCurrentKitDifficulty();
        SetChestTimer();
    }
    #endregion
}
