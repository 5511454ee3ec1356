/*
 * Keeps a timed, one-off purchase offer on the menu. The offer's end is stored in SaveData as
 * DateTime ticks taken from TimeValidator's real time, and every refresh compares that stored time
 * with the current real time. RoundEnd sets the end time once. RefreshButtonState, run on Awake,
 * after rounds and once a second while the button shows, hides or shows the button and the window.
 * A purchase goes through IAPManager behind the loading screen, and both callbacks take that
 * screen down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first-purchase offer: once the player reaches the checkpoint level FPP_Level, a one-off pack
/// is offered on the menu for FPP_Duration hours. Buying it stops the interstitials (HasFPP).
/// </summary>
public class FirstPurchasePackage : MonoBehaviour
{
    public static FirstPurchasePackage instance = null;

    public const string FPP_PRODUCT_ID = "ghostpop_fpp";

    #region variables
    [Header("Menu button and its countdown")]
    [SerializeField] private GameObject fppButton;
    [SerializeField] private Text timerText;

    [Header("Offer window")]
    [SerializeField] private GameObject offerWindow;

    private float timerRefresh = 0f;
    #endregion

    #region unity functions
    private void Awake()
    {
        if (instance == null) instance = this;

        offerWindow.SetActive(false);
        // Called on load so that an offer started in an earlier session shows its button straight
        // away.
        RefreshButtonState();
    }

    private void Update()
    {
        if (!fppButton.activeSelf)
            return;

        // Unscaled time keeps the countdown going while the game is paused. Because timerRefresh
        // starts at 0, the first active frame refreshes at once.
        timerRefresh -= Time.unscaledDeltaTime;
        if (timerRefresh > 0f)
            return;

        timerRefresh = 1f;
        RefreshButtonState();
    }
    #endregion

    #region main functions
    /// <summary>
    /// After each round: starts the offer the first time the player is at FPP_Level, and opens it.
    /// </summary>
    public void RoundEnd()
    {
        if (SaveData.IsFPPPurchased())
            return;

        // The offer starts only while no end time is saved. Nothing here clears it, so an expired
        // offer never starts again.
        if (string.IsNullOrEmpty(SaveData.GetFPPEndTime())
            && SaveData.GetCurrentMilestone() >= RemoteSettingsHandler.GetInt(RemoteSettingsHandler.FPPLevel, 3))
        {
            float hours = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.FPPDuration, 24f);
            // With the default 24 hours, an offer started at a round's end expires 24 hours later.
            SaveData.SetFPPEndTime(TimeValidator.Instance.GetRealTime().AddHours(hours).Ticks.ToString());

            AudioController.Play("UI_FPP");
            offerWindow.SetActive(true);
        }

        RefreshButtonState();
    }

    /// <summary>
    /// The button shows while the offer runs and is not bought, with the time it has left.
    /// </summary>
    public void RefreshButtonState()
    {
        string endTime = SaveData.GetFPPEndTime();
        if (SaveData.IsFPPPurchased() || string.IsNullOrEmpty(endTime))
        {
            fppButton.SetActive(false);
            return;
        }

        // Parses the ticks string written by RoundEnd.
        TimeSpan timeLeft = new DateTime(long.Parse(endTime)).Subtract(TimeValidator.Instance.GetRealTime());

        bool running = timeLeft.TotalSeconds > 0;
        fppButton.SetActive(running);

        // For example, 90061 seconds left shows as "25:01:01", because hours are total hours. An
        // expired offer also closes its window.
        if (running)
            timerText.text = Extensions.FormatSecondToTimer((float)timeLeft.TotalSeconds, string.Empty);
        else
            offerWindow.SetActive(false);
    }

    public void OpenOffer()
    {
        offerWindow.SetActive(true);
    }

    public void CloseOffer()
    {
        offerWindow.SetActive(false);
    }

    public void BuyPackage()
    {
        PanelManager.Instance.EnableScreen(PanelID.Loading);
        IAPManager.BuyProduct(FPP_PRODUCT_ID, PurchaseSuccess, PurchaseFailed);
    }
    #endregion

    #region sub functions
    private void PurchaseSuccess(string _message)
    {
        SaveData.SetFPPPurchased();
        // This flag is written next to the save data and saved immediately.
        PlayerPrefs.SetInt("HasFPP", 1);
        PlayerPrefs.Save();

        PanelManager.Instance.DisableScreen(PanelID.Loading);
        offerWindow.SetActive(false);
        RefreshButtonState();
    }

    private void PurchaseFailed(string _message)
    {
        PanelManager.Instance.DisableScreen(PanelID.Loading);

        PopupMessageBase.PopupInfo info = new PopupMessageBase.PopupInfo(LocIDs.Purcahse_Failed, null, LocIDs.Purcahse_Failed, LocIDs.Confirm_Ok, PopupWindowContainer.PopupIDs.Default, null, null, null);
        PopupWindowUI.instance.PopupOrQueue(info);

        Debug.Log("FPP Purchase Failed: " + _message);
    }
    #endregion
}
