/*
 * Runs a store screen where the player scrolls through character or torch items and, for each one,
 * sees its name, rarity and lock state and can equip it, buy it, rent it or watch ads for it. A
 * snapping horizontal scroll reports a scroll position. ListIndex turns that position into an
 * index in DataManager's character or torch string lists, and UpdateStoreUI reads that entry into
 * currentCharacter or currentTorch and chooses which buttons to show. The spawned items in
 * activeObjects are shared state: SwitchStoreState destroys and respawns them for the other tab,
 * and every mapping between scroll position and list index reads them. Renting stores an expiry
 * time and the previous selection in PlayerPrefs. Update checks that expiry every frame, relocks
 * the item and restores the earlier selection once the time has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Store : MonoBehaviour
{
    #region Inspector Variables

    [Header("Transform Hookups")]
    [SerializeField]
    private Transform charactersParent = null;

    [Header("Scroll Snapper")]
    [SerializeField]
    private HorizontalScrollSnap scrollSnap = null;

    [Header("UI Hookup")]
    [SerializeField]
    private Text characterNameText = null;
    [SerializeField]
    private GameObject rarityCommon            = null;
    [SerializeField]
    private GameObject rarityRare              = null;
    [SerializeField]
    private GameObject rarityLegendary         = null;
    [SerializeField]
    private GameObject rarityVIP               = null;
    [SerializeField]
    private GameObject rarityHalloween         = null;


    [Header("Buttons")]
    [SerializeField]
    private Button buyButtonCoins = null;
    [SerializeField]
    private Button buyButtonIAP   = null;
    [SerializeField]
    private Button buyButtonAds   = null;
    [SerializeField]
    private Button equipButton    = null;
    [SerializeField]
    private Button equipedButton  = null;
    [SerializeField]
    private Button charactersButton = null;
    [SerializeField]
    private Button torchesButton    = null;
    [SerializeField]
    private Button unlockAtButton   = null;

    [SerializeField]
    private Button rentButton       = null;
    [SerializeField]
    private Button vipButton        = null;

    [Header("Text")]
    [SerializeField]
    private Text adsCurrentText = null;
    [SerializeField]
    private Text adsTargetText  = null;
    [SerializeField]
    private Text coinCostText   = null;
    [SerializeField]
    private Text iapCostText    = null;
    [SerializeField]
    private Text unlockAtText   = null;
    [SerializeField]
    private Text rentCooldownText = null;
    #endregion

    #region Private Variable
    /// <summary>
    /// Spawned store items in scroll order. Its count tells OnEnable whether items already exist,
    /// and ListIndex and ScrollIndex read each entry's storeIndex.
    /// </summary>
    private List<GameObject> activeObjects  = new List<GameObject>();

    // Current Character
    private CharacterLoaderScriptable currentCharacter = null;

    // Current Torch
    private TorchLoadScriptable currentTorch = null;

    /// <summary>
    /// Chooses whether every lookup below uses character data or torch data. It starts on
    /// Characters, which matches the first OnEnable spawning characters.
    /// </summary>
    private StoreState currentStoreState = StoreState.Characters;

    // Locks
    private bool enableIAP = false;

    /// <summary>
    /// Set to true in Awake, so both spawn loops skip subscription items. Nothing in this class
    /// sets it back to false.
    /// </summary>
    private bool storeSubDeactivate = false;

    // Trial Overrides
    private const string TRIAL_OVERRIDE_CHARACTER = "trial_override_character";

    private const string TRIAL_OVERRIDE_TORCH = "trial_override_torch";

    /// <summary>
    /// Time left until the rented item expires, recomputed every frame in CheckRentedCharacter. It
    /// turns negative once the expiry has passed.
    /// </summary>
    private TimeSpan rentTimeSpanCharacter;
    private TimeSpan rentTimeSpanTorch;

    private static Action gm;
    #endregion

    #region Unity Events

    /// <summary>
    /// Every scroll step fires OnValueChange with a scroll position, which is converted to a list
    /// index before the panel refreshes. The remote cooldown is also read here, and subscription
    /// items are excluded before OnEnable first spawns anything.
    /// </summary>
    private void Awake()
    {
        scrollSnap.OnValueChange += _scrollIndex => UpdateStoreUI(ListIndex(_scrollIndex));
        UpdateRemoteVariables();

        storeSubDeactivate = true;
    }

    /// <summary>
    /// Length of a rent in seconds. The 10 holds only until Awake replaces it with the remote
    /// value, read with 600 passed as the fallback argument.
    /// </summary>
    private double rentCooldown = 10;
    private void UpdateRemoteVariables()
    {
        rentCooldown = RemoteSettingsHandler.GetFloat(RemoteSettingsHandler.RentCooldown, 600);
    }

    /// <summary>
    /// On the first enable, activeObjects is empty, so characters are spawned and the snap to the
    /// saved character waits a frame for layout. On later enables the items still exist, so the tab
    /// button highlight is replayed and the scroll jumps at once to the saved index, converted to a
    /// scroll position.
    /// </summary>
    private void OnEnable()
    {
        UIManager.Instance.Toggle3DCamera(true);
        OwlLogic.Instance.ToggleOwlState(false);

        if (activeObjects.Count > 0)
        {
            int _tmp = 0;
            switch (currentStoreState)
            {
                case StoreState.Characters:
                    charactersButton.animator.Play("Selected_OnIdle", 0, 0f);
                    charactersButton.animator.SetBool("Selected", true);
                    _tmp = SaveData.GetCurrentCharacterIndex();
                    break;

                case StoreState.Torches:
                    torchesButton.animator.Play("Selected_OnIdle", 0, 0f);
                    torchesButton.animator.SetBool("Selected", true);
                    _tmp = SaveData.GetCurrentTorchIndex();
                    break;
            }
            UpdateStoreUI(_tmp);
            scrollSnap.SetToTargetPos(ScrollIndex(_tmp));
        }
        else
        {
            SpawnAllCharacters();
            int _index = SaveData.GetCurrentCharacterIndex();
            StartCoroutine(StartScroll(_index));
        }

        // Check for first spawn
        if (SaveData.GetStoreSnapRequired())
        {
            // One-time snap to a fixed character looked up by id in characterIDs. The save flag is
            // cleared straight after, so later openings skip it.
            StartCoroutine(StartScroll(DataManager.characterIDs["character_bat"]));

            SaveData.SetStoreSnapRequired(false);
        }
        CheckForSubscriptions();
    }

    private void OnDisable()
    {
        UIManager.Instance.Toggle3DCamera(false);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Fills currentCharacter and currentTorch from save data first, because the non-subscriber
    /// branch reads both. With a subscription active, every subscription-type character and torch
    /// is unlocked. Without one, only the current character and torch are checked, and a
    /// subscription-type one is relocked and swapped for a default id through the static
    /// SelectCharacter.
    /// </summary>
    public void CheckForSubscriptions()
    {
        SetCurrentCharacter();

        if (GameManager.IsSubscriptionActive)
        {
            foreach (var data in DataManager.characterData)
            {
                if (data.Value.purchaseType == PurchaseType.Subscription)
                {
                    SaveData.UnlockCharacter(data.Value.store_id);
                }
            }
            foreach (var data in DataManager.torchData)
            {
                if (data.Value.purchaseType == PurchaseType.Subscription)
                {
                    SaveData.UnlockTorch(data.Value.store_id);
                }
            }
        }
        else
        {
            if (currentCharacter.purchaseType == PurchaseType.Subscription)
            {
                SaveData.LockCharacter(currentCharacter.store_id);
                SelectCharacter("character_default");
            }
            if(currentTorch.purchaseType == PurchaseType.Subscription)
            {
                SaveData.LockTorch(currentTorch.store_id);
                SelectCharacter("torch_default");
            }
        }
    }

    /// <summary>
    /// Loops i over characterData's count and indexes characterStrings by i, so both must hold the
    /// same number of entries in the same order. Each item receives its list index i. Because of
    /// the skips, scroll positions and list indices drift apart: if entry 2 is skipped, scroll
    /// position 2 holds list index 3.
    /// </summary>
    public void SpawnAllCharacters()
    {
        currentStoreState = StoreState.Characters;

        for (int i = 0; i < DataManager.characterData.Count; i++)
        {
            if(DataManager.characterData[DataManager.characterStrings[i]].characterName.Contains("Power Practical"))
            {
                continue;
            }
            if(DataManager.characterData[DataManager.characterStrings[i]].purchaseType == PurchaseType.Subscription && storeSubDeactivate)
            {
                continue;
            }
                // SetParent with worldPositionStays false keeps the prefab's local layout values
                // under the scroll content.
                GameObject _go = Instantiate(DesignManager.Instance.characterItemPrefab);
            _go.transform.SetParent(charactersParent, false);
            _go.GetComponent<CharacterStoreItem>().InitCharacter(i);
            _go.transform.SetAsLastSibling(); // For preview on top of PVR
            activeObjects.Add(_go);
        }
        // The scroll snap and ScrollShrink are refreshed only after all children exist, so they
        // measure the new item list.
        scrollSnap.RefreshItemList();
        scrollSnap.GetComponent<ScrollShrink>().Initialize();
    }

    // Any method that updates the Left Column of Store
    public void UpdateStoreUI(int _index)
    {
        // _index is a list index, not a scroll position. The steps are: set the current item, then
        // its name and rarity badge (one of the five, or none for any other rarity), then play a
        // tick, then set the button state.
        if(currentStoreState == StoreState.Characters)
        {
            // The index is into characterStrings or torchStrings; ListIndex turns a scroll index
            // into it, past the items the store leaves out.
            currentCharacter = DataManager.characterData[DataManager.characterStrings[_index]];
        }
        else if(currentStoreState == StoreState.Torches)
        {
            currentTorch = DataManager.torchData[DataManager.torchStrings[_index]];
        }

        // True on the character tab. Every ternary below uses it to choose the character field or
        // the torch field.
        bool _flag = (currentStoreState == StoreState.Characters);

        characterNameText.text = LocManager.instance.Get((_flag) ? currentCharacter.locID : currentTorch.locID);

        CharacterRarity _rarity = (_flag) ? currentCharacter.characterRarity : currentTorch.torchRarity;
        rarityCommon     .SetActive(_rarity == CharacterRarity.Common);
        rarityRare       .SetActive(_rarity == CharacterRarity.Rare);
        rarityLegendary  .SetActive(_rarity == CharacterRarity.Legendary);
        rarityVIP        .SetActive(_rarity == CharacterRarity.VIP);
        rarityHalloween  .SetActive(_rarity == CharacterRarity.Halloween);

        AudioController.Play("UI_Tick");

        // Check if the item is already equipped
        rentCooldownText.text = string.Empty;
        // An item is treated as equipped when its store id matches the saved selection for its
        // kind. In that case only the equipped button remains visible.
        string _id = (_flag) ? currentCharacter.store_id : currentTorch.store_id;
        string _idSelected = (_flag) ? SaveData.GetCurrentCharacterString() : SaveData.GetCurrentTorchString();
        if (_id == _idSelected)
        {
            unlockAtButton.gameObject.SetActive      (false);
            buyButtonAds.gameObject.SetActive        (false);
            buyButtonIAP.gameObject.SetActive        (false);
            buyButtonCoins.gameObject.SetActive      (false);
            equipButton.gameObject.SetActive         (false);
            rentButton.gameObject.SetActive          (false);
            vipButton.gameObject.SetActive           (false);
            equipedButton.gameObject.SetActive       (true);
        }
        else
        {
            bool _isUnlocked;
            if(_flag)
            {
                _isUnlocked = (currentCharacter.lockState == CharacterLockState.Unlocked);
            }
            else
            {
                _isUnlocked = (currentTorch.lockState == CharacterLockState.Unlocked);
            }

            PurchaseType _purchaseType = (_flag) ? currentCharacter.purchaseType : currentTorch.purchaseType;

            bool _isSubscription = _purchaseType == PurchaseType.Subscription;
            bool _isIAP          = _purchaseType == PurchaseType.IAP;

            // The coin and ad buttons are always hidden here. Example: a locked IAP-type torch,
            // with a rewarded ad ready and no rent running, shows the rent button, plus the IAP
            // button only when enableIAP is true; unlock-at and VIP stay hidden.
            buyButtonAds.gameObject.SetActive        (false);
            buyButtonIAP.gameObject.SetActive        (!_isUnlocked && enableIAP && !_isSubscription);
            buyButtonCoins.gameObject.SetActive      (false);
            rentButton.gameObject.SetActive          (!_isUnlocked && IsRentButtonAvailable() && !_isSubscription);
            // Unlock-at applies only to items that are neither subscription nor IAP, which
            // SetButtonTexts fills with a distance milestone.
            unlockAtButton.gameObject.SetActive      (!_isUnlocked && !_isSubscription && !_isIAP);
            equipButton.gameObject.SetActive         (_isUnlocked);
            equipedButton.gameObject.SetActive       (false);
            vipButton.gameObject.SetActive(!_isUnlocked && _isSubscription);

            SetButtonTexts(_purchaseType, _flag);
        }
    }

    /// <summary>
    /// The store leaves some list items out, so the Nth item in the scroll is found by the list
    /// index it was spawned with. Before the store first spawns its items the index is kept.
    /// </summary>
    private int ListIndex(int _scrollIndex)
    {
        if (_scrollIndex >= activeObjects.Count)
            return _scrollIndex;
        // Reads the component of the current tab, so activeObjects must hold items of that tab.
        // Any position at or past the count is returned unchanged.
        return (currentStoreState == StoreState.Characters) ? activeObjects[_scrollIndex].GetComponent<CharacterStoreItem>().storeIndex
            : activeObjects[_scrollIndex].GetComponent<TorchStoreItem>().storeIndex;
    }

    /// <summary>
    /// Linear inverse of ListIndex. For spawned list indices 0, 1 and 3, ScrollIndex(3) returns 2.
    /// A list index that no spawned item has, such as a skipped item or any index before spawning,
    /// comes back unchanged.
    /// </summary>
    private int ScrollIndex(int _listIndex)
    {
        for (int i = 0; i < activeObjects.Count; i++)
        {
            if (ListIndex(i) == _listIndex)
                return i;
        }
        return _listIndex;
    }

    /// <summary>
    /// Needs a rewarded ad to be ready and both override keys to be empty, which allows only one
    /// rent, character or torch, at a time. PlayerPrefs.GetString returns an empty string for a
    /// missing key.
    /// </summary>
    private bool IsRentButtonAvailable()
    {
        return (AdManager.IncentivizedAdAvaialable() && 
            string.IsNullOrEmpty(PlayerPrefs.GetString(TRIAL_OVERRIDE_CHARACTER)) && 
            string.IsNullOrEmpty(PlayerPrefs.GetString(TRIAL_OVERRIDE_TORCH)));
    }

    /// <summary>
    /// The IAP price text comes from the product id "ghostpop_" plus the store id, the same prefix
    /// PurchaseIAP buys with. The unlock text is written only for locked milestone items, and any
    /// other case leaves the previous text in place behind a hidden button.
    /// </summary>
    private void SetButtonTexts(PurchaseType _type, bool isCharStore)
    {
        CharacterRarity _rarity = isCharStore ? currentCharacter.characterRarity : currentTorch.torchRarity;

        // Setting IAP cost
        iapCostText.text = IAPManager.GetCostText(isCharStore ? "ghostpop_" + currentCharacter.store_id :
            "ghostpop_" + currentTorch.store_id);

        string _id = (currentStoreState == StoreState.Characters) ? currentCharacter.store_id : currentTorch.store_id;

        // Unlock time
        if (isCharStore)
        {
            if (SaveData.IsCharacterUnlocked(_id) == CharacterLockState.Locked && 
                currentCharacter.purchaseType != PurchaseType.Subscription && 
                currentCharacter.purchaseType != PurchaseType.IAP)
            {
                // The "#" in the localized text is replaced by the item's milestone from
                // charMilestones, keyed by store id.
                string _text = LocManager.instance.Get(LocIDs.Unlock_Distance).Replace("#", DataManager.charMilestones[_id].ToString());
                unlockAtText.text = _text;
            }
        }
        else
        {
            if (SaveData.IsTorchUnlocked(_id) == CharacterLockState.Locked &&
                currentTorch.purchaseType != PurchaseType.Subscription &&
                currentTorch.purchaseType != PurchaseType.IAP)
            {
                // The torch branch also looks up its id in charMilestones.
                string _text = LocManager.instance.Get(LocIDs.Unlock_Distance).Replace("#", DataManager.charMilestones[_id].ToString());
                unlockAtText.text = _text;
            }
        }
    }

    /// <summary>
    /// Equips the item at the current scroll position. It converts the position to a list index,
    /// saves both the string id and the index for the current tab, and refreshes the panel, which
    /// then shows the equipped state.
    /// </summary>
    public void SelectCharacter()
    {
        int _index = ListIndex(scrollSnap.GetCurrentIndex());
        switch(currentStoreState)
        {
            case StoreState.Characters:
                SaveData.SetCurrentCharacterString(DataManager.characterStrings[_index]);
                SaveData.SetCurrentCharacterIndex(_index);
                break;

            case StoreState.Torches:
                SaveData.SetCurrentTorchString(DataManager.torchStrings[_index]);
                SaveData.SetCurrentTorchIndex(_index);
                break;
        }
        
        UpdateStoreUI(_index);
    }

    /// <summary>
    /// Chooses the kind by substring, testing "char" first, so any id containing it is treated as a
    /// character. An id that contains neither, such as an empty override string, changes nothing.
    /// Only the character branch respawns the displayed model through UICharacterSpawner.
    /// </summary>
    public static void SelectCharacter(string _id)
    {
        if (_id.Contains("char"))
        {
            SaveData.SetCurrentCharacterString(_id);
            SaveData.SetCurrentCharacterIndex(DataManager.characterIDs[_id]);
            UICharacterSpawner.Instance.PopulateCharacter();
        }
        else if (_id.Contains("torch"))
        {
            SaveData.SetCurrentTorchString(_id);
            SaveData.SetCurrentTorchIndex(DataManager.torchIDs[_id]);
        }
    }

    /// <summary>
    /// Same as the parameterless overload but takes a list index directly. PurchaseIAP calls it
    /// with the index captured before the purchase, so the result applies to that item even if the
    /// scroll has moved since.
    /// </summary>
    public void SelectCharacter(int index)
    {
        switch (currentStoreState)
        {
            case StoreState.Characters:
                SaveData.SetCurrentCharacterString(DataManager.characterStrings[index]);
                SaveData.SetCurrentCharacterIndex(index);
                break;

            case StoreState.Torches:
                SaveData.SetCurrentTorchString(DataManager.torchStrings[index]);
                SaveData.SetCurrentTorchIndex(index);
                break;
        }

        UpdateStoreUI(index);
    }

    /// <summary>
    /// Shared by ad, rent and purchase unlocks, so each of them records the achievement and the
    /// analytics event. The first-unlock flag is written only once.
    /// </summary>
    public static void UnlockCharacter(CharacterLoaderScriptable _character)
    {
        SaveData.UnlockCharacter(_character.store_id);

        // Save if we can open the store automatically
        if (!SaveData.IsFirstCharacterUnlocked())
        {
            SaveData.SetFirstCharacterUnlocked();
        }

        AchievementManager.RegisterAchievement(AchievementType.UnlockCharacter, 0, 1);

        // Analytics
        Dictionary<string, object> _keyValuePairs = new Dictionary<string, object>();
        _keyValuePairs.Add("Character Name", _character.store_id);
        _keyValuePairs.Add("Character Rarity", _character.characterRarity);
        AnalyticsManager.PayloadCustomEvent("Character Purchased", _keyValuePairs);
    }

    /// <summary>
    /// Same steps as UnlockCharacter for torches, without the first-unlock flag.
    /// </summary>
    public static void UnlockTorch(TorchLoadScriptable _torch)
    {
        SaveData.UnlockTorch(_torch.store_id);

        AchievementManager.RegisterAchievement(AchievementType.UnlockTorch, 0, 1);

        // Analytics
        Dictionary<string, object> _keyValuePairs = new Dictionary<string, object>();
        _keyValuePairs.Add("Torch Name", _torch.store_id);
        _keyValuePairs.Add("Torch Rarity", _torch.torchRarity);
        AnalyticsManager.PayloadCustomEvent("Torch Purchased", _keyValuePairs);
    }

    public void SelectPurchaseType()
    {

    }

    public void TriggerPurchasePopup()
    {

    }

    public void PurchaseCharacter()
    {

    }

    /// <summary>
    /// Hides the 3D camera and shows the loading screen before the asynchronous purchase starts. On
    /// success the callback equips the captured item and refreshes the panel. On failure
    /// PurchaseIAPFailed undoes the loading screen and the camera change.
    /// </summary>
    public void PurchaseIAP()
    {
        // Activate loading
        string _productID = "ghostpop_" + ((currentStoreState == StoreState.Characters) ? currentCharacter.store_id: currentTorch.store_id);
        // Toggle 3D Camera

        UIManager.Instance.Toggle3DCamera(false);

        PanelManager.Instance.EnableScreen(PanelID.Loading);

        // Captured now because the callback runs later, when the scroll position may differ.
        int _tmpIndex = ListIndex(scrollSnap.GetCurrentIndex());

        IAPManager.BuyProduct(_productID, (_message) =>
        {
            // Refresh character page
            SelectCharacter(_tmpIndex);
            PurchaseIAPSuccess(_message);
        }, PurchaseIAPFailed);
    }

    private void PurchaseIAPSuccess(string _messgae)
    {
        Debug.Log("IAP Purchase Successful: " + _messgae);
    }


    /// <summary>
    /// Queues a failure popup, removes the loading screen and turns the 3D camera back on, in the
    /// reverse order of what PurchaseIAP set up.
    /// </summary>
    private void PurchaseIAPFailed(string _messgae)
    {

        PopupMessageBase.PopupInfo _info = new PopupMessageBase.PopupInfo(
            LocIDs.Purcahse_Failed,
            null,
            LocIDs.Purcahse_Failed,
            LocIDs.Confirm_Ok,
            PopupWindowContainer.PopupIDs.Default,
            null,
            null,
            null);

        PopupWindowUI.instance.PopupOrQueue(_info);
        PanelManager.Instance.DisableScreen(PanelID.Loading);

        // Toggle 3D Camera
        UIManager.Instance.Toggle3DCamera(true);

        Debug.Log("IAP Purchase Failed: " + _messgae);
    }

    /// <summary>
    /// The localized word for character or torch is passed as the popup's argument array. Choosing
    /// Yes starts a video ad whose completion goes to AdComplete.
    /// </summary>
    public void ShowWatchAd()
    {
        // Localized for Character or torch
        string _itemName = (currentStoreState == StoreState.Characters) ? LocManager.instance.Get(LocIDs.Generic_Character) : LocManager.instance.Get(LocIDs.Generic_Torch);
        string[] _array = new string[] { _itemName };


        PopupMessageBase.PopupInfo _info = new PopupMessageBase.PopupInfo(
            (currentStoreState == StoreState.Characters) ? LocIDs.Watch_Ad_Character : LocIDs.Watch_Ad_Torch,
            null,
            LocIDs.Watch_Ad_Item,
            LocIDs.Confirm_Yes,
            PopupWindowContainer.PopupIDs.YesNo,
            _array,
            () => { AdManager.ShowVideoAd(AdComplete, AdFailed, UserCancelled);},
            null);

        PopupWindowUI.instance.PopupOrQueue(_info);

    }

    /// <summary>
    /// Each completed ad counts one step toward unlocking through UpdateCharacterAdProgress.
    /// </summary>
    private void AdComplete()
    {
        // Increment Progress by one
        UpdateCharacterAdProgress();
        Debug.Log("Ad Complete");
    }

    private void AdFailed()
    {
        Debug.Log("Ad Failed");
    }

    private void UserCancelled()
    {
        Debug.Log("User Cancelled");
    }

    /// <summary>
    /// The cooldown in seconds is formatted as a timer string and shown in the rent popup. Choosing
    /// Yes runs StartRentAdNow.
    /// </summary>
    public void ShowRentAd()
    {
        string cooldownString = Extensions.FormatSecondToTimer((float)rentCooldown, string.Empty);
        string[] _array = new string[] { cooldownString };

        PopupMessageBase.PopupInfo _info = new PopupMessageBase.PopupInfo(
            LocIDs.Rent_Title,
            null, (currentStoreState == StoreState.Characters) ?
            LocIDs.Rent_Description_Character : LocIDs.Rent_Description_Torch,
            LocIDs.Confirm_Yes,
            PopupWindowContainer.PopupIDs.YesNo,
            _array,
            StartRentAdNow,
            null);
        PopupWindowUI.instance.PopupOrQueue(_info);
    }

    /// <summary>
    /// Logs the rent reward type, then shows the video ad. Only RentAdComplete grants the rent.
    /// Failure and cancel just log.
    /// </summary>
    private void StartRentAdNow()
    {

        //GA
        Dictionary<string, object> _keyValuePairs = new Dictionary<string, object>();
        _keyValuePairs.Add("Reward_Type", (currentStoreState == StoreState.Characters) ? "Rent_" + "Character" : "Rent_" + "Torch");
        AnalyticsManager.PayloadCustomEvent("rewarded_ad", _keyValuePairs);

        AdsType adsType = ThirdPartyRemoteSettings.currentAdsScheme[AdsPositions.Trial].adsType;
        AdManager.ShowVideoAd(RentAdComplete, RentAdFailed, RentUserCancelled);
        EventPush.PushEvent(currentCharacter.store_id + "_Trail_video_click");
    }

    /// <summary>
    /// The equipped id is saved as the override before the rented item is selected, so expiry can
    /// restore it. Reversing that order would store the rented item itself. The expiry is stored as
    /// a date string: with a cooldown of 600 at 12:00:00, the stored time is 12:10:00.
    /// </summary>
    private void RentAdComplete()
    {
        // Player Pref for Cooldown
        if (currentStoreState == StoreState.Characters)
        {
            string _curChar = SaveData.GetCurrentCharacterString();
            PlayerPrefs.SetString(TRIAL_OVERRIDE_CHARACTER, _curChar);
            UnlockCharacter(currentCharacter);
            SelectCharacter(currentCharacter.store_id);
            PlayerPrefs.SetString("rentCharacter" + currentCharacter.store_id, System.DateTime.Now.AddSeconds(rentCooldown).ToString());
        }
        else
        {
            string _curTorch = SaveData.GetCurrentTorchString();
            PlayerPrefs.SetString(TRIAL_OVERRIDE_TORCH, _curTorch);
            UnlockTorch(currentTorch);
            SelectCharacter(currentTorch.store_id);
            PlayerPrefs.SetString("rentTorch" + currentTorch.store_id, System.DateTime.Now.AddSeconds(rentCooldown).ToString());
        }
        // Refreshes the panel for the shown item so it switches to the equipped state and the
        // countdown.
        UpdateStoreUI(ListIndex(scrollSnap.GetCurrentIndex()));

        Debug.Log("Ad Complete");
    }

    private void RentAdFailed()
    {
        Debug.Log("Ad Failed");
    }

    private void RentUserCancelled()
    {
        Debug.Log("User Cancelled");
    }

    /// <summary>
    /// Advances the ad counter of currentCharacter. With a cost of 3 and 2 already watched, the
    /// count reaches 3, which meets the cost: the character unlocks, is equipped and its saved
    /// count is set to the cost. Below the cost, only the incremented count is saved. Afterwards
    /// the counter texts are rewritten for the current tab.
    /// </summary>
    private void UpdateCharacterAdProgress()
    {
        int _progress = SaveData.GetItemAdsWatched(currentCharacter.store_id);
        _progress++;

        if (_progress >= currentCharacter.cost)
        {
            UnlockCharacter(currentCharacter);
            SelectCharacter();
            SaveData.SetItemAdsWatched(currentCharacter.store_id, currentCharacter.cost);
        }
        else
        {
            SaveData.SetItemAdsWatched(currentCharacter.store_id, _progress);
        }
        adsCurrentText.text = SaveData.GetItemAdsWatched((currentStoreState == StoreState.Characters) ? currentCharacter.store_id : currentTorch.store_id).ToString();
        adsTargetText.text = (currentStoreState == StoreState.Characters) ? currentCharacter.cost.ToString() : currentTorch.cost.ToString();

    }
    #endregion

    #region Store State
    /// <summary>
    /// The int from the UI is cast to StoreState, and selecting the current tab again does nothing.
    /// Old items are removed with DestroyImmediate because Destroy is deferred to the end of the
    /// frame, and the refresh inside the spawn methods would still see the old children. After
    /// spawning, the saved index for the new tab is snapped to one frame later.
    /// </summary>
    public void SwitchStoreState(int _index)
    {
        if (currentStoreState == (StoreState)_index)
            return;

        currentStoreState = (StoreState)_index;
        ClearStore();
        int _snapIndex = 0;
        switch (currentStoreState)
        {
            case StoreState.Characters:
                SpawnAllCharacters();
                _snapIndex = SaveData.GetCurrentCharacterIndex();
                charactersButton.animator.SetBool("Selected", true);
                torchesButton.animator.SetBool("Selected", false);
                break;
            case StoreState.Torches:
                SpawnAllTorches();
                _snapIndex = SaveData.GetCurrentTorchIndex();
                torchesButton.animator.SetBool("Selected", true);
                charactersButton.animator.SetBool("Selected", false);
                break;
        }
        StartCoroutine(StartScroll(_snapIndex));
    }
    // Destroy GameObjects 
    private void ClearStore()
    {
        // Destroy all stored objects
        for (int i = activeObjects.Count - 1; i > -1; i--)
        {
            DestroyImmediate(activeObjects[i]);
        }

        // Clears the list so that we do not keep the references for active objects in case of scene reloading.
        activeObjects.Clear();
    }

    /// <summary>
    /// Uses the deferred Destroy, so the objects remain until the end of the frame while the list
    /// is emptied at once.
    /// </summary>
    private void ClearOnDisable()
    {
        // Destroy all stored objects
        for (int i = activeObjects.Count - 1; i > -1; i--)
        {
            Destroy(activeObjects[i]);
        }

        // Clears the list so that we do not keep the references for active objects in case of scene reloading.
        activeObjects.Clear();
    }

    #endregion

    #region Torches
    /// <summary>
    /// Same skip rules and index handling as SpawnAllCharacters, using the torch prefab and
    /// InitTorch.
    /// </summary>
    private void SpawnAllTorches()
    {
        currentStoreState = StoreState.Torches;
        int _torchCount = DataManager.torchData.Count;

        for (int i = 0; i < _torchCount; i++)
        {
            if(DataManager.torchData[DataManager.torchStrings[i]].torchDisplayName.Contains("Power Practical"))
            {
                continue;
            }
            if (DataManager.torchData[DataManager.torchStrings[i]].purchaseType == PurchaseType.Subscription && storeSubDeactivate)
            {
                continue;
            }
            GameObject _go = Instantiate(DesignManager.Instance.torchItemPrefab);
            _go.transform.SetParent(charactersParent, false);
            _go.GetComponent<TorchStoreItem>().InitTorch(i);
            _go.transform.SetAsLastSibling();
            activeObjects.Add(_go);

            // A Unity object tests true only when it is assigned and not destroyed. In that case
            // the first MeshFilter found under the item gets the override mesh.
            if (DataManager.torchData[DataManager.torchStrings[i]].meshOverride)
            {
                _go.GetComponentInChildren<MeshFilter>().sharedMesh =
                    DataManager.torchData[DataManager.torchStrings[i]].meshOverride;
            }
        }

        scrollSnap.RefreshItemList();
        scrollSnap.GetComponent<ScrollShrink>().Initialize();
    }

    #endregion

    #region Coroutines
    /// <summary>
    /// Waits until the end of the frame so freshly spawned items exist in layout before the scroll
    /// is positioned. It then refreshes the panel with the list index and snaps to that index's
    /// scroll position.
    /// </summary>
    private IEnumerator StartScroll(int _index)
    {
        yield return new WaitForEndOfFrame();
        UpdateStoreUI(_index);
        scrollSnap.SetToTargetPos(ScrollIndex(_index));
    }

    #endregion

    /// <summary>
    /// Unity calls Update only while the component is enabled, so rent expiry is checked every
    /// frame only while the store is open.
    /// </summary>
    public void Update()
    {
        CheckRentedCharacter();
    }

    /// <summary>
    /// Runs the expiry check outside Update. The current items are loaded from save data first,
    /// because the check skips any that are null.
    /// </summary>
    public void RemoveRentedItems()
    {
        SetCurrentCharacter();
        CheckRentedCharacter();
    }

    /// <summary>
    /// Fills each field only when it is null, so an item already set by scrolling is not
    /// overwritten.
    /// </summary>
    private void SetCurrentCharacter()
    {
        if (currentCharacter == null)
        {
            currentCharacter = DataManager.characterData[SaveData.GetCurrentCharacterString()];
        }
        if (currentTorch == null)
        {
            currentTorch = DataManager.torchData[SaveData.GetCurrentTorchString()];
        }
    }

    /// <summary>
    /// Checks the rent key only for currentCharacter and currentTorch, meaning the item last shown
    /// or loaded. The countdown text appears only on the matching tab. Example: with an expiry of
    /// 12:10:00, at 12:09:30 it shows 30 seconds remaining. At 12:10:01 the item is relocked, the
    /// key and override are cleared, and the earlier selection is restored; an empty override
    /// restores nothing.
    /// </summary>
    private void CheckRentedCharacter()
    {
        string _timersSinceCharacter = string.Empty;
        string _timersSinceTorch = string.Empty;
        if (currentCharacter != null)
        {
            _timersSinceCharacter = PlayerPrefs.GetString("rentCharacter" + currentCharacter.store_id);
        }
        if(currentTorch != null)
        {
            _timersSinceTorch = PlayerPrefs.GetString("rentTorch" + currentTorch.store_id);
        }

        if(!string.IsNullOrEmpty(_timersSinceCharacter))
        {
            if (currentStoreState == StoreState.Characters)
            {
                rentTimeSpanCharacter = Convert.ToDateTime(_timersSinceCharacter) - DateTime.Now;
                rentCooldownText.text = LocManager.instance.Get(LocIDs.Help_Time_Remain) + Extensions.FormatSecondToTimer((float)rentTimeSpanCharacter.TotalSeconds, string.Empty);
            }

            if (DateTime.Now > Convert.ToDateTime(_timersSinceCharacter))
            {
                SaveData.LockCharacter(currentCharacter.store_id);
                PlayerPrefs.SetString("rentCharacter" + currentCharacter.store_id, string.Empty);
                // The stored override must be read here, before the next line clears it.
                SelectCharacter(PlayerPrefs.GetString(TRIAL_OVERRIDE_CHARACTER));
                PlayerPrefs.SetString(TRIAL_OVERRIDE_CHARACTER, string.Empty);
               
               
                rentCooldownText.text = string.Empty;

                UpdateStoreUI(ListIndex(scrollSnap.GetCurrentIndex()));
            }
        }

        if(!string.IsNullOrEmpty(_timersSinceTorch))
        {
            if (currentStoreState == StoreState.Torches)
            {
                rentTimeSpanTorch = Convert.ToDateTime(_timersSinceTorch) - DateTime.Now;
                rentCooldownText.text = LocManager.instance.Get(LocIDs.Help_Time_Remain) + Extensions.FormatSecondToTimer((float)rentTimeSpanTorch.TotalSeconds, string.Empty);
            }

            if (DateTime.Now > Convert.ToDateTime(_timersSinceTorch))
            {
                SaveData.LockTorch(currentTorch.store_id);
                PlayerPrefs.SetString("rentTorch" + currentTorch.store_id, string.Empty);
                SelectCharacter(PlayerPrefs.GetString(TRIAL_OVERRIDE_TORCH));
                PlayerPrefs.SetString(TRIAL_OVERRIDE_TORCH, string.Empty);
                rentCooldownText.text = string.Empty;

                UpdateStoreUI(ListIndex(scrollSnap.GetCurrentIndex()));
            }
        }
    }

    /// <summary>
    /// Does nothing while a subscription is active. Otherwise it plays a sound, queues the
    /// subscription popup, whose confirm action turns off the 3D camera, and logs the display
    /// event.
    /// </summary>
    public void BuySubscripton()
    {
        if (GameManager.IsSubscriptionActive)
            return;
        PopupMessageBase.PopupInfo _info = new PopupMessageBase.PopupInfo(
            LocIDs.None,
            null,
            LocIDs.None,
            LocIDs.None,
            PopupWindowContainer.PopupIDs.Subscription,
            null,
            () => {UIManager.Instance.Toggle3DCamera(false); },
            null);

        AudioController.Play("UI_FPP");
        PopupWindowUI.instance.PopupOrQueue(_info);
        EventPush.PushEvent("PopupVipShow");
    }
}
