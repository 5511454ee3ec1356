/*
 * Shows native ads in a UI panel. Awake fills in null references by child name and subscribes to
 * Mediation.onNativeAdLoaded and Mediation.showNativeAd. A load payload selects either the
 * large-image web layout or the app layout, rebinds the controls to that layout and downloads its
 * textures in a coroutine. A show request rolls against the position's remote probability; on
 * success it opens the panel, tells Java, and raises OnNativeShown. Clicking the ad or closing it
 * hides the panel and requests the next ad.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NativeAdContainer : MonoBehaviour
{
    [SerializeField] private Button background;
    [SerializeField] private Button close;
    [SerializeField] private Button adBackground;

    [SerializeField] private Image icon;
    [SerializeField] private Image adImage;
    [SerializeField] private Text title;
    [SerializeField] private Text description;
    [SerializeField] private Text installStatus;

    [SerializeField] private GameObject container;
    [SerializeField] private GameObject webAd;
    [SerializeField] private GameObject appAd;

    public static event Action OnNativeShown;

    private SpecialAdsConfig currentConfig;

    /// <summary>
    /// Inspector-assigned references are kept, and only null ones are looked up by child name. A
    /// missing child makes .gameObject throw NullReferenceException.
    /// </summary>
    private void Awake()
    {
        if (webAd == null)
        {
            webAd = container.transform.Find("WebAdContainer").gameObject;
        }
        if (appAd == null)
        {
            appAd = container.transform.Find("AppAdContainer").gameObject;
        }
        if (installStatus == null)
        {
            installStatus = appAd.transform.Find("InstallStatus").GetComponent<Text>();
        }
        if (adImage == null)
        {
            adImage = webAd.transform.Find("AdImage").GetComponent<Image>();
        }
        // Subscribed here and removed in OnDestroy, so the handlers stay live even while the
        // object is inactive.
        Mediation.onNativeAdLoaded += OnNativeAdLoaded;
        Mediation.showNativeAd += OnNativeAdShow;
    }

    private void OnDestroy()
    {
        Mediation.onNativeAdLoaded -= OnNativeAdLoaded;
        Mediation.showNativeAd -= OnNativeAdShow;
    }

    private void OnNativeAdLoaded(string param)
    {
        // The payload is isLargeImage|iconUrl|name|description|fifth field. For example,
        // "1|a.png|Name|Text|b.png" uses the web layout and downloads both images. Fewer than five
        // fields throws IndexOutOfRangeException.
        string[] paramArray = param.Split('|');
        string isLargeImage = paramArray[0];
        string iconUrl = paramArray[1];
        string nameString = paramArray[2];
        string descriptionString = paramArray[3];

        if (isLargeImage == "1")
        {
            webAd.SetActive(true);
            appAd.SetActive(false);
            string imageUrl = paramArray[4];
            // close, adBackground, title, description and icon are rebound to the active layout's
            // children, so later handlers act on whichever layout loaded last.
            close = webAd.transform.Find("ButtonClose").GetComponent<Button>();
            adBackground = webAd.GetComponent<Button>();
            title = webAd.transform.Find("Name").GetComponent<Text>();
            description = webAd.transform.Find("Description").GetComponent<Text>();
            icon = webAd.transform.Find("Icon").GetComponent<Image>();
            StartCoroutine(GetSprite(iconUrl, imageUrl));
        }
        else
        {
            webAd.SetActive(false);
            appAd.SetActive(true);
            //0-点击下载，1-点击查看详情
            string downloadStatus = paramArray[4];
            if (downloadStatus == "0")
            {
                installStatus.text = "点击安装";
            }
            else
            {
                installStatus.text = "查看详情";
            }
            close = appAd.transform.Find("ButtonClose").GetComponent<Button>();
            adBackground = appAd.GetComponent<Button>();
            title = appAd.transform.Find("Name").GetComponent<Text>();
            description = appAd.transform.Find("Description").GetComponent<Text>();
            icon = appAd.transform.Find("Icon").GetComponent<Image>();
            StartCoroutine(GetSprite(iconUrl, string.Empty));
        }

        // Old listeners are cleared before adding, so repeated loads leave a single click handler
        // on adBackground. close gets its handler in OnNativeAdShow.
        adBackground.onClick.RemoveAllListeners();
        background.onClick.RemoveAllListeners();
        close.onClick.RemoveAllListeners();
        description.text = descriptionString;
        title.text = nameString;

        adBackground.onClick.AddListener(OnNativeButtonClicked);
    }

    /// <summary>
    /// Downloads the icon first, then the large image only when imageUrl is non-empty. A failed
    /// request is logged and the next step still runs.
    /// </summary>
    IEnumerator GetSprite(string iconUrl, string imageUrl)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(iconUrl);

        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture2D myTexture = DownloadHandlerTexture.GetContent(www);
            icon.sprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), new Vector2(0, 0));
        }
        www.Dispose();

        if (imageUrl == string.Empty)
        {
            yield break;
        }

        www = UnityWebRequestTexture.GetTexture(imageUrl);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture2D myTexture = DownloadHandlerTexture.GetContent(www);
            adImage.sprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), new Vector2(0, 0));
            adImage.SetNativeSize();
            var imageTrans = adImage.rectTransform;
            var imageRect = imageTrans.rect;
            //可见区域（宽度）
            var visibleWidth = adBackground.image.rectTransform.rect.width * 0.92f;
            imageTrans.sizeDelta = new Vector2(visibleWidth, imageRect.height * (visibleWidth * 1.0f / imageRect.width));
        }
        www.Dispose();
    }

    void Start()
    {

    }

    /// <summary>
    /// Reports the click, requests the next ad, and then hides the panel.
    /// </summary>
    private void OnNativeButtonClicked()
    {
        Mediation.OnNativeAdClicked();
        Mediation.InitNativeAd();
        container.SetActive(false);
    }

    private void OnCloseButtonClicked()
    {
        container.SetActive(false);
        Mediation.InitNativeAd();
    }

    private void OnNativeAdShow(AdsPositions adsType)
    {
        currentConfig = ThirdPartyRemoteSettings.currentAdsScheme[adsType];
        // Random.Range with int arguments excludes the upper bound, so the roll is 1 to 100. A
        // probabilityShow of 0.3 gives 30 and shows on 30 of the 100 values; 1 always shows and 0
        // never does.
        var randomInt =UnityEngine.Random.Range(1, 101);
        var normalProbabilityShow=currentConfig.probabilityShow * 100;
        if(randomInt<=normalProbabilityShow )
        {
            container.SetActive(true);
            Mediation.OnNativeAdShown();
            OnNativeShown?.Invoke();
        }
        // Added on every show call, including when nothing is shown; the earlier one is taken off
        // first, so one close click runs it once.
        close.onClick.RemoveListener(OnCloseButtonClicked);
        close.onClick.AddListener(OnCloseButtonClicked);
    }
}
