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
        // managers in the hierarchy, so every manager wakes before any panel.
        GameObject canvas = new GameObject("Canvas");
        panels = new GameObject[Enum.GetValues(typeof(PanelID)).Length];
        foreach (PanelID id in Enum.GetValues(typeof(PanelID)))
        {
            panels[(int)id] = new GameObject(id.ToString());
            panels[(int)id].transform.SetParent(canvas.transform, false);
            panels[(int)id].SetActive(id == PanelID.Splash);
        }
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
        Set(Add<CheckpointManager>("CheckpointManager", managers), "checkpointPrefab", Prefab<Checkpoint>("Checkpoint").gameObject);
        Add<PFXManager>("PFXManager", managers);
        Add<PowerupManager>("PowerupManager", managers);
        BuildEnemiesAndKits(managers);
        Add<CameraRig>("CameraRig", managers);
        Add<UI3DBackground>("UI3DBackground", managers);
        Add<UICharacterSpawner>("UICharacterSpawner", managers);
        Add<EnvPFXManager>("EnvPFXManager", managers);
        Add<AdManager>("AdManager", managers);
        Add<NativeAdContainer>("NativeAdContainer", managers);
        Add<AppsflyerManager>("AppsflyerManager", managers);
        Add<UAManager>("UAManager", managers);
        Add<IAPManager>("IAPManager", managers);
        Add<LeaderboardsManager>("LeaderboardsManager", managers);
        Add<CDKeyManager>("CDKeyManager", managers);
        Add<MinigameManager>("MinigameManager", managers);
        Add<InputHandler>("InputHandler", managers);
        Add<UI_AchievementsUnlock>("UI_AchievementsUnlock", managers);

        GameObject menu = panels[(int)PanelID.MainMenu];
        Add<UI_Currency>("Currency", menu);
        Adopt(Add<OwlLogic>("OwlLogic", managers), menu, "owl", "owlAdPopup", "rewardText");
        Adopt(Add<FirstPurchasePackage>("FirstPurchasePackage", managers), menu, "fppButton", "timerText", "offerWindow");
        Add<CrossPromoPopUp>("CrossPromoPopUp", panels[(int)PanelID.EOR]);
        BuildDuels(managers, panels[(int)PanelID.Duels]);

        menu.AddComponent<UI_MainMenu>();
        panels[(int)PanelID.EOR].AddComponent<UI_EOR>();
        UI_FTUE ftue = panels[(int)PanelID.FTUE].AddComponent<UI_FTUE>();
        Set(ftue, "ftueData", new[] { "Tap and hold to shine your torch", "Stun the ghosts before they reach you", "Run as far as you can" }
            .Select(step => FtuePanel(panels[(int)PanelID.FTUE], step)).ToArray());
        UI_HUD hud = panels[(int)PanelID.HUD].AddComponent<UI_HUD>();
        Set(hud, "scorePopup", Prefab<ScorePopup>("ScorePopup").gameObject);
        Set(hud, "criticalPopup", Prefab<ScorePopup>("CriticalPopup").gameObject);
        Set(hud, "tickerPopup", Prefab<ScorePopup>("TickerPopup").gameObject);
        Add<JoyStick>("JoyStick", panels[(int)PanelID.HUD]);
        panels[(int)PanelID.Pause].AddComponent<UI_Pause>();
        UI_Achievements achievements = panels[(int)PanelID.Achievements].AddComponent<UI_Achievements>();
        Set(achievements, "achievementPrefab", Prefab<AchievementItem>("AchievementItem").gameObject);
        UI_Store store = panels[(int)PanelID.Store].AddComponent<UI_Store>();
        HorizontalScrollSnap snap = Add<HorizontalScrollSnap>("ScrollSnap", panels[(int)PanelID.Store]);
        GameObject content = Child("Content", snap.gameObject);
        Set(snap, "content", content.transform);
        Set(snap.gameObject.AddComponent<ScrollShrink>(), "content", content.transform);
        Set(store, "scrollSnap", snap);
        Set(store, "charactersParent", content.transform);
        panels[(int)PanelID.Splash].AddComponent<UI_Splash>();
        panels[(int)PanelID.OfflineCoins].AddComponent<UI_OfflineCoins>();
        UI_Distance distance = panels[(int)PanelID.Distance].AddComponent<UI_Distance>();
        Set(distance, "distanceHierachies", Enum.GetValues(typeof(MinigameType)).Cast<MinigameType>()
            .Select(type => new DistanceHieracy { currentType = type, hierachy = Child(type + "Distance", panels[(int)PanelID.Distance]) }).ToArray());
        Set(distance, "bossMarkers", new[] { Child("BossMarkerNear", panels[(int)PanelID.Distance]), Child("BossMarkerFar", panels[(int)PanelID.Distance]) });
        Set(panels[(int)PanelID.EOR].GetComponent<UI_EOR>(), "incentivizedShareContent", new[] { Child("ShareReward", panels[(int)PanelID.EOR]) });
        panels[(int)PanelID.Upgrades].AddComponent<UI_Upgrades>();
        panels[(int)PanelID.Settings].AddComponent<UI_Settings>();
        Add<UI_Exchange>("Exchange", panels[(int)PanelID.Settings]);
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
            spawner.transform.localPosition = new Vector3(i * 2 - 2, 0, i * 8);
        }
        return kit.gameObject;
    }

    /// <summary>The tournament client, with its lists and popups under the tournaments panel.</summary>
    static void BuildDuels(GameObject _managers, GameObject _panel)
    {
        DuelsManager duels = Add<DuelsManager>("DuelsManager", _managers);
        Adopt(duels, _panel, "tournamentListHierarchy", "tournamentListParent", "listErrorHierarchy", "leaderboardHierarchy", "leaderboardParent", "nameEntryHierarchy", "playerNameInput", "playerNameFilter");
        Set(duels, "tournamentListItemPrefab", Prefab<TournamentListItem>("TournamentListItem").gameObject);
        Set(duels, "leaderboardListItemPrefab", Prefab<LeaderboardListItem>("LeaderboardListItem").gameObject);
        duels.featuredPrizePrefab = Prefab<TournamentPrizeItemFeatured>("FeaturedPrizeItem").gameObject;
        TournamentDetails details = Add<TournamentDetails>("TournamentDetails", _panel);
        Set(details, "prizeItemPrefab", Prefab<TournamentPrizeItem>("PrizeItem").gameObject);
        details.gameObject.SetActive(false);
        Set(duels, "tournamentDetails", details);
        RecentTournamentPopup recent = Add<RecentTournamentPopup>("RecentTournamentPopup", _panel);
        recent.gameObject.SetActive(false);
        Set(duels, "recentTournamentPopup", recent);
    }

    static FTUEPanelData FtuePanel(GameObject _panel, string _text)
    {
        GameObject step = Child("Step", _panel);
        step.AddComponent<Text>().text = _text;
        step.SetActive(false);
        return new FTUEPanelData { panel = step, animator = step.AddComponent<Animator>(), animToPlay = "Show" };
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

    /// <summary>The scene's component of that type: an active one first.</summary>
    public static Component FindComponent(string _typeName)
    {
        Type type = FindType(_typeName);
        Component[] all = root.GetComponentsInChildren(type, true);
        return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault()
            ?? throw new InvalidOperationException("no " + _typeName + " in the scene");
    }

    /// <summary>The stand-in for the display: each active panel and the active texts under it.</summary>
    public static string Screen()
    {
        StringBuilder text = new StringBuilder();
        IEnumerable<GameObject> shown = panels != null ? panels.Where(p => p != null) : new[] { root };
        foreach (GameObject panel in shown.Where(p => p.activeInHierarchy))
        {
            text.AppendLine("[" + panel.name + "]");
            foreach (Text label in panel.GetComponentsInChildren<Text>(false))
            {
                if (!string.IsNullOrEmpty(label.text))
                {
                    text.AppendLine("  " + label.gameObject.name + ": " + label.text.Replace("\n", " | "));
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
