using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The owl on the main menu: after enough rounds and a cooldown it comes back and offers coins
/// (CalculateRewardForOwl) for watching a rewarded ad.
/// </summary>
public class OwlLogic : MonoBehaviour
{
    public static OwlLogic Instance = null;

    #region variables
    [Header("Owl on the menu")]
    [SerializeField] private GameObject owl;

    [Header("Ad offer shown after a round")]
    [SerializeField] private GameObject owlAdPopup;
    [SerializeField] private Text rewardText;

    [Header("Rounds and minutes between owls")]
    [SerializeField] private int gamesBetweenOwls = 3;
    [SerializeField] private float minutesBetweenOwls = 5f;
    #endregion

    #region unity functions
    private void Awake()
    {
        if (Instance == null) Instance = this;

        owl.SetActive(false);
        owlAdPopup.SetActive(false);
    }
    #endregion

    #region main functions
    public void ToggleOwlState(bool _state)
    {
        owl.SetActive(_state);

        if (!_state)
            owlAdPopup.SetActive(false);
    }

    /// <summary>
    /// Counts a finished round towards the next owl.
    /// </summary>
    public void PlusGamesForOwl()
    {
        SaveData.PlusWatchOwl(1);
    }

    /// <summary>
    /// Polled each second while the menu shows: the owl appears once it is available.
    /// </summary>
    public void CheckIfOwlAvailable()
    {
        bool available = IsOwlAvailable();

        if (owl.activeSelf != available)
            ToggleOwlState(available);
    }

    /// <summary>
    /// Back on the menu after a round, an available owl offers its ad at once.
    /// </summary>
    public void CheckAutoShowAdPopup()
    {
        if (!IsOwlAvailable())
            return;

        ToggleOwlState(true);
        OpenOwlAdPopup();
    }

    /// <summary>
    /// Tapping the owl opens its offer.
    /// </summary>
    public void OpenOwlAdPopup()
    {
        rewardText.text = GameManager.Instance.GetCurrencyForUI(Player.Instance.upgradeSystem.CalculateRewardForOwl());
        owlAdPopup.SetActive(true);
    }

    public void CloseOwlAdPopup()
    {
        owlAdPopup.SetActive(false);
    }

    public void WatchOwlAd()
    {
        Dictionary<string, object> customPayload = new Dictionary<string, object>
        {
            { "Reward_Type", "Owl" }
        };
        AnalyticsManager.PayloadCustomEvent("rewarded_ad", customPayload);

        AdManager.ShowVideoAd(OwlAdComplete, OwlAdFailed, OwlAdFailed);
    }
    #endregion

    #region sub functions
    private bool IsOwlAvailable()
    {
        if (SaveData.GetOwlTimes() < gamesBetweenOwls)
            return false;

        DateTime lastOwl = DateTime.Parse(SaveData.GetWatchOwlTime());
        return TimeValidator.Instance.GetRealTime().Subtract(lastOwl).TotalMinutes >= minutesBetweenOwls;
    }

    private void OwlAdComplete()
    {
        CurrencyManager.AddCurrency(Player.Instance.upgradeSystem.CalculateRewardForOwl());

        // The owl leaves and starts counting rounds again from now.
        SaveData.SetWatchOwlTimes(0);
        SaveData.SetLastWatchOwlTime(TimeValidator.Instance.GetRealTime().ToString());
        ToggleOwlState(false);
    }

    private void OwlAdFailed()
    {
        Debug.Log("Owl ad failed");
    }
    #endregion
}
