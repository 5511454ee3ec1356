/*
 * Records purchase and death milestones for analytics and keeps the counters and receipt markers
 * it needs in PlayerPrefs. One shared instance is held in a static field, and a later duplicate
 * removes its own component in Awake. ProcessPurchase is the purchase entry point: it reads price
 * and currency from the store controller and cuts the price by the platform's dock percentage. It
 * then logs receipt validation through ValidateRecipt, runs TenjinProcessPurchase, and finally
 * stores the receipt payload through RegisterReciept. The death counter is capped at 250 and sends
 * an analytics event only at fixed milestone counts.
 */
using UnityEngine;

using UnityEngine.Analytics;
using UnityEngine.Purchasing;

using System;
using System.Collections.Generic;

public class AppsflyerManager : MonoBehaviour
{
    public static AppsflyerManager instance;

    /// <summary>
    /// Kinds of ad this manager can be told about through SetAdType.
    /// </summary>
    public enum AdType
    {
        Incentivized,
        Intersitial,
    }

    AdType adType;

    /// <summary>
    /// Percentage removed from the store price on every platform except Android; 30 keeps 70%, so a
    /// price of 4.99 is reported as 3.493.
    /// </summary>
    [SerializeField, Range(0, 100)]
    private System.Decimal iOSRevenuePercentToDock = 30;

    /// <summary>
    /// Percentage removed on Android, used both by ProcessPurchase and by TenjinProcessPurchase.
    /// </summary>
    [SerializeField, Range(0, 100)]
    private System.Decimal AndroidRevenuePercentToDock = 30;


    #region App Logic
    public void Awake()
    {
        // The first instance to wake becomes the shared one; a later one destroys only this
        // component, leaving its GameObject in place.
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void Init()
    {
        UnityEngine.Debug.Log("Reached the end of AppsflyerManager.Start()!");
    }

    #endregion

    #region Analytics Ad Methods

    public void TrackAdRevenue(string network, string callback)
    {
    }



    #endregion
    #region In-App Purchase

    /// <summary>
    /// Read from and written straight to PlayerPrefs on every access, defaulting to 0, with no
    /// cached copy.
    /// </summary>
    public static int RewardedAdsWatched{
        get{ return PlayerPrefs.GetInt("RewardedAdsWatched", 0); }
        set{ PlayerPrefs.SetInt("RewardedAdsWatched", value);}
    }

    #region Static Methods
    public static void AppsflyerDeath() {
        // A missing key reads as 0, so the first death stores 1.
        int deaths = PlayerPrefs.GetInt("appsflyer_deaths");
        // The counter stops at 250; at the cap the value read back stays 250, which matches no
        // case below.
        if (deaths < 250) {
            PlayerPrefs.SetInt("appsflyer_deaths", deaths + 1);
        }
        int deathsAfter = PlayerPrefs.GetInt("appsflyer_deaths");
        // Only the exact counts 1, 5, 10, 20, 50, 100 and 200 send an event, so each fires once
        // until the counter is reset.
        switch (deathsAfter) {
            case 1: DieEvent(deathsAfter);
                break;
            case 5: DieEvent(deathsAfter);
                break;
            case 10: DieEvent(deathsAfter);
                break;
            case 20: DieEvent(deathsAfter);
                break;
            case 50: DieEvent(deathsAfter);
                break;
            case 100: DieEvent(deathsAfter);
                break;
            case 200: DieEvent(deathsAfter);
                break;
            default: break;
        }
    }
    #region InspectorFuncs
    /// <summary>
    /// Inspector context-menu action that zeroes the death counter so the milestones can fire
    /// again.
    /// </summary>
    [ContextMenu("Rest Die Milstones")]
    void ResetDieMilestone() {
        PlayerPrefs.SetInt("appsflyer_deaths", 0);
        UnityEngine.Debug.Log("Reseting Die Milestones");
    }
    #endregion
    #region Event Helpers
    static void DieEvent(int amt)
    {
        Dictionary<string, object> cdkParameters = new Dictionary<string, object>();
        // The event is named rewarded_ad and carries the death count under the deaths key.
        cdkParameters.Add("deaths", amt);
        Analytics.CustomEvent("rewarded_ad", cdkParameters);
    }
    #endregion
    #endregion



/// <summary>
/// ValidateRecipt calls this after every receipt check, whether or not the receipt decoded.
/// </summary>
public static void RegisterRepeatPurchase() {
        int amt = PlayerPrefs.GetInt("appsflyer_repeat_purchase");
        PlayerPrefs.SetInt("appsflyer_repeat_purchase", amt + 1);
    }

    public void ClearPurchaseAmount() {
        PlayerPrefs.SetInt("appsflyer_repeat_purchase", 0);
    }

    // IAP Extensions
    public void ProcessPurchase(PurchaseEventArgs args, IStoreController storeController, IExtensionProvider extensionProvider) {
        // Without both the controller and the extension provider, the currency falls back to an
        // empty string and the cost to zero.
        bool isValidController = storeController != null && extensionProvider != null;


        string productId = args.purchasedProduct.definition.id;

        string currencyCode = isValidController ? GetCurrencyCode(productId, storeController) : string.Empty;
        decimal costDecimal = isValidController ? GetCostDecimal(productId, storeController) : 0.00m;

        // Keeps (100 - dock)% of the price: with a dock of 30, a cost of 10.00 becomes 10.00 * 70
        // / 100 = 7.00.
        if (Application.platform == RuntimePlatform.Android) {
            costDecimal = (costDecimal * (100 - AndroidRevenuePercentToDock) / 100);
        } else {
            costDecimal = (costDecimal * (100 - iOSRevenuePercentToDock) / 100);
        }

        // The reduced cost is passed on as plain text with no currency symbol.
        ValidateRecipt(args, currencyCode, costDecimal.ToString());


        //Do Tenjin things
        TenjinProcessPurchase(args);
        // Register our trackable priority, even if it is a repeat check it, we don't want duplicate purchases
        RegisterReciept(args);
    }

    /// <summary>
    /// Decodes the receipt JSON, then decodes its Payload field as JSON again, and logs whether the
    /// payload signature is already marked with 1 in PlayerPrefs.
    /// </summary>
    private void ValidateRecipt(UnityEngine.Purchasing.PurchaseEventArgs args, string currencyCode, string costWithoutCurrency) {
        string productId = args.purchasedProduct.definition.id;
        // Do local receipt validation

        Dictionary<string, object> receiptWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(args.purchasedProduct.receipt);
        // A receipt that does not decode to a dictionary is logged as an error, and the
        // repeat-purchase counter is still incremented below.
        if (receiptWrapper != null)
        {
            // Get Google receipt
            string store = (string)receiptWrapper["Store"];
            string payload = (string)receiptWrapper["Payload"];

            // The Payload is a JSON string nested inside the receipt, so it must be decoded a
            // second time to reach its json and signature fields.
            Dictionary<string, object> payloadWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);

            string jsonString = (string)payloadWrapper["json"];
            string signature = (string)payloadWrapper["signature"];

            // When either field is empty, nothing is logged.
            if (jsonString != string.Empty && signature != string.Empty)
            {
                // A stored 1 under the signature key means the purchase was seen before; a missing
                // key reads as 0.
                if (PlayerPrefs.GetInt(signature) != 1)
                {

                    UnityEngine.Debug.Log("[Flick The Ark] Validated this product: " + productId);
                }
                else
                {
                    UnityEngine.Debug.Log(string.Format("Not sending analytics for repeat purchase {0}", productId));
                }
            }
        } else {
            Debug.LogError("Could not validate purchase, '" + args.purchasedProduct.receipt + "' gave null JSON");
        }

        RegisterRepeatPurchase();
    }



    #region IAPExtentions

    /// <summary>
    ///     Process purchase using the Tenjin Analytical platform
    /// </summary>
    public void TenjinProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs purchaseEventArgs) {

        string localised = purchaseEventArgs.purchasedProduct.metadata.localizedPriceString;
        string currencyCode = purchaseEventArgs.purchasedProduct.metadata.isoCurrencyCode;

        Dictionary<string, object> receiptWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(purchaseEventArgs.purchasedProduct.receipt);

        // If the receipt failed to be passed, don't proceed.
        if (receiptWrapper == null)
            return;

        // Get the payload for the google receipt
        string payload = (string)receiptWrapper["Payload"];
        string productId = purchaseEventArgs.purchasedProduct.definition.id;

        double outcome;
        // If the localized price string does not parse, TryParse leaves outcome at 0, so the
        // reported price is 0.
        double.TryParse(localised, out outcome);

        // Reduced by the Android dock percentage: with 30, a parsed 2.00 becomes 1.40.
        outcome *= (100d - (double)AndroidRevenuePercentToDock) / 100d;

        Dictionary<string, object> payloadWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);

        string receiptString = (string)payloadWrapper["json"];
        string signature = (string)payloadWrapper["signature"];

        // Reported as one unit at the reduced price, with the payload's json as the receipt text
        // and its signature.
        CompletedAndroidPurchase(productId, currencyCode, 1, outcome, receiptString, signature);

    }

    /// <summary>
    ///     Send an Android event to Tenjin's API.
    /// </summary>
    private static void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature) {
        // The receipt text itself is the PlayerPrefs key; a stored 1 marks it as already reported,
        // and only the log message differs.
        if (PlayerPrefs.GetInt(Receipt, 0) != 1)
        {
            UnityEngine.Debug.Log(string.Format("Tenjin analytics sent for purchase {0}", ProductId));
        }
        else
        {

            UnityEngine.Debug.Log(string.Format("Not sending Tenjin analytics for repeat purchase {0}", ProductId));
        }
    }

    /// <summary>
    ///     Send an iOS event to Tenjin's API.
    /// </summary>
    private static void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt) {
        // Same check as the Android path, keyed on the receipt string.
        if (PlayerPrefs.GetInt(Receipt, 0) != 1)
        {
            UnityEngine.Debug.Log(string.Format("Tenjin analytics sent for purchase {0}", ProductId));
        }
        else
        {

            UnityEngine.Debug.Log(string.Format("Not sending Tenjin analytics for repeat purchase {0}", ProductId));
        }
    }


    /// <summary>
    ///     Save Receipt data to storage to ensure that none of the unity IAP wank returns repeat tracks
    /// </summary>
    public static void RegisterReciept(UnityEngine.Purchasing.PurchaseEventArgs purchaseEventArgs) {

        // Returns without writing anything if the receipt does not decode.
        Dictionary<string, object> receiptWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(purchaseEventArgs.purchasedProduct.receipt);

        // If the receipt failed to be passed, don't proceed.
        if (receiptWrapper == null)
            return;

        // Get the payload for the google receipt
        string payload = (string)receiptWrapper["Payload"];

        //  Register the purchase to prevent multiple items being added to the account.
        PlayerPrefs.SetInt(payload, 1);

        // Saves at once so the payload marker, stored under the raw payload string, is kept even
        // if the app closes right after.
        PlayerPrefs.Save();
    }
    #endregion
    #endregion

    public void SetAdType(AdType ad)
    {
        adType = ad;
    }


    private void OnApplicationPause(bool pause)
    {

        if (!pause)
        {

            // Add things that need re-initialisation here
        }



    }

    #region Inapp Handle

    /// <summary>
    /// Returns the store's localized price, or 0 when the product or its metadata is missing.
    /// </summary>
    public decimal GetCostDecimal(string productId, IStoreController storeController) {
        Product pd = storeController.products.WithID(productId);

        if (pd != null && pd.metadata != null) {
            return pd.metadata.localizedPrice;
        } else {
            return 0.00M;
        }
    }

    /// <summary>
    /// Returns the ISO currency code for the product, or an empty string when no product has that
    /// id.
    /// </summary>
    public string GetCurrencyCode(string productId, IStoreController storeController) {
        Product pd = storeController.products.WithID(productId);

        if (pd != null) {
            return pd.metadata.isoCurrencyCode;
        } else {
            return string.Empty;
        }

    }

    #endregion




}
