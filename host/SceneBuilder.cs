// The start's scene: builds what the scene files would hold, from the game's real classes, the way
// the inspector wires them, then activates it. The tests start from it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>The scene's root; kept inactive while it is built.</summary>
    public static GameObject root;
    /// <summary>One GameObject a PanelID.</summary>
    public static GameObject[] panels;

    public static GameObject Build(string _scene)
    {
        FrameLoop.ResetWorld();
        panels = null;
        root = new GameObject(_scene);
        root.SetActive(false);
        switch (_scene)
        {
            case "AdTest":
                Add<AdTest>("AdTest");
                break;
            case "APPubTest":
                Add<APPubTest>("APPubTest");
                break;
            default:
                BuildGame();
                break;
        }
        root.SetActive(true);
        return root;
    }

    static GameObject prefabs;

    static void BuildGame()
    {
        prefabs = new GameObject("Prefabs");
        prefabs.transform.SetParent(root.transform, false);
        prefabs.SetActive(false);

        // The panels are built first, inactive, so the managers can point into them; they sit after the
        // managers in the hierarchy, so every manager wakes before any panel. Besides the splash, the
        // distance bar starts shown: the menu and the run both show it, and the menu's store hides it; and
        // the upgrade bar, which sits in the menu and which the run hides.
        GameObject canvas = new GameObject("Canvas");
        panels = new GameObject[Enum.GetValues(typeof(PanelID)).Length];
        foreach (PanelID id in Enum.GetValues(typeof(PanelID)))
        {
            panels[(int)id] = new GameObject(id.ToString());
            panels[(int)id].transform.SetParent(canvas.transform, false);
            panels[(int)id].SetActive(id == PanelID.Splash || id == PanelID.Distance || id == PanelID.Upgrades);
        }
        panels[(int)PanelID.Upgrades].transform.SetParent(panels[(int)PanelID.MainMenu].transform, false);
        GameObject managers = new GameObject("Managers");
        managers.transform.SetParent(root.transform, false);
        canvas.transform.SetParent(root.transform, false);

        Add<SaveData>("SaveData", managers);
        Add<DataManager>("DataManager", managers);
        Add<CurrencyManager>("CurrencyManager", managers);
        Add<RemoteSettingsHandler>("RemoteSettingsHandler", managers);
        Add<RemoteSettingHandler>("RemoteSettingHandler", managers);
        Add<ThirdPartyRemoteSettings>("ThirdPartyRemoteSettings", managers);

        DesignManager design = Add<DesignManager>("DesignManager", managers);
        design.characterItemPrefab = Prefab<CharacterStoreItem>("CharacterItem").gameObject;
        TorchStoreItem torchItem = Prefab<TorchStoreItem>("TorchItem");
        Set(torchItem, "torchObject", Prefab<Torch>("Torch").gameObject);
        design.torchItemPrefab = torchItem.gameObject;
        design.coinPuffPFX = Effect("CoinPuff");
        design.chestCoinPFX = Effect("ChestCoins");
        ChestLogic chest = Prefab<ChestLogic>("Chest");
        chest.deathPFX = Effect("ChestExplode");
        Set(design, "specialItems", new[]
        {
            new SpecialItem { type = SpecialType.Chest, itemPrefab = chest.gameObject },
            new SpecialItem { type = SpecialType.Powerup, itemPrefab = Prefab<Transform>("Powerup").gameObject },
        });

        Add<PanelManager>("PanelManager", managers).panels = panels;
        Add<UIManager>("UIManager", managers);
        Set(Add<PopupWindowUI>("PopupWindowUI", managers), "windowContainer", BuildPopups(panels[(int)PanelID.Popups]));

        GameManager game = Add<GameManager>("GameManager", managers);
        Set(game, "currencyDivisions", new[] { "K", "M", "B", "T", "Qa", "Qi" });

        Player player = Add<Player>("Player", managers);
        Set(player, "bodyPrefabs", CharacterIds().Select(id => Prefab<Transform>(id).gameObject).ToArray());
        // The torch's light: the trigger collider that stuns enemies and chests (the host delivers its contacts).
        GameObject torchLight = Child("FlashLight", player.transform.Find("playerNode").gameObject);
        torchLight.tag = "FlashLight";
        torchLight.AddComponent<BoxCollider>().isTrigger = true;
        Set(Add<CheckpointManager>("CheckpointManager", managers), "checkpointPrefab", Prefab<Checkpoint>("Checkpoint").gameObject);
        Add<PFXManager>("PFXManager", managers);
        Add<PowerupManager>("PowerupManager", managers);
        BuildEnemiesAndKits(managers);
        Add<CameraRig>("CameraRig", managers);
        Add<UI3DBackground>("UI3DBackground", managers);
        Add<UICharacterSpawner>("UICharacterSpawner", managers);
        Add<EnvPFXManager>("EnvPFXManager", managers);
        Add<AdManager>("AdManager", managers);
        BuildNativeAd(managers, canvas);
        Add<AppsflyerManager>("AppsflyerManager", managers);
        Add<UAManager>("UAManager", managers);
        Add<IAPManager>("IAPManager", managers);
        Add<LeaderboardsManager>("LeaderboardsManager", managers);
        Add<CDKeyManager>("CDKeyManager", managers);
        Add<MinigameManager>("MinigameManager", managers);
        Add<InputHandler>("InputHandler", managers).doubleTapTime = 0.3f;
        // The unlock banner: an overlay after the panels, its text on it.
        UI_AchievementsUnlock unlock = Add<UI_AchievementsUnlock>("UI_AchievementsUnlock", managers);
        Transform banner = unlock.transform.Find("banner");
        banner.name = "AchievementBanner";
        banner.SetParent(canvas.transform, false);
        unlock.transform.Find("achievementText").SetParent(banner, false);
        banner.gameObject.SetActive(false);

        GameObject menu = panels[(int)PanelID.MainMenu];
        Add<UI_Currency>("Currency", menu);
        // The owl and the offer: a labelled button on the menu each, and the window it opens.
        OwlLogic owl = Add<OwlLogic>("OwlLogic", managers);
        Adopt(owl, menu, "owl", "owlAdPopup");
        Adopt(owl, menu.transform.Find("owlAdPopup").gameObject, "rewardText");
        menu.transform.Find("owl").gameObject.AddComponent<Text>().text = "Owl";
        FirstPurchasePackage offer = Add<FirstPurchasePackage>("FirstPurchasePackage", managers);
        Adopt(offer, menu, "fppButton", "offerWindow");
        Adopt(offer, menu.transform.Find("fppButton").gameObject, "timerText");
        menu.transform.Find("offerWindow").gameObject.AddComponent<Text>().text = "First purchase pack";
        Add<CrossPromoPopUp>("CrossPromoPopUp", panels[(int)PanelID.EOR]);
        BuildDuels(panels[(int)PanelID.Duels]);

        menu.AddComponent<UI_MainMenu>();
        menu.transform.Find("eventsButton").gameObject.AddComponent<Text>().text = "Events";
        menu.transform.Find("achievementAlert").gameObject.AddComponent<Text>().text = "!";
        panels[(int)PanelID.EOR].AddComponent<UI_EOR>();
        // The end of round's ad buttons animate their inactive state.
        foreach (Button button in panels[(int)PanelID.EOR].GetComponentsInChildren<Button>(true))
        {
            button.gameObject.AddComponent<Animator>();
        }
        // The first-run steps carry the NEXT/PLAY button (UI_FTUE.NextPanel), whose label the tutorial sets on the last one; the
        // upgrades step has an OK button of its own that only closes the screen (PanelManager.DisableScreen FTUE), and the
        // no-power step one that finishes it (UI_FTUE.FinishNoPowerFTUE).
        UI_FTUE ftue = panels[(int)PanelID.FTUE].AddComponent<UI_FTUE>();
        FTUEPanelData[] firstRun = new[] { "Tap and hold to shine your torch", "Stun the ghosts before they reach you", "Run as far as you can" }
            .Select(step => FtuePanel(panels[(int)PanelID.FTUE], step)).ToArray();
        Text next = null;
        foreach (FTUEPanelData step in firstRun)
        {
            next = Child("nextButton", step.panel).AddComponent<Text>();
            next.text = step == firstRun.Last() ? "PLAY" : "NEXT";
        }
        Replace(ftue, "buttonText", next);
        Set(ftue, "ftueData", firstRun);
        foreach (string[] step in new[] { new[] { "upgradesFTUE", "Spend your coins on upgrades" }, new[] { "noPowerFTUE", "Your torch is running out: keep it off to recharge" } })
        {
            FTUEPanelData panel = FtuePanel(panels[(int)PanelID.FTUE], step[1]);
            Child("okButton", panel.panel).AddComponent<Text>().text = "OK";
            Set(ftue, step[0], panel);
        }
        UI_HUD hud = panels[(int)PanelID.HUD].AddComponent<UI_HUD>();
        Set(hud, "scorePopup", Prefab<ScorePopup>("ScorePopup").gameObject);
        Set(hud, "criticalPopup", Prefab<ScorePopup>("CriticalPopup").gameObject);
        Set(hud, "tickerPopup", Prefab<ScorePopup>("TickerPopup").gameObject);
        Set(hud, "batteryFullColour", new Color(0.3f, 1f, 0.3f));
        Set(hud, "batteryMidColour", new Color(1f, 0.8f, 0.2f));
        Set(hud, "batteryEmptyColour", Color.red);
        JoyStick joyStick = Add<JoyStick>("JoyStick", panels[(int)PanelID.HUD]);
        Set(joyStick, "maxRangeFromCentre", 1f);
        Set(joyStick, "maxScreenPos", 0.25f);
        // The runner's steering, which would listen to the stick, is not in the scripts: the host prints the axis.
        JoyStick.OnAxisChange = _axis => Debug.Log("JoyStick axis " + _axis);
        panels[(int)PanelID.Pause].AddComponent<UI_Pause>();
        UI_Achievements achievements = panels[(int)PanelID.Achievements].AddComponent<UI_Achievements>();
        AchievementItem achievementItem = Prefab<AchievementItem>("AchievementItem");
        achievementItem.transform.Find("claimButton").gameObject.AddComponent<Text>().text = "Claim";
        Set(achievements, "achievementPrefab", achievementItem.gameObject);
        achievements.claimPFX = Effect("AchievementClaim");
        achievements.transform.Find("readyToClaimParent").gameObject.AddComponent<Text>().text = "Ready to claim";
        achievements.transform.Find("completedParent").gameObject.AddComponent<Text>().text = "Completed";
        achievements.transform.Find("progressParent").gameObject.AddComponent<Text>().text = "In progress";
        UI_Store store = panels[(int)PanelID.Store].AddComponent<UI_Store>();
        // The scroll snap is the store's own (its placeholder), the items spawn under its content; the left
        // column's rarity badges and buttons are labelled, and the texts that sit on a button show with it.
        HorizontalScrollSnap snap = store.transform.Find("scrollSnap").GetComponent<HorizontalScrollSnap>();
        Transform content = snap.transform.Find("content");
        Set(snap.gameObject.AddComponent<ScrollShrink>(), "content", content);
        Set(store, "charactersParent", content);
        foreach (string[] button in new[] { new[] { "rarityCommon", "Common" }, new[] { "rarityRare", "Rare" }, new[] { "rarityLegendary", "Legendary" },
            new[] { "rarityVIP", "VIP" }, new[] { "rarityHalloween", "Halloween" }, new[] { "equipButton", "Equip" }, new[] { "equipedButton", "Equipped" }, new[] { "rentButton", "Rent" },
            new[] { "vipButton", "VIP" }, new[] { "unlockAtButton", "Locked", "unlockAtText" }, new[] { "buyButtonIAP", "Buy", "iapCostText" },
            new[] { "buyButtonAds", "Watch ad", "adsCurrentText", "adsTargetText" } })
        {
            Transform buttonObject = store.transform.Find(button[0]);
            buttonObject.gameObject.AddComponent<Text>().text = button[1];
            foreach (string onIt in button.Skip(2))
            {
                store.transform.Find(onIt).SetParent(buttonObject, false);
            }
        }
        panels[(int)PanelID.Splash].AddComponent<UI_Splash>();
        panels[(int)PanelID.OfflineCoins].AddComponent<UI_OfflineCoins>();
        panels[(int)PanelID.OfflineCoins].transform.Find("doubleCoinsButton").gameObject.AddComponent<Animator>();
        UI_Distance distance = panels[(int)PanelID.Distance].AddComponent<UI_Distance>();
        Set(distance, "distanceHierachies", Enum.GetValues(typeof(MinigameType)).Cast<MinigameType>()
            .Select(type => new DistanceHieracy { currentType = type, hierachy = Child(type + "Distance", panels[(int)PanelID.Distance]) }).ToArray());
        Set(distance, "bossMarkers", new[] { Child("BossMarkerNear", panels[(int)PanelID.Distance]), Child("BossMarkerFar", panels[(int)PanelID.Distance]) });
        Set(panels[(int)PanelID.EOR].GetComponent<UI_EOR>(), "incentivizedShareContent", new[] { Child("ShareReward", panels[(int)PanelID.EOR]) });
        panels[(int)PanelID.Upgrades].AddComponent<UI_Upgrades>();
        panels[(int)PanelID.Settings].AddComponent<UI_Settings>();
        Add<UI_Exchange>("Exchange", panels[(int)PanelID.Settings]);
        BuildBackButtons();
    }

    /// <summary>The back and close buttons of the screens the menu leaves the back key to, each with AndroidBack and the
    /// click of its button. Added after the menu, so in the frame of a press the menu still sees the screen shown.</summary>
    static void BuildBackButtons()
    {
        DuelsManager duels = panels[(int)PanelID.Duels].GetComponent<DuelsManager>();
        BackButton(panels[(int)PanelID.Settings], () => PanelManager.Instance.DisableScreen(PanelID.Settings));
        BackButton(duels.transform.Find("tournamentListHierarchy").gameObject, duels.CloseTournaments);
        BackButton(duels.transform.Find("tournamentDetails").gameObject, duels.ShowTournamentList);
        BackButton(duels.transform.Find("leaderboardHierarchy").gameObject, duels.ShowTournamentList);
        BackButton(panels[(int)PanelID.Popups].transform.Find("YesNoPopup").gameObject, () => PopupWindowUI.instance.PopupCancelled());
        BackButton(panels[(int)PanelID.Popups].transform.Find("DefaultPopup").gameObject, () => PopupWindowUI.instance.Confirm());
        UI_OfflineCoins offlineCoins = panels[(int)PanelID.OfflineCoins].GetComponent<UI_OfflineCoins>();
        BackButton(offlineCoins.gameObject, () => offlineCoins.CollectCoins(0));
    }

    static void BackButton(GameObject _screen, UnityEngine.Events.UnityAction _click)
    {
        Button button = Add<Button>("backButton", _screen);
        Replace(button.gameObject.AddComponent<AndroidBack>(), "backButton", button);
        button.onClick.AddListener(_click);
    }

    /// <summary>The popup windows, one a PopupIDs, inactive under the popups panel.</summary>
    static PopupWindowContainer BuildPopups(GameObject _panel)
    {
        PopupWindowContainer container = _panel.AddComponent<PopupWindowContainer>();
        GameObject[] windows = Enum.GetValues(typeof(PopupWindowContainer.PopupIDs)).Cast<PopupWindowContainer.PopupIDs>().Select(id =>
        {
            GameObject window = Child(id + "Popup", _panel);
            window.SetActive(false);
            if (id == PopupWindowContainer.PopupIDs.Jackpot)
            {
                window.AddComponent<UI_Jackpot>();
            }
            else if (id == PopupWindowContainer.PopupIDs.FreeCharacter)
            {
                window.AddComponent<FreeCharacterPopup>();
            }
            else if (id == PopupWindowContainer.PopupIDs.Subscription)
            {
                // The VIP offer's words are its art: the game passes it no texts.
                window.AddComponent<PopupMessageBase>();
                window.AddComponent<Text>().text = "VIP membership";
            }
            else
            {
                window.AddComponent<PopupMessageBase>();
            }
            return window;
        }).ToArray();
        Set(container, "windows", windows);
        return container;
    }

    /// <summary>Enemies by type, the obstacle kits with their spawners, and the environment kits.</summary>
    static void BuildEnemiesAndKits(GameObject _managers)
    {
        EnemyType[] types = (EnemyType[])Enum.GetValues(typeof(EnemyType));
        Set(Add<EnemyManager>("EnemyManager", _managers), "enemyPrefabData", types.Select(type =>
        {
            Enemy enemy = Prefab<Enemy>(type.ToString());
            enemy.type = type;
            enemy.minibossSpawnedPFX = Effect(type + "Spawned");
            EnemyManager.EnemyPrefabData data = new EnemyManager.EnemyPrefabData { type = type, prefabs = new[] { enemy.gameObject } };
            return data;
        }).ToArray());
        Add<MinibossManager>("MinibossManager", _managers);

        ObsKitSpawner obstacles = Add<ObsKitSpawner>("ObsKitSpawner", _managers);
        Set(obstacles, "obsKits", Enum.GetValues(typeof(ObsKitDifficulty)).Cast<ObsKitDifficulty>().Select(difficulty => ObstacleKit("ObsKit" + difficulty, difficulty, false, types)).ToArray());
        Set(obstacles, "bossKits", new[] { ObstacleKit("BossKit", ObsKitDifficulty.VeryEasy, true, types) });

        EnvKitSpawner environments = Add<EnvKitSpawner>("EnvKitSpawner", _managers);
        Set(environments, "envKits", Enum.GetValues(typeof(EnvironmentType)).Cast<EnvironmentType>()
            .Select(type => new EnvKitData { envType = type, kits = new[] { Prefab<Transform>(type + "KitA").gameObject, Prefab<Transform>(type + "KitB").gameObject } }).ToArray());
        Set(environments, "bossMinigameKits", new EnvKitData { envType = EnvironmentType.Graveyard, kits = new[] { Prefab<Transform>("BossArenaKit").gameObject } });
    }

    static GameObject ObstacleKit(string _name, ObsKitDifficulty _difficulty, bool _boss, EnemyType[] _types)
    {
        OBSKit kit = Prefab<OBSKit>(_name);
        kit.difficulty = _difficulty;
        kit.isBossBattle = _boss;
        for (int i = 0; i < 3; i++)
        {
            EnemySpawner spawner = Add<EnemySpawner>("Spawner" + i, kit.gameObject);
            spawner.enemyToSpawn = _types[i % _types.Length];
            spawner.spawnFromGround = i == 2;
            spawner.transform.localPosition = new Vector3(i * 2 - 2, 0, i * 8);
        }
        return kit.gameObject;
    }

    /// <summary>The tournaments panel carries its client, DuelsManager, so opening the panel runs its OnEnable (a finished
    /// round's score is submitted, the list loaded); its lists, details, result popup and name entry are the panel's
    /// children the stand-in made for its references, nested where the code expects them.</summary>
    static void BuildDuels(GameObject _panel)
    {
        DuelsManager duels = _panel.AddComponent<DuelsManager>();
        Transform panel = _panel.transform;
        panel.Find("tournamentListParent").SetParent(panel.Find("tournamentListHierarchy"), false);
        panel.Find("leaderboardParent").SetParent(panel.Find("leaderboardHierarchy"), false);
        panel.Find("listErrorHierarchy").gameObject.AddComponent<Text>().text = "The tournaments could not be loaded. Try again later.";
        Replace(duels, "tournamentListItemPrefab", Prefab<TournamentListItem>("TournamentListItem").gameObject);
        Replace(duels, "leaderboardListItemPrefab", Prefab<LeaderboardListItem>("LeaderboardListItem").gameObject);
        Replace(duels, "featuredPrizePrefab", Prefab<TournamentPrizeItemFeatured>("FeaturedPrizeItem").gameObject);
        TournamentDetails details = panel.Find("tournamentDetails").GetComponent<TournamentDetails>();
        Replace(details, "prizeItemPrefab", Prefab<TournamentPrizeItem>("PrizeItem").gameObject);
        details.gameObject.SetActive(false);
        duels.enableWhenFeaturedEvent = new[] { Child("FeaturedLayout", details.gameObject) };
        duels.enableWhenNotFeaturedEvent = new[] { Child("NormalLayout", details.gameObject) };
        // Its own object, so that its prize items get their labels too.
        RecentTournamentPopup recent = Add<RecentTournamentPopup>("recentTournamentPopup", _panel);
        Replace(duels, "recentTournamentPopup", recent);
        recent.gameObject.SetActive(false);

        // The player's name entry: the filter cleans the input, and the confirm button is live while the input's label
        // (the text it shows as it is typed) holds a name.
        Transform nameEntry = panel.Find("nameEntryHierarchy");
        InputField input = panel.Find("playerNameInput").GetComponent<InputField>();
        input.transform.SetParent(nameEntry, false);
        TextInputFilter filter = panel.Find("playerNameFilter").GetComponent<TextInputFilter>();
        filter.transform.SetParent(nameEntry, false);
        Replace(filter, "inputText", input);
        EnableButtonIfTextIsValid confirm = Add<EnableButtonIfTextIsValid>("ConfirmButton", nameEntry.gameObject);
        Text inputLabel = confirm.transform.Find("textLabel").GetComponent<Text>();
        inputLabel.transform.SetParent(input.transform, false);
        input.onValueChanged.AddListener(_text => inputLabel.text = _text);
        nameEntry.gameObject.SetActive(false);
    }

    /// <summary>Sets the field to the scene's object in place of the blank placeholder the stand-in made, which goes.</summary>
    static void Replace(Component _component, string _field, UnityEngine.Object _value)
    {
        FieldInfo info = _component.GetType().GetField(_field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        UnityEngine.Object placeholder = (UnityEngine.Object)info.GetValue(_component);
        UnityEngine.Object.DestroyImmediate(placeholder is Component component ? component.gameObject : placeholder);
        info.SetValue(_component, _value);
    }

    static FTUEPanelData FtuePanel(GameObject _panel, string _text)
    {
        GameObject step = Child("Step", _panel);
        step.AddComponent<Text>().text = _text;
        step.SetActive(false);
        return new FTUEPanelData { panel = step, animator = step.AddComponent<Animator>(), animToPlay = "Show" };
    }

    /// <summary>The native ad: its two layouts, children named as the container looks them up, in an overlay
    /// hidden until an ad is shown. The layouts are left unset, so Awake finds them by name.</summary>
    static void BuildNativeAd(GameObject _managers, GameObject _canvas)
    {
        NativeAdContainer native = Add<NativeAdContainer>("NativeAdContainer", _managers);
        GameObject container = Child("NativeAd", _canvas);
        container.SetActive(false);
        Set(native, "container", container);
        Set(native, "background", Child("Background", container).AddComponent<Button>());
        foreach (string layout in new[] { "WebAdContainer", "AppAdContainer" })
        {
            GameObject ad = Child(layout, container);
            ad.AddComponent<Image>();
            ad.AddComponent<Button>();
            Child("ButtonClose", ad).AddComponent<Button>();
            Child("Name", ad).AddComponent<Text>();
            Child("Description", ad).AddComponent<Text>();
            Child("Icon", ad).AddComponent<Image>();
            Child(layout == "WebAdContainer" ? "AdImage" : "InstallStatus", ad).AddComponent(layout == "WebAdContainer" ? typeof(Image) : typeof(Text));
        }
        foreach (string field in new[] { "webAd", "appAd", "installStatus", "adImage" })
        {
            Set(native, field, null);
        }
    }

    /// <summary>The ids of the store's items, from the data the game loads.</summary>
    static IEnumerable<string> CharacterIds()
    {
        return ((CharacterLoadOrderScriptable)Resources.Load("CharacterList")).charList.Select(character => character.store_id);
    }

    /// <summary>A prefab: an active object carrying T under the inactive holder, so it never wakes.</summary>
    static T Prefab<T>(string _name) where T : Component
    {
        GameObject prefab = Child(_name, prefabs);
        return prefab.GetComponent<T>() ?? prefab.AddComponent<T>();
    }

    static GameObject Effect(string _name)
    {
        DestroyAfterPFX effect = Prefab<DestroyAfterPFX>(_name);
        effect.particlesToPlay = effect.gameObject.AddComponent<ParticleSystem>();
        return effect.gameObject;
    }

    static GameObject Child(string _name, GameObject _parent)
    {
        GameObject child = new GameObject(_name);
        child.transform.SetParent(_parent.transform, false);
        return child;
    }

    /// <summary>Those fields' objects, made under a panel, where the scene keeps them.</summary>
    static void Adopt(Component _component, GameObject _panel, params string[] _fields)
    {
        foreach (string field in _fields)
        {
            FieldInfo info = _component.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            GameObject child = Child(field, _panel);
            info.SetValue(_component, info.FieldType == typeof(GameObject) ? child : (object)(child.GetComponent(info.FieldType) ?? child.AddComponent(info.FieldType)));
        }
    }

    /// <summary>A new child of the root (or of _parent) carrying T.</summary>
    static T Add<T>(string _name, GameObject _parent = null) where T : Component
    {
        GameObject child = new GameObject(_name);
        child.transform.SetParent((_parent ?? root).transform, false);
        return child.AddComponent<T>();
    }

    static void Set(object _target, string _field, object _value)
    {
        _target.GetType().GetField(_field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_target, _value);
    }

    public static Type FindType(string _name)
    {
        return new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == _name || t.FullName == _name) ?? throw new TypeLoadException(_name);
    }

    /// <summary>The scene's shown component of that type (Type#N: the Nth, in screen order), or null: never a prefab or an inactive one.</summary>
    public static Component FindComponent(string _name)
    {
        string[] typeAndNth = _name.Split('#');
        Type type = FindType(typeAndNth[0]);
        return FrameLoop.AllRoots.SelectMany(r => r.GetComponentsInChildren(type, false))
            .Skip(typeAndNth.Length > 1 ? int.Parse(typeAndNth[1]) - 1 : 0).FirstOrDefault();
    }

    /// <summary>The stand-in for the display: each active panel or overlay (the canvas's children) and the active texts and sliders under it.</summary>
    public static string Screen()
    {
        StringBuilder text = new StringBuilder();
        IEnumerable<GameObject> shown = panels != null ? panels[0].transform.parent.Cast<Transform>().Select(t => t.gameObject) : new[] { root };
        foreach (GameObject panel in shown.Where(p => p.activeInHierarchy))
        {
            text.AppendLine("[" + panel.name + "]");
            foreach (Behaviour shownPart in panel.GetComponentsInChildren<Behaviour>(false))
            {
                if (shownPart is Text label && !string.IsNullOrEmpty(label.text))
                {
                    text.AppendLine("  " + label.gameObject.name + ": " + label.text.Replace("\n", " | "));
                }
                else if (shownPart is Slider slider)
                {
                    text.AppendLine("  " + slider.gameObject.name + " (slider): " + slider.value.ToString("0.##"));
                }
            }
            foreach (InputField input in panel.GetComponentsInChildren<InputField>(false))
            {
                text.AppendLine("  " + input.gameObject.name + " (input): " + input.text);
            }
        }
        return text.ToString();
    }
}
