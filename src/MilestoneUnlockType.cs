/// <summary>
/// Whether a milestone unlocks a character or a torch.
/// </summary>
public enum MilestoneUnlockType
{
    Character,
    Torch
}
