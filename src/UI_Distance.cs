/*
 * Runs the in-run distance bar and its HUD labels. The previous milestone distance comes from the
 * saved milestone index minus one, or, when that milestone has no data, from the saved milestone
 * value minus 200, clamped at 0. The next milestone distance comes from the current index, or from
 * the saved value itself. InitUI sets up the bar, the labels and the high-score marker,
 * UpdateSlider moves the bar during Normal runs, and UpdateMilestones refreshes the labels after a
 * stage. The pause button is handled here as well, and the game is paused when the app loses or
 * regains focus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a minigame type with the HUD object that BeginGame shows only during runs of that type.
/// </summary>
[Serializable]
public class DistanceHieracy
{
    public MinigameType currentType;
    public GameObject   hierachy;
}

public class UI_Distance : MonoBehaviour
{
    [Header("Text Hookup")]
    [SerializeField] private Text currentScoreText      = null;
    [SerializeField] private Text highscoreText         = null;
    [SerializeField] private Text previousCheckpointText= null;
    [SerializeField] private Text nextCheckpointText    = null;
    [SerializeField] private GameObject pauseButton     = null;
    /// <summary>
    /// The two boss markers alternate: index 0 is shown before the 41% point of a stage and index 1
    /// after it.
    /// </summary>
    [SerializeField] private GameObject[] bossMarkers   = null;
    [SerializeField] private Animator distanceProgressAnim = null;

    [Header("Slider")]
    [SerializeField] private Slider     currentScoreSlider  = null;
    [SerializeField] private GameObject currentScoreMarker  = null;
    [SerializeField] private RectTransform     highScoreMarker     = null;

    [Header("Minigame Hierachies")]
    [SerializeField] private DistanceHieracy[] distanceHierachies   = null;

    [SerializeField] private Text wavesClearedText      = null;
    [SerializeField] private Text distanceTravelledText = null;

    private void OnEnable()
    {
        InitUI();
    }

    public void InitUI()
    {
        float highscore             = SaveData.GetHighscore();
        int currentMilestone        = SaveData.GetCurrentMilestone() - 1;
        int currentMilestoneValue   = SaveData.GetCurrentMilestoneValue();
        // Example: with no data for the previous index and a saved value of 250 this gives 50;
        // with a saved value of 150 it gives 0.
        float previousMilestoneValue = DataManager.MilestoneAvailable(currentMilestone) ? DataManager.GetMilestoneData(currentMilestone).milestoneTarget : currentMilestoneValue - 200 > 0 ? SaveData.GetCurrentMilestoneValue() - 200 : 0;
        float nextMilestoneValue    = DataManager.MilestoneAvailable(SaveData.GetCurrentMilestone()) ? DataManager.GetMilestoneData(SaveData.GetCurrentMilestone()).milestoneTarget : SaveData.GetCurrentMilestoneValue();

        if (highscore > 0)
        {
            // Places the high-score marker at its fraction of the way between the two milestones,
            // e.g. previous 400, next 600 and a high score of 500 give anchor 0.5.
            float anchor = (highscore - previousMilestoneValue) / (nextMilestoneValue - previousMilestoneValue);
            highScoreMarker.anchorMin = new Vector2(anchor, highScoreMarker.anchorMin.y);
            highScoreMarker.anchorMax = new Vector2(anchor, highScoreMarker.anchorMax.y);

            highscoreText.text = highscore + "m";
            highScoreMarker.gameObject.SetActive(true);
        }
        else
        {
            highScoreMarker.gameObject.SetActive(false);
        }

        bossMarkers[0].SetActive(false);
        bossMarkers[1].SetActive(false);

        previousCheckpointText.text = previousMilestoneValue + "m";
        nextCheckpointText.text     = nextMilestoneValue + "m";

        // The bar starts empty and the label shows the previous milestone until UpdateSlider runs.
        currentScoreSlider.value = 0;

        currentScoreText.text = previousMilestoneValue + "m";
    }

    public void BeginGame(MinigameType _type)
    {
        // Every run shows the bar, which the pause's return to the menu and the store hide.
        PanelManager.Instance.EnableScreen(PanelID.Distance);
        bossMarkers[0].SetActive(true);
        for (int i = 0; i < distanceHierachies.Length; i++)
        {
            // Each entry is active only when its type matches the run's type.
            distanceHierachies[i].hierachy.SetActive(distanceHierachies[i].currentType == _type); 
        }
    }

    public void UpdateSlider()
    {
        float currentScore          = GameManager.Instance.CurrentScore;
        int currentMilestone        = SaveData.GetCurrentMilestone() - 1;
        int currentMilestoneValue   = SaveData.GetCurrentMilestoneValue();
        float previousMilestoneValue = DataManager.MilestoneAvailable(currentMilestone) ? DataManager.GetMilestoneData(currentMilestone).milestoneTarget : currentMilestoneValue - 200 > 0 ? SaveData.GetCurrentMilestoneValue() - 200 : 0;
        float nextMilestoneValue    = DataManager.MilestoneAvailable(SaveData.GetCurrentMilestone()) ? DataManager.GetMilestoneData(SaveData.GetCurrentMilestone()).milestoneTarget : SaveData.GetCurrentMilestoneValue();

        // Example: previous 400, next 600 and a score of 520 give 0.6.
        float percentageOfCurrentToNext = (currentScore - previousMilestoneValue) / (nextMilestoneValue - previousMilestoneValue);
               
        currentScoreSlider.value = percentageOfCurrentToNext;
        currentScoreText.text = currentScore + "m";

        // The marker's active state works as a latch: the high-score animation plays only the
        // first time the score passes the saved best, until InitUI shows the marker again.
        if (highScoreMarker.gameObject.activeSelf && currentScore > SaveData.GetHighscore())
        {
            highScoreMarker.gameObject.SetActive(false);
            ShowNewHighScore();
        }

        // Switches to the second boss marker once the score is 41% of the way to the next
        // milestone, e.g. 482 between 400 and 600.
        if (bossMarkers[0].activeSelf && percentageOfCurrentToNext >= 0.41f)
        {
            bossMarkers[0].SetActive(false);
            bossMarkers[1].SetActive(true);
        }
    }

    public void UpdateMilestones()
    {
        int current             = SaveData.GetCurrentMilestone() - 1;

        ///// BASE VALUES NEEDED /////
        int currentMilestoneValue   = SaveData.GetCurrentMilestoneValue();
        float nextMilestoneValue    = DataManager.MilestoneAvailable(SaveData.GetCurrentMilestone()) ? DataManager.GetMilestoneData(SaveData.GetCurrentMilestone()).milestoneTarget : SaveData.GetCurrentMilestoneValue();

        // Previous Milestone
        float previousMilestoneValue = DataManager.MilestoneAvailable(current) ? DataManager.GetMilestoneData(current).milestoneTarget : currentMilestoneValue - 200 > 0 ? SaveData.GetCurrentMilestoneValue() - 200 : 0;

        // Labels are redrawn from the saved data, the stage-cleared animation and sound play, and
        // the boss markers go back to the first one for the new stage.
        previousCheckpointText.text = previousMilestoneValue + "m";
        nextCheckpointText.text = nextMilestoneValue + "m";
        distanceProgressAnim.Play("StageCleared", 0, 0f);
        AudioController.Play("UI_NewStage");

        if (bossMarkers[1].activeSelf)
        {
            bossMarkers[0].SetActive(true);
            bossMarkers[1].SetActive(false);
        }
    }

    public void ShowNewHighScore()
    {
        distanceProgressAnim.Play("Highscore", 0, 0f);
        AudioController.Play("UI_HighScore");
    }

    public void UpdateScoreValues()
    {
        // Only Normal runs use the bar; BossBattle shows the waves passed and Horde shows the
        // current score as the distance.
        switch (MinigameManager.currentMinigame)
        {
            case MinigameType.Normal:
                UpdateSlider();
                break;
            case MinigameType.BossBattle:
                wavesClearedText.text       = MinibossManager.wavesPassed.ToString();
                break;
            case MinigameType.Horde:
                distanceTravelledText.text  = GameManager.Instance.CurrentScore.ToString();
                break;
            default:
                break;
        }
    }

    public void OnclickPause()
    {
        // An interstitial is shown only when the game is not already paused and the player has
        // neither the no-ads purchase nor an active subscription.
        if (!GameManager.IsCurrentGameState(GameState.Paused) && !SaveData.GetNoAds() && !SaveData.IsSubscriptionActive())
        {
            Mediation.ShowInterstitial(Mediation.config.Slot_ID_Interstitial_1, null, null);
        }
        // PauseGame opens the pause screen only in InGame or MiniBoss, but Payment.DoPause is
        // called either way.
        PauseGame();
        Payment.DoPause();
    }

    public void PauseGame()
    {
        if (GameManager.IsCurrentGameState(GameState.InGame, GameState.MiniBoss))
        {
            PanelManager.Instance.EnableScreen(PanelID.Pause);
            AudioController.Play("UI_Select");
        }
    }

    public void DebugAddCoins()
    {
        if (Debug.isDebugBuild)
        {
            // Adds 100 billion coins, and only in development builds.
            CurrencyManager.AddCurrency((Keiwando.BigInteger.BigInteger)100000000000);
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // Focus changes are ignored until the first-time user experience is complete.
        if (!SaveData.ISFTUEComplete())
            return;
        
        if (focus)
        {
            Payment.Resume();
            // On regaining focus the pause screen opens again if a run is still active, so the
            // player comes back to the pause screen.
            PauseGame();
        }
        else if (!focus)
        {
            Payment.Pause();
            if (GameManager.IsCurrentGameState(GameState.InGame, GameState.MiniBoss, GameState.Paused))
            {
                // Losing focus freezes time and opens the pause screen for active runs and for
                // runs that are already paused.
                Time.timeScale = 0.0f;
                PanelManager.Instance.EnableScreen(PanelID.Pause);
            }
        }
    }
}
