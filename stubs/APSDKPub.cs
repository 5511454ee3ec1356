// Stand-in for the APSDKPub publisher SDK and its server: pay answers unpaid (only a test's own APPub.StandInPays = true
// makes it pay), order checks answer from the orders made, redeem codes come from the JSON file named by
// REDEEM_CODES_FILE ({"CODE": {"coins": 500}, ...}) and each succeeds once; used codes are kept one a line in
// REDEEM_CODES_FILE + ".used".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace APSDKPub
{
    public class APIAP
    {
        public string iapID;
        public string channelIAPID;
        public string productName;
        public float price;
    }

    public class APPub
    {
        private const int ErrorNotInitialised = 1;
        private const int ErrorPayNotCompleted = 2;
        private const int ErrorUnknownProduct = 3;
        private const int ErrorRedeemUnavailable = 10;
        private const int ErrorRedeemUnknownCode = 11;
        private const int ErrorRedeemCodeUsed = 12;

        public static event Action<string, string, int, string> PayFailed;
        public static event Action<string, string> PaySuccess;
        public static event Action<string, int, string> RedeemFailed;
        public static event Action<string, string, Dictionary<string, object>> RedeemSuccess;
        public static event Action<int, string> IAPLoadFailed;
        public static event Action<List<APIAP>> IAPLoadSuccess;
        public static event Action<string> CheckOrderFailed;
        public static event Action<string> CheckResultOrderCompleted;
        public static event Action<string> CheckResultOrderNotCompleted;
        public static event Action<string> CheckResultOrderCompletedAndHasAlreadyCheckedBefore;

        // Test hook: while true the payment goes through; otherwise every payment ends unpaid.
        public static bool StandInPays;

        private enum OrderState
        {
            NotPaid,
            Paid,
            PaidAndChecked
        }

        // The products the publisher lists for this app.
        private static readonly List<APIAP> catalogue = new List<APIAP>
        {
            new APIAP { iapID = "testIAPID", channelIAPID = "channel_testIAPID", productName = "Test product", price = 1f }
        };

        private static readonly Dictionary<string, OrderState> orders = new Dictionary<string, OrderState>();
        private static string channelID;

        public static void init(string _appID, string _channelID)
        {
            channelID = _channelID;
            Debug.Log("APPub: init app " + _appID + ", channel " + _channelID);
        }

        public static string getChannelID()
        {
            return channelID ?? string.Empty;
        }

        public static void loadIAPList(int _timeoutMilliseconds)
        {
            if (channelID == null)
                IAPLoadFailed?.Invoke(ErrorNotInitialised, "sdk not initialised");
            else
                IAPLoadSuccess?.Invoke(catalogue.Select(item => new APIAP { iapID = item.iapID, channelIAPID = item.channelIAPID, productName = item.productName, price = item.price }).ToList());
        }

        #region Pay
        public static void pay(string _orderID, string _iapID)
        {
            if (channelID == null)
            {
                PayFailed?.Invoke(_iapID, _orderID, ErrorNotInitialised, "sdk not initialised");
                return;
            }
            if (!catalogue.Any(item => item.iapID == _iapID))
            {
                PayFailed?.Invoke(_iapID, _orderID, ErrorUnknownProduct, "unknown product");
                return;
            }
            if (_orderID != null)
                orders[_orderID] = StandInPays ? OrderState.Paid : OrderState.NotPaid;
            if (StandInPays)
                PaySuccess?.Invoke(_iapID, _orderID);
            else
                PayFailed?.Invoke(_iapID, _orderID, ErrorPayNotCompleted, "payment not completed");
        }

        public static void checkOrder(string _orderID)
        {
            OrderState state;
            if (_orderID == null || !orders.TryGetValue(_orderID, out state))
            {
                CheckOrderFailed?.Invoke(_orderID);
                return;
            }
            if (state == OrderState.NotPaid)
            {
                CheckResultOrderNotCompleted?.Invoke(_orderID);
            }
            else if (state == OrderState.Paid)
            {
                orders[_orderID] = OrderState.PaidAndChecked;
                CheckResultOrderCompleted?.Invoke(_orderID);
            }
            else
            {
                CheckResultOrderCompletedAndHasAlreadyCheckedBefore?.Invoke(_orderID);
            }
        }
        #endregion

        #region Redeem
        public static void redeemCode(string _code)
        {
            string codesFile = Environment.GetEnvironmentVariable("REDEEM_CODES_FILE");
            if (string.IsNullOrEmpty(codesFile) || !File.Exists(codesFile))
            {
                RedeemFailed?.Invoke(_code, ErrorRedeemUnavailable, "redeem service unavailable");
                return;
            }
            Dictionary<string, object> codes = MiniJson.JsonDecode(File.ReadAllText(codesFile)) as Dictionary<string, object>;
            object rewardValue = null;
            Dictionary<string, object> reward = (_code != null && codes != null && codes.TryGetValue(_code, out rewardValue)) ? rewardValue as Dictionary<string, object> : null;
            if (reward == null)
            {
                RedeemFailed?.Invoke(_code, ErrorRedeemUnknownCode, "invalid redeem code");
                return;
            }
            string usedFile = codesFile + ".used";
            if (File.Exists(usedFile) && File.ReadAllLines(usedFile).Contains(_code))
            {
                RedeemFailed?.Invoke(_code, ErrorRedeemCodeUsed, "redeem code already used");
                return;
            }
            File.AppendAllLines(usedFile, new[] { _code });
            RedeemSuccess?.Invoke(_code, MiniJson.JsonEncode(reward), reward);
        }
        #endregion

        #region Pause and exit
        public static void pauseGame()
        {
            Debug.Log("APPub: pause dialog shown");
        }

        // The publisher's exit dialog is confirmed: the app quits.
        public static void exitGame()
        {
            Debug.Log("APPub: exit dialog confirmed");
            Application.Quit();
        }
        #endregion
    }
}
