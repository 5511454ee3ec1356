/// <summary>
/// The four player upgrades, in the order of the upgrade menu's tabs.
/// </summary>
public enum AttributeType
{
    Damage,
    BatteryLength,
    BatteryLife,
    CriticalHit
}
