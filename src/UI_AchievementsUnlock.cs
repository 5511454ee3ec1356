using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The banner that drops in when an achievement is completed, and hides itself again.
/// </summary>
public class UI_AchievementsUnlock : MonoBehaviour
{
    [SerializeField] private GameObject     banner              = null;
    [SerializeField] private Text           achievementText     = null;
    [SerializeField] private float          displayTime         = 3f;

    public void UnlockAchievemnt(Achievement _achievement)
    {
        achievementText.text = _achievement.DisplayString;
        banner.SetActive(true);

        // A later unlock restarts the timer, so each banner stays up its full time
        CancelInvoke("HideBanner");
        Invoke("HideBanner", displayTime);
    }

    private void HideBanner()
    {
        banner.SetActive(false);
    }
}
