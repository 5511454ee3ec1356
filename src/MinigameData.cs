using System;

/// <summary>
/// What a minigame round is played with: its type, the upgrade levels that replace the player's
/// own for the round, and the obstacle kit difficulty.
/// </summary>
[Serializable]
public class MinigameData
{
    public MinigameType minigameType;

    public int damageOverride;
    public int lengthOverride;
    public int lifeOverride;
    public int criticalOverride;

    public ObsKitDifficulty minigameDifficulty;
}
