/*
 * Wraps an ad mediation SDK for the game. Start registers the singleton, initializes Payment and
 * Mediation, and inside Mediation's init callback loads the interstitial, video-interstitial,
 * reward-video and native ads. For players without no-ads or an active subscription it then shows
 * a splash ad. The static Show methods check whether an ad is ready, pass the SDK's result to the
 * caller's success or failure callback, and request a new ad after each attempt. Reward videos
 * also mute audio and set GameManager.watchingAd while they play. Interstitials return without a
 * callback for no-ads or subscribed players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    private DebugLogging logger = new DebugLogging(DebugLogging.DebugTypes.None);

    public static AdManager instance { get; private set; }

    private const string VIDEO_INTERVAL = "video_interval";
    public const string APP_ID = "YOUR_APP_ID";
    public const string CHANNEL_ID = "YOUR_CHANNEL_ID";
    private const int INTERVAL_VALUE = 60;

    private const string SPLASH_SLOTID = "YOUR_SPLASH_SLOT_ID";
    private const string BANNER_SLOTID = "";                        //no banner slot id!!!
    public const string INTERSTITIAL_FINISH_SLOTID = "YOUR_INTERSTITIAL_FINISH_SLOT_ID";
    public const string INTERSTITIAL_FOCUS_SLOTID = "YOUR_INTERSTITIAL_FOCUS_SLOT_ID";
    public const string INTERSTITIAL_PAUSE_SLOTID = "YOUR_INTERSTITIAL_PAUSE_SLOT_ID";

    private static event Action _rewardVideoADPresentComplete;
    private static event Action _interstitialADDismiss;
    static bool hasInit = false;

    /// <summary>
    /// Stores a DateTime in PlayerPrefs as a string, written and parsed in the current culture's
    /// default format. With no stored value the getter falls back to the current UTC time, so a
    /// fresh install reads as now.
    /// </summary>
    private static DateTime lastRewardTime
    {
        get
        {
            return DateTime.Parse(PlayerPrefs.GetString(VIDEO_INTERVAL, DateTime.UtcNow.ToString()));
        }
        set
        {
            PlayerPrefs.SetString(VIDEO_INTERVAL, value.ToString());
        }
    }

    private void Start()
    {
        // Unity's bool conversion treats a destroyed object as false, so a second AdManager throws
        // only while the first one still exists.
        if(instance)
        {
            throw new UnityException("Singleton instance already exists");
        }

        instance = this;

        Payment.Init("MediationConfiguration");
        // Everything in this lambda runs from Mediation.Init's callback, after initialization
        // reports back.
        Mediation.Init("MediationConfiguration", result =>
        {
            Mediation.InitInterstitial();
            Mediation.InitRewardVideo();

            // Two interstitials are loaded: one with an empty slot id and one with
            // Slot_ID_Interstitial_2 from the same MediationConfiguration.
            Mediation.LoadInterstitial(string.Empty);

            MediationConfiguration config = Mediation.GetProjectConfig("MediationConfiguration");
            Mediation.LoadInterstitial(config.Slot_ID_Interstitial_2);

            Mediation.InitVideoInterstitial();
            Mediation.LoadVideoInterstitial();

            Mediation.LoadRewardVideo();

            Mediation.InitNativeAd();

            // The splash is started only for players who have neither bought no-ads nor hold an
            // active subscription.
            if (!SaveData.GetNoAds() && !SaveData.IsSubscriptionActive())
                StartCoroutine(showSplash());
        });
    }

    private void log(string logMsg)
    {
        Debug.Log(logMsg);
    }
    
    IEnumerator showSplash()
    {
        // Waits 0.1 s before showing the splash. The wait runs as a coroutine on this component,
        // so destroying it or deactivating its GameObject first cancels the splash.
        yield return new WaitForSeconds(0.1f);
        Mediation.ShowSplash();
    }

    /// <summary>
    /// Shows a reward video if one is ready and otherwise reports failure at once. Either way
    /// another reward video is requested afterwards. Each callback is optional, and at most one of
    /// success or failure runs per call.
    /// </summary>
    public static void ShowVideoAd(Action successCallback, Action failedToShowAdCallback, Action userCancelledAdCallBack)
    {
        if (Mediation.IsRewardVideoVisible())
        {
            // These are set before the show call, so lastWatchAdEndTime holds the time the ad
            // started. The flag and the mute are undone in the result callback whatever the
            // result.
            GameManager.watchingAd = true;
            GameManager.lastWatchAdEndTime = Time.time;
            EventPush.trackRichEvent("ShowVideoAd", new Dictionary<string, string>());
            AudioController.MuteSound(true);
            Mediation.ShowRewardVideo(result =>
            {
                AudioController.MuteSound(false);
                GameManager.watchingAd = false;
                if (result)
                {
                    // A successful view adds one to the stored view count before the day-one check
                    // below reads it back.
                    SaveData.PlusVideoTimes(1);

                    DateTime firstIntoGame = SaveData.GetFirstIntoGame();
                    DateTime current = TimeValidator.Instance.GetRealTime();

                    // Compares only the calendar date and ignores time of day. With remote
                    // day1video at its default of 3, the third successful view on the first-play
                    // date fires day1video3. Later views don't fire it, because the count must
                    // equal the target exactly.
                    if (firstIntoGame.Year == current.Year && firstIntoGame.Month == current.Month && firstIntoGame.Day == current.Day)
                    {
                        int targetVideoTime = RemoteSettingsHandler.GetInt("day1video", 3);
                        if (SaveData.GetVideoTimes() == targetVideoTime)
                        {
                            EventPush.trackRichEvent(string.Format("day1video{0}", targetVideoTime), new Dictionary<string, string>());
                        }
                    }

                    if (successCallback != null)
                    {
                        successCallback.Invoke();
                    }
                }
                else
                {
                    if (failedToShowAdCallback != null)
                    {
                        failedToShowAdCallback.Invoke();
                    }
                }

                // Runs after either result, so a replacement reward video starts loading once this
                // one is used.
                RequestIncentivizedAd();
            }, null);
        }
        else
        {
            RequestIncentivizedAd();
            GameManager.watchingAd = false;
            if (failedToShowAdCallback != null)
            {
                failedToShowAdCallback.Invoke();
            }
        }
    }

    /// <summary>
    /// No-ads or subscribed players get an early return with no callback at all. When PlayerPrefs
    /// HasFPP equals 1, no ad is shown and AdShownCallback runs at once. Any other value, including
    /// 0 for a missing key, takes the normal interstitial path.
    /// </summary>
    public static void ShowIntersitialAd(string IntersitialSlotId, Action AdShownCallback = null, Action AdFailCallback = null, Action presentCb = null, InterstitialType type = InterstitialType.Normal)
    {
        if (SaveData.GetNoAds() || SaveData.IsSubscriptionActive())
        {
            return;
        }
        int hasFPP = PlayerPrefs.GetInt("HasFPP");
        if (hasFPP != 1)
        {
            ShowNormalInterstitial(IntersitialSlotId, AdShownCallback, AdFailCallback, presentCb);           
        }
        else
        {
            if (AdShownCallback != null)
            {
                AdShownCallback.Invoke();
            }
        }
    }

    /// <summary>
    /// A ready slot is shown and reloaded when it closes, and the SDK's finish flag chooses the
    /// shown or fail callback. A slot that isn't ready is asked to load, and the caller still gets
    /// AdShownCallback, so game flow continues without an ad. presentCb goes to the SDK unchanged.
    /// </summary>
    static void ShowNormalInterstitial(string IntersitialSlotId, Action AdShownCallback, Action AdFailCallback, Action presentCb)
    {
        if (Mediation.IsInterstitialVisible(IntersitialSlotId))
        {
            EventPush.trackRichEvent("ShowInterstitial", new Dictionary<string, string>());

            Mediation.ShowInterstitial(IntersitialSlotId, finish =>
            {
                // The slot is reloaded before either callback, so it starts loading again whether
                // or not the ad finished.
                Mediation.LoadInterstitial(IntersitialSlotId);
                if (finish)
                {
                    if (AdShownCallback != null)
                    {
                        AdShownCallback.Invoke();
                    }
                }
                else
                {
                    if (AdFailCallback != null)
                    {
                        AdFailCallback.Invoke();
                    }
                }
            }, presentCb);
        }
        else
        {
            Mediation.LoadInterstitial(IntersitialSlotId);
            if (AdShownCallback != null)
            {
                AdShownCallback.Invoke();
            }
        }
    }
    /// <summary>
    /// Works like ShowNormalInterstitial but with no readiness check. It always calls
    /// ShowVideoInterstitial, then reloads the video interstitial, which takes no slot id.
    /// </summary>
    static void ShowVideoInterstitial(string IntersitialSlotId, Action AdShownCallback, Action AdFailCallback, Action presentCb)
    {
        EventPush.trackRichEvent("ShowInterstitial", new Dictionary<string, string>());
        Mediation.ShowVideoInterstitial(IntersitialSlotId, finish =>
        {
            Mediation.LoadVideoInterstitial();
            if (finish)
            {
                if (AdShownCallback != null)
                {
                    AdShownCallback.Invoke();
                }
            }
            else
            {
                if (AdFailCallback != null)
                {
                    AdFailCallback.Invoke();
                }
            }
        },presentCb);
    }

    public static bool IncentivizedAdAvaialable()
    {
        return Mediation.IsRewardVideoVisible();
    }

    public static bool InterstitialAdAvailable(string IntersitialSlotId)
    {
        return Mediation.IsInterstitialVisible(IntersitialSlotId);
    }

    /// <summary>
    /// Returns the same reward-video readiness as IncentivizedAdAvaialable.
    /// </summary>
    public static bool HZInitialized()
    {
        return Mediation.IsRewardVideoVisible();
    }

    public static void RequestInterstitialAD(string IntersitialSlotId)
    {
        Mediation.LoadInterstitial(IntersitialSlotId);
    }

    public static void RequestIncentivizedAd()
    {
        Mediation.LoadRewardVideo();
    }

    public void ShowHeyzap()
    {
    }

    static IEnumerator FetchAdAfter(float seconds, int adType)
    {
        yield return new WaitForSeconds(seconds);
    }

    /// <summary>
    /// Writes the current UTC time under video_interval, in the format that lastRewardTime's getter
    /// parses.
    /// </summary>
    private void SetVideoInterval()
    {
        PlayerPrefs.SetString(VIDEO_INTERVAL, DateTime.UtcNow.ToString());

        string test = PlayerPrefs.GetString(VIDEO_INTERVAL, DateTime.UtcNow.ToString());
    }


}
