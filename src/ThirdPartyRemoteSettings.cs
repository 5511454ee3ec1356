/*
 * Holds six fixed ad schemes and tracks which one is current. Each scheme maps the same six
 * AdsPositions to a SpecialAdsConfig of ad type and two probabilities. currentAdsScheme starts at
 * scheme 0. OnRemoteSettingUpdated swaps it for the scheme whose array index matches a number
 * string, then notifies onRemoteSettingInit subscribers. Schemes 2 to 5 are all Native, and the
 * first three positions show with probability 0.3, 0.5, 0.7 and 1 in turn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


#region info
/// <summary>
/// Plain data holder for one position's ad setup; the constructor only copies its three arguments
/// into public fields that stay writable afterwards.
/// </summary>
public class SpecialAdsConfig
{
    public AdsType adsType;
    public float probabilityShow;
    /// <summary>
    /// This is 0 in schemes 0 and 1, except for the two interstitials in scheme 1, and 0.15
    /// everywhere in schemes 2 to 5.
    /// </summary>
    public float probabilityFullScreen;
    public SpecialAdsConfig(AdsType adsType, float probabilityShow, float probabilityFullScreen)
    {
        this.adsType = adsType;
        this.probabilityShow = probabilityShow;
        this.probabilityFullScreen = probabilityFullScreen;
    }
}


#endregion
public class ThirdPartyRemoteSettings : MonoBehaviour
{
    public static int AdsScheme = 0;

    /// <summary>
    /// This is raised with no arguments after each scheme switch; it stays null until something
    /// subscribes, which is why the call site checks it.
    /// </summary>
    public static Action onRemoteSettingInit;
    #region all scheme ads
    //====ADS====\\

    public static Dictionary<AdsPositions, SpecialAdsConfig>[] adsConfigs = new Dictionary<AdsPositions, SpecialAdsConfig>[]
    {
        new Dictionary<AdsPositions, SpecialAdsConfig>//0 default
        {
            {AdsPositions.GameOverDoubleReward , new SpecialAdsConfig(AdsType.Video, 0, 0) },
            {AdsPositions.OwlReward , new SpecialAdsConfig(AdsType.Native, 0, 0) },
            {AdsPositions.GameOverInterstitial, new SpecialAdsConfig(AdsType.Native, 1, 0) },
            {AdsPositions.PauseInterstitial ,new SpecialAdsConfig(AdsType.Native, 1, 0) },
            {AdsPositions.OfflineIncomeReward, new SpecialAdsConfig(AdsType.Native, 0, 0) },
            {AdsPositions.Trial , new SpecialAdsConfig(AdsType.Native, 0, 0) },
        },
        new Dictionary<AdsPositions, SpecialAdsConfig>//1 Control Ads
        {
            {AdsPositions.GameOverDoubleReward , new SpecialAdsConfig(AdsType.Video, 1, 0) },
            {AdsPositions.OwlReward , new SpecialAdsConfig(AdsType.Video, 1, 0) },
            {AdsPositions.GameOverInterstitial, new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.PauseInterstitial ,new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.OfflineIncomeReward, new SpecialAdsConfig(AdsType.Video, 1, 0) },
            {AdsPositions.Trial , new SpecialAdsConfig(AdsType.Video, 1, 0) },
        },
         new Dictionary<AdsPositions, SpecialAdsConfig>//2
        {
            {AdsPositions.GameOverDoubleReward , new SpecialAdsConfig(AdsType.Native, 0.3f, 0.15f)},
            {AdsPositions.OwlReward , new SpecialAdsConfig(AdsType.Native, 0.3f, 0.15f) },
            {AdsPositions.GameOverInterstitial, new SpecialAdsConfig(AdsType.Native, 0.3f, 0.15f) },
            {AdsPositions.PauseInterstitial ,new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.OfflineIncomeReward, new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.Trial , new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
        },
         new Dictionary<AdsPositions, SpecialAdsConfig>//3
        {
            {AdsPositions.GameOverDoubleReward , new SpecialAdsConfig(AdsType.Native, 0.5f, 0.15f)},
            {AdsPositions.OwlReward , new SpecialAdsConfig(AdsType.Native, 0.5f, 0.15f) },
            {AdsPositions.GameOverInterstitial, new SpecialAdsConfig(AdsType.Native, 0.5f, 0.15f) },
            {AdsPositions.PauseInterstitial ,new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.OfflineIncomeReward, new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.Trial , new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
        },
         new Dictionary<AdsPositions, SpecialAdsConfig>//4
        {
            {AdsPositions.GameOverDoubleReward , new SpecialAdsConfig(AdsType.Native, 0.7f, 0.15f)},
            {AdsPositions.OwlReward , new SpecialAdsConfig(AdsType.Native, 0.7f, 0.15f) },
            {AdsPositions.GameOverInterstitial, new SpecialAdsConfig(AdsType.Native, 0.7f, 0.15f) },
            {AdsPositions.PauseInterstitial ,new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.OfflineIncomeReward, new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.Trial , new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
        },
         new Dictionary<AdsPositions, SpecialAdsConfig>//5
        {
            {AdsPositions.GameOverDoubleReward , new SpecialAdsConfig(AdsType.Native, 1, 0.15f)},
            {AdsPositions.OwlReward , new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.GameOverInterstitial, new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.PauseInterstitial ,new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.OfflineIncomeReward, new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
            {AdsPositions.Trial , new SpecialAdsConfig(AdsType.Native, 1, 0.15f) },
        }
    };
    /// <summary>
    /// This refers to one of the adsConfigs dictionaries rather than a copy, so edits made through
    /// it also change that scheme inside the array.
    /// </summary>
    public static Dictionary<AdsPositions, SpecialAdsConfig> currentAdsScheme = adsConfigs[0];

    #endregion


    /// <summary>
    /// The string must parse as an integer from 0 to 5. A non-numeric value makes int.Parse throw
    /// FormatException, and an out-of-range one throws IndexOutOfRangeException; either way this
    /// happens before currentAdsScheme changes or any listener runs. For example, "4" selects the
    /// scheme whose first three positions show Native ads with probability 0.7.
    /// </summary>
    private void OnRemoteSettingUpdated(string schemeNumber)
    {

        currentAdsScheme = adsConfigs[int.Parse(schemeNumber)];

        if (onRemoteSettingInit != null)
            onRemoteSettingInit.Invoke();
    }


    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
