/*
 * Builds the product catalogue in Start from DataManager's IAP characters and torches, plus the
 * first-purchase pack and the subscription, and hands it to Unity IAP, which answers through
 * OnInitialized or OnInitializeFailed. The controller and extensions it returns are kept in static
 * fields, and every query, purchase and restore checks IsInitialized first. BuyProduct parks the
 * caller's two callbacks in static fields before starting the purchase. The store then calls
 * ProcessPurchase or OnPurchaseFailed, and each of them clears both fields before calling the
 * matching callback.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Real-money purchases through Unity IAP: one non-consumable product "ghostpop_" + store_id for
/// each IAP character and torch, the first-purchase pack and the VIP subscription. A paid purchase unlocks its item and is
/// handed to AppsflyerManager and UAManager; anything else ends in the caller's failed callback.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set by the first Awake; a later copy removes only its own component, and its GameObject
    /// stays.
    /// </summary>
    public static IAPManager instance = null;

    #region Private Variables
    /// <summary>
    /// ProcessPurchase strips PRODUCT_PREFIX.Length characters (9 here) from a purchased id to get
    /// the store id back, so "ghostpop_" + X gives X.
    /// </summary>
    private const string PRODUCT_PREFIX = "ghostpop_";
    private const string SUBSCRIPTION_PRODUCT = "ghostpop_subscription";

    /// <summary>
    /// Static so the static queries and BuyProduct can reach them; null until OnInitialized sets
    /// them.
    /// </summary>
    private static IStoreController storeController = null;
    private static IExtensionProvider storeExtensions = null;

    // Callbacks of the purchase in progress, one at a time as the store allows.
    private static Action<string> purchaseSuccess = null;
    private static Action<string> purchaseFailed = null;
    #endregion

    #region Unity Events
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void Start()
    {
        // DataManager has loaded the store lists in its Awake, so every IAP item is known here.
        InitializePurchasing();
    }
    #endregion

    #region Initialisation
    private void InitializePurchasing()
    {
        ConfigurationBuilder _builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var data in DataManager.characterData)
        {
            // Only IAP-priced items become products; items sold any other way stay out of the
            // catalogue.
            if (data.Value.purchaseType == PurchaseType.IAP)
            {
                _builder.AddProduct(PRODUCT_PREFIX + data.Key, ProductType.NonConsumable);
            }
        }
        foreach (var data in DataManager.torchData)
        {
            if (data.Value.purchaseType == PurchaseType.IAP)
            {
                _builder.AddProduct(PRODUCT_PREFIX + data.Key, ProductType.NonConsumable);
            }
        }
        _builder.AddProduct(FirstPurchasePackage.FPP_PRODUCT_ID, ProductType.NonConsumable);
        _builder.AddProduct(SUBSCRIPTION_PRODUCT, ProductType.Subscription);

        // Initialisation runs asynchronously. Until OnInitialized stores the controller,
        // BuyProduct fails at once and GetCostText returns an empty text.
        UnityPurchasing.Initialize(this, _builder);
    }

    public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
    {
        storeController = _controller;
        storeExtensions = _extensions;
        Debug.Log("IAP Initialized with " + _controller.products.all.Length + " products");
    }

    public void OnInitializeFailed(InitializationFailureReason _error)
    {
        // The controller stays null after this, so every later purchase fails with "IAP not
        // initialized".
        Debug.Log("IAP Initialize Failed: " + _error);
    }

    public static bool IsInitialized()
    {
        return storeController != null && storeExtensions != null;
    }
    #endregion

    #region Queries
    // A subscription counts as active while the store holds a receipt for it.
    public bool IsSubscriptionActive(string _productID)
    {
        if (!IsInitialized())
            return false;

        // WithID gives null for an id missing from the catalogue.
        Product _product = storeController.products.WithID(_productID);
        return _product != null && _product.hasReceipt;
    }

    // The store's localised price, or an empty text while the product is unknown.
    public static string GetCostText(string _productID)
    {
        if (!IsInitialized())
            return string.Empty;

        Product _product = storeController.products.WithID(_productID);
        return (_product != null) ? _product.metadata.localizedPriceString : string.Empty;
    }
    #endregion

    #region Purchasing
    public static void BuyProduct(string _productID, Action<string> _onSuccess, Action<string> _onFailed)
    {
        if (!IsInitialized())
        {
            _onFailed("IAP not initialized");
            return;
        }

        Product _product = storeController.products.WithID(_productID);
        if (_product == null || !_product.availableToPurchase)
        {
            _onFailed("Product not available: " + _productID);
            return;
        }

        // A second BuyProduct before the store answers replaces these, so only the latest caller
        // hears the result.
        purchaseSuccess = _onSuccess;
        purchaseFailed = _onFailed;
        storeController.InitiatePurchase(_product);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args)
    {
        Product _product = _args.purchasedProduct;
        string _productID = _product.definition.id;

        // The subscription unlocks no item; it is only saved and reported to UAManager.
        if (_productID == SUBSCRIPTION_PRODUCT)
        {
            UAManager.SaveSubscriptionProduct(_product);
            UAManager.SendSubscriptionEvent(_productID);
        }
        else
        {
            UAManager.ValidateRecipt(_product);
            // UnlockPurchasedItem looks the stripped id up in the characters first, then the
            // torches; an id found in neither unlocks nothing.
            UnlockPurchasedItem(_productID.Substring(PRODUCT_PREFIX.Length));
        }

        if (AppsflyerManager.instance)
        {
            AppsflyerManager.instance.ProcessPurchase(_args, storeController, storeExtensions);
        }

        // Both fields are cleared before the callback runs, so a callback that starts another
        // purchase keeps the callbacks it just set.
        Action<string> _callback = purchaseSuccess;
        purchaseSuccess = null;
        purchaseFailed = null;
        if (_callback != null)
        {
            _callback(_productID);
        }
        // Complete tells the store the purchase is finished, so it is not handed to
        // ProcessPurchase again as pending.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason)
    {
        // With no product, the message is the reason after a leading space.
        string _productID = (_product != null) ? _product.definition.id : string.Empty;

        Action<string> _callback = purchaseFailed;
        purchaseSuccess = null;
        purchaseFailed = null;
        if (_callback != null)
        {
            _callback(_productID + " " + _reason);
        }
    }

    private static void UnlockPurchasedItem(string _storeID)
    {
        if (DataManager.characterData.ContainsKey(_storeID))
        {
            UI_Store.UnlockCharacter(DataManager.characterData[_storeID]);
        }
        else if (DataManager.torchData.ContainsKey(_storeID))
        {
            UI_Store.UnlockTorch(DataManager.torchData[_storeID]);
        }
    }

    // The store replays each owned product through ProcessPurchase; the callback only reports.
    public static void RestoreTransactions()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestoreTransactions: IAP not initialized");
            return;
        }

        Action<bool> _onRestored = (_result) => { Debug.Log("RestoreTransactions result: " + _result); };
        // Every platform other than Android goes through the Apple extension.
        if (Application.platform == RuntimePlatform.Android)
        {
            storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(_onRestored);
        }
        else
        {
            storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(_onRestored);
        }
    }
    #endregion
}
