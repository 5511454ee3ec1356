/*
 * Checks the menu-side systems: text lookup by id, the back key and the popup queue, settings that
 * persist across a restart, the remote switch for the redeem button, data reset, and gift codes.
 * ToMenu starts a fresh scene for a player who has finished the tutorial and runs one second on
 * the menu. RedeemCodes writes a codes file and points an environment variable at it, and Redeem
 * types a code into the exchange field and submits it. Environment variables and the language
 * setting are restored in finally, so a failing assert does not carry them into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>A tutorial-done player on the main menu.</summary>
    static void ToMenu(string _prefs = Scene.TutorialDone)
    {
        Scene.Start(_prefs);
        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Frames(1);
    }

    /// <summary>A gift-code file of fresh codes (so none is used yet) in REDEEM_CODES_FILE; returns the codes.</summary>
    static string[] RedeemCodes(params string[] _rewards)
    {
        // Each code is "GIFT", its index and six uppercase GUID characters, so two calls never
        // produce the same code. The file maps each code to its reward JSON.
        string file = Path.Combine(Path.GetTempPath(), "codes-" + Guid.NewGuid().ToString("N") + ".json");
        string[] codes = new string[_rewards.Length];
        List<string> entries = new List<string>();
        for (int i = 0; i < codes.Length; i++)
        {
            codes[i] = "GIFT" + i + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            entries.Add("\"" + codes[i] + "\": " + _rewards[i]);
        }
        File.WriteAllText(file, "{" + string.Join(",", entries) + "}");
        Environment.SetEnvironmentVariable("REDEEM_CODES_FILE", file);
        return codes;
    }

    static void Redeem(string _code)
    {
        // "type" fills the named input field, and ToExchange submits it.
        Scene.Run("type UI_Exchange.ExchangeCode " + _code);
        Scene.Run("UI_Exchange.ToExchange");
    }

    [Fact]
    public void TextsComeFromTheTableByName()
    {
        // No prefs and no menu are needed; the localisation table loads with the scene.
        Scene.Start();
        Assert.Equal("Unmute", LocManager.instance.Get(LocIDs.Generic_Unmute));
        Assert.Equal(" coins", LocManager.instance.Get(LocIDs.Generic_Coins));
        Assert.Equal("Game Over", LocManager.instance.Get(LocIDs.EOR_Title));
        Assert.Equal("Boss Battle Over", LocManager.instance.Get(LocIDs.EOR_Title_BossBattle));
        Assert.Equal("Your coins are piling up. Come and collect them!", LocManager.instance.Get(LocIDs.Reminder_4Hour));
        Assert.Equal("Horde Challenge", LocManager.instance.Get(LocIDs.Tournament_Horde_Title));
        Assert.Equal("Get the highest score", LocManager.instance.Get(LocIDs.Tournament_Normal_Subtitle));
        Assert.Equal("A pouch of coins", LocManager.instance.Get(LocIDs.Prize_Third_Description));
        // A quoted cell keeps its trailing space, as the callers join it to a timer
        Assert.Equal("Time left: ", LocManager.instance.Get(LocIDs.Help_Time_Remain));

        // A language with no column of its own falls back to English
        LocManager.instance.currentLanguage = LocManager.Languages.Chinese_Simplified;
        // Restores English even if the assert fails.
        try
        {
            Assert.Equal("Mute", LocManager.instance.Get(LocIDs.Generic_Mute));
        }
        finally
        {
            LocManager.instance.currentLanguage = LocManager.Languages.English;
        }
    }

    [Fact]
    public void TheBackKeyAsksToQuitAndTheStoresAdOfferWaitsBehindIt()
    {
        ToMenu();
        // Escape on the menu opens the quit prompt. The store's ad offer requested while the
        // prompt is open waits as the single queued entry.
        Scene.Run("key Escape");
        UIManager.UI_Store.ShowWatchAd();
        string screen = Scene.Screen();
        Assert.Contains("titleText: Quit", screen);
        Assert.Contains("bodyText: Do you really want to quit the game?", screen);
        Assert.Contains("buttonText: OK", screen);
        Assert.Single(PopupWindowUI.instance.PopupQueue);

        // Cancelling the quit prompt quits nothing and shows the ad offer, its {0} filled
        Scene.Run("PopupWindowUI.PopupCancelled");
        // Cancelling neither quits nor drops the queued offer, which shows next with its {0}
        // filled.
        Assert.False(Application.QuitRequested);
        screen = Scene.Screen();
        Assert.Contains("titleText: Free character", screen);
        Assert.Contains("bodyText: Watch an ad to get one step closer to unlocking this character?", screen);

        // Hiding the last popup leaves the queue empty, so the popups panel disappears.
        Scene.Run("PopupWindowUI.Hide");
        Assert.DoesNotContain("[Popups]", Scene.Screen());

        // The screens the menu leaves the key to close one layer a press: the settings, then the quit prompt, every time.
        Scene.Run("PanelManager.EnableScreen Settings");
        Scene.Run("key Escape");
        Assert.DoesNotContain("[Settings]", Scene.Screen());
        Assert.DoesNotContain("[Popups]", Scene.Screen());
        // Loops twice to show that the prompt opens and closes the same way on repeated presses.
        for (int i = 0; i < 2; i++)
        {
            Scene.Run("key Escape");
            Assert.Contains("titleText: Quit", Scene.Screen());
            Scene.Run("key Escape");
            Assert.DoesNotContain("[Popups]", Scene.Screen());
        }
        Assert.False(Application.QuitRequested);
    }

    static bool Window(string _id)
    {
        // activeInHierarchy is also false when the whole popups panel is inactive. A missing child
        // makes Find return null and throws.
        return SceneBuilder.panels[(int)PanelID.Popups].transform.Find(_id + "Popup").gameObject.activeInHierarchy;
    }

    [Fact]
    public void PopupsShowOneAtATimeInTheOrderAskedAndRunOnlyTheCallbackChosen()
    {
        ToMenu();
        List<string> ran = new List<string>();
        foreach (PopupWindowContainer.PopupIDs id in new[] { PopupWindowContainer.PopupIDs.YesNo, PopupWindowContainer.PopupIDs.Jackpot, PopupWindowContainer.PopupIDs.Default })
        {
            // Each popup's callbacks record its id and which button ran, so the test can check
            // order and that only the chosen callback runs.
            PopupWindowUI.instance.PopupOrQueue(new PopupMessageBase.PopupInfo(LocIDs.None, null, LocIDs.None, LocIDs.None, id, null, () => ran.Add(id + " confirm"), () => ran.Add(id + " cancel")));
        }
        Assert.True(Window("YesNo"));
        Assert.Equal(2, PopupWindowUI.instance.PopupQueue.Count);

        // Confirm closes the YesNo window and opens the next queued one. That Jackpot window must
        // carry a UI_Jackpot component.
        Scene.Run("PopupWindowUI.Confirm");
        Assert.False(Window("YesNo"));
        Assert.True(Window("Jackpot") && SceneBuilder.panels[(int)PanelID.Popups].transform.Find("JackpotPopup").GetComponent<UI_Jackpot>());

        Scene.Run("PopupWindowUI.PopupCancelled");
        Assert.True(Window("Default"));

        // Hide closes the Default window without running either of its callbacks, so only two
        // entries are recorded.
        Scene.Run("PopupWindowUI.Hide");
        Assert.Equal(new[] { "YesNo confirm", "Jackpot cancel" }, ran);
        Assert.Empty(PopupWindowUI.instance.PopupQueue);
        Assert.DoesNotContain("[Popups]", Scene.Screen());
    }

    [Fact]
    public void MuteAndHapticsToggleSurviveARestartAndTheDebugButtonsWork()
    {
        ToMenu();
        Scene.Run("PanelManager.EnableScreen Settings");
        Assert.Contains("muteButtonText: Mute", Scene.Screen());
        Assert.Contains("hapticButtonText: Haptics:Off", Scene.Screen());

        // Toggling mute sets the global volume to 0. Toggling haptics turns hapticsOff from true
        // to false.
        Scene.Run("UI_Settings.ToggleMute");
        Scene.Run("UI_Settings.ToggleHaptics");
        Assert.Equal(0f, AudioController.GetGlobalVolume());
        Assert.False(GameManager.hapticsOff);

        // Sets both statics to the opposite of the saved choice, so the asserts after the restart
        // prove the values were reloaded from prefs.
        AudioController.SetGlobalVolume(1f);
        GameManager.hapticsOff = true;
        Scene.Restart();
        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Run("PanelManager.EnableScreen Settings");
        string screen = Scene.Screen();
        Assert.Contains("muteButtonText: Unmute", screen);
        Assert.Contains("hapticButtonText: Haptics:On", screen);
        Assert.Equal(0f, AudioController.GetGlobalVolume());
        Assert.False(GameManager.hapticsOff);

        // The debug buttons act on the player and on the saved torch unlocks.
        Scene.Run("UI_Settings.ToggleGodMode");
        Assert.True(Player.Instance.godMode);
        Assert.Contains("debugGodModeButtonText: God Mode: On", Scene.Screen());
        Scene.Run("UI_Settings.DebugUnlockAllTorches");
        Assert.Equal(CharacterLockState.Unlocked, SaveData.IsTorchUnlocked("torch_gold"));
    }

    [Fact]
    public void TheRedeemButtonFollowsTheRemoteSwitch()
    {
        string remote = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N") + ".json");
        // A remote-settings file with the redeem switch off hides the exchange button.
        File.WriteAllText(remote, "{\"RedeemcodeSwitch\": false}");
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", remote);
        try
        {
            ToMenu();
            Scene.Run("PanelManager.EnableScreen Settings");
            Assert.False(((UI_Settings)SceneBuilder.FindComponent("UI_Settings")).exchangeBtn.activeSelf);
        }
        finally
        {
            // Clears the variable so that the next launch, and later tests, have no remote file
            // and show the button.
            Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", null);
        }
        ToMenu();
        Scene.Run("PanelManager.EnableScreen Settings");
        Assert.True(((UI_Settings)SceneBuilder.FindComponent("UI_Settings")).exchangeBtn.activeSelf);
    }

    [Fact]
    public void TheResetConfirmClearsTheSaveAndReturnsToTheSplash()
    {
        // The save holds 5000 coins, mute and an unlocked bat, so each can be checked as cleared
        // after the reset.
        ToMenu("{\"ints\":{\"ftueComplete\":1,\"GameMuted\":1},\"strings\":{\"BigIntCoins\":\"5000\",\"UnlockedCharacters\":\"character_default;character_bat;\"}}");
        Assert.Equal("5000", CurrencyManager.CurrentCoins.ToString());
        Scene.Run("PanelManager.EnableScreen Settings");
        Scene.Run("UI_Settings.ResetDataPopup");
        Assert.Contains("bodyText: This deletes all your progress. Are you sure?", Scene.Screen());

        Scene.Run("PopupWindowUI.Confirm");
        // Confirming shows a progress message. After 1.2 seconds only the splash is shown, and the
        // prefs, coins, unlocks and upgrade counter are back at zero.
        Assert.Contains("bodyText: Resetting your data...", Scene.Screen());
        Scene.Frames(1.2f);
        Assert.Equal("[Splash]", Scene.Screen().Trim());
        Assert.False(PlayerPrefs.HasKey("ftueComplete"));
        Assert.False(SaveData.IsGameMuted());
        Assert.Equal(CharacterLockState.Locked, SaveData.IsCharacterUnlocked("character_bat"));
        Assert.Equal("0", CurrencyManager.CurrentCoins.ToString());
        Assert.Equal(0, Player.Instance.upgradeSystem.DamageCounter);
    }

    [Fact]
    public void AGiftCodeTypedAndSentPaysItsCoinsOrItsCharacterOnce()
    {
        string[] codes = RedeemCodes("{\"coins\": 500}", "{\"character\": \"character_bat\"}");
        ToMenu();
        Scene.Run("PanelManager.EnableScreen Settings");
        // Spaces around the typed code are ignored, and it still pays 500 coins.
        Redeem("  " + codes[0] + " ");
        Assert.Equal("500", CurrencyManager.CurrentCoins.ToString());
        Assert.Contains("bodyText: Redeemed: ", Scene.Screen());
        Assert.Contains(" x500", Scene.Screen());
        Scene.Run("PopupWindowUI.Confirm");

        // A character code unlocks the bat and pays no coins.
        Redeem(codes[1]);
        Assert.Equal(CharacterLockState.Unlocked, SaveData.IsCharacterUnlocked("character_bat"));
        Assert.Contains("bodyText: Redeemed: Bat x1", Scene.Screen());
        Assert.Equal("500", CurrencyManager.CurrentCoins.ToString());
    }

    [Fact]
    public void AUsedUnknownOrEmptyCodeShowsTheFailPopupAndPaysNothing()
    {
        string[] codes = RedeemCodes("{\"coins\": 500}");
        ToMenu();
        Scene.Run("PanelManager.EnableScreen Settings");
        // Uses the code once, so the loop can test reuse alongside an unknown code and an empty
        // one.
        Redeem(codes[0]);
        Scene.Run("PopupWindowUI.Confirm");

        foreach (string code in new[] { codes[0], "NOSUCHCODE", "" })
        {
            Redeem(code);
            Assert.Contains("bodyText: This code is not valid or has already been used.", Scene.Screen());
            Scene.Run("PopupWindowUI.Confirm");
        }
        // None of the three failed attempts changes the 500 paid by the first.
        Assert.Equal("500", CurrencyManager.CurrentCoins.ToString());
    }
}
