using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using KATrackingAD;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// A player past the tutorial with five games played; the remote-settings tests start from it.
    /// </summary>
    const string Played = "{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1,\"GamesPlayed\":5}}";

    static void Start(string _prefs = Scene.TutorialDone)
    {
        Scene.Start(_prefs);
        // Gives the start-up work 0.3 seconds of frames before the test goes on.
        Scene.Frames(0.3f);
    }

    static string ShowVideo()
    {
        string result = null;
        // result keeps the name of the callback that ran, or stays null if none ran within the 0.1
        // seconds below.
        AdManager.ShowVideoAd(() => result = "success", () => result = "failed", () => result = "cancelled");
        Scene.Frames(0.1f);
        return result;
    }

    [Fact]
    public void StartUpLoadsEveryAdAndShowsTheSplashUnlessNoAds()
    {
        int splashes = 0;
        Action closed = () => splashes++;
        // The handler is added before Start so the splash shown during start-up is counted.
        Mediation.onSplashAdClosed += closed;
        try
        {
            Start();
            Assert.True(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_1"));
            Assert.True(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_2"));
            Assert.True(AdManager.IncentivizedAdAvaialable());
            Assert.True(Mediation.IsNativeAdAvailable());
            // After start-up both interstitial slots, the rewarded video and the native ad must
            // all be loaded, and the splash must have closed once.
            Assert.Equal(1, splashes);

            AdManager first = AdManager.instance;
            // A second AdManager must log the singleton error through FrameLoop.Errors and leave
            // the first instance in place.
            new GameObject("SecondAdManager").AddComponent<AdManager>();
            Scene.Frames(0.1f);
            Assert.Contains(FrameLoop.Errors, e => e.Message == "Singleton instance already exists");
            Assert.Same(first, AdManager.instance);

            // With No_Ads saved the count stays at 1, so no splash is shown.
            Start("{\"ints\":{\"ftueComplete\":1,\"No_Ads\":1}}");
            Assert.Equal(1, splashes);
        }
        finally { Mediation.onSplashAdClosed -= closed; }
    }

    [Fact]
    public void RewardedVideoMutesTheSoundPaysAndHasTheNextReady()
    {
        Start();
        string result = null;
        AdManager.ShowVideoAd(() => result = "success", () => result = "failed", null);
        // The sound is muted and the watchingAd flag set while the video plays; both are undone
        // when it ends 0.1 seconds later.
        Assert.True(AudioController.IsSoundMuted());
        Assert.True(GameManager.watchingAd);
        Scene.Frames(0.1f);
        Assert.Equal("success", result);
        Assert.False(AudioController.IsSoundMuted());
        Assert.False(GameManager.watchingAd);
        Assert.Equal(1, SaveData.GetVideoTimes());
        // The next rewarded video must be loaded again straight after one is shown.
        Assert.True(AdManager.IncentivizedAdAvaialable());

        // A later video with no handler of its own does not pay through the earlier one
        Mediation.ShowRewardVideo(null);
        Scene.Frames(0.1f);
        Assert.Equal(1, SaveData.GetVideoTimes());
    }

    [Fact]
    public void FailedSkippedOrMissingVideosTakeTheFailureCallback()
    {
        Start();
        KATracking.StandInNextVideoResult = StandInVideoResult.Fail;
        // A failed video and a skipped one both take the failure callback, and neither counts as
        // watched.
        Assert.Equal("failed", ShowVideo());
        KATracking.StandInNextVideoResult = StandInVideoResult.Skip;
        Assert.Equal("failed", ShowVideo());
        Assert.False(AudioController.IsSoundMuted());
        Assert.Equal(0, SaveData.GetVideoTimes());
        try
        {
            KATracking.StandInNoFill = true;
            string result = null;
            // With no fill the failure callback must run at once; result is checked without
            // advancing any frames.
            AdManager.ShowVideoAd(() => result = "success", () => result = "failed", null);
            Assert.Equal("failed", result);
            Assert.False(AudioController.IsSoundMuted());
        }
        finally { KATracking.StandInNoFill = false; }
    }

    [Fact]
    public void InterstitialShowsAReadySlotThenReloadsIt()
    {
        Start();
        int presented = 0, shown = 0;
        AdManager.ShowIntersitialAd("YOUR_INTERSTITIAL_SLOT_ID_2", () => shown++, null, () => presented++);
        // The presented callback runs at once, and the slot is empty while the ad is on screen.
        Assert.Equal(1, presented);
        Assert.False(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_2"));
        Scene.Frames(0.1f);
        Assert.Equal(1, shown);
        // After the ad ends, shown has run and the slot is loaded again.
        Assert.True(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_2"));
    }

    [Fact]
    public void TheEmptySlotIsSlotOneAndFppOrNoAdsSkipTheInterstitial()
    {
        Start();
        bool? finished = null;
        // An empty slot name must use slot 1, which is then empty until the ad finishes with true.
        Mediation.ShowInterstitial(string.Empty, _finish => finished = _finish);
        Assert.False(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_1"));
        Scene.Frames(0.1f);
        Assert.True(finished);
        // A call with no callback must also work, and slot 1 is loaded again afterwards.
        Mediation.ShowInterstitial(string.Empty);
        Scene.Frames(0.1f);
        Assert.True(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_1"));

        int shown = 0;
        PlayerPrefs.SetInt("HasFPP", 1);
        // With HasFPP set, the callback runs at once and the slot stays loaded, so no ad was used.
        AdManager.ShowIntersitialAd("YOUR_INTERSTITIAL_SLOT_ID_1", () => shown++);
        Assert.Equal(1, shown);
        Assert.True(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_1"));
        PlayerPrefs.SetInt(SaveData.NO_ADS, 1);
        AdManager.ShowIntersitialAd("YOUR_INTERSTITIAL_SLOT_ID_1", () => shown++);
        // With No_Ads set, the callback does not run at all and shown stays 1.
        Assert.Equal(1, shown);
    }

    // The plug-in's native ad string; its images come in the background (up to a second).
    static GameObject NativeAd(string _layout)
    {
        string icon = Path.GetTempFileName();
        File.WriteAllText(icon, "image");
        // The layout fields are separated by "|"; each ICON is replaced by a file URL of a
        // temporary file, so the image is loaded from disk.
        Scene.Run("Mediation.OnNativeAdLoaded " + _layout.Replace("ICON", "file://" + icon));
        // The native ad is found by name under the parent of the first panel.
        GameObject ad = SceneBuilder.panels[0].transform.parent.Find("NativeAd").gameObject;
        string image = _layout[0] == '1' ? "WebAdContainer/AdImage" : "AppAdContainer/Icon";
        // Polls up to 100 times, sleeping 10 ms and running 0.05 seconds of frames each time,
        // until the image has a sprite; after that it returns the ad even if the sprite is still
        // null.
        for (int i = 0; i < 100 && Part<Image>(ad, image).sprite == null; i++)
        {
            Thread.Sleep(10);
            Scene.Frames(0.05f);
        }
        return ad;
    }

    static T Part<T>(GameObject _ad, string _path) where T : Component
    {
        // Find returns null for a wrong path, so the GetComponent call then throws
        // NullReferenceException.
        return _ad.transform.Find(_path).GetComponent<T>();
    }

    [Fact]
    public void NativeAdFillsTheAppLayoutShowsItAndCloses()
    {
        Start();
        int shown = 0;
        Action onShown = () => shown++;
        NativeAdContainer.OnNativeShown += onShown;
        try
        {
            // A first field of 0 selects the app layout; in this test the last field 0 gives the
            // install label that is checked below.
            GameObject ad = NativeAd("0|ICON|Ghost Run|Run from ghosts|0");
            Assert.True(ad.transform.Find("AppAdContainer").gameObject.activeSelf);
            Assert.False(ad.transform.Find("WebAdContainer").gameObject.activeSelf);
            Assert.NotNull(Part<Image>(ad, "AppAdContainer/Icon").sprite);

            Scene.Run("Mediation.ShowNativeAd PauseInterstitial");
            // Showing the ad raises OnNativeShown once and puts its name, description and install
            // label on the screen.
            Assert.Equal(1, shown);
            string screen = Scene.Screen();
            Assert.Contains("[NativeAd]", screen);
            Assert.Contains("Name: Ghost Run", screen);
            Assert.Contains("Description: Run from ghosts", screen);
            Assert.Contains("InstallStatus: 点击安装", screen);

            Part<Button>(ad, "AppAdContainer/ButtonClose").onClick.Invoke();
            Assert.False(ad.activeSelf);
            // Closing hides the ad, and a native ad is available again afterwards.
            Assert.True(Mediation.IsNativeAdAvailable());
        }
        finally { NativeAdContainer.OnNativeShown -= onShown; }
    }

    [Fact]
    public void NativeStringsPickTheLayoutAndTheSchemeDecidesTheShow()
    {
        Start();
        GameObject ad = NativeAd("0|ICON|App|Text|1");
        // With a last field of 1 the app layout shows the other install label.
        Assert.Equal("查看详情", Part<Text>(ad, "AppAdContainer/InstallStatus").text);

        // A first field of 1 selects the web layout, whose AdImage is filled from the last field.
        ad = NativeAd("1|ICON|Web|Web text|ICON");
        Assert.True(ad.transform.Find("WebAdContainer").gameObject.activeSelf);
        Assert.False(ad.transform.Find("AppAdContainer").gameObject.activeSelf);
        Assert.Equal("Web", Part<Text>(ad, "WebAdContainer/Name").text);
        Assert.NotNull(Part<Image>(ad, "WebAdContainer/AdImage").sprite);

        Scene.Run("Mediation.ShowNativeAd GameOverDoubleReward");
        // With the remote setting at its default of 0, the GameOverDoubleReward show keeps the ad
        // hidden.
        Assert.False(ad.activeSelf);
        try
        {
            // Setting the value to 5 lets the same show display the ad, which uses it up; the
            // finally block sets the value back to 0.
            Scene.Run("ThirdPartyRemoteSettings.OnRemoteSettingUpdated 5");
            Scene.Run("Mediation.ShowNativeAd GameOverDoubleReward");
            Assert.True(ad.activeSelf);
            Assert.False(Mediation.IsNativeAdAvailable());
            // On the web layout the whole container is the button, and clicking it hides the ad.
            Part<Button>(ad, "WebAdContainer").onClick.Invoke();
            Assert.False(ad.activeSelf);
        }
        finally { Scene.Run("ThirdPartyRemoteSettings.OnRemoteSettingUpdated 0"); }
    }

    [Fact]
    public void RemoteSettingsSetTheAdCooldownAndShowTheEventsButton()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"Ad_Cooldown\": 30, \"Events_Switch\": 1}");
        int forwarded = 0;
        RemoteSettingHandler.OnUpdated forward = () => forwarded++;
        RemoteSettingHandler.OnRemoteSettingsUpdated += forward;
        // The settings file must be named before Start, because Ad_Cooldown and Events_Switch are
        // expected to be applied while the game starts.
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", file);
        try
        {
            Start(Played);
            Assert.Equal(30f, GameManager.Instance.adCooldown);
            Assert.True(GameManager.eventsActive);
            // The forwarded handler runs once for that update.
            Assert.Equal(1, forwarded);
            Scene.Run("UI_Splash.ProceedToGame");
            Assert.Contains("eventsButton: Events", Scene.Screen());

            // The last ad was 40 seconds ago, past the 30-second remote cooldown, so CheckForAd
            // must show the slot 2 interstitial, leaving it unloaded right after.
            GameManager.previousAdWatchTime = DateTime.Now.AddSeconds(-40);
            Scene.Run("GameManager.CheckForAd");
            Assert.False(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_2"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", null);
            RemoteSettingHandler.OnRemoteSettingsUpdated -= forward;
        }
    }

    [Fact]
    public void WithoutRemoteValuesTheDefaultsHold()
    {
        Start(Played);
        Assert.Equal(90f, GameManager.Instance.adCooldown);
        Assert.False(GameManager.eventsActive);
        // With no remote value, GetInt returns the default passed in, 7.
        Assert.Equal(7, RemoteSettingsHandler.GetInt(RemoteSettingsHandler.EventsSwitch, 7));
        Scene.Run("UI_Splash.ProceedToGame");
        Assert.DoesNotContain("eventsButton", Scene.Screen());

        // Against the default 90-second cooldown, 40 seconds is too soon, so no ad is shown and
        // slot 2 stays loaded.
        GameManager.previousAdWatchTime = DateTime.Now.AddSeconds(-40);
        Scene.Run("GameManager.CheckForAd");
        Assert.True(KATracking.isInterstitialAvaliable("YOUR_INTERSTITIAL_SLOT_ID_2"));
    }

    [Fact]
    public void EventsAnalyticsAndDeathMilestonesAreLogged()
    {
        Start();
        // Scene.Log returns the log text written while the action runs.
        string log = Scene.Log(() =>
        {
            EventPush.PushEvent("JackpotClick");
            EventPush.PushEventWithLabel("Store", "VIP");
            AnalyticsManager.PayloadCustomEvent("Screen Visited", new Dictionary<string, object> { { "Screen", "Store" } });
            for (int i = 0; i < 5; i++)
            {
                AppsflyerManager.AppsflyerDeath();
            }
        });
        Assert.Contains("event:JackpotClick", log);
        Assert.Contains("event:Store,label:VIP", log);
        Assert.Contains("Analytics: Screen Visited {Screen=Store}", log);
        Assert.Contains("Analytics: rewarded_ad {deaths=1}", log);
        Assert.Contains("Analytics: rewarded_ad {deaths=5}", log);
        // Five deaths must log the milestones at 1 and 5 but not at 2.
        Assert.DoesNotContain("deaths=2", log);
    }

    [Fact]
    public void APaidSubscriptionIsRecordedFromItsReceipt()
    {
        Start();
        // With StandInPays the purchase succeeds, so its receipt and currency are saved.
        UnityPurchasing.StandInPays = true;
        try
        {
            IAPManager.BuyProduct("ghostpop_subscription", _id => { }, _error => { });
        }
        finally { UnityPurchasing.StandInPays = false; }
        const string id = "ghostpop_subscription";
        Assert.Contains("\"orderId\"", SaveData.GetSubscriptionString(SaveData.SUB_JSON + id, ""));
        Assert.Equal("USD", SaveData.GetSubscriptionString(SaveData.SUB_CURRENCY_CODE + id, ""));
        // The payload saved for the product is itself a PlayerPrefs key, which must hold 1.
        Assert.Equal(1, PlayerPrefs.GetInt(SaveData.GetSubscriptionString(SaveData.SUB_PAYLOAD + id, "")));
        Assert.Equal(1, PlayerPrefs.GetInt("appsflyer_repeat_purchase"));
    }

    [Fact]
    public void RegionComesFromTheDevicesLocale()
    {
        Scene.Start();
        CultureInfo saved = CultureInfo.CurrentUICulture, savedFormat = CultureInfo.CurrentCulture;
        // Only the UI culture carries the region; the format culture is set to invariant, so GB
        // can only come from the UI culture.
        CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
        // As the host sets it: the region is still the machine's.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal(RegionDetect.Regions.GB, RegionDetect.GetRegion());
            // The detected region must also be saved under "Region".
            Assert.Equal("GB", PlayerPrefs.GetString("Region"));
        }
        finally { CultureInfo.CurrentUICulture = saved; CultureInfo.CurrentCulture = savedFormat; }
    }

    [Fact]
    public void AdTestSceneLoadsShowsAndReports()
    {
        // Starts the AdTest scene with no prefs.
        Scene.Start(null, "AdTest");
        string log = Scene.Log(() =>
        {
            Scene.Run("AdTest.OnClickInterstitial");
            Scene.Frames(0.1f);
            Scene.Run("AdTest.OnClickInterstitial");
            Scene.Run("AdTest.OnClickVideo");
            Scene.Frames(0.1f);
            Scene.Run("AdTest.OnClickReportEvent");
        });
        // The screen must show the load-success message, the log the present and finish messages,
        // and the report event.
        Assert.Contains("text: 广告加载成功！", Scene.Screen());
        Assert.Contains("Mediation->interstitialADPresent", log);
        Assert.Contains("ad finish True", log);
        Assert.Contains("event:key", log);
        try
        {
            // With no fill, a further interstitial click must put the load-failure message on the
            // screen.
            KATracking.StandInNoFill = true;
            Scene.Run("AdTest.OnClickInterstitial");
            Scene.Frames(0.1f);
            Assert.Contains("text: 广告加载失败。", Scene.Screen());
        }
        finally { KATracking.StandInNoFill = false; }
    }

    [Fact]
    public void APPubTestSceneWritesEachResultToItsLog()
    {
        Scene.Start(null, "APPubTest");
        string codes = Environment.GetEnvironmentVariable("REDEEM_CODES_FILE");
        // The redeem code file is unset so the redeem step fails; the saved value is put back in
        // the finally block.
        Environment.SetEnvironmentVariable("REDEEM_CODES_FILE", null);
        try
        {
            // The buttons run in order, and each one's result is expected in the scene's log text.
            foreach (string button in new[] { "pay", "checkOrder", "redeemCode", "loadIAP", "showChannelID" })
            {
                Scene.Run("APPubTest." + button);
            }
        }
        finally { Environment.SetEnvironmentVariable("REDEEM_CODES_FILE", codes); }
        string screen = Scene.Screen();
        Assert.StartsWith("[APPubTest]", screen);
        Assert.Contains("errorCode: 2, errorMsg: payment not completed", screen);
        Assert.Contains(", orderNotCompleted", screen);
        Assert.Contains("redeemFailed, redeemCode:jkzjvzZR", screen);
        Assert.Contains("loadIAPSuccess: iapCount: 1", screen);
        Assert.Contains("channelID:test_ad", screen);
        Scene.Run("APPubTest.clearLog");
        // After clearLog the screen no longer lists the log text.
        Assert.DoesNotContain("logText", Scene.Screen());
    }
}
