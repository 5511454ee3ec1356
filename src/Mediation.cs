/*
 * Forwards ad requests from the game either to KATrackingAD.KATracking or, through
 * AndroidJavaClass, to a Java ad wrapper class, and relays their callbacks to the public static
 * Action fields below. Init loads the config from Resources, starts KATracking with KA_ID and
 * KA_CHANNEL, and then creates a persistent GameObject carrying a Mediation component. That
 * component's OnEnable subscribes its handlers to KATracking events, and OnDisable removes them.
 * The Show methods store the caller's completion and shown callbacks in static fields, which the
 * handlers fire and then clear. Every ad call reads config, so Init has to run first.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

public class Mediation : MonoBehaviour
{
    /// <summary>
    /// Both Java class handles start null. The getters below create each one on first use and reuse
    /// it afterwards.
    /// </summary>
    static AndroidJavaClass unityPlayer = null;
    static AndroidJavaClass adUnityWrapper = null;

    /// <summary>
    /// GetProjectConfig replaces this object during Init. Every slot and position ID read by the ad
    /// calls comes from it.
    /// </summary>
    public static MediationConfiguration config = new MediationConfiguration();

    /// <summary>
    /// Init adds the caller's listener here and raises it with true itself. OnSdkInitSucceed and
    /// OnSdkInitFailed can raise it again.
    /// </summary>
    public static Action<bool> onSdkInit;
    public static Action onInterstitialLoaded;
    public static Action onInterstitialLoadFailed;
    public static Action onInterstitialPresented;
    public static Action onInterstitialClosed;
    public static Action onInterstitialClicked;
    public static Action onInterstitialClickClosed;

    public static Action onRewardVideoLoaded;
    public static Action onRewardVideoLoadFailed;
    public static Action onRewardVideoPresented;
    public static Action onRewardVideoSkipped;
    public static Action onRewardVideoFinished;

    public static Action onSplashAdClicked;
    public static Action onSplashAdClosed;
    public static Action onSplashPresented;
    public static Action onSplashPresentFailed;

    public static Action onBannerLoaded;
    public static Action onBannerPresented;

    /// <summary>
    /// Receives the raw native ad payload string, which NativeAdContainer splits on '|'.
    /// </summary>
    public static Action<string> onNativeAdLoaded;

    /// <summary>
    /// ShowNativeAd raises this only when the wrapper reports a native ad ready. NativeAdContainer
    /// subscribes its display handler here.
    /// </summary>
    public static Action<AdsPositions> showNativeAd;

    /// <summary>
    /// Holds only the listener from the latest ShowRewardVideo call, because that call nulls the
    /// field before adding to it. The reward handlers fire it and then clear it.
    /// </summary>
    public static event RewardVideoComplete onCompleteEvent;
    public static event RewardVideoComplete onInterstitialCompleteEvent;

    /// <summary>
    /// Name under which the persistent callback object is created and searched for.
    /// </summary>
    private const string ObJ_NAME = "MEDIATION_UNDESTROY_GAMEOBJECT";

    static AndroidJavaClass getADUnityWrapper()
    {
        if (adUnityWrapper == null)
        {
            adUnityWrapper = new AndroidJavaClass("com.easy.ad.AdUnityWrapper");
        }
        return adUnityWrapper;
    }

    static AndroidJavaClass getUnityPlayer()
    {
        if (unityPlayer == null)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        return unityPlayer;
    }

    static AndroidJavaObject getCurrentActivity()
    {
        AndroidJavaObject ajo = getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
        return ajo;
    }

    void Awake()
    {

    }
    
    

    void Start()
    {

    }

    /// <summary>
    /// Subscription follows the enable state, so handlers receive KATracking events only while the
    /// created object is active.
    /// </summary>
    void OnEnable()
    {
        SetupDelegates();
    }

    void Update()
    {
    }

    void OnDisable()
    {
        RemoveDelegates();
    }
    /// <summary>
    /// 初始化广告服务
    /// </summary>
    public static void Init(string assetpath, Action<bool> callback)
    {
        if(callback!=null)
        {
            onSdkInit += callback;
        }

        GetProjectConfig(assetpath);

        KATrackingAD.KATracking.init(config.KA_ID, config.KA_CHANNEL);
        if (onSdkInit!=null)
        {
            onSdkInit(true);
        }
        CreateDelegateObj();
    }

    /// <summary>
    /// Raises onSdkInit with true here, or false in OnSdkInitFailed, on every invocation, so
    /// listeners can receive more than one result.
    /// </summary>
    public void OnSdkInitSucceed()
    {
        if(onSdkInit!=null)
        {
            onSdkInit(true);
        }
    }

    public void OnSdkInitFailed()
    {
        if (onSdkInit != null)
        {
            onSdkInit(false);
        }
    }

    /// <summary>
    /// Each Init* method passes the matching Position_ID field from config to the Java wrapper, and
    /// empty IDs are passed through unchanged.
    /// </summary>
    public static void InitInterstitial()
    {
        getADUnityWrapper().CallStatic("initInterstitial", config.Position_ID_Interstitial);
    }

    public static void InitVideoInterstitial()
    {
        getADUnityWrapper().CallStatic("initVideoInterstitial", config.Position_ID_Video_Interstitial);
    }

    public static void InitRewardVideo()
    {
        getADUnityWrapper().CallStatic("initRewardVideo", config.Position_ID_RewardVideo);
    }

    public static void InitNativeAd()
    {
       getADUnityWrapper().CallStatic("initNativeAd", config.Position_ID_Native);
    }

    public void InitBanner()
    {
    }

    /// <summary>
    /// An empty slotID selects Slot_ID_Interstitial_1. A null slotID does not equal string.Empty
    /// and is passed on as null.
    /// </summary>
    public static void LoadInterstitial(string slotID)
    {
        GetMethodInfo();
        if(slotID==string.Empty)
        {
            KATrackingAD.KATracking.loadInterstitial(config.Slot_ID_Interstitial_1);
        }
        else
        {
            KATrackingAD.KATracking.loadInterstitial(slotID);
        }
    }

    public static void LoadVideoInterstitial()
    {
        getADUnityWrapper().CallStatic("loadVideoInterstitial", config.Position_ID_Video_Interstitial);
    }

    /// <summary>
    /// Asks the Java wrapper directly. This check is separate from the KATracking availability
    /// check that ShowInterstitial uses.
    /// </summary>
    public static bool IsVideoInterstitialAvailable()
    {
      return getADUnityWrapper().CallStatic<bool> ("isVideoInterstitialReady");
    }

    public static bool IsInterstitialVisible(string slotID)
    {
        GetMethodInfo();

        return KATrackingAD.KATracking.isInterstitialAvaliable(slotID);
    }

    public static void ShowSplash()
    {
        GetMethodInfo();
        KATrackingAD.KATracking.showSplash(config.Slot_ID_Splash);
    }

    /// <summary>
    /// Callbacks are replaced, not added. A non-null onInterstitialCompleted discards any earlier
    /// completion listener, and showCallback overwrites onInterstitialPresented. Passing null keeps
    /// whatever an earlier call stored.
    /// </summary>
    public static void ShowInterstitial(string slotID,RewardVideoComplete onInterstitialCompleted = null, Action showCallback= null)
    {
        GetMethodInfo();

        if(onInterstitialCompleted!=null)
        {
            onInterstitialCompleteEvent = null;
            onInterstitialCompleteEvent += onInterstitialCompleted;
        }

        if(showCallback!=null)
        {
            onInterstitialPresented=null;
            onInterstitialPresented = showCallback;
        }
        

       // When the slot has no ad ready, this only starts a load and shows nothing. The stored
       // callbacks stay in place until a later presentation or dismiss fires them.
       if(slotID==string.Empty)
        {
            if (KATrackingAD.KATracking.isInterstitialAvaliable(config.Slot_ID_Interstitial_1))
            {
                KATrackingAD.KATracking.showInterstitial(config.Slot_ID_Interstitial_1);
            }
            else
            {
                KATrackingAD.KATracking.loadInterstitial(config.Slot_ID_Interstitial_1);
            }
        }
        else
        {
            if (KATrackingAD.KATracking.isInterstitialAvaliable(slotID))
            {
                KATrackingAD.KATracking.showInterstitial(slotID);
            }
            else
            {
                KATrackingAD.KATracking.loadInterstitial(slotID);
            }
        }
    }

    public static void ShowVideoInterstitial(string slotID ,RewardVideoComplete onInterstitialCompleted = null, Action showCallback = null)
    {
        GetMethodInfo();

        if (onInterstitialCompleted != null)
        {
            onInterstitialCompleteEvent = null;
            onInterstitialCompleteEvent += onInterstitialCompleted;
        }

        if (showCallback != null)
        {
            onInterstitialPresented = null;
            onInterstitialPresented = showCallback;
        }

        // Shows through the Java wrapper without checking IsVideoInterstitialAvailable, and slotID
        // is not passed on.
        getADUnityWrapper().CallStatic("showVideoInterstitial");
    }

    public static void ShowBanner()
    {
        GetMethodInfo();
        KATrackingAD.KATracking.showBanner(config.Slot_ID_Banner);
    }

    public static void HideBanner()
    {
        GetMethodInfo();
        KATrackingAD.KATracking.hideBanner(config.Slot_ID_Banner);
    }

    public static void LoadRewardVideo()
    {
        GetMethodInfo();
    }

    public static bool IsRewardVideoVisible()
    {
        GetMethodInfo();
        return KATrackingAD.KATracking.isRewardVideoADAvaliable();
    }

    /// <summary>
    /// videoCompleted becomes the only completion listener. It later receives true for a completed
    /// view, or false for a failure or skip.
    /// </summary>
    public static void ShowRewardVideo(RewardVideoComplete videoCompleted, Action videoShown = null)
    {
        GetMethodInfo();

        if (videoCompleted != null)
        {
            onCompleteEvent = null;
            onCompleteEvent += videoCompleted;
        }

        if(videoShown!=null)
        {
            onRewardVideoPresented = null;
            onRewardVideoPresented = videoShown;
        }

        KATrackingAD.KATracking.showRewardVideoAD();
    }

    /// <summary>
    /// Creates the callback host once and keeps it across scene loads. Adding the component
    /// triggers its OnEnable, which subscribes the KATracking handlers.
    /// </summary>
    static void CreateDelegateObj()
    {
        GameObject go = GameObject.Find(ObJ_NAME);
        if (go == null)
        {
            GameObject newgo = new GameObject(ObJ_NAME);
            newgo.AddComponent<Mediation>();
            DontDestroyOnLoad(newgo);
        }
        else
        {
            throw new Exception("Already have Mediation Gameobject");
        }
    }

    /// <summary>
    /// Each += here has a matching -= in RemoveDelegates. A handler added to only one of the two
    /// lists stays subscribed after disable, or is never removed.
    /// </summary>
    void SetupDelegates()
    {
        KATrackingAD.KATracking.interstitialADLoadSuccess += interstitialLoadSuccess;
        KATrackingAD.KATracking.interstitialADClick += interstitialADClick;
        KATrackingAD.KATracking.interstitialADLoadFail += interstitialLoadFailed;
        KATrackingAD.KATracking.interstitialADPresent += interstitialADPresent;
        KATrackingAD.KATracking.interstitialADDismiss += interstitialADDismiss;
        KATrackingAD.KATracking.splashADClick += splashADClick;
        KATrackingAD.KATracking.splashADDismiss += splashDismiss;
        KATrackingAD.KATracking.splashPresentFail += splashPresentFail;
        KATrackingAD.KATracking.splashPresentSuccess += splashPresentSuccess;
        KATrackingAD.KATracking.rewardVideoADPresentComplete += rewardVideoPresentComplete;
        KATrackingAD.KATracking.rewardVideoADPresentFail += rewardVideoADPresentFail;
        KATrackingAD.KATracking.rewardVideoADPresentSkip += rewardVideoADPresentSkip;
        KATrackingAD.KATracking.rewardVideoADPresentSuccess += rewardVideoADPresentSuccess;
        KATrackingAD.KATracking.bannerPresentScreen += bannerBeClicked;
        KATrackingAD.KATracking.bannerLoadFailed += bannerLoadFailed;
        KATrackingAD.KATracking.bannerLoadComplete += bannerLoadComplete;
        KATrackingAD.KATracking.bannerPresentScreenDismissed += bannerPresentScreenDismissed;
    }

    void RemoveDelegates()
    {
        KATrackingAD.KATracking.interstitialADLoadSuccess -= interstitialLoadSuccess;
        KATrackingAD.KATracking.interstitialADClick -= interstitialADClick;
        KATrackingAD.KATracking.interstitialADLoadFail -= interstitialLoadFailed;
        KATrackingAD.KATracking.interstitialADPresent -= interstitialADPresent;
        KATrackingAD.KATracking.interstitialADDismiss -= interstitialADDismiss;
        KATrackingAD.KATracking.splashADClick -= splashADClick;
        KATrackingAD.KATracking.splashADDismiss -= splashDismiss;
        KATrackingAD.KATracking.splashPresentFail -= splashPresentFail;
        KATrackingAD.KATracking.splashPresentSuccess -= splashPresentSuccess;
        KATrackingAD.KATracking.rewardVideoADPresentComplete -= rewardVideoPresentComplete;
        KATrackingAD.KATracking.rewardVideoADPresentFail -= rewardVideoADPresentFail;
        KATrackingAD.KATracking.rewardVideoADPresentSkip -= rewardVideoADPresentSkip;
        KATrackingAD.KATracking.rewardVideoADPresentSuccess -= rewardVideoADPresentSuccess;
        KATrackingAD.KATracking.bannerPresentScreen -= bannerBeClicked;
        KATrackingAD.KATracking.bannerLoadFailed -= bannerLoadFailed;
        KATrackingAD.KATracking.bannerLoadComplete -= bannerLoadComplete;
        KATrackingAD.KATracking.bannerPresentScreenDismissed -= bannerPresentScreenDismissed;
    }

    /// <summary>
    /// Each handler logs its own name through GetMethodInfo and then forwards to a public static
    /// field. The slotID and reason arguments are not forwarded.
    /// </summary>
    void interstitialLoadSuccess(string slotID)
    {
        GetMethodInfo();
        if(onInterstitialLoaded!=null)
        {
            onInterstitialLoaded();
        }
    }

    void interstitialADClick(string slotID)
    {
        GetMethodInfo();

        InvokeDelegate(onInterstitialClicked);
    }

    void interstitialLoadFailed(string slotID, string reason)
    {
        GetMethodInfo();

        InvokeDelegate(onInterstitialLoadFailed);
    }

    void interstitialADPresent(string slotID)
    {
        GetMethodInfo();

       InvokeDelegate(onInterstitialPresented);
    }

    void interstitialADNonRewarded(string slotID)
    {
        GetMethodInfo();

        if (onInterstitialCompleteEvent != null)
        {
            onInterstitialCompleteEvent(false);
        }
        clear_event(ref onInterstitialCompleteEvent);
    }

    /// <summary>
    /// A dismiss counts as completion: the stored listener gets true and clear_event then empties
    /// the field, so it fires once per ShowInterstitial call.
    /// </summary>
    void interstitialADDismiss(string slotID)
    {
        GetMethodInfo();

        if (onInterstitialCompleteEvent != null)
        {
            onInterstitialCompleteEvent(true);
        }
        clear_event(ref onInterstitialCompleteEvent);
    }

    void splashADClick(string slotID)
    {
        GetMethodInfo();

        if(onSplashAdClicked!=null)
        {
            onSplashAdClicked();
            // Removing the delegate from itself leaves null, so splash click listeners run once
            // and must be added again.
            onSplashAdClicked = (Action)Delegate.RemoveAll(onSplashAdClicked, onSplashAdClicked);
        }
    }

    void splashDismiss(string slotID)
    {
        GetMethodInfo();

        // Unlike the click handler, the close and present-failure listeners stay subscribed after
        // they fire.
        if(onSplashAdClosed!=null)
        {
            onSplashAdClosed();
        }
    }

    void splashPresentFail(string slotID,string reason)
    {
        GetMethodInfo();

        if(onSplashPresentFailed!=null)
        {
            onSplashPresentFailed();
        }
    }

    void splashPresentSuccess(string slotID)
    {
        GetMethodInfo();


    }

    /// <summary>
    /// All three reward outcomes share one listener: completion passes true, failure or skip passes
    /// false, and each clears the listener afterwards. Only the first outcome reported after a show
    /// reaches it.
    /// </summary>
    void rewardVideoPresentComplete()
    {
        GetMethodInfo();

        if(onCompleteEvent!=null)
        {
            onCompleteEvent(true);
        }
        clear_event(ref onCompleteEvent);
    }

    void rewardVideoADPresentFail(string reason)
    {
        GetMethodInfo();

		if(onCompleteEvent!=null)
        {
            onCompleteEvent(false);
        }
        clear_event(ref onCompleteEvent);
    }

    void rewardVideoADPresentSkip()
    {
        GetMethodInfo();

		if(onCompleteEvent!=null)
        {
            onCompleteEvent(false);
        }
        clear_event(ref onCompleteEvent);
    }

    /// <summary>
    /// onRewardVideoPresented is not cleared here, so a shown callback stays until the next
    /// ShowRewardVideo replaces it.
    /// </summary>
    void rewardVideoADPresentSuccess()
    {
        GetMethodInfo();
        if(onRewardVideoPresented!=null)
        {
            onRewardVideoPresented();
        }

    }

    void bannerBeClicked(string slotID)
    {
        GetMethodInfo();
    }

    void bannerLoadFailed(string slotID,string reason)
    {
        GetMethodInfo();
    }

    void bannerLoadComplete(string slotID)
    {
        GetMethodInfo();
    }

    void bannerPresentScreenDismissed(string slotID)
    {
        GetMethodInfo();
    }

    /// <summary>
    /// Loads from a Resources path, so assetPath is relative to a Resources folder and has no
    /// extension. A missing asset, or one of the wrong type, leaves config null and throws.
    /// </summary>
    public static MediationConfiguration GetProjectConfig(string assetPath)
    {
        config = Resources.Load<MediationConfiguration>(assetPath);

        if (config==null)
        {
            throw new System.SystemException("Failed to load project config file:" + assetPath);
        }

        return config;
    }

    /// <summary>
    /// Runs the action only when it has listeners; a null action is ignored.
    /// </summary>
    static void InvokeDelegate(Action action)
    {
        if(action!=null)
        {
            action();
            Delegate[] delegates = action.GetInvocationList();
            foreach (Delegate dl in delegates)
            {
                action -= dl as Action;
            }
        }
    }

    /// <summary>
    /// Logs each subscriber's method name and removes it from the event.
    /// </summary>
    static void clear_event(ref RewardVideoComplete clearEvent)
    {
        if (clearEvent != null)
        {
            Delegate[] delegates = clearEvent.GetInvocationList();
            foreach (Delegate dl in delegates)
            {
                // Reads Delegate.Method and then MethodInfo.Name through reflection, so the log
                // shows each subscriber's method name.
                object objMethod = dl.GetType().GetProperty("Method").GetValue(dl, null);
                string objName = (string)objMethod.GetType().GetProperty("Name").GetValue(objMethod, null);

                UnityEngine.Debug.Log(objName);

                clearEvent -= dl as RewardVideoComplete;
            }
        }
    }

    public static string GetMethodInfo()
    {
        string info = "Method Called:";
        // Frame 0 is GetMethodInfo itself and frame 1 is its caller. Called from ShowBanner, for
        // example, the log reads "Method Called:Mediation->ShowBanner".
        StackTrace st = new StackTrace(true);
        MethodBase mb = st.GetFrame(1).GetMethod();

        info += mb.DeclaringType.FullName + "->";
        info += mb.Name;

        UnityEngine.Debug.Log(info);

        return info;
    }

    public static bool IsNativeAdAvailable()
    {
        return (getADUnityWrapper().CallStatic<bool>("isNativeAdReady"));
    }

    public void OnNativeAdLoaded(string param)
    {
        if (onNativeAdLoaded == null)
        {
            return;
        }
        onNativeAdLoaded(param);
    }

    /// <summary>
    /// If the wrapper has no ad ready, nothing is shown and InitNativeAd requests one. If an ad is
    /// ready but nothing subscribes to showNativeAd, the call does nothing.
    /// </summary>
    public static void ShowNativeAd(AdsPositions type)
    {
        if (IsNativeAdAvailable())
        {
            if (showNativeAd == null)
            {
                return;
            }
            showNativeAd(type);
            return;
        }
        InitNativeAd();
    }

    /// <summary>
    /// Tells the Java wrapper the ad is on screen. NativeAdContainer calls this after making its
    /// container visible.
    /// </summary>
    public static void OnNativeAdShown()
    {
        getADUnityWrapper().CallStatic("showNativeAd");
    }

    /// <summary>
    /// NativeAdContainer calls this from its ad button before requesting the next ad.
    /// </summary>
    public static void OnNativeAdClicked()
    {
        getADUnityWrapper().CallStatic("onNativeAdClicked");
    }
}
