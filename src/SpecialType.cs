/// <summary>
/// The special items an obstacle kit's spawner can place instead of an enemy.
/// </summary>
public enum SpecialType
{
    Chest,
    Powerup
}
