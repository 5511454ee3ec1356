using Keiwando.BigInteger;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using MoreMountains.NiceVibrations;

public class GameManager : MonoBehaviour
{
    #region singleton
    public static GameManager Instance = null;
    #endregion

    #region monobehaviour functions
    private void Awake()
    {
        #region singleton
        if (Instance == null)
        {
            Instance = this;
        }
        #endregion

        currentGameTimes = 0;

        MMVibrationManager.iOSInitializeHaptics();

        RemoteSettingsHandler.UpdateRemoteVariables += UpdateRemoteVariables;

        AchievementManager.Init();

        SCREEN_WIDTH = Screen.width;
        SCREEN_HEIGHT = Screen.height;

        if (LowEndDevice.IsLowEnd())
        {
            float lowEndResolution = 0.8f;
            LowEndDevice.SetResolution(lowEndResolution);
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
        NativeAdContainer.OnNativeShown += ResetAdData;
        
    }
    private void Start()
    {
        //Check for iOS 11
        CheckForIOS11();

        SetGameState(GameState.Menu);

        ChangeFogColour(DesignManager.Instance.startingEnvironment);

        bigBaseDamageUpgradeCost = (int)baseDamageUpgradeCost;
        bigBaseLengthUpgradeCost = (int)baseLengthUpgradeCost;
        bigBaseLifeUpgradeCost = (int)baseLifeUpgradeCost;
        bigBaseCriticalUpgradeCost = (int)baseCriticalUpgradeCost;

        isFirstInteraction = PlayerPrefs.GetInt("FirstTouch", 0) == 0 ? true : false;

        AudioController.SetGlobalVolume(SaveData.IsGameMuted() ? 0 : 1);
        hapticsOff = SaveData.AreHapticsOff();

        CalculateCurrentMultiplier();

        BigInteger offlineCoins = GetCoinsPerMinuteOffline();
        UIManager.UI_MainMenu.SetOfflineCoinsText(GetCurrencyForUI(offlineCoins) + "/min");

        UIManager.UI_Store.RemoveRentedItems();

        SubscriptionActiveOnStart = SaveData.IsSubscriptionActive();
        Debug.Log("Sub Active: " + SubscriptionActiveOnStart);

        Invoke("LateStart", 0.1f);
        CheckForSubscription();
    }

    // Called shortly after Start - provides for more accurate screenwidth/height
    private void LateStart()
    {
        SCREEN_WIDTH = Screen.width;
        SCREEN_HEIGHT = Screen.height;
    }

    private void OnDestroy()
    {
        NativeAdContainer.OnNativeShown -= ResetAdData;
        RemoteSettingsHandler.UpdateRemoteVariables -= UpdateRemoteVariables;
    }

    public void CheckForSubscription()
    {
        subscriptonMultipier = IsSubscriptionActive ? 2 : 1;
        subscriptonMultipierOfflineCoins = IsSubscriptionActive ? 1.25f : 1f;
    }

    private void UpdateRemoteVariables()
    {
        adCooldown = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.AdCooldown, 90);

        // - Events
        eventsActive = RemoteSettingsHandler.GetInt(RemoteSettingsHandler.EventsSwitch, 0) == 1;
        eventsVersion = RemoteSettingsHandler.GetInt(RemoteSettingsHandler.EventsVersion, 1);
    }

    private void Update()
    {
        CheckForInteraction();
        DebugKeys();

        // - Gameplay Timer
        if(GameManager.IsCurrentGameState(GameState.InGame, GameState.MiniBoss))
            GameManager.gamePlayTimer += Time.deltaTime;
    }
    #endregion

    #region Game States

    #region variables
    public static float SCREEN_WIDTH;
    public static float SCREEN_HEIGHT;
    public static GameState currentGameState;

    public static GameState previousState;

    public static Action GameOverEvent;

    public int currentGameTimes;

    [Header("Delay Until EOR")]
    [SerializeField] private float timeUntilEOR = 1f;
    #endregion

    #region main functions

    public void SetGameState(GameState _state)
    {
        previousState = currentGameState;
        currentGameState = _state;
    }

    public static bool IsCurrentGameState (GameState _state)
    {
        return _state == currentGameState;
    }

    public static bool IsCurrentGameState(params GameState[] _states)
    {
        for(int i = 0; i < _states.Length; i++)
        {
            if (_states[i] == currentGameState)
                return true;
        }
        return false;
    }
    #endregion
    #endregion

    #region sub functions
    public void StartGame()
    {
        awaitingAdPlay = false;
        if (SaveData.GetGamesPlayed() == 0)
        {
            EventPush.PushEvent("TutorialNew");
        }
        if (!SaveData.GetNoAds() && !SaveData.IsSubscriptionActive())
        {
            AdManager.RequestInterstitialAD("YOUR_INTERSTITIAL_SLOT_ID_1");
            AdManager.RequestInterstitialAD("YOUR_INTERSTITIAL_SLOT_ID_2");
            AdManager.RequestInterstitialAD("YOUR_INTERSTITIAL_SLOT_ID_3");
        }

        // - Set game to normal
        MinigameManager.minigameActive = false;
        MinigameManager.currentMinigameData = null;
        MinigameManager.currentMinigame = MinigameType.Normal;

        DesignManager.Instance.SetChestTimer();
        // - Set the current coin multiplier back to default for each run
        if (SaveData.GetCurrentMilestone() == 0)
        {
            currentCurrencyMultiplier = 1;
            SaveData.SetCurrentCoinsMultiplier(currentCurrencyMultiplier);
        }
        else
        {
            currentCurrencyMultiplier = SaveData.GetCurrentCoinMultiplier();
        }

        // Gameplay Timer
        GameManager.gamePlayTimer = SaveData.GetGameplayTimer();

        ResetRoundData();

        // Initialise the player
        Player.Instance.LoadBody(SaveData.GetCurrentCharacterString());
        Player.Instance.ResetPlayer();
        
        // Set the state to in game
        SetGameState(GameState.InGame);
        
        //Remove the background images
        UI3DBackground.Instance.ToggleVisibility(false);
        
        //Remove checkpoint and highscore markers
        RemoveHighscoreMarker();
        CheckpointManager.Instance.ClearCheckpoints();

        //Initialise the first checkpoint
        if (!MinigameManager.minigameActive)
        {
            CheckpointManager.Instance.AddCheckpoint(DataManager.MilestoneAvailable(SaveData.GetCurrentMilestone()) ?
                                    DataManager.GetMilestoneData(SaveData.GetCurrentMilestone()).milestoneTarget : SaveData.GetCurrentMilestoneValue());

            //Spawn highscore marker 
            SpawnHighscoreMarker();
        }

        //Destroy currnet marker
        if (currentDeathMarker != null)
        {
            Destroy(currentDeathMarker.gameObject);
            currentDeathMarker = null;
        }

        //Reset kits difficulty
        DesignManager.Instance.globalKitDifficulty = (ObsKitDifficulty)SaveData.GetCurrentKitDifficulty();

        // Spawn the initial environment kits
        // Spawn the initial obstacle kits
        EnvKitSpawner.Instance.SpawnInitialKits();
        ObsKitSpawner.Instance.SpawnInitialKits();

        // - Reset ui local values for new game
        SetScore(0);

        CameraRig.Instance.ResetCamera();

        // Set initial 3d background blur/tint colours
        RenderSettings.fogColor = DesignManager.tintColours[EnvKitSpawner.Instance.currentEnvironmentType].fogTintColour;
        if (EnvPFXManager.Instance)
        {
            EnvPFXManager.Instance.InitEnvParticles();
        }

        // - Check for any already usable upgrades
        UIManager.UI_Upgrades.ToggleUpgradeMenu(false);

        UIManager.UI_Distance.BeginGame(MinigameType.Normal);

        //Reset miniboss manager data
        MinibossManager.Instance.ResetValues();

        gameDataReset = false;

        if (!SaveData.ISFTUEComplete())
        {
            Invoke("PlayFTUE", 0.5f);
        }
    }

    public void GameOver(Enemy _killer)
    {
        if (IsCurrentGameState(GameState.GameOver))
            return;

        SetGameState(GameState.GameOver);

        // Gameplay Timer
        SaveData.SetGameplayTimer(GameManager.gamePlayTimer);

        // - Reset owl timers
        OwlLogic.Instance.PlusGamesForOwl();
        Player.Instance.RemoveBody();

        EnemyManager.Instance.RemoveEnemiesForBoss();

        // - Set highscore
        int highscore = SaveData.GetHighscore();
        if (CurrentScore >= highscore)
        {
            RemoveHighscoreMarker();
        }
        if (CurrentScore > highscore && !MinigameManager.minigameActive)
        {
            SaveData.SetHighscore(CurrentScore);
            LeaderboardsManager.instance.PostScore(CurrentScore);
            newHighscoreThisRound = true;

            AchievementManager.RegisterAchievement(AchievementType.AchieveScore, CurrentScore, 0);
        }

        // - Calculate multipliers
        CalculateCurrentMultiplier();

        // - Calculate earned
        CoinsEarnedThisRound = CalculateCoinsEarned();

        // spawn death/new highscore marker
        SpawnDeathMarker();

        // - Send analytics
        SendAnalytics(_killer);

        //Clear HUD
        PanelManager.Instance.DisableScreen(PanelID.HUD);

        // - Transition to death pos view
        CameraRig.Instance.GoToDeathPos();
        UIManager.UI_Store.RemoveRentedItems();
        UIManager.UI_Store.CheckForSubscriptions();
        Invoke("GameOverFinished", timeUntilEOR);
    }

    public void GameOverFinished()
    {
        // Add a jackpot tick
        float amount = SaveData.GetCurrentJackpot();
        amount += 1;
        if (amount >= DesignManager.Instance.timeUntilJackpot)
        {
            amount = DesignManager.Instance.timeUntilJackpot;
        }
        SaveData.SetCurrentJackpot(amount);

        ShowDoubleCoins();

        // Return to menu
        ReturnToMenu(PanelID.EOR,false);

        // Increment games played
        int gamesPlayed = SaveData.GetGamesPlayed();
        SaveData.SetGamesPlayed(gamesPlayed + 1);

        //check firstdate
        DateTime firstDate = SaveData.GetFirstIntoGame();
        DateTime realTime = TimeValidator.Instance.GetRealTime();

        if (firstDate.Year == realTime.Year && firstDate.Month == realTime.Month && firstDate.Day == realTime.Day)
        {
            int day1game = RemoteSettingsHandler.GetInt("day1game", 3);
            if (SaveData.GetGamesPlayed() == day1game)
            {
                EventPush.trackRichEvent(String.Format("day1game{0}", day1game), new Dictionary<string, string>());
            }
        }
        // Tutorial
        if (gamesPlayed == 0)
        {
            EventPush.PushEvent("Tutorial1stGame");
        }
        else if (gamesPlayed == 1)
        {
            EventPush.PushEvent("Tutorial2ndGame");
        }

        // 10 - 50 - 100
        else if (gamesPlayed == 9)
        {
            EventPush.PushEvent("10gamesinTotal");
        }
        else if (gamesPlayed == 49)
        {
            EventPush.PushEvent("50gamesinTotal");
        }
        else if (gamesPlayed == 99)
        {
            EventPush.PushEvent("100gamesinTotal");
        }

        currentGameTimes++;
        if (currentGameTimes == 2)
        {
            EventPush.PushEvent("2gamesPerRound");
        }
        else if (currentGameTimes == 5)
        {
            EventPush.PushEvent("5gamesPerRound");
        }
        else if (currentGameTimes == 10)
        {
            EventPush.PushEvent("10gamesPerRound");
        }
        else if (currentGameTimes == 15)
        {
            EventPush.PushEvent("15gamesPerRound");
        }
        else if (currentGameTimes == 20)
        {
            EventPush.PushEvent("20gamesPerRound");
        }

        //Reset miniboss info
        MinibossManager.Instance.ResetValues();

        //Stop anymore fogchanges
        StopCoroutine("ChangeFogColour");

        AchievementManager.Save();

        AudioController.SetCategoryVolume("Music", 0);

        if (GameOverEvent != null)
            GameOverEvent();
    }

    public void OpenMenuFromJackpot()
    {
        bool backToDuels = (DuelsManager.startState == DuelsManager.StartStates.SubmitScore);
        StartCoroutine(OpenMenuAfterEOR(true, backToDuels));
    }

    private IEnumerator OpenMenuAfterEOR(bool _fromJackpot = false, bool _backToDuels = false)
    {
        UIManager.UI_EOR.PlayCollectPFX();

        if(_fromJackpot == false)
            yield return new WaitForSeconds(0.5f);

        if (_backToDuels)
        {
            if(DuelsManager.startState == DuelsManager.StartStates.SubmitScore)
            {
                switch (MinigameManager.currentMinigame)
                {
                    case MinigameType.Normal:
                        DuelsManager.GameHasFinished(CurrentScore);
                        break;
                    case MinigameType.BossBattle:
                        DuelsManager.GameHasFinished(MinibossManager.wavesPassed);
                        break;
                    case MinigameType.Horde:
                        DuelsManager.GameHasFinished(distanceThisRound);
                        break;
                }

                PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.Duels);
            }
        }
        else
        {
            PanelManager.Instance.SwitchToScreen(PanelID.EOR, PanelID.MainMenu);
            OwlLogic.Instance.CheckAutoShowAdPopup();
        }

        // - Resume any paused stuff
        SetGameState(GameState.Menu);

        UIManager.UI_Upgrades.ToggleUpgradeMenu(true);
        UI3DBackground.Instance.ToggleVisibility(true);

        UpdateMilestone();

        ResetInGameData();

        bool charUnlocked = CheckForCharacterUnlocks();

        if (!charUnlocked)
        {
            FirstPurchasePackage.instance.RoundEnd();
        }

        if(MinigameManager.minigameActive)
        {
            MinigameManager.Instance.FinishMinigame();
        }

        ShowUpgradesFTUEIfNeccessary();

#if UNITY_ANDROID
        if (RemoteSettingsHandler.GetBool("Halloween"))
            CheckForUpdateNotification();
#endif

        CheckForAd();
    }

    public void ShowUpgradesFTUEIfNeccessary()
    {
        if (SaveData.ISUpgradesFTUEComplete()) return;

        //Start FTUE for upgrades of attributes are available AND FTUE hasn't been seen yet
        if (Player.Instance.upgradeSystem == null)
            return;
        if (UIManager.UI_Upgrades.CheckIfAnythingAffordable() && !PanelManager.Instance.panels[(int)PanelID.SpinningWheel].gameObject.activeSelf
            && !PanelManager.Instance.panels[(int)PanelID.LineReward].gameObject.activeSelf && !SaveData.ISUpgradesFTUEComplete())
        {
            UIManager.UI_FTUE.DisplayUpgradesFTUE();
        }
    }

    private void CheckForUpdateNotification()
    {
        if (SaveData.GetUpdateSeen())
            return;

        if (PanelManager.Instance.panels[(int)PanelID.Tutorial].gameObject.activeSelf)
            return;

        if (PanelManager.Instance.panels[(int)PanelID.LineReward].gameObject.activeSelf)
            return;

        PopupMessageBase.PopupInfo pi = new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, LocIDs.None, PopupWindowContainer.PopupIDs.Update, null, null, null);
        PopupWindowUI.instance.PopupOrQueue(pi);
        SaveData.SetUpdateSeen();
    }

    void ShowDoubleCoins()
    {
       PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.EOR);
    }

    public void CollectCoins(bool _double)
    {
        if (_double)
        {
            CurrencyManager.AddCurrency(CoinsEarnedThisRound * 3);
        }
        else
        {
            CurrencyManager.AddCurrency(CoinsEarnedThisRound);
        }

        bool backToDuels = (DuelsManager.startState == DuelsManager.StartStates.SubmitScore);
        StartCoroutine(OpenMenuAfterEOR(false, backToDuels));

        awaitingAdPlay = true;
    }

    [HideInInspector]
    public bool gameDataReset = false;
    private void ResetInGameData()
    {
        if (gameDataReset)
            return;

        gameDataReset = true;

        //Remove the enemies
        EnemyManager.Instance.ClearAllEnemies();

        // Remove the vehicle indicators
        UIManager.UI_HUD.DeleteIndicatorUI();

        //Reset kits
        EnvKitSpawner.Instance.EORReset();
        ObsKitSpawner.Instance.EORReset();
        DesignManager.Instance.ResetDesign();

        //Reset powerups
        PowerupManager.Instance.EORReset();
 
        Player.Instance.calledForMiniboss = false;
        MinibossManager.Instance.PlayerDied();

        if (EnvPFXManager.Instance)
        {
            EnvPFXManager.Instance.StopEnvParticles();
        }
    }

    public void ReturnToMenu(PanelID _fromScreen, bool _switchState = true)
    {
        // Update score in case leaderboards didnt update in game
        if (_fromScreen == PanelID.Pause)
        {
            if (CurrentScore > SaveData.GetHighscore())
            {
                SaveData.SetHighscore(CurrentScore);
                LeaderboardsManager.instance.PostScore(CurrentScore);
            }
        }

        if (_switchState)
        {
            if (DuelsManager.startState == DuelsManager.StartStates.SubmitScore)
            {
                PanelManager.Instance.SwitchToScreen(_fromScreen, PanelID.Duels);
            }
            else
            {
                PanelManager.Instance.SwitchToScreen(_fromScreen, PanelID.MainMenu);
            }

            UI3DBackground.Instance.ToggleVisibility(true);
            ResetInGameData();
            SetGameState(GameState.Menu);
        }

        // Remove any active upgrade tips
        UIManager.UI_Upgrades.ToggleUpgradeMenu(true);
        UIManager.UI_Upgrades.SetTabActive(0);
        Player.Instance.RemoveBody();

        StartCoroutine(ClearGC());

        AchievementManager.Save();
    }

    public IEnumerator ClearGC()
    {
        for (int i = 0; i < 8; i++)
        {
            System.GC.Collect();
            yield return new WaitForEndOfFrame();
        }
    }

    #endregion

    #region score system

    #region variables

    int previousMilestoneValue = 0;

    bool newHighscoreThisRound = false;

    #endregion

    #region main functions

    public void UpdateMilestone()
    {
        CalculateCurrentMultiplier();

        var us = Player.Instance.upgradeSystem;

        var analyticsEvent = new Dictionary<string, object>()
        {
            { "Checkpoint Number", SaveData.GetCurrentMilestone()},
            {"Damage Upgrade",us.DamageCounter },
            { "Length Upgrade", us.BatteryLengthCounter},
            { "Life Upgrade", us.BatteryLifeCounter },
            { "Critical Upgrade", us.CriticalCounter },
            { "Time Played", GameManager.gamePlayTimer }
        };

        AnalyticsManager.PayloadCustomEvent("Checkpoint Reached", analyticsEvent);
    }

    private bool CheckForCharacterUnlocks()
    {
        int count = charactersUnlockedThisRun.Count;

        for (int i = 0; i < count; i++)
        {
            if (charactersUnlockedThisRun.Count == 0)
                return false;

            PopupMessageBase.PopupInfo pi = new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, LocIDs.None, PopupWindowContainer.PopupIDs.FreeCharacter, null, EquipNewCharacter, CheckForMultipleCharacters);
            PopupWindowUI.instance.PopupOrQueue(pi);
        }

        if (count > 0)
        {
            return true;
        }

        return false;        
    }
    void CheckForMultipleCharacters()
    {
        //If char available to unlock, the give the option
        if (charactersUnlockedThisRun.Count > 0)
        {
            FreeCharacterPopup.Instance.InitCharacter();
        }

        if (PopupWindowUI.instance.PopupQueue.Count <= 0)
            UIManager.UI_MainMenu.HandleMenuPopups();
    }

    public void EquipNewCharacter()
    {
        UI_Store.SelectCharacter(FreeCharacterPopup.Instance.currentCharacterString);
        CheckForMultipleCharacters();
    }

    public void CheckForAd()
    {
        Debug.Log("No ads is unlocked: "+ SaveData.GetNoAds());
        Debug.Log("Subscription active: "+ SaveData.IsSubscriptionActive());
        Debug.Log("Game played more than required: "+ (SaveData.GetGamesPlayed() < RemoteSettingsHandler.GetInt(RemoteSettingsHandler.IntersitialLimit, 3)));
        Debug.Log("Current time is: " + DateTime.Now);
        Debug.Log("Previous time is " + GameManager.previousAdWatchTime);
        if (SaveData.GetNoAds() == true ||
            SaveData.IsSubscriptionActive()==true ||
            SaveData.GetGamesPlayed() < RemoteSettingsHandler.GetInt(RemoteSettingsHandler.IntersitialLimit, 3))
        {
            return;
        }

        if (DateTime.Now > previousAdWatchTime.AddSeconds(adCooldown))
        {
            Mediation.ShowInterstitial(Mediation.config.Slot_ID_Interstitial_2);
        }
    }

    void ShowAd()
    {
        var analyticsEvent = new Dictionary<string, object>()
        {
            {"Reward_Type", "Triple Coins"}
        };
        AnalyticsManager.PayloadCustomEvent("rewarded_ad", analyticsEvent);

        AdManager.ShowVideoAd(()=> 
        {
            CollectCoins(true);
        },
        () => 
        {
            Debug.Log("Ad Failed");
        },
        () => 
        {
            CollectCoins(false);
        }
        );
    }

    private void ResetAdData()
    {
        previousAdWatchTime = DateTime.Now;
    }

    public void ResetRoundData()
    {
        newHighscoreThisRound = false;
        coinsThisRound = 0;
        powerupsThisRound = 0;
        distanceThisRound = 0;
        charactersUnlockedThisRun.Clear();
        CoinsEarnedThisRound = 0;
        previousMilestoneValue = SaveData.GetCurrentMilestone();
        CheckpointManager.Instance.bossesFoughtThisCheckpoint = 0;
    }

    public void AddScore(int _value)
    {
        int scoreAmount = _value * DesignManager.Instance.currentScoreMultiplier;

        AchievementManager.RegisterAchievement(AchievementType.AchieveScore, 0, scoreAmount);
        CurrentScore += scoreAmount; //Score AMOUNT ( with the multiplier)
        UIManager.UI_HUD.UpdateScoreText();
    }

    
    public void SetScore(int _value)
    {
        CurrentScore = _value;
        UIManager.UI_HUD.UpdateScoreText();
        UIManager.UI_Distance.UpdateScoreValues();
    }
    
    public void SetDistanceThisRound(int _amount)
    {
        distanceThisRound = _amount;
    }

    public void AddCoinsThisRound(BigInteger _amount)
    {
        coinsThisRound += _amount;
    }

    public void AddPowerupsThisRound(int _amount)
    {
        powerupsThisRound += _amount;
    }

    #endregion
    #endregion

    #region corpse markers

    [Header ("Highscore Prefab")]
    [SerializeField] GameObject highscorePrefab;
    GameObject currentHighscoreMarker;

    [SerializeField] GameObject deathPrefab;
    [HideInInspector]
    public GameObject currentDeathMarker;

    private void SpawnHighscoreMarker()
    {
        int highscore = SaveData.GetHighscore();

        if (highscore <= 0)
            return;

        GameObject marker = Instantiate<GameObject>(highscorePrefab);

        Vector3 spawnPos = new Vector3(0, 0, highscore);
        marker.transform.position = spawnPos;

        currentHighscoreMarker = marker;
    }

    public void RemoveHighscoreMarker()
    {
        if (currentHighscoreMarker != null)
        {
            Destroy(currentHighscoreMarker.gameObject);
            currentHighscoreMarker = null;
        }
    }

    void SpawnDeathMarker()
    {
        if (currentDeathMarker != null)
        {
            Destroy(currentDeathMarker.gameObject);
            currentDeathMarker = null;
        }

        GameObject marker = Instantiate<GameObject>(newHighscoreThisRound ? highscorePrefab : deathPrefab);
        Vector3 spawnPos = new Vector3(0, 0, CurrentScore);
        marker.transform.position = spawnPos;

        currentDeathMarker = marker;
    }

    #endregion

    #region powerups


    #endregion

    #region Currency System


    #region Variables
    int currentScore;
    public int CurrentScore { get { return currentScore; } private set { currentScore = value; } }

    BigInteger coinsThisRound = 0;
    public BigInteger CoinsThisRound { get { return coinsThisRound; } }

    public BigInteger CoinsEarnedThisRound { get; set; }

    public static List<string> charactersUnlockedThisRun = new List<string>();

    int distanceThisRound = 0;
    public int DistanceThisRound { get { return distanceThisRound; } }

    int powerupsThisRound = 0;

    [Header("Currency UI Adjustments")]
    [SerializeField] private string[] currencyDivisions;

    bool isFirstInteraction = false;
    public static bool iOS11Device = false;
    public static bool iOS10_3Device = false;
    public static bool watchingAd = false;
    #endregion

    #region main functions
    public static bool IsSubscriptionActive
    {
        get => CheckIfSubscriptionActive();
    }
    public static bool SubscriptionActiveOnStart
    {
        get;
        set;
    }

    public static void AddCharacterThisRun(string _id)
    {
        charactersUnlockedThisRun.Add(_id);
    }

    #region sub functions
    private static bool CheckIfSubscriptionActive()
    {
        if (IAPManager.instance == null)
            return false;

        bool active = IAPManager.instance.IsSubscriptionActive("ghostpop_subscription");

        if (!IAPManager.IsInitialized())
            return false;

        SaveData.SetSubscription(active ? 1 : 0);

        //If false, sub wasnt active at start of game
        if (SubscriptionActiveOnStart && active == false && currentGameState != GameState.InGame && currentGameState != GameState.MiniBoss)
        {
            PopupMessageBase.PopupInfo pi = new PopupMessageBase.PopupInfo(LocIDs.Sub_Cancelled_Title, null, LocIDs.Sub_Cancelled_Body, LocIDs.Confirm_Yes, PopupWindowContainer.PopupIDs.Default, null, ResetAllSubscriptionValues, null);
            PanelManager.Instance.popupController.PopupOrQueue(pi);
        }

        SubscriptionActiveOnStart = active;

        return active;
    }

    private static void ResetAllSubscriptionValues()
    {

    }

    int subscriptonMultipier;
    float subscriptonMultipierOfflineCoins;
    private void OnApplicationFocus(bool focus)
    {
        AchievementManager.Save();

        if (focus)
        {
            if (SaveData.GetNoAds() == false && SaveData.IsSubscriptionActive() == false && RemoteSettingsHandler.GetBool("Focus_Intersitial", false))
            {
            }
        }

    }
    private void OnApplicationPause(bool pause)
    {
        AchievementManager.Save();

        if (pause)
        {
            SaveData.UpdateLastPlayedTime();
        }
        else
        {
            bool isOnAdCooldown = Time.time - lastWatchAdEndTime < 90f;
            if (!(watchingAd && isOnAdCooldown))
                UpdateOfflineCoins();
        }
    }
    private void OnApplicationQuit()
    {
        AchievementManager.Save();
        SaveData.UpdateLastPlayedTime();
    }
    #endregion

    #region Currency

    public static float gamePlayTimer = 0f;

    #endregion
    #endregion
    #endregion

    #region owl functions

    #endregion

    #region checkpoint functions

    public void CalculateCurrentMultiplier()
    {
        float currentIncrease = maxCoinsPerCheckpoint;
        int milestone = SaveData.GetCurrentMilestone();

        for (int i = 0; i < milestone; i++)
        {
            float difference = percentageIncreaseOnCoins;
            float increaseAmount = currentIncrease + (difference * currentIncrease); // this bit gives a "percentage increase to number"
            currentIncrease = increaseAmount;
        }

        currentCurrencyMultiplier = currentIncrease / baseCoinsPerCheckpoint;
        SaveData.SetCurrentCoinsMultiplier(currentCurrencyMultiplier);
    }


    public BigInteger CalculateCoinsEarned()
    {
        int currentDifficultyIndex = SaveData.GetCurrentDifficultyIndex() - 1;

        float difficultyMultiplier = currentDifficultyIndex * 5;
        if (difficultyMultiplier <= 1)
        {
            difficultyMultiplier = 1;
        }

        BigInteger result = 0;

        if (MinigameManager.minigameActive)
        {
            switch (MinigameManager.currentMinigameData.minigameType)
            {
                case MinigameType.BossBattle:
                    int waves = MinibossManager.wavesPassed;
                    BigInteger owlValue = Player.Instance.upgradeSystem.CalculateRewardForOwl();
                    BigInteger total = MultiplierBigIntByFloat(owlValue, DesignManager.Instance.percentageOfOwlForBossMinigame);
                    result = total * waves;
                    break;
                case MinigameType.Horde:
                    result = MultiplierBigIntByFloat(distanceThisRound, currentCurrencyMultiplier);
                    result = MultiplierBigIntByFloat(result, difficultyMultiplier);
                    break;
            }
        }
        else
        {
            result = MultiplierBigIntByFloat(distanceThisRound, currentCurrencyMultiplier);
            result = MultiplierBigIntByFloat(result, difficultyMultiplier);
        }

        if(subscriptonMultipier <= 1)
        {
            subscriptonMultipier = 1;
        }
        result = MultiplierBigIntByFloat(result, subscriptonMultipier);

        return result;
    }




    #endregion

    #region upgrade menu

    #region variables

    // - Currency multiplier
    [Header("Currency Price Increase Data")]
    private float baseCoinsPerCheckpoint = 200;
    [SerializeField] private float maxCoinsPerCheckpoint = 400;
    [Range(0.1f, 0.9f)]
    [SerializeField] private float percentageIncreaseOnCoins = 0.2f;
    [HideInInspector]
    public float currentCurrencyMultiplier = 1f;

    // - Upgrade System
    [Header("Upgrade Cost Increase Data")]
    [SerializeField] private float baseDamageUpgradeCost = 100;
    [SerializeField] private float baseLengthUpgradeCost = 125;
    [SerializeField] private float baseLifeUpgradeCost = 150;
    [SerializeField] private float baseCriticalUpgradeCost = 200;
    [Range(0.1f, 0.9f)]
    [SerializeField] private float percentageIncreaseOnUpgrades = 0.25f;
    BigInteger bigBaseDamageUpgradeCost = 100;
    BigInteger bigBaseLengthUpgradeCost = 125;
    BigInteger bigBaseLifeUpgradeCost = 150;
    BigInteger bigBaseCriticalUpgradeCost = 200;
    BigInteger damageStartCost = 0;
    BigInteger lengthStartCost = 0;
    BigInteger lifeStartCost = 0;
    BigInteger criticalStartCost = 0;

    #endregion

    #region main functions

    public BigInteger GetUpgradeCost(int _upgradeAmount, AttributeType _type)
    {
        BigInteger startBaseValue = 0;

        bool firstUpgrade = (_upgradeAmount <= 0);
        switch (_type)
        {
            case AttributeType.Damage:

                startBaseValue = firstUpgrade ? (bigBaseDamageUpgradeCost / 2) : bigBaseDamageUpgradeCost;

                break;
            case AttributeType.BatteryLength:

                startBaseValue = firstUpgrade ? (bigBaseLengthUpgradeCost / 2) : bigBaseLengthUpgradeCost;

                break;
            case AttributeType.BatteryLife:

                startBaseValue = firstUpgrade ? (bigBaseLifeUpgradeCost / 2) : bigBaseLifeUpgradeCost;

                break;
            case AttributeType.CriticalHit:

                startBaseValue = firstUpgrade ? (bigBaseCriticalUpgradeCost / 2) : bigBaseCriticalUpgradeCost;

                break;
        }

        if (firstUpgrade)
            return startBaseValue;

        BigInteger increaseAmount = startBaseValue;

        for (int i = 1; i < _upgradeAmount; i++)
        {
            double percentage = percentageIncreaseOnUpgrades;
            BigInteger additionalIncrease = MultiplierBigIntByFloat(increaseAmount,percentageIncreaseOnUpgrades);
            BigInteger totalIncrease = increaseAmount + additionalIncrease;
            increaseAmount = totalIncrease;
        }

        return increaseAmount;
    }
    #endregion

    #region sub functions
    // Function that returns a multiplication value of a bigInteger and a float value
    // Use case for calculating offline currency rates/etc
    public static BigInteger MultiplierBigIntByFloat(BigInteger _lhs, float _rhs)
    {
        float orderedNumber = _rhs * 1000f;
        BigInteger total = _lhs * (int)orderedNumber;
        return BigInteger.Divide(total, 1000);
    }

    // - Fog
    public void ChangeFogColour(EnvironmentType _type)
    {
        StartCoroutine(LerpFogColour(_type));
    }
    IEnumerator LerpFogColour(EnvironmentType _type)
    {
        Color startColour = RenderSettings.fogColor;
        Color newColour = DesignManager.tintColours[_type].fogTintColour;

        float countdown = 3;
        float timer = countdown;

        while (timer >= 0)
        {
            if (IsCurrentGameState(GameState.GameOver, GameState.Menu))
                yield break;

            timer -= Time.deltaTime;
            RenderSettings.fogColor = Color.Lerp(startColour, newColour, (countdown - timer) / countdown);
            yield return null;
        }
    }

    #endregion

    #endregion


    // Awards
    [Header("Coins While Offline")]
    [SerializeField] long maxOfflineMinutes = 60 * 12; //720 mins
    [HideInInspector]
    public float adCooldown = 90;
    public static DateTime previousAdWatchTime;

    #region analytics
    void SendAnalytics(Enemy _killer)
    {
        //Coins Collected in round
        var analyticsEvent = new Dictionary<string, object>()
        {
            { "Coins", coinsThisRound.ToString() }
        };
        AnalyticsManager.PayloadCustomEvent("CoinsCollectedInRound", analyticsEvent);
        analyticsEvent.Clear();

        // Powerups collected in round
        analyticsEvent.Add("Powerups", powerupsThisRound);
        AnalyticsManager.PayloadCustomEvent("PowerupsCollectedInRound", analyticsEvent);
        analyticsEvent.Clear();

        // Game over
        if (_killer.kitSpawnedIn)
        {
            analyticsEvent.Add("Kit Name", _killer.kitSpawnedIn.name.Replace("(Clone)", string.Empty) );
            analyticsEvent.Add("Kit Difficulty", _killer.kitSpawnedIn.currentDifficulty);
        }
        analyticsEvent.Add("Enemy", _killer.type);
        analyticsEvent.Add("Score on Death", CurrentScore);
        AnalyticsManager.PayloadCustomEvent("Game Over", analyticsEvent);
    }
    #endregion
    private void CheckForInteraction()
    {
        //For auto updating resources after first touch
        if (isFirstInteraction == true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isFirstInteraction = false;

                PlayerPrefs.SetInt("FirstTouch", 1);
                PlayerPrefs.Save();
            }
        }
    }

    void PlayFTUE()
    {
        if (SaveData.ISFTUEComplete()) return; //FTUE has been completed - exit
        UIManager.UI_Upgrades.ToggleUpgradeMenu(false);
        UIManager.UI_FTUE.StartFTUE();
    }

    private void DebugKeys()
    {
        if (Input.GetKeyDown(KeyCode.F))
            Time.timeScale = 10f;

        if (Input.GetKeyUp(KeyCode.F))
            Time.timeScale = 1f;
    }

    #region  ios 11 check
    private void CheckForIOS11()
    {
#if UNITY_IPHONE
        One.DetectIPhoneOS detectOS = new One.DetectIPhoneOS();

        if (detectOS.Platform == One.DetectIPhoneOS.iOS.IPhone &&
            (detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPad ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPad2 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPad3 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPad4 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPad5 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone1 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone3g ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone3gs ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone4 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone4s ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone5 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone5c ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone5s ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone6 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone6Plus ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone6s ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone6sPlus ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone7 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone7Plus ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone8 ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhone8Plus ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhoneSE ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPodTouch1Gen ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPodTouch2Gen ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPodTouch3Gen ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPodTouch4Gen ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPodTouch5Gen ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPodTouch6Gen ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.unknown ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.unknownPhone ||
            detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.unknownPad))
        {
            //pre iphoneX device
            iOS11Device = false;
            iOS10_3Device = false;
        }
        else if (detectOS.Platform == One.DetectIPhoneOS.iOS.IPhone &&
         (detectOS.DeviceModel == One.DetectIPhoneOS.IPhoneModel.iPhoneX))
        {
            // iPhoneX 
            iOS11Device = false;
            iOS10_3Device = true;
        }
#endif

    }
    #endregion

    #region offline coins
    public void UpdateOfflineCoins()
    {
        //If the FTUE is not complete return
        if (!SaveData.ISFTUEComplete())
            return;

        //If upgrade system is bug return
        if (Player.Instance.upgradeSystem == null)
            return;

        //If this is the first play then no offline coins
        if(PlayerPrefs.GetInt("FirstPlayPopup", 0) == 0)
        {
            PlayerPrefs.SetInt("FirstPlayPopup", 1);
            return;
        }


        if (PanelManager.Instance.panels[(int)PanelID.LineReward].gameObject.activeSelf)
            return;

        // Work out time elapsed
        DateTime lastTimePlayed = SaveData.GetLastPlayedTime();
        TimeSpan timeDifference = DateTime.Now.Subtract(lastTimePlayed);

        // Round to last minute - offline coins are calculated at per min basis
        double timeElapsedMinutes = timeDifference.TotalMinutes;
        if (timeElapsedMinutes > maxOfflineMinutes)
        {
            timeElapsedMinutes = maxOfflineMinutes;
        }

        //If less than a minutes difference then return
        if (timeElapsedMinutes < 1)
            return;

        // Get total coins
        BigInteger coinsPerMin = GetCoinsPerMinuteOffline();
        BigInteger totalCoins = (int)timeElapsedMinutes * coinsPerMin;

        //Apply subscribption multipiler
        if (subscriptonMultipierOfflineCoins <= 1)
        {
            subscriptonMultipierOfflineCoins = 1;
        }

        totalCoins = MultiplierBigIntByFloat(totalCoins, subscriptonMultipierOfflineCoins);

        // Show offline coins screen
        if (totalCoins > 0)
        {
            UI_OfflineCoins.lastOfflineCoins = totalCoins;
            PanelManager.Instance.EnableScreen(PanelID.OfflineCoins);
            SaveData.UpdateLastPlayedTime();
        }
    }

    public BigInteger GetCoinsPerMinuteOffline()
    {
        // Change whole offline coins to scale with the max offline minutes
        float percentageOfCoins = maxOfflineMinutes / 60;
        BigInteger values = Player.Instance.upgradeSystem.CalculateRewardForOwl();

        BigInteger total = MultiplierBigIntByFloat(values, percentageOfCoins);
        BigInteger result = total / maxOfflineMinutes;

        return result;

    }
    #endregion

    public string GetCurrencyForUI(BigInteger _coins)
    {
        int currencyDivision = (_coins.ToString().Length - 1) / 3;

        // Exit out of method asap
        if (_coins < 100000)
        {
            return (_coins.ToString());
        }

        string currencyAppend = string.Empty;
        if (currencyDivision <= currencyDivisions.Length)
        {
            currencyAppend = currencyDivisions[currencyDivision - 1];
        }
        else
        {
            currencyAppend = "c";
        }


        string numberText = _coins.ToString();
        int firstLength = ((numberText.Length - 1) % 3) + 1;
        string result = numberText.Insert(firstLength, ".");
        result = result.Substring(0, firstLength + 3);
        return result + currencyAppend;
    }

    #region FLAGS
    public static bool adWaiting = false;
    public static long currentCoins = 0;
    public static bool awaitingAdPlay = false;
    public static float lastWatchAdEndTime = 0;
    #endregion

    //Haptics
    public static bool hapticsOff = false;

    //Events
    public static bool eventsActive = false;
    public static int eventsVersion = 1;
}
