/*
 * Loads every achievement from a CSV resource, restores each one's saved data, and keeps the same
 * objects twice: in an array in CSV row order and in lists keyed by AchievementType. Init must run
 * before the other methods see any achievements; until then the array is empty.
 * RegisterAchievement sends game progress to the achievements of one type. Save writes every
 * achievement's serialized form to SaveData, and the UI reads the array through
 * AchievementsIterator.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the achievements from the CSV, keeps their progress and writes them to the save data.
/// </summary>
public static class AchievementManager
{
    #region Variables ---------------------------------------------------------------
    private const string ACHIEVEMENTS_CSV = "CSV/Achievements";

    /// <summary>
    /// Empty rather than null, so Save, ResetAllAchievements and AchievementReadyForUnlock loop
    /// zero times before Init.
    /// </summary>
    private static Achievement[] achievements = new Achievement[0];
    /// <summary>
    /// Holds the same Achievement objects as the array, so a change made through one is seen
    /// through the other.
    /// </summary>
    private static Dictionary<AchievementType, List<Achievement>> achievementsByType = new Dictionary<AchievementType, List<Achievement>>();

    public static bool IsInitialised { get; private set; }

    public static Achievement[] AchievementsIterator
    {
        get { return achievements; }
    }
    #endregion ----------------------------------------------------------------------

    #region Public Methods ----------------------------------------------------------
    //
    // One achievement a row of the CSV, with its saved state and amount restored
    //
    public static void Init()
    {
        TextAsset asset = Resources.Load<TextAsset>(ACHIEVEMENTS_CSV);
        List<string[]> rows = PSUtils.CSV.PopulateFromCSV(asset, csvHasHeader: true);

        achievements = new Achievement[rows.Count];
        // Cleared so that a second Init does not leave the old achievements in the type lists
        // beside the new ones.
        achievementsByType.Clear();

        for (int i = 0; i < rows.Count; i++)
        {
            Achievement achievement = new Achievement();
            achievement.Init(rows[i]);

            string saveData = SaveData.GetAchievement(achievement.id);
            // Saved data is read only when SaveData returns a non-empty string for this id;
            // otherwise the achievement keeps what Init gave it.
            if (saveData != string.Empty)
                achievement.ReadSaveData(saveData);

            // The type is parsed from the raw row's AchievementType column, separately from
            // whatever Achievement.Init reads.
            AchievementType type = rows[i][(int)Achievement.BaseCSVColumns.AchievementType].ParseEnum<AchievementType>();
            if (!achievementsByType.ContainsKey(type))
                achievementsByType.Add(type, new List<Achievement>());

            achievementsByType[type].Add(achievement);
            achievements[i] = achievement;
        }

        IsInitialised = true;
    }

    //
    // Accumulative achievements add the increment, the others take the value; achievements already
    // complete keep theirs
    //
    public static void RegisterAchievement(AchievementType _type, int _value, int _increment)
    {
        List<Achievement> typeAchievements;
        // A type that no CSV row uses has no list, and the event is ignored.
        if (!achievementsByType.TryGetValue(_type, out typeAchievements))
            return;

        for (int i = 0; i < typeAchievements.Count; i++)
        {
            Achievement achievement = typeAchievements[i];
            if (achievement.AchievementState != AchievementState.Locked)
                continue;

            // Example: with savedAmount 3, an accumulative achievement given increment 2 goes to
            // 5, while a non-accumulative one given value 4 becomes 4 whatever it held.
            if (achievement.isAccumulative)
                achievement.savedAmount += _increment;
            else
                achievement.savedAmount = _value;

            // Refresh runs after every change, so a goal that was just reached can complete here.
            achievement.Refresh();
        }
    }

    public static void Save()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            // Each entry is keyed by the achievement's id, which is how Init finds it again on the
            // next load.
            SaveData.SetAchievement(achievements[i].id, achievements[i].Serialize());
        }
    }

    /// <summary>
    /// Only the in-memory state is reset; nothing is written until Save is called.
    /// </summary>
    public static void ResetAllAchievements()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            achievements[i].SetAchievementState(AchievementState.Locked);
            achievements[i].savedAmount = 0;
        }
    }

    /// <summary>
    /// True while an achievement is complete and its reward not yet claimed
    /// </summary>
    public static bool AchievementReadyForUnlock()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            if (achievements[i].AchievementState == AchievementState.AchievedButNotSeen)
                return true;
        }
        return false;
    }
    #endregion -----------------------------------------------------------------------
}
