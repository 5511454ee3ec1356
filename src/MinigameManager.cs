using UnityEngine;

/// <summary>
/// Scene singleton that sets up and tears down minigame rounds. Its state is static, so other
/// systems can read the active minigame without a reference.
/// </summary>
public class MinigameManager : MonoBehaviour
{
    static public MinigameManager Instance = null;
    static public bool minigameActive;
    static public MinigameData currentMinigameData;
    static public MinigameType currentMinigame;

	void Awake ()
    {
        // The first instance to wake keeps the slot; later copies stay alive but are never
        // assigned.
        if (Instance == null)
        {
            Instance = this;
        }
	}

    // Starting a minigame - set up global, upgrade and body data
    public void StartMinigame(MinigameData _data)
    {
        // Static flags are set before any other setup so systems reset below can already see the
        // minigame as active.
        minigameActive = true;
        currentMinigameData = _data;
        currentMinigame = _data.minigameType;

        GameManager gManager = GameManager.Instance;

        // reset global data, setup currency multiplier, etc..
        {
            // At milestone 0 the multiplier is forced to 1 and written back to the save, so a
            // fresh save never keeps a stale value.
            if (SaveData.GetCurrentMilestone() == 0)
            {
                gManager.currentCurrencyMultiplier = 1f;
                SaveData.SetCurrentCoinsMultiplier(gManager.currentCurrencyMultiplier);
            }
            else
            {
                gManager.currentCurrencyMultiplier = SaveData.GetCurrentCoinMultiplier();
            }

            GameManager.gamePlayTimer = SaveData.GetGameplayTimer();

            // Round data is reset before the body loads and the player resets, so those steps
            // start from cleared values.
            gManager.ResetRoundData();

            Player.Instance.LoadBody(SaveData.GetCurrentCharacterString());
            Player.Instance.ResetPlayer(true);
        }

        // Override base-game upgrade data with set minigame data
        {
            // Upgrade levels are replaced for the round only; FinishMinigame swaps in a new
            // UpgradeSystem afterwards.
            Player.Instance.upgradeSystem.SetUpgradesForMinigame(
                _data.damageOverride,
                _data.lengthOverride,
                _data.lifeOverride,
                _data.criticalOverride);
        }

        // Change game to in-game state little beta boi
        gManager.SetGameState(GameState.InGame);

        // Toggle of some objects for better gameplay
        {
            UI3DBackground.Instance.ToggleVisibility(false);
            // Checkpoints and the death marker come from earlier runs and are cleared so they do
            // not appear in the minigame.
            CheckpointManager.Instance.ClearCheckpoints();

            if (gManager.currentDeathMarker != null)
            {
                Destroy(gManager.currentDeathMarker.gameObject);
                gManager.currentDeathMarker = null;
            }
        }

        // Cache the minigame difficulty for the spawner
        {
            // Must be set before the kit spawners run in the switch below, because they read this
            // difficulty.
            DesignManager.Instance.globalKitDifficulty = _data.minigameDifficulty;
        }

        // different starting logic based on minigame type
        switch (_data.minigameType)
        {
            // Boss Battle minigame: changes the environment and calls for the miniboss
            case MinigameType.BossBattle:
                {
                    // The theme is fixed to Graveyard, so the miniboss branch below always runs.
                    EnvironmentType rndTheme = EnvironmentType.Graveyard;

                    GameManager.Instance.ChangeFogColour(rndTheme);

                    if (rndTheme == EnvironmentType.Graveyard)
                    {
                        Player.Instance.calledForMiniboss = true;
                    }

                    EnvKitSpawner.Instance.SpawnInitialBossMinigameKits();
                    break;
                }

            // Horde minigame: spawns the initial environment and obstacle kits
            case MinigameType.Horde:
                {
                    EnvKitSpawner.Instance.SpawnInitialKits();
                    ObsKitSpawner.Instance.SpawnInitialKits();
                    break;
                }
        }

        // UI new game set up and other data
        UIManager.UI_Distance.BeginGame(currentMinigame);
        gManager.SetScore(0);

        // Visual new game set up
        CameraRig.Instance.ResetCamera();
        // The fog colour is taken from whatever environment the spawners selected. A type missing
        // from tintColours throws here.
        RenderSettings.fogColor = DesignManager.tintColours[EnvKitSpawner.Instance.currentEnvironmentType].fogTintColour;

        if (EnvPFXManager.Instance) { EnvPFXManager.Instance.InitEnvParticles(); }
        // Cleared after setup so the next start knows round data needs resetting again.
        gManager.gameDataReset = false;

        // Showing gameplay UI stuff
        PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.HUD);
        PanelManager.Instance.DisableScreen(PanelID.Upgrades);

        // Music fading in and out games
        AudioController.Stop("Music_Intro");

        // If the game music is still playing from a previous round it is not restarted; only the
        // category volume is raised back to full.
        if (!AudioController.IsPlaying("Music_Game"))
        {
            AudioController.Play("Music_Game");
        }
        else
        {
            AudioController.SetCategoryVolume("Music", 1);
        }
    }

    // Ending the minigame playthrough
    public void FinishMinigame()
    {
        // Discards the minigame upgrade overrides so normal play does not keep them.
        Player.Instance.upgradeSystem = new UpgradeSystem();
        minigameActive = false;
        currentMinigame = MinigameType.Normal;
    }
}
