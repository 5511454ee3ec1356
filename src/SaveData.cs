#region SaveData.cs
/// <summary>
/// Description: Handles save data that persists through play sessions
/// </summary>
#endregion
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Static wrapper over PlayerPrefs; every member is static, so the MonoBehaviour instance holds no
/// state. The two unlocked lists are in-memory copies of ';'-separated strings and must be loaded
/// before their lock-state checks reflect stored data.
/// </summary>
public class SaveData : MonoBehaviour {


	#region constants
	public const string HIGHSCORE_STRING = "HighScore";

	public const string COINS_STRING = "Coins";

    /// <summary>
    /// Same key text as COINS_STRING, so both constants address one stored entry.
    /// </summary>
    public const string COINS_LONG_STRING = "Coins";

	public const string UNLOCKED_CHARACTERS_STRING = "UnlockedCharacters";

	public const string CURRENT_CHARACTER_STRING = "CurrentCharacter";

	public const string CURRENT_CHARACTER_INDEX_STRING = "CurrentCharacterIndex";

	public const string UNLOCKED_TORCH_STRING = "UnlockedTorches";

	public const string CURRENT_TORCH_STRING = "CurrentTorch";

	public const string CURRENT_TORCH_INDEX_STRING = "CurrentTorchIndex";

	public const string FTUE_COMPLETE = "ftueComplete";

	public const string UPGRADES_FTUE_COMPLETE = "upgradesFTUEComplete";

	public const string NOPOWER_FTUE_COMPLETE = "nopowerFTUComplete";

	public const string SURROUND_FTUE_COMPLETE = "surroundFTUComplete";

	public const string FIRST_CHARACTER_UNLOCKED = "FirstCharacterUnlocked";

	public const string RATEME_SHOWN = "RateMeShown";

	public const string RATEME_LATER = "RateMeLater";

	public const string GAMES_PLAYED = "GamesPlayed";

    public const string VIDEO_PLAYED = "VIDEO_PLAYED";

    public const string NO_ADS = "No_Ads";

	/// <summary>
	/// Prefix only; the item id is appended to form one counter per item.
	/// </summary>
	public const string CHARACTER_ADS_WATCHED = "AdsWatched_";

	public const string CURRENT_JACKPOT_AMOUNT = "CurrentJackpot";

	public const string FPP_END_TIME = "FPPEndTime";

	public const string FPP_PURCHASED = "FppPurchased";

	public const string DIFFICULTY_INDEX = "DifficultyIndex";

	public const string DIFFICULTY_KIT = "DifficultyKit";

	public const string CURRENT_MILESTONE = "CurrentMilstone";

	public const string PLAYER_UPGRADES = "PlayerUpgrades";

	public const string CURRENT_MILESTONE_VALUE = "CurrentMilestoneValue";

	public const string GAME_MUTED = "GameMuted";

	public const string HAPTICS_STATE = "HapticState";

	public const string CURRENT_MAX_COINS = "CurrentMaxCoins";

	public const string CURRENT_COIN_MULTI = "CurrentCoinMultipler";

	public const string TOTAL_PLAYER_DEATHS = "TotalPlayerDeaths";

	public const string CURRENT_PLAYER_DEATH_INDEX = "MilestoneIndex";

	public const string LAST_PLAYED_TIME = "LastPlayedTime";

	public const string GAMEPLAY_TIMER = "GameplayTimer";

	public const string RATEUS_BUTTON = "RateButton";

	public const string SHARE_REWARD = "ShareReward";

	public const string SUBSCRIPTION_ACTIVE = "SubscriptionActive";

	public const string UPDATE_SEEN = "UpdateSeen";

	public const string STORE_SNAP_REQUIRED = "StoreSnapRequired";

	/// <summary>
	/// The Sub_ constants are prefixes; the product id is appended to each.
	/// </summary>
	public const string SUB_COST_WITHOUT_CURRENCY = "Sub_CostWithoutCurrency";

	public const string SUB_CURRENCY_CODE = "Sub_CurrencyCode";

	public const string SUB_PRODUCT_ID = "Sub_ProductID";

	public const string SUB_PAYLOAD = "Sub_Payload";

	public const string SUB_TRANSACTION_ID = "Sub_TransactionID";

	public const string SUB_JSON = "Sub_Json";

	public const string SUB_SIGNATURE = "Sub_Signature";
	
    public const string USE_DAYS = "USE_DAYS";

    public const string USE_LAST_TIME = "USE_LAST_TIME";

    public const string FIRST_INTO_GAME = "FIRST_INTO_GAME";

    public const string LAST_OWL_TIME = "LAST_OWL_TIME";

    public const string WATCH_OWL_TIMES = "OWL_TIMES";

    #endregion

    /// <summary>
    /// Ticks are stored as decimal text because PlayerPrefs has no 64-bit integer setter. Uses
    /// TimeValidator's time rather than the device clock.
    /// </summary>
    public static void SetUseLastTime() {
        DateTime curr = TimeValidator.Instance.GetRealTime();
        PlayerPrefs.SetString(USE_LAST_TIME, curr.Ticks.ToString());
    }

    public static DateTime GetUseLastTime() {
        // When nothing is stored, the ticks of a fixed early date are returned. Stored text that
        // is not an integer makes long.Parse throw.
        var str = PlayerPrefs.GetString(USE_LAST_TIME, Convert.ToDateTime("2000-11-22 11:14:41").Ticks.ToString());
        return new DateTime(long.Parse(str));
    }

    public static void SetFirstIntoGame() {
        DateTime curr = TimeValidator.Instance.GetRealTime();
        PlayerPrefs.SetString(FIRST_INTO_GAME, curr.Ticks.ToString());
    }

    public static DateTime GetFirstIntoGame() {
        var str = PlayerPrefs.GetString(FIRST_INTO_GAME, Convert.ToDateTime("2000-11-22 11:14:41").Ticks.ToString());
        return new DateTime(long.Parse(str));
    }

    /// <summary>
    /// A missing key counts as 1, matching GetOwlTimes. The first call with n = 1 stores 2.
    /// </summary>
    public static void PlusWatchOwl(int n) {
        int value = PlayerPrefs.GetInt(WATCH_OWL_TIMES, 1);
        PlayerPrefs.SetInt(WATCH_OWL_TIMES, value + n);
        PlayerPrefs.Save (); 
    }

    public static void SetWatchOwlTimes(int n) {
        PlayerPrefs.SetInt(WATCH_OWL_TIMES, n);
        PlayerPrefs.Save(); 
    }

    public static int GetOwlTimes() {
        return PlayerPrefs.GetInt(WATCH_OWL_TIMES, 1);
    }

    public static void SetLastWatchOwlTime(string timeTrack) {
        PlayerPrefs.SetString(LAST_OWL_TIME, timeTrack);
    }

    public static string GetWatchOwlTime() {
        // Stored as text formatted by the caller; the caller also parses it, with this default
        // when never set.
        return PlayerPrefs.GetString(LAST_OWL_TIME, "2000/1/1");
    }

    public static void PlusVideoTimes(int n) {
        int day = PlayerPrefs.GetInt(VIDEO_PLAYED, 0);
        PlayerPrefs.SetInt(VIDEO_PLAYED, day + n);
        PlayerPrefs.Save (); 
    }

    public static int GetVideoTimes() {
        return PlayerPrefs.GetInt(VIDEO_PLAYED, 0);
    }

    /// <summary>
    /// Adds to the stored day count and sends an analytics event only when the new total equals
    /// exactly 3, 7, 14 or 30. A total that steps past one of these, for example from 2 to 4, sends
    /// nothing for it. There is no Save here, so the count reaches disk on a later Save call or
    /// when Unity writes prefs on quit.
    /// </summary>
    public static void PlusGameDays(int day) {
        int old = PlayerPrefs.GetInt(USE_DAYS, 0);
        int now = old + day;
        PlayerPrefs.SetInt(USE_DAYS, now);
        switch (now) {
        case 3:
            string event_a_3 = "GameDays_3";
            Dictionary<string, string> values_a_3 = new Dictionary<string, string>();
            values_a_3.Add("day", now.ToString());
            EventPush.trackRichEvent(event_a_3, values_a_3);
            break;
        case 7:
            string event_a_7 = "GameDays_7";
            Dictionary<string, string> values_a_7 = new Dictionary<string, string>();
            values_a_7.Add("day", now.ToString());
            EventPush.trackRichEvent(event_a_7, values_a_7);
            break;
        case 14:
            string event_b = "GameDays_14";
            Dictionary<string, string> values_b = new Dictionary<string, string>();
            values_b.Add("day", now.ToString());
            EventPush.trackRichEvent(event_b, values_b);
            break;
        case 30:
            string event_c = "GameDays_30";
            Dictionary<string, string> values_c = new Dictionary<string, string>();
            values_c.Add("day", now.ToString());
            EventPush.trackRichEvent(event_c, values_c);
            break;
        }
    }
	/// <summary>
	/// Clears all playerpref data stored, including achievement manager.
	/// </summary>
	public static void ClearAllData() {
		// The static lists are cleared as well as the prefs. SaveUnlockedCharacters and
		// SaveUnlockedTorches rebuild their strings from these lists, so stale entries would
		// otherwise be written back. The final Save flushes the deletions.
		PlayerPrefs.DeleteAll();

		AchievementManager.ResetAllAchievements();

		unlockedCharacters.Clear();

		unlockedTorches.Clear();

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets the highscore Player Preference.
	/// </summary>
	/// <param name="_highscore">Highscore value.</param>
	public static void SetHighscore(int _highscore)
	{
		PlayerPrefs.SetInt(HIGHSCORE_STRING, _highscore);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns highscore display.
	/// </summary>
	/// <returns>The highscore.</returns>
	public static int GetHighscore ()
	{
		return PlayerPrefs.GetInt (HIGHSCORE_STRING, 0);
	}

	/// <summary>
	/// Sets the Coins player preference
	/// </summary>
	/// <param name="_coins">Coins value</param>
	public static void SetCoins(int _coins)
	{
		// Stored as text under the same key as the long overload, so GetCoins reads values written
		// by either one.
		PlayerPrefs.SetString(COINS_STRING, _coins.ToString());

		PlayerPrefs.Save();
	}

    /// <summary>
    /// Unlike the int overload, this leaves the write to a later Save.
    /// </summary>
    public static void SetCoins(long _coins)
    {
        string strCoins =  _coins.ToString();
        PlayerPrefs.SetString(COINS_STRING, strCoins);
    }

	/// <summary>
	/// Gets the coins to display on the menu.
	/// </summary>
	/// <returns>The coins.</returns>
	public static long GetCoins()
	{
        // Coins are kept as text so the total can exceed the 32-bit range of PlayerPrefs ints. A
        // missing key reads as 0. Stored text that is not an integer makes long.Parse throw.
        string coinStr=PlayerPrefs.GetString(COINS_STRING, "0");
        long coins = long.Parse(coinStr);
		return coins;
	}

	/// <summary>
	/// Sets player upgrades
	/// </summary>
	/// <param name="_stats">String for all player upgrade stats.</param>
	public static void SetPlayerUpgrades(string _stats)
	{
		PlayerPrefs.SetString(PLAYER_UPGRADES, _stats);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns the player upgrades string.
	/// </summary>
	/// <returns>The player upgrades.</returns>
	public static string GetPlayerUpgrades()
	{
		return PlayerPrefs.GetString(PLAYER_UPGRADES, string.Empty);
	}

	/// <summary>
	/// Sets the current jackpot.
	/// </summary>
	/// <param name="_amount">an adjustment to the current jackpot.</param>
	public static void SetCurrentJackpot(float _amount)
	{
		PlayerPrefs.SetFloat(CURRENT_JACKPOT_AMOUNT, _amount);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Get the current jackpot amount from player preferences.
	/// </summary>
	/// <returns>The current jackpot.</returns>
	public static float GetCurrentJackpot()
	{
		Debug.Log ("Current Jackpot amount is: " + PlayerPrefs.GetFloat (CURRENT_JACKPOT_AMOUNT));

		return PlayerPrefs.GetFloat(CURRENT_JACKPOT_AMOUNT, 0.0f);
	}

	//STATIC LISTS OF UNLOCKED CHARACTERS
	public static List<string> unlockedCharacters = new List<string>();

	/// <summary>
	/// Loads all previously unlocked characters to the list.
	/// </summary>
	public static void LoadUnlockedCharacters()
	{
		var str = PlayerPrefs.GetString(UNLOCKED_CHARACTERS_STRING);
		// A missing key yields empty text. Empty pieces, including the one after the trailing ';',
		// are skipped, and names already listed are not added again, so calling this twice adds
		// nothing new.
		var strHolder = str.Split(';');

		for(var i = 0;i < strHolder.Length;i++)
        {
            if(!string.IsNullOrEmpty(strHolder[i]) && !unlockedCharacters.Contains(strHolder[i]))
                unlockedCharacters.Add(strHolder[i]);
        }
	}

	/// <summary>
	/// Saves all characters that are in the unlocked list.
	/// </summary>
	public static void SaveUnlockedCharacters()
	{
		// Each name is followed by ';'. For example, ["A","B"] is stored as "A;B;". A name
		// containing ';' would load back as separate names.
		string saveString = string.Empty;
		for(var i = 0;i < unlockedCharacters.Count;i++)
		{
			saveString += unlockedCharacters[i];
			saveString += ";";
		}
		PlayerPrefs.SetString (UNLOCKED_CHARACTERS_STRING, saveString);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlock a character and add to the list, then save all characters that are unlocked.
	/// </summary>
	/// <param name="_name">Characters name.</param>
	public static void UnlockCharacter(string _name)
	{
		if (!unlockedCharacters.Contains (_name)) {
			unlockedCharacters.Add (_name);
			SaveUnlockedCharacters ();

			DataManager.characterData [_name].lockState = CharacterLockState.Unlocked;
		}
	}

	/// <summary>
	/// Lock a character and remove from the list, then save all characters that are unlocked.
	/// </summary>
	/// <param name="_name">Characters name.</param>
	public static void LockCharacter(string _name)
	{
		if(unlockedCharacters.Contains(_name))
		{
			unlockedCharacters.Remove (_name);
			SaveUnlockedCharacters ();

			DataManager.characterData [_name].lockState = CharacterLockState.Locked;
		}
	}

	/// <summary>
	/// Checks if character is unlocked or not.
	/// </summary>
	/// <returns>The character unlocked boolean.</returns>
	/// <param name="_name">Character name.</param>

	public static CharacterLockState IsCharacterUnlocked(string _name)
	{

		// Reads only the in-memory list, not PlayerPrefs.
		return unlockedCharacters.Contains (_name) ? CharacterLockState.Unlocked : CharacterLockState.Locked;
	}

	/// <summary>
	/// Sets the First Character unlocked.
	/// </summary>
	public static void SetFirstCharacterUnlocked()
	{
		PlayerPrefs.SetInt(FIRST_CHARACTER_UNLOCKED, 1);
		PlayerPrefs.Save ();
	}
		
	/// <summary>
	/// Returns if the first character is unlocked.
	/// </summary>
	/// <returns><c>true</c>, if first character unlocked was ised, <c>false</c> otherwise.</returns>
	public static bool IsFirstCharacterUnlocked()
	{
		// Only a stored 1 reads as true.
		return PlayerPrefs.GetInt(FIRST_CHARACTER_UNLOCKED, 0) == 1;
	}

	/// <summary>
	/// Sets the Games that the user has played.
	/// </summary>
	/// <param name="_amount">Games played.</param>
	public static void SetGamesPlayed(int _amount)
	{
		PlayerPrefs.SetInt(GAMES_PLAYED, _amount);

		PlayerPrefs.Save ();
	}
		
	/// <summary>
	/// Returns the amount of games played by the user.
	/// </summary>
	/// <returns>The games played amount.</returns>
	public static int GetGamesPlayed()
	{
		return PlayerPrefs.GetInt (GAMES_PLAYED, 0);
	}

	/// <summary>
	/// Sets the ads watched per item to player prefs.
	/// </summary>
	/// <param name="_itemID">Item I.</param>
	public static void SetItemAdsWatched(string _itemID, int _totalAdsWatched)
	{
		// The key is the prefix plus the item id. For example, "AdsWatched_" plus "x" gives
		// "AdsWatched_x".
		PlayerPrefs.SetInt(CHARACTER_ADS_WATCHED + _itemID, _totalAdsWatched);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the amount of times an ad has been watched for that item.
	/// </summary>
	/// <returns>The item ads watched.</returns>
	/// <param name="_itemID">Item I.</param>
	public static int GetItemAdsWatched(string _itemID)
	{
		return PlayerPrefs.GetInt (CHARACTER_ADS_WATCHED + _itemID, 0);
	}

	/// <summary>
	/// Sets the current character string.
	/// </summary>
	/// <param name="_character">Character.</param>
	public static void SetCurrentCharacterString(string _character)
	{
		PlayerPrefs.SetString(CURRENT_CHARACTER_STRING, _character);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the current character string.
	/// </summary>
	/// <returns>The current character string.</returns>
	public static string GetCurrentCharacterString()
	{
		return PlayerPrefs.GetString(CURRENT_CHARACTER_STRING);
	}

	/// <summary>
	/// Sets the index of the current character.
	/// </summary>
	/// <param name="_index">Index.</param>
	public static void SetCurrentCharacterIndex(int _index)
	{
		PlayerPrefs.SetInt(CURRENT_CHARACTER_INDEX_STRING, _index);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the index of the current character.
	/// </summary>
	/// <returns>The current character index.</returns>
	public static int GetCurrentCharacterIndex()
	{
		return PlayerPrefs.GetInt(CURRENT_CHARACTER_INDEX_STRING);
	}

	//STATIC LISTS OF UNLOCKED TORCHES
	public static List<string> unlockedTorches = new List<string>();

	/// <summary>
	/// Loads the unlocked torches and adds them back to the list of unlocked torches.
	/// </summary>
	public static void LoadUnlockedTorches()
	{
		var str = PlayerPrefs.GetString(UNLOCKED_TORCH_STRING);
		var strHolder = str.Split(';');

		for(var i = 0;i < strHolder.Length;i++)
		{
			if(!string.IsNullOrEmpty(strHolder[i]) && !unlockedTorches.Contains(strHolder[i]))
				unlockedTorches.Add(strHolder[i]);
		}
	}

	/// <summary>
	/// Saves the unlocked torches.
	/// </summary>
	public static void SaveUnlockedTorches()
	{
		string saveString = string.Empty;
		for(var i = 0;i < unlockedTorches.Count;i++)
		{
			saveString += unlockedTorches[i];
			saveString += ";";
		}
		PlayerPrefs.SetString (UNLOCKED_TORCH_STRING, saveString);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlocks a torch and returns it to the list of unlocked torches.
	/// </summary>
	/// <param name="_name">Torch name.</param>
	public static void UnlockTorch(string _name)
	{
		if (!unlockedTorches.Contains (_name)) {
			unlockedTorches.Add (_name);
			SaveUnlockedTorches ();
			DataManager.torchData [_name].lockState = CharacterLockState.Unlocked;
		}
	}

	/// <summary>
	/// Locks a torch and remove it from the list of unlocked torches.
	/// </summary>
	/// <param name="_name">Torch name.</param>
	public static void LockTorch(string _name)
	{
		if(unlockedTorches.Contains(_name))
		{
			unlockedTorches.Remove (_name);
			SaveUnlockedTorches ();
			DataManager.torchData [_name].lockState = CharacterLockState.Locked;
		}
	}

	/// <summary>
	/// Checks if a torch is unlocked.
	/// </summary>
	/// <returns><c>true</c>, if torch unlocked was ised, <c>false</c> otherwise.</returns>
	/// <param name="_name">Torch name.</param>

	public static CharacterLockState IsTorchUnlocked(string _name)
	{
		return unlockedTorches.Contains (_name) ? CharacterLockState.Unlocked : CharacterLockState.Locked;
	}

	/// <summary>
	/// Sets the current torch string.
	/// </summary>
	/// <param name="_character">Torch name.</param>
	public static void SetCurrentTorchString(string _character)
	{
		PlayerPrefs.SetString(CURRENT_TORCH_STRING, _character);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the current torch string.
	/// </summary>
	/// <returns>The current torch string.</returns>
	public static string GetCurrentTorchString()
	{
		return PlayerPrefs.GetString(CURRENT_TORCH_STRING);
	}
		
	/// <summary>
	/// Sets the current torchindex.
	/// </summary>
	/// <param name="_index">Index.</param>
	public static void SetCurrentTorchIndex(int _index)
	{
		PlayerPrefs.SetInt(CURRENT_TORCH_INDEX_STRING, _index);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the current torchindex.
	/// </summary>
	/// <returns>The current torchindex.</returns>
	public static int GetCurrentTorchIndex()
	{
		return PlayerPrefs.GetInt(CURRENT_TORCH_INDEX_STRING);
	}

	/// <summary>
	/// Sets the achievement to playerprefs.
	/// </summary>
	/// <param name="_id">Identifier.</param>
	/// <param name="_data">Data.</param>
	public static void SetAchievement(string _id, string _data)
	{
		// The id is used as the key with no prefix, so an id equal to one of the constants above
		// would overwrite that entry.
		PlayerPrefs.SetString(_id, _data);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the achievement data from player prefs
	/// </summary>
	/// <returns>The achievement.</returns>
	/// <param name="_id">Identifier.</param>
	public static string GetAchievement(string _id)
	{
		return PlayerPrefs.GetString(_id, string.Empty);
	}

	/// <summary>
	/// Sets the FT ue complete.
	/// </summary>
	public static void SetFTUEComplete()
	{
		// The FTUE setters below do not call Save.
		PlayerPrefs.SetInt(FTUE_COMPLETE, 1);
	}

	/// <summary>
	/// Returns if the ftue is complete or not.
	/// </summary>
	/// <returns><c>true</c>, if fte complete was ised, <c>false</c> otherwise.</returns>
	public static bool ISFTUEComplete()
	{
		// Also counts as complete once any game has been played, even if the flag was never set.
		return PlayerPrefs.GetInt (FTUE_COMPLETE) == 1 || GetGamesPlayed() > 0;
	}

	/// <summary>
	/// Sets the upgrades fte complete.
	/// </summary>
	public static void SetUpgradesFTUEComplete()
	{
		PlayerPrefs.SetInt(UPGRADES_FTUE_COMPLETE, 1);
	}

	public static void SetNopowerFTUEComplete() {
		PlayerPrefs.SetInt(NOPOWER_FTUE_COMPLETE, 1);
	}

	public static bool ISNopowerFTUComplete() {
		return PlayerPrefs.GetInt(NOPOWER_FTUE_COMPLETE, 0) == 1;
	}

	public static void SetSurroundFTUEComplete() {
		PlayerPrefs.SetInt(SURROUND_FTUE_COMPLETE, 1);
	}

	public static bool ISSurroundFTUComplete() {
		return PlayerPrefs.GetInt(SURROUND_FTUE_COMPLETE, 0) == 1;
	}

	/// <summary>
	/// Returns if the upgrades ftue is complete or not.
	/// </summary>
	/// <returns><c>true</c>, if upgrades ftu ecomplete was ised, <c>false</c> otherwise.</returns>
	public static bool ISUpgradesFTUEComplete()
	{
		// Also counts as complete once the milestone index is above 0.
		return PlayerPrefs.GetInt (UPGRADES_FTUE_COMPLETE) == 1 || GetCurrentMilestone() > 0;
	}

	/// <summary>
	/// Sets the rate me seen bool to true.
	/// </summary>
	public static void SetRateMeSeen()
	{
		PlayerPrefs.SetInt(RATEME_SHOWN, 1);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns if the rate me has been seen or not.
	/// </summary>
	/// <returns><c>true</c>, if me seen was rated, <c>false</c> otherwise.</returns>
	public static bool RateMeSeen()
	{
		return PlayerPrefs.GetInt(RATEME_SHOWN, 0) == 1;
	}

	/// <summary>
	/// Sets the rate me later value to games played.
	/// </summary>
	public static void SetRateMeLater()
	{
		// Stores the games-played count at the time of deferral, not a flag.
		PlayerPrefs.SetInt(RATEME_LATER, GetGamesPlayed());

		PlayerPrefs.Save();
	}
		
	/// <summary>
	/// Returns if the user should see the rate me popup.
	/// </summary>
	/// <returns><c>true</c>, if me later was rated, <c>false</c> otherwise.</returns>
	public static bool RateMeLater()
	{
		// A deferral made with zero games played stores 0 and reads as false here.
		return PlayerPrefs.GetInt(RATEME_LATER, 0) >= 1;
	}

	public static int GetRateMeLaterValue()
	{
		// Returns the games-played count recorded at deferral, for comparison with the current
		// count.
		return PlayerPrefs.GetInt (RATEME_LATER, 0);
	}

	public static void SetNoAds ()
	{
		PlayerPrefs.SetInt (NO_ADS, 1);
		PlayerPrefs.Save ();
	}

  

    public static bool GetNoAds ()
	{
		return PlayerPrefs.GetInt (NO_ADS, 0)==1;
	}

	/// <summary>
	/// Sets the FP pend time.
	/// </summary>
	/// <param name="_time">Time.</param>
	public static void SetFPPEndTime(string _time)
	{
		PlayerPrefs.SetString(FPP_END_TIME, _time);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the FP pend time.
	/// </summary>
	/// <returns>The FP pend time.</returns>
	public static string GetFPPEndTime()
	{
		return PlayerPrefs.GetString (FPP_END_TIME, string.Empty);
	}

	/// <summary>
	/// Sets the FP ppurchased.
	/// </summary>
	public static void SetFPPPurchased()
	{
		PlayerPrefs.SetInt(FPP_PURCHASED, 1);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Returns if first player pack was purchased
	/// </summary>
	/// <returns><c>true</c>, if fppp urchased was ised, <c>false</c> otherwise.</returns>
	public static bool IsFPPPurchased()
	{
		return PlayerPrefs.GetInt (FPP_PURCHASED, 0) == 1;
	}

	public static void SetSubscription (int _active)
	{
		PlayerPrefs.SetInt (SUBSCRIPTION_ACTIVE, _active);

		PlayerPrefs.Save ();
	}

	public static bool IsSubscriptionActive ()
	{
		// Only 1 counts as active; any other value passed to SetSubscription reads as inactive.
		return PlayerPrefs.GetInt (SUBSCRIPTION_ACTIVE) == 1;
	}

	/// <summary>
	/// Sets the current difficulty index.
	/// </summary>
	/// <param name="_index">Index.</param>
	public static void SetCurrentDifficultyIndex(int _index)
	{
		PlayerPrefs.SetInt(DIFFICULTY_INDEX, _index);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the difficulty index.
	/// </summary>
	/// <returns>The difficulty index.</returns>
	public static int GetCurrentDifficultyIndex()
	{
		// Difficulty index defaults to 1 when unset, while the kit difficulty defaults to 0.
		return PlayerPrefs.GetInt(DIFFICULTY_INDEX, 1);
	}

	/// <summary>
	/// Sets the current kit difficulty.
	/// </summary>
	/// <param name="_index">Index.</param>
	public static void SetCurrentKitDifficulty(int _index)
	{
		PlayerPrefs.SetInt(DIFFICULTY_KIT, _index);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the current kit difficulty index.
	/// </summary>
	/// <returns>The difficulty kit.</returns>
	public static int GetCurrentKitDifficulty()
	{
		return PlayerPrefs.GetInt(DIFFICULTY_KIT, 0);
	}

	/// <summary>
	/// Sets the index of the current milestone.
	/// </summary>
	/// <param name="_index">Index.</param>
	public static void SetCurrentMilestone(int _index)
	{
		PlayerPrefs.SetInt (CURRENT_MILESTONE, _index);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the index of the current milestone.
	/// </summary>
	/// <returns>The current milestone.</returns>
	public static int GetCurrentMilestone()
	{
		return PlayerPrefs.GetInt (CURRENT_MILESTONE, 0);
	}

	/// <summary>
	/// Sets the current milestone value.
	/// </summary>
	/// <param name="_value">Value.</param>
	public static void SetCurrentMilestoneValue(int _value)
	{
		PlayerPrefs.SetInt (CURRENT_MILESTONE_VALUE, _value);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the current milestone value.
	/// </summary>
	/// <returns>The current milestone value.</returns>
	public static int GetCurrentMilestoneValue()
	{
		return PlayerPrefs.GetInt (CURRENT_MILESTONE_VALUE, 0);
	}

	/// <summary>
	/// Sets the current max number of coins allowed to appear in the world.
	/// </summary>
	/// <param name="_value">Value.</param>
	public static void SetCurrentMaxCoins(float _value)
	{
		PlayerPrefs.SetFloat (CURRENT_MAX_COINS, _value);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the current max number of coins allowed to appear in the world.
	/// </summary>
	/// <returns>The max coins.</returns>
	public static float GetCurrentMaxCoins()
	{
		// Defaults to 200 when unset. The multiplier below defaults to 1, so unset values leave
		// coin amounts unscaled.
		return PlayerPrefs.GetFloat (CURRENT_MAX_COINS, 200.0f);
	}

	/// <summary>
	/// Sets the current coin multiplier.
	/// </summary>
	/// <param name="_value">Value.</param>
	public static void SetCurrentCoinsMultiplier(float _value)
	{
		PlayerPrefs.SetFloat (CURRENT_COIN_MULTI, _value);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the current coin multiplier.
	/// </summary>
	/// <returns>The current coin multiplier.</returns>
	public static float GetCurrentCoinMultiplier()
	{
		return PlayerPrefs.GetFloat (CURRENT_COIN_MULTI, 1.0f);
	}

	/// <summary>
	/// Sets the muted state of the game
	/// </summary>
	/// <param name="_index">Index.</param>
	public static void SetMutedState(int _index)
	{
		PlayerPrefs.SetInt(GAME_MUTED, _index);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns if the game is muted.
	/// </summary>
	/// <returns><c>true</c>, if game muted was ised, <c>false</c> otherwise.</returns>
	public static bool IsGameMuted()
	{
		return PlayerPrefs.GetInt(GAME_MUTED, 0) == 1;
	}
		
	/// <summary>
	/// Sets the state of the haptics.
	/// </summary>
	/// <param name="_index">Index.</param>
	public static void SetHapticState(int _index)
	{
		PlayerPrefs.SetInt(HAPTICS_STATE, _index);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns if haptics are off.
	/// </summary>
	/// <returns><c>true</c>, if haptics off was ised, <c>false</c> otherwise.</returns>
	public static bool AreHapticsOff()
	{
		// Returns true both when the stored value is 1 and when nothing is stored, because the
		// default is 1. SetHapticState(1) therefore means haptics off, and any other value means
		// on.
		return PlayerPrefs.GetInt(HAPTICS_STATE, 1) == 1;
	}

	/// <summary>
	/// Sets the total player death count.
	/// </summary>
	/// <param name="_amount">Amount.</param>
	public static void SetPlayerDeathCount(int _amount)
	{
		PlayerPrefs.SetInt(TOTAL_PLAYER_DEATHS, _amount);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the total player death count.
	/// </summary>
	/// <returns>The total death count.</returns>
	public static int GetTotalDeathCount()
	{
		return PlayerPrefs.GetInt (TOTAL_PLAYER_DEATHS, 0);
	}

	/// <summary>
	/// Sets the player death milestone index.
	/// </summary>
	/// <param name="_value">Value.</param>
	public static void SetPlayerDeathMilestoneIndex(int _value)
	{
		PlayerPrefs.SetInt (CURRENT_PLAYER_DEATH_INDEX, _value);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the player death milestone index.
	/// </summary>
	/// <returns>The player death milestone.</returns>
	public static int GetPlayerDeathMilestone ()
	{
		return PlayerPrefs.GetInt (CURRENT_PLAYER_DEATH_INDEX, 0);
	}

	/// <summary>
	/// Gets the last time the game was played.
	/// </summary>
	/// <returns>The last played time.</returns>
	public static DateTime GetLastPlayedTime ()
	{
		// The stored form is 14 invariant-culture digits, year down to seconds. When nothing is
		// stored, the current time is used, so a first read yields now. This uses the device
		// clock, not TimeValidator.
		var lastPlayed = PlayerPrefs.GetString (LAST_PLAYED_TIME, 
			DateTime.Now.ToString ("yyyyMMddHHmmss", CultureInfo.InvariantCulture));

		return DateTime.ParseExact (lastPlayed, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Updates the last time the game was played to current DateTime.
	/// </summary>
	public static void UpdateLastPlayedTime ()
	{
		PlayerPrefs.SetString (LAST_PLAYED_TIME, DateTime.Now.ToString ("yyyyMMddHHmmss", 
			CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Sets the gameplay timer.
	/// </summary>
	/// <param name="_timer">Timer.</param>
	public static void SetGameplayTimer(float _timer)
	{
		PlayerPrefs.SetFloat (GAMEPLAY_TIMER, _timer);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the gameplay timer.
	/// </summary>
	/// <returns>The gameplay timer.</returns>
	public static float GetGameplayTimer()
	{
		return PlayerPrefs.GetFloat (GAMEPLAY_TIMER, 0.0f);
	}

	/// <summary>
	/// Sets the rate button counter for the settings rate button.
	/// If more than 10 presses occur it locks the button in the settings for the rest of the game.
	/// </summary>
	/// <param name="_counter">Counter.</param>
	public static void SetRateButtonCounter(int _counter)
	{
		PlayerPrefs.SetInt (RATEUS_BUTTON, _counter);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the rate button counter.
	/// </summary>
	/// <returns>The rate button counter.</returns>
	public static int GetRateButtonCounter()
	{
		return PlayerPrefs.GetInt (RATEUS_BUTTON, 0);
	}

	/// <summary>
	/// Returns the date time when the next share can be made.
	/// </summary>
	/// <returns>The incentive share time.</returns>
	public static DateTime GetIncentiveShareTime()
	{
		// Written with DateTime.ToString() and read with Convert.ToDateTime, both in the current
		// culture, so the round trip depends on the device culture being the same at write and
		// read. Missing data returns one second ago, so a share is available at once.
		string dateString = PlayerPrefs.GetString (SHARE_REWARD);

		if(string.IsNullOrEmpty(dateString))
			return DateTime.Now.AddSeconds(-1);

		return Convert.ToDateTime(dateString);
	}

	/// <summary>
	/// Sets the incentive share time for 24 hours.
	/// </summary>
	public static void SetIncentiveShareTime()
	{
		// The next share is allowed one day from now on the local clock. This value is read back
		// by GetIncentiveShareTime.
		PlayerPrefs.SetString (SHARE_REWARD, DateTime.Now.AddDays (1).ToString ());

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Gets the update seen bool.
	/// Returns if the game should display the update popup window.
	/// </summary>
	/// <returns><c>true</c>, if update seen was gotten, <c>false</c> otherwise.</returns>
	public static bool GetUpdateSeen()
	{
		return PlayerPrefs.GetInt (UPDATE_SEEN, 0) == 1;
	}

	/// <summary>
	/// Sets the update seen.
	/// </summary>
	public static void SetUpdateSeen()
	{
		PlayerPrefs.SetInt (UPDATE_SEEN, 1);
	}

	/// <summary>
	/// Gets a bool to determine if a store/snapshot sign in is required.
	/// </summary>
	/// <returns><c>true</c>, if store snap required was gotten, <c>false</c> otherwise.</returns>
	public static bool GetStoreSnapRequired()
	{
		return PlayerPrefs.GetInt(STORE_SNAP_REQUIRED, 0) == 1;
	}

	/// <summary>
	/// Sets the store snap required boed.
	/// </summary>
	/// <param name="_val">If set to <c>true</c> value.</param>
	public static void SetStoreSnapRequired(bool _val)
	{
		// Stored as 1 or 0, since PlayerPrefs has no bool type.
		if (_val) {
			PlayerPrefs.SetInt (STORE_SNAP_REQUIRED, 1);
		} else {
			PlayerPrefs.SetInt (STORE_SNAP_REQUIRED, 0);
		}
	}

	/// <summary>
	/// Sets the subscription string to playerprefs.
	/// </summary>
	/// <param name="_key">Key.</param>
	/// <param name="_val">Value.</param>
	public static void SetSubscriptionString(string _key, string _val)
	{
		// No Save; callers build the key from a Sub_ prefix and product id.
		PlayerPrefs.SetString (_key, _val);
	}

	/// <summary>
	/// Gets the subscription string.
	/// </summary>
	/// <returns>The subscription string.</returns>
	/// <param name="_key">Key.</param>
	/// <param name="defaultVal">Default value.</param>
	public static string GetSubscriptionString(string _key, string defaultVal)
	{
		return PlayerPrefs.GetString (_key, defaultVal);
	}

	/// <summary>
	/// Checks whether all the subscription strings exist yet or not.
	/// </summary>
	/// <returns><c>true</c>, if for subscription strings was checked, <c>false</c> otherwise.</returns>
	/// <param name="_id">Identifier.</param>
	public static bool CheckForSubscriptionStrings(string _id)
	{
		// True only when all seven prefixed entries exist for this id. If a save stops partway,
		// the set reads as absent rather than incomplete.
		if (!PlayerPrefs.HasKey (SUB_COST_WITHOUT_CURRENCY + _id) ||
		    !PlayerPrefs.HasKey (SUB_CURRENCY_CODE + _id) ||
		    !PlayerPrefs.HasKey (SUB_PRODUCT_ID + _id) ||
		    !PlayerPrefs.HasKey (SUB_PAYLOAD + _id) ||
		    !PlayerPrefs.HasKey (SUB_TRANSACTION_ID + _id) ||
		    !PlayerPrefs.HasKey (SUB_JSON + _id) ||
		    !PlayerPrefs.HasKey (SUB_SIGNATURE + _id)) {
			return false;
		}

		return true;
	}
}
