/// <summary>
/// One entry a panel; PanelManager.panels is indexed by these values, so its order must match.
/// </summary>
public enum PanelID
{
    MainMenu,
    EOR,
    FTUE,
    HUD,
    Pause,
    Achievements,
    Store,
    Splash,
    OfflineCoins,
    Loading,
    LineReward,
    Duels,
    Distance,
    Upgrades,
    Tutorial,
    SpinningWheel,
    Settings,
    Popups
}
