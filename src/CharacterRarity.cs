/// <summary>
/// The rarity groups that a store character can belong to.
/// </summary>
public enum CharacterRarity
{
    Common,
    Rare,
    Legendary,
    VIP,
    Halloween
}
