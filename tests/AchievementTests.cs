/*
 * Checks the achievement system end to end through a scripted game. Each test calls Scene.Start
 * with a prefs JSON built by Prefs, then drives the game by named actions and by advancing frames.
 * It asserts on achievements looked up by id in the static AchievementManager and on the text dump
 * of the screen. Together the tests cover restoring saved rows, completing during a round, sorting
 * and claiming in the list, saving across a restart and clearing, and how values and increments
 * are registered.
 */
using System.Linq;
using Xunit;

public class AchievementTests
{
    /// <summary>A tutorial-done player's prefs, with these achievements saved as the game writes them.</summary>
    static string Prefs(params (string id, string state, int amount)[] _saved)
    {
        // Each achievement is saved as a string whose value is itself JSON, so the inner quotes
        // are escaped: ("achievement_chests_5", "Achieved", 5) becomes
        // "achievement_chests_5":"{\"achievementState\":\"Achieved\",\"savedAmount\":5}". With no
        // arguments the strings object is empty.
        string strings = string.Join(",", _saved.Select(s =>
            "\"" + s.id + "\":\"{\\\"achievementState\\\":\\\"" + s.state + "\\\",\\\"savedAmount\\\":" + s.amount + "}\""));
        return "{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1},\"strings\":{" + strings + "}}";
    }

    static Achievement Get(string _id)
    {
        // Single throws InvalidOperationException when no achievement or more than one has the id,
        // so a misspelled id fails the test there rather than at a later assert.
        return AchievementManager.AchievementsIterator.Single(a => a.id == _id);
    }

    /// <summary>The screen's lines from one header of the achievement list up to the next (or the end).</summary>
    static string Section(string _screen, string _header, string _next)
    {
        // A missing header gives -1 here, and the IndexOf on the next line then throws instead of
        // returning an empty section.
        int start = _screen.IndexOf(_header);
        int end = _screen.IndexOf(_next, start);
        // If the next header is not found, the section runs to the end of the screen.
        return _screen.Substring(start, (end < 0 ? _screen.Length : end) - start);
    }

    [Fact]
    public void InitBuildsEveryRowAndRestoresItsSavedStateAndAmount()
    {
        // Only two rows are saved, so every other row must start from defaults; chests_25 is
        // checked below as 0.
        Scene.Start(Prefs(("achievement_total_score_20000", "Locked", 19000), ("achievement_chests_5", "AchievedButNotSeen", 5)));

        Assert.True(AchievementManager.IsInitialised);
        Assert.Equal(10, AchievementManager.AchievementsIterator.Length);
        Achievement total = Get("achievement_total_score_20000");
        Assert.Equal(19000, total.savedAmount);
        Assert.Equal(20000, total.requiredAmount);
        Assert.Equal(2000, total.rewardValue);
        Assert.True(total.isAccumulative);
        Assert.Equal(LocIDs.Achievement_TotalScore, total.localisationID);
        // A saved AchievedButNotSeen state must come back as is, not be recomputed from the amount
        // of 5.
        Assert.Equal(AchievementState.AchievedButNotSeen, Get("achievement_chests_5").AchievementState);
        Assert.Equal(0, Get("achievement_chests_25").savedAmount);

        // The save data read as an object restores the amount too
        Achievement read = new Achievement();
        // The same restore also works without prefs, by passing a save-data object to a fresh
        // Achievement.
        read.ReadSaveData(new AchievementSaveData { achievementState = "Locked", savedAmount = 19000 });
        Assert.Equal(19000, read.savedAmount);

        Scene.Run("UI_Splash.ProceedToGame");
        // chests_5 is restored as AchievedButNotSeen, and the menu is expected to show the alert
        // for it.
        Assert.Contains("achievementAlert: !", Scene.Screen());
    }

    [Fact]
    public void ARoundWithEnoughScoreShowsTheBannerThenTheMenuAlert()
    {
        Scene.Start(Prefs());
        Scene.Run("UI_Splash.ProceedToGame");
        Assert.DoesNotContain("achievementAlert", Scene.Screen());

        Scene.Run("UI_MainMenu.StartGame");
        // 600 is over the 500 one-run target but under 2500, so exactly one of the two score rows
        // must complete.
        Scene.Run("GameManager.AddScore 600");
        Scene.Run("GameManager.GameOver Enemy");
        // The "\r" removal lets the two-line match work with Windows line endings as well.
        Assert.Contains("[AchievementBanner]\n  achievementText: Reach a score of 500 in one run", Scene.Screen().Replace("\r", ""));
        Assert.Equal(AchievementState.AchievedButNotSeen, Get("achievement_score_500").AchievementState);
        Assert.Equal(AchievementState.Locked, Get("achievement_score_2500").AchievementState);

        // After 3.5 seconds the banner must have closed by itself.
        Scene.Frames(3.5f);
        Assert.DoesNotContain("[AchievementBanner]", Scene.Screen());
        Scene.Run("UI_EOR.CollectCoins 0");
        Scene.Frames(1);
        Assert.Contains("[MainMenu]", Scene.Screen());
        Assert.Contains("achievementAlert: !", Scene.Screen());
    }

    [Fact]
    public void TheListSortsByStateAndClaimingPaysTheRewardAndMovesItToCompleted()
    {
        // One row per state: score_500 AchievedButNotSeen should land in Ready to claim, chests_5
        // Achieved in Completed, and total score Locked at 5000 in In progress.
        Scene.Start(Prefs(("achievement_score_500", "AchievedButNotSeen", 500), ("achievement_total_score_20000", "Locked", 5000),
            ("achievement_chests_5", "Achieved", 5)));
        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Run("UI_MainMenu.OpenAchievements");
        string screen = Scene.Screen();
        string ready = Section(screen, "Ready to claim", "Completed");
        Assert.Contains("Reach a score of 500 in one run", ready);
        Assert.Contains("claimButton: Claim", ready);
        Assert.Contains("Collect 5 chests", Section(screen, "Completed", "In progress"));
        // "[" ends the section at the first bracketed heading after In progress, or at the end of
        // the screen.
        string progress = Section(screen, "In progress", "[");
        // The slider shows 5000 / 20000 = 0.25.
        Assert.Contains("Score 20000 points in total\n  rewardText: 2000\n  progressSlider (slider): 0.25", progress.Replace("\r", ""));
        Assert.Contains("Reach a score of 2500 in one run", progress);
        Assert.DoesNotContain("Claim", progress);

        Scene.Run("AchievementItem.ClaimReward");
        // The prefs hold no coins, so the balance after claiming score_500 is its reward, 250.
        Assert.Equal("250", CurrencyManager.CurrentCoins.ToString());
        Assert.Equal(AchievementState.Achieved, Get("achievement_score_500").AchievementState);
        screen = Scene.Screen();
        // A claimed row must move out of Ready to claim; with no row left to claim, no claim
        // button remains.
        Assert.DoesNotContain("Reach a score of 500", Section(screen, "Ready to claim", "Completed"));
        Assert.Contains("Reach a score of 500 in one run", Section(screen, "Completed", "In progress"));
        Assert.DoesNotContain("claimButton", screen);

        Scene.Run("PanelManager.DisableScreen Achievements");
        Scene.Run("PanelManager.EnableScreen MainMenu");
        // With nothing left unseen, returning to the menu must not raise the alert.
        Assert.DoesNotContain("achievementAlert", Scene.Screen());
    }

    [Fact]
    public void StatesAndAmountsSurviveARestartAndClearingAllDataResetsThem()
    {
        Scene.Start(Prefs(("achievement_chests_5", "Achieved", 5)));
        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Run("UI_MainMenu.StartGame");
        Scene.Run("GameManager.AddScore 700");
        // The pause is what writes the achievement to SaveData, which is then read back as its raw
        // JSON string.
        Scene.Run("app pause");
        Assert.Contains("\"savedAmount\":700", SaveData.GetAchievement("achievement_total_score_20000"));

        // The restart must rebuild the rows from what was saved: 700 for the total score and
        // Achieved for chests_5.
        Scene.Restart();
        Assert.Equal(700, Get("achievement_total_score_20000").savedAmount);
        Assert.Equal(AchievementState.Achieved, Get("achievement_chests_5").AchievementState);

        Scene.Run("UI_Splash.ProceedToGame");
        // Clearing must reset the live rows too, not only the stored data.
        SaveData.ClearAllData();
        Assert.All(AchievementManager.AchievementsIterator, a => Assert.Equal(AchievementState.Locked, a.AchievementState));
        Assert.All(AchievementManager.AchievementsIterator, a => Assert.Equal(0, a.savedAmount));
    }

    [Fact]
    public void AccumulativeOnesAddTheIncrementAndTheOthersTakeTheValue()
    {
        Scene.Start(Prefs());
        // The arguments are a one-run value and an increment: the accumulative total adds 300
        // twice to make 600, while the one-run row gets 0 both times.
        AchievementManager.RegisterAchievement(AchievementType.AchieveScore, 0, 300);
        AchievementManager.RegisterAchievement(AchievementType.AchieveScore, 0, 300);
        Assert.Equal(600, Get("achievement_total_score_20000").savedAmount);
        Assert.Equal(0, Get("achievement_score_500").savedAmount);

        // A value of 700 with increment 0 leaves the total at 600, completes score_500 and stores
        // 700 on score_2500, which stays Locked below 2500.
        AchievementManager.RegisterAchievement(AchievementType.AchieveScore, 700, 0);
        Assert.Equal(600, Get("achievement_total_score_20000").savedAmount);
        Assert.Equal(AchievementState.AchievedButNotSeen, Get("achievement_score_500").AchievementState);
        Assert.Equal(AchievementState.Locked, Get("achievement_score_2500").AchievementState);
        Assert.Equal(700, Get("achievement_score_2500").savedAmount);
    }

    [Fact]
    public void AnAchievementCompletesOnceAndInTheMenuRaisesTheAlertAtOnce()
    {
        Scene.Start(Prefs());
        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Frames(3.5f);
        for (int i = 0; i < 2; i++)
        {
            // Two unlocks give characters_2 a fill of 2/2 = 1 and characters_5 a fill of 2/5 =
            // 0.4.
            AchievementManager.RegisterAchievement(AchievementType.UnlockCharacter, 0, 1);
        }
        Achievement two = Get("achievement_characters_2");
        Assert.Equal(AchievementState.AchievedButNotSeen, two.AchievementState);
        Assert.Equal(1f, two.FillProgress);
        Assert.Equal(0.4f, Get("achievement_characters_5").FillProgress);
        string screen = Scene.Screen();
        // In the menu the alert and the banner appear as soon as the row completes, without
        // waiting for a new screen.
        Assert.Contains("achievementAlert: !", screen);
        Assert.Contains("achievementText: Unlock 2 characters", screen);

        Scene.Frames(3.5f);
        // Once claimed, a further unlock must not raise the finished row past 2 or show its banner
        // again, while characters_5 still counts up to 3.
        two.SetAchievementState(AchievementState.Achieved);
        AchievementManager.RegisterAchievement(AchievementType.UnlockCharacter, 0, 1);
        Assert.Equal(AchievementState.Achieved, two.AchievementState);
        Assert.Equal(2, two.savedAmount);
        Assert.Equal(3, Get("achievement_characters_5").savedAmount);
        Assert.DoesNotContain("[AchievementBanner]", Scene.Screen());
    }
}
