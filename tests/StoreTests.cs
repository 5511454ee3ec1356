using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    /// <summary>A tutorial-done player with these prefs strings (and ints) besides.</summary>
    static string Prefs(string _strings, string _ints = "")
    {
        // _ints goes in right after ftueComplete, so it must begin with a comma; _strings is the
        // whole body of the strings object.
        return "{\"ints\":{\"ftueComplete\":1" + _ints + "},\"strings\":{" + _strings + "}}";
    }

    /// <summary>
    /// The bat is equipped, and it is unlocked along with the default character.
    /// </summary>
    const string BatEquipped = "\"CurrentCharacter\":\"character_bat\",\"CurrentTorch\":\"torch_default\",\"UnlockedCharacters\":\"character_default;character_bat\"";

    static void Start(string _prefs)
    {
        Scene.Start(_prefs);
        Scene.Run("UI_Splash.ProceedToGame");
    }

    static string OpenStore()
    {
        Scene.Run("UI_MainMenu.OpenStore");
        // A tenth of a second lets the store build its items before the screen is read.
        Scene.Frames(0.1f);
        return Scene.Screen();
    }

    static string ScrollTo(int _index)
    {
        Scene.Run("HorizontalScrollSnap.SetToTargetPos " + _index);
        return Scene.Screen();
    }

    static int Items()
    {
        // Counts the items listed in the store's current state, characters or torches.
        return SceneBuilder.panels[(int)PanelID.Store].transform.Find("scrollSnap/content").childCount;
    }

    static CharacterLockState Lock(string _id)
    {
        return SaveData.IsCharacterUnlocked(_id);
    }

    [Fact]
    public void OpeningTheStoreListsTheStoreCharactersAndSnapsToTheEquippedOne()
    {
        // CurrentCharacterIndex must agree with the bat's place in the character list, or the
        // saved string and index disagree.
        Start(Prefs(BatEquipped, ",\"CurrentCharacterIndex\":1"));
        string screen = OpenStore();

        // Not "Power Practical", not the subscription character.
        Assert.Equal(4, Items());
        Assert.Contains("characterNameText: Bat", screen);
        Assert.Contains("rarityRare: Rare", screen);
        Assert.Contains("equipedButton: Equipped", screen);
        Assert.DoesNotContain("rentButton", screen);
    }

    [Fact]
    public void AnItemLeftOutOfTheStoreDoesNotShiftTheItemsAfterIt()
    {
        Start(Prefs(BatEquipped, ",\"CurrentCharacterIndex\":4"));
        // A character list with "Power Practical" second and the bat fifth
        DataManager.characterStrings[1] = "character_power_practical";
        DataManager.characterStrings[4] = "character_bat";
        DataManager.characterIDs["character_power_practical"] = 1;
        DataManager.characterIDs["character_bat"] = 4;

        Assert.Contains("characterNameText: Bat", OpenStore());
        Assert.Contains("characterNameText: Knight", ScrollTo(2));
        ScrollTo(3);
        Scene.Run("UI_Store.SelectCharacter");
        Assert.Equal("character_bat", SaveData.GetCurrentCharacterString());
        // The saved index is the character list's index, not the scroll position.
        Assert.Equal(4, SaveData.GetCurrentCharacterIndex());
    }

    [Fact]
    public void ScrollingShowsEachItemsButtonsAndSelectingEquipsCharactersAndTorches()
    {
        Start(Prefs(BatEquipped + ",\"UnlockedTorches\":\"torch_default;torch_blue\"", ",\"CurrentCharacterIndex\":1"));
        OpenStore();

        string screen = ScrollTo(2);
        Assert.Contains("characterNameText: Pumpkin", screen);
        Assert.Contains("rarityHalloween: Halloween", screen);
        Assert.Contains("unlockAtText: Unlocks at 1500m", screen);
        Assert.Contains("rentButton: Rent", screen);
        // An IAP item is bought, never unlocked by distance.
        screen = ScrollTo(3);
        Assert.Contains("characterNameText: Knight", screen);
        Assert.DoesNotContain("unlockAtButton", screen);

        screen = ScrollTo(0);
        // The default character is unlocked but not equipped, so it offers Equip.
        Assert.Contains("equipButton: Equip", screen);
        Scene.Run("UI_Store.SelectCharacter");
        Assert.Contains("equipedButton: Equipped", Scene.Screen());
        Assert.Equal("character_default", SaveData.GetCurrentCharacterString());

        // State 1 is the torch store; the short wait lets it rebuild its items.
        Scene.Run("UI_Store.SwitchStoreState 1");
        Scene.Frames(0.1f);
        Assert.Equal(4, Items());
        Assert.Contains("characterNameText: Torch", Scene.Screen());
        ScrollTo(1);
        Scene.Run("UI_Store.SelectCharacter");
        Assert.Equal("torch_blue", SaveData.GetCurrentTorchString());
        // The torch index follows the torch's place in the list, here 1.
        Assert.Equal(1, SaveData.GetCurrentTorchIndex());

        // Switching back shows the character chosen earlier as still equipped.
        Scene.Run("UI_Store.SwitchStoreState 0");
        Scene.Frames(0.1f);
        Assert.Contains("characterNameText: Explorer", Scene.Screen());
        Assert.Contains("equipedButton: Equipped", Scene.Screen());
    }

    [Fact]
    public void RentingEquipsTheItemUntilTheCooldownThenGivesTheOldOneBack()
    {
        Start(Scene.TutorialDone);
        OpenStore();
        ScrollTo(1);
        Scene.Run("UI_Store.ShowRentAd");
        // The rent lasts ten minutes, shown as 00:10:00.
        Assert.Contains("bodyText: Watch an ad to use this character for 00:10:00?", Scene.Screen());
        Scene.Run("PopupWindowUI.Confirm");
        Scene.Frames(0.2f);

        string screen = Scene.Screen();
        Assert.Equal("character_bat", SaveData.GetCurrentCharacterString());
        Assert.Equal(CharacterLockState.Unlocked, Lock("character_bat"));
        Assert.Contains("equipedButton: Equipped", screen);
        // Frames have already run, so only the start of the countdown is fixed.
        Assert.Contains("rentCooldownText: Time left: 00:09:5", screen);

        // The rent end is kept under "rentCharacter" plus the id. Moving it one second into the
        // past ends the rent on the next frame.
        PlayerPrefs.SetString("rentCharactercharacter_bat", DateTime.Now.AddSeconds(-1).ToString());
        Scene.Frames(0.1f);
        screen = Scene.Screen();
        Assert.Equal(CharacterLockState.Locked, Lock("character_bat"));
        Assert.Equal("character_default", SaveData.GetCurrentCharacterString());
        // Once the rent ends, the bat goes back to its distance unlock.
        Assert.Contains("unlockAtText: Unlocks at 250m", screen);
        Assert.DoesNotContain("rentCooldownText", screen);
    }

    [Fact]
    public void ARentThatRanOutOutsideTheStoreIsTakenBackAtStartAndAfterARound()
    {
        string past = DateTime.Now.AddSeconds(-5).ToString();
        // The bat's rent ran out before launch, so start takes it back. trial_override_character
        // names the character to put back.
        Start(Prefs(BatEquipped + ",\"trial_override_character\":\"character_default\",\"rentCharactercharacter_bat\":\"" + past + "\"", ",\"CurrentCharacterIndex\":1"));
        Assert.Equal(CharacterLockState.Locked, Lock("character_bat"));
        Assert.Equal("character_default", SaveData.GetCurrentCharacterString());

        OpenStore();
        ScrollTo(2);
        Scene.Run("UI_Store.ShowRentAd");
        Scene.Run("PopupWindowUI.Confirm");
        Scene.Run("PanelManager.DisableScreen Store");
        Scene.Run("PanelManager.EnableScreen MainMenu");
        Assert.Equal("character_pumpkin", SaveData.GetCurrentCharacterString());
        PlayerPrefs.SetString("rentCharactercharacter_pumpkin", past);
        // The menu alone does not take back a rent that has run out.
        Scene.Frames(0.1f);
        Assert.Equal(CharacterLockState.Unlocked, Lock("character_pumpkin"));

        Scene.Run("UI_MainMenu.StartGame");
        Scene.Run("GameManager.SetDistanceThisRound 100");
        // The end of a round checks rents, then locks the pumpkin and restores the default.
        Scene.Run("GameManager.GameOver Enemy");
        Assert.Equal(CharacterLockState.Locked, Lock("character_pumpkin"));
        Assert.Equal("character_default", SaveData.GetCurrentCharacterString());
    }

    [Fact]
    public void EachWatchedAdStepsTowardsTheCostThenUnlocksAndTheProgressStaysAtTheCost()
    {
        Start(Scene.TutorialDone);
        OpenStore();
        ScrollTo(2);
        // Four ads against a cost of three: the fourth shows that progress stops at the cost.
        for (int ad = 1; ad <= 4; ad++)
        {
            Scene.Run("UI_Store.ShowWatchAd");
            Assert.Contains("titleText: Free character", Scene.Screen());
            Scene.Run("PopupWindowUI.Confirm");
            Scene.Frames(0.2f);
            // For ads 1 to 4 the count reads 1, 2, 3, 3.
            Assert.Equal(Math.Min(ad, 3), SaveData.GetItemAdsWatched("character_pumpkin"));
            Assert.Equal(ad < 3 ? CharacterLockState.Locked : CharacterLockState.Unlocked, Lock("character_pumpkin"));
        }
        Assert.Equal("character_pumpkin", SaveData.GetCurrentCharacterString());
        Assert.Contains("equipedButton: Equipped", Scene.Screen());
    }

    [Fact]
    public void APurchaseIsRefusedUnpaidAndTheVipOfferAndRestoreGiveNothing()
    {
        Start(Scene.TutorialDone);
        OpenStore();
        ScrollTo(3);
        // With no payment the purchase fails, and the loading overlay is not left up.
        Scene.Run("UI_Store.PurchaseIAP");
        string screen = Scene.Screen();
        Assert.Contains("titleText: Purchase failed", screen);
        Assert.DoesNotContain("[Loading]", screen);
        Assert.Equal(CharacterLockState.Locked, Lock("character_knight"));
        Scene.Run("PopupWindowUI.Confirm");

        // Typed input stands in for a tap: it neither writes the save nor runs a purchase's success.
        Assert.Contains("Refused", Scene.Log(() => Scene.Run("SaveData.UnlockCharacter character_knight")));
        Assert.Contains("Refused", Scene.Log(() => Scene.Run("FirstPurchasePackage.PurchaseSuccess x")));
        Assert.Equal(CharacterLockState.Locked, Lock("character_knight"));
        Assert.False(SaveData.IsFPPPurchased());

        // The VIP offer only opens a popup, and cancelling it buys nothing.
        Scene.Run("UI_Store.BuySubscripton");
        Assert.Contains("SubscriptionPopup: VIP membership", Scene.Screen());
        Scene.Run("PopupWindowUI.PopupCancelled");

        // With nothing paid, a restore unlocks nothing and starts no subscription.
        Scene.Run("UI_Settings.RestorePurchases");
        Assert.Equal(CharacterLockState.Locked, Lock("character_knight"));
        Assert.False(GameManager.IsSubscriptionActive);

        // Paid (the test's own call), the item is unlocked and equipped and the loading stays up.
        UnityPurchasing.StandInPays = true;
        // The finally resets the static flag, so a failed assertion cannot leave later tests
        // paying.
        try
        {
            Scene.Run("UI_Store.PurchaseIAP");
        }
        finally
        {
            UnityPurchasing.StandInPays = false;
        }
        Assert.Equal(CharacterLockState.Unlocked, Lock("character_knight"));
        Assert.Equal("character_knight", SaveData.GetCurrentCharacterString());
        Assert.Contains("[Loading]", Scene.Screen());
    }

    [Fact]
    public void WithoutASubscriptionTheEquippedSubscriptionItemsAreLockedAndSwappedForTheDefaults()
    {
        // The vampire and the VIP torch, at index 5 each, are unlocked in the save. Without a
        // subscription, opening the store locks both and equips the defaults.
        Start(Prefs("\"CurrentCharacter\":\"character_vampire\",\"UnlockedCharacters\":\"character_default;character_vampire\"," +
            "\"CurrentTorch\":\"torch_vip\",\"UnlockedTorches\":\"torch_default;torch_vip\"", ",\"CurrentCharacterIndex\":5,\"CurrentTorchIndex\":5"));
        OpenStore();
        Assert.Equal(CharacterLockState.Locked, Lock("character_vampire"));
        Assert.Equal(CharacterLockState.Locked, SaveData.IsTorchUnlocked("torch_vip"));
        Assert.Equal("character_default", SaveData.GetCurrentCharacterString());
        Assert.Equal("torch_default", SaveData.GetCurrentTorchString());
    }
}
