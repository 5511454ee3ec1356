/*
 * Plays a first launch on an empty save, from the splash through the tutorial run, then restarts
 * on the same prefs file to check that the next launch opens on the main menu with starting
 * values.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchPlaysTheTutorialRunThenTheNextLaunchReachesTheMenu()
    {
        Scene.Start();
        Assert.StartsWith("[Splash]", Scene.Screen());

        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Frames(1);
        string screen = Scene.Screen();
        Assert.Contains("[HUD]", screen);
        Assert.Contains("[FTUE]", screen);
        Assert.Equal(GameState.FTUE, GameManager.currentGameState);
        // Game time is stopped while the tutorial panels show.
        Assert.Equal(0, Time.timeScale);

        for (int i = 0; i < 3; i++)
        {
            // Three NextPanel calls close the tutorial and mark it complete in the save.
            Scene.Run("UI_FTUE.NextPanel");
        }
        Assert.DoesNotContain("[FTUE]", Scene.Screen());
        Assert.True(SaveData.ISFTUEComplete());

        Scene.Restart();
        Scene.Run("UI_Splash.ProceedToGame");
        screen = Scene.Screen();
        Assert.Contains("[MainMenu]", screen);
        Assert.Contains("coinsText: 0", screen);
        Assert.Contains("highscoreText: 0m", screen);
        Assert.Contains("offlineCoinsText: 1/min", screen);
    }
}
