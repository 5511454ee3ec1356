using Keiwando.BigInteger;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The upgrade menu on the main menu: one tab an attribute, the next level's cost and a purchase
/// button, and an alert while any upgrade is affordable.
/// </summary>
public class UI_Upgrades : MonoBehaviour
{
    [Header("Purchase")]
    [SerializeField] private Button purchaseButton;
    [SerializeField] private Text costText;
    [SerializeField] private Text levelText;

    [Header("Tab highlights (AttributeType order)")]
    [SerializeField] private GameObject[] tabHighlights;

    [Header("Shown while something is affordable")]
    [SerializeField] private GameObject upgradeAlert;

    private AttributeType currentTab = AttributeType.Damage;

    #region unity functions
    private void Start()
    {
        UpdatePurchaseButton();
    }
    #endregion

    #region main functions
    public void ToggleUpgradeMenu(bool _state)
    {
        if (_state)
        {
            PanelManager.Instance.EnableScreen(PanelID.Upgrades);
            UpdatePurchaseButton();
            CheckIfAnythingAffordable();
        }
        else
        {
            PanelManager.Instance.DisableScreen(PanelID.Upgrades);
        }
    }

    public void SetTabActive(int _tab)
    {
        currentTab = (AttributeType)_tab;

        for (int i = 0; i < tabHighlights.Length; i++)
        {
            tabHighlights[i].SetActive(i == _tab);
        }

        UpdatePurchaseButton();
    }

    /// <summary>
    /// Buys the next level of the selected tab: refused when the coins are short, otherwise the cost
    /// is taken and the level saved.
    /// </summary>
    public void PurchaseUpgrade()
    {
        UpgradeSystem upgradeSystem = Player.Instance.upgradeSystem;
        BigInteger cost = GameManager.Instance.GetUpgradeCost(upgradeSystem.GetCounter(currentTab), currentTab);

        if (!CurrencyManager.CanAfford(cost))
            return;

        upgradeSystem.IncreaseCounter(currentTab);
        CurrencyManager.RemoveCurrency(cost);

        AudioController.Play("UI_Select");
        UpdatePurchaseButton();

        // The offline rate grows with the upgrades.
        UIManager.UI_MainMenu.SetOfflineCoinsText(GameManager.Instance.GetCurrencyForUI(GameManager.Instance.GetCoinsPerMinuteOffline()) + "/min");
    }

    public void UpdatePurchaseButton()
    {
        int level = Player.Instance.upgradeSystem.GetCounter(currentTab);
        BigInteger cost = GameManager.Instance.GetUpgradeCost(level, currentTab);

        costText.text = GameManager.Instance.GetCurrencyForUI(cost);
        levelText.text = (level + 1).ToString();
        purchaseButton.interactable = CurrencyManager.CanAfford(cost);
    }

    public bool CheckIfAnythingAffordable()
    {
        bool affordable = AnythingAffordable();
        upgradeAlert.SetActive(affordable);
        return affordable;
    }

    /// <summary>
    /// After coins change: gaining coins can only turn the alert on, spending them only off.
    /// </summary>
    public void CheckIfAnythingAffordable(CurrencyCheckType _type)
    {
        bool affordable = AnythingAffordable();

        switch (_type)
        {
            case CurrencyCheckType.Add:
                if (affordable)
                    upgradeAlert.SetActive(true);
                break;
            case CurrencyCheckType.Remove:
                if (!affordable)
                    upgradeAlert.SetActive(false);
                UpdatePurchaseButton();
                break;
        }
    }
    #endregion

    #region sub functions
    private bool AnythingAffordable()
    {
        UpgradeSystem upgradeSystem = Player.Instance.upgradeSystem;

        for (int i = 0; i <= (int)AttributeType.CriticalHit; i++)
        {
            AttributeType type = (AttributeType)i;

            if (CurrencyManager.CanAfford(GameManager.Instance.GetUpgradeCost(upgradeSystem.GetCounter(type), type)))
                return true;
        }

        return false;
    }
    #endregion
}
