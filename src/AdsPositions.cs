/// <summary>
/// The places in the game that show an ad; ThirdPartyRemoteSettings keys its ad schemes by them.
/// </summary>
public enum AdsPositions
{
    GameOverDoubleReward,
    OwlReward,
    GameOverInterstitial,
    PauseInterstitial,
    OfflineIncomeReward,
    Trial
}
