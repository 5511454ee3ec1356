// Stand-in for the KATracking ad network SDK: after init a reward video is ready (the SDK preloads it, and again
// after each show); a load fills an interstitial slot; a show presents at once and ends on the next frame, the
// way the native plug-in answers later. Tests steer it with StandInNextVideoResult and StandInNoFill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KATrackingAD
{
    public enum StandInVideoResult
    {
        Complete,
        Fail,
        Skip
    }

    public class KATracking
    {
        public static event Action<string> interstitialADLoadSuccess;
        public static event Action<string, string> interstitialADLoadFail;
        public static event Action<string> interstitialADClick;
        public static event Action<string> interstitialADPresent;
        public static event Action<string> interstitialADDismiss;
        public static event Action<string> splashADClick;
        public static event Action<string> splashADDismiss;
        public static event Action<string, string> splashPresentFail;
        public static event Action<string> splashPresentSuccess;
        public static event Action rewardVideoADPresentComplete;
        public static event Action<string> rewardVideoADPresentFail;
        public static event Action rewardVideoADPresentSkip;
        public static event Action rewardVideoADPresentSuccess;
        public static event Action<string> bannerPresentScreen;
        public static event Action<string, string> bannerLoadFailed;
        public static event Action<string> bannerLoadComplete;
        public static event Action<string> bannerPresentScreenDismissed;

        // Test hook: how the next reward video ends; it goes back to Complete after each show.
        public static StandInVideoResult StandInNextVideoResult = StandInVideoResult.Complete;

        private static bool noFill;
        private static bool initialised;
        private static string channelID = string.Empty;
        private static bool rewardVideoReady;
        private static readonly HashSet<string> readyInterstitials = new HashSet<string>();
        private static readonly HashSet<string> bannersShown = new HashSet<string>();
        private static NativeCallbacks callbacks;

        // Test hook: the network has no ads to give; loaded ads are dropped and loads fail until set back.
        public static bool StandInNoFill
        {
            get { return noFill; }
            set
            {
                noFill = value;
                if (noFill)
                    readyInterstitials.Clear();
                rewardVideoReady = initialised && !noFill;
            }
        }

        public static void init(string _appID, string _channelID)
        {
            initialised = true;
            channelID = _channelID ?? string.Empty;
            rewardVideoReady = !noFill;
            Debug.Log("KATracking: init app " + _appID + ", channel " + channelID);
        }

        public static string getChannelID()
        {
            return channelID;
        }

        #region Interstitial
        public static void loadInterstitial(string _slotID)
        {
            Later(() =>
            {
                if (!initialised || noFill)
                {
                    interstitialADLoadFail?.Invoke(_slotID, initialised ? "no fill" : "sdk not initialised");
                    return;
                }
                readyInterstitials.Add(_slotID);
                interstitialADLoadSuccess?.Invoke(_slotID);
            });
        }

        public static bool isInterstitialAvaliable(string _slotID)
        {
            return readyInterstitials.Contains(_slotID);
        }

        public static void showInterstitial(string _slotID)
        {
            if (!readyInterstitials.Remove(_slotID))
            {
                Debug.Log("KATracking: no interstitial loaded in slot " + _slotID);
                return;
            }
            interstitialADPresent?.Invoke(_slotID);
            Later(() => interstitialADDismiss?.Invoke(_slotID));
        }
        #endregion

        #region Splash and banner
        public static void showSplash(string _slotID)
        {
            if (!initialised || noFill)
            {
                Later(() => splashPresentFail?.Invoke(_slotID, initialised ? "no fill" : "sdk not initialised"));
                return;
            }
            splashPresentSuccess?.Invoke(_slotID);
            Later(() => splashADDismiss?.Invoke(_slotID));
        }

        public static void showBanner(string _slotID)
        {
            Later(() =>
            {
                if (!initialised || noFill)
                {
                    bannerLoadFailed?.Invoke(_slotID, initialised ? "no fill" : "sdk not initialised");
                    return;
                }
                bannersShown.Add(_slotID);
                bannerLoadComplete?.Invoke(_slotID);
            });
        }

        public static void hideBanner(string _slotID)
        {
            bannersShown.Remove(_slotID);
        }
        #endregion

        #region Reward video
        public static bool isRewardVideoADAvaliable()
        {
            return rewardVideoReady;
        }

        public static void showRewardVideoAD()
        {
            StandInVideoResult result = StandInNextVideoResult;
            StandInNextVideoResult = StandInVideoResult.Complete;
            if (!rewardVideoReady || result == StandInVideoResult.Fail)
            {
                string reason = rewardVideoReady ? "video failed to play" : "no video loaded";
                rewardVideoReady = initialised && !noFill;
                Later(() => rewardVideoADPresentFail?.Invoke(reason));
                return;
            }
            rewardVideoReady = false;
            rewardVideoADPresentSuccess?.Invoke();
            Later(() =>
            {
                // The next video is preloaded as this one closes.
                rewardVideoReady = !noFill;
                if (result == StandInVideoResult.Skip)
                    rewardVideoADPresentSkip?.Invoke();
                else
                    rewardVideoADPresentComplete?.Invoke();
            });
        }
        #endregion

        #region Native plug-in answers
        // The plug-in answers on a later frame; its answers run in this object's Update.
        private static void Later(Action _answer)
        {
            if (callbacks == null)
            {
                GameObject holder = new GameObject("KATracking");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                callbacks = holder.AddComponent<NativeCallbacks>();
            }
            callbacks.pending.Add(_answer);
        }

        internal class NativeCallbacks : MonoBehaviour
        {
            internal List<Action> pending = new List<Action>();

            void Update()
            {
                List<Action> due = pending;
                pending = new List<Action>();
                foreach (Action answer in due)
                    answer();
            }
        }
        #endregion
    }
}
