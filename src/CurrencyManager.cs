using UnityEngine;

using Keiwando.BigInteger;

public class CurrencyManager : MonoBehaviour
{
    //
    //Save currency to correct save type.
    //
    private static CurrencyManager Instance = null;

    /// <summary>
    /// Null means the balance has not been loaded yet. The getter loads it from PlayerPrefs on
    /// first use.
    /// </summary>
    private BigInteger currentCoins = null;

    public BigInteger tempNumber = 0;

    /// <summary>
    /// This needs Instance, so it throws before a CurrencyManager has run Awake.
    /// </summary>
    public static BigInteger CurrentCoins
    {
        get
        {
            if (Instance.currentCoins == null)
                Instance.currentCoins = GetCurrentCoins();

            return Instance.currentCoins;
        }

        set
        {
            // Every assignment is written through to PlayerPrefs and saved.
            Instance.currentCoins = value;
            SetCurrentCoins(Instance.currentCoins);
        }
    }

    private void Awake()
    {
        if (Instance == null) Instance = this;

        // This moves old-format coins before anything reads CurrentCoins.
        HandleExistingUser();
    }

    /// <summary>
    /// This will check if the user has the new save system or not.
    /// if they have the old save system - we upgrade their currency to the new system.
    /// </summary>
    private void HandleExistingUser()
    {
        //If the new system has become initialised - we don't need to do anything else here.
        if (GetCurrentCoins() > 0)
            return;

        //We didn't have a new system, so this is a new installation or a user with the old id system.
        long oldSystemCurrency = SaveData.GetCoins();

        // A stored BigIntCoins above 0 means the coins were already moved. A negative old value is
        // treated as overflow and becomes long.MaxValue. Zero writes "0" and returns. Positive
        // values are copied, and the old store is then zeroed so the move happens only once.
        if (oldSystemCurrency <= 0)
        {
            //Check to ensure no overflow
            if (oldSystemCurrency == 0)
            {
                SetCurrentCoins(0);
                return;
            }
            else if (oldSystemCurrency < 0)
            {
                //This is an overflow - so just set up the new system.
                long MAX = long.MaxValue;
                SetCurrentCoins(MAX);
            }
        }
        else if (oldSystemCurrency > 0)
        {
            //Currency new system gets initialised to old system
            SetCurrentCoins(oldSystemCurrency);
        }

        //The old system is emptied, so the coins move over only once
        SaveData.SetCoins(0);
    }


    /// <summary>
    /// This method is to add a value of currency to the current currency a user has.
    /// </summary>
    /// <param name="_value"></param>
    public static void AddCurrency(BigInteger _value)
    {
        // The balance is saved before the UI refreshes, so the UI reads the new total. A negative
        // value lowers the balance.
        BigInteger value = CurrentCoins + _value;

        CurrentCoins = value;
        UIManager.UI_Upgrades.UpdatePurchaseButton();
        string output = GameManager.Instance.GetCurrencyForUI(CurrentCoins);
        UIManager.UI_MainMenu.coinText.text = output;

        UIManager.UI_Currency.SetCoinText(output);
        UIManager.UI_Currency.PopText();

        GameManager.Instance.AddCoinsThisRound(_value);
        UIManager.UI_Upgrades.CheckIfAnythingAffordable(CurrencyCheckType.Add);
    }

    /// <summary>
    /// This method is to remove a value of currency to the current currency a user has.
    /// We must make sure that we can use this currency before using this function. - see CanAfford(_value)
    /// </summary>
    /// <param name="_value"></param>
    public static void RemoveCurrency(BigInteger _value)
    {
        // There is no check here. Callers must use CanAfford first, or the BigInteger balance can
        // drop below zero.
        BigInteger value = CurrentCoins - _value;

        CurrentCoins = value;
        string output = GameManager.Instance.GetCurrencyForUI(CurrentCoins);
        UIManager.UI_MainMenu.coinText.text = output;

        UIManager.UI_Currency.SetCoinText(output);
        UIManager.UI_Currency.PopText();
        UIManager.UI_Upgrades.CheckIfAnythingAffordable(CurrencyCheckType.Remove);
    }

    /// <summary>
    /// This method checks whether a user can afford a certain currency amount.
    /// </summary>
    /// <param name="_value">Checks if the value passed in against the currency the player has</param>
    /// <returns>returns whether the user can afford the currency or not.</returns>
    public static bool CanAfford(BigInteger _value)
    {
        return CurrentCoins >= _value;
    }

    #region Set and Get Statics
    private static void SetCurrentCoins(BigInteger _value)
    {
        // The balance is kept as a decimal string, so it is not limited by the int range of
        // PlayerPrefs.SetInt.
        PlayerPrefs.SetString("BigIntCoins", _value.ToString());
        PlayerPrefs.Save();
    }

    private static BigInteger GetCurrentCoins()
    {
        // A missing key reads as "0".
        string numberAsString = PlayerPrefs.GetString("BigIntCoins", "0");

        BigInteger currencyValue = new BigInteger(numberAsString);
        return currencyValue;
    }
    #endregion
}
