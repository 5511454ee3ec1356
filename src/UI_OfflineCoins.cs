/*
 * Shows the offline earnings held in the static lastOfflineCoins and lets the player claim them
 * once per enable, either at the plain amount or tripled after a rewarded video. Enabling the
 * panel checks ad readiness, resets the claim guard, reads the subscription flag and fills the
 * texts. While no ad is ready, CheckForRewardedAd requests one and re-invokes itself every two
 * seconds until OnDisable cancels it.
 */
using Keiwando.BigInteger;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_OfflineCoins : MonoBehaviour
{
    [SerializeField] private ParticleSystem collectCoinPFX;
    [SerializeField] private Button doubleCoinsButton;
    [SerializeField] private GameObject fairy;

    [Header("Text Hookups")]
    [SerializeField] private Text youEarnedText;
    [SerializeField] private Text claimText;
    [SerializeField] private Text claimTripleText;

    [Header("Subscription Hookups")]
    [SerializeField] private GameObject subscriptionContainer;
    [SerializeField] private Text subscriptionCurrencyText;

    private bool coinsCollected;

    private void OnEnable()
    {
        CheckForRewardedAd();
        coinsCollected = false;
        // Must run before SetCoinValues, which reads hasSubscription to show or hide the
        // subscription container.
        CheckForSubscription();
        SetCoinValues();

        if (GameManager.IsCurrentGameState(GameState.Menu))
        {
            // In the menu state the main menu is brought up behind this panel. Achievements and
            // store are closed first when the menu was not already the visible screen.
            if (!PanelManager.Instance.IsScreenEnabled(PanelID.MainMenu))
            {
                PanelManager.Instance.DisableScreen(PanelID.Achievements);
                PanelManager.Instance.DisableScreen(PanelID.Store);
            }

            PanelManager.Instance.EnableScreen(PanelID.MainMenu);
        }

        // A remote Halloween flag, false by default, hides the fairy.
        bool isHalloween = RemoteSettingsHandler.GetBool("Halloween", false);

        if(isHalloween)
        {
            fairy.SetActive(false);
        }
    }

    public void CheckForSubscription()
    {
        hasSubscription = GameManager.IsSubscriptionActive;
    }

    private void OnDisable()
    {
        CancelInvoke("CheckForRewardedAd");
        GameManager.Instance.ShowUpgradesFTUEIfNeccessary();
    }

    private void CheckForRewardedAd()
    {
        bool incentivizedReady = false;
        incentivizedReady = AdManager.IncentivizedAdAvaialable();
        doubleCoinsButton.gameObject.SetActive(incentivizedReady);
        doubleCoinsButton.interactable = incentivizedReady;
        doubleCoinsButton.GetComponent<Animator>().SetBool("Inactive", !incentivizedReady);

        if(incentivizedReady)
        {
            EventPush.PushEvent("OfflineCoinShow");
        }
     
        // When no ad is ready, one is requested and the check runs again in two seconds, looping
        // until an ad is ready or the panel is disabled.
        if (!incentivizedReady)
        {
            AdManager.RequestIncentivizedAd();
            Invoke("CheckForRewardedAd", 2f);
        }
    }

    public void CollectCoins(int _index)
    {
        // Stops a second credit, for example when another ad callback or tap arrives after a
        // claim.
        if (coinsCollected)
        {
            return;
        }

        // Index 1 is the ad-backed triple claim and any other index pays the plain amount, so 200
        // offline coins credit either 600 or 200.
        bool x3_triggered = _index == 1;

        if(x3_triggered)
        {
            GameManager.previousAdWatchTime = DateTime.Now;
            GameManager.adWaiting = false;
        }

        if (x3_triggered)
        {
            CurrencyManager.AddCurrency(lastOfflineCoins * 3);
        }
        else
        {
            CurrencyManager.AddCurrency(lastOfflineCoins);
        }

        PlayCollectPFX();
        GameManager.awaitingAdPlay = true;
        coinsCollected = true;
        AudioController.Play("UI_NewStage");
        PanelManager.Instance.DisableScreen(PanelID.OfflineCoins);
    }

    public void PlayAdForDouble()
    {
        EventPush.PushEvent("OfflineCoinClick");

        Dictionary<string, object> customPayload = new Dictionary<string, object>
        {
            { "Reward_Type", "Offline Coins Triple" }
        };
        AnalyticsManager.PayloadCustomEvent("rewarded_ad", customPayload);

        AdsType extraOfflineCoinsAdsType = ThirdPartyRemoteSettings.currentAdsScheme[AdsPositions.OfflineIncomeReward].adsType;

        // The first callback claims triple, the second only logs a failure, and the third claims
        // the plain amount.
        AdManager.ShowVideoAd(
            delegate 
            {
                CollectCoins(1);
            }, 
            delegate 
            {
                Debug.Log("Ad Failed");
            },
            delegate
            {
                CollectCoins(0);
            });
    }

    /// <summary>
    /// Shared amount that SetCoinValues displays and CollectCoins credits; it must hold the
    /// earnings before the panel is enabled.
    /// </summary>
    public static Keiwando.BigInteger.BigInteger lastOfflineCoins;

    public void PlayCollectPFX()
    {
        collectCoinPFX.Play();
    }

    private bool hasSubscription;

    public void SetCoinValues()
    {
        string formattedCurrency = GameManager.Instance.GetCurrencyForUI(lastOfflineCoins);
        youEarnedText.text = formattedCurrency;
        claimText.text = formattedCurrency;
        Keiwando.BigInteger.BigInteger triple = lastOfflineCoins * 3;
        claimTripleText.text = GameManager.Instance.GetCurrencyForUI(triple);

        if (subscriptionContainer != null)
        {
            if (hasSubscription)
            {
                subscriptionContainer.SetActive(true);

                if(subscriptionCurrencyText != null)
                {
                    // Passes the offline coins with a factor of 0.75 to
                    // GameManager.MultiplierBigIntByFloat for the subscription text.
                    subscriptionCurrencyText.text = string.Empty + GameManager.MultiplierBigIntByFloat(lastOfflineCoins, 0.75f);
                }
            }
            else
            {
                subscriptionContainer.SetActive(false);
            }
        }
    }
}
