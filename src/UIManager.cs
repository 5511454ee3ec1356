using UnityEngine;

/// <summary>
/// Holds the UI scripts the managers talk to. They are looked up once at Awake over the whole scene,
/// inactive panels included, so every panel must sit under the same root as this manager.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance = null;

    public static UI_Upgrades UI_Upgrades;
    public static UI_MainMenu UI_MainMenu;
    public static UI_Store UI_Store;
    public static UI_HUD UI_HUD;
    public static UI_Distance UI_Distance;
    public static UI_FTUE UI_FTUE;
    public static UI_EOR UI_EOR;
    public static UI_Currency UI_Currency;
    public static UI_AchievementsUnlock UI_AchievementsUnlock;

    [Header("Camera that draws the 3D characters over the UI")]
    [SerializeField] private GameObject camera3D;

    private void Awake()
    {
        if (Instance == null) Instance = this;

        Transform sceneRoot = transform.root;

        UI_Upgrades = sceneRoot.GetComponentInChildren<UI_Upgrades>(true);
        UI_MainMenu = sceneRoot.GetComponentInChildren<UI_MainMenu>(true);
        UI_Store = sceneRoot.GetComponentInChildren<UI_Store>(true);
        UI_HUD = sceneRoot.GetComponentInChildren<UI_HUD>(true);
        UI_Distance = sceneRoot.GetComponentInChildren<UI_Distance>(true);
        UI_FTUE = sceneRoot.GetComponentInChildren<UI_FTUE>(true);
        UI_EOR = sceneRoot.GetComponentInChildren<UI_EOR>(true);
        UI_Currency = sceneRoot.GetComponentInChildren<UI_Currency>(true);
        UI_AchievementsUnlock = sceneRoot.GetComponentInChildren<UI_AchievementsUnlock>(true);
    }

    public void Toggle3DCamera(bool _state)
    {
        camera3D.SetActive(_state);
    }
}
