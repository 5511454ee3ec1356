/// <summary>
/// The two states a chest can be in: idle or stunned.
/// </summary>
public enum ChestState
{
    Idle,
    Stunned
}
