/// <summary>
/// This is a plain container with public fields so that JsonUtility can serialise it. The state is
/// kept as its enum name string.
/// </summary>
public class AchievementSaveData {
    /// Our damn star, the achievement state, we need to save this string into Playerprefs'
    public string achievementState;
    /// <summary>
    ///   The trackable amount that is used for accumulative types.
    /// </summary>
    public int savedAmount;
    /// <summary>
    ///     Base Contructor
    /// </summary>
    public AchievementSaveData() {
    }

    /// <summary>
    ///     Write our base achievement save data used for serialized and unserialized
    ///     data.
    /// </summary>
    public void RegisterBaseSaveData(Achievement _achievement) {
        // ToString gives the enum member name, and Achievement.ReadSaveData parses it back by
        // name.
        achievementState = _achievement.AchievementState.ToString();
        savedAmount = _achievement.savedAmount;
    }
}
