/*
 * Drives the game scene through Scene commands between runs and checks the menus, saved prefs and
 * currency that follow: upgrade purchases and their costs, coins moved over from SaveData, offline
 * earnings, the owl reward, the first-purchase offer, pausing and two tutorials. Each test writes
 * its saved state as a prefs JSON through Prefs, often with a timestamp from Ago. It starts on the
 * main menu through Menu and plays whole rounds through Round. It then reads Scene.Screen, Coins
 * or SaveData. Scene.Restart relaunches the game, so a check made after it shows what was saved
 * rather than what was only held in memory.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class BetweenRunsTests
{
    /// <summary>A tutorial-done player past the first play, with more prefs ints and strings.</summary>
    static string Prefs(string _ints = "", string _strings = "")
    {
        return "{\"ints\":{\"ftueComplete\":1,\"FirstPlayPopup\":1,\"upgradesFTUEComplete\":1" + _ints + "},\"floats\":{},\"strings\":{" + _strings + "}}";
    }

    /// <summary>
    /// Gives the local time _time ago as yyyyMMddHHmmss, the form the LastPlayedTime pref is
    /// written in here. The invariant culture keeps the digits the same on any machine, so
    /// TimeSpan.FromMinutes(10) always yields the stamp ten minutes before now.
    /// </summary>
    static string Ago(TimeSpan _time)
    {
        return (DateTime.Now - _time).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Launches with the given prefs and leaves the splash, so every test that uses it begins on
    /// the main menu.
    /// </summary>
    static void Menu(string _prefs)
    {
        Scene.Start(_prefs);
        Scene.Run("UI_Splash.ProceedToGame");
    }

    /// <summary>
    /// Plays one run to its end: it starts the run, sets the distance reached, ends the run as
    /// killed by an enemy, waits out the end-of-round screen and collects with false. The default
    /// distance of 0 and the 100 passed later are what separate the two rounds of the upgrades
    /// tutorial test.
    /// </summary>
    static void Round(int _distance = 0)
    {
        Scene.Run("UI_MainMenu.StartGame");
        Scene.Run("GameManager.SetDistanceThisRound " + _distance);
        Scene.Run("GameManager.GameOver Enemy");
        Scene.Frames(1.2f);
        Scene.Run("GameManager.CollectCoins false");
        Scene.Frames(1f);
    }

    /// <summary>
    /// The balance is compared as text through ToString, matching the BigIntCoins pref, which is
    /// written as a string.
    /// </summary>
    static string Coins()
    {
        return CurrencyManager.CurrentCoins.ToString();
    }

    [Fact]
    public void AnUpgradeTakesItsCostAndRaisesItsLevelForGoodButNotWithoutTheCoins()
    {
        // 120 coins against a first Damage cost of 50: one purchase leaves 70, and the next
        // level's cost of 100 is then out of reach.
        Menu(Prefs("", "\"BigIntCoins\":\"120\""));
        Scene.Run("UI_Upgrades.SetTabActive 0");
        Assert.Contains("costText: 50", Scene.Screen());

        Scene.Run("UI_Upgrades.PurchaseUpgrade");
        Assert.Equal("70", Coins());
        Assert.Equal(1, Player.Instance.upgradeSystem.DamageCounter);
        Assert.Contains("costText: 100", Scene.Screen());

        // With 70 coins and a cost of 100 the purchase is refused, and both the coins and the
        // level stay as they were.
        Scene.Run("UI_Upgrades.PurchaseUpgrade");
        Assert.Equal("70", Coins());
        Assert.Equal(1, Player.Instance.upgradeSystem.DamageCounter);

        // After a restart the level, the coins and the next cost must come back from the saved
        // prefs.
        Scene.Restart();
        Scene.Run("UI_Splash.ProceedToGame");
        Assert.Equal(1, Player.Instance.upgradeSystem.DamageCounter);
        Assert.Contains("coinsText: 70", Scene.Screen());
        Assert.Contains("costText: 100", Scene.Screen());
    }

    [Fact]
    public void OldSystemCoinsMoveOverOnceSoSpendingThemAllKeepsThemSpent()
    {
        Menu(Prefs());
        // The coins are written through SaveData.SetCoins after start-up, so only the next launch
        // can carry them into the current balance.
        SaveData.SetCoins(50);
        Scene.Restart();
        Scene.Run("UI_Splash.ProceedToGame");
        Assert.Equal("50", Coins());

        // Spending all 50 and then restarting must leave 0. A move-over that ran on every launch
        // would bring the balance back to 50.
        Scene.Run("UI_Upgrades.SetTabActive 0");
        Scene.Run("UI_Upgrades.PurchaseUpgrade");
        Assert.Equal("0", Coins());
        Scene.Restart();
        Assert.Equal("0", Coins());
    }

    [Fact]
    public void UpgradeCostsStartAtHalfThenGrowAQuarterALevelAndTheOfflineRateGrowsWithThem()
    {
        // All four upgrades at level 10, with 2000 coins.
        Menu(Prefs("", "\"PlayerUpgrades\":\"10,10,10,10\",\"BigIntCoins\":\"2000\""));
        GameManager game = GameManager.Instance;
        // Damage cost by level: 50, then 100, then about a quarter more each level with the
        // fraction dropped, giving 125, 156 and 195.
        Assert.Equal(new[] { "50", "100", "125", "156", "195" }, new[] { 0, 1, 2, 3, 4 }.Select(level => game.GetUpgradeCost(level, AttributeType.Damage).ToString()));
        // Critical hit starts at 100, twice the Damage start, so the first cost depends on the
        // attribute.
        Assert.Equal("100", game.GetUpgradeCost(0, AttributeType.CriticalHit).ToString());
        Assert.Equal("737", game.GetUpgradeCost(10, AttributeType.Damage).ToString());

        // The owl pays the average next level (737, 921, 1103, 1483); offline, a twelfth of it an hour.
        Assert.Equal("1061", Player.Instance.upgradeSystem.CalculateRewardForOwl().ToString());
        // (737 + 921 + 1103 + 1483) / 4 = 1061. The offline rate is shown in whole coins a minute,
        // and the offline tests below rely on this same 17 for these upgrades.
        Assert.Contains("offlineCoinsText: 17/min", Scene.Screen());

        // The tab 3 upgrade costs 1483, so 2000 − 1483 = 517. Its next level costs more, which
        // lifts the owl reward to 1153 and the offline rate to 19 a minute.
        Scene.Run("UI_Upgrades.SetTabActive 3");
        Scene.Run("UI_Upgrades.PurchaseUpgrade");
        Assert.Equal("517", Coins());
        Assert.Equal("1153", Player.Instance.upgradeSystem.CalculateRewardForOwl().ToString());
        Assert.Contains("offlineCoinsText: 19/min", Scene.Screen());
    }

    [Fact]
    public void BackAfterTenMinutesTheOfflineScreenOffersTenMinutesOfCoinsAndCollectingPaysThem()
    {
        // Launched ten minutes after the last play: Unity's OnApplicationPause(false) at start.
        Menu(Prefs("", "\"PlayerUpgrades\":\"10,10,10,10\",\"BigIntCoins\":\"5\",\"LastPlayedTime\":\"" + Ago(TimeSpan.FromMinutes(10)) + "\""));
        // Ten minutes at 17 a minute gives 170, and the triple claim offers 3 × 170 = 510.
        string screen = Scene.Screen();
        Assert.Contains("[OfflineCoins]", screen);
        Assert.Contains("youEarnedText: 170", screen);
        Assert.Contains("claimTripleText: 510", screen);

        // Collecting with 0 takes the single amount, 5 + 170 = 175, and closes the screen.
        Scene.Run("UI_OfflineCoins.CollectCoins 0");
        Assert.Equal("175", Coins());
        Assert.DoesNotContain("[OfflineCoins]", Scene.Screen());
    }

    [Fact]
    public void OfflineCoinsSkipTheFirstPlayAndAShortBreakAndStopAtTwelveHours()
    {
        // FirstPlayPopup is missing here, so this launch counts as the first play and shows no
        // offline screen, although three days have passed.
        Menu("{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1},\"strings\":{\"PlayerUpgrades\":\"10,10,10,10\",\"LastPlayedTime\":\"" + Ago(TimeSpan.FromDays(3)) + "\"}}");
        Assert.DoesNotContain("[OfflineCoins]", Scene.Screen());

        // Resuming does show it, capped at twelve hours: 12 × 60 minutes × 17 = 12240.
        Scene.Run("app resume");
        Assert.Contains("youEarnedText: 12240", Scene.Screen());
        Scene.Run("UI_OfflineCoins.PlayAdForDouble");
        // After the ad the balance, starting from no coins, is 3 × 12240 = 36720.
        Scene.Frames(0.2f);
        Assert.Equal("36720", Coins());

        // A pause followed at once by a resume is a short break, so it brings no screen and no
        // coins.
        Scene.Run("app pause");
        Scene.Run("app resume");
        Assert.DoesNotContain("[OfflineCoins]", Scene.Screen());
        Assert.Equal("36720", Coins());
    }

    [Fact]
    public void TheOwlComesAfterEnoughRoundsHidesInTheStoreAndPaysForItsAd()
    {
        Menu(Prefs(",\"OWL_TIMES\":2", "\"PlayerUpgrades\":\"10,10,10,10\""));
        // A second of frames lets the menu check for the owl, and with the count at 2 it stays
        // hidden.
        Scene.Frames(1.1f);
        Assert.DoesNotContain("owl: Owl", Scene.Screen());

        // One round raises the count to 3, which shows the owl with the 1061 reward worked out in
        // the cost test for the same upgrades.
        Round();
        Assert.Equal(3, SaveData.GetOwlTimes());
        string screen = Scene.Screen();
        Assert.Contains("owl: Owl", screen);
        Assert.Contains("rewardText: 1061", screen);

        // Once the ad is done the reward is paid, the owl leaves and the count goes back to 0.
        Scene.Run("OwlLogic.WatchOwlAd");
        Scene.Frames(0.2f);
        Assert.Equal("1061", Coins());
        Assert.DoesNotContain("owl: Owl", Scene.Screen());
        Assert.Equal(0, SaveData.GetOwlTimes());
    }

    [Fact]
    public void TheOwlWaitsOutItsCooldownAndLeavesTheMenuForTheStore()
    {
        // The count is high enough, but the last owl was two minutes ago, so it stays hidden. The
        // time is written with DateTime's default ToString, the same form SetLastWatchOwlTime is
        // given below.
        Menu(Prefs(",\"OWL_TIMES\":5", "\"LAST_OWL_TIME\":\"" + DateTime.Now.AddMinutes(-2) + "\""));
        Scene.Frames(1.1f);
        Assert.DoesNotContain("owl: Owl", Scene.Screen());

        // Six minutes ago is past the wait, so the next check shows the owl.
        SaveData.SetLastWatchOwlTime(DateTime.Now.AddMinutes(-6).ToString());
        Scene.Frames(1.1f);
        Assert.Contains("owl: Owl", Scene.Screen());

        // Opening the store switches off the owl object on the main menu panel.
        Scene.Run("UI_MainMenu.OpenStore");
        Assert.False(SceneBuilder.panels[(int)PanelID.MainMenu].transform.Find("owl").gameObject.activeSelf);
    }

    [Fact]
    public void TheFirstPurchaseOfferRunsFromItsLevelForItsHoursAndAnUnpaidPurchaseBuysNothing()
    {
        // Remote settings with FPP_Level 2 and FPP_Duration 2 are read from the file named in
        // REMOTE_SETTINGS_FILE. The GUID makes the file name unique.
        string remote = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(remote, "{\"FPP_Level\": 2, \"FPP_Duration\": 2}");
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", remote);
        try
        {
            // At milestone 1, below FPP_Level 2, a round end opens no offer.
            Menu(Prefs(",\"CurrentMilstone\":1"));
            Scene.Frames(0.1f);
            Scene.Run("FirstPurchasePackage.RoundEnd");
            Assert.DoesNotContain("First purchase pack", Scene.Screen());

            // At milestone 2 the offer opens for FPP_Duration hours. 01:59:5 is two hours less the
            // seconds already gone, and only this prefix is checked so the last digit may vary.
            SaveData.SetCurrentMilestone(2);
            Scene.Run("FirstPurchasePackage.RoundEnd");
            string screen = Scene.Screen();
            Assert.Contains("First purchase pack", screen);
            Assert.Contains("timerText: 01:59:5", screen);

            // With no payment the purchase fails: nothing is saved as bought, HasFPP stays 0 and a
            // failure message shows.
            Scene.Run("FirstPurchasePackage.BuyPackage");
            Assert.False(SaveData.IsFPPPurchased());
            Assert.Equal(0, PlayerPrefs.GetInt("HasFPP"));
            Assert.Contains("bodyText: Purchase failed", Scene.Screen());

            // With StandInPays true the purchase goes through, HasFPP becomes 1 and the offer
            // timer goes away.
            UnityPurchasing.StandInPays = true;
            Scene.Run("FirstPurchasePackage.BuyPackage");
            Assert.True(SaveData.IsFPPPurchased());
            Assert.Equal(1, PlayerPrefs.GetInt("HasFPP"));
            Assert.DoesNotContain("timerText", Scene.Screen());
        }
        finally
        {
            // Clears the payment flag and the settings path even when an assert fails, so later
            // tests start without them.
            UnityPurchasing.StandInPays = false;
            Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", null);
        }
    }

    [Fact]
    public void TheFirstPurchaseOfferEndsWhenItsTimeIsUpAndDoesNotStartAgain()
    {
        // The end time is stored as ticks thirty minutes ahead, so the running offer shows
        // 00:29:5x.
        Menu(Prefs(",\"CurrentMilstone\":3", "\"FPPEndTime\":\"" + DateTime.Now.AddMinutes(30).Ticks + "\""));
        Assert.Contains("timerText: 00:29:5", Scene.Screen());

        // With the end moved a second into the past, a second of frames closes the offer. A
        // further round end does not open it again.
        SaveData.SetFPPEndTime(DateTime.Now.AddSeconds(-1).Ticks.ToString());
        Scene.Frames(1.1f);
        Assert.DoesNotContain("timerText", Scene.Screen());
        Scene.Run("FirstPurchasePackage.RoundEnd");
        Assert.DoesNotContain("First purchase pack", Scene.Screen());
    }

    [Fact]
    public void PauseStopsTimeResumeRestartsItAndLeavingForTheMenuKeepsTheHighscore()
    {
        Menu(Prefs());
        Scene.Run("UI_MainMenu.StartGame");
        // The score of 30 is added so that returning to the menu can be checked to keep it as the
        // highscore.
        Scene.Run("GameManager.AddScore 30");
        // Pausing asks the mediation layer for an interstitial, shows the pause panel and sets the
        // time scale to 0. gamePlayTimer then stays still across a second of frames.
        Assert.Contains("Mediation->ShowInterstitial", Scene.Log(() => Scene.Run("UI_Distance.OnclickPause")));
        Assert.Contains("[Pause]", Scene.Screen());
        Assert.Equal(GameState.Paused, GameManager.currentGameState);
        Assert.Equal(0, Time.timeScale);
        float played = GameManager.gamePlayTimer;
        Scene.Frames(1f);
        Assert.Equal(played, GameManager.gamePlayTimer);

        // Resuming puts back the state and the time scale and hides the panel.
        Scene.Run("UI_Pause.ResumeGame");
        Assert.Equal(GameState.InGame, GameManager.currentGameState);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("[Pause]", Scene.Screen());

        // Losing app focus pauses in the same way as the button.
        Scene.Run("app unfocus");
        Assert.Contains("[Pause]", Scene.Screen());
        Assert.Equal(0, Time.timeScale);

        // Leaving from the pause panel sets the time scale back to 1 for the menu and saves the 30
        // as the highscore.
        Scene.Run("UI_Pause.ReturnToMenu");
        Assert.Equal(GameState.Menu, GameManager.currentGameState);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(30, SaveData.GetHighscore());
        Assert.Contains("highscoreText: 30m", Scene.Screen());

        // The next run shows the distance bar, which holds the pause button, again.
        Scene.Run("UI_MainMenu.StartGame");
        Assert.Contains("[Distance]", Scene.Screen());
    }

    [Fact]
    public void ThePauseShowsNoInterstitialWithNoAds()
    {
        // With No_Ads set, pausing still shows the panel but requests no interstitial.
        Menu(Prefs(",\"No_Ads\":1"));
        Scene.Run("UI_MainMenu.StartGame");
        Assert.DoesNotContain("Mediation->ShowInterstitial", Scene.Log(() => Scene.Run("UI_Distance.OnclickPause")));
        Assert.Contains("[Pause]", Scene.Screen());
    }

    [Fact]
    public void TheNoPowerTutorialStopsTheRunOnceUntilItIsFinished()
    {
        Menu(Prefs());
        Scene.Run("UI_MainMenu.StartGame");
        // A battery fill of 0.3 starts the torch tutorial, which sets the state to FTUE and stops
        // time.
        Scene.Run("UI_HUD.UpdateBatteryFIll 0.3");
        Assert.Contains("Step: Your torch is running out", Scene.Screen());
        Assert.Equal(GameState.FTUE, GameManager.currentGameState);
        Assert.Equal(0, Time.timeScale);

        // Finishing the tutorial returns to play at normal speed.
        Scene.Run("UI_FTUE.FinishNoPowerFTUE");
        Assert.Equal(GameState.InGame, GameManager.currentGameState);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("[FTUE]", Scene.Screen());

        // Refilling and then dropping to 0.3 again does not show it a second time.
        Scene.Run("UI_HUD.UpdateBatteryFIll 0.8");
        Scene.Run("UI_HUD.UpdateBatteryFIll 0.3");
        Assert.DoesNotContain("[FTUE]", Scene.Screen());
    }

    [Fact]
    public void TheUpgradesTutorialFollowsTheFirstRoundThatLeavesSomethingAffordable()
    {
        // The upgrades tutorial is not marked done and no coins are saved.
        Menu("{\"ints\":{\"ftueComplete\":1,\"FirstPlayPopup\":1}}");
        // A round at distance 0 leaves nothing affordable, so the tutorial neither shows nor is
        // marked done.
        Round();
        Assert.DoesNotContain("Spend your coins on upgrades", Scene.Screen());
        Assert.False(SaveData.ISUpgradesFTUEComplete());

        // A round at distance 100 earns enough for an upgrade, so the tutorial shows and is marked
        // done at once.
        Round(100);
        string screen = Scene.Screen();
        Assert.Contains("Step: Spend your coins on upgrades", screen);
        Assert.True(SaveData.ISUpgradesFTUEComplete());

        // Its own button closes it, back to the menu; the first-run tutorial's NEXT/PLAY isn't shown with it.
        Assert.Contains("okButton: OK", screen);
        Assert.DoesNotContain("nextButton", screen);
        // Closing the tutorial returns to the menu, and the next run does not show it again.
        Scene.Run("PanelManager.DisableScreen FTUE");
        Assert.Equal(GameState.Menu, GameManager.currentGameState);
        Scene.Run("UI_MainMenu.StartGame");
        Assert.DoesNotContain("[FTUE]", Scene.Screen());
    }
}
