/*
 * Sends redeem-code requests to APSDKPub.APPub and relays its success and failure callbacks to
 * listeners of the static onExchangeResult event. Start subscribes the handlers, so results are
 * relayed only after this component has started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CDKeyManager : MonoBehaviour
{

    /// <summary>
    /// Listeners get the code, a success flag, an error message that is empty on success, and the
    /// parsed dictionary, which is null on failure.
    /// </summary>
    public delegate void OnCallback(string code, bool result, string error, Dictionary<string, object> dic);
    public static event OnCallback onExchangeResult;

    //CDK - Use this App ID
    public const string APP_ID = "YOUR_APP_ID"; // app's appId
    public const string CHANNEL_ID = "YOUR_CHANNEL_ID"; // promotion channel's channelId
    void Start()
    {
        APSDKPub.APPub.RedeemFailed += APPub_RedeemFailed;
        APSDKPub.APPub.RedeemSuccess += APPub_RedeemSuccess;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// This will activate the CDK code - we need to pass the CDK code here.
    public static void ToExchange(String code)
    {
        // The result arrives later through the RedeemSuccess or RedeemFailed handlers, not as a
        // return value.
        APSDKPub.APPub.redeemCode(code);
    }

    private void APPub_RedeemSuccess(string arg1, string jsonString, Dictionary<string, object> arg2)
    {
        if (onExchangeResult != null)
        {
            onExchangeResult(arg1, true, string.Empty, arg2);
        }
        Debug.Log("redeemSuccess, redeemCode: " + arg1 + ", jsonString: " + jsonString + ", parsedDictionary: " + dictToString(arg2));
    }

    private void APPub_RedeemFailed(string arg1, int arg2, string arg3)
    {
        if (onExchangeResult != null)
        {
            onExchangeResult(arg1, false, arg3, null);
        }
        Debug.Log("redeemFailed, redeemCode:" + arg1 + ", errorCode: " + arg2 + ", errorMsg: " + arg3);
    }

    string dictToString(Dictionary<string, object> dict)
    {
        string tmp = "";
        // Each entry becomes one "key: ..., value: ..." line ending in a newline.
        foreach (var item in dict.Keys)
        {
            tmp += "key: " + item + ", value: " + dict[item] + "\n";
        }
        return tmp;
    }
}
