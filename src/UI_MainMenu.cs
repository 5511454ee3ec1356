/*
 * Drives the main menu panel. Enabling it shows the 3D background, puts the game in the menu
 * state, starts a once-a-second owl check that OnDisable cancels, and refreshes the achievement
 * alert, coin and highscore text, and button visibility. StartGame requests interstitial ads for
 * players without no-ads or a subscription, starts the round, swaps the menu for the HUD and
 * switches the music. Update turns the Escape key into either Payment.Exit or a quit confirmation
 * popup when no blocking screen is open. The remaining public methods route to the store,
 * achievements, leaderboards and popups.
 */
using Keiwando.BigInteger;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MainMenu : MonoBehaviour
{
    [Header("Achievments Alert")]
    [SerializeField] private GameObject achievementAlert;

    [Header("GameObejcts")]
    [SerializeField] private GameObject LeaderboradButton;
    [SerializeField] private GameObject noAdsButton;
    [SerializeField] private GameObject rateUsButton;
    [SerializeField] private GameObject eventsButton;
    [SerializeField] private GameObject subscriptionButton;

    [Header("Text Hookup")]
    public Text coinText;
    [SerializeField] private Text highscoreText;
    [SerializeField] private Text offlineCoinsText;

    [Header("Start Button")]
    [SerializeField] private Button startButton;

    private bool startGamePressed;

    public void Start()
    {
        AudioController.Play("Music_Intro");
        UIManager.UI_Upgrades.CheckIfAnythingAffordable();
    }

    private void OnEnable()
    {
        UI3DBackground.Instance.ToggleVisibility(true);
        GameManager.Instance.SetGameState(GameState.Menu);
        // Polls owl availability at once and then every second; the matching CancelInvoke in
        // OnDisable limits the polling to the time this menu is enabled.
        InvokeRepeating("CheckOwl", 0f, 1f);
        CheckForAchievementAlert();
        SetTextValues();
        SetNoAdsButton();
        CheckForSubscription();

        // The leaderboard and rate-us buttons are hidden on every enable, whatever the save data
        // holds.
        LeaderboradButton.SetActive(false);
        rateUsButton.SetActive(false);

        if (FirstPurchasePackage.instance)
        {
            FirstPurchasePackage.instance.RefreshButtonState();
        }

        // The events button appears only when events are active and the upgrades first-time flow
        // is complete.
        if (!GameManager.eventsActive)
        {
            eventsButton.SetActive(false);
        }
        else
        {
            eventsButton.SetActive(SaveData.ISUpgradesFTUEComplete());
        }

        coinText.text = GameManager.Instance.GetCurrencyForUI(CurrencyManager.CurrentCoins);
        subscriptionButton.SetActive(false);
    }

    private void OnDisable()
    {
        CancelInvoke("CheckOwl");
    }

    private void CheckOwl()
    {
        OwlLogic.Instance.CheckIfOwlAvailable();
    }

    /// <summary>
    /// Whatever the subscription state, both the no-ads and subscription buttons end up hidden.
    /// </summary>
    public void CheckForSubscription()
    {
        noAdsButton.SetActive(false);
        subscriptionButton.SetActive(false);
    }

    public void SetNoAdsButton()
    {
        noAdsButton.SetActive(false);
    }

    private void SetTextValues()
    {
        coinText.text = GameManager.Instance.GetCurrencyForUI(CurrencyManager.CurrentCoins);
        // The highscore is shown as a distance with an m suffix, so a highscore of 120 reads 120m.
        highscoreText.text = SaveData.GetHighscore().ToString() + "m";
    }

    public void HandleMenuPopups()
    {
        FirstPurchasePackage.instance.RoundEnd();
    }

    public void StartGame()
    {
        // Interstitials are requested for three placements only when the player owns neither
        // no-ads nor an active subscription.
        if (!SaveData.GetNoAds() && !SaveData.IsSubscriptionActive())
        {
            AdManager.RequestInterstitialAD("INTERSTITIAL_PLACEMENT_ID_1");
            AdManager.RequestInterstitialAD("INTERSTITIAL_PLACEMENT_ID_2");
            AdManager.RequestInterstitialAD("INTERSTITIAL_PLACEMENT_ID_3");
        }

        GameManager.Instance.StartGame();
        PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.HUD);

        AudioController.Stop("Music_Intro");

        // If game music is already playing it is not restarted; only the Music category volume is
        // set back to full.
        if (!AudioController.IsPlaying("Music_Game"))
        {
            AudioController.Play("Music_Game");
        }
        else
        {
            AudioController.SetCategoryVolume("Music", 1f);
        }
    }

    public void OpenLeaderboards()
    {
        Dictionary<string, object> customPayload = new Dictionary<string, object>
        {
            { "Screen:", "Leaderborads" }
        };
        AnalyticsManager.PayloadCustomEvent("Screen Visited", customPayload);

        LeaderboardsManager.instance.ShowLeaderboards();
    }

    private void CheckForFreeCharacter()
    {

    }

    public void EquipNewCharacter()
    {
        UI_Store.SelectCharacter(FreeCharacterPopup.Instance.currentCharacterString);
        UICharacterSpawner.Instance.PopulateCharacter();
    }

    /// <summary>
    /// Shows nothing until the first character is unlocked, or once the rate prompt is marked seen.
    /// Without a deferral the popup is queued at once. With a deferral it waits until games played
    /// reaches the stored deferral value plus the design count, so a stored 10 and a count of 5
    /// show it from the 15th game.
    /// </summary>
    private void CheckForRateMe()
    {
        if (!SaveData.IsFirstCharacterUnlocked())
        {
            return;
        }

        if (SaveData.RateMeSeen())
        {
            return;
        }

        if (!SaveData.RateMeSeen() && !SaveData.RateMeLater())
        {
            PopupMessageBase.PopupInfo rateMePopup = new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, LocIDs.None, PopupWindowContainer.PopupIDs.RateUs);
            PopupWindowUI.instance.PopupOrQueue(rateMePopup);
        }
        else if (SaveData.RateMeLater())
        {
            int rateMeLaterValue = SaveData.GetRateMeLaterValue();

            int newRateMeValue = rateMeLaterValue + DesignManager.Instance.rateMeLaterCount;
            if (SaveData.GetGamesPlayed() >= newRateMeValue)
            {
                PopupMessageBase.PopupInfo rateMePopup = new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, LocIDs.None, PopupWindowContainer.PopupIDs.RateUs);
                PopupWindowUI.instance.PopupOrQueue(rateMePopup);
            }
        }
    }

    public void CheckForAchievementAlert()
    {
        // Hidden first, so the alert stays off when achievements are not yet initialised or
        // nothing is ready to unlock.
        achievementAlert.SetActive(false);

        if (!AchievementManager.IsInitialised)
        {
            return;
        }

        if (AchievementManager.AchievementReadyForUnlock())
        {
            achievementAlert.SetActive(true);
        }
    }

    public void OpenStore()
    {
        // The screen being replaced depends on the game state: the end-of-round panel after a game
        // over, the main menu otherwise. The distance display is closed in either case.
        if (GameManager.IsCurrentGameState(GameState.GameOver))
        {
            PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.Store);
        }
        else
        {
            PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.Store);
        }
        PanelManager.Instance.DisableScreen(PanelID.Distance);
    }

    public void OpenAchievements()
    {
        if (GameManager.IsCurrentGameState(GameState.GameOver))
        {
            PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.Achievements);
        }
        else
        {
            PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.Achievements);
        }
        PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.Achievements);
        PanelManager.Instance.DisableScreen(PanelID.Distance);
    }

    public void DebugClearData()
    {
        // Saved data is wiped and then reloaded, so the in-memory state follows the cleared save.
        SaveData.ClearAllData();
        DataManager.Instance.LoadSaveData();
    }

    public void SetOfflineCoinsText(string _text)
    {
        offlineCoinsText.text = _text;
    }

    public void ShowRateMe()
    {
    }

    void Update()
    {
        // Escape acts only when no popup, settings, duels or offline-coins screen is open and the
        // active back-button count is zero. The loading screen is closed first. A non-empty popup
        // queue then ends the handling before any exit or quit prompt.
        if(Input.GetKeyDown(KeyCode.Escape) && !PanelManager.Instance.IsScreenEnabled(PanelID.Popups) && !PanelManager.Instance.IsScreenEnabled(PanelID.Settings) && !PanelManager.Instance.IsScreenEnabled(PanelID.Duels) && !PanelManager.Instance.IsScreenEnabled(PanelID.OfflineCoins) && AndroidBack.ActiveBackButtons == 0)
        {
            PanelManager.Instance.DisableScreen(PanelID.Loading);
            if (PopupWindowUI.instance.PopupQueue.Count > 0)
            {
                return;
            }

            if(Payment.NeedExit())
            {
                Payment.Exit();
            }
            else
            {
                // Confirming this popup calls Application.Quit through its callback.
                PopupMessageBase.PopupInfo popupInfo = new PopupMessageBase.PopupInfo(LocIDs.Generic_Quit, null, LocIDs.Popup_Quit, LocIDs.Confirm_Ok, PopupWindowContainer.PopupIDs.YesNo, null, delegate { Application.Quit(); });
                PopupWindowUI.instance.PopupOrQueue(popupInfo);
            }    
        }
    }

    public void BuySubscripton()
    {
        // A player with an active subscription leaves here, so the popup, its sound and its event
        // are only triggered for players without one.
        if (GameManager.IsSubscriptionActive)
        {
            return;
        }
        
        PopupMessageBase.PopupInfo subscriptionPopup = new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, LocIDs.None, PopupWindowContainer.PopupIDs.Subscription);
        AudioController.Play("UI_FPP");
        PopupWindowUI.instance.PopupOrQueue(subscriptionPopup);
        EventPush.PushEvent("PopupVipShow");
    }
}
