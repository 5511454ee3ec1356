/*
 * Shows one achievement as a row and pays out its reward. Init copies the achievement's text,
 * reward, progress and state into the row's widgets. ClaimReward adds the reward currency, marks
 * the achievement Achieved, saves every achievement, hides the button, and passes the row to the
 * parent UI_Achievements together with a claim effect.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the achievement list: its text, progress and reward, and the claim button while the
/// reward waits.
/// </summary>
public class AchievementItem : MonoBehaviour
{
    [SerializeField] private Text       descriptionText     = null;
    [SerializeField] private Text       rewardText          = null;
    [SerializeField] private Slider     progressSlider      = null;
    [SerializeField] private Button     claimButton         = null;

    private Achievement                 achievement;

    public void Init(Achievement _achievement)
    {
        achievement = _achievement;

        descriptionText.text = achievement.DisplayString;
        rewardText.text = GameManager.Instance.GetCurrencyForUI(achievement.rewardValue);
        progressSlider.value = achievement.FillProgress;
        // The button shows only in AchievedButNotSeen, so a row built after the claim, in state
        // Achieved, has no button.
        claimButton.gameObject.SetActive(achievement.AchievementState == AchievementState.AchievedButNotSeen);
    }

    public void ClaimReward()
    {
        CurrencyManager.AddCurrency(achievement.rewardValue);
        // The state is set before Save, so the saved data already holds the claimed state.
        achievement.SetAchievementState(AchievementState.Achieved);
        AchievementManager.Save();

        claimButton.gameObject.SetActive(false);

        // The row needs a UI_Achievements on an ancestor, because the next two lines use it.
        UI_Achievements achievementsUI = GetComponentInParent<UI_Achievements>();
        Instantiate(achievementsUI.claimPFX, transform, false);
        achievementsUI.SetAchievementToComplete(this);
    }
}
