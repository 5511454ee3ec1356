/*
 * Drives whole game rounds through the host's typed commands and checks what each step leaves in
 * the game's statics, saved prefs and printed screen. Menu starts a fresh scene on a prefs file
 * whose tutorial flags are already set, so the splash leads to the main menu; Round then plays one
 * run from that menu to the end-of-round screen. Tests share one process and run one at a time, so
 * each begins with Menu and unhooks any handler it adds to the tracking SDK's static events.
 * Values are compared as strings where the game holds them as big integers.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Both tutorial flags set, so proceeding from the splash reaches the menu instead of the
    /// tutorial run that a fresh save plays.
    /// </summary>
    const string Prefs = "{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1}}";

    /// <summary>DataManager fills its static tables in Awake, once a process in the game: a new scene in this process starts them empty.</summary>
    static void Menu(string _prefs = Prefs)
    {
        Scene.Start(_prefs);
        Scene.Run("UI_Splash.ProceedToGame");
    }

    /// <summary>
    /// Starts a run, fixes its distance and ends it by enemy. The 1.2 seconds of frames matter: the
    /// end-of-round screen is still hidden after 0.5 seconds and shown by 1.2.
    /// </summary>
    static void Round(int _distance)
    {
        Scene.Run("UI_MainMenu.StartGame");
        Scene.Run("GameManager.SetDistanceThisRound " + _distance);
        Scene.Run("GameManager.GameOver Enemy");
        Scene.Frames(1.2f);
    }

    static string Coins()
    {
        // The coin total is a big integer, so tests compare its decimal string.
        return CurrencyManager.CurrentCoins.ToString();
    }

    static GameObject Placeholder(PanelID _panel, string _name)
    {
        // Passing true includes inactive children, so hidden markers and buttons are still found
        // and their activeSelf can be checked. First throws if no child has that name.
        return SceneBuilder.panels[(int)_panel].GetComponentsInChildren<Transform>(true).First(t => t.name == _name).gameObject;
    }

    static GameObject Root(string _name)
    {
        // Single throws on none or on several, so the caller also asserts that exactly one root
        // has that name.
        return FrameLoop.AllRoots.Single(go => go.name == _name);
    }

    [Fact]
    public void StartGameBeginsARunFromTheMenu()
    {
        // The highscore of 300 is where the highscore marker should be placed.
        Menu("{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1,\"HighScore\":300}}");
        int loads = 0;
        // Counts interstitial load-success events raised while the run starts; six are expected
        // within half a second.
        Action<string> loaded = _slot => loads++;
        KATrackingAD.KATracking.interstitialADLoadSuccess += loaded;
        Scene.Run("UI_MainMenu.StartGame");
        Scene.Frames(0.5f);
        // The event is static and outlives this test, so the handler is removed before the
        // asserts, which could throw.
        KATrackingAD.KATracking.interstitialADLoadSuccess -= loaded;

        Assert.Equal(6, loads);
        Assert.Equal(GameState.InGame, GameManager.currentGameState);
        Assert.Equal("character_default(Clone)", Player.Instance.transform.Find("playerNode").Find("character_default(Clone)").name);
        // The first checkpoint stands at 250m, and the HUD shows the same value.
        Assert.Equal(250, Root("Checkpoint(Clone)").transform.position.z);
        Assert.Equal(300, Root("highscorePrefab(Clone)").transform.position.z);
        Assert.NotEmpty(EnemyManager.Instance.activeEnemies);
        Assert.True(AudioController.IsPlaying("Music_Game"));
        string screen = Scene.Screen();
        Assert.Contains("[HUD]", screen);
        Assert.Contains("nextCheckpointText: 250m", screen);
        Assert.DoesNotContain("[MainMenu]", screen);
    }

    [Fact]
    public void ScoreIsMultipliedAndMovesTheHudAndDistanceBar()
    {
        Menu("{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1,\"HighScore\":120}}");
        Scene.Run("UI_MainMenu.StartGame");
        // With a multiplier of 2, AddScore 50 adds 100 to the score.
        DesignManager.Instance.currentScoreMultiplier = 2;
        Scene.Run("GameManager.AddScore 50");
        Assert.Equal(100, GameManager.Instance.CurrentScore);
        Assert.Contains("scoreText: 100m", Scene.Screen());
        // The total-score achievement accumulates the same multiplied amount.
        Assert.Equal(100, AchievementManager.AchievementsIterator.First(a => a.id == "achievement_total_score_20000").savedAmount);

        // 150m of the 50m..250m stretch: half way, past the boss marker's 41 % and the 120m highscore
        Assert.True(Placeholder(PanelID.Distance, "highScoreMarker").activeSelf);
        // At 100 the highscore marker is still active because 100 is below 120. Setting 150 gives
        // a slider value of (150 − 50) / (250 − 50) = 0.5.
        Scene.Run("GameManager.SetScore 150");
        Assert.Equal(0.5f, Placeholder(PanelID.Distance, "currentScoreSlider").GetComponent<Slider>().value);
        Assert.Contains("currentScoreText: 150m", Scene.Screen());
        Assert.False(Placeholder(PanelID.Distance, "highScoreMarker").activeSelf);
        Assert.False(Placeholder(PanelID.Distance, "BossMarkerNear").activeSelf);
        Assert.True(Placeholder(PanelID.Distance, "BossMarkerFar").activeSelf);
    }

    [Fact]
    public void CheckpointUnlocksTheMilestoneAndTheRoundOffersItToEquip()
    {
        Menu();
        Scene.Run("UI_MainMenu.StartGame");
        // The first milestone's bat is on rent: the checkpoint replaces the rent with the real unlock
        SaveData.UnlockCharacter("character_bat");
        PlayerPrefs.SetString("rentCharactercharacter_bat", DateTime.Now.AddMinutes(5).ToString());
        // Reaching the checkpoint moves to milestone 1 (500m) and kit difficulty 1. The rent time
        // is moved into the past, and the next checkpoint marker is placed at 500.
        Scene.Run("CheckpointManager.CheckForDifficultyIncrease");

        Assert.Equal(1, SaveData.GetCurrentMilestone());
        Assert.Equal(500, SaveData.GetCurrentMilestoneValue());
        Assert.Equal(1, SaveData.GetCurrentKitDifficulty());
        Assert.True(DateTime.Now > Convert.ToDateTime(PlayerPrefs.GetString("rentCharactercharacter_bat")));
        Assert.Contains(FrameLoop.AllRoots, go => go.name == "Checkpoint(Clone)" && go.transform.position.z == 500);
        Assert.Contains("nextCheckpointText: 500m", Scene.Screen());

        Scene.Run("GameManager.GameOver Enemy");
        Scene.Frames(1.2f);
        // Claiming coins with index 0 opens a popup that offers the new character; confirming it
        // equips the bat.
        Scene.Run("UI_EOR.CollectCoins 0");
        Scene.Frames(1);
        Assert.Contains("nameText: Bat", Scene.Screen());
        Scene.Run("PopupWindowUI.Confirm");
        Assert.Equal("character_bat", SaveData.GetCurrentCharacterString());
        Assert.DoesNotContain("[Popups]", Scene.Screen());
    }

    [Fact]
    public void CheckpointFarEnoughRaisesTheDifficulty()
    {
        Menu();
        Scene.Run("UI_MainMenu.StartGame");
        // Moves the player to 950m before the checkpoint check, which is far enough to raise the
        // difficulty index to 2 and make the kit Medium.
        Player.Instance.transform.Find("playerNode").position = new Vector3(0, 0, 950);
        Scene.Run("CheckpointManager.CheckForDifficultyIncrease");
        Assert.Equal(2, SaveData.GetCurrentDifficultyIndex());
        Assert.Equal(2, SaveData.GetCurrentKitDifficulty());
        Assert.Equal(ObsKitDifficulty.Medium, DesignManager.Instance.globalKitDifficulty);
    }

    [Fact]
    public void GameOverSavesTheHighscoreAndPaysByDistanceMultiplierAndDifficulty()
    {
        // Saved state: highscore 100, milestone 1 at 500m and difficulty index 3, which together
        // produce the multiplier in the pay formula below.
        Menu("{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1,\"HighScore\":100,\"CurrentMilstone\":1,\"CurrentMilestoneValue\":500,\"DifficultyIndex\":3}}");
        Scene.Run("UI_MainMenu.StartGame");
        Scene.Run("GameManager.SetDistanceThisRound 100");
        // A score of 200 beats the saved 100, so GameOver writes it as the new highscore and
        // places the death marker at 200.
        Scene.Run("GameManager.SetScore 200");
        Scene.Run("GameManager.GameOver Enemy");

        Assert.Equal(200, SaveData.GetHighscore());
        // 100m x 2.4 (one milestone past: 400 + 20 % over 200) x 10 (difficulty 3)
        Assert.Equal("2400", GameManager.Instance.CoinsEarnedThisRound.ToString());
        Assert.Equal("highscorePrefab(Clone)", GameManager.Instance.currentDeathMarker.name);
        Assert.Equal(200, GameManager.Instance.currentDeathMarker.transform.position.z);
        Assert.DoesNotContain("[HUD]", Scene.Screen());

        // The games-played count and the jackpot counter change only once the end-of-round screen
        // opens, which happens between 0.5 and 1.2 seconds.
        Scene.Frames(0.5f);
        Assert.DoesNotContain("[EOR]", Scene.Screen());
        Assert.Equal(0, SaveData.GetGamesPlayed());
        Scene.Frames(0.7f);
        Assert.Contains("youEarnedText: 2400", Scene.Screen());
        Assert.Equal(1, SaveData.GetCurrentJackpot());
        Assert.Equal(1, SaveData.GetGamesPlayed());
    }

    [Fact]
    public void InterstitialAfterTheRoundFollowsItsRule()
    {
        Menu();
        Scene.Frames(0.2f);
        int shown = 0;
        // Counts interstitials presented during the checks below.
        Action<string> present = _slot => shown++;
        KATrackingAD.KATracking.interstitialADPresent += present;
        Action check = () =>
        {
            Scene.Run("GameManager.CheckForAd");
            Scene.Frames(0.2f);
        };
        // In each of the first four checks, one condition is changed from a passing state, and
        // each is expected to block the ad. Games played stays at 3 from the second check onward.
        GameManager.previousAdWatchTime = DateTime.MinValue;
        PlayerPrefs.SetInt(SaveData.GAMES_PLAYED, 2);
        check();
        PlayerPrefs.SetInt(SaveData.GAMES_PLAYED, 3);
        PlayerPrefs.SetInt(SaveData.NO_ADS, 1);
        check();
        PlayerPrefs.SetInt(SaveData.NO_ADS, 0);
        PlayerPrefs.SetInt(SaveData.SUBSCRIPTION_ACTIVE, 1);
        check();
        PlayerPrefs.SetInt(SaveData.SUBSCRIPTION_ACTIVE, 0);
        GameManager.previousAdWatchTime = DateTime.Now;
        check();
        Assert.Equal(0, shown);
        // A watch time 100 seconds in the past, with 3 games played and neither flag set, lets
        // exactly one interstitial show.
        GameManager.previousAdWatchTime = DateTime.Now.AddSeconds(-100);
        check();
        Assert.Equal(1, shown);

        // Round after round: the slot shown is one that StartGame asked to load.
        for (int i = 0; i < 2; i++)
        {
            // The watch time is reset before every round so the time condition cannot block it.
            // Each round then adds one presented ad, for a total of 3.
            GameManager.previousAdWatchTime = DateTime.MinValue;
            Round(100);
            Scene.Run("UI_EOR.CollectCoins 0");
            Scene.Frames(1.5f);
        }
        KATrackingAD.KATracking.interstitialADPresent -= present;
        Assert.Equal(3, shown);
    }

    [Fact]
    public void EndOfRoundClaimsTheCoinsAndTheyPersist()
    {
        Menu();
        Scene.Run("UI_MainMenu.StartGame");
        Scene.Frames(1);
        // Distance 500 and score 500 on an empty save earn 1000. The triple offer shows three
        // times that amount.
        Scene.Run("GameManager.SetDistanceThisRound 500");
        Scene.Run("GameManager.AddScore 500");
        Scene.Run("GameManager.GameOver Enemy");
        Scene.Frames(2);
        string screen = Scene.Screen();
        Assert.Contains("youEarnedText: 1000", screen);
        Assert.Contains("claimText: 1000", screen);
        Assert.Contains("tripleText: 3000", screen);

        Scene.Run("UI_EOR.CollectCoins 0");
        Scene.Frames(1);
        screen = Scene.Screen();
        Assert.Contains("[MainMenu]", screen);
        Assert.Contains("coinsText: 1000", screen);
        Assert.Contains("highscoreText: 500m", screen);

        // A second round claimed with the double-coins ad brings the total to 4000. The
        // CollectCoins that follows on the same screen leaves the total unchanged.
        Round(500);
        Scene.Run("UI_EOR.PlayAdForDouble");
        Scene.Frames(1);
        Assert.Equal("4000", Coins());
        // A second claim on the same screen pays nothing
        Scene.Run("UI_EOR.CollectCoins 0");
        Assert.Equal("4000", Coins());

        // Restart saves the prefs and reloads them, so the menu's 4000 comes from the saved file
        // and not from leftover statics.
        Scene.Restart();
        Scene.Run("UI_Splash.ProceedToGame");
        Assert.Contains("coinsText: 4000", Scene.Screen());
    }

    [Fact]
    public void EndOfRoundWithNoRewardedAdShowsTheOfferOnceAndLooksForOneOnlyWhileOpen()
    {
        Menu();
        try
        {
            // The flag is reset in finally because it is static and would leave later tests
            // without rewarded ads.
            KATrackingAD.KATracking.StandInNoFill = true;
            string log = Scene.Log(() =>
            {
                Round(500);
                Scene.Frames(5);
            });
            // Over five seconds with no fill, the triple-coin offer event is logged exactly once,
            // while reward-video loads are retried.
            Assert.Single(log.Split('\n'), line => line.Contains("event:AdTripleCoinShow"));
            Assert.Contains("LoadRewardVideo", log);

            Scene.Run("UI_EOR.CollectCoins 0");
            Scene.Frames(1);
            // Once the screen has closed, five more seconds log no further load attempts.
            Assert.DoesNotContain("LoadRewardVideo", Scene.Log(() => Scene.Frames(5)));
        }
        finally { KATrackingAD.KATracking.StandInNoFill = false; }
    }

    [Fact]
    public void EndOfRoundSharesOnceADayRestartsAndReturns()
    {
        Menu();
        Round(500);
        // Reads the reward before sharing. After two shares the coins equal one reward, because
        // the second share on the same day pays nothing.
        string reward = Player.Instance.upgradeSystem.CalculateRewardForOwl().ToString();
        Scene.Run("UI_EOR.ShareReward");
        Scene.Run("UI_EOR.ShareReward");
        Assert.Equal(reward, Coins());
        // The next share is allowed only after more than 23 hours.
        Assert.True(SaveData.GetIncentiveShareTime() > DateTime.Now.AddHours(23));

        GameManager.awaitingAdPlay = false;
        // Restarting from the end-of-round screen goes straight into a new run, with the HUD
        // shown.
        Scene.Run("UI_EOR.RestartGame");
        Assert.Equal(GameState.InGame, GameManager.currentGameState);
        Assert.Contains("[HUD]", Scene.Screen());
        Assert.DoesNotContain("[EOR]", Scene.Screen());

        Scene.Run("GameManager.GameOver Enemy");
        Scene.Frames(1.2f);
        Scene.Run("UI_EOR.ReturnToMenu");
        Assert.Equal(GameState.Menu, GameManager.currentGameState);
        Assert.Contains("[MainMenu]", Scene.Screen());
        // Returning to the menu leaves the coin total where the share left it.
        Assert.Equal(reward, Coins());
    }

    [Fact]
    public void JackpotAfterEnoughRoundsPaysItsMultiple()
    {
        // A jackpot counter of 4 makes the next round offer the jackpot button in place of double
        // coins.
        Menu("{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1},\"floats\":{\"CurrentJackpot\":4}}");
        Round(500);
        Assert.True(Placeholder(PanelID.EOR, "jackpotButton").activeSelf);
        Assert.False(Placeholder(PanelID.EOR, "doubleCoinsButton").activeSelf);

        Scene.Run("UI_EOR.OpenJackpot");
        Assert.Contains("coinsEarnedInRoundText: 1000", Scene.Screen());
        Scene.Run("UI_Jackpot.WatchAd");
        Scene.Frames(0.2f);
        // Watching the jackpot ad resets the counter to 0.
        Assert.Equal(0, SaveData.GetCurrentJackpot());

        // The only entry with a nonzero chance has multiplier 7, so the result is fixed at x7 and
        // 1000 × 7 = 7000.
        DesignManager.Instance.jackpotData = new[]
        {
            new JackpotData { chanceOfJackpot = 0, jackpotMultiplier = 2 },
            new JackpotData { chanceOfJackpot = 100, jackpotMultiplier = 7 },
        };
        Scene.Run("UI_Jackpot.DetermineJackpot");
        Scene.Run("UI_Jackpot.RefreshCoinsEarned");
        string screen = Scene.Screen();
        Assert.Contains("jackpotResultText: x7", screen);
        Assert.Contains("coinsEarnedInRoundText: 7000", screen);
        // Closing the popup adds the multiplied 7000 to the coin total.
        Scene.Run("UI_Jackpot.PopupOff");
        Scene.Frames(0.5f);
        screen = Scene.Screen();
        Assert.DoesNotContain("[Popups]", screen);
        Assert.Contains("coinsText: 7000", screen);
    }

    [Fact]
    public void JackpotOfARoundWithNoCoinsOffersNoAd()
    {
        Menu("{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1},\"floats\":{\"CurrentJackpot\":4}}");
        // A run of 0m earns nothing, so the jackpot popup hides its ad button and shows the
        // need-coins text.
        Round(0);
        Assert.Contains("youEarnedText: 0", Scene.Screen());
        Scene.Run("UI_EOR.OpenJackpot");
        Assert.False(Placeholder(PanelID.Popups, "watchAdButton").activeSelf);
        Assert.True(Placeholder(PanelID.Popups, "youNeedCoinsText").activeSelf);
    }

    [Fact]
    public void CurrencyShowsThreeDigitsAndTheDivisionFromOneHundredThousand()
    {
        Menu();
        Func<string, string> ui = digits => GameManager.Instance.GetCurrencyForUI(new Keiwando.BigInteger.BigInteger(digits));
        // Values below 100000 show every digit. From 100000 on, the value is divided down to a
        // number with at most three integer digits and two decimals, followed by a suffix. The
        // decimals are cut, not rounded: 12345678901234567 shows 12.34Qa, not 12.35.
        Assert.Equal("99999", ui("99999"));
        Assert.Equal("100.00K", ui("100000"));
        Assert.Equal("1.23M", ui("1234567"));
        Assert.Equal("12.34Qa", ui("12345678901234567"));
        Assert.Equal("1.00c", ui("1000000000000000000000"));
    }
}
