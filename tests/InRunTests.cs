/*
 * Checks what happens during a run: obstacle and environment kits laid along the track and
 * recycled, enemy spawners inside kits, chests opened by the torch's light, flying coins, pooled
 * particle effects and HUD popups, the battery display and touch input. StartRun puts each test in
 * a fresh run started from the menu. The runner's movement is not driven by these scripts, so
 * tests move the player's playerNode by hand and step time with Scene.Frames. EnemiesFrom ties
 * each active enemy back to the kit that spawned it, which is how spawner results are counted.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class InRunTests
{
    /// <summary>A run started from the menu; _chestsDue makes every obstacle kit carry a chest.</summary>
    static void StartRun(string _prefs = Scene.TutorialDone, bool _chestsDue = false)
    {
        Scene.Start(_prefs);
        Scene.Run("UI_Splash.ProceedToGame");
        if (_chestsDue)
        {
            DesignManager.Instance.chestFrequencyMin = DesignManager.Instance.chestFrequencyMax = 0;
        }
        Scene.Run("UI_MainMenu.StartGame");
        if (_chestsDue)
        {
            // A chest on a ground spawner waits for the player: the node moves on as the runner would
            Player.Instance.transform.Find("playerNode").position = new Vector3(0, 0, 25);
            // Two seconds of frames let the chest come within reach before the test opens it.
            Scene.Frames(2);
        }
    }

    /// <summary>
    /// Counts the active enemies whose kitSpawnedIn is _kit. Enemies from other kits, and ones not
    /// yet spawned, are left out.
    /// </summary>
    static int EnemiesFrom(OBSKit _kit)
    {
        return EnemyManager.Instance.activeEnemies.Count(e => e.kitSpawnedIn == _kit);
    }

    [Fact]
    public void KitsAreLaidAlongTheRunAndRecycledByName()
    {
        StartRun();
        // A fresh run lays six environment kits and two obstacle kits, and the first obstacle kit
        // holds two enemies from the start.
        Assert.Equal(6, EnvKitSpawner.Instance.ActiveKits.Count);
        GameObject first = ObsKitSpawner.Instance.ActiveKits[0];
        Assert.Equal(2, ObsKitSpawner.Instance.ActiveKits.Count);
        Assert.Equal(2, EnemiesFrom(first.GetComponent<OBSKit>()));

        // The runner's movement is not in the scripts: the node is moved as it would move it
        Transform node = Player.Instance.transform.Find("playerNode");
        // Twenty steps of 10 units, a quarter second apart, move the node 200 units over five
        // seconds of frames.
        for (int i = 0; i < 20; i++)
        {
            node.position += new Vector3(0, 0, 10);
            Scene.Frames(0.25f);
        }
        // Every obstacle kit now lies beyond z 100, yet the first kit object is among them again.
        // It was moved ahead and reused, and it keeps the name ObsKitVeryEasy.
        Assert.All(ObsKitSpawner.Instance.ActiveKits, kit => Assert.True(kit.transform.position.z > 100));
        Assert.Contains(first, ObsKitSpawner.Instance.ActiveKits);
        Assert.Equal("ObsKitVeryEasy", first.name);
        Assert.True(EnvKitSpawner.Instance.ActiveKits[0].transform.position.z >= 140);

        // The environment kits are copied out before clearing, so their destruction can still be
        // checked afterwards.
        GameObject[] environment = EnvKitSpawner.Instance.ActiveKits.ToArray();
        // EORReset empties the obstacle list and switches its kits off, and ClearAllKits empties
        // the environment list.
        ObsKitSpawner.Instance.EORReset();
        EnvKitSpawner.Instance.ClearAllKits();
        Assert.Empty(ObsKitSpawner.Instance.ActiveKits);
        Assert.False(first.activeSelf);
        Assert.Empty(EnvKitSpawner.Instance.ActiveKits);
        // After the state goes to Menu and one short frame, the environment kits are destroyed.
        // Assert.False works on them because a destroyed UnityEngine.Object converts to false.
        GameManager.Instance.SetGameState(GameState.Menu);
        Scene.Frames(0.05f);
        Assert.All(environment, kit => Assert.False(kit));
    }

    [Fact]
    public void EnemySpawnersSpawnOnceWithinTheirRadius()
    {
        StartRun();
        OBSKit kit = ObsKitSpawner.Instance.ActiveKits[0].GetComponent<OBSKit>();
        // The asserted radius of 10 + 16 = 26 matches the local z of 16 that ResetSpawner puts the
        // spawner back to below.
        EnemySpawner ground = kit.spawners[2];
        Assert.Equal(10 + 16, ground.spawnRadius);
        Assert.Equal(2, EnemiesFrom(kit));

        // The ground spawner closes in on the player and spawns its enemy once inside the radius
        float lastZ = ground.transform.position.z;
        // While the spawner is outside the radius, it moves toward the player on every step and
        // nothing new spawns.
        while (Vector3.Distance(ground.transform.position, Player.Instance.GetNodePositon()) > ground.spawnRadius)
        {
            Assert.Equal(2, EnemiesFrom(kit));
            Scene.Frames(0.05f);
            Assert.True(ground.transform.position.z < lastZ);
            lastZ = ground.transform.position.z;
        }
        // One more step inside the radius spawns exactly one enemy, of the spawner's type and tied
        // to this kit.
        Scene.Frames(0.05f);
        Assert.Equal(3, EnemiesFrom(kit));
        Assert.Contains(EnemyManager.Instance.activeEnemies, e => e.type == ground.enemyToSpawn && e.kitSpawnedIn == kit);
        // Once it has spawned, the spawner stops moving and spawns nothing more over a further
        // second.
        lastZ = ground.transform.position.z;
        Scene.Frames(1);
        Assert.Equal(3, EnemiesFrom(kit));
        Assert.Equal(lastZ, ground.transform.position.z);

        // ResetSpawner puts the spawner back at local z 16 and clears its selected flag.
        ground.ResetSpawner();
        Assert.Equal(16, ground.transform.localPosition.z);
        Assert.False(ground.IsAlreadySelected());

        // Boss wave spawners wait for their countdown instead
        Player.Instance.calledForMiniboss = true;
        Scene.Frames(0.5f);
        OBSKit wave = ObsKitSpawner.Instance.ActiveKits.Last().GetComponent<OBSKit>();
        Assert.True(wave.isBossBattle);
        Assert.Equal(0, EnemiesFrom(wave));
        Scene.Frames(1);
        Assert.Equal(3, EnemiesFrom(wave));

        // A wave kit goes back to its stack and, laid again, still spawns on its countdown
        ObsKitSpawner.Instance.EORReset();
        Assert.Same(wave, ObsKitSpawner.Instance.SpawnBossKit());
        Scene.Frames(1);
        Assert.Equal(6, EnemiesFrom(wave));
    }

    [Fact]
    public void AChestLitByTheTorchExplodesOncePayingItsCoins()
    {
        // These prefs set GameMuted and HapticState with the tutorial done, and the log below must
        // then contain a haptic success.
        StartRun("{\"ints\":{\"ftueComplete\":1,\"GameMuted\":0,\"HapticState\":0}}", true);
        int chests = PowerupManager.Instance.activeSpecialItems.Count;
        ChestLogic chest = (ChestLogic)SceneBuilder.FindComponent("ChestLogic");
        // The chest's text point is turned into screen space now, before the chest is destroyed,
        // so the popup's place can be checked against it.
        Vector3 screenPoint = CameraRig.Instance.followCam.WorldToScreenPoint(chest.textLocation.position);

        string log = Scene.Log(() =>
        {
            // One trigger enter and 1.2 seconds of light open the chest. It pays 50 coins, is
            // destroyed, leaves the special item list and shows a +50 popup.
            Scene.Run("ChestLogic.OnTriggerEnter BoxCollider");
            Scene.Frames(1.2f);
        });
        Assert.Equal("50", CurrencyManager.CurrentCoins.ToString());
        Assert.Contains("Haptics: Success", log);
        Assert.False(chest);
        Assert.Equal(chests - 1, PowerupManager.Instance.activeSpecialItems.Count);
        Assert.Contains("scoreText: +50", Scene.Screen());
        ScorePopup popup = UIManager.UI_HUD.GetComponentsInChildren<ScorePopup>(false).Single();
        // The popup's anchor x is the chest's screen x as a fraction of the screen width, to three
        // decimals.
        Assert.Equal(screenPoint.x / Screen.width, ((RectTransform)popup.transform.Find("rect")).anchorMin.x, 3);
        Assert.Equal("Coins", popup.transform.Find("animator").GetComponent<Animator>().CurrentStateName);
        Assert.True(PFXManager.recycledPFX.ContainsKey("ChestCoins"));

        // A further second adds nothing, so the chest pays only once.
        Scene.Frames(1);
        Assert.Equal("50", CurrencyManager.CurrentCoins.ToString());
    }

    [Fact]
    public void LeavingTheLightPausesTheChestTimerAndASubscriptionDoublesTheCoins()
    {
        StartRun(Scene.TutorialDone, true);
        // The subscription is bought with StandInPays true, and the flag is reset in finally so
        // later purchases fail again.
        UnityPurchasing.StandInPays = true;
        try
        {
            IAPManager.BuyProduct("ghostpop_subscription", null, null);
        }
        finally
        {
            UnityPurchasing.StandInPays = false;
        }
        Assert.True(GameManager.IsSubscriptionActive);

        // 0.6 seconds of light and then 2 seconds away pay nothing, then 0.5 more seconds in the
        // light open the chest, 1.1 seconds of light in all. With the subscription the 50 becomes
        // 100.
        string log = Scene.Log(() =>
        {
            Scene.Run("ChestLogic.OnTriggerEnter BoxCollider");
            Scene.Frames(0.6f);
            Scene.Run("ChestLogic.OnTriggerExit BoxCollider");
            Scene.Frames(2);
            Assert.Equal("0", CurrencyManager.CurrentCoins.ToString());
            Scene.Run("ChestLogic.OnTriggerEnter BoxCollider");
            Scene.Frames(0.5f);
        });
        Assert.Equal("100", CurrencyManager.CurrentCoins.ToString());
        // With the default TutorialDone prefs the opening logs no haptic.
        Assert.DoesNotContain("Haptics: Success", log);
    }

    [Fact]
    public void CoinFliesToItsBurstTargetThenHomesOnThePlayer()
    {
        StartRun();
        // A bare coin placed at z 10 and sent toward a point 2 units to its side.
        CoinLogic coin = new GameObject("Coin").AddComponent<CoinLogic>();
        coin.transform.position = new Vector3(0, 0, 10);
        coin.SetTargetPos(new Vector3(2, 0, 10));
        // Takes up to 20 steps of 0.05 seconds, stopping once the coin is within 0.1 of the
        // target.
        for (int i = 0; i < 20 && Vector3.Distance(coin.transform.position, coin.targetPos) > 0.1f; i++)
        {
            Scene.Frames(0.05f);
        }
        Assert.True(Vector3.Distance(coin.transform.position, coin.targetPos) <= 0.1f);
        // Two more seconds bring the coin exactly onto the player's node.
        Scene.Frames(2);
        Assert.Equal(Player.Instance.GetNodePositon(), coin.transform.position);
    }

    [Fact]
    public void EffectsAndHudPopupsArePooledAndTheBatteryShowsItsState()
    {
        StartRun();
        GameObject puff = DesignManager.Instance.coinPuffPFX;
        // PlayPFX gives a playing effect at the given point. After 2.1 seconds it is switched off
        // and the same instance is handed out again, and a null prefab gives null.
        ParticleSystem effect = PFXManager.PlayPFX(puff, new Vector3(1, 2, 3), PFXManager.Instance.transform);
        Assert.True(effect.isPlaying);
        Assert.Equal(new Vector3(1, 2, 3), effect.transform.position);
        Scene.Frames(2.1f);
        Assert.False(effect.gameObject.activeSelf);
        Assert.Same(effect, PFXManager.PlayPFX(puff, Vector3.zero, PFXManager.Instance.transform));
        Assert.Null(PFXManager.PlayPFX(null, Vector3.zero, PFXManager.Instance.transform));

        UI_HUD hud = UIManager.UI_HUD;
        // The popup is anchored at the screen point over the screen size: 540 and 480 become 0.5
        // and 0.25, which fits a 1080 by 1920 screen.
        ScorePopup score = hud.SpawnTextPopup(new Vector2(540, 480), 25, Color.red);
        Assert.Equal(new Vector2(0.5f, 0.25f), ((RectTransform)score.transform.Find("rect")).anchorMin);
        Assert.Contains("scoreText: 25", Scene.Screen());
        // Recycled score popups and tickers are reused by the next spawn of the same kind.
        score.RecycleScorePopup();
        Assert.False(score.gameObject.activeSelf);
        Assert.Same(score, hud.SpawnTextPopup(Vector2.zero, 5, Color.red));
        hud.ShowCriticalPopup(Vector2.zero);
        ScorePopup ticker = hud.SpawnTickerPopup(Vector2.zero, 0);
        ticker.RecycleTicker();
        Assert.Same(ticker, hud.SpawnTickerPopup(Vector2.zero, 0));

        Animator battery = hud.transform.Find("batteryAnimator").GetComponent<Animator>();
        Image fill = hud.transform.Find("fillAmount").GetComponent<Image>();
        // At 0.2 the fill turns red, the LowBattery flag is set and the torch warning plays, and
        // 0.9 clears the flag.
        hud.UpdateBatteryFIll(0.2f);
        Assert.Equal(Color.red.g, fill.color.g);
        Assert.True(battery.GetBool("LowBattery"));
        Assert.True(AudioController.IsPlaying("Torch_Warning"));
        hud.UpdateBatteryFIll(0.9f);
        Assert.False(battery.GetBool("LowBattery"));

        // With coin frenzy active the fill takes the coin colour, and TurnOnPowerUp shows only the
        // coin icon. PowerupManager's EORReset hides the icon and clears the powerup.
        PowerupManager.Instance.currentActivePowerup = PowerUpType.CoinFrenzy;
        hud.UpdateBatteryFillColour();
        Assert.Equal(DesignManager.Instance.coinColour.g, fill.color.g);
        hud.TurnOnPowerUp(PowerUpType.CoinFrenzy);
        Assert.True(hud.transform.Find("powerupCoin").gameObject.activeSelf);
        Assert.False(hud.transform.Find("powerupScore").gameObject.activeSelf);
        PowerupManager.Instance.EORReset();
        Assert.False(hud.transform.Find("powerupCoin").gameObject.activeSelf);
        Assert.Equal(PowerUpType.None, PowerupManager.Instance.currentActivePowerup);
    }

    [Fact]
    public void TouchesReachTheInputHandlerAndDragTheJoystick()
    {
        StartRun();
        // (-1, -1) marks that no axis change has arrived. OnAxisChange is assigned rather than
        // added to, so only this lambda receives it.
        Vector2 axis = new Vector2(-1, -1);
        JoyStick.OnAxisChange = _axis => axis = _axis;
        int downs = 0, persists = 0, doubleTaps = 0, twoFingers = 0;
        Action down = () => downs++, persist = () => persists++, doubleTap = () => doubleTaps++;
        // Each input event gets a counter, and the two-finger handler is registered through
        // OnTouchNDown with 2.
        InputHandler.onTouchDown += down;
        InputHandler.onTouchPersist += persist;
        InputHandler.onDoubleTap += doubleTap;
        InputHandler.OnTouchNDown(2, () => twoFingers++);
        try
        {
            // A second tap soon after the first is a double tap
            Scene.Frames(0.5f);
            // Down, up, then down again at another point gives two downs and one double tap, and
            // the stick appears.
            Scene.Run("touch down 300 300");
            Scene.Run("touch up 300 300");
            Scene.Run("touch down 540 400");
            Assert.Equal(2, downs);
            Assert.Equal(1, doubleTaps);
            Assert.True(JoyStick.instance.gameObject.activeSelf);
            // Dragging 270 pixels right from the touch-down point gives a full right axis of (1,
            // 0).
            Scene.Run("touch move 810 400");
            Assert.Equal(new Vector2(1, 0), axis);
            Assert.True(InputHandler.IsTouching());
            // A second finger beginning fires the two-finger handler once. By then the held touch
            // has also persisted at least twice.
            Input.SetTouch(1, TouchPhase.Began, new Vector2(100, 100));
            Scene.Frames(0.05f);
            Assert.Equal(1, twoFingers);
            Assert.True(persists >= 2);
            // Lifting the finger sends a zero axis and hides the stick. The second finger is then
            // ended so it stops counting.
            Scene.Run("touch up 810 400");
            Assert.Equal(Vector2.zero, axis);
            Assert.False(JoyStick.instance.gameObject.activeSelf);
            Input.SetTouch(1, TouchPhase.Ended, new Vector2(100, 100));

            // A touch in the top band hides the stick and sends no axis
            axis = new Vector2(-1, -1);
            Scene.Run("touch down 540 1800");
            Scene.Run("touch move 810 1800");
            Assert.Equal(new Vector2(-1, -1), axis);
            Assert.False(JoyStick.instance.gameObject.activeSelf);
            Scene.Run("touch up 810 1800");

            // A destroyed stick no longer answers touches
            UnityEngine.Object.Destroy(JoyStick.instance.gameObject);
            // Destroy takes effect at the end of the frame, so a frame is stepped before touching
            // again.
            Scene.Frames(0.05f);
            axis = new Vector2(-1, -1);
            Scene.Run("touch down 540 400");
            Scene.Run("touch up 540 400");
            Assert.Equal(new Vector2(-1, -1), axis);
        }
        finally
        {
            // Removes the persist and double-tap handlers from the static events so they do not
            // count in later tests.
            InputHandler.onTouchPersist -= persist;
            InputHandler.onDoubleTap -= doubleTap;
        }
    }
}
