/*
 * Demo screen that starts the payment, mediation and event-report services from one configuration
 * asset and wires UI buttons to them. Start passes the same resource path to each service, and
 * interstitial and reward video setup runs only if mediation reports success through its callback.
 * The ad buttons show an ad if one is ready and otherwise request a load, so a first click may
 * only start loading and a later click shows the ad. Interstitial load results arrive through
 * static events and are written to the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdTest : MonoBehaviour
{

    public Text text;

	void Start () {
        Payment.Init("MediationConfiguration");
        // The ad formats are prepared inside this callback, so they are set up only when mediation
        // init succeeds.
        Mediation.Init("MediationConfiguration", (success) => {
            if (success)
            {
                Mediation.InitInterstitial();
                Mediation.InitRewardVideo();
            }
        });
        EventPush.InitTD("MediationConfiguration");
        // Subscribed in Start and removed when this object is destroyed.
        Mediation.onInterstitialLoaded += OnInterstitialLoaded;
        Mediation.onInterstitialLoadFailed += OnInterstitialLoadFailed;
    }

    void OnDestroy()
    {
        Mediation.onInterstitialLoaded -= OnInterstitialLoaded;
        Mediation.onInterstitialLoadFailed -= OnInterstitialLoadFailed;
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Passed to ShowRewardVideo as the completion callback; the result is only logged.
    /// </summary>
    void AdComplete(bool result)
    {

        Debug.Log("ad finish " + result);

    }
    
    public void OnClickVideo()
    {
        if (Mediation.IsRewardVideoVisible()) {
            Mediation.ShowRewardVideo(new RewardVideoComplete(AdComplete));
        } else {
            Mediation.LoadRewardVideo();
        }
    }

    public void OnClickInterstitial()
    {
        if (Mediation.IsInterstitialVisible(Mediation.config.Slot_ID_Interstitial_1)) {
            Mediation.ShowInterstitial(Mediation.config.Slot_ID_Interstitial_1);
        } else {
            Mediation.LoadInterstitial(Mediation.config.Slot_ID_Interstitial_1);
        }
    }

    public void OnClickPause() {
        Payment.DoPause();
    }

    public void OnClickExit() {
        Payment.Exit();
    }

    public void OnClickReportEvent() {
        EventPush.PushEvent("key");
    }


    private void OnInterstitialLoaded() {
        text.text = "广告加载成功！";
    }

    private void OnInterstitialLoadFailed() {
        text.text = "广告加载失败。";
    }
}
