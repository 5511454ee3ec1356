/*
 * Runs the jackpot popup. On enable it shows the coins earned this round and offers the watch-ad
 * button only if that amount is above zero. A successful ad sets the Spin trigger and resets the
 * saved jackpot. DetermineJackpot then picks a multiplier and stores the multiplied coins, and
 * RefreshCoinsEarned shows and credits them. RefreshCoinsEarned must therefore follow
 * DetermineJackpot, or it uses the previously stored amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Keiwando.BigInteger;

public class UI_Jackpot : MonoBehaviour
{

    [Header("Animator")]
    [SerializeField] private Animator jackpotAnimator = null;
    [Header("Text Hookup")]
    [SerializeField] private Text jackpotResultText = null;
    [SerializeField] private Text coinsEarnedInRoundText = null;
    [SerializeField] private Text youNeedCoinsText = null;
    [Header("Buttons")]
    [SerializeField] private Button watchAdButton = null;
    [SerializeField] private Button sweetButton = null;
    [SerializeField] private Button dismissButton = null;

    private BigInteger jackPotCoinAmount;

    private void OnEnable()
    {
        coinsEarnedInRoundText.text = GameManager.Instance.GetCurrencyForUI(GameManager.Instance.CoinsEarnedThisRound);

        bool hasCoins = GameManager.Instance.CoinsEarnedThisRound > 0;
        watchAdButton.gameObject.SetActive(hasCoins);
        youNeedCoinsText.gameObject.SetActive(!hasCoins);

        AudioController.Play("Jackpot_Enter");
    }

    public void WatchAd()
    {
        EventPush.PushEvent("AdJackpotClick");

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Reward_Type", "Jackpot");
        AnalyticsManager.PayloadCustomEvent("rewarded_ad", dic);

        AdsType ad = ThirdPartyRemoteSettings.currentAdsScheme[AdsPositions.GameOverDoubleReward].adsType;
        // AdFailed handles both failure callbacks, and it only logs.
        AdManager.ShowVideoAd(AdSuccessful, AdFailed, AdFailed);
    }

    private void AdSuccessful()
    {
        jackpotAnimator.SetTrigger("Spin");
        GameManager.previousAdWatchTime = System.DateTime.Now;
        GameManager.adWaiting = false;
        SaveData.SetCurrentJackpot(0);

        AudioController.Play("Jackpot_Spin");
    }

    private void AdFailed()
    {
        Debug.Log("Ad Failed");
    }

    public void DetermineJackpot()
    {
        float chosenMultiplier = GetReward();

        jackPotCoinAmount = GameManager.MultiplierBigIntByFloat(GameManager.Instance.CoinsEarnedThisRound, chosenMultiplier);

        jackpotResultText.text = "x" + chosenMultiplier.ToString();
    }

    public void RefreshCoinsEarned()
    {
        coinsEarnedInRoundText.text = GameManager.Instance.GetCurrencyForUI(jackPotCoinAmount);
        CurrencyManager.AddCurrency(jackPotCoinAmount);
    }

    public void PopupOff()
    {
        GameManager.Instance.OpenMenuFromJackpot();
        PanelManager.Instance.popupController.PopupCancelled();
    }

    #region Jackpot Generator
    private float GetReward()
{
        // Int arguments pick the integer overload, so the roll is a whole number from 0 to 99.
        float randomNum = UnityEngine.Random.Range(0, 100);
        AudioController.Play("Jackpot_Reveal");
        AudioController.Stop("Jackpot_Spin");
        JackpotData[] jackpotArray = DesignManager.Instance.jackpotData;
        // Entries are tried in array order and the first whose chanceOfJackpot exceeds the roll
        // wins, so the chances act as cumulative thresholds: with 10 then 40, a roll of 25 skips
        // the first and returns the second's multiplier.
        foreach (var e in jackpotArray)
        {
            if (randomNum < e.chanceOfJackpot)
            {
                return e.jackpotMultiplier;
            }
        }
        // If no entry matches, for example a roll of 99 with all chances at or below it, the coins
        // stay unmultiplied.
        return 1f;
    }
    #endregion
}
