/*
 * Shows tutorial panels over gameplay. StartFTUE walks the ftueData sequence from index 0,
 * NextPanel advances it and FinishFTUE ends it. The no-power, surround and upgrades displays each
 * show a single panel and mark that tutorial complete in SaveData as soon as it is shown. Every
 * display first hides all panels via TurnOffAllPanels and enables the FTUE screen. All but the
 * upgrades display record the current game state, switch to GameState.FTUE and set timeScale to 0,
 * and the matching finish method restores both.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Groups a panel with the animator and state name played when it opens; Serializable so arrays and
/// fields of it can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class FTUEPanelData
{
    [Header("Panel To Open")]
    public GameObject panel;
    [Header("Animator")]
    public Animator animator;
    [Header("Animation To Play")]
    public string animToPlay;
}
public class UI_FTUE : MonoBehaviour
{
    [Header("FTUE Data")]
    [SerializeField] private FTUEPanelData[] ftueData;
    [Header("Upgrades FTUE")]
    [SerializeField] private FTUEPanelData upgradesFTUE;
    [Header("Nopower FTUE")]
    [SerializeField] private FTUEPanelData noPowerFTUE;
    [Header("Surround FTUE")]
    [SerializeField] private FTUEPanelData surroundFTUE;
    [Header("Button Text")]
    [SerializeField] private Text buttonText;

    /// <summary>
    /// Index into ftueData of the shown panel; only meaningful during the StartFTUE sequence.
    /// </summary>
    private int currentPanelIndex;
    private FTUEPanelData currentPanel;

    /// <summary>
    /// Game state saved on opening a tutorial and restored on finishing it, so play resumes in
    /// whatever state was active before.
    /// </summary>
    private GameState preGameState = GameState.InGame;

    public void StartFTUE()
    {
        EventPush.PushEvent("TutorialGameplayPic");
        TurnOffAllPanels();
        //Open the panel up
        PanelManager.Instance.EnableScreen(PanelID.FTUE);
        FTUEPanelData panelToOpen = ftueData[0];
        panelToOpen.panel.SetActive(true);
        // Restarts the state from its beginning on layer 0, so reopening replays the animation
        // rather than resuming it.
        panelToOpen.animator.Play(panelToOpen.animToPlay, 0, 0);
        currentPanel = panelToOpen;
        currentPanelIndex = 0;

        // Must be read before SetGameState below; reading it afterwards would save FTUE itself,
        // and the finish would restore the tutorial state.
        preGameState = GameManager.currentGameState;

        GameManager.Instance.SetGameState(GameState.FTUE);

        // Pauses time-scaled gameplay until a finish method sets it back to 1.
        Time.timeScale = 0;

    }

    public void DisplayNoPowerFTUE()
    {
        EventPush.PushEvent("TutorialNoPowerPic");
        SaveData.SetNopowerFTUEComplete();
        TurnOffAllPanels();
        //Open the panel up
        PanelManager.Instance.EnableScreen(PanelID.FTUE);
        FTUEPanelData panelToOpen = noPowerFTUE;
        panelToOpen.panel.SetActive(true);
        panelToOpen.animator.Play(panelToOpen.animToPlay, 0, 0);
        currentPanel = panelToOpen;

        preGameState = GameManager.currentGameState;

        GameManager.Instance.SetGameState(GameState.FTUE);

        Time.timeScale = 0;
    }

    public void FinishNoPowerFTUE()
    {
        Time.timeScale = 1;
        GameManager.Instance.SetGameState(preGameState);
        PanelManager.Instance.DisableScreen(PanelID.FTUE);
    }

    public void DisplaySurroundFTUE()
    {
        EventPush.PushEvent("TutorialSurroundPic");
        SaveData.SetSurroundFTUEComplete();
        TurnOffAllPanels();
        //Open the panel up
        PanelManager.Instance.EnableScreen(PanelID.FTUE);
        FTUEPanelData panelToOpen = surroundFTUE;
        panelToOpen.panel.SetActive(true);
        panelToOpen.animator.Play(panelToOpen.animToPlay, 0, 0);
        currentPanel = panelToOpen;

        preGameState = GameManager.currentGameState;

        GameManager.Instance.SetGameState(GameState.FTUE);

        Time.timeScale = 0;
    }

    public void FinishSurroundFTUE()
    {
        Time.timeScale = 1;
        GameManager.Instance.SetGameState(preGameState);
        PanelManager.Instance.DisableScreen(PanelID.FTUE);
    }

    /// <summary>
    /// Unlike the other displays, it leaves the game state, preGameState and timeScale as they are.
    /// </summary>
    public void DisplayUpgradesFTUE()
    {
        EventPush.PushEvent("TutorialUpgradePic");
        SaveData.SetUpgradesFTUEComplete();
        TurnOffAllPanels();
        //Open the panel up
        PanelManager.Instance.EnableScreen(PanelID.FTUE);
        FTUEPanelData panelToOpen = upgradesFTUE;
        panelToOpen.panel.SetActive(true);
        panelToOpen.animator.Play(panelToOpen.animToPlay, 0, 0);
        currentPanel = panelToOpen;
    }

    public void NextPanel()
    {
        currentPanel.panel.SetActive(false);
        currentPanelIndex++;

        // With three entries: start shows index 0, the first call shows 1 with NEXT, the second
        // shows 2 with PLAY, and the third reaches 3 and finishes.
        if(currentPanelIndex >= ftueData.Length)
        {
            FinishFTUE();
            return;
        }
        FTUEPanelData panelToOpen = ftueData[currentPanelIndex];
        panelToOpen.panel.SetActive(true);
        panelToOpen.animator.Play(panelToOpen.animToPlay, 0, 0);
        buttonText.text = currentPanelIndex == ftueData.Length - 1 ? "PLAY" : "NEXT";

        currentPanel = panelToOpen;
    }

    private void FinishFTUE()
    {
        GameManager.Instance.SetGameState(preGameState);
        Time.timeScale = 1;
        // The main sequence is marked complete only here, after its last panel, whereas the other
        // tutorials are marked when shown.
        SaveData.SetFTUEComplete();
        PanelManager.Instance.DisableScreen(PanelID.FTUE);
    }

    public void TurnOffAllPanels()
    {
        for (int i = 0; i < ftueData.Length; i++)
        {
            ftueData[i].panel.SetActive(false);
        }
        upgradesFTUE.panel.SetActive(false);
        noPowerFTUE.panel.SetActive(false);
        surroundFTUE.panel.SetActive(false);
    }

    

}
