/*
 * Drives the in-game overlay: the distance score, the battery gauge with its colour, low-battery
 * hint, warning and animations, the power-up timer bar, and pooled score, critical and ticker
 * popups. Gameplay code pushes values in through UpdateBatteryFIll, UpdatePowerUpTimer and the
 * spawn methods. The two fill bars are eased toward their targets with SmoothDamp, each keeping
 * its own velocity between calls. Popups come from three RecycleStack pools built in Start, so
 * spawning and recycling need Start to have run. When the battery first drops low for a new
 * player, it closes the upgrade menu and opens the no-power tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Keiwando.BigInteger;
using MoreMountains.NiceVibrations;

public class UI_HUD : MonoBehaviour
{
    [Header("Text Hookup")]
    [SerializeField] private Text scoreText = null;

    [Header("Enemy Indicators Parent")]
    public GameObject enemyIndicatorPrefab;
    public Transform indicatorsParent;

    public GameObject ReleaseForPower;

    [Header("Score Popups")]
    [SerializeField] private Transform scorepopupParent = null;
    [SerializeField] private Transform criticalpopupParent = null;
    [SerializeField] private GameObject scorePopup = null;
    [SerializeField] private GameObject criticalPopup = null;
    [SerializeField] private GameObject tickerPopup = null;

    /// <summary>
    /// Pools for the three popup kinds; each popup goes back into the pool it was taken from.
    /// </summary>
    private RecycleStack scorePopupStack;
    private RecycleStack criticalPopupStack;
    private RecycleStack tickerPopupStack;

    [Header("Battery")]
    [SerializeField] private Image batteryVignette;
    [SerializeField] private Image batteryDarkenator;
    [SerializeField] private Image fillAmount;
    [SerializeField] private Animator batteryAnimator;
    [SerializeField] private Animator batteryClickAnimator;
    [SerializeField] private Color batteryFullColour;
    [SerializeField] private Color batteryMidColour;
    [SerializeField] private Color batteryEmptyColour;
    [SerializeField] private GameObject subscriptionBattery;

    /// <summary>
    /// SmoothDamp velocity for the battery fill, carried between calls; powerupVelocity does the
    /// same for the power-up bar, so the two easings do not disturb each other.
    /// </summary>
    private float velocity;
    private float powerupVelocity;

    /// <summary>
    /// Colour applied to the battery fill; recomputed from the level on each UpdateBatteryFIll call
    /// and replaced by a power-up colour while one is active.
    /// </summary>
    public Color currentColour;

    [Header("Power up")]
    [SerializeField] private Image powerupFill = null;
    [SerializeField] private GameObject powerupPFX = null;
    [SerializeField] private GameObject powerupBar = null;
    [SerializeField] private GameObject powerupCoin = null;
    [SerializeField] private GameObject powerupSupercharge = null;
    [SerializeField] private GameObject powerupScore = null;

    public List<GameObject> activeIndicators = new List<GameObject>();

    /// <summary>
    /// Latch so the warning sound plays once per drop below 35%, not on every call spent there.
    /// </summary>
    private bool playedLowBatteryAudio;
    private int batteryLowHash;


    // Start is called before the first frame update
    void Start()
    {
        scorePopupStack = new RecycleStack();
        // Prewarms 15 popups of each kind under their parents; ClearPopups then hands them back to
        // the pools.
        for (int i = 0; i < 15; i++)
        {
            GameObject newPopup = scorePopupStack.RetrieveOrCreate(scorePopup, false);
            newPopup.transform.SetParent(scorepopupParent, false);
        }

        criticalPopupStack = new RecycleStack();
        for (int i = 0; i < 15; i++)
        {
            GameObject newPopup = criticalPopupStack.RetrieveOrCreate(criticalPopup, false);
            newPopup.transform.SetParent(criticalpopupParent, false);
        }
        
        ClearPopups();

        tickerPopupStack = new RecycleStack();

        // Cached once so SetBool can use the integer id instead of hashing the parameter name on
        // every battery update.
        batteryLowHash = Animator.StringToHash("LowBattery");
    }
    private void OnEnable()
    {
        // Each time the HUD is shown it clears the vignette, refreshes the subscription battery
        // and hides the release hint.
        SetVignetteClear();
        CheckForSubscription();
        ReleaseForPower.SetActive(false);
    }

    public void CheckForSubscription()
    {
        if (GameManager.IsSubscriptionActive)
        {
            subscriptionBattery.SetActive(true);
        }
        else
        {
            subscriptionBattery.SetActive(false);
        }
    }

    public void UpdateScoreText()
    {
        scoreText.text = GameManager.Instance.CurrentScore.ToString() + "m";
    }
    
    public void DeleteIndicatorUI()
    {
        // Destroys every tracked indicator, then empties the list so it holds no destroyed
        // objects, and also returns all popups to their pools.
        for (int i = activeIndicators.Count - 1; i > -1; i--)
        {
            Destroy(activeIndicators[i].gameObject);
        }

        activeIndicators.Clear();

        ClearPopups();
    }

    public void ClearPopups()
    {
        // Walks every child of each popup parent and recycles it into the matching pool: score
        // parent to scorePopupStack, critical parent to criticalPopupStack.
        int childCount = scorepopupParent.childCount;
        for (var i = 0; i < childCount; i++)
        {
            RecycleScorePopup(scorepopupParent.GetChild(i).gameObject);
        }

        childCount = criticalpopupParent.childCount;
        for (var i = 0; i < childCount; i++)
        {
            RecycleCriticalPopup(criticalpopupParent.GetChild(i).gameObject);
        }
    }

    public void UpdateBatteryFIll(float _amount, bool _override = false)
    {
        // With _override the fill jumps straight to _amount, and the hint, colour, warning and
        // animator updates are all skipped.
        if (_override)
        {
            fillAmount.fillAmount = _amount;
            return;
        }
        // Lerp(0, 1, x) clamps x to 0..1, so 1.3 becomes 1; SmoothDamp then eases the bar toward
        // it with a 0.1 second smoothing time.
        var newAmmount = Mathf.Lerp(0, 1, _amount);
        fillAmount.fillAmount = Mathf.SmoothDamp(fillAmount.fillAmount, newAmmount, ref velocity, 0.1f);

        // The release hint is shown only to newer players (fewer than 5 games and a highscore
        // under 200) while the clamped level is below half.
        if (SaveData.GetGamesPlayed() < 5 && SaveData.GetHighscore() < 200)
        {
            if (newAmmount < 0.5)
            {
                ReleaseForPower.SetActive(true);
            }
            else
            {
                ReleaseForPower.SetActive(false);
            }
        }
        else
        {
            ReleaseForPower.SetActive(false);
        }

        //Set the appropriate colour
        if (_amount > 0.50f)
        {
            // Above half, the colour runs from mid to full: 0.75 gives (0.75 - 0.5) / 0.5 = 0.5,
            // halfway between the two.
            float newAmount = Mathf.Lerp(0, 1, (_amount - 0.5f) / 0.50f);
            currentColour = Color.Lerp(batteryMidColour, batteryFullColour, newAmount);
        }
        else if (_amount <= 0.50f && _amount > 0.25f)
        {
            // Between a quarter and a half it runs from empty to mid: 0.3 gives (0.3 - 0.25) /
            // 0.25 = 0.2. Colours use the raw _amount, not the clamped value.
            float newAmount = Mathf.Lerp(0, 1, (_amount - 0.25f) / (0.25f));
            currentColour = Color.Lerp(batteryEmptyColour, batteryMidColour, newAmount);
        }
        else
        {
            if(_amount <= 0.25f)
            {
                // At or below a quarter the colour is flat empty.
                currentColour = batteryEmptyColour;
            }
        }

        //Check to see if We need to activate the battery
        if (_amount < 0.35f && playedLowBatteryAudio == false)
        {
            //If battery is below 35% activate the low battery indicator and effects
            AudioController.Play("Torch_Warning");
            // Set on the first call below 35% and cleared at 35% or more, so levels 0.36, 0.34,
            // 0.30, 0.40, 0.33 play the warning at 0.34 and again at 0.33.
            playedLowBatteryAudio = true;
            // The no-power tutorial opens only for players with a highscore under 200 and fewer
            // than 5 games who have not completed it.
            if(!SaveData.ISNopowerFTUComplete() && SaveData.GetHighscore() < 200 && SaveData.GetGamesPlayed() < 5)
            {
                PlayFTUE();
            }

        }
        else if (_amount >= 0.35f)
        {
            playedLowBatteryAudio = false;
        }

        //Check to see if we need battery trigger
        if (_amount < 0.35f)
        {
            // Unlike the sound, the low-battery animator flag follows the level on every call.
            batteryAnimator.SetBool(batteryLowHash, true);
        }
        else
        {
            batteryAnimator.SetBool(batteryLowHash, false);
        }

        //Check if we have a current powerup
        UpdateBatteryFillColour();
        fillAmount.color = currentColour;
    }

    private void PlayFTUE()
    {
        if (SaveData.ISNopowerFTUComplete())
            return;

        UIManager.UI_Upgrades.ToggleUpgradeMenu(false);
        UIManager.UI_FTUE.DisplayNoPowerFTUE();
        
    }

    public void SetVignetteClear()
    {
        batteryVignette.color = Color.clear;
    }

    public void SetVignetteFull()
    {
        batteryVignette.color = Color.black;
    }

    void PlayLowBatteryHaptic()
    {
        // Haptics are skipped in the editor and when the player has turned them off.
        if (!Application.isEditor)
        {
            if (!GameManager.hapticsOff)
            {
                MMVibrationManager.Haptic(HapticTypes.Warning);
            }
        }
    }

    public void SetTorchDarkenator(bool _newState)
    {
        batteryDarkenator.gameObject.SetActive(_newState);
    }

    //Updates the battery colour if we have a powerup
    public void UpdateBatteryFillColour()
    {
        //checks for powerups and changes the colour
        switch (PowerupManager.Instance.currentActivePowerup)
        {
            // Power-up colours replace the level colour; any other value keeps the colour computed
            // in UpdateBatteryFIll.
            case PowerUpType.CoinFrenzy:
                currentColour = DesignManager.Instance.coinColour;
                break;
            case PowerUpType.SuperCharge:
                currentColour = DesignManager.Instance.powerColour;
                break;
            case PowerUpType.SuperScore:
                currentColour = DesignManager.Instance.scoreColour;
                break;
        }

        Color c = currentColour;
        c.a = 255f;
        currentColour = c;

        fillAmount.color = currentColour;
    }

    public void TurnOnPowerUp(PowerUpType _type)
    {
        batteryAnimator.SetBool("Powerup", true);

        // Only the icon matching _type stays on.
        powerupCoin.SetActive(_type == PowerUpType.CoinFrenzy);
        powerupSupercharge.SetActive(_type == PowerUpType.SuperCharge);
        powerupScore.SetActive(_type == PowerUpType.SuperScore);

        powerupPFX.SetActive(true);
        powerupBar.SetActive(true);
        // The timer bar starts full; UpdatePowerUpTimer then eases it toward the values it
        // receives.
        powerupFill.fillAmount = 1;
        ReleaseForPower.SetActive(false);
    }

    public void TurnOffPowerup()
    {
        batteryAnimator.SetBool("Powerup", false);
        powerupCoin.SetActive(false);
        powerupSupercharge.SetActive(false);
        powerupScore.SetActive(false);
        powerupPFX.SetActive(false);
        powerupBar.SetActive(false);
    }

    public void UpdatePowerUpTimer(float _amount)
    {
        // Same clamp and 0.1 second SmoothDamp as the battery fill, using its own velocity.
        var newAmmount = Mathf.Lerp(0, 1, _amount);
        powerupFill.fillAmount = Mathf.SmoothDamp(powerupFill.fillAmount, newAmmount, ref powerupVelocity, 0.1f);
    }

    public void SetBatteryTrigger(string _trigger)
    {
        batteryAnimator.SetTrigger(_trigger);
    }

    public void ClickBattery()
    {

        // Restarts the click animation from the start on layer 0, even if it is mid-play.
        batteryClickAnimator.Play("Click", 0, 0);
        batteryAnimator.SetTrigger("TorchOn");
    }

    public ScorePopup SpawnTextPopup(Vector2 _enemyPos, int _score, Color _colour)
    {
        // Parented with worldPositionStays false, so it takes its placement from the parent rather
        // than keeping its world position.
        GameObject popup = scorePopupStack.RetrieveOrCreate(scorePopup, true);
        popup.transform.SetParent(scorepopupParent, false);
        ScorePopup scorePopupScript = popup.GetComponent<ScorePopup>();

        scorePopupScript.SetPosition(_enemyPos);
        scorePopupScript.SetText(_score, _colour);
        scorePopupScript.SetCritical(false);

        return scorePopupScript;
    }
    public ScorePopup SpawnTickerPopup(Vector2 _enemyPos, int _score)
    {
        GameObject popup = tickerPopupStack.RetrieveOrCreate(tickerPopup, true);
        // Ticker popups come from their own pool but share the score parent; no text is set here,
        // and the script is returned to the caller.
        popup.transform.SetParent(scorepopupParent, false);
        ScorePopup scorePopupScript = popup.GetComponent<ScorePopup>();

        scorePopupScript.SetPosition(_enemyPos);
        scorePopupScript.SetCritical(false);

        return scorePopupScript;
    }

    public void SpawnTextPopup(Vector2 _enemyPos, string _text, Color _colour, bool _powerUp = false, bool _coins = false)
    {
        GameObject popup = scorePopupStack.RetrieveOrCreate(scorePopup, true);
        popup.transform.SetParent(scorepopupParent, false);
        ScorePopup scorePopupScript = popup.GetComponent<ScorePopup>();

        scorePopupScript.SetPosition(_enemyPos);
        scorePopupScript.SetText(_text, _colour);
        scorePopupScript.SetCritical(false);
        // _powerUp wins over _coins when both are true; with neither, no extra animation is
        // played.
        if (_powerUp)
        {
            scorePopupScript.PlayAnimation("Powerup");
        }
        else if (_coins)
        {
            scorePopupScript.PlayAnimation("Coins");
        }
    }

    public void ShowCriticalPopup(Vector2 _enemyPos)
    {
        GameObject popup = criticalPopupStack.RetrieveOrCreate(criticalPopup, true);
        popup.transform.SetParent(criticalpopupParent, false);
        ScorePopup scorePopupScript = popup.GetComponent<ScorePopup>();

        scorePopupScript.SetPosition(_enemyPos);
        scorePopupScript.SetCritical(true);
    }

    /// <summary>
    /// Each recycle method returns an object to one pool, so a popup should go back through the
    /// method matching how it was spawned.
    /// </summary>
    public void RecycleScorePopup(GameObject _obj)
    {
        scorePopupStack.Recycle(_obj);
    }
    public void RecycleCriticalPopup(GameObject _obj)
    {
        criticalPopupStack.Recycle(_obj);
    }

    public void RecycleTickerPopup(GameObject _obj)
    {
        tickerPopupStack.Recycle(_obj);
    }

}
