/*
 * Pauses play while the panel is enabled by setting the paused state, stopping time and fading
 * audio out. ResumeGame restores the previous state, the time scale and audio, and ReturnToMenu
 * restores the time scale before leaving.
 */
using UnityEngine;

public class UI_Pause : MonoBehaviour
{
    private void OnEnable()
    {
        GameManager.Instance.SetGameState(GameState.Paused);
        Time.timeScale = 0f;
        AudioController.PauseAll(0.3f);
    }

    public void ResumeGame()
    {
        GameManager.Instance.SetGameState(GameManager.previousState);
        Time.timeScale = 1;
        AudioController.UnpauseAll(0.3f);
        PanelManager.Instance.DisableScreen(PanelID.Pause);
    }

    public void ReturnToMenu()
    {
        Time.timeScale = 1;
        PanelManager.Instance.DisableScreen(PanelID.HUD);
        PanelManager.Instance.DisableScreen(PanelID.Distance);
        GameManager.Instance.ReturnToMenu(PanelID.Pause);
        AudioController.UnpauseAll(0.3f);

        // Inside a minigame, the player's upgrades are replaced by a fresh UpgradeSystem.
        if (MinigameManager.minigameActive)
        {
            Player.Instance.upgradeSystem = new UpgradeSystem();
        }
    }
}
