/*
 * Runs the end-of-round screen. On enable it reads the subscription state, animates the jackpot
 * bar and chooses between the double-coins and jackpot ad buttons. It then resets the collected
 * flag, fills in the coin and minigame texts, and decides whether the incentivized share reward is
 * offered. Coin collection goes through CollectCoins, called directly or from an ad's callbacks,
 * and waits for the cross-promo icon to be removed first when one exists. While no rewarded ad is
 * loaded, the screen checks again every 2 seconds through Invoke until it is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_EOR : MonoBehaviour
{
    [Header("Jackpot")]
    [SerializeField] private Slider       jackpotFill         = null;
    [SerializeField] private Animator     jackpotAnimator     = null;
    [SerializeField] private GameObject   jackpotBar          = null;
    [SerializeField] private GameObject   doubleBtnContainer  = null;
    [SerializeField] private GameObject   jackpotBtnContainer = null;
    [SerializeField] private ParticleSystem collectCoinPFX    = null;
    /// <summary>
    /// Reset on each enable; once set, later collection calls do nothing.
    /// </summary>
    private bool coinsCollected = false;

    [Header("Ad Related Buttons")]
    [SerializeField] private Button doubleCoinsButton   = null;
    [SerializeField] private Button jackpotButton       = null;


    [Header("Text Hookups")]
    [SerializeField] private Text youEarnedText         = null;
    [SerializeField] private Text claimText             = null;
    [SerializeField] private Text tripleText            = null;
    [SerializeField] private Text titleText             = null;
    
    [Header("Subscription Hookups")]
    [SerializeField] private GameObject     subscriptionContainer       = null;
    [SerializeField] private Text           subscriptionCurrencyText    = null;
    private bool                            subscribed                  = false;

    [Header("Minigame Hookup")]
    [SerializeField] private GameObject     wavesContainer      = null;
    [SerializeField] private GameObject     distanceContainer   = null;
    [SerializeField] private Text           wavesClearedText    = null;
    [SerializeField] private Text           distanceTravelledText = null;

    [Header("Share Button")]
    [SerializeField] private GameObject     shareButton         = null;
    [SerializeField] private GameObject[]   incentivizedShareContent = null;
    /// <summary>
    /// Computed when the share offer comes due and granted by ShareReward.
    /// </summary>
    private Keiwando.BigInteger.BigInteger  shareReward;
    public bool                             shareRewardReady    = false;

    private void OnEnable()
    {
        // Must run before SetEORCoinValue, which reads the subscribed flag set here.
        CheckForSubscription();
        UpdateJackpot();
        CheckForRewardedAd();
        coinsCollected = false;
        titleText.text = LocManager.instance.Get(LocIDs.EOR_Title);
        // CheckForMinigame then sets the title again, choosing the boss-battle title for
        // BossBattle rounds.
        SetEORCoinValue();
        bool showShare = CheckForMinigame();
        

        // The share reward is offered once the saved share time has been reached; ShareReward
        // stores a new time after granting it.
        if (System.DateTime.Now >= SaveData.GetIncentiveShareTime())
        {            
            shareReward = Player.Instance.upgradeSystem.CalculateRewardForOwl();
            for (int i = 0; i < incentivizedShareContent.Length; i++)
            {
                incentivizedShareContent[i].SetActive(true);
            }
            shareRewardReady = true;
        }
        else
        {
            for (int i = 0; i < incentivizedShareContent.Length; i++)
            {
                incentivizedShareContent[i].SetActive(false);
            }
            shareRewardReady = false;
        }

    }

    private void OnDisable()
    {
        // Stops the two-second check that CheckForRewardedAd schedules, so it does not keep
        // running while the screen is hidden.
        CancelInvoke("CheckForRewardedAd");
    }

    public void CheckForSubscription()
    {
        subscribed = GameManager.IsSubscriptionActive;
    }


    public void ShareReward()
    {
        // shareRewardReady limits the reward to one grant per offer; later presses only send the
        // non-reward event.
        if (shareRewardReady)
        {
            EventPush.PushEvent("SocialRewardShareClick");
            CurrencyManager.AddCurrency(shareReward);
            PlayCollectPFX();
            for (int i = 0; i < incentivizedShareContent.Length; i++)
            {
                incentivizedShareContent[i].SetActive(false);
            }
            SaveData.SetIncentiveShareTime();
            shareRewardReady = false;
        }
        else
        {
            EventPush.PushEvent("SocialNonRewardShareClick");
        }
    }

    public void SetEORCoinValue()
    {
        string rewardString = GameManager.Instance.GetCurrencyForUI(GameManager.Instance.CoinsEarnedThisRound);
        youEarnedText.text = rewardString;
        claimText.text = rewardString;
        // The triple label shows three times this round's coins, e.g. 40 earned gives 120.
        tripleText.text = GameManager.Instance.GetCurrencyForUI(GameManager.Instance.CoinsEarnedThisRound * 3);

        if (subscriptionContainer != null)
        {
            if (subscribed)
            {
                subscriptionContainer.SetActive(true);
                if (subscriptionCurrencyText != null)
                {
                    // Subscribers see half of this round's coins in this label, e.g. 40 earned
                    // shows 20.
                    subscriptionCurrencyText.text = string.Empty + (GameManager.Instance.CoinsEarnedThisRound / 2);
                }
            }
            else
            {
                subscriptionContainer.SetActive(false);
            }
        }
    }

    public bool CheckForMinigame()
    {
        // The return value only reports whether duels are in the SubmitScore state; the share
        // button is hidden either way.
        bool showShare = DuelsManager.startState == DuelsManager.StartStates.SubmitScore;
        shareButton.SetActive(false);
        wavesContainer.SetActive(MinigameManager.currentMinigame == MinigameType.BossBattle);
        distanceContainer.SetActive(MinigameManager.currentMinigame == MinigameType.Horde);
        wavesClearedText.text       = MinibossManager.wavesPassed.ToString();
        distanceTravelledText.text  = GameManager.Instance.DistanceThisRound.ToString();
        
        if (MinigameManager.currentMinigame == MinigameType.BossBattle)
        {
            titleText.text = LocManager.instance.Get(LocIDs.EOR_Title_BossBattle);
        }
        else
        {
            titleText.text = LocManager.instance.Get(LocIDs.EOR_Title);
        }

        return showShare;
    }

    public void RestartGame()
    {
        // Ignored while GameManager.awaitingAdPlay is set.
        if (GameManager.awaitingAdPlay)
            return;

        GameManager.Instance.StartGame();
        PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.HUD);
    }

    public void ReturnToMenu()
    {
        GameManager.Instance.ReturnToMenu(PanelID.EOR, true);
    }

    private void CheckForRewardedAd()
    {
        bool incentivizedAvailable = AdManager.IncentivizedAdAvaialable();

        // The jackpot state decides whether the double-coins button or the jackpot button is
        // shown; OnEnable has already updated the jackpot bar.
        doubleCoinsButton.gameObject.SetActive(incentivizedAvailable && !IsJackpot());
        jackpotButton.gameObject.SetActive(incentivizedAvailable && IsJackpot());
        jackpotBar.SetActive(incentivizedAvailable);

        doubleCoinsButton.interactable  = incentivizedAvailable && !IsJackpot();
        jackpotButton.interactable      = incentivizedAvailable && IsJackpot();

        // Both buttons' animators are told whether any rewarded ad is ready, whichever of the two
        // is shown.
        doubleCoinsButton.GetComponent<Animator>().SetBool("Inactive", !incentivizedAvailable);
        jackpotButton.GetComponent<Animator>().SetBool("Inactive", !incentivizedAvailable);

        // With no rewarded ad ready, it requests one and checks again every 2 seconds until one
        // becomes available or the screen closes.
        if (!incentivizedAvailable)
        {
            AdManager.RequestIncentivizedAd();
            Invoke("CheckForRewardedAd", 2f);
        }
    }

    public void CollectCoins(int _index)
    {
        // When a cross-promo icon exists, collection runs only in the callback for its removal.
        if (CrossPromoPopUp.instance != null)
        {
            CrossPromoPopUp.instance.RemoveSmallIcon(() => {
                CollectCoinsAfterIconClosed(_index);
            });
        }
        else
        {
            CollectCoinsAfterIconClosed(_index);
        }
    }

    void CollectCoinsAfterIconClosed(int _index)
    {
        // Stops a second collection in the same showing, for example a button press after an ad
        // has already collected.
        if (coinsCollected)
        {
            return;
        }

        // Index 1 is the doubled claim made after a completed ad and also records the ad watch
        // time and clears the waiting flag; any other index claims the base amount.
        bool claimWithDoubleReward = _index == 1;

        if (claimWithDoubleReward)
        {
            GameManager.previousAdWatchTime = System.DateTime.Now;
            GameManager.adWaiting = false;
        }

        GameManager.Instance.CollectCoins(claimWithDoubleReward);
        coinsCollected = true;
        AudioController.Play("UI_NewStage");
    }

    public void PlayAdForDouble()
    {
        EventPush.PushEvent("AdTripleCoinClick");
        System.Collections.Generic.Dictionary<string, object> eventData = new System.Collections.Generic.Dictionary<string, object>();
        eventData.Add("Reward_Type", "EOR Triple");
        AnalyticsManager.PayloadCustomEvent("rewarded_ad", eventData);

        AdsType adsType = ThirdPartyRemoteSettings.currentAdsScheme[AdsPositions.GameOverDoubleReward].adsType;

        if (CrossPromoPopUp.instance != null)
        {
            CrossPromoPopUp.instance.RemoveSmallIcon(() => {
                AdManager.ShowVideoAd(() => {
                    // Of the ad callbacks, the first collects with index 1, the second only logs,
                    // so nothing is collected and the buttons stay usable, and the third collects
                    // with index 0.
                    CollectCoins(1);
                }, () => {
                    Debug.Log("Ad Failed");
                }, () => {
                    CollectCoins(0);
                });
            });
        }
        else
        {
            AdManager.ShowVideoAd(() => {
                CollectCoins(1);
            }, () => {
                Debug.Log("Ad Failed");
            }, () => {
                CollectCoins(0);
            });
        }

    }

    public void PlayCollectPFX()
    {
        collectCoinPFX.Play();
    }

    public void OpenJackpot()
    {
        EventPush.PushEvent("JackpotClick");
        // The jackpot popup is queued through PopupWindowUI, after the cross-promo icon is removed
        // when one exists.
        System.Action openPopup = () => {
            PopupMessageBase.PopupInfo popupInfo = new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, LocIDs.None, PopupWindowContainer.PopupIDs.Jackpot, null, null, null);
            PopupWindowUI.instance.PopupOrQueue(popupInfo);
        };

        if (CrossPromoPopUp.instance != null)
            CrossPromoPopUp.instance.RemoveSmallIcon(openPopup);
        else
            openPopup();
    }

    private void UpdateJackpot() {

        // Update Value
        float jackpot = SaveData.GetCurrentJackpot();

        // Any count other than the threshold animates the bar from the previous count to the
        // current one, e.g. counts 2 to 3 with a threshold of 5 fill from 0.4 to 0.6; at exactly
        // the threshold the bar is filled at once.
        if (jackpot != DesignManager.Instance.timeUntilJackpot)
        {
            StartCoroutine(LerpJackpotBar(jackpot - 1.0f, jackpot));
        }
        else
        {
            jackpotFill.value = 1.0f;
        }

        // Check if Jackpot
        bool isJackpot = (jackpot >= DesignManager.Instance.timeUntilJackpot);
        Debug.Log("Is jackpot: " + isJackpot);

        // Update State
        doubleBtnContainer.SetActive(!isJackpot);
        jackpotBtnContainer.SetActive(isJackpot);
        jackpotAnimator.SetBool("Inactive", !isJackpot);

        if (isJackpot)
            EventPush.PushEvent("JackpotShow");
        else
            EventPush.PushEvent("AdTripleCoinShow");
        
    }

    private bool IsJackpot()
    {
        float jackpot = SaveData.GetCurrentJackpot();
        // The same test as UpdateJackpot without its side effects, so CheckForRewardedAd can
        // repeat it on each check.
        return (jackpot >= DesignManager.Instance.timeUntilJackpot);
    }

    IEnumerator LerpJackpotBar(float _previous, float _target)
    {
        // A negative starting count, from a saved count of 0, is clamped so the animation starts
        // from an empty bar.
        if (_previous <= 0.0f)
        {
            _previous = 0;
        }

        float percentage = (_previous / DesignManager.Instance.timeUntilJackpot);
        // Mathf.Lerp clamps its fraction to 0..1, so the fill is the count over the threshold,
        // limited to that range.
        jackpotFill.value = Mathf.Lerp(0.0f, 1.0f, percentage);
        float previousVal = jackpotFill.value;

        float time = 1.5f;
        float timer = time;
        percentage = (_target / DesignManager.Instance.timeUntilJackpot);
        float target = Mathf.Lerp(0.0f, 1.0f, percentage);


        while (timer >= 0.0f)
        {
            timer -= Time.deltaTime;
            // Runs for 1.5 seconds, one step per frame; the last step's fraction can go above 1,
            // which Lerp clamps to the target.
            jackpotFill.value = Mathf.Lerp(previousVal, target, (time - timer) / time);
            yield return null;
        }
    }

    public void ResetJackpot() {
        jackpotFill.value = 0;
        jackpotAnimator.SetBool("Inactive", true);
        
    }
}
