/*
 * Backs the settings panel. The mute and haptic toggles flip their saved 0/1 flags, apply them to
 * the global volume or GameManager.hapticsOff, and refresh the button labels. Resetting goes from
 * a yes/no popup to a loading popup and then to a coroutine that clears save data, rebuilds
 * runtime state and returns to the splash screen. Debug helpers unlock every character and torch
 * and flip god mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Settings : MonoBehaviour
{
    [Header("Text Hookup")]
    [SerializeField] private Text muteButtonText;
    [SerializeField] private Text hapticButtonText;
    [SerializeField] private Text debugGodModeButtonText;

    public GameObject exchangeBtn;
    public GameObject ProducerBtn;

    private void OnEnable()
    {
        SetMuteAndHapticText();
        // The redeem button follows a remote switch that defaults to true; the producer button
        // stays hidden.
        bool redeemState = RemoteSettingsHandler.GetBool(RemoteSettingsHandler.RedeemcodeSwitch, true);
        ProducerBtn.SetActive(false);
        exchangeBtn.SetActive(redeemState);
    }

    private void Start()
    {
        SetMuteAndHapticText();
    }

    public void RestorePurchases()
    {
        IAPManager.RestoreTransactions();
    }

    public void SetMuteAndHapticText()
    {
        // Labels name the action, not the state, so a muted game shows the unmute text.
        muteButtonText.text = SaveData.IsGameMuted() ? LocManager.instance.Get(LocIDs.Generic_Unmute) : LocManager.instance.Get(LocIDs.Generic_Mute);
        string hapticText = SaveData.AreHapticsOff() ? LocManager.instance.Get(LocIDs.Generic_Off) : LocManager.instance.Get(LocIDs.Generic_On);
        // The haptic label joins the localized haptic word and its on/off word with a colon.
        hapticButtonText.text = LocManager.instance.Get(LocIDs.Generic_Haptic) + ":" + hapticText;
    }

    public void ToggleMute()
    {
        // A muted game becomes saved state 0 with volume 1; an unmuted one becomes state 1 with
        // volume 0.
        bool muteState = SaveData.IsGameMuted();

        if (muteState)
        {
            SaveData.SetMutedState(0);
            AudioController.SetGlobalVolume(1f);
        }
        else
        {
            SaveData.SetMutedState(1);
            AudioController.SetGlobalVolume(0f);
        }

        SetMuteAndHapticText();
    }

    public void ToggleHaptics()
    {
        // Haptics that are off become saved state 0 with hapticsOff false, and the reverse, so the
        // save data and the runtime flag stay in step.
        bool hapticState = SaveData.AreHapticsOff();

        if (hapticState)
        {
            SaveData.SetHapticState(0);
            GameManager.hapticsOff = false;
        }
        else
        {
            SaveData.SetHapticState(1);
            GameManager.hapticsOff = true;
        }

        SetMuteAndHapticText();
    }

    public void ResetDataPopup()
    {
        // ResetAllPlayerData is the confirm callback, so nothing is cleared unless the player
        // confirms.
        PopupMessageBase.PopupInfo resetPopup = new PopupMessageBase.PopupInfo(LocIDs.Settings_ResetData, null, LocIDs.Popup_ResetData, LocIDs.Confirm_Yes, PopupWindowContainer.PopupIDs.YesNo, null, ResetAllPlayerData);
        PopupWindowUI.instance.PopupOrQueue(resetPopup);
    }

    public void ExchangePopup()
    {

    }

    private void ExchangeSomething()
    {

    }

    private void ResetAllPlayerData()
    {
        PopupMessageBase.PopupInfo resetPopup = new PopupMessageBase.PopupInfo(LocIDs.Purchase_Successful, null, LocIDs.Settings_Resetting, LocIDs.Confirm_Ok, PopupWindowContainer.PopupIDs.Loading);
        PopupWindowUI.instance.PopupOrQueue(resetPopup);
        // Run by the GameManager: closing every screen would stop a coroutine of this panel's own.
        GameManager.Instance.StartCoroutine(ResetData());
    }

    private IEnumerator ResetData()
    {
        // Clears and reloads the save, then resets coins, upgrades, enemies, upgrade
        // affordability, the highscore marker and the offline-rate label, so the menu shows a
        // fresh game.
        SaveData.ClearAllData();
        DataManager.Instance.LoadSaveData();
        CurrencyManager.CurrentCoins = 0;
        Player.Instance.upgradeSystem = new UpgradeSystem();
        EnemyManager.Instance.ResetValuesForGameReset();
        UIManager.UI_Upgrades.CheckIfAnythingAffordable();
        GameManager.Instance.RemoveHighscoreMarker();
        Keiwando.BigInteger.BigInteger coinsPerMinute = GameManager.Instance.GetCoinsPerMinuteOffline();
        UIManager.UI_MainMenu.SetOfflineCoinsText(GameManager.Instance.GetCurrencyForUI(coinsPerMinute) + "/min");

        // After one second the loading popup is hidden and every screen is closed. The splash is
        // enabled only after the end-of-frame wait, and the owl is then switched off.
        yield return new WaitForSeconds(1f);
        PopupWindowUI.instance.Hide();
        PanelManager.Instance.DisableAllScreens();
        yield return new WaitForEndOfFrame();
        PanelManager.Instance.EnableScreen(PanelID.Splash);
        OwlLogic.Instance.ToggleOwlState(false);
    }

    //Debugs
    public void DebugUnlockAllCharacters()
    {
        for (int i = 0; i < DataManager.characterStrings.Count; i++)
        {
            SaveData.UnlockCharacter(DataManager.characterStrings[i]);
        }
    }

    public void DebugUnlockAllTorches()
    {
        for (int i = 0; i < DataManager.torchStrings.Count; i++)
        {
            SaveData.UnlockTorch(DataManager.torchStrings[i]);
        }
    }

    public void ToggleGodMode()
    {
        Player.Instance.godMode = !Player.Instance.godMode;
        debugGodModeButtonText.text = (Player.Instance.godMode) ? "God Mode: On" : "God Mode: Off";
    }
}
