/*
 * Test harness that hooks the APPub payment, redeem, IAP-list and order-check events to handlers
 * that append a line to an on-screen Text, and then calls APPub.init. Public methods start SDK
 * calls, and their results come back through those handlers. pay stores the order ID it creates so
 * that a later checkOrder call asks about that same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using APSDKPub;
using UnityEngine.UI;

public class APPubTest : MonoBehaviour
{

    public Text logText;

    void Start()
    {
        // Handlers are attached before init, so events raised once init runs already have a
        // subscriber.
        APPub.PayFailed += APPub_PayFailed;
        APPub.PaySuccess += APPub_PaySuccess;
        APPub.RedeemFailed += APPub_RedeemFailed;
        APPub.RedeemSuccess += APPub_RedeemSuccess;
        APPub.IAPLoadFailed += APPub_IAPLoadFailed;
        APPub.IAPLoadSuccess += APPub_IAPLoadSuccess;
        APPub.CheckOrderFailed += APPub_CheckOrderFailed;
        APPub.CheckResultOrderCompleted += APPub_CheckResultOrderCompleted;
        APPub.CheckResultOrderNotCompleted += APPub_CheckResultOrderNotCompleted;
        APPub.CheckResultOrderCompletedAndHasAlreadyCheckedBefore += APPub_CheckResultOrderCompletedAndHasAlreadyCheckedBefore;
        APPub.init("test_test_test", "test_ad");
    }

    private void APPub_CheckResultOrderCompletedAndHasAlreadyCheckedBefore(string obj)
    {
        log("checkOrder: " + obj + ", orderCompletedAndHasAlreadyCheckedBefore");
    }

    private void APPub_CheckResultOrderNotCompleted(string obj)
    {
        log("checkOrder: " + obj + ", orderNotCompleted");
    }

    private void APPub_CheckResultOrderCompleted(string obj)
    {
        log("checkOrder: " + obj + ", orderCompleted");
    }

    private void APPub_CheckOrderFailed(string obj)
    {
        log("checkOrder: " + obj + ", orderCheckFailed");
    }

    /// <summary>
    /// Builds one "key: K, value: V" line per entry. For example, {"a": 1} gives "key: a, value:
    /// 1\n", and an empty dictionary gives an empty string.
    /// </summary>
    private string dictToString(Dictionary<string, object> dict)
    {
        string key_value = String.Empty;
        foreach (string key in dict.Keys)
        {
            key_value = key_value + "key: " + key + ", value: " + dict[key] + "\n";
        }
        return key_value;
    }

    /// <summary>
    /// Appends rather than replaces, so output builds up until clearLog runs. logText must be
    /// assigned, because it is dereferenced here.
    /// </summary>
    private void log(string msg)
    {
        logText.text = logText.text + msg + "\n";
    }

    private void APPub_IAPLoadFailed(int arg1, string arg2)
    {
        log("loadIAPFailed: errorCode:" + arg1 + ", errorMsg: " + arg2);
    }

    /// <summary>
    /// Logs the count first and then one line per APIAP, so n items produce n+1 lines.
    /// </summary>
    private void APPub_IAPLoadSuccess(List<APIAP> obj)
    {
        log("loadIAPSuccess: iapCount: " + obj.Count);
        for (int i = 0; i < obj.Count; i++)
        {
            APIAP apiap = obj[i];
            log("iap: id: " + apiap.iapID + ", channelIAPID: " + apiap.channelIAPID + ", productName: " + apiap.productName + ", price: " + apiap.price);
        }
    }

    private void APPub_RedeemSuccess(string arg1, string jsonString, Dictionary<string, object> arg2)
    {
        log("redeemSuccess, redeemCode: " + arg1 + ", jsonString: " + jsonString + ", parsedDictionary: "+ dictToString(arg2));
    }

    private void APPub_RedeemFailed(string arg1, int arg2, string arg3)
    {
        log("redeemFailed, redeemCode:" + arg1 + ", errorCode: " + arg2 + ", errorMsg: " + arg3);
    }

    private void APPub_PaySuccess(string iapID, string obj)
    {
        log("paySuccess: iapID: " + iapID + ", orderID: " + obj);
    }

    private void APPub_PayFailed(string iapID, string arg1, int arg2, string arg3)
    {
        log("payfailed: iapID: " + iapID + ", orderID:" + arg1 + ", errorCode: " + arg2 + ", errorMsg: " + arg3);
    }

    /// <summary>
    /// Null until pay runs, and checkOrder sends whatever value is stored here.
    /// </summary>
    private string orderID;

    /// <summary>
    /// These public parameterless methods can be hooked to UI button events.
    /// </summary>
    public void pay()
    {
        // DateTime.Now is already local, so ToLocalTime keeps the same time, and ToString formats
        // it in the current culture.
        DateTime now = System.DateTime.Now;
        orderID = now.ToLocalTime().ToString();
        APPub.pay(orderID, "testIAPID");
    }

    public void checkOrder()
    {
        APPub.checkOrder(orderID);
    }

    public void redeemCode()
    {
        APPub.redeemCode("jkzjvzZR");
    }

    public void pauseGame()
    {
        APPub.pauseGame();
    }

    public void exitGame()
    {
        APPub.exitGame();
    }

    /// <summary>
    /// Empties the Text, so the next log call starts from an empty string.
    /// </summary>
    public void clearLog()
    {
        logText.text = String.Empty;
    }

    public void showChannelID()
    {
        log("channelID:" + APPub.getChannelID());
    }

    public void loadIAP()
    {
        APPub.loadIAPList(2000);
    }
}
