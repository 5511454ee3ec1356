/// <summary>
/// The themes the environment kits are grouped by. Each one used needs its kits and tint colours.
/// </summary>
public enum EnvironmentType
{
    Graveyard,
    Forest,
    Swamp
}
