/*
 * Handles Unity IAP purchases: decodes a product's receipt JSON and the nested Payload JSON inside
 * it, records each payload as a PlayerPrefs flag, and stores subscription details through SaveData
 * under keys made of a SaveData prefix plus the product id. SendSubscriptionEvent reads those
 * details back only when all seven keys exist, so SaveSubscriptionProduct must run first for that
 * product. Two PlayerPrefs counters are kept for repeat purchases and deaths, each stopping at a
 * fixed cap.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using System.Collections.Generic;

public class UAManager : MonoBehaviour
{

    public static UAManager instance;
    


    private const string gpgPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	private const string tenjinID = "YOUR_TENJIN_API_KEY";
   

	void Awake()
	{
        // The first UAManager to wake becomes the shared instance; later ones destroy only their
        // own component, leaving their GameObject in place.
        if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(this);	
		}
	}

    public static  void ValidateRecipt(Product  _product)
    {
        string price = _product.metadata.localizedPriceString;
        string currency = _product.metadata.isoCurrencyCode;
        string productId = _product.definition.id;
		
		// The Payload entry is itself a JSON string, so it is decoded a second time, on the
		// assumption that it holds json and signature entries.
		var dict = (Dictionary<string, object>)UnityEngine.Purchasing.MiniJson.JsonDecode(_product.receipt);
		if(dict != null)
		{
            string store = (string)dict["Store"];
			string payload = (string)dict["Payload"];//This is an object itself, should be parsed accordingly
            double revenue = 0;
            // TryParse leaves revenue at 0 when the localized price text, which can include a
            // currency symbol, is not a plain number.
            double.TryParse(price, out revenue);
            var innerDict = (Dictionary<string, object>)UnityEngine.Purchasing.MiniJson.JsonDecode(payload);
			string innerJson = (string)innerDict["json"];
			string innerSignature = (string)innerDict["signature"];

            // The whole payload string is used as the key, so each distinct payload gets its own
            // flag set to 1.
            PlayerPrefs.SetInt(payload,1);
            PlayerPrefs.Save();
        }
        else
        {
        Debug.LogError("Could not validate purchase, '"+_product.receipt+"' gave null JSON");
        }
    }
    void CheckForRepeatPurchase()
    {
        int rpea = PlayerPrefs.GetInt("af_repeatPurchase");
        // Across calls the stored value goes 0, 1, 2, 3, 4; once it reads 4 the check is true and
        // it stops growing.
        if (rpea > 3)
        {
            return;
        }
        PlayerPrefs.SetInt("af_repeatPurchase", rpea+1);

        if (rpea + 1 == 2)
        {
            Dictionary<string, string> af_openedDoor = new Dictionary<string, string>();
        }
    }


    public static void DeathMilstones()
    {
        int deads = PlayerPrefs.GetInt("af_dies");
        // Increments stop once the stored count reaches 52.
        if (deads > 51)
        {
            return;
        }

        int day = deads + 1;
        PlayerPrefs.SetInt("af_dies", day);
    }



	/// <summary>
	/// Saves the product data to playerprefs.
	/// </summary>
	/// <param name="_product">Product.</param>
	public static void SaveSubscriptionProduct(Product _product)
	{
		var dict = (Dictionary<string, object>)UnityEngine.Purchasing.MiniJson.JsonDecode(_product.receipt);
		if(dict != null)
		{
			string price = _product.metadata.localizedPriceString;
			string currency = _product.metadata.isoCurrencyCode;
			string productId = _product.definition.id;

			string payload = (string)dict["Payload"];
			double revenue = 0;
			double.TryParse(price, out revenue);

			// For example, SUB_PRODUCT_ID with id x gives the key Sub_ProductIDx. The two entries
			// from the inner payload are written later, which makes the seven keys
			// CheckForSubscriptionStrings requires.
			SaveData.SetSubscriptionString(SaveData.SUB_COST_WITHOUT_CURRENCY + productId, price);
			SaveData.SetSubscriptionString(SaveData.SUB_CURRENCY_CODE + productId, currency);
			SaveData.SetSubscriptionString(SaveData.SUB_PRODUCT_ID + productId, productId);
			SaveData.SetSubscriptionString(SaveData.SUB_PAYLOAD + productId, payload);
			SaveData.SetSubscriptionString(SaveData.SUB_TRANSACTION_ID + productId, _product.transactionID);

			var innerDict = (Dictionary<string, object>)UnityEngine.Purchasing.MiniJson.JsonDecode(payload);
			string innerJson = (string)innerDict["json"];
			string innerSignature = (string)innerDict["signature"];

			SaveData.SetSubscriptionString(SaveData.SUB_JSON + productId, innerJson);
			SaveData.SetSubscriptionString(SaveData.SUB_SIGNATURE + productId, innerSignature);
		}
	}

	/// <summary>
	/// Reads the stored subscription data for a product.
	/// </summary>
	/// <param name="_productId">Product identifier.</param>
	public static void SendSubscriptionEvent(string _productId)
	{
		// If any key is missing for this id, nothing is read.
		if (SaveData.CheckForSubscriptionStrings (_productId)) {
			string price = SaveData.GetSubscriptionString (SaveData.SUB_COST_WITHOUT_CURRENCY + _productId, string.Empty);
			string currency = SaveData.GetSubscriptionString (SaveData.SUB_CURRENCY_CODE + _productId, string.Empty);
			string productId = SaveData.GetSubscriptionString (SaveData.SUB_PRODUCT_ID + _productId, string.Empty);
			string payload = SaveData.GetSubscriptionString (SaveData.SUB_PAYLOAD + _productId, string.Empty);
			string transID = SaveData.GetSubscriptionString (SaveData.SUB_TRANSACTION_ID + _productId, string.Empty);
			double revenue = 0;
			double.TryParse (price, out revenue);

			string json = SaveData.GetSubscriptionString (SaveData.SUB_JSON + _productId, string.Empty);
			string signature = SaveData.GetSubscriptionString (SaveData.SUB_SIGNATURE + _productId, string.Empty);



			return;

		}

		
	}

    void OnApplicationPause(bool pauseStatus)
    {
    }


}
